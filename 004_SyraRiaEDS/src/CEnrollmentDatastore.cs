/*
 * A COM-visible singleton fronts the enrollment datastore, passing each public call to
 * CEDSSessionManager, CEDSPersistenceManager or the sensor layer COAE and returning 1/0 ints or
 * bools. The constructor hooks assembly resolution and subscribes to the session manager's update
 * event, which OnEDSUpdatedHandler passes on to EDSUpdatedHandler listeners. Several queries
 * choose at run time between the sensor's own enrollment list and the datastore, based on sensor
 * properties, SDK type, sensor product ID and installation custom ID. Fingerprint backup and
 * profile import walk users one by one, either tagging each with a null-terminated Unicode name or
 * dropping duplicate templates before committing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NLog;
using System.Text;

using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace SyraRia.EDS
{
    /// <summary>
    /// CEnrollmentDatastore
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5F16688D-C4F0-441d-B8A3-0A7026987378")]
    public class CEnrollmentDatastore : IEnrollmentDatastore
    {
        /// <summary>
        /// Shared NLog logger, assigned only at the end of the constructor's try block and left
        /// null if construction throws. Every use in this class is guarded by a null check, so
        /// logging simply stops when it is null.
        /// </summary>
        private static Logger m_objLogger;

        #region Event Delegates

        #endregion

        #region Constructors
        /// <summary>
        /// Protected, so callers outside a subclass obtain the object through GetInstance. It hooks
        /// assembly loading first and the session manager's update event second, and only then
        /// creates the logger.
        /// </summary>
        protected CEnrollmentDatastore()
        {
            try
            {
                AppDomain currentDomain = System.AppDomain.CurrentDomain;
                // Registers on the whole AppDomain, so the handler stays attached for the life of
                // the domain. A second construction would attach a second copy.
                currentDomain.AssemblyResolve += new ResolveEventHandler(currentDomain_AssemblyResolve);
                //Initialize EDS Session Manager and attach to TouchChip Event
                CEDSSessionManager objEDSSessionManager =
                CEDSSessionManager.GetInstance();
                CEDSSessionManager objSessionManager = CEDSSessionManager.GetInstance();
                // Session manager update notifications arrive at OnEDSUpdatedHandler, which raises
                // EDSUpdatedHandler for this object's listeners. The subscription holds a
                // reference to this instance from the session manager singleton.
                objEDSSessionManager.EDSUpdatedEvent += new EDSUpdatedEventDelegate(OnEDSUpdatedHandler);
                objEDSSessionManager = null;
                // The logger name is the key NLog uses to pick targets and levels from its
                // configuration.
                m_objLogger = LogManager.GetLogger("SyraRia.EDS.log");
            }
            catch (Exception ex)
            {
                // Any step that completed before the throw, such as the event subscription, stays
                // in place; only logging is lost.
                m_objLogger = null;
            }
        }
        #endregion

        #region Variables
        /// <summary>
        /// Lazily created by GetInstance and then reused for every later call.
        /// </summary>
        private static CEnrollmentDatastore m_EDSInstance;
        #endregion

        #region Public Event Delegates
        /// <summary>
        /// MethodImplOptions.Synchronized applies to the event's add and remove accessors, so
        /// subscribing and unsubscribing lock on the instance.
        /// </summary>
        [method: MethodImplAttribute(MethodImplOptions.Synchronized)]
        public new event EDSUpdatedEventDelegate EDSUpdatedHandler;
        #endregion

        #region Public Enums
        /// <summary>
        /// Members take the implicit values 0 through 5 in declaration order; the touch-control
        /// index methods below exchange plain ints.
        /// </summary>
        public enum TouchCtrlType
        {
            TouchCtrl_Diable,
            TouchCtrl_EnableFUS,
            TouchCtrl_EnalbeQL,
            TouchCtrl_EnableFUSAndQL,
            TouchCtrl_EnableScroll,
            TouchCtrl_EnablePage
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Creates the instance on the first call and returns the same object afterwards; there is
        /// no lock around the null check.
        /// </summary>
        public static CEnrollmentDatastore GetInstance()
        {
            // Singleton Factory
            if (m_EDSInstance == null)
            {
                m_EDSInstance = new CEnrollmentDatastore();
            }
            return m_EDSInstance;
        }

        /// <summary>
        /// Passes the result code from the session manager through unchanged; the cleanup and
        /// password methods below treat 1 as "user found".
        /// </summary>
        public int GetUser(string strUserName, string strDomainName, out EDSUser objUser_out)
        {
            return CEDSSessionManager.GetInstance().GetUser(
                                        strUserName,
                                        strDomainName,
                                        out objUser_out);
        }

        /// <summary>
        /// Both refs are cleared first and then handed to GetSensorProperty as out arguments, which
        /// fills them. The returned bool is that call's own result, not either flag.
        /// </summary>
        public bool IsEnhancedSecurityModal(ref bool isSecureSensor,
                                    ref bool isSensorAccessibility)
        {
            isSecureSensor = false;
            isSensorAccessibility = false;
            return COAE.GetInstance().GetSensorProperty(out isSecureSensor,
                                                        out isSensorAccessibility);
        }

        public bool IsSensorConnected()
        {
            return COAE.GetInstance().IsSensorConnected();
        }
        /// <summary>
        /// Reads enrolled users straight from the sensor layer and converts each UserInfo into an
        /// EDSUser with a resolved SID.
        /// </summary>
        public bool GetAllEnrolledUserInfo(ref EDSUserCollection objUsrCollection_out,bool bIsSecurity)
        {
            List<UserInfo> UserInfoList = null;

            COAE.GetInstance().GetAllEnrolledUserFingerInfo(
                                            out UserInfoList,bIsSecurity);

            // The collection is created before the emptiness check, so the caller receives a
            // non-null, empty collection even when the method returns false.
            objUsrCollection_out = new EDSUserCollection();
            if (UserInfoList.Count < 1)
            {
                return false;
            }

            foreach (UserInfo usrinfo in UserInfoList)
            {
                EDSUser usrEDS = new EDSUser();
                // GetSID yields an empty string when the account cannot be resolved, so users
                // whose account is unknown still appear in the collection, with an empty SID.
                usrEDS.SID = GetSID(usrinfo.UserName, usrinfo.DomainName);
                usrEDS.Name = usrinfo.UserName;
                usrEDS.Domain = usrinfo.DomainName;
                objUsrCollection_out.AddUser(usrEDS);
            }
            return true;
        }

        /// <summary>
        /// Returns false only when the sensor lists no users at all. With a non-empty list it
        /// returns true even if no entry matches; objUsr_out is then the blank EDSUser made at the
        /// start. The SID is never filled in here.
        /// </summary>
        public bool GetEnrolledUserInfo(string strUsername, string strDomain, ref EDSUser objUsr_out, bool bIsSecurity)
        {
            objUsr_out = new EDSUser();
            List<UserInfo> UserInfoList = null;
            COAE.GetInstance().GetAllEnrolledUserFingerInfo(out UserInfoList, bIsSecurity);
            if (UserInfoList.Count < 1)
            {
                return false;
            }
            foreach (UserInfo usrinfo in UserInfoList)
            {
                // Matching is exact and case-sensitive on both name and domain; the first match
                // wins.
                if (usrinfo.UserName == strUsername && usrinfo.DomainName == strDomain)
                {
                    objUsr_out.Name = usrinfo.UserName;
                    objUsr_out.Domain = usrinfo.DomainName;
                    break;
                }
            }

            return true;
            
        }
        /// <summary>
        /// Fills the Data and FileSize of each entry of the caller's list in place, one sensor
        /// export per entry. It returns 0 on an empty list or a failed export and 1 otherwise,
        /// including when nothing was exported. No catch is present, so an exception propagates
        /// after the finally block logs the exit.
        /// </summary>
        public int ExportFingerprintData(string password, ref List<BackupFingerprintData> BackupFingerprintDataList)
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("enter ExportFingerprintData");
                }

                // An empty list is reported as failure (0), not as a successful no-op.
                if (BackupFingerprintDataList.Count < 1)
                {
                    return 0;
                }

                byte[] data = null;
                bool bIsSecurity = false;
                bool bIsDisableSensor = false;
                COAE coae = COAE.GetInstance();
                // isSensorProperty is whether the property read succeeded; the two flags are only
                // meaningful when it is true.
                bool isSensorProperty = coae.GetSensorProperty(out bIsSecurity, out bIsDisableSensor);
                if(isSensorProperty)
                {
                    // Property read succeeded but the sensor is not a security sensor: return 1
                    // without touching any entry.
                    if(!bIsSecurity)
                    {
                         return 1;
                    }
                }

                if (isSensorProperty)
                {
                    if (bIsSecurity)
                    {
                        // Data is exported only when the read succeeded and both the security flag
                        // and the second flag are set. In every other case control falls through
                        // to return 1 with the list unchanged.
                        if (bIsDisableSensor)
                        {
                            foreach (BackupFingerprintData BackupFingerprintDataObj in BackupFingerprintDataList)
                            {
                                byte[] userName = null;
                                // An entry whose user and domain names are both empty is exported
                                // with a null name.
                                if (BackupFingerprintDataObj.UserName == string.Empty && BackupFingerprintDataObj.DomainName == string.Empty)
                                {
                                    userName = null;
                                }
                                else
                                {
                                    // The name is built as user, backslash, domain, then a
                                    // terminating null character; for user "u" and domain "d" this
                                    // is "u\d\0", which Encoding.Unicode turns into 8 bytes (2 per
                                    // character).
                                    string domainName = BackupFingerprintDataObj.UserName + @"\" + BackupFingerprintDataObj.DomainName + '\0';
                                    userName = Encoding.Unicode.GetBytes(domainName);
                                }

                                // Each call also sends the stored pass phrase and the sensor
                                // serial number from COAE along with the caller's password.
                                int iRet = coae.ExportFingerprintData(COAE.GetInstance().GetPassPhrase(), password, COAE.GetInstance().GetSensorSerialNumber(),
                                                                      out data, userName, bIsSecurity);
                                if (iRet == 0)
                                {
                                    // Stops at the first failed entry; entries processed earlier
                                    // keep the data already written into them.
                                    return 0;
                                }
                                else
                                {
                                    BackupFingerprintDataObj.FileSize = data.Length;
                                    BackupFingerprintDataObj.Data = data;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the early returns above, so enter and exit
                // traces always pair.
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("exit ExportFingerprintData");
                }
            }
            return 1;
        }

        /// <summary>
        /// Pushes each backup entry's data to the sensor layer, keyed by the same null-terminated
        /// "user\domain" Unicode name as the export. Returns 0 for an empty list, an exception, or
        /// any entry that returns 0; 6 if at least one entry returned 6 and none returned 0;
        /// otherwise 1.
        /// </summary>
        public int ImportFingerprintData(string password, List<BackupFingerprintData> BackupFingerprintDataList, bool isSecuritySensor)
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("enter ImportFingerprintData");
                }
                if (BackupFingerprintDataList.Count < 1)
                {
                    return 0;
                }
                // A result of 6 is remembered rather than returned at once, so the remaining
                // entries are still imported.
                bool bChecksumError = false;
                foreach (BackupFingerprintData BackupFingerprintDataObj in BackupFingerprintDataList)
                {
                    byte[] userName = null;
                    // Both names empty means the entry is imported with a null name, as in
                    // ExportFingerprintData.
                    if (BackupFingerprintDataObj.UserName == string.Empty && BackupFingerprintDataObj.DomainName == string.Empty)
                    {
                        userName = null;
                    }
                    else
                    {
                        string domainName = BackupFingerprintDataObj.UserName + @"\" + BackupFingerprintDataObj.DomainName + '\0';
                        userName = Encoding.Unicode.GetBytes(domainName);
                    }

                    int iRet = COAE.GetInstance().ImportFingerprintData(COAE.GetInstance().GetPassPhrase(),
                        password,
                        COAE.GetInstance().GetSensorSerialNumber(),
                        BackupFingerprintDataObj.Data,
                        userName,
                        isSecuritySensor);
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("call ImportFingerprintData() result is " + iRet.ToString());
                    }
                    // For example, results 1, 6, 1 give a final return of 6, while 6, 0 returns 0
                    // at the second entry.
                    if (iRet == 6)
                    {
                        bChecksumError = true;
                    }
                    else if (iRet == 0)
                    {
                        // Stops at the first entry that returns 0; entries after it are not
                        // attempted.
                        return 0;
                    }
                }

                if (bChecksumError)
                {
                    return 6;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged by message only and mapped to the same 0 used for a failed
                // entry.
                if (m_objLogger != null)
                {
                    m_objLogger.Trace(e.Message);
                }
                return 0;
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("exit ImportFingerprintData");
                }
            }
            // Reached when every entry returned something other than 0 or 6.
            return 1;
        }

        /// <summary>
        /// Per-user settings reads and writes from here on are passed straight to the persistence
        /// manager, or in a few cases the session manager, and return their results unchanged.
        /// </summary>
        public int GetTouchToLaunchStatus(string strUserName, string strDomainName,
                                      out int status)
        {
            return CEDSPersistenceManager.GetInstance().GetTouchToLaunchStatus(
                                        strUserName,
                                        strDomainName,
                                        out status);
        }

        public int SetTouchToLaunchStatus(string strUserName, string strDomainName,
                                      int status)
        {
            return CEDSPersistenceManager.GetInstance().SetTouchToLaunchStatus(
                                        strUserName,
                                        strDomainName,
                                        status);
        }

        public bool GetEnableIEToolBarStatus(string strUserName, string strDomainName, out bool isEnable)
        {
            return CEDSPersistenceManager.GetInstance().GetEnableIEToolBarStatus(
                                        strUserName,
                                        strDomainName,
                                        out isEnable);
        }

        public bool SetEnableIEToolBarStatus(string strUserName, string strDomainName, bool isEnable)
        {

            return CEDSPersistenceManager.GetInstance().SetEnableIEToolBarStatus(
                                        strUserName,
                                        strDomainName,
                                        isEnable);
        }

        public int GetShowStartWindowAgainStatus(string strUserName, string strDomainName,
                                      out int status)
        {
            return CEDSPersistenceManager.GetInstance().GetShowStartWindowAgainStatus(
                                        strUserName,
                                        strDomainName,
                                        out  status);
        }

        public int SetShowStartWindowAgainStatus(string strUserName, string strDomainName,
                                      int status)
        {
            return CEDSPersistenceManager.GetInstance().SetShowStartWindowAgainStatus(
                                        strUserName,
                                        strDomainName,
                                        status);
        }
        public int GetRunFromTTLStatus(string strUserName, string strDomainName,
                                      out int status)
        {
            return CEDSPersistenceManager.GetInstance().GetRunFromTTLStatus(
                                        strUserName,
                                        strDomainName,
                                        out status);
        }

        public int SetRunFromTTLStatus(string strUserName, string strDomainName,
                                      int status)
        {
            return CEDSPersistenceManager.GetInstance().SetRunFromTTLStatus(
                                        strUserName,
                                        strDomainName,
                                        status);
        }
        /// <summary>
        /// Returns the session manager's user list; CleanUpAllUser treats a result of 1 as success
        /// and iterates the list as EDSUser objects.
        /// </summary>
        public int GetAllUser(out ArrayList objUser_out)
        {
            return CEDSSessionManager.GetInstance().GetAllUser(out objUser_out);
        }

        /// <summary>
        /// b_InFlash selects the source: true asks the sensor layer for the user's finger info
        /// (using b_IsSecurity), false asks the session manager and ignores b_IsSecurity.
        /// </summary>
        public bool GetFusUser(string strUserName, string strDomainName, bool b_InFlash, bool b_IsSecurity)
        {
            if (b_InFlash)
            {
                return COAE.GetInstance().GetFUSUserFingerInfo(strUserName, strDomainName, b_IsSecurity);
            }
            else
            {
                return CEDSSessionManager.GetInstance().GetFusUser(
                    strUserName,
                    strDomainName);
            }
        }

        public int GetAllUsersInfo(out EDSUserCollection objUsrCollection_out)
        {
            return CEDSPersistenceManager.GetInstance().GetAllUsersInfo(out objUsrCollection_out);
        }

        /// <summary>
        /// Reads the flag from persistence, while SetFusFlag below writes through the session
        /// manager; the two paths are not the same object.
        /// </summary>
        public bool GetFusFlag(string strUserName, string strDomainName,
                                      out bool value)
        {
            return CEDSPersistenceManager.GetInstance().GetFusFlag(strUserName,
                                                              strDomainName,
                                                              out value);
        }

        /// <summary>
        /// Turns the Fast user switch ON or OFF.
        /// </summary>
        public bool SetFusFlag(string strUserName, string strDomainName,
                                          bool value)
        {

            // Goes through the session manager, unlike GetFusFlag, which reads from persistence.
            return CEDSSessionManager.GetInstance().SetFusFlag(strUserName,
                                                              strDomainName,
                                                              value);
        }

        /// <summary>
        /// Stores the touch-control index together with the two flags in one session manager call.
        /// </summary>
        public bool SaveTouchCtrlFlag(string strUserName, string strDomainName,
            int m_TouchCtrlIndex, bool b_FusFlag, bool b_QLFlag)
        {
            return CEDSSessionManager.GetInstance().SaveTouchCtrlFlag(
                strUserName, strDomainName,
                m_TouchCtrlIndex, b_FusFlag, b_QLFlag);
        }

        /// <summary>
        /// bEmptyDS is filled by the session manager alongside the index.
        /// </summary>
        public bool GetTouchCtrlFlag(string strUserName, string strDomainName,
            out int m_TouchCtrlIndex, out bool bEmptyDS)
        {
            return CEDSSessionManager.GetInstance().GetTouchCtrlFlag(
                strUserName, strDomainName,
                out m_TouchCtrlIndex, out bEmptyDS);
        }

        public bool GetQLFlag(string strUserName, string strDomainName,
                              out bool value)
        {
            // Read from persistence; the matching SetQLFlag writes through the session manager.
            return CEDSPersistenceManager.GetInstance().GetQLFlag(strUserName,
                                                                  strDomainName,
                                                                  out value);
        }
        public bool SetQLFlag(string strUserName, string strDomainName,
                                          bool value)
        {

            return CEDSSessionManager.GetInstance().SetQLFlag(strUserName,
                                                              strDomainName,
                                                              value);
        }

        public bool GetStartupFlag(string strUserName, string strDomainName, out int value, out int isEmpty)
        {
            // isEmpty comes back as an int alongside the flag value.
            return CEDSPersistenceManager.GetInstance().GetStartupFlag(strUserName, strDomainName,out value, out isEmpty);
        }
        public bool SetStartupFlag(string strUserName, string strDomainName, int value)
        {
            return CEDSPersistenceManager.GetInstance().SetStartupFlag(strUserName, strDomainName, value);
        }

        public bool GetAutoLogonUser(out string strUserName, out string strDomainName, out string strPassword)
        {
            // All three outs are filled by the persistence manager; the password is returned as a
            // plain string.
            return CEDSPersistenceManager.GetInstance().GetAutoLogonUser(out strUserName,
                                                                         out strDomainName,
                                                                         out strPassword);
        }

        ///<summary>
        /// Retrieves the path to the user image
        /// </summary>
        /// <param name="strUserName">User name of the user</param>
        /// <param name="strDomainName">Domain of the user</param>
        /// <returns>User Image path</returns>
        public string GetTileImagePath(string strUserName, string strDomainName)
        {
            // Persistence lookup keyed by user name and domain.
            return CEDSPersistenceManager.GetInstance().GetTileImagePath(strUserName, strDomainName);
        }

        /// <summary>
        /// Saves the path to the users's image to the settings table
        /// </summary>
        /// <param name="strUserName">User name of the user</param>
        /// <param name="strDomainName">Domain name of the user</param>
        /// <param name="strPath">Path of the user profile image</param>
        /// <returns>0: NOT OK; 1: OK</returns>
        public bool SetTileImagePath(string strUserName, string strDomainName, string strPath)
        {
            // The result is a bool even though the summary describes 0/1.
            return CEDSPersistenceManager.GetInstance().SetTileImagePath(strUserName,
                                                                    strDomainName,
                                                                    strPath);
        }

        public int GetTouchControlsIndex(string strUserName, string strDomainName)
        {
            // The int result is returned as-is; this layer does not check its range.
            return CEDSPersistenceManager.GetInstance().GetTouchControlsIndex(
                strUserName,
                strDomainName);
        }

        public bool SetTouchControlsIndex(string strUserName, string strDomainName, int index)
        {
            return CEDSPersistenceManager.GetInstance().SetTouchControlsIndex(
                strUserName,
                strDomainName,
                index);
        }

        /// <summary>
        /// Retrieves the path of the theme associated with the user
        /// </summary>
        /// <param name="strUserName">User name of the user</param>
        /// <param name="strDomainName">Domain name of the user</param>
        /// <returns>Path of the theme file</returns>
        public string GetTheme(string strUserName, string strDomainName)
        {
            return CEDSPersistenceManager.GetInstance().GetTheme(strUserName, strDomainName);
        }

        /// <summary>
        /// Saves the path of the theme file as part credentials associated with the user
        /// </summary>
        /// <param name="strUserName">User name of the user</param>
        /// <param name="strDomainName">Domain name of the user</param>
        /// <param name="strPath">Path of the theme file</param>
        /// <returns>0: NOT OK; 1: OK</returns>
        public bool SetTheme(string strUserName, string strDomainName, string strPath)
        {
            // Unlike GetTheme, which reads persistence, the theme is saved through the session
            // manager.
            return CEDSSessionManager.GetInstance().SetTheme(strUserName, strDomainName, strPath);
        }

        public bool SetWinLogonStatus(string strUserName, string strDomainName, int intStatus)
        {
            // Written through persistence rather than through the session user object used by
            // CleanUpUser.
            return CEDSPersistenceManager.GetInstance().SetWinLogonStatus(strUserName, strDomainName, intStatus);
        }

        public int DeleteUser(string strUserName, string strDomainName)
        {
            // Persistence result codes for the delete calls pass through unchanged.
            return CEDSPersistenceManager.GetInstance().DeleteUser(strUserName, strDomainName);
        }

        public int DeleteUserTemplate(string strUserName, string strDomainName)
        {
            return CEDSPersistenceManager.GetInstance().DeleteUserTemplate(strUserName, strDomainName);
        }

        public int DeleteAllUser()
        {
            return CEDSPersistenceManager.GetInstance().DeleteAllUser();
        }

        public bool SaveFUSInfo(string strUserName, string strDomainName, string strPassword)
        {
            // The password is passed to persistence as a plain string together with name and
            // domain.
            return CEDSPersistenceManager.GetInstance().SaveFUSInfo(strUserName,
                                                               strDomainName,
                                                               strPassword);
        }

        public bool ClearAutoLogonUser()
        {
            return CEDSPersistenceManager.GetInstance().ClearAutoLogonUser();
        }

        public bool SetAutoLogonUsers(ref EDSUserCollection objUserCollection_out,
                                 string strName,
                                 string strDomain,
                                 string strPassword)
        {
            // The collection is passed by ref, so the persistence manager may replace the caller's
            // collection object.
            return CEDSPersistenceManager.GetInstance().SetAutoLogonUsers(ref objUserCollection_out,
                                                                          strName,
                                                                          strDomain,
                                                                          strPassword);
        }

        /// <summary>
        /// Retrieves the path to the screen saver associated with the user
        /// </summary>
        /// <param name="strUserName">User name of the user</param>
        /// <param name="strDomainName">Domain name of the user</param>
        /// <returns>Path to the screen saver</returns>
        public string GetSavedScreenSaver(string strUserName, string strDomainName)
        {
            // Persistence lookup keyed by user name and domain.
            return CEDSPersistenceManager.GetInstance().GetSavedScreenSaver(strUserName, strDomainName);
        }

        /// <summary>
        /// Saves the path to the screen saver associated with the user
        /// </summary>
        /// <param name="strUserName">User name of the user</param>
        /// <param name="strDomainName">Domain name of the user</param>
        /// <param name="strPath">Path of the screen saver</param>
        /// <returns>0: NOT OK; 1: OK</returns>
        public bool SetSavedScreenSaver(string strUserName, string strDomainName, string strPath)
        {
            return CEDSPersistenceManager.GetInstance().SetSavedScreenSaver(strUserName,
                                                                        strDomainName,
                                                                        strPath);
        }

        public int GetQuickLaunchAddsIndex(string strUserName, string strDomainName)
        {
            // Integer index read from persistence with no range check at this layer.
            return CEDSPersistenceManager.GetInstance().GetQuickLaunchAddsIndex(
                                                                    strUserName,
                                                                    strDomainName);
        }

        public bool SetQuickLaunchAddsIndex(string strUserName, string strDomainName, int index)
        {
            return CEDSPersistenceManager.GetInstance().SetQuickLaunchAddsIndex(
                                                                    strUserName,
                                                                    strDomainName,
                                                                    index);
        }
        /// <summary>
        /// Get the Fingerprint count after Windows Biometric Beta  enroll
        /// </summary>
        /// <param name="strUserName">User name of the user</param>
        /// <param name="strDomainName">Domain name of the user</param>
        /// <returns>Finger count</returns>
        public uint GetWBFTempFingerCount(string strUserName, string strDomainName)
        {
            // IsUserEnrolled falls back to this stored count when the WBF sensor query fails.
            return CEDSPersistenceManager.GetInstance().GetWBFTempFingerCount(strUserName, strDomainName);
        }

        /// <summary>
        /// Save the Fingerprint count after Windows Biometric Beta  enroll
        /// </summary>
        /// <param name="strUserName">User name of the user</param>
        /// <param name="strDomainName">Domain name of the user</param>
        /// <param name="uiFingerCount"> Finger count</param>
        /// <returns>0: NOT OK; 1: OK</returns>
        public bool SetWBFTempFingerCount(string strUserName, string strDomainName, uint uiFingerCount)
        {
            // Stored count used later by IsUserEnrolled as a fallback.
            return CEDSPersistenceManager.GetInstance().SetWBFTempFingerCount(strUserName,
                                                                        strDomainName,
                                                                        uiFingerCount);
        }


        /// <param name="strUserName">User name of the user</param>
        /// <param name="strDomainName">Domain name of the user</param>
        /// <returns>1 or 0</returns>
        public int GetUpgradeFromOldFMA(string strUserName, string strDomainName)
        {
            // Persistence reads the flag; the return is passed on unchanged.
            return CEDSPersistenceManager.GetInstance().GetUpgradeFromOldFMA(strUserName, strDomainName);
        }


        /// <param name="strUserName">User name of the user</param>
        /// <param name="strDomainName">Domain name of the user</param>
        /// <param name="iValue">1 or 0 </param>
        /// <returns>0: NOT OK; 1: OK</returns>
        public bool SetUpgradeFromOldFMA(string strUserName, string strDomainName, int iValue)
        {
            return CEDSPersistenceManager.GetInstance().SetUpgradeFromOldFMA(strUserName, strDomainName, iValue);
        }

        public bool GetLEDPos(string strUserName, string strDomainName, out double x, out double y)
        {
            // Both coordinates come back through out parameters from persistence.
            return CEDSPersistenceManager.GetInstance().GetLEDPos(strUserName, strDomainName, out x, out y);
        }

        public bool SetLEDPos(string strUserName, string strDomainName, double x, double y)
        {
            return CEDSPersistenceManager.GetInstance().SetLEDPos(strUserName, strDomainName, x, y);
        }

        public bool GetLEDEnabled(string strUserName, string strDomainName, out bool bEnabled)
        {
            return CEDSPersistenceManager.GetInstance().GetLEDEnabled(strUserName, strDomainName, out bEnabled);
        }

        public bool SetLEDEnabled(string strUserName, string strDomainName, bool bEnabled)
        {
            // Goes through the session manager, while GetLEDEnabled and the other LED settings use
            // persistence.
            return CEDSSessionManager.GetInstance().SetLEDEnabled(strUserName, strDomainName, bEnabled);
        }

        public bool GetLEDDefaultEnabled(string strUserName, string strDomainName, out bool bEnabled)
        {
            // The default-enabled value is kept apart from the per-user enabled value.
            return CEDSPersistenceManager.GetInstance().GetLEDDefaultEnabled(strUserName, strDomainName, out bEnabled);
        }

        public bool SetLEDDefaultEnabled(string strUserName, string strDomainName, bool bEnabled)
        {
            return CEDSPersistenceManager.GetInstance().SetLEDDefaultEnabled(strUserName, strDomainName, bEnabled);
        }

        public bool GetLEDColor(string strUserName, string strDomainName, out string strLEDColor)
        {
            // The colour is exchanged as a string; no parsing happens here.
            return CEDSPersistenceManager.GetInstance().GetLEDColor(strUserName, strDomainName, out strLEDColor);
        }

        public bool SetLEDColor(string strUserName, string strDomainName, string strLEDColor)
        {
            return CEDSPersistenceManager.GetInstance().SetLEDColor(strUserName, strDomainName, strLEDColor);
        }

        public bool GetUpdateTime(out DateTime dtUpdateTime)
        {
            // Datastore-wide timestamp, not keyed to a user.
            return CEDSPersistenceManager.GetInstance().GetUpdateTime(out dtUpdateTime);
        }

        public bool SetUpdateTime(DateTime dtUpdateTime)
        {
            return CEDSPersistenceManager.GetInstance().SetUpdateTime(dtUpdateTime);
        }

        /// <summary>
        /// Get all the administration panel settings as single action
        /// </summary>
        /// <param name="strUserName">The user name</param>
        /// <param name="strDomainName">Domain of the user</param>
        /// <param name="strTileImagePath">User Image for sign-on</param>
        /// <param name="strTheme">Theme set by the user for startup</param>
        /// <param name="iTouchControlsIndex">Customization made on Quick Launch Bar</param>
        /// <returns>false if unable to getthe data</returns>
        public bool GetAdministrationPanelData(string strUserName, string strDomainName,
                                                out string strTileImagePath,
                                                out string strTheme,
                                                out int iTouchControlsIndex)
        {
            // Single persistence call that fills all three outs at once instead of three separate
            // lookups.
            return CEDSPersistenceManager.GetInstance().GetAdministrationPanelData(strUserName, strDomainName,
                                                out strTileImagePath,
                                                out strTheme,
                                                out iTouchControlsIndex);
        }

        /// <summary>
        /// Save the user collection object.  Saves any changes that may have been made to the 
        /// user collection object
        /// Does not send an EDS Update.  Data can only be  committed from the access control panel
        /// </summary>
        /// <param name="objUserCollection">User collection instance with any updates made</param>
        public void Save(EDSUserCollection objUserCollection)
        {
            // Hands the whole collection to persistence; any changes the caller made to its users
            // are written there.
            CEDSPersistenceManager.GetInstance().Save(objUserCollection);
        }

        /// <summary>
        /// Returns whatever GetEnrolledUsersWinLogOnStatus returns when persistence yields the user
        /// collection with code 1, and 0 on any other code or an exception.
        /// </summary>
        public int GetUsersWinLogOnStatus(ref string strNames,
                                            ref string strDomains,
                                            ref string strStatus)
        {
            int retVal = 0;
            try
            {
                EDSUserCollection objEDSUsrCollection;
                if (CEDSPersistenceManager.GetInstance().GetAllUsersInfo(out objEDSUsrCollection) == 1)
                {
                    retVal = objEDSUsrCollection.GetEnrolledUsersWinLogOnStatus(
                            ref strNames,
                            ref strDomains,
                            ref strStatus);
                }
                else
                {
                    retVal = 0;
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error(e.Message);
                }
                retVal = 0;
            }
            return retVal;
        }

        /// <summary>
        /// Builds three parallel semicolon-terminated lists from the sensor's enrolled users, with
        /// status always "1"; two users "userA"/"dom" and "userB"/"dom" give "userA;userB;",
        /// "dom;dom;" and "1;1;". Returns 1 only if at least one user was listed.
        /// </summary>
        public int GetUserWinLogOnStatusFromSensor(ref string strNames, ref string strDomains, ref string strStatus,bool bIsSecurity)
        {
            int retVal = 0;
            List<UserInfo> UserInfoList = null;
            try
            {
                COAE.GetInstance().GetAllEnrolledUserFingerInfo(
                                                out UserInfoList, bIsSecurity);
                // The outputs are reset only after the sensor call returns; if that call throws,
                // the caller's strings keep their earlier values.
                strNames = @"";
                strDomains = @"";
                strStatus = @"";
                foreach (UserInfo objUserInfo in UserInfoList)
                {

                    strNames = strNames + objUserInfo.UserName + ";";
                    strDomains = strDomains + objUserInfo.DomainName + ";";
                    strStatus = strStatus + "1" + ";";
                    retVal = 1;
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error(e.Message);
                }
                retVal = 0;
            }
            return retVal;
        }
        /// <summary>
        /// Chooses the source for the control-panel status lists: the sensor when the security flag
        /// and the second sensor flag are both set, or when the product ID is 9552 or 5632 and the
        /// custom ID is 1; the persisted datastore in every other case.
        /// </summary>
        public int GetUsersWinLogOnStatusForCP(ref string strNames,
                                                ref string strDomains,
                                                ref string strStatus)
        {
            int retVal = 0;
            bool bIsSecuritySensor = false;
            bool bAccessby = false;
            try
            {
                // The bool result of GetSensorProperty is ignored here; only the two flags decide
                // the branch.
                COAE.GetInstance().GetSensorProperty(out bIsSecuritySensor, out bAccessby);

                if (bIsSecuritySensor && bAccessby != false)
                {
                    retVal = GetUserWinLogOnStatusFromSensor( ref strNames ,  ref strDomains,  ref strStatus ,bIsSecuritySensor);
                }
                else
                {
                    // With product ID 9552 or 5632 the custom ID decides the source; any other
                    // product ID always uses the datastore.
                    if (COAE.m_SensorProductID == 9552 
                            ||COAE.m_SensorProductID == 5632)
                    {
                        if (InstallationUtilities.GetCustomID() == 1)
                        {
                            retVal = GetUserWinLogOnStatusFromSensor(ref strNames, ref strDomains, ref strStatus, bIsSecuritySensor);
                        }
                        else
                        {
                            retVal = GetUsersWinLogOnStatus(ref strNames,
                                                            ref strDomains,
                                                            ref strStatus);
                        }
                    }
                    else
                    {
                        retVal = GetUsersWinLogOnStatus(ref strNames,
                                                        ref strDomains,
                                                        ref strStatus);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from either source path is logged and reported as 0.
                if (m_objLogger != null)
                {
                    m_objLogger.Error(e.Message);
                }
                retVal = 0;
            }
            return retVal;
        }

        /// <summary>
        /// Check whether user is enrolled(enabled)
        /// </summary>
        /// <param name="strUserName">The user name</param>
        /// <param name="strDomainName">Domain of the user</param>
        /// <returns>number of fingers enrolled, 0 (zero) if user is not enrolled/enabled</returns>
        public int IsUserEnrolled(string strUserName, string strDomainName)
        {
            // The enrolled-finger count is taken from one of three sources: the WBF SDK, the
            // sensor, or the session user's FingerCount. Exceptions yield 0.
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering IsUserEnrolled");
            }
            int iRetVal = 0;
            try
            {
                EDSUser objEDSUser;
                int[] FingerIDArray = null;
                bool bIsSecurity = false;
                bool bAccessby = false;

                // Sensor flags are read before the SDK check but only used in the non-WBF
                // branches.
                COAE.GetInstance().GetSensorProperty(out bIsSecurity, out bAccessby);

                // The WBF SDK branch wins over all others regardless of the sensor flags.
                if (COAE.GetInstance().GetSDKType() == eSDKType.SDK_WBF)
                {
                    IOAE ioae = COAE.GetInstance();

                    // The sensor layer is initialized before each WBF enrollment query.
                    ioae.Initialize();

                    uint pdwCount = 0;
                    int[] FingerArrayRemap;

                    if (ioae.WBFGetEnrolledFingerIDs(
                        strUserName,
                        strDomainName,
                        out pdwCount,                                                 
                        out FingerArrayRemap))
                    {
                        // pdwCount is the number of enrolled finger IDs reported by WBF.
                        iRetVal = (int)pdwCount;
                    }
                    else
                    {
                        // When the WBF query fails, the count saved earlier with
                        // SetWBFTempFingerCount is returned instead.
                        iRetVal = (int)CEDSPersistenceManager.GetInstance().GetWBFTempFingerCount(
                                                                strUserName,
                                                                strDomainName);
                    }

                }
                else if (bIsSecurity && bAccessby != false)
                {
                    // iRetVal is passed as out and filled with the finger count by the sensor
                    // call. FingerIDArray is not used afterwards.
                    COAE.GetInstance().GetEnrolledUserFingerInfo(
                                                    strUserName,
                                                    strDomainName,
                                                    bIsSecurity,
                                                    out FingerIDArray,
                                                    out iRetVal);
                }
                else
                {
                    // The same product-ID and custom-ID rule as in GetUsersWinLogOnStatusForCP
                    // picks between the sensor and the session datastore.
                    if (COAE.m_SensorProductID == 9552
                            || COAE.m_SensorProductID == 5632)
                    {
                        if (InstallationUtilities.GetCustomID() == 1)
                        {
                            COAE.GetInstance().GetEnrolledUserFingerInfo(
                                strUserName,
                                strDomainName,
                                bIsSecurity,
                                out FingerIDArray,
                                out iRetVal);
                        }
                        else
                        {
                            // A user unknown to the session manager leaves the count at 0.
                            if (CEDSSessionManager.GetInstance().GetUser(
                                                                strUserName,
                                                                strDomainName,
                                                                out objEDSUser) == 1)
                            {
                                iRetVal = objEDSUser.FingerCount;
                            }
                        }
                    }
                    else
                    {
                        if (CEDSSessionManager.GetInstance().GetUser(
                                                            strUserName,
                                                            strDomainName,
                                                            out objEDSUser) == 1)
                        {
                            iRetVal = objEDSUser.FingerCount;
                        }
                    }
                }


                if (m_objLogger != null)
                {
                    m_objLogger.Trace("<-- Exiting IsUserEnrolled with return value = " + iRetVal);
                }
            }
            catch (Exception e)
            {
                // Any failure in the chosen source is reported as 0, the same value as "not
                // enrolled".
                iRetVal = 0;
                if (m_objLogger != null)
                {
                    m_objLogger.Error(e.Message);
                }
            }
            return iRetVal;
        }

        /// <summary>
        /// Clean up user, clear profile and its enrolled fingers, but does not remove the user profile.
        /// </summary>
        /// <param name="strUserName">The user name</param>
        /// <param name="strDomainName">Domain of the user</param>
        /// <returns>1 if the user's fingers were cleaned up, otherwise 0.</returns>
        public int  CleanUpUser(string strUserName, string strDomainName)
        {
            // Only a user who exists and has at least one finger is changed; otherwise nothing
            // happens and 0 is returned.
            int result = 0;
            EDSUser objEDSUser;
            if (GetInstance().GetUser(strUserName, strDomainName, out objEDSUser) == 1)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("finger count is  " + objEDSUser.FingerCount);
                }
                eFingerType[] arrFingers;
                // The fingers are collected into an array first, so DeleteFinger does not change
                // the collection being looped over.
                if (objEDSUser.GetFingerIDs(out arrFingers) > 0)
                {
                    foreach (eFingerType fingerType in arrFingers)
                    {
                        objEDSUser.DeleteFinger(fingerType);
                    }
                    // Besides deleting fingers, the password is cleared, WinLogOnStatus is set to
                    // 1 and the GUID reset to Guid.Empty; the user entry itself stays.
                    objEDSUser.Password = "";
                    objEDSUser.WinLogOnStatus = 1;
                    objEDSUser.UserGuid = System.Guid.Empty;
                    // The changes are written through CommitDelete; result becomes 1 after the
                    // call whatever value it returns.
                    GetInstance().CommitDelete();
                    result = 1;
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the CleanUpUser reset to every session user that has fingers, committing each
        /// user separately with CommitAllDelete. Returns 1 if at least one user was reset.
        /// </summary>
        public int CleanUpAllUser()
        {
            int result = 0;
            ArrayList objEDSUserCollection = new ArrayList();
            if (GetInstance().GetAllUser(out objEDSUserCollection) == 1)
            {
                foreach (EDSUser objEDSUser in objEDSUserCollection)
                {
                    if (m_objLogger != null)
                    {
                        // The total user count is logged again on each iteration.
                        m_objLogger.Trace("user count is  " + objEDSUserCollection.Count);
                    }
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("finger count is  " + objEDSUser.FingerCount);
                    }
                    eFingerType[] arrFingers;
                    if (objEDSUser.GetFingerIDs(out arrFingers) > 0)
                    {
                        foreach (eFingerType fingerType in arrFingers)
                        {
                            objEDSUser.DeleteFinger(fingerType);
                        }
                        objEDSUser.Password = "";
                        objEDSUser.WinLogOnStatus = 1;
                        objEDSUser.UserGuid = System.Guid.Empty;
                        // The per-user commit passes this user object to the session manager; its
                        // return value is not checked.
                        GetInstance().CommitAllDelete(objEDSUser);
                        result = 1;
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("Clean up user succ  ");
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Updates the password of the user.
        /// </summary>
        /// <returns>1 if the password was updated, otherwise 0.</returns>
        public int UpdatePassword(string strUserName, string strDomainaName, string strPassword)
        {
            // Sets the password only for an existing user whose current Password is not null; a
            // null password means nothing is written and 0 is returned.
            int retVal = 0;
            EDSUser objEDSUser;
            if (GetInstance().GetUser(strUserName, strDomainaName, out objEDSUser) == 1)
            {
                if (objEDSUser.Password != null)
                {
                    objEDSUser.Password = strPassword;
                    // Commit writes through the session manager and its result is not checked
                    // before returning 1.
                    GetInstance().Commit();
                    retVal = 1;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns 1 at once for a profile with no fingers, without importing anything. Otherwise
        /// it imports either into sensor flash or into the datastore, and turns a successful
        /// datastore import that dropped duplicate fingers into 6.
        /// </summary>
        public int ImportProfile(EDSUser objUser)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering ImportProfile");
            }
            int iRetVal = 0;
            bool bDuplicated = false;

            if (objUser.FingerCount == 0)
            {
                iRetVal = 1;
                return iRetVal;
            }

            try
            {
                // Flash import applies only to product ID 9552 or 5632 with custom ID 1; every
                // other case goes through ImportForNoSecureMode.
                if (COAE.m_SensorProductID == 9552
                        || COAE.m_SensorProductID == 5632)
                {
                    if (InstallationUtilities.GetCustomID() == 1)
                    {
                        // The flash path never sets bDuplicated, so it can only return the sensor
                        // layer's own result, never 6.
                        iRetVal = COAE.GetInstance().ImportFingerprintDataToFlash(
                            objUser.FingerTemplates,
                            objUser.Name,
                            objUser.Domain,
                            objUser.Password
                            );

                    }
                    else
                    {
                        iRetVal = ImportForNoSecureMode(objUser, out bDuplicated);
                    }
                }
                else
                {
                    iRetVal = ImportForNoSecureMode(objUser, out bDuplicated);
                }
            }
            catch (Exception e)
            {
                // After an exception iRetVal keeps its value from before the failing call,
                // normally 0.
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception occured in Import profile::" + e.Message);
                }
            }
            // For example, a datastore commit returning 1 after one duplicate finger was dropped
            // makes the method return 6 rather than 1.
            if (1 == iRetVal)
            {
                if (bDuplicated)
                {
                    return 6;
                }

            }
            return iRetVal;
        }

        /// <summary>
        /// Drops from a copy of the imported user any finger whose template already matches an
        /// existing template anywhere in the datastore, then commits that copy. bDuplicated reports
        /// whether any finger was dropped.
        /// </summary>
        private int ImportForNoSecureMode(EDSUser objUser, out bool bDuplicated)
        {
            bDuplicated = false;
            EDSUserCollection objUserCollection;
            List<FingerTemplate> currentFingerTemplate = new List<FingerTemplate>();
            // When persistence does not return the collection with code 1, the existing-template
            // list stays empty, so no finger is treated as a duplicate.
            if (GetInstance().GetAllUsersInfo(out objUserCollection) == 1)
            {
                objUserCollection.GetAllUsersFingerTemplates(out currentFingerTemplate);
            }
            else
            {
                currentFingerTemplate = new List<FingerTemplate>();
            }

            // Deletions are made on importedUser, not on objUser, whose FingerTemplates is being
            // enumerated by the loop below.
            EDSUser importedUser = objUser.Clone() as EDSUser;

            foreach (FingerTemplate fingerTemplate in objUser.FingerTemplates)
            {
                // Each incoming template is compared against the full existing list; a result of 1
                // marks it as a duplicate.
                if (1 == COAE.GetInstance().IsFingerTemplateDuplicatedAgainstList(fingerTemplate,
                                                                                    currentFingerTemplate))
                {
                    importedUser.DeleteFinger(fingerTemplate.FingerType);
                    bDuplicated = true;
                }
            }
            EDSUser objEDSUser;

            // The copy is committed even when every finger was dropped as a duplicate.
            int result = CEDSPersistenceManager.GetInstance().Commit(importedUser);

            if (m_objLogger != null)
            {
                m_objLogger.Debug("--> Committing imported user");
            }

            // Only when the imported profile belongs to the current Windows user is the session
            // user reloaded, so the running session sees the imported data.
            if (objUser.Name == Environment.UserName && objUser.Domain == Environment.UserDomainName)
            {
                CEDSSessionManager.GetInstance().GetUser(objUser.Name, objUser.Domain, out objEDSUser);
                if (m_objLogger != null)
                {
                    m_objLogger.Debug("--> User is received from datastore");
                }
                CEDSSessionManager.GetInstance().UpdateSessionUser();

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("<-- Exiting ImportProfile");
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a clone of the session user with 1, or null with 0 when the user is not found or
        /// an exception occurs.
        /// </summary>
        public int ExportProfile(string strUserName, string strDomainName, out EDSUser objUser_export)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering ExportProfile");
            }
            int iRetVal = 0;
            objUser_export = null;
            try
            {
                EDSUser objEDSUser;
                if (CEDSSessionManager.GetInstance().GetUser(strUserName, strDomainName, out objEDSUser) == 1)
                {
                    // The caller receives the result of EDSUser.Clone, not the session manager's
                    // own object.
                    objUser_export = (EDSUser)objEDSUser.Clone();
                    iRetVal = 1;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<-- Exiting ExportProfile");
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception in Export Profile::" + e.Message);
                }
            }
            return iRetVal;
        }

        /// <summary>
        /// Save the  changes to EDS.
        /// </summary>
        /// <returns>1=OK; 0=NOT OK</returns>
        public int Commit()
        {
            // Any exception from the session commit is logged and reported as 0.
            int retVal = 0;
            try
            {

                retVal = CEDSSessionManager.GetInstance().Commit();
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error(e.Message);
                }
                retVal = 0;
            }
            return retVal;
        }

        /// <returns>1=OK; 0=NOT OK</returns>
        public int CommitDelete()
        {
            // Same wrapping as Commit: the session manager's code is returned, or 0 on an
            // exception.
            int retVal = 0;
            try
            {
                retVal = CEDSSessionManager.GetInstance().CommitDelete();
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error(e.Message);
                }
                retVal = 0;
            }
            return retVal;
        }
        public int CommitAllDelete(EDSUser uerement)
        {
            // Passes the given user to the session manager and maps exceptions to 0.
            int retVal = 0;
            try
            {
                retVal = CEDSSessionManager.GetInstance().CommitAllDelete(uerement);
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error(e.Message);
                }
                retVal = 0;
            }
            return retVal;
        }



        /// <summary>
        /// Both outs start as null and are set, with a return of 1, only when a persisted user
        /// carries the given GUID.
        /// </summary>
        public int IsGuidExistsInDataStore(System.Guid guidToSearch, out string strUserName, out string strDomainName)
        {
            int nRetVal = 0;
            strUserName = null;
            strDomainName = null;
            EDSUserCollection objEDSUserCollection = null;
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering IsGuidExistsInDataStore");
            }
            if (CEDSPersistenceManager.GetInstance().GetAllUsersInfo(out objEDSUserCollection) == 1)
            {
                // The lookup is done by the collection; a null result means no user has that GUID.
                EDSUser objEDSUser = objEDSUserCollection.GetUserOfGuid(guidToSearch);
                if (objEDSUser != null)
                {
                    strUserName = objEDSUser.Name;
                    strDomainName = objEDSUser.Domain;
                    nRetVal = 1;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<-- Exiting IsGuidExistsInDataStore");
                    }
                }
            }
            return nRetVal;
        }
        /// <summary>
        /// Returns 1 only when persistence returns the collection with code 1 and the collection
        /// reports enrolled users with code 1; the list it fills is not used.
        /// </summary>
        public int IsEnrollmentExistsForAnyUser()
        {
            int nRetVal = 0;
            EDSUserCollection objEDSUserCollection;
            ArrayList alEnrolledUsers;
            if (GetInstance().GetAllUsersInfo(out objEDSUserCollection) == 1)
            {
                if (objEDSUserCollection.GetEnrolledUsersAndDomains(out alEnrolledUsers) == 1)
                {
                    nRetVal = 1;
                }
            }
            return nRetVal;
        }

        public int GetSerialNumber(out String number)
        {
            // Serial number handling goes straight to persistence, with codes returned unchanged.
            return CEDSPersistenceManager.GetInstance().GetSerialNumber(out number);
        }
        public int SetSerialNumber(String number)
        {
            return CEDSPersistenceManager.GetInstance().SetSerialNumber(number);
        }
        #endregion

        #region "Private Methods"

        /// <summary>
        /// Called when EDS is updated externally.
        /// Any listeners can get the updates through this call-back mechanism.
        /// </summary>
        protected void OnEDSUpdatedHandler()
        {
            // Invoked by the session manager event wired in the constructor and forwards to this
            // object's subscribers.
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering OnEDSUpdatedHandler()");
                }

                // When no listener is attached the notification is dropped.
                if (EDSUpdatedHandler != null)
                {
                    EDSUpdatedHandler();
                }
            }
            catch (Exception e)
            {
                // An exception thrown by one listener stops delegate invocation, so listeners
                // later in the invocation list are not called; the exception is only logged.
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in OnEDSUpdatedHandler(): " + e.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting OnEDSUpdatedHandler()");
                }
            }
        }

        /// <summary>
        /// Called when a referenced assembly has to be loaded from the folder of this assembly
        /// </summary>
        private Assembly currentDomain_AssemblyResolve(
                                                object sender,
                                                ResolveEventArgs args)
        {
            Assembly MyAssembly;
            Assembly execAssembly;
            string strLocation = "";
            // Only assemblies that this assembly itself references are resolved; any other request
            // returns null and the runtime's own failure applies.
            execAssembly = Assembly.GetExecutingAssembly();
            AssemblyName[] arrAssemblyName = execAssembly.GetReferencedAssemblies();
            foreach (AssemblyName strAssmbName in arrAssemblyName)
            {
                // The logger is checked for null here. The handler is attached before the logger
                // is assigned in the constructor, so a resolve request may arrive before it is set.
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("strAssmbName.FullName : " + strAssmbName.FullName);
                }

                // Compares simple names, the text before the first comma of each full name. A
                // request such as "Lib.A, Version=..., Culture=neutral" matches a reference whose
                // full name also begins with "Lib.A,". A name with no comma makes IndexOf return
                // -1, and Substring then throws.
                if (strAssmbName.FullName.Substring(0, strAssmbName.FullName.IndexOf(","))
                       == args.Name.Substring(0, args.Name.IndexOf(",")))
                {
                    // The path is built from this assembly's folder plus the simple name and
                    // ".dll"; for example a location ending "dir\EDS.dll" and request "Lib.A, ..."
                    // gives "dir\Lib.A.dll".
                    strLocation = execAssembly.Location;
                    int iPosition = strLocation.LastIndexOf('\\');
                    strLocation = strLocation.Remove(iPosition + 1);
                    strLocation = strLocation +
                                args.Name.Substring(0, args.Name.IndexOf(",")) + ".dll";
                    break;
                }
            }
            if (strLocation != "")
            {
                // LoadFrom loads the file from that folder; if it is absent the load throws from
                // inside the resolve handler.
                MyAssembly = Assembly.LoadFrom(strLocation);
            }
            else
            {
                MyAssembly = null;
            }

            return MyAssembly;
        }

        protected int IsValidSID(string strSID)
        {
            // Returns 1 for any non-null, non-empty string; it does not check the SID format.
            int result = 0;
            if (strSID != null && strSID != "")
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Have been used or not
        /// </summary>
        private bool IsSIDUsed()
        {
            bool result = false;

            // Returns true only when the sensor layer reports the WBF SDK.
            if (eSDKType.SDK_WBF == COAE.GetInstance().GetSDKType())
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Get SID with user and domain name
        /// </summary>
        private string GetSID(string strUserName, string strDomainName)
        {
            // Resolves the account SID through CAccountProfileUtilities; a failed lookup or any
            // exception yields an empty string rather than null.
            string strSID = "";
            try
            {
                CAccountProfileUtilities objAccountUtilities = new CAccountProfileUtilities();

                string strLocalSID = "";
                if (objAccountUtilities.GetAccountSID(strUserName, strDomainName, out strLocalSID))
                {
                    strSID = strLocalSID;
                }
                else
                {
                    strSID = "";
                }
            }
            catch (Exception)
            {

            }
            return strSID;
        }

        #endregion
    }
}
