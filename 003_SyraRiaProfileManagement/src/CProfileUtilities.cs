using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace SyraRia.ProfileManagement
{
    /// <summary>
    /// Account checks for the profiles: under the Windows biometric SDK accounts are told apart by
    /// SID, otherwise by name and domain, as the datastores do.
    /// </summary>
    internal class CProfileUtilities
    {
        /// <summary>
        /// With SIDs in use the account must resolve to a SID, which comes back in strSID_out;
        /// otherwise name and domain must be non-empty.
        /// </summary>
        public bool IsValid(string strUserName, string strDomain, out bool bIsSIDUsed, out string strSID_out)
        {
            bIsSIDUsed = (eSDKType.SDK_WBF == COAE.GetInstance().GetSDKType());
            strSID_out = "";
            if (bIsSIDUsed)
            {
                return new CAccountProfileUtilities().GetAccountSID(strUserName, strDomain, out strSID_out) && strSID_out != "";
            }
            return !string.IsNullOrEmpty(strUserName) && !string.IsNullOrEmpty(strDomain);
        }
    }
}
