/*
 * Reports whether the user name, domain name and, in one overload, item name are all neither null
 * nor empty.
 */
using SyraRia.FPLGUI;
using System.Windows.Forms;

namespace SyraRia.FPL
{
    class ValidityChecker
    {
        static ValidityChecker()
        {

        }

        public static bool IsValid(
            string strUserName,
            string strDomainName)
        {
            bool blRetVal = false;

            // Whitespace-only strings still count as valid.
            if (strUserName != "" && strUserName != null && strDomainName != "" && strDomainName != null)
            {
                blRetVal = true;
            }

            return blRetVal;
        }

        public static bool IsValid(
            string strUserName,
            string strDomainName,
            string strItemName)
        {
            bool blRetVal = false;

            if (strUserName != "" && strUserName != null && strDomainName != "" && strDomainName != null && strItemName != "" && strItemName != null)
            {
                blRetVal = true;
            }

            return blRetVal;
        }

    }
}
