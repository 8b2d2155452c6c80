/*
 * Declares the FPL module's three calls, each for a user name and domain and returning an int:
 * storing items, unlocking items and listing locked items.
 */
using System.Collections.Generic;

namespace SyraRia.FPL
{
    /// <summary>What the FPL module offers its callers (CFPLModule).</summary>
    public interface IFPLModule
    {
        int StoreToKS(string strUserName, string strDomainName, List<string> lststrItemName);
        int UnLockItem(string strUserName, string strDomainName, List<string> lststrItemName);
        int GetLockedItemsForUser(string strUserName, string strDomainName, out List<string> lststrLockedItems_out);
    }
}
