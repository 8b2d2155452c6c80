/*
 * Keeps each user's quick-launch icon list in one of four encrypted data files, picked by
 * eQLIconDataBaseType, in the data directory. Public user operations go through GetUser, which
 * calls Load to decrypt the file, upgrade older per-user records and check the stored type; when
 * the user or the file is missing, GetUser creates the user with built-in defaults and saves.
 * Changes are written by Commit, which reads the file again and replaces the matching user before
 * Save encrypts the whole collection. Duplicate checks also look at entries held by
 * QuickLaunchModule. One shared instance from GetInstance owns the logger and a utilities object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using NLog;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace SyraRia.Icons
{
    /// <summary>
    /// The constructor is private, so callers reach this class only through GetInstance. It caches
    /// no collection between calls, so each operation reads the file again and sees whatever
    /// earlier calls saved.
    /// </summary>
    internal class QLIconPersistenceManager
    {
        #region Field

        /// <summary>
        /// The shared instance, created on the first GetInstance call and never replaced after
        /// that.
        /// </summary>
        private static QLIconPersistenceManager m_objQLIconPersistenceManager;
        /// <summary>
        /// Used by LoadDefaultAppQLIcon to look up or create a shortcut.
        /// ConvertQLIconFromPathToShortcutPath builds its own utilities object instead of using
        /// this one.
        /// </summary>
        private CQuickLaunchUtilities m_objCQuickLaunchUtilities;
        /// <summary>
        /// Static, but assigned only in the private constructor, so it stays null until the first
        /// GetInstance call. Every method checks it for null before logging, so a failed setup
        /// silences logging without stopping any operation.
        /// </summary>
        private static Logger m_objLogger;

        #endregion

        #region CTor

        /// <summary>
        /// Does nothing. All setup happens in the private instance constructor.
        /// </summary>
        static QLIconPersistenceManager()
        {
            
        }

        private QLIconPersistenceManager()
        {
            // Both members are set inside one try block. If creating the utilities object throws,
            // the logger assignment below it is skipped too.
            try
            {
                m_objCQuickLaunchUtilities = new CQuickLaunchUtilities();
                m_objLogger =  LogManager.GetLogger("SyraRia.Icons.Log");
            }
            catch (Exception)
            {
                // Clearing the logger here makes the null checks in every method skip logging from
                // then on. The constructor runs only once, so logging stays off for the rest of
                // the process.
                m_objLogger = null;
            }
        }

        #endregion

        #region General Property

        /// <summary>
        /// Returns the shared instance, creating it on the first call; later calls return the same
        /// object. The constructor catches its own exceptions, so the instance is still created
        /// when its logger or utilities object could not be.
        /// </summary>
        public static QLIconPersistenceManager GetInstance()
        {
            try
            {
                // Only the first call, when the field is still null, reaches the constructor.
                if (m_objQLIconPersistenceManager == null)
                {
                    m_objQLIconPersistenceManager = new QLIconPersistenceManager();
                }
            }
            catch (Exception)
            {
            }

            return m_objQLIconPersistenceManager;
        }

        #endregion

        #region Data Check and Convert Region

        /// <summary>
        /// This method gets the File name to use based on the currently loaded DB
        /// </summary>
        /// <param name="QLIconDBType"></param>
        /// <returns></returns>
        protected String GetFileName(eQLIconDataBaseType QLIconDBType)
        {
            // Stays empty for any enum value the switch does not list, and when an exception
            // occurs. Load and Save both treat an empty name as nothing to read or write.
            String strRet = "";
            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering GetFileName()");

                String strSyrariaDataDirPath = "";
                // The data directory comes back through the ref argument and is joined to the file
                // name by plain concatenation. It must therefore end with a path separator for the
                // file to land inside that directory.
                CDBUtilities.GetInstance().GetDataDirPath(ref strSyrariaDataDirPath);

                // Each database type maps to its own file, so the four icon sets never share
                // storage. For example, with a data directory "X\" and type
                // QLIcon_DataBase_Action, the result is "X\SyraRia.Action.qlds".
                switch (QLIconDBType)
                {
                    //Website Application
                    case eQLIconDataBaseType.QLIcon_DataBase_Website:
                        strRet = strSyrariaDataDirPath + "SyraRia.Web.qlds";
                        break;
                    //Aplication Application
                    case eQLIconDataBaseType.QLIcon_DataBase_Application:
                        strRet = strSyrariaDataDirPath + "SyraRia.App.qlds";
                        break;
                    //OEM Application
                    case eQLIconDataBaseType.QLIcon_DataBase_CustomOEM:
                        strRet = strSyrariaDataDirPath + "SyraRia.OEM.qlds";
                        break;
                    //Action Application
                    case eQLIconDataBaseType.QLIcon_DataBase_Action:
                        strRet = strSyrariaDataDirPath + "SyraRia.Action.qlds";
                        break;
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetFileName(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetFileName()");
            }

            return strRet;
        }

        /// <summary>
        /// This method deserialized the qlicon DB and returns it
        /// </summary>
        /// <returns>If Succss, a deserialized QLIconUsersCollection which contains all the QLIcons</returns>
        private QLIconUsersCollection Load(eQLIconDataBaseType QLIconDBType)
        {
            // Stays null when no file name is found, when decryption or the type check fails, or
            // when any exception is thrown. Callers read null as no usable database.
            QLIconUsersCollection objReturn = null;
            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering Load()");

                // The encrypted QLDS filename which will be decrypted
                String strFileName = GetFileName(QLIconDBType);
                // An empty name comes from an unmapped type or a failure inside GetFileName.
                // Nothing is read in that case, and null is returned.
                if (strFileName != null && strFileName != "")
                {
                    // Load and Save ask for the same CERT_QLICON key settings. A file can
                    // therefore be read back only with the key it was written with.
                    CAesEncrypt objAesEncrypt = new CAesEncrypt();

                    String strRsaCspKeyContainerName = "";
                    String strRsaCspKeyUsageDescription = "";
                    // Fills the two strings by reference. They are passed unchanged to the decrypt
                    // call below.
                    objAesEncrypt.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_QLICON, ref strRsaCspKeyContainerName, ref strRsaCspKeyUsageDescription);

                    object objDeserialize = null;
                    // Decryption and deserialization happen in one call. The object comes back
                    // untyped through the out parameter and is cast below.
                    bool bSucceed = objAesEncrypt.DecryptObjectFromFile(strRsaCspKeyContainerName,
                                                          strRsaCspKeyUsageDescription,
                                                          strFileName,
                                                          out objDeserialize);
                    // True means the file was read and decrypted. The collection still passes
                    // through the upgrade check before it is used.
                    if (bSucceed)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("QLDS Decrypt Success");

                        // The cast throws if the file holds some other type. That exception lands
                        // in the catch below, and Load returns null.
                        QLIconUsersCollection objCollection = (QLIconUsersCollection)objDeserialize;
                        // On true, objReturn holds a new collection made of the upgraded users. It
                        // is written back at once, so later loads find the current version and
                        // skip the upgrade.
                        if (DataBaseUpgrade(QLIconDBType, objCollection, out objReturn))
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("Upgrade successfully and Save");

                            // Save also stamps the requested database type on the collection,
                            // which keeps the type check below passing.
                            Save(objReturn, QLIconDBType);
                        }
                        else
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("Don't need Upgrade");

                            // No upgrade applied, so the collection is returned as it was read.
                            objReturn = (QLIconUsersCollection)objDeserialize;
                        }
                    }
                    else
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("QLDS Decrypt Failed");

                        // A failed decrypt leaves objDeserialize as it was, normally null. In that
                        // case the type check below throws, the exception is caught, and Load
                        // returns null, which callers treat as "no database" when no file exists.
                        objReturn = (QLIconUsersCollection)objDeserialize;
                    }

                    //Type Check
                    if (objReturn.QLIconDataBaseType != QLIconDBType)
                    {
                        // A file whose stored type differs from the requested one is rejected
                        // rather than returned. An example is an application file sitting under
                        // the website file name.
                        objReturn = null;
                        if (m_objLogger != null)
                            m_objLogger.Error("QLDS Type Error");
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from decryption, casting, upgrading or the type check end here. objReturn
                // keeps whatever value it had when the exception was thrown.
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in Load(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting Load()");
            }
            return objReturn;
        }

        /// <summary>
        /// This method serialized the objUserCollection and writes it to the QLicon DB.
        /// </summary>
        /// <param name="objUserCollection">QLIconUser Collection to be serialized</param>
        public void Save(QLIconUsersCollection objUserCollection, eQLIconDataBaseType QLIconDBType)
        {
            // Nothing is returned. Success or failure of the write shows only in the log, so
            // callers cannot tell whether the file was updated.
            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering Save()");

                // A null collection is ignored rather than written as an empty file.
                if (objUserCollection != null)
                {
                    // The type is stamped before encryption so that Load's type check accepts the
                    // file later. This changes the caller's collection object.
                    objUserCollection.QLIconDataBaseType = QLIconDBType;

                    // The encrypted QLDS filename which will be written
                    String strFileName = GetFileName(QLIconDBType);

                    // Unmapped types give an empty name, and then nothing is written.
                    if (strFileName != null && strFileName != "")
                    {
                        CAesEncrypt objAesEncrypt = new CAesEncrypt();

                        String strRsaCspKeyContainerName = "";
                        String strRsaCspKeyUsageDescription = "";
                        // Same key lookup as in Load, so a file written here can be read back
                        // there.
                        objAesEncrypt.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_QLICON, ref strRsaCspKeyContainerName, ref strRsaCspKeyUsageDescription);

                        // The whole collection, with every user in it, goes to the file in one
                        // call. Commit and GetUser therefore start from the loaded collection, so
                        // the other users are passed along too.
                        if (objAesEncrypt.EncryptObjectToFile(objUserCollection,
                                                              strRsaCspKeyContainerName,
                                                              strRsaCspKeyUsageDescription,
                                                              strFileName))
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("QLDS Encrypt Success");
                        }
                        else
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("QLDS Encrypt Failed");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and dropped, so a failed Save returns normally to its
                // caller.
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in Save(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting Save()");
            }
        }

        #endregion

        #region Data Commit Region

        /// <summary>
        /// This method does a commit to file the user which was passed in
        /// </summary>
        /// <param name="objUser">The user object to Commit to file</param>
        public void Commit(QLIconUser objUser, eQLIconDataBaseType QLIconDBType)
        {
            QLIconUsersCollection objCollection = null;
            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering Commit()");

                // A null user makes Commit do nothing.
                if (objUser != null)
                {
                    // The file is read fresh rather than reusing a collection from earlier. Users
                    // saved by other calls since then are kept; only this user's entry is
                    // replaced.
                    objCollection = Load(QLIconDBType);

                    if (objCollection == null)
                    {
                        // A null result with an existing file means the file could not be read or
                        // had the wrong type. Returning here leaves that file untouched instead of
                        // replacing it with a one-user collection. With no file at all,
                        // File.Exists is false, for an empty name as well, and a new file is
                        // started.
                        if (File.Exists(GetFileName(QLIconDBType)))
                            return;
                        // A new collection holding only this user. Save stamps its type before
                        // writing.
                        objCollection = new QLIconUsersCollection();
                        objCollection.AddUser(objUser);
                        Save(objCollection, QLIconDBType);
                    }
                    else
                    {
                        // Remove followed by Add replaces the stored record that has the same Name
                        // and Domain with the object passed in. The remove comes first so the user
                        // is never stored twice.
                        objCollection.RemoveUser(objUser.Name, objUser.Domain);
                        objCollection.AddUser(objUser);
                        // Save writes the full collection, including every other user that Load
                        // read.
                        Save(objCollection, QLIconDBType);
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in Commit(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting Commit()");
            }
        }
        #endregion

        #region User Operation Region

        /// <summary>
        /// This method loads default web application images for the user's QLIcon DB
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="objUser_out"></param>
        public void LoadDefaultWebQLIcon(string strUserName, string strDomain, QLIconUser objUser_out)
        {
            // Appends 24 fixed web entries to the user's list in this order. Each has an embedded
            // resource URI, a web launch address, internal type and QLIconIsNeedSSO false. The
            // escaped literals put two backslashes after "http:", and DataBaseUpgrade writes the
            // same form for the entries it patches, so upgraded and new users end up with
            // identical launch paths.
            QLIcon objImage = new QLIcon();
            objImage.QLIconTip = "Aim";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Aim.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.aim.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            // A new object is needed for each entry. Setting fields on the previous one would
            // change the entry already added to the list.
            objImage = new QLIcon();
            objImage.QLIconTip = "Aol";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Aol.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.aol.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Ask";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Ask.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.ask.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Bebo";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Bebo.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.bebo.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Blogger";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Blogger.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.blogger.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Delicious";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Delicious.ico";
            objImage.QLIconLaunchPath = "http:\\\\delicious.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Digg";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            // Resource names containing spaces are kept as written. Duplicate checks compare the
            // URI as a whole string and do not parse it.
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Digg 1.ico";
            objImage.QLIconLaunchPath = "http:\\\\digg.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Facebook";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Facebook.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.facebook.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Flickr";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Flickr 2.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.flickr.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "friendfeed";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Friend-feed.ico";
            objImage.QLIconLaunchPath = "http:\\\\friendfeed.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Gmail";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Gmail.ico";
            // This launch path is the same value DataBaseUpgrade writes for this resource URI, so
            // new and upgraded users match.
            objImage.QLIconLaunchPath = "http:\\\\www.google.com\\accounts";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Google";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Google.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.google.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "LastFm";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/LastFm.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.last.fm";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "LinkedIn";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/LinkedIn.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.linkedin.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Windows Live";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Msn Hotmail Live.ico";
            // DataBaseUpgrade also patches this entry by its resource URI to the same launch path,
            // so the two must stay equal.
            objImage.QLIconLaunchPath = "http:\\\\login.live.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Myspace";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Myspace.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.myspace.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Picasa";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Picasa.ico";
            objImage.QLIconLaunchPath = "http:\\\\picasa.google.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Reddit";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Reddit.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.reddit.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Twitter";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Twitter 3.ico";
            objImage.QLIconLaunchPath = "http:\\\\twitter.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Vimeo";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Vimeo.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.vimeo.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Xanga";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Xanga 2.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.xanga.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Yahoo";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/Yahoo.ico";
            objImage.QLIconLaunchPath = "http:\\\\www.yahoo.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Youku";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            // The last two entries point at PNG resources instead of ICO. They are stored and
            // compared the same way as the others.
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/youku.png";
            objImage.QLIconLaunchPath = "http:\\\\www.youku.com";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Sina";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/sina.png";
            objImage.QLIconLaunchPath = "http:\\\\www.sina.com.cn";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);
        }

        /// <summary>
        /// This method loads default OEM images for the user's QLIcon DB
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="objUser_out"></param>
        public void LoadDefaultOemQLIcon(string strUserName, string strDomain, QLIconUser objUser_out)
        {
            // Appends 12 fixed store entries, each with a GIF or JPG resource and a full web
            // address. Unlike the web defaults, these launch paths use ordinary forward slashes.
            QLIcon objImage = new QLIcon();
            objImage.QLIconTip = "Duplicateur de port E/S II";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/239166_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/docks-et-duplicateurs-de-port/duplicateur-de-port-e/s-ii.html?s=2&l=fr&p=3&i=95&si=14";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "EasyPort IV + adaptateur 90W AC + câble d'alimentation prise CE 220V";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/312983_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/docks-et-duplicateurs-de-port/easyport-iv-+-adaptateur-90w-ac-+-cable-d'alimentation-prise-ce-220v.html?s=2&l=fr&p=3&i=92&si=14";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Réplicateur de ports Ez Dock II";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/237357_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/docks-et-duplicateurs-de-port/replicateur-de-ports-ez-dock-ii.html?s=2&l=fr&p=3&i=97&si=14";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Réplicateur de ports Ez Dock Lite";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/237355_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/docks-et-duplicateurs-de-port/replicateur-de-ports-ez-dock-lite.html?s=2&l=fr&p=3&i=94&si=14";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Etui ligne Prestige + Souris + HUB 4 Ports USB";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/239414_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/promotions-speciales/etui-ligne-prestige-+-souris-+-hub-4-ports-usb.html?s=2&l=fr&p=3&i=137&si=17";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Sacoche + Présentateur sans fil + HUB 4 Ports USB";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/239418_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/promotions-speciales/sacoche-+-presentateur-sans-fil-+-hub-4-ports-usb.html?s=2&l=fr&p=3&i=139&si=17";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Ligne Back Pack Smart + Souris + HUB 4 Ports USB";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/239416_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/promotions-speciales/ligne-back-pack-smart-+-souris-+-hub-4-ports-usb.html?s=2&l=fr&p=3&i=140&si=17";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Sacoche en néoprène pour ordinateurs portables 15,4''";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/237366_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/sacoches-pour-ordinateur-portable/sacoche-en-neoprene-pour-ordinateurs-portables-15,4''.html?s=2&l=fr&p=3&i=116&si=15";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Aspire One";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/xtw_netb_110.jpg";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/aspire-one/aspire-one:-2-ans-retour-atelier-(premiere-annee-garantie-voyageurs-internationale).html?s=2&l=fr&p=3&i=6&si=3";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            // This and the next two entries share the same tip text. They remain distinct entries
            // because duplicate checks and RemoveQLIconForUser work by URI, and each URI differs.
            objImage = new QLIcon();
            objImage.QLIconTip = "Divers";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/317584_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/divers/disque-dur-externe-usb-250go-sata.html?s=2&l=fr&p=3&i=176&si=16";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Divers";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/237368_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/divers/mini-souris-optique-(grise).html?s=2&l=fr&p=3&i=120&si=16";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = "Divers";
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/237372_110.gif";
            objImage.QLIconLaunchPath = "http://store.oem-shop.example/accueil/divers/hub-4-ports-usb-2.0-de-voyage-avec-cable-y.html?s=2&l=fr&p=3&i=131&si=16";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);
        }

        /// <summary>
        /// This method loads default application images for the user's QLIcon DB
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="objUser_out"></param>
        public void LoadDefaultAppQLIcon(string strUserName, string strDomain, QLIconUser objUser_out)
        {
            // Adds at most one entry, and only when the calculator executable exists in the system
            // folder. Otherwise the user's list stays empty.
            QLIcon objImage = null;
            String strPath = "";
            String strIconFileName = "";
            // The system folder comes from the operating system, so the check does not depend on
            // the working directory.
            String sysRoot = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            bool bRet = false;
            strPath = sysRoot + "\\calc.exe";
            if (File.Exists(strPath))
            {
                // The shortcut name comes back through the ref string. When the lookup returns
                // false, a shortcut is created under that same name.
                bRet = m_objCQuickLaunchUtilities.GetFileShortcutName(strPath, ref strIconFileName);
                if (!bRet)
                {
                    m_objCQuickLaunchUtilities.CreateFileShortcut(strPath, strIconFileName);
                }

                objImage = new QLIcon();
                objImage.QLIconTip = Mui.GetString(StringId.QuickLaunchLocalItem_Calculator);
                // Marked external, unlike the built-in resource entries. Both the URI and the
                // launch path point at the shortcut file, not at the executable.
                objImage.QLIconType = eQLIconType.QLIcon_External_NoDataBase;
                objImage.QLIconUri = strIconFileName;
                objImage.QLIconLaunchPath = strIconFileName;
                objImage.QLIconIsNeedSSO = false;
                objUser_out.lstQLIcon.Add(objImage);
            }
        }

        /// <summary>
        /// This method loads default action application images for the user's QLIcon DB
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="objUser_out"></param>
        public void LoadDefaultActionQLIcon(string strUserName, string strDomain, QLIconUser objUser_out)
        {
            // Appends 7 action entries. Their launch path is a plain word naming the action, not a
            // file or address. Tip text is fetched by string id, while the resource URI is fixed.
            QLIcon objImage = new QLIcon();
            objImage.QLIconTip = Mui.GetString(StringId.QuickLaunchAction_Lock);
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/ActionLock.ico";
            objImage.QLIconLaunchPath = "Lock";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = Mui.GetString(StringId.QuickLaunchAction_LogOff);
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/ActionLogOff.ico";
            objImage.QLIconLaunchPath = "Log Off";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = Mui.GetString(StringId.QuickLaunchAction_ShutDown);
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/ActionShutDown.ico";
            objImage.QLIconLaunchPath = "Shut Down";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = Mui.GetString(StringId.QuickLaunchAction_Restart);
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/ActionRestart.ico";
            objImage.QLIconLaunchPath = "Restart";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = Mui.GetString(StringId.QuickLaunchAction_Sleep);
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/ActionSleep.ico";
            objImage.QLIconLaunchPath = "Sleep";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = Mui.GetString(StringId.QuickLaunchAction_Hibernate);
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/ActionHibernate.ico";
            objImage.QLIconLaunchPath = "Hibernate";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);

            objImage = new QLIcon();
            objImage.QLIconTip = Mui.GetString(StringId.QuickLaunchAction_ControlPanel);
            objImage.QLIconType = eQLIconType.QLIcon_Internal_DataBase;
            objImage.QLIconUri = "/SyraRia.Icons;component/ico/ActionControlPanel.ico";
            objImage.QLIconLaunchPath = "Control Panel";
            objImage.QLIconIsNeedSSO = false;
            objUser_out.lstQLIcon.Add(objImage);
        }

        /// <summary>
        /// This method gets a user based on the user name and domain name
        /// </summary>
        /// <param name="strUserName">The name of the user to get</param>
        /// <param name="strDomain">The domain of the user to get</param>
        /// <param name="objUser_out">The user that matches the user name / password. If there is no user it will be null</param>
        /// <returns>True if this user exists, false otherwise</returns>
        public bool GetUser(string strUserName, 
                            string strDomain, 
                            eQLIconDataBaseType QLIconDBType,
                            out QLIconUser objUser_out)
        {
            bool bRet = false;
            // Set before the try, so the out value is null on every path that neither finds nor
            // creates a user.
            objUser_out = null;
            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering GetUser()");

                QLIconUsersCollection objCollection = null;
                // A null or empty name or domain skips all file access, and false is returned.
                if (IsValid(strUserName, strDomain) == 1)
                {
                    // Load may itself rewrite the file when it upgrades older records.
                    objCollection = Load(QLIconDBType);
                    // If there was not file, make one
                    if (objCollection != null)
                    {
                        // Try to get a user at this point
                        bRet = objCollection.GetUser(strUserName, strDomain, out objUser_out);

                        // If no user was returned load defaults for this user
                        //  and write then save to file.
                        if (!bRet)
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("No User, Loading default value");

                            // This object is replaced by the one CreateUser returns through its
                            // out parameter.
                            objUser_out = new QLIconUser();
                            objCollection.CreateUser(strUserName, strDomain, out objUser_out);
                            // The database type picks the default set. A type with no case gets a
                            // user with no default icons, which is still added and saved.
                            switch (QLIconDBType)
                            {
                                case eQLIconDataBaseType.QLIcon_DataBase_Website:
                                    LoadDefaultWebQLIcon(strUserName, strDomain, objUser_out);
                                    break;
                                case eQLIconDataBaseType.QLIcon_DataBase_Application:
                                    LoadDefaultAppQLIcon(strUserName,strDomain,objUser_out);
                                    break;
                                case eQLIconDataBaseType.QLIcon_DataBase_CustomOEM:
                                    LoadDefaultOemQLIcon(strUserName, strDomain, objUser_out);
                                    break;
                                case eQLIconDataBaseType.QLIcon_DataBase_Action:
                                    LoadDefaultActionQLIcon(strUserName, strDomain, objUser_out);
                                    break;
                            }
                            // The new user is added to the loaded collection, so Save writes it
                            // back along with every existing user.
                            objCollection.AddUser(objUser_out);
                            Save(objCollection, QLIconDBType);
                            // Reports success without checking whether Save wrote the file, since
                            // Save returns nothing.
                            bRet = true;
                        }
                    }
                    else if (!File.Exists(GetFileName(QLIconDBType)))
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("No Database, Loading default value");

                        // Couldn't find file: have to create defaults for user. A file that
                        //  exists but can't be read is left untouched.
                        QLIconUsersCollection objEmptyIconCollection = new QLIconUsersCollection();
                        // Reached only when Load returned null and no file exists. With an
                        // unmapped type, GetFileName gives "", File.Exists("") is false and this
                        // branch runs, but Save then writes nothing.
                        objUser_out = new QLIconUser();
                        objEmptyIconCollection.CreateUser(strUserName, strDomain, out objUser_out);
                        switch (QLIconDBType)
                        {
                            case eQLIconDataBaseType.QLIcon_DataBase_Website:
                                LoadDefaultWebQLIcon(strUserName, strDomain, objUser_out);
                                break;
                            case eQLIconDataBaseType.QLIcon_DataBase_Application:
                                LoadDefaultAppQLIcon(strUserName, strDomain, objUser_out);
                                break;
                            case eQLIconDataBaseType.QLIcon_DataBase_CustomOEM:
                                LoadDefaultOemQLIcon(strUserName, strDomain, objUser_out);
                                break;
                            case eQLIconDataBaseType.QLIcon_DataBase_Action:
                                LoadDefaultActionQLIcon(strUserName, strDomain, objUser_out);
                                break;
                        }
                        objEmptyIconCollection.AddUser(objUser_out);
                        // Saving creates the file. Example: the first Website call for a new name
                        // and domain builds 24 entries, writes the file and returns true. A second
                        // call finds the user in the first branch and writes nothing.
                        Save(objEmptyIconCollection, QLIconDBType);
                        bRet = true;
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetUser(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetUser() With bRet = " + bRet);
            }
            // False means invalid input, an unreadable existing file, or an exception. In those
            // cases objUser_out is null unless the exception came after it was assigned.
            return bRet;
        }

        /// <summary>
        /// This method retrieves the Images for the user which were passed in
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="lstIconItems_out"></param>
        /// <returns></returns>
        public bool GetQLIconForUser(string strUserName,
                                     string strDomain,
                                     eQLIconDataBaseType QLIconDBType,
                                     out List<QLIcon> lstIconItems_out)
        {
            bool bRet = false;
            // Created before the try, so the caller always gets a list, empty when the user could
            // not be got.
            lstIconItems_out = new List<QLIcon>();
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering GetQLIconForUser()");

                QLIconUser objUserCollection;
                // GetUser can create and save the user with defaults, so this read operation may
                // write the file on first use.
                bRet = GetUser(strUserName, strDomain, QLIconDBType, out objUserCollection);
                if (bRet)
                {
                    // Reset so that true is returned only when the user's icon list exists.
                    bRet = false;
                    if (objUserCollection.lstQLIcon != null)
                    {
                        foreach (QLIcon objImage in objUserCollection.lstQLIcon)
                        {
                            // The same QLIcon objects are added, not copies. Editing them changes
                            // the user object held here but not the file, unless something commits
                            // it.
                            lstIconItems_out.Add(objImage);
                        }
                        bRet = true;
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetQLIconForUser(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetQLIconForUser() With bRet = " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// This method adds specified applications for the given user
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="lstIconItems"></param>
        /// <returns></returns>
        public bool AddQLIconForUser(string strUserName,
                                     string strDomain,
                                     eQLIconDataBaseType QLIconDBType,
                                     List<QLIcon> lstIconItems)
        {
            // Ends true only when at least one item was added and passed to Commit.
            bool bRet = false;
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering AddQLIconForUser()");

                QLIconUser objUserCollection;
                // The user may have just been created with defaults. Those defaults then count as
                // existing entries in the duplicate check below.
                bRet = GetUser(strUserName, strDomain, QLIconDBType, out objUserCollection);
                if (bRet)
                {
                    bRet = false;
                    bool bDup = false;
                    List<QLData> objlstQLData = null;

                    // Fetches the user's QLData entries. A null or empty result only skips the
                    // second duplicate check.
                    QuickLaunchModule.GetInstance().GetQLDataForUser(strUserName, strDomain, out objlstQLData);

                    foreach (QLIcon objImage in lstIconItems)
                    {
                        // Trailing separators are removed so "X\" and "X" count as the same entry.
                        // TrimEnd strips every repeat of the character, so "X\\" becomes "X". Only
                        // one kind is trimmed, chosen by the last character, so "X/\" loses just
                        // the backslash. This changes the caller's QLIcon object.
                        if (objImage.QLIconUri.EndsWith("/"))
                        {
                            objImage.QLIconUri = objImage.QLIconUri.TrimEnd("/".ToCharArray());
                        }
                        else if (objImage.QLIconUri.EndsWith("\\"))
                        {
                            objImage.QLIconUri = objImage.QLIconUri.TrimEnd("\\".ToCharArray());
                        }

                        bDup = false;
                        // Both sides are lower-cased. The list searched includes entries inserted
                        // earlier in this loop, so a URI repeated within lstIconItems is added
                        // only once.
                        foreach (QLIcon objExistImage in objUserCollection.lstQLIcon)
                        {
                            if (objImage.QLIconUri.ToLower() == objExistImage.QLIconUri.ToLower())
                            {
                                bDup = true;
                                break;
                            }
                        }

                        // Second check, against the QLData entries, using the same lower-case
                        // comparison.
                        if (!bDup && objlstQLData != null && objlstQLData.Count > 0)
                        {
                            foreach (QLData objQLData in objlstQLData)
                            {
                                if (objQLData.QLIconUri.ToLower() == objImage.QLIconUri.ToLower())
                                {
                                    bDup = true;
                                    break;
                                }
                            }
                        }

                        if (!bDup)
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("Add QLIcon: " + objImage.QLIconUri);
                            
                            // Inserting at index 0 puts new entries at the front, so the last item
                            // added ends up first. Example: adding A then B to [X] gives [B, A,
                            // X].
                            objUserCollection.lstQLIcon.Insert(0, objImage);
                            bRet = true;
                        }
                    }
                    // Nothing is written when every item was a duplicate.
                    if (bRet)
                    {
                        // Commit reads the file again and swaps in this user object, which now
                        // holds the inserted entries.
                        Commit(objUserCollection, QLIconDBType);                        
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in AddQLIconForUser(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting AddQLIconForUser() With bRet = " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// This method returns if a QLIcon exists for the given user
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="QLIconDBType"></param>
        /// <param name="strQLIconUri"></param>
        /// <returns></returns>
        public bool IsQLIconExistForUser(string strUserName,
                                         string strDomain,
                                         eQLIconDataBaseType QLIconDBType,
                                         string strQLIconUri)
        {
            bool bRet = false;
            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering IsQLIconExistForUser()");

                QLIconUser objUserCollection;
                // As with the other user operations, this may create the user with defaults and
                // save it.
                bRet = GetUser(strUserName, strDomain, QLIconDBType, out objUserCollection);
                if (bRet)
                {
                    bRet = false;
                    bool bDup = false;
                    List<QLData> objlstQLData = null;
                    // The user's QLData list, used by the second lookup.
                    QuickLaunchModule.GetInstance().GetQLDataForUser(strUserName, strDomain, out objlstQLData);

                    bDup = false;
                    foreach (QLIcon objExistImage in objUserCollection.lstQLIcon)
                    {
                        // Both sides are lower-cased. The URI passed in is not trimmed of trailing
                        // separators the way AddQLIconForUser trims, so "X\" does not match a
                        // stored "X".
                        if (strQLIconUri.ToLower() == objExistImage.QLIconUri.ToLower())
                        {
                            bDup = true;
                            break;
                        }
                    }

                    // Reached only when the user's own icon list had no match.
                    if (!bDup && objlstQLData.Count > 0)
                    {
                        foreach (QLData objQLData in objlstQLData)
                        {
                            if (objQLData.QLIconUri.ToLower() == strQLIconUri.ToLower())
                            {
                                bDup = true;
                                break;
                            }
                        }
                    }

                    // True when either the user's icons or the QLData entries matched.
                    if (bDup)
                    {
                        bRet = true;
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in IsQLIconExistForUser(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting IsQLIconExistForUser() With bRet = " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// This method removes the specified applications for the given user
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="QLIconDBType"></param>
        /// <param name="strQLIconUri"></param>
        /// <param name="objImage"></param>
        /// <returns></returns>
        public bool RemoveQLIconForUser(string strUserName,
                                        string strDomain,
                                        eQLIconDataBaseType QLIconDBType,
                                        string strQLIconUri, 
                                        out QLIcon objImage)
        {
            bool bRet = false;
            // Stays null unless the user's RemoveQLIcon hands back the entry it removed.
            objImage = null;
            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering RemoveQLIconForUser()");

                QLIconUser objUserCollection;
                bRet = GetUser(strUserName, strDomain, QLIconDBType, out objUserCollection);
                if (bRet)
                {
                    // Removes the entry from the object in memory. The file changes only through
                    // the Commit below.
                    bRet = objUserCollection.RemoveQLIcon(strQLIconUri, out objImage);

                    if (bRet)
                    {
                        // Commit reads the file again and replaces this user, so the removal is
                        // saved. When nothing was removed, the file is left as it was.
                        Commit(objUserCollection, QLIconDBType);
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in RemoveQLIconForUser(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting RemoveQLIconForUser() With bRet = " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// This method returns if a QLIcon exists for any QLIcon DB passed in
        /// </summary>
        /// <param name="QLIconDBType"></param>
        /// <param name="strQLIconUri"></param>
        /// <returns></returns>
        public bool IsQLIconExistInDataStore(eQLIconDataBaseType QLIconDBType,
                                             string strQLIconUri)
        {
            bool bRet = false;
            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering IsQLIconExistInDataStore()");

                QLIconUsersCollection objCollection = null;
                // Reads the file directly instead of going through GetUser, so this check never
                // creates users or writes the file. It searches every user in the collection, not
                // one user.
                objCollection = Load(QLIconDBType);
                if (objCollection != null)
                {
                    bRet = objCollection.IsQLIconExistInCollection(strQLIconUri);
                }
                //UserPreference
                if (!bRet)
                {
                    // Falls back to QuickLaunchModule's own store when the icon file has no match
                    // or could not be loaded.
                    bRet = QuickLaunchModule.GetInstance().IsQLDataExistInDataStore(strQLIconUri);
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in IsQLIconExistInDataStore(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting IsQLIconExistInDataStore() With bRet = " + bRet);
            }
            return bRet;
        }

        #endregion

        #region Helper Function Region

        /// <summary>
        /// This method validates the user and domain string
        /// </summary>
        /// <param name="strUserName">The string of the user name to validate</param>
        /// <param name="strDomain">The string of the use domain to validate</param>
        /// <returns>0 if the string was not valid, 1 if it was</returns>
        protected int IsValid(string strUserName, string strDomain)
        {
            // Returns 1 or 0, and GetUser compares the result against 1. Only null and "" are
            // rejected, so whitespace-only names and domains pass.
            int iRet = 0;

            // Check user string
            if (strUserName != null && strDomain != null
                && strUserName != "" && strDomain != "")
            {
                iRet = 1;
            }
            return iRet;
        }

        /// <summary>
        /// Raises per-user records to version 2.5 and collects them in a new collection. Returns
        /// true only when at least one user was upgraded and the loop ends without meeting a 2.5
        /// user. Users with any other version number are visited but not added to the new
        /// collection.
        /// </summary>
        private bool DataBaseUpgrade(eQLIconDataBaseType QLIconDBType, QLIconUsersCollection preUserCollection, out QLIconUsersCollection upgradeUserCollection)
        {
            bool bRet = false;
            // Load ignores this out value whenever false is returned and uses the deserialized
            // collection instead.
            upgradeUserCollection = null;
            try
            {
                if (preUserCollection != null)
                {
                    CAccountProfileUtilities objCAccountProfileUtilities = new CAccountProfileUtilities();
                    String strSID = "";
                    ArrayList objAllUser = null;
                    // Only a result of 1 from UpgradeGetAllUser lets the upgrade run. Any other
                    // value returns false, and Load keeps the file as it was read.
                    if (preUserCollection.UpgradeGetAllUser(out objAllUser) == 1)
                    {
                        upgradeUserCollection = new QLIconUsersCollection();
                        List<QLIcon> objUserQLIcon = null;
                        QLIcon objIcon = null;
                        // Each user is checked by its own version fields, so users in one file can
                        // be at different versions.
                        foreach(QLIconUser objUser in objAllUser)
                        {                            
                            // Version 0.0 records get the version bump, an SID lookup, shortcut
                            // conversion and the two launch-path patches.
                            if (objUser.MajorVersion == 0 && objUser.MinorVersion == 0)
                            {
                                if (m_objLogger != null)
                                    m_objLogger.Trace("DataBase is version 1");

                                // The version numbers are what later loads check to decide whether
                                // a record is already current.
                                objUser.MajorVersion = 2;
                                objUser.MinorVersion = 5;

                                // Looks up the SID from the name and domain. When the lookup
                                // fails, the fixed text "invalidsid" is stored instead.
                                if (objCAccountProfileUtilities.GetAccountSID(objUser.Name, objUser.Domain, out strSID))
                                {
                                    objUser.SID = strSID;
                                }
                                else
                                {
                                    objUser.SID = "invalidsid";
                                }

                                if (objUser.lstQLIcon != null && objUser.lstQLIcon.Count > 0)
                                {
                                    // Application entries whose launch path is an existing file
                                    // are switched to shortcut paths. Entries of other database
                                    // types come back unchanged.
                                    objUserQLIcon = ConvertQLIconFromPathToShortcutPath(QLIconDBType, objUser.lstQLIcon);
                                    objUser.DeleteAllQLIcons();
                                    objUser.AddQLIcon(objUserQLIcon);
                                }

                                // Checked again because the conversion step above can change the
                                // list.
                                if (objUser.lstQLIcon != null && objUser.lstQLIcon.Count > 0)
                                {
                                    // Finds an entry by its resource URI and patches its launch
                                    // path. Upgraded records then match what LoadDefaultWebQLIcon
                                    // writes for the same URI.
                                    if (objUser.GetQLIcon("/SyraRia.Icons;component/ico/Gmail.ico", out objIcon))
                                    {
                                        objIcon.QLIconLaunchPath = "http:\\\\www.google.com\\accounts";
                                        objUser.UpdateQLIcon("/SyraRia.Icons;component/ico/Gmail.ico", objIcon);
                                    }

                                    if (objUser.GetQLIcon("/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", out objIcon))
                                    {
                                        objIcon.QLIconLaunchPath = "http:\\\\login.live.com";
                                        objUser.UpdateQLIcon("/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", objIcon);
                                    }
                                }
                                bRet = true;
                                // Only upgraded users are added to the new collection.
                                upgradeUserCollection.UpgradeAddUser(objUser);
                            }
                            else if (objUser.MajorVersion == 2 && objUser.MinorVersion == 1)
                            {
                                // Version 2.1 goes through the same steps as 0.0 except the SID,
                                // which keeps its stored value.
                                if (m_objLogger != null)
                                    m_objLogger.Trace("DataBase is version 2.1");

                                
                                objUser.MajorVersion = 2;
                                objUser.MinorVersion = 5;

                                if (objUser.lstQLIcon != null && objUser.lstQLIcon.Count > 0)
                                {
                                    objUserQLIcon = ConvertQLIconFromPathToShortcutPath(QLIconDBType, objUser.lstQLIcon);
                                    objUser.DeleteAllQLIcons();
                                    objUser.AddQLIcon(objUserQLIcon);
                                }

                                if (objUser.lstQLIcon != null && objUser.lstQLIcon.Count > 0)
                                {
                                    if (objUser.GetQLIcon("/SyraRia.Icons;component/ico/Gmail.ico", out objIcon))
                                    {
                                        objIcon.QLIconLaunchPath = "http:\\\\www.google.com\\accounts";
                                        objUser.UpdateQLIcon("/SyraRia.Icons;component/ico/Gmail.ico", objIcon);
                                    }

                                    if (objUser.GetQLIcon("/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", out objIcon))
                                    {
                                        objIcon.QLIconLaunchPath = "http:\\\\login.live.com";
                                        objUser.UpdateQLIcon("/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", objIcon);
                                    }
                                }
                                bRet = true;
                                upgradeUserCollection.UpgradeAddUser(objUser);
                            }
                            else if (objUser.MajorVersion == 2 && objUser.MinorVersion == 2)
                            {
                                // Versions 2.2 and 2.3 need only the version bump and the two
                                // launch-path patches. No shortcut conversion is done.
                                if (m_objLogger != null)
                                    m_objLogger.Trace("DataBase is version 2.2");

                                objUser.MajorVersion = 2;
                                objUser.MinorVersion = 5;

                                if (objUser.lstQLIcon != null && objUser.lstQLIcon.Count > 0)
                                {
                                    if (objUser.GetQLIcon("/SyraRia.Icons;component/ico/Gmail.ico", out objIcon))
                                    {
                                        objIcon.QLIconLaunchPath = "http:\\\\www.google.com\\accounts";
                                        objUser.UpdateQLIcon("/SyraRia.Icons;component/ico/Gmail.ico", objIcon);
                                    }

                                    if (objUser.GetQLIcon("/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", out objIcon))
                                    {
                                        objIcon.QLIconLaunchPath = "http:\\\\login.live.com";
                                        objUser.UpdateQLIcon("/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", objIcon);
                                    }
                                }
                                bRet = true;
                                upgradeUserCollection.UpgradeAddUser(objUser);
                            }
                            else if (objUser.MajorVersion == 2 && objUser.MinorVersion == 3)
                            {
                                if (m_objLogger != null)
                                    m_objLogger.Trace("DataBase is version 2.3");

                                objUser.MajorVersion = 2;
                                objUser.MinorVersion = 5;

                                if (objUser.lstQLIcon != null && objUser.lstQLIcon.Count > 0)
                                {
                                    if (objUser.GetQLIcon("/SyraRia.Icons;component/ico/Gmail.ico", out objIcon))
                                    {
                                        objIcon.QLIconLaunchPath = "http:\\\\www.google.com\\accounts";
                                        objUser.UpdateQLIcon("/SyraRia.Icons;component/ico/Gmail.ico", objIcon);
                                    }

                                    if (objUser.GetQLIcon("/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", out objIcon))
                                    {
                                        objIcon.QLIconLaunchPath = "http:\\\\login.live.com";
                                        objUser.UpdateQLIcon("/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", objIcon);
                                    }
                                }
                                bRet = true;
                                upgradeUserCollection.UpgradeAddUser(objUser);
                            }
                            else if (objUser.MajorVersion == 2 && objUser.MinorVersion == 4)
                            {
                                // Version 2.4 needs only the version number raised.
                                if (m_objLogger != null)
                                    m_objLogger.Trace("DataBase is version 2.4");

                                objUser.MajorVersion = 2;
                                objUser.MinorVersion = 5;
                                bRet = true;
                                upgradeUserCollection.UpgradeAddUser(objUser);
                            }
                            else if (objUser.MajorVersion == 2 && objUser.MinorVersion == 5)
                            {
                                // A user already at 2.5 stops the loop and returns false, even if
                                // earlier users were processed. Example: with users at 2.1 then
                                // 2.5, the first is processed, the loop stops, and Load keeps the
                                // collection as it was read.
                                bRet = false;
                                break;
                            }
                        }

                        if (bRet)
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("Upgrade User Independent Setting too");
                            // The new collection takes the stored database type, so Load's type
                            // check still passes.
                            upgradeUserCollection.QLIconDataBaseType = preUserCollection.QLIconDataBaseType;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in DataBaseUpgrade(): " + e.Message);

                // Any exception cancels the upgrade, and Load then uses the collection as it was
                // read.
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Returns a new list holding the same QLIcon objects, edited in place. Returns null when
        /// given null or when an exception occurs.
        /// </summary>
        private List<QLIcon> ConvertQLIconFromPathToShortcutPath(eQLIconDataBaseType QLIconDBType, List<QLIcon> objlstQLIcons)
        {
            List<QLIcon> objReturn = null;
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering ConvertQLIconFromPathToShortcutPath()");

                if (objlstQLIcons != null)
                {
                    bool bRet = false;
                    String strIconFileName = "";
                    CQuickLaunchUtilities objCQuickLaunchUtilities = new CQuickLaunchUtilities();
                    objReturn = new List<QLIcon>();
                    foreach (QLIcon objIcon in objlstQLIcons)
                    {
                        // Only Application databases hold file paths. For every other type, each
                        // entry passes through unchanged.
                        if (eQLIconDataBaseType.QLIcon_DataBase_Application == QLIconDBType)
                        {
                            // Entries whose launch path is not an existing file keep their values.
                            if (File.Exists(objIcon.QLIconLaunchPath))
                            {
                                // Gets the existing shortcut name through the ref string; if that
                                // fails, creation is tried under the same name. URI and launch
                                // path are replaced only when one of the two calls succeeded.
                                bRet = objCQuickLaunchUtilities.GetFileShortcutName(objIcon.QLIconLaunchPath, ref strIconFileName);
                                if (!bRet)
                                {
                                    bRet = objCQuickLaunchUtilities.CreateFileShortcut(objIcon.QLIconLaunchPath, strIconFileName);
                                }

                                if (bRet)
                                {
                                    objIcon.QLIconUri = strIconFileName;
                                    objIcon.QLIconLaunchPath = strIconFileName;
                                }
                            }
                        }
                        // Every entry is added, converted or not, so the count and order match the
                        // input list.
                        objReturn.Add(objIcon);
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in ConvertQLIconFromPathToShortcutPath(): " + e.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting ConvertQLIconFromPathToShortcutPath()");
            }

            return objReturn;
        }

        /// <summary>
        /// Writes one trace line per field of a user record. The custom buffer is logged by its
        /// hash code, not its content. Any error while logging, such as a null icon list, is
        /// swallowed.
        /// </summary>
        private void LogQLIconUser(QLIconUser objUserClone)
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("MajorVersion: " + objUserClone.MajorVersion);
                    m_objLogger.Trace("MinorVersion: " + objUserClone.MinorVersion);
                    m_objLogger.Trace("SID: " + objUserClone.SID);
                    m_objLogger.Trace("Name: " + objUserClone.Name);
                    m_objLogger.Trace("Domain: " + objUserClone.Domain);
                    m_objLogger.Trace("QLIconCount: " + objUserClone.lstQLIcon.Count);
                    m_objLogger.Trace("CustomBuffer: " + objUserClone.CustomBuffer.GetHashCode());
                }
            }
            catch (Exception)
            {
            }
        }

        private bool IsSIDUsed()
        {
            bool bIsUserSIDEnabled = false;
            // True only when COAE reports the SDK_WBF type; any other type gives false.
            if (eSDKType.SDK_WBF == COAE.GetInstance().GetSDKType())
            {
                bIsUserSIDEnabled = true;
            }
            else
            {
                bIsUserSIDEnabled = false;
            }

            return bIsUserSIDEnabled;
        }

        private String GetSID(string strUserName,
                              string strDomainName)
        {
            // Returns the SID for the name and domain, or an empty string when the lookup fails or
            // throws.
            String strRet = "";
            try
            {
                CAccountProfileUtilities objCAccountProfileUtilities = new CAccountProfileUtilities();
                String strSID = "";
                if (objCAccountProfileUtilities.GetAccountSID(strUserName, strDomainName, out strSID))
                {
                    strRet = strSID;
                }
                else
                {
                    strRet = "";
                }
            }
            catch (Exception)
            {

            }

            return strRet;
        }

        #endregion
    }
}
