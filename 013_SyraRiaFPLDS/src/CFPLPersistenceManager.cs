/*
 * Reads and writes the whole user collection as one encrypted file in the data directory. There is
 * no in-memory copy, so every GetUser, GetAllUsersInfo and Commit call decrypts the file again.
 * Load decrypts with keys obtained from CAesEncrypt for CERT_FPLDS, passes the result through
 * DataBaseUpgrade, and writes an upgraded collection straight back, so older files are migrated on
 * their first read. Commit loads the collection, replaces or adds one user, and saves it whole
 * through Save. Read and write failures are logged and become null results or silent no-ops, while
 * a missing user name or user raises ArgumentException.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using SyraRia.TBAUtilities;
using NLog;

namespace SyraRia.FPLDS
{
    class CFPLPersistenceManager
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards.
        /// </summary>
        static CFPLPersistenceManager m_objCFPLDSPersistenceManager = null;

        static NLog.Logger m_objLogger = null;
       
        private CFPLPersistenceManager()
        {
            try
            {
                m_objLogger = LogManager.GetLogger("SyraRia.FPLDS.Log");
            }
            catch
            {
                m_objLogger = null;
            }
        }

        /// <summary>
        /// A failure during construction is swallowed and null is returned, so the next call tries
        /// again.
        /// </summary>
        public static CFPLPersistenceManager GetInstance()
        {
            try
            {
                if (m_objCFPLDSPersistenceManager == null)
                {
                    m_objCFPLDSPersistenceManager = new CFPLPersistenceManager();
                }
            }
            catch (System.Exception)
            {

            }
            return m_objCFPLDSPersistenceManager;
        }

        /// <summary>
        /// The data directory and the file name are joined with no separator, so the directory path
        /// has to end in one. For example, "C:\Data\" gives "C:\Data\SyraRia.fplds".
        /// </summary>
        protected string GetFileName()
        {
            string strResult = "";
            if (m_objLogger != null) m_objLogger.Trace("Entering GetFileName method");
            // GetDataDirPath fills strResult by ref; if it leaves it empty, the result is the bare
            // file name, which resolves against the current directory.
            CDBUtilities.GetInstance().GetDataDirPath(ref strResult);
            string strFileName = strResult + "SyraRia.fplds";
            if (m_objLogger != null) m_objLogger.Trace("Exiting GetFileName method");
            return strFileName;
        }

        /// <summary>
        /// Returns null when the path is empty or when anything throws; the error is logged, not
        /// rethrown. Callers treat null as having no stored users yet, but Commit writes a new file
        /// only when none exists.
        /// </summary>
        private FPLUsersCollection Load()
        {
            FPLUsersCollection objUserCollections = null;
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering Load method");

                string strFilePath = GetFileName();
                if (strFilePath != null && strFilePath != "")
                {
                    CAesEncrypt objCEncryption = new CAesEncrypt();
                    string strPublicKey = "";
                    string strPrivateKey = "";
                    // Both keys are filled by ref from the CERT_FPLDS entry; Save makes the same
                    // call, so a file written by Save can be read back here.
                    objCEncryption.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_FPLDS, ref strPublicKey, ref strPrivateKey);
                    object objEncrypted = null;
                    if (objCEncryption.DecryptObjectFromFile(strPublicKey, strPrivateKey, strFilePath, out objEncrypted))
                    {
                        if (m_objLogger != null) m_objLogger.Trace("FPLDS Decrypt Success");

                        FPLUsersCollection objTempCollections = (FPLUsersCollection)objEncrypted;
                        // When the upgrade yields a collection, that collection is returned and
                        // written back at once, so a file is migrated only on the first Load that
                        // finds old records; otherwise the decrypted collection is used unchanged.
                        if (DataBaseUpgrade(objTempCollections, out objUserCollections))
                        {
                            if (m_objLogger != null) m_objLogger.Trace("Upgrade successfully and Save");

                            Save(objUserCollections);
                        }
                        else
                        {
                            if (m_objLogger != null) m_objLogger.Trace("Don't need Upgrade");

                            objUserCollections = (FPLUsersCollection)objEncrypted;
                        }
                    }
                    else
                    {
                        if (m_objLogger != null) m_objLogger.Trace("FPLDS Decrypt Failed");

                        objUserCollections = (FPLUsersCollection)objEncrypted;
                    }
                }                
            }
            catch (System.Exception ex)
            {
                // Any exception, such as a failed cast of the decrypted object, leaves the result
                // null.
                if (m_objLogger != null) m_objLogger.Error(ex);
            }
            if (m_objLogger != null) m_objLogger.Trace("Exiting Load method");

            return objUserCollections;
        }

        /// <summary>
        /// Decrypts the full store for each lookup and matches by name or SID as
        /// FPLUsersCollection.GetUser does. Returns null when the store is missing, unreadable or
        /// has no match; only a null or empty name throws.
        /// </summary>
        public void GetUser(string strUserName, out FPLUser objFPLUser_out)
        {
            objFPLUser_out = null;
            FPLUsersCollection objCFPLDataStore = null;
            if (m_objLogger != null) m_objLogger.Trace("Entering GetUser method");

            if ((strUserName != "") && (strUserName != null))
            {
                objCFPLDataStore = Load();
                if (objCFPLDataStore != null)
                {
                    objCFPLDataStore.GetUser(strUserName, out objFPLUser_out);
                }                
            }
            else
            {
                throw new System.ArgumentException("UserName cannot be null or empty string");
            }
            if (m_objLogger != null) m_objLogger.Trace("Exiting GetUser method");

        }

        /// <summary>
        /// Returns whatever Load yields, so null means the file is missing or could not be read,
        /// not that the store is empty.
        /// </summary>
        public void GetAllUsersInfo(out FPLUsersCollection objUserCollections_out)
        {
            objUserCollections_out = null;
            if (m_objLogger != null) m_objLogger.Trace("Entering GetAllUsersInfo method");

            objUserCollections_out = Load();

            if (m_objLogger != null) m_objLogger.Trace("Exiting GetAllUsersInfo method");
        }

        /// <summary>
        /// Upserts one user. The whole file is loaded, the user takes the place of any entry
        /// matching its name or SID, and the whole collection is saved again.
        /// </summary>
        public void Commit(FPLUser objFPLUser)
        {
            FPLUsersCollection objTempUserCollection = null;
            if (m_objLogger != null) m_objLogger.Trace("Entering Commit method");

            if (objFPLUser != null)
            {
                objTempUserCollection = Load();
                if (objTempUserCollection == null)
                {
                    // Load returned null. An existing file that could not be loaded is left
                    // untouched; otherwise the file is written holding only this user.
                    if (System.IO.File.Exists(GetFileName()))
                    {
                        if (m_objLogger != null) m_objLogger.Error("Existing data file could not be loaded; user not committed");
                    }
                    else
                    {
                        objTempUserCollection = new FPLUsersCollection();
                        objTempUserCollection.AddUser(objFPLUser);
                        Save(objTempUserCollection);
                    }
                }
                else
                {
                    // AddUser removes the first matching entry before appending, so the committed
                    // user moves to the end of the list.
                    objTempUserCollection.AddUser(objFPLUser);
                    Save(objTempUserCollection);
                }
            }
            else
            {
                if (m_objLogger != null) m_objLogger.Error("Parameters are either null or in bad format");
                // A null user is logged and rejected; nothing is loaded or written.
                throw new System.ArgumentException("Parameters are either null or in bad format");
            }
            if (m_objLogger != null) m_objLogger.Trace("Exiting Commit method");
        }

        /// <summary>
        /// Writes the collection as a whole, replacing the file's previous contents. Does nothing
        /// for a null collection or an empty path. Encryption failures and exceptions are logged
        /// and not passed on to the caller.
        /// </summary>
        public void Save(FPLUsersCollection objUserCollection)
        {
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering Save method");

                if (objUserCollection != null)
                {
                    string strFilePath = GetFileName();
                    if (strFilePath != null && strFilePath != "")
                    {
                        CAesEncrypt objCEncryption = new CAesEncrypt();
                        string strPublicKey = "";
                        string strPrivateKey = "";
                        objCEncryption.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_FPLDS, ref strPublicKey, ref strPrivateKey);
                        if (objCEncryption.EncryptObjectToFile(objUserCollection, strPublicKey, strPrivateKey, strFilePath))
                        {
                            if (m_objLogger != null) m_objLogger.Trace("FPLDS Encrypt Success");

                        }
                        else
                        {
                            if (m_objLogger != null) m_objLogger.Trace("FPLDS Encrypt Failed");

                        }
                    }                    
                }
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null) m_objLogger.Error(ex);
            }
            if (m_objLogger != null) m_objLogger.Trace("Exiting Save method");


        }

        public void ImportUserProfile(string strUserName, string strDomain)
        {

        }

        public void ExportUserProfile(string strUserName, string strDomain)
        {

        }

        /// <summary>
        /// Moves stored users to version 2.3 and returns true when at least one was moved, giving
        /// the rebuilt collection through the out parameter. Users on 0.0 also get an SID from the
        /// account lookup; users on 2.1 or 2.2 only have their version changed. Users on any other
        /// version are not copied. UpgradeAddUser also leaves out a user whose name or SID is
        /// empty. On any exception the result is false with a null collection.
        /// </summary>
        private bool DataBaseUpgrade(FPLUsersCollection preUserCollection, out FPLUsersCollection upgradeUserCollection)
        {
            bool bUpgraded = false;
            upgradeUserCollection = null;
            try
            {
                if (preUserCollection != null)
                {
                    CAccountProfileUtilities accountListUtil = new CAccountProfileUtilities();
                    string strSID = "";
                    string strAccountName = "";
                    string strDomain = "";
                    ArrayList lstUsers = null;
                    // UpgradeGetAllUser returns a 0/1 flag, not a count, so this runs for any
                    // non-empty collection and skips an empty one.
                    int preUsersCount = preUserCollection.UpgradeGetAllUser(out lstUsers);
                    if (preUsersCount == 1)
                    {
                        upgradeUserCollection = new FPLUsersCollection();
                        foreach (FPLUser user in lstUsers)
                        {
                            //database version=0.0
                            if (user.MajorVersion == 0 && user.MinorVersion == 0)
                            {
                                if (m_objLogger != null) m_objLogger.Trace("DataBase is version 1");

                                user.MajorVersion = 2;
                                user.MinorVersion = 3;
                                // The name must contain '@'; without one, index 1 throws and the
                                // catch below cancels the whole upgrade.
                                strAccountName = user.strUserName.Split('@')[0];
                                strDomain = user.strUserName.Split('@')[1];
                                if (accountListUtil.GetAccountSID(strAccountName, strDomain, out strSID))
                                {
                                    user.SID = strSID;
                                }
                                else
                                {
                                    // A failed lookup stores a non-empty placeholder, so the user
                                    // still passes UpgradeAddUser's SID check.
                                    user.SID = "invalidsid";
                                }
                                bUpgraded = true;
                                upgradeUserCollection.UpgradeAddUser(user);
                            }
                            //database version=2.1
                            else if (user.MajorVersion == 2 && user.MinorVersion == 1)
                            {
                                if (m_objLogger != null) m_objLogger.Trace("DataBase is version 2.1");
                                
                                user.MajorVersion = 2;
                                user.MinorVersion = 3;
                                bUpgraded = true;
                                upgradeUserCollection.UpgradeAddUser(user);
                            }
                            //database version=2.2
                            else if (user.MajorVersion == 2 && user.MinorVersion == 2)
                            {
                                if (m_objLogger != null) m_objLogger.Trace("DataBase is version 2.2");

                                user.MajorVersion = 2;
                                user.MinorVersion = 3;
                                bUpgraded = true;
                                upgradeUserCollection.UpgradeAddUser(user);
                            }
                                //database version is 2.3, no need to upgrade
                            else if (user.MajorVersion == 2 && user.MinorVersion == 3)
                            {
                                // A 2.3 user stops the scan and clears the flag, so the collection
                                // counts as current even if earlier users were changed. Example:
                                // users [0.0, 2.3] return false, and Load keeps the original
                                // collection; the 0.0 user object there has already been changed
                                // in place to 2.3 with its SID, but it is not saved.
                                bUpgraded = false;
                                break;
                            }
                        }
                        if (bUpgraded)
                        {
                            if (m_objLogger != null) m_objLogger.Trace("Upgrade User Independent Setting too");
                        }

                    }
                }
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null) m_objLogger.Error("Exception Occured in DataBaseUpgrade(): " + ex.Message);
                bUpgraded = false;
                upgradeUserCollection = null;
            }
            return bUpgraded;
        }

        /// <summary>
        /// Logs a user's version, SID, name, feature flag and list sizes at trace level; any
        /// exception, such as from a null list, is swallowed.
        /// </summary>
        private void LogFPLUser(FPLUser objUserClone)
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("MajorVersion: " + objUserClone.MajorVersion.ToString());
                    m_objLogger.Trace("MinorVersion: " + objUserClone.MinorVersion.ToString());
                    m_objLogger.Trace("SID: " + objUserClone.SID);
                    m_objLogger.Trace("Name: " + objUserClone.strUserName);
                    m_objLogger.Trace("bFeatureStatus: " + objUserClone.bFeatureStatus);
                    m_objLogger.Trace("ListUserGuidCount: " + objUserClone.strListUserGuid.Count.ToString());
                    m_objLogger.Trace("LockedItemsCount: " + objUserClone.objLockedItems.Count.ToString());
                }
            }
            catch (System.Exception)
            {

            }

        }

        /// <summary>
        /// Same rule as in the session manager: SID matching only when the OAE SDK type is SDK_WBF.
        /// </summary>
        private bool IsSIDUsed()
        {
            bool bIsSIDUsed = false;
            if (OAE.Domain.eSDKType.SDK_WBF == OAE.COAE.GetInstance().GetSDKType())
            {
                bIsSIDUsed = true;
            }
            else
            {
                bIsSIDUsed = false;
            }
            return bIsSIDUsed;
        }

        /// <summary>
        /// Returns "" when the name has no '@', when the lookup fails, or when anything throws.
        /// </summary>
        private string GetSID(string strUserName)
        {
            string strSID = "";
            try
            {
                CAccountProfileUtilities accountListUtil = new CAccountProfileUtilities();
                string strSIDTemp = "";
                string strAccountName = strUserName.Split('@')[0];
                string strDomain = strUserName.Split('@')[1];
                if (accountListUtil.GetAccountSID(strAccountName, strDomain, out strSIDTemp))
                {
                    strSID = strSIDTemp;
                }
                else
                {
                    strSID = "";
                }
            }
            catch (System.Exception)
            {

            }
            return strSID;
        }
    }
}
