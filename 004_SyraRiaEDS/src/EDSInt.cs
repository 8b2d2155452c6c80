/*
 * Declares the COM contract for an enrollment datastore: IEDSFactory hands out an
 * IEnrollmentDatastore, which covers user lookup, per-user flag get/set, auto-logon, profile
 * import and export, password update, commit and user removal. Both interfaces are dual, so COM
 * clients can bind through the vtable or through IDispatch. Members marked ComVisible(false) are
 * left out of the COM view and stay callable only from .NET.
 */
using System;
using System.Runtime.InteropServices;
using NLog;

namespace SyraRia.EDS
{
    /// <summary>
    /// The fixed GUID is the interface's COM identity, so changing it breaks clients already
    /// registered against it.
    /// </summary>
    [ComVisible(true), Guid("39D0B4CB-FD92-4271-9DF6-8B2638A247D3")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEDSFactory
    {
        IEnrollmentDatastore GetInstance();
    }

    /// <summary>
    /// Because the interface is dual, COM clients bind to member order, so inserting or reordering
    /// members breaks compiled callers.
    /// </summary>
    [ComVisible(true), Guid("4591EEF5-DF65-4bed-8CF1-8AAFD3687B42")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEnrollmentDatastore
    {
        [ComVisible(false)]
        int GetUser(string strUserName, string strDomainName, out EDSUser objUser_out);
        [ComVisible(false)]
        int GetAllUsersInfo(out EDSUserCollection objUsrCollection_out);
        /// <summary>
        /// Attributes attach across the blank line, so this one hides GetAutoLogonUser and its
        /// password out-parameter from COM.
        /// </summary>
        [ComVisible(false)]

        bool GetAutoLogonUser(out string strUserName, out string strDomainName, out string strPassword);
        /// <summary>
        /// The flag methods from here on carry no ComVisible(false), so COM sees them; the bool
        /// result is separate from the flag value passed through the out parameter.
        /// </summary>
        bool GetFusFlag(string strUserName, string strDomainName, out bool value);
        bool SetFusFlag(string strUserName, string strDomainName, bool value);
        bool GetQLFlag(string strUserName, string strDomainName, out bool value);
        bool SetQLFlag(string strUserName, string strDomainName, bool value);
        bool GetStartupFlag(string strUserName, string strDomainName, out int value, out int isEmpty);
        bool SetStartupFlag(string strUserName, string strDomainName, int value);
        int GetUsersWinLogOnStatus(ref string strNames, ref string strDomains, ref string strStatus);
        int GetUsersWinLogOnStatusForCP(ref string strNames, ref string strDomains, ref string strStatus);


        int IsUserEnrolled(string strUserName, string strDomainName);
        [ComVisible(false)]
        bool SetAutoLogonUsers(ref EDSUserCollection objUserCollection_out, string strName, string strDomain, string strPassword);
        // Set
        [ComVisible(false)]
        void Save(EDSUserCollection objUserCollection);
        [ComVisible(false)]
        bool SaveFUSInfo(string strUserName, string strDomainName, string strPassword);
        /// <summary>
        /// Despite the blank line, this attribute applies to ImportProfile.
        /// </summary>
        [ComVisible(false)]

        int ImportProfile(EDSUser objUser);
        [ComVisible(false)]
        int ExportProfile(string strUserName, string strDomainName, out EDSUser objUser_out);
        int UpdatePassword(string strUserName, string strDomainaName, string strPassword);
        bool GetAdministrationPanelData(string strUserName, string strDomainName, out string strTileImagePath, out string strTheme, out int iTouchControlsIndex);
        int Commit();
        int IsGuidExistsInDataStore(Guid guidToSearch, out string strUserName, out string strDomainName);
        int IsEnrollmentExistsForAnyUser();

        int CleanUpUser(string strUserName, string strDomainName);
        int DeleteUser(string strUserName, string strDomainName);

    }
}
