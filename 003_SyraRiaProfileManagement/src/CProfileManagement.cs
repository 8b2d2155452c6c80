/*
 * Moves per-user data between the local datastores and a password-tagged file written and read by
 * CPMPersistentManager. For each user it bundles an EDSUser record, a WDSUser record, a GUID list
 * from the FPL datastore, website quick-launch entries, website icons and the quick-launch image
 * list into a CTSUserProfile, and optionally a fingerprint backup list. A single shared instance
 * records the session user name and domain once, when it is built; the single-user export and
 * import work on that user, while the select and all variants loop over a supplied list, over
 * enrolled users, or over every profile in a file. Each export and import method first requires a
 * connected sensor, then chooses a branch from the SDK type, the sensor's on-board matching and
 * ensc flags, the sensor product ID and the installation custom ID. Exceptions are caught and
 * logged, so callers only see false, or a status of 0, 1 or 6.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using SyraRia.TBAUtilities;
using SyraRia.Icons;
using SyraRia.FPLDS;
using SyraRia.WDS;
using SyraRia.EDS;
using SyraRia.OAE;
using NLog;
using SyraRia.OAE.Domain;
using System.Security.AccessControl;



namespace SyraRia.ProfileManagement
{
    /// <summary>
    /// Singleton implementation of IProfileManagement; outside code reaches it through GetInstance,
    /// which caches one instance for the whole process.
    /// </summary>
    public class CProfileManagement : IProfileManagement
    {
        /// <summary>
        /// Holds the cached instance that GetInstance creates on its first call and returns on
        /// every later call.
        /// </summary>
        private static CProfileManagement m_objprofilemgr;
        /// <summary>
        /// Helper used only by the constructor to look up the session user.
        /// </summary>
        private CLoginUserUtilities m_objloginuser;
        /// <summary>
        /// Session user name captured once in the constructor; it is the user that single-user
        /// export and import act on, and it stays empty if the lookup throws.
        /// </summary>
        private string m_strusername;
        /// <summary>
        /// Session domain captured with the user name; ImportAllUserProfile also compares it with a
        /// profile's domain before importing GUIDs.
        /// </summary>
        private string m_strdomainname;
        /// <summary>
        /// Shared logger; it is null when the constructor fails, so every log call in this class is
        /// guarded by a null check.
        /// </summary>
        private static Logger m_objLogger;

        /// <summary>
        /// Protected, so the class cannot be built with new from outside; GetInstance is the
        /// intended entry point.
        /// </summary>
        protected CProfileManagement()
        {
            // Both fields start as empty strings, so a failing GetSessionUser leaves empty values
            // rather than null for the later string concatenation and ToUpper calls.
            m_strusername = "";
            m_strdomainname = "";

            try
            {
                m_objloginuser = new CLoginUserUtilities();
                // Fills the name and domain through ref parameters; this happens only once for the
                // process, because the instance is cached.
                m_objloginuser.GetSessionUser(ref m_strusername, ref m_strdomainname);
                // The logger is fetched only after the session lookup, so an exception from
                // GetSessionUser leaves logging switched off for the rest of the process.
                m_objLogger = LogManager.GetLogger("SyraRia.ProfileManagement.Log");
            }
            catch (Exception objexc)
            {
                // Turns logging off explicitly; the session fields keep whatever values they had
                // when the exception was thrown.
                m_objLogger = null;
            }
        }

        public static CProfileManagement GetInstance()
        {
            // Lazy creation on first use; the session user seen at that moment is the one every
            // later call works with.
            if (m_objprofilemgr == null) {
                m_objprofilemgr = new CProfileManagement();
            }

            return m_objprofilemgr;
        }

        /// <summary>
        /// Returns true only when IsUserEnrolled reports a count above zero for the session user; a
        /// zero or negative count, or any exception, yields false. Unlike the export methods, it
        /// does not check whether the sensor is connected.
        /// </summary>
        public bool IsUserProfileExportable()
        {
            bool bresult = false;

            try
            {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Entering IsUserProfileExportable()");
                }

                // The result is treated as a count: 1 or more means enrolled, so 0 or a negative
                // error value both leave the result false.
                if (CEnrollmentDatastore.GetInstance().IsUserEnrolled(m_strusername, m_strdomainname) > 0) {
                    bresult = true;
                }
            }
            catch(Exception objexc)
            {
                if (m_objLogger != null) {
                    m_objLogger.Error("Exception Occured in IsUserProfileExportable(): " + objexc.Message);
                }
            }
            finally {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Exiting IsUserProfileExportable()");
                }
            }

            return bresult;
        }

        /// <summary>
        /// Writes the session user's profile to strfilename. On a non-WBF SDK the fingerprint
        /// backup is exported first, and a failure there stops the export. The EDSUser record comes
        /// from one of several sources chosen by the sensor type. The WDS, FPL and quick-launch
        /// data are then added, and the returned value is the result of the final Save.
        /// </summary>
        public bool ExportUserProfile(string password, string strfilename)
        {
            List<FingerTemplate> lstFingerTemplate = null;
            bool bresult = false;

            try
            {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Entering ExportUserProfile()");
                }

                // Without a connected sensor nothing is gathered or written, and false is
                // returned.
                if (false == CEnrollmentDatastore.GetInstance().IsSensorConnected()) {
                    if (m_objLogger != null) {
                        m_objLogger.Trace("Sensor is disconnected");
                    }

                    return bresult;
                }

                // One profile inside a one-entry collection: the file format is shared with the
                // multi-user exports, so the single-user export uses the same collection type.
                CTSUserProfile objCTSUserProfile = new CTSUserProfile();
                CTSUserProfileCollection objCTSUserProfileCollection = new CTSUserProfileCollection();

                EDSUser objEDSUser = null;
                WDSUser objWDSUser = null;
                // The backup list holds a single entry naming the session user;
                // ExportFingerprintData receives it by ref and may fill or replace it before it is
                // attached to the collection.
                List<BackupFingerprintData> lstBackupFingerprintData = new List<BackupFingerprintData>();
                BackupFingerprintData objBackupFingerprintData = new BackupFingerprintData();
                objBackupFingerprintData.UserName = m_strusername;
                objBackupFingerprintData.DomainName = m_strdomainname;
                lstBackupFingerprintData.Add(objBackupFingerprintData);

                int iresult = 0;

                // On any SDK other than WBF the fingerprint data is exported before the profile is
                // assembled, so a result of 0 returns false before any other datastore is read.
                if (eSDKType.SDK_WBF != COAE.GetInstance().GetSDKType()) {
                    iresult = CEnrollmentDatastore.GetInstance().ExportFingerprintData(password, ref lstBackupFingerprintData);
                    if (iresult == 0) {
                        if (m_objLogger != null) {
                            m_objLogger.Trace("ExportFingerprintData is error");
                        }

                        return false;
                    }
                }

                bool bissensorsupportonboardmatching = false;
                bool bissensorsupportensc = false;
                // Returns whether the model supports a password and sets both sensor flags through
                // ref; the flags are read again by the branches below.
                bool isModelSupportsPassword = CEnrollmentDatastore.GetInstance().IsEnhancedSecurityModal(ref bissensorsupportonboardmatching, ref bissensorsupportensc);
                // Chooses how the EDSUser is obtained: WBF uses GetUser; a password-capable model
                // without on-board matching uses either the product-specific path or GetUser;
                // every other case uses GetEnrolledUserInfo.
                if (eSDKType.SDK_WBF == COAE.GetInstance().GetSDKType()) {
                    // GetUser reports success with a nonzero value, so any nonzero result counts
                    // as found.
                    iresult = CEnrollmentDatastore.GetInstance().GetUser(m_strusername, m_strdomainname, out objEDSUser);
                    if (iresult != 0) {
                        bresult = true;
                    }
                }
                else if (isModelSupportsPassword && !bissensorsupportonboardmatching) {
                    // The product-specific path needs both conditions: the sensor product ID is
                    // 9552 or 5632, and GetCustomID returns 1. Any other combination falls through
                    // to GetUser.
                    if (((COAE.m_SensorProductID == 9552) || (COAE.m_SensorProductID == 5632)) && (InstallationUtilities.GetCustomID() == 1)) {
                        // The flag passed in here is always false on this path, because the
                        // enclosing branch requires the sensor not to support on-board matching.
                        bresult = CEnrollmentDatastore.GetInstance().GetEnrolledUserInfo(m_strusername, m_strdomainname, ref objEDSUser, bissensorsupportonboardmatching);

                        // Templates and the password are added only when the template call
                        // succeeds and returns at least one template; the && keeps Count from
                        // being read when the call fails.
                        if (COAE.GetInstance().GetEnrolledUserTemplateList(m_strusername, m_strdomainname, out lstFingerTemplate) && lstFingerTemplate.Count > 0) {
                            if (m_objLogger != null) {
                                m_objLogger.Trace("add finger list");
                            }

                            objEDSUser.AddFingerList(lstFingerTemplate);
                            string strpassword = null;
                            // The password read from the blob data is set on the EDSUser, so it is
                            // written into the exported file together with that record.
                            COAE.GetInstance().GetPasswordFromBlobData(m_strusername, m_strdomainname, out strpassword);
                            objEDSUser.Password = strpassword;
                        }
                    }
                    else {
                        iresult = CEnrollmentDatastore.GetInstance().GetUser(m_strusername, m_strdomainname, out objEDSUser);
                        if (iresult != 0) {
                            bresult = true;
                        }
                    }
                }
                else {
                    // Used both when the model does not support a password and when it does but
                    // matches on board; the on-board flag is passed through so the datastore can
                    // tell those cases apart.
                    bresult = CEnrollmentDatastore.GetInstance().GetEnrolledUserInfo(m_strusername, m_strdomainname, ref objEDSUser, bissensorsupportonboardmatching);
                }

                // The return value is ignored, so objWDSUser may still be null when it is stored
                // in the profile below.
                CWebsiteLogOnDatastore.GetInstance().GetUser(m_strusername, m_strdomainname, ref objWDSUser);

                // The value of bresult set by the EDSUser lookup above is replaced later by the
                // Save result, so a failed lookup does not on its own stop the export.
                objCTSUserProfile.EDSUser = objEDSUser;
                objCTSUserProfile.WDSUser = objWDSUser;
                FPLUser objFPLUser = null;
                // The FPL datastore is keyed by "name@domain", for example "user@DOMAIN".
                CFPLDataStore.GetInstance().GetUser( m_strusername + "@" + m_strdomainname, ref objFPLUser);
                // objFPLUser is dereferenced without a check, so if GetUser leaves it null the
                // NullReferenceException is caught below and the export returns false.
                objCTSUserProfile.ListUserGuid = objFPLUser.strListUserGuid;

                List<QLData> lstQLData = null;
                List<QLData> lstQLWebsiteData = new List<QLData>();

                // If the call fails or gives back null, ListQLData is not assigned and keeps the
                // profile's default value.
                bool bGetlstQLDataResult = QuickLaunchModule.GetInstance().GetQLDataForUser(m_strusername, m_strdomainname, out lstQLData);
                if (bGetlstQLDataResult && (lstQLData != null)) {
                    if (m_objLogger != null) {
                        m_objLogger.Trace("lstQLData count is " + lstQLData.Count);
                    }
                    
                    if (lstQLData.Count > 0) {
                        foreach (QLData objQLData in lstQLData) {
                            // Only website entries are exported; for example, 5 entries of which 2
                            // are website entries leave 2 in ListQLData.
                            if (objQLData.QLDataBaseType == eQLIconDataBaseType.QLIcon_DataBase_Website) {
                                lstQLWebsiteData.Add(objQLData);
                            }
                        }
                    }

                    objCTSUserProfile.ListQLData = lstQLWebsiteData;

                    if (m_objLogger != null) {
                        m_objLogger.Trace("lstQLWebsiteData count is " + lstQLWebsiteData.Count);
                    }
                }

                List<QLIcon> lstQLIcon = null;
                // Icons are requested from the website database only, matching the website-only
                // filter applied to the QL data.
                bGetlstQLDataResult = QuickLaunchModule.GetInstance().GetQLIconForUser(m_strusername, m_strdomainname, eQLIconDataBaseType.QLIcon_DataBase_Website, out lstQLIcon);
                if (bGetlstQLDataResult && (lstQLIcon != null)) {
                    objCTSUserProfile.LstQLIcon = lstQLIcon;

                    if (m_objLogger != null) {
                        m_objLogger.Trace("lstQLIcon count is " + lstQLIcon.Count);
                    }
                }

                List<QLImage> lstQLImage = null;
                // The image list is not filtered by user; the whole list returned by
                // GetQLImageList is put into this profile.
                bGetlstQLDataResult = QuickLaunchModule.GetInstance().GetQLImageList(out lstQLImage);
                if (bGetlstQLDataResult && (lstQLImage != null)) {
                    objCTSUserProfile.LstQLImage = lstQLImage;

                    if (m_objLogger != null) {
                        m_objLogger.Trace("lstQLImage count is " + lstQLImage.Count);
                    }
                }

                objCTSUserProfileCollection.AddCTSUserProfile(objCTSUserProfile);

                // The backup list is attached only when the fingerprint data was exported above,
                // that is, on a non-WBF SDK.
                if (eSDKType.SDK_WBF != COAE.GetInstance().GetSDKType()) {
                    objCTSUserProfileCollection.BackupFingerprintDataList = lstBackupFingerprintData;
                }

                // The password is stored in the collection itself; the import methods compare it
                // with the password they are given, using plain string equality.
                objCTSUserProfileCollection.Password = password;
                // The file is written only here, so any earlier return or exception leaves
                // strfilename unwritten by this method.
                bresult = CPMPersistentManager.GetInstance().Save(objCTSUserProfileCollection, strfilename);
            }
            catch (Exception objexc)
            {
                if (m_objLogger != null) {
                    m_objLogger.Error("Exception Occured in ExportUserProfile(): " + objexc.Message);
                }

                bresult = false;
            }
            finally {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Exiting ExportUserProfile() With bResult = " + bresult);
                }
            }

            return bresult;
        }


	    /// <summary>
	    /// Restores the session user's profile from strfilename and returns a status: 0 on any
	    /// failure, otherwise the result of the WDS import (WBF) or of the fingerprint or EDS
	    /// import (other SDKs). A non-WBF import runs only when GetSensorProperty succeeds.
	    /// </summary>
	    public int ImportUserProfile(string password, string strfilename)
	    {
            // Remains 0 unless an import step has succeeded; the catch block does not reset it, so
            // an exception after it is set still returns the earlier status.
            int iuserstatus = 0;

            try {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Entering ImportUserProfile()");
                }

                // A disconnected sensor returns 0 before the file is opened.
                if (false == CEnrollmentDatastore.GetInstance().IsSensorConnected()) {
                    return 0;
                }

                CTSUserProfileCollection objAllUserProfileCollection = null;
                // GetAllUsersInfo returns 1 on success; any other value skips the whole import and
                // returns 0.
                if (CPMPersistentManager.GetInstance().GetAllUsersInfo(strfilename, out objAllUserProfileCollection) == 1) {
                    // A password mismatch returns 0; a null stored password would throw here, and
                    // the catch would also end with 0.
                    if (false == objAllUserProfileCollection.Password.Equals(password)) {
                        return 0;
                    }

                    CTSUserProfile objCTSUserProfile = null;

                    // Only the profile matching the session name and domain is taken from the
                    // file; if none is found, 0 is returned.
                    if (CPMPersistentManager.GetInstance().GetUser(strfilename, m_strusername, m_strdomainname, out objCTSUserProfile) == 1) {
                        int iresult = 0;

                        bool bissensorsupportonboardmatching = false;
                        bool bissensorsupportensc = false;
                        COAE objOAE = COAE.GetInstance();
                        // Fills the on-board matching and ensc flags through out parameters;
                        // bResult decides whether a non-WBF import can run at all.
                        bool bResult = objOAE.GetSensorProperty(out bissensorsupportonboardmatching, out bissensorsupportensc);

                        // On WBF only the WDS record, the GUIDs and the quick-launch data are
                        // restored; the EDSUser and fingerprint data in the file are not imported.
                        if (eSDKType.SDK_WBF == COAE.GetInstance().GetSDKType()) {
                            iresult = CWebsiteLogOnDatastore.GetInstance().ImportProfile(objCTSUserProfile.WDSUser);
                            if (m_objLogger != null) {
                                m_objLogger.Trace("CWebsiteLogOnDatastore.GetInstance().ImportProfile result is " + iresult);
                            }

                            if (iresult == 0) {
                                return 0;
                            }

                            // The WDS import result becomes the returned status, since on this
                            // path no fingerprint or EDS import takes place.
                            iuserstatus = iresult;

                            // GUIDs are imported only when the process's domain equals the
                            // profile's domain; ToUpper on both sides makes the comparison
                            // case-insensitive, so "corp" matches "CORP".
                            if (System.Environment.UserDomainName.ToUpper().Equals(objCTSUserProfile.EDSUser.Domain.ToUpper())) {
                                CFPLDataStore.GetInstance().ImportUserGuid(objCTSUserProfile.EDSUser.Name + "@" + objCTSUserProfile.EDSUser.Domain,
                                                                           objCTSUserProfile.ListUserGuid);
                            }

                            List<QLIcon> lstQLIcon = null;
                            QLIcon objQLIcon = null;
                            eFingerType efingertype = 0;
                            eQLIconDataBaseType eqlicondatabasetype = 0;

                            // Each entry is converted on its own and added as a one-item list to
                            // the database type the conversion reports; the finger type returned
                            // by the conversion is not used here.
                            foreach (QLData objQLData in objCTSUserProfile.ListQLData) {
                                efingertype = 0;
                                eqlicondatabasetype = 0;
                                // Both out variables are reset before each call, so a value from
                                // the previous entry cannot carry over.
                                objQLIcon = QuickLaunchModule.GetInstance().ConvertQLData2QLIcon(objQLData, out efingertype, out eqlicondatabasetype);

                                lstQLIcon = new List<QLIcon>();
                                lstQLIcon.Add(objQLIcon);
                                QuickLaunchModule.GetInstance().AddQLIconForUser(m_strusername, m_strdomainname, eqlicondatabasetype, lstQLIcon);
                            }

                            if (m_objLogger != null) {
                                m_objLogger.Trace("ListQLData count is " + objCTSUserProfile.ListQLData.Count);
                            }

                            // The exported website icons are added after the converted QL entries,
                            // in a single call.
                            QuickLaunchModule.GetInstance().AddQLIconForUser(m_strusername, m_strdomainname, eQLIconDataBaseType.QLIcon_DataBase_Website, objCTSUserProfile.LstQLIcon);
                            if (m_objLogger != null) {
                                m_objLogger.Trace("LstQLIcon count is " + objCTSUserProfile.LstQLIcon.Count);
                            }

                            // Replaces the quick-launch image list with the one stored in the
                            // file.
                            QuickLaunchModule.GetInstance().SetQLImageList(objCTSUserProfile.LstQLImage);
                            if (m_objLogger != null) {
                                m_objLogger.Trace("LstQLImage  count  is " + objCTSUserProfile.LstQLImage.Count);
                            }
                        }
                        else if (bResult) {
                            // Fingerprint data is imported only when the sensor reports both
                            // on-board matching and ensc; every other sensor gets the EDSUser
                            // record instead.
                            if (bissensorsupportonboardmatching && (bissensorsupportensc != false)) {
                                // The collection's whole backup list is passed, not only the entry
                                // for the session user.
                                iresult = CEnrollmentDatastore.GetInstance().ImportFingerprintData(password, objAllUserProfileCollection.BackupFingerprintDataList, bissensorsupportonboardmatching);
                                if (m_objLogger != null) {
                                    m_objLogger.Trace("ImportFingerprintData result is " + iresult);
                                }                                                                                  
                                if (iresult == 0) {
                                    return 0;
                                }
                            }
                            else {
                                iresult = CEnrollmentDatastore.GetInstance().ImportProfile(objCTSUserProfile.EDSUser);
                                if (m_objLogger != null) {
                                    m_objLogger.Trace("CEnrollmentDatastore.GetInstance().ImportProfile result is " + iresult);
                                }

                                if (iresult == 0) {
                                    return 0;
                                }
                            }

                            // The status comes from the fingerprint or EDS import; the WDS result
                            // below is checked only for 0 and is not stored.
                            iuserstatus = iresult;

                            // A WDS result of 0 returns 0 even though the fingerprint or EDS
                            // import has already run.
                            iresult = CWebsiteLogOnDatastore.GetInstance().ImportProfile(objCTSUserProfile.WDSUser);
                            if (m_objLogger != null) {
                                m_objLogger.Trace("CWebsiteLogOnDatastore.GetInstance().ImportProfile result is " + iresult);
                            }

                            if (iresult == 0) {
                                return 0;
                            }

                            // Same case-insensitive domain check as in the WBF branch before the
                            // GUIDs are imported.
                            if (System.Environment.UserDomainName.ToUpper().Equals(objCTSUserProfile.EDSUser.Domain.ToUpper())) {
                                CFPLDataStore.GetInstance().ImportUserGuid(objCTSUserProfile.EDSUser.Name + "@" + objCTSUserProfile.EDSUser.Domain,
                                                                           objCTSUserProfile.ListUserGuid);
                            }

                            List<QLIcon> lstQLIcon = null;
                            QLIcon objQLIcon = null;
                            eFingerType efingertype = 0;
                            eQLIconDataBaseType eqlicondatabasetype = 0;

                            // Same per-entry conversion and insertion as in the WBF branch.
                            foreach (QLData objQLData in objCTSUserProfile.ListQLData) {
                                efingertype = 0;
                                eqlicondatabasetype = 0;
                                objQLIcon = QuickLaunchModule.GetInstance().ConvertQLData2QLIcon(objQLData, out efingertype, out eqlicondatabasetype);

                                lstQLIcon = new List<QLIcon>();
                                lstQLIcon.Add(objQLIcon);
                                QuickLaunchModule.GetInstance().AddQLIconForUser(m_strusername, m_strdomainname, eqlicondatabasetype, lstQLIcon);
                            }

                            if (m_objLogger != null) {
                                m_objLogger.Trace("ListQLData count is " + objCTSUserProfile.ListQLData.Count);
                            }

                            QuickLaunchModule.GetInstance().AddQLIconForUser(m_strusername, m_strdomainname, eQLIconDataBaseType.QLIcon_DataBase_Website, objCTSUserProfile.LstQLIcon);
                            if (m_objLogger != null) {
                                m_objLogger.Trace("LstQLIcon count is " + objCTSUserProfile.LstQLIcon.Count);
                            }

                            QuickLaunchModule.GetInstance().SetQLImageList(objCTSUserProfile.LstQLImage);
                            if (m_objLogger != null) {
                                m_objLogger.Trace("LstQLImage count is " + objCTSUserProfile.LstQLImage.Count);
                            }
                        }
                        else {
                            // Reached when the sensor properties could not be read; nothing is
                            // imported.
                            return 0;
                        }
                    }
                }
            }
            catch (Exception objexc) {
                if (m_objLogger != null) {
                    m_objLogger.Error("Exception Occured in ImportUserProfile(): " + objexc.Message);
                }
            }
            finally {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Exiting ImportUserProfile() With iuserstatus = " + iuserstatus);
                }
            }

            return iuserstatus;
	    }


        /// <summary>
        /// Exports the users in lstEDSUser to strfilename. Unlike ExportUserProfile it does not
        /// check the SDK type; it always exports fingerprint data for every listed user and
        /// attaches the backup list.
        /// </summary>
        public bool ExportSelectUserProfile(string password, string strfilename, List<EDSUser> lstEDSUser)
        {
            bool bresult = false;

            try
            {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Entering ExportSelectUserProfile()");
                }

                // A disconnected sensor returns false before the caller's list is touched.
                if (false == CEnrollmentDatastore.GetInstance().IsSensorConnected())
                {
                    return bresult;
                }

                CTSUserProfileCollection objCTSUserProfileCollection = new CTSUserProfileCollection();
                List<BackupFingerprintData> lstBackupFingerprintData = new List<BackupFingerprintData>();

                bool bissensorsupportonboardmatching = false;
                bool bissensorsupportensc = false;
                bool isModelSupportsPassword = CEnrollmentDatastore.GetInstance().IsEnhancedSecurityModal(ref bissensorsupportonboardmatching, ref bissensorsupportensc);

                // This pre-pass runs only for a password-capable model without on-board matching,
                // with product ID 9552 or 5632 and custom ID 1.
                if (isModelSupportsPassword && !bissensorsupportonboardmatching)
                {
                    if ((COAE.m_SensorProductID == 9552) || (COAE.m_SensorProductID == 5632))
                    {
                        if (InstallationUtilities.GetCustomID() == 1) {
                            List<FingerTemplate> lstFingerTemplate = null;
                            // Adds templates and a password to the EDSUser objects the caller
                            // passed in, so the caller's objects are changed as well.
                            foreach (EDSUser objEDSUser in lstEDSUser)
                            {
                                // A user whose template call fails or returns no templates is left
                                // unchanged and is still exported by the loop below.
                                if (COAE.GetInstance().GetEnrolledUserTemplateList(objEDSUser.Name, objEDSUser.Domain, out lstFingerTemplate) && lstFingerTemplate.Count > 0)
                                {
                                    if (m_objLogger != null) {
                                        m_objLogger.Trace("add finger list");
                                    }

                                    objEDSUser.AddFingerList(lstFingerTemplate);
                                    string strpassword = null;
                                    COAE.GetInstance().GetPasswordFromBlobData(objEDSUser.Name, objEDSUser.Domain, out strpassword);
                                    objEDSUser.Password = strpassword;
                                }
                            }
                        }
                    }
                }

                BackupFingerprintData objBackupFingerprintData = null;
                WDSUser objWDSUser = null;
                CTSUserProfile objCTSUserProfile = null;
                FPLUser objFPLUser = null;

                // Builds one profile and one backup entry per listed user, in list order; an empty
                // list produces an empty collection, which is still passed to the fingerprint
                // export and the save.
                foreach (EDSUser objEDSUser in lstEDSUser)
                {
                    if (m_objLogger != null) {
                        m_objLogger.Trace("export user " + objEDSUser.Name);
                        m_objLogger.Trace(objEDSUser.FingerCount.ToString());
                    }

                    objBackupFingerprintData = new BackupFingerprintData();
                    objBackupFingerprintData.UserName = objEDSUser.Name;
                    objBackupFingerprintData.DomainName = objEDSUser.Domain;
                    lstBackupFingerprintData.Add(objBackupFingerprintData);

                    // Reset for each user so a record from the previous iteration is not carried
                    // over if GetUser leaves the ref unchanged.
                    objWDSUser = null;
                    CWebsiteLogOnDatastore.GetInstance().GetUser(objEDSUser.Name, objEDSUser.Domain, ref objWDSUser);

                    objCTSUserProfile = new CTSUserProfile();
                    objCTSUserProfile.EDSUser = objEDSUser;
                    objCTSUserProfile.WDSUser = objWDSUser;

                    // Reset for the same reason; the dereference two lines below then throws, and
                    // the export returns false, if the lookup gives nothing back.
                    objFPLUser = null;
                    CFPLDataStore.GetInstance().GetUser(objEDSUser.Name + "@" + objEDSUser.Domain, ref objFPLUser);
                    objCTSUserProfile.ListUserGuid = objFPLUser.strListUserGuid;

                    List<QLData> lstQLData = null;
                    List<QLData> lstQLWebsiteData = new List<QLData>();

                    // Same website-only filtering as in ExportUserProfile, here applied to each
                    // listed user.
                    bool bGetlstQLDataResult = QuickLaunchModule.GetInstance().GetQLDataForUser(objEDSUser.Name, objEDSUser.Domain, out lstQLData);
                    if (bGetlstQLDataResult && (lstQLData != null))
                    {
                        if (m_objLogger != null) {
                            m_objLogger.Trace("lstQLData count is " + lstQLData.Count);
                        }

                        if (lstQLData.Count > 0)
                        {
                            foreach (QLData objQLData in lstQLData)
                            {
                                if (objQLData.QLDataBaseType == eQLIconDataBaseType.QLIcon_DataBase_Website)
                                {
                                    lstQLWebsiteData.Add(objQLData);
                                }
                            }
                        }

                        objCTSUserProfile.ListQLData = lstQLWebsiteData;
                        
                        if (m_objLogger != null) {
                            m_objLogger.Trace("lstQLWebsiteData count is " + lstQLWebsiteData.Count);
                        }
                    }

                    List<QLIcon> lstQLIcon = null;
                    bGetlstQLDataResult = QuickLaunchModule.GetInstance().GetQLIconForUser(objEDSUser.Name, objEDSUser.Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, out lstQLIcon);
                    if (bGetlstQLDataResult && (lstQLIcon != null))
                    {
                        objCTSUserProfile.LstQLIcon = lstQLIcon;
                        
                        if (m_objLogger != null) {
                            m_objLogger.Trace("lstQLIcon count is " + lstQLIcon.Count);
                        }
                    }

                    List<QLImage> lstQLImage = null;
                    // The same global image list is fetched again and stored in every user's
                    // profile.
                    bGetlstQLDataResult = QuickLaunchModule.GetInstance().GetQLImageList(out lstQLImage);
                    if (bGetlstQLDataResult && (lstQLImage != null))
                    {
                        objCTSUserProfile.LstQLImage = lstQLImage;

                        if (m_objLogger != null) {
                            m_objLogger.Trace("lstQLImage count is " + lstQLImage.Count);
                        }
                    }

                    objCTSUserProfileCollection.AddCTSUserProfile(objCTSUserProfile);
                }

                // Exports fingerprint data for all collected users at once, after the loop; a
                // result of 0 returns false without writing the file.
                int iresult = CEnrollmentDatastore.GetInstance().ExportFingerprintData(password, ref lstBackupFingerprintData);
                if (iresult == 0)
                {
                    return false;
                }

                objCTSUserProfileCollection.BackupFingerprintDataList = lstBackupFingerprintData;
                objCTSUserProfileCollection.Password = password;

                // Save's result is the method's result.
                bresult = CPMPersistentManager.GetInstance().Save(objCTSUserProfileCollection, strfilename);
            }
            catch (Exception objexc) {
                if (m_objLogger != null) {
                    m_objLogger.Error("Exception Occured in ExportSelectUserProfile(): " + objexc.Message);
                }
            }
            finally {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Exiting ExportSelectUserProfile() With bResult = " + bresult);
                }
            }

            return bresult;
        }

        /// <summary>
        /// ###We only export the users in enrollment datastore
        /// </summary>
        /// <param name="password">password for encrypt</param>
        /// <param name="strfilename"></param>
        /// <returns></returns>
        public bool ExportAllUserProfile(string password, string strfilename)
        {
            // First records whether the user collection could be read; it is then replaced by the
            // Save result, or set to false by the catch.
            bool bresult = false;

            try
            {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Entering ExportAllUserProfile()");
                }

                if (false == CEnrollmentDatastore.GetInstance().IsSensorConnected())
                {
                    return bresult;
                }

                EDSUserCollection objEDSUserCollection = null;
                CTSUserProfileCollection objCTSUserProfileCollection = new CTSUserProfileCollection();
                CTSUserProfile objCTSUserProfile = null;
                List<BackupFingerprintData> lstBackupFingerprintData = new List<BackupFingerprintData>();

                /*************Get All EDSUser Info******************/
                bool bissensorsupportonboardmatching = false;
                bool bissensorsupportensc = false;
                // Fills the two sensor flags through ref and decides which call loads the user
                // collection.
                bool isModelSupportsPassword = CEnrollmentDatastore.GetInstance().IsEnhancedSecurityModal(ref bissensorsupportonboardmatching, ref bissensorsupportensc);
                // A password-capable model without on-board matching uses GetAllEnrolledUserInfo
                // only for product ID 9552 or 5632 with custom ID 1; otherwise it uses
                // GetAllUsersInfo. Every other sensor uses GetAllEnrolledUserInfo.
                if (isModelSupportsPassword && !bissensorsupportonboardmatching)
                {
                    if ((COAE.m_SensorProductID == 9552) || (COAE.m_SensorProductID == 5632))
                    {
                        if (InstallationUtilities.GetCustomID() == 1) {
                            bresult = CEnrollmentDatastore.GetInstance().GetAllEnrolledUserInfo(ref objEDSUserCollection, bissensorsupportonboardmatching);
                        }
                        else {
                            // GetAllUsersInfo reports success with any nonzero value.
                            int iresult = CEnrollmentDatastore.GetInstance().GetAllUsersInfo(out objEDSUserCollection);
                            if (iresult != 0) {
                                bresult = true;
                            }
                        }
                    }
                    else {
                        int iresult = CEnrollmentDatastore.GetInstance().GetAllUsersInfo(out objEDSUserCollection);
                        if (iresult != 0)
                        {
                            bresult = true;
                        }
                    }
                }
                else {
                    // The on-board flag is passed so the datastore can choose how enrolled users
                    // are read.
                    bresult = CEnrollmentDatastore.GetInstance().GetAllEnrolledUserInfo(ref objEDSUserCollection, bissensorsupportonboardmatching);
                }

                // If the collection could not be read, no file is written and false is returned.
                if (bresult)
                {
                    // One WDSUser variable is passed by ref for every user; a profile gets it only
                    // when GetUser returns 1, otherwise that profile's WDSUser keeps its default.
                    WDSUser objWDSUser = new WDSUser();
                    ArrayList lstEdsUser = null;
                    bool isRejectMatch = false;

                    // When GetAllEDSUser does not return 1 the loop is skipped, but the
                    // fingerprint export and the save below still run with empty lists.
                    if (1 == objEDSUserCollection.GetAllEDSUser(out lstEdsUser, out isRejectMatch))
                    {
                        foreach (EDSUser objEDSUser in lstEdsUser)
                        {
                            if (m_objLogger != null) {
                                m_objLogger.Trace("username is " + objEDSUser.Name + ", domainname is " + objEDSUser.Domain);
                            }

                            // Unlike the outer branch, this check does not look at the password or
                            // on-board flags: any sensor with product ID 9552 or 5632 and custom
                            // ID 1 gets templates and a password added.
                            if ((COAE.m_SensorProductID == 9552) || (COAE.m_SensorProductID == 5632))
                            {
                                if (InstallationUtilities.GetCustomID() == 1) {
                                    List<FingerTemplate> lstFingerTemplate = null;
                                    // The result of the template call is not checked, so whatever
                                    // lstFingerTemplate holds afterwards is passed to
                                    // AddFingerList.
                                    COAE.GetInstance().GetEnrolledUserTemplateList(objEDSUser.Name, objEDSUser.Domain, out lstFingerTemplate);
                                    objEDSUser.AddFingerList(lstFingerTemplate);
                                    string strpassword = null;
                                    COAE.GetInstance().GetPasswordFromBlobData(objEDSUser.Name, objEDSUser.Domain, out strpassword);
                                    objEDSUser.Password = strpassword;
                                }
                            }

                            objCTSUserProfile = new CTSUserProfile();
                            objCTSUserProfile.EDSUser = objEDSUser;

                            FPLUser objFPLUser = null;
                            // Same "name@domain" key as the other exports; a null objFPLUser
                            // throws on the next line and ends the export with false.
                            CFPLDataStore.GetInstance().GetUser(objEDSUser.Name + "@" + objEDSUser.Domain, ref objFPLUser);
                            objCTSUserProfile.ListUserGuid = objFPLUser.strListUserGuid;

                            BackupFingerprintData objBackupFingerprintData = new BackupFingerprintData();
                            objBackupFingerprintData.UserName = objEDSUser.Name;
                            objBackupFingerprintData.DomainName = objEDSUser.Domain;
                            lstBackupFingerprintData.Add(objBackupFingerprintData);

                            // A result of 1 means a WDS record exists for this user.
                            if (1 == CWebsiteLogOnDatastore.GetInstance().GetUser(objEDSUser.Name, objEDSUser.Domain, ref objWDSUser))
                            {
                                objCTSUserProfile.WDSUser = objWDSUser;
                            }

                            List<QLData> lstQLData = null;
                            List<QLData> lstQLWebsiteData = new List<QLData>();

                            // Only website quick-launch entries are kept for each user, as in the
                            // other exports.
                            bool bGetlstQLDataResult = QuickLaunchModule.GetInstance().GetQLDataForUser(objEDSUser.Name, objEDSUser.Domain, out lstQLData);
                            if (bGetlstQLDataResult && (lstQLData != null))
                            {
                                if (m_objLogger != null) {
                                    m_objLogger.Trace("lstQLData count is " + lstQLData.Count);
                                }
                                
                                if (lstQLData.Count > 0)
                                {
                                    foreach (QLData objQLData in lstQLData)
                                    {
                                        if (objQLData.QLDataBaseType == eQLIconDataBaseType.QLIcon_DataBase_Website)
                                        {
                                            lstQLWebsiteData.Add(objQLData);
                                        }
                                    }
                                }

                                objCTSUserProfile.ListQLData = lstQLWebsiteData;

                                if (m_objLogger != null) {
                                    m_objLogger.Trace("lstQLWebsiteData count is " + lstQLWebsiteData.Count);
                                }
                            }

                            List<QLIcon> lstQLIcon = null;
                            bGetlstQLDataResult = QuickLaunchModule.GetInstance().GetQLIconForUser(objEDSUser.Name, objEDSUser.Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, out lstQLIcon);
                            if (bGetlstQLDataResult && (lstQLIcon != null))
                            {
                                objCTSUserProfile.LstQLIcon = lstQLIcon;
                                
                                if (m_objLogger != null) {
                                    m_objLogger.Trace("lstQLIcon count is " + lstQLIcon.Count);
                                }
                            }

                            List<QLImage> lstQLImage = null;
                            // Every profile receives its own copy of the same global image list.
                            bGetlstQLDataResult = QuickLaunchModule.GetInstance().GetQLImageList(out lstQLImage);
                            if (bGetlstQLDataResult && (lstQLImage != null))
                            {
                                objCTSUserProfile.LstQLImage = lstQLImage;
                                
                                if (m_objLogger != null) {
                                    m_objLogger.Trace("lstQLImage count is " + lstQLImage.Count);
                                }
                            }

                            objCTSUserProfileCollection.AddCTSUserProfile(objCTSUserProfile);
                        }
                    }

                    // Fingerprint data for every collected user is exported once, after the loop;
                    // a result of 0 returns false and leaves the file unwritten.
                    int iresult = CEnrollmentDatastore.GetInstance().ExportFingerprintData(password, ref lstBackupFingerprintData);
                    if (iresult == 0)
                    {
                        return false;
                    }

                    objCTSUserProfileCollection.BackupFingerprintDataList = lstBackupFingerprintData;
                    objCTSUserProfileCollection.Password = password;

                    bresult = CPMPersistentManager.GetInstance().Save(objCTSUserProfileCollection, strfilename);
                }
            }
            catch (Exception objexc)
            {
                if (m_objLogger != null) {
                    m_objLogger.Error("Exception Occured in ExportAllUserProfile(): " + objexc.Message);
                }

                bresult = false;
            }
            finally {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Exiting ExportAllUserProfile() With bResult = " + bresult);
                }
            }

            return bresult;
        }

        /// <summary>
        /// ImportAllUserProfile
        /// </summary>
        /// <param name="password">The password for decrypt the fingerprint data and file data</param>
        /// <param name="strfilename">The file name for all users info</param>
        /// <returns></returns>
        /// 
        /// iUser_Status = 0 means there is error happen when user import the file,so there is no user been imported.
        /// iUser_Status = 1 means there is no conflicit to the user when importing the file,the user is been imported.
        /// iUser_Status = 6 means there is  username or domain name confliects,that is to say , the username or domain name of the user in the file has exists
        /// 
        public int ImportAllUserProfile(string password, string strfilename)
        {
            // Returned as 0 unless one of the sensor branches below completes, so it also stays 0
            // when the file holds no profiles.
            int iuserstatus = 0;

            try
            {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Entering ImportAllUserProfile()");
                }

                // A disconnected sensor returns 0 before the file is read.
                if (false == CEnrollmentDatastore.GetInstance().IsSensorConnected())
                {
                    return iuserstatus;
                }

                CTSUserProfileCollection objAllUserProfileCollection = null;
                if (CPMPersistentManager.GetInstance().GetAllUsersInfo(strfilename, out objAllUserProfileCollection) == 1)
                {
                    // Even after a result of 1, the collection is checked for null before its
                    // Password is read.
                    if (objAllUserProfileCollection == null) {
                        return 0;
                    }

                    if (false == objAllUserProfileCollection.Password.Equals(password)) {
                        return 0;
                    }

                    List<CTSUserProfile> lstCTSUserProfile = new List<CTSUserProfile>();
                    ArrayList lstAllProfiles = null;
                    // Copies the untyped ArrayList into a typed list; an element that is not a
                    // CTSUserProfile would throw InvalidCastException in this foreach.
                    objAllUserProfileCollection.GetAllCTSUserProfiles(out lstAllProfiles);
                    foreach (CTSUserProfile objProfile in lstAllProfiles) {
                        lstCTSUserProfile.Add(objProfile);
                    }
                    {
                        int iresult = 0;

                        bool bissensorsupportonboardmatching = false;
                        bool bissensorsupportensc = false;
                        COAE objOAE = COAE.GetInstance();
                        // The on-board matching and ensc flags read here decide which of the two
                        // import paths below runs.
                        bool bResult = objOAE.GetSensorProperty(out bissensorsupportonboardmatching, out bissensorsupportensc);
                        if (bResult)
                        {
                            // With on-board matching but no ensc, neither path runs and the status
                            // stays 0, so nothing is imported.
                            if (bissensorsupportonboardmatching)
                            {
                                if (bissensorsupportensc)
                                {
                                    // The file's whole backup list is imported in one call before
                                    // any per-user record is processed.
                                    iresult = CEnrollmentDatastore.GetInstance().ImportFingerprintData(password, objAllUserProfileCollection.BackupFingerprintDataList, bissensorsupportonboardmatching);
                                    if (iresult == 0)
                                    {
                                        return 0;
                                    }

                                    // A result of 6 from the fingerprint import becomes status 6;
                                    // any other nonzero value becomes 1.
                                    if (6 == iresult) {
                                        iuserstatus = 6;
                                    }
                                    else {
                                        iuserstatus = 1;
                                    }

                                    foreach (CTSUserProfile objCTSUserProfile in lstCTSUserProfile)
                                    {
                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("1user name is " + objCTSUserProfile.EDSUser.Name + ", fingcount is " + objCTSUserProfile.EDSUser.FingerCount);
                                        }

                                        // Here the WDS import result is ignored, whereas the
                                        // off-board path returns 0 when it gets 0.
                                        CWebsiteLogOnDatastore.GetInstance().ImportProfile(objCTSUserProfile.WDSUser);
                                        
                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("Import wds completed");
                                        }

                                        // GUIDs are imported only for profiles whose domain
                                        // matches the process's domain, compared
                                        // case-insensitively.
                                        if (System.Environment.UserDomainName.ToUpper().Equals(objCTSUserProfile.EDSUser.Domain.ToUpper()))
                                        {
                                            CFPLDataStore.GetInstance().ImportUserGuid(objCTSUserProfile.EDSUser.Name + "@" + objCTSUserProfile.EDSUser.Domain,
                                            objCTSUserProfile.ListUserGuid);
                                        }
                                        
                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("ListQLData count is " + objCTSUserProfile.ListQLData.Count);
                                        }

                                        // Entries are restored until the profile's stored count
                                        // for that finger reaches its cap; break then ends the
                                        // loop for the whole profile, so later entries for other
                                        // fingers are skipped too. For example, with 2 entries
                                        // already on the left thumb (cap 2), the first left-thumb
                                        // entry stops the loop.
                                        foreach (QLData objQLData in objCTSUserProfile.ListQLData)
                                        {
                                            List<QLData> lstQLData = null;
                                            // lstQLData is read right after this call, so a null
                                            // list would throw and send control to the catch.
                                            QuickLaunchModule.GetInstance().GetQLDataForUser(objCTSUserProfile.EDSUser.Name, objCTSUserProfile.EDSUser.Domain, objQLData.QLDataFingerType, out lstQLData);
                                            if (lstQLData.Count >= GetQLDataMaxCount(objQLData.QLDataFingerType)) {
                                                if (m_objLogger != null) {
                                                    m_objLogger.Trace("icons on " + objQLData.QLDataFingerType + "is enough");
                                                }

                                                break;
                                            }

                                            QuickLaunchModule.GetInstance().AddQLDataForUser(objCTSUserProfile.EDSUser.Name, objCTSUserProfile.EDSUser.Domain, objQLData);
                                            QLIcon objQLIcon = null;
                                            // Casting the QLData to QLIcon requires each entry to
                                            // be a QLIcon at runtime; the website icon with the
                                            // same URI is removed, so the entry is not also
                                            // restored as a plain icon.
                                            QuickLaunchModule.GetInstance().RemoveQLIconForUser(objCTSUserProfile.EDSUser.Name, objCTSUserProfile.EDSUser.Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, ((QLIcon)objQLData).QLIconUri, out objQLIcon);
                                        }

                                        // The exported website icons are then added as one list.
                                        QuickLaunchModule.GetInstance().AddQLIconForUser(objCTSUserProfile.EDSUser.Name, objCTSUserProfile.EDSUser.Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, objCTSUserProfile.LstQLIcon);
                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("LstQLIcon count is " + objCTSUserProfile.LstQLIcon.Count);
                                        }

                                        QuickLaunchModule.GetInstance().SetQLImageList(objCTSUserProfile.LstQLImage);
                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("LstQLImage count is " + objCTSUserProfile.LstQLImage.Count);
                                        }         
                                    }
                                }
                            }

                            // Off-board matching imports each profile's EDSUser record directly
                            // instead of fingerprint backup data.
                            if (false == bissensorsupportonboardmatching)
                            {
                                // An empty file leaves the status at 0, because neither status
                                // assignment below is reached.
                                if (lstCTSUserProfile.Count > 0)
                                {
                                    bool bisuserinfoconflict = false;

                                    foreach (CTSUserProfile objCTSUserProfile in lstCTSUserProfile)
                                    {
                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("2user name is " + objCTSUserProfile.EDSUser.Name + ", fingcount is " + objCTSUserProfile.EDSUser.FingerCount);
                                        }

                                        // A result of 0 ends the whole import with 0, even after
                                        // earlier profiles were imported; 6 marks a conflict, and
                                        // the loop goes on with the next profile.
                                        iresult = CEnrollmentDatastore.GetInstance().ImportProfile(objCTSUserProfile.EDSUser);
                                        if (iresult == 0)
                                        {
                                            return 0;
                                        }
                                        else if (6 == iresult)//eUserOperationStatus_UserNotImported
                                        {
                                            bisuserinfoconflict = true;
                                        }

                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("Import eds completed, result = " + iresult);
                                        }

                                        // The WDS import is checked here, and a result of 0 also
                                        // ends the whole import with 0.
                                        iresult = CWebsiteLogOnDatastore.GetInstance().ImportProfile(objCTSUserProfile.WDSUser);
                                        
                                        if (iresult == 0)
                                        {
                                            return 0;
                                        }

                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("Import wds completed, result = " + iresult);
                                        }

                                        // This path compares against the session domain captured
                                        // in the constructor, not the process domain used by the
                                        // on-board path.
                                        if (m_strdomainname.ToUpper().Equals(objCTSUserProfile.EDSUser.Domain.ToUpper())) {
                                            if (m_objLogger != null) {
                                                m_objLogger.Trace("bef import fplds");
                                            }

                                            CFPLDataStore.GetInstance().ImportUserGuid(objCTSUserProfile.EDSUser.Name + "@" + objCTSUserProfile.EDSUser.Domain,
                                            objCTSUserProfile.ListUserGuid);
                                        }
                                        else {
                                            if (m_objLogger != null) {
                                                m_objLogger.Trace("Do not import fplds");
                                            }
                                        }

                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("Import fplds completed");
                                        }

                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("ListQLData count is " + objCTSUserProfile.ListQLData.Count);
                                        }

                                        // Same per-finger cap and break as in the on-board path,
                                        // followed by removing the matching website icon.
                                        foreach (QLData objQLData in objCTSUserProfile.ListQLData)
                                        {
                                            List<QLData> lstQLData = null;
                                            QuickLaunchModule.GetInstance().GetQLDataForUser(objCTSUserProfile.EDSUser.Name, objCTSUserProfile.EDSUser.Domain, objQLData.QLDataFingerType, out lstQLData);
                                            if (lstQLData.Count >= GetQLDataMaxCount(objQLData.QLDataFingerType)) {
                                                if (m_objLogger != null) {
                                                    m_objLogger.Trace("icons on " + objQLData.QLDataFingerType + "is enough");
                                                }

                                                break;
                                            }

                                            QuickLaunchModule.GetInstance().AddQLDataForUser(objCTSUserProfile.EDSUser.Name, objCTSUserProfile.EDSUser.Domain, objQLData);
                                            QLIcon objQLIcon = null;
                                            QuickLaunchModule.GetInstance().RemoveQLIconForUser(objCTSUserProfile.EDSUser.Name, objCTSUserProfile.EDSUser.Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, ((QLIcon)objQLData).QLIconUri, out objQLIcon);                                            
                                        }  

                                        QuickLaunchModule.GetInstance().AddQLIconForUser(objCTSUserProfile.EDSUser.Name, objCTSUserProfile.EDSUser.Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, objCTSUserProfile.LstQLIcon);
                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("LstQLIcon count is " + objCTSUserProfile.LstQLIcon.Count);
                                        }

                                        // The image list is replaced once for each profile, so the
                                        // last profile's list is the one that remains.
                                        QuickLaunchModule.GetInstance().SetQLImageList(objCTSUserProfile.LstQLImage);
                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("LstQLImage count is " + objCTSUserProfile.LstQLImage.Count);
                                        }
                                    }

                                    // The status is 6 if any profile reported a conflict,
                                    // otherwise 1.
                                    if (bisuserinfoconflict)
                                    {
                                        if (m_objLogger != null) {
                                            m_objLogger.Trace("iuserstatus == 6");
                                        }

                                        iuserstatus = 6;
                                    }
                                    else
                                    {
                                        iuserstatus = 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception objexc)
            {
                if (m_objLogger != null) {
                    m_objLogger.Error("Exception Occured in ImportAllUserProfile(): " + objexc.Message);
                }
            }
            finally
            {
                if (m_objLogger != null) {
                    m_objLogger.Trace("Exiting ImportAllUserProfile() With iuserstatus = " + iuserstatus);
                }
            }

            return iuserstatus;
        }

        //Get max icon quantity,according to fingerprint type
        private int GetQLDataMaxCount(eFingerType objFingerType)
        {
            // Starts at 0, but each case, the default included, assigns a value, so callers
            // receive either 2 or 4.
            int iMaxCount = 0;
            switch (objFingerType)
            {
                // Thumbs and pinkies on both hands allow 2 entries; index, middle and ring fingers
                // allow 4.
                case eFingerType.FINGER_LEFT_THUMB:
                    iMaxCount = 2;
                    break;
                case eFingerType.FINGER_LEFT_INDEX:
                    iMaxCount = 4;
                    break;
                case eFingerType.FINGER_LEFT_MIDDLE:
                    iMaxCount = 4;
                    break;
                case eFingerType.FINGER_LEFT_RING:
                    iMaxCount = 4;
                    break;
                case eFingerType.FINGER_LEFT_PINKIE:
                    iMaxCount = 2;
                    break;
                case eFingerType.FINGER_RIGHT_THUMB:
                    iMaxCount = 2;
                    break;
                case eFingerType.FINGER_RIGHT_INDEX:
                    iMaxCount = 4;
                    break;
                case eFingerType.FINGER_RIGHT_MIDDLE:
                    iMaxCount = 4;
                    break;
                case eFingerType.FINGER_RIGHT_RING:
                    iMaxCount = 4;
                    break;
                case eFingerType.FINGER_RIGHT_PINKIE:
                    iMaxCount = 2;
                    break;
                // Any finger type not listed, including an unset or unknown value, gets the
                // smaller cap of 2.
                default:
                    iMaxCount = 2;
                    break;
            }
            return iMaxCount;
        }
    }
}
