/*
 * Declares an empty template type and a generic list type that holds instances of it.
 */
using System.Collections.Generic;

namespace SyraRia.OAE.Transactions
{
    public class AFSSTemplate
    {
        public AFSSTemplate()
        {
        }
    }

    public class AFSSTemplateList : List<AFSSTemplate>
    {
        public AFSSTemplateList()
        {
        }

    }

}
