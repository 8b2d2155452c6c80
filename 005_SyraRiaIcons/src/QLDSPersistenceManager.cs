/*
 * Stores each user's quick-launch entries (QLData lists) in one AES-encrypted file in the
 * program's data directory, and hands out a single shared instance created on first use. Most
 * public operations follow one path: they check that the user name and domain are non-empty, Load
 * the whole user collection by decrypting the file, make one change through QLDSUsersCollection,
 * and Save the whole collection back by encrypting it. On the way, Load passes the decrypted
 * collection through DataBaseUpgrade, which moves users stored in older formats to version 2.5 and
 * writes the result straight back. Most methods catch and log their own exceptions, so callers see
 * false, null or an unchanged file rather than an exception. Logging happens only when the shared
 * logger could be obtained.
 */
#region Using Directives

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;

using NLog;

using SyraRia.TBAUtilities;
using SyraRia.OAE;
using SyraRia.OAE.Domain;

#endregion

namespace SyraRia.Icons
{
    //Implement as a Singleton Pattern
    internal class QLDSPersistenceManager
    {
        #region Class Variables

        /// <summary>
        /// The single shared instance. It is null until the first GetInstance call and is never
        /// reset afterwards.
        /// </summary>
        static QLDSPersistenceManager m_objQLDSPersistenceManager = null;
        /// <summary>
        /// Logger used by every method. It is assigned in the constructor and stays null if the
        /// NLog lookup throws, which is why each log call is guarded by a null check.
        /// </summary>
        static Logger m_objLogger = null;

        #endregion

        #region Constructor
        /// <summary>
        /// Private, so instances only come from GetInstance. It sets the static logger, so nothing
        /// is logged before the first instance exists.
        /// </summary>
        private QLDSPersistenceManager()
        {
            try
            {
                // Whether and where these traces are written depends on the NLog configuration
                // rules for this logger name.
                m_objLogger = LogManager.GetLogger("SyraRia.Icons.Log");
            }
            catch (Exception)
            {
                m_objLogger = null;
            }
        }
        #endregion

        #region Public Interfaces

        /// <summary>
        /// Returns the shared instance, creating it on the first call. If construction throws, the
        /// exception is swallowed and the field stays null, so null is returned and the next call
        /// tries again.
        /// </summary>
        public static QLDSPersistenceManager GetInstance()
        {
            try
            {
                // Check-then-create on the static field, with no locking around it.
                if (m_objQLDSPersistenceManager == null)
                {
                    m_objQLDSPersistenceManager = new QLDSPersistenceManager();
                }                    
            }
            catch (Exception)
            {
                //Do Nothing. Just Capture it.
            }

            return m_objQLDSPersistenceManager;
        }

        /// <summary>
        /// Builds the full path of the encrypted store. It returns "" if the data directory lookup
        /// throws; Load and Save treat "" as no file and do nothing.
        /// </summary>
        protected string GetFileName()
        {
            string strFileName = "";

            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering GetFileName()");

                string strDataDir = "";

                // The directory comes back through the ref argument. If the call leaves it as "",
                // the result is the bare file name "SyraRia.qlds", which callers do not treat as
                // empty.
                CDBUtilities.GetInstance().GetDataDirPath(ref strDataDir);
                // Plain concatenation with no separator added, so the data directory path must
                // already end with one. For example, "C:\Data\" gives "C:\Data\SyraRia.qlds".
                strFileName = strDataDir + @"SyraRia.qlds";
            }
            catch (Exception ex)
            {
                if(m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetFileName(): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetFileName()");
            }

            return strFileName;
        }

        /// <summary>
        /// Reads and decrypts the whole store and returns it in current-version form. It returns
        /// null when the file name is empty or when an exception is thrown, including one from a
        /// failed cast.
        /// </summary>
        private QLDSUsersCollection Load()
        {
            QLDSUsersCollection objUserCollection = null;

            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering Load()");

                string strFileName = GetFileName();
                if (strFileName != null && strFileName != "")
                {
                    // The key and IV come from the same GetPrivateKey call with CERT_QLDS that
                    // Save uses, so a file written by Save can be read back here.
                    CAesEncrypt objEncy = new CAesEncrypt();
                    string strKey = "";
                    string strIV = "";
                    objEncy.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_QLDS, ref strKey, ref strIV);
                    object objDecryptRetVal = null;

                    // The out value is a plain object. If it holds something other than a
                    // QLDSUsersCollection, the casts below throw InvalidCastException, which is
                    // caught and makes Load return null.
                    if (objEncy.DecryptObjectFromFile(strKey, strIV, strFileName, out objDecryptRetVal))
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("QLDS Decrypt Success");

                        // DataBaseUpgrade returns true only when at least one user was moved from
                        // an older version. In that case objUserCollection receives the newly
                        // built upgrade collection, not the decrypted one.
                        if (DataBaseUpgrade((QLDSUsersCollection)objDecryptRetVal,out objUserCollection))
                        {
                            //Save the upgrade collection so that next time we can load in new format
                            if (m_objLogger != null)
                                m_objLogger.Trace("Upgrade successfully and Save");

                            // Save reports nothing back, so Load returns the upgraded collection
                            // even if the write failed. In that case the same upgrade runs again
                            // on the next load.
                            Save(objUserCollection);
                        }
                        else
                        {
                            //No upgrade needed
                            if (m_objLogger != null)
                                m_objLogger.Trace("Don't need Upgrade");

                            objUserCollection = (QLDSUsersCollection)objDecryptRetVal;
                        }
                    }
                    else
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("QLDS Decrypt Failed");

                        // On a failed decrypt, whatever the decrypt call left in its out value is
                        // returned unchanged. Callers check for null, and on null they create a
                        // new store only when no store file exists.
                        objUserCollection = (QLDSUsersCollection)objDecryptRetVal;
                    }
                }               

            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in Load(): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting Load()");
            }
            
            return objUserCollection;
        }

        /// <summary>
        /// Encrypts and writes the whole collection. A null collection or an empty file name does
        /// nothing, and an encryption failure is only traced. Callers therefore cannot tell whether
        /// the write happened, and the public methods below return true after calling Save either
        /// way.
        /// </summary>
        public void Save(QLDSUsersCollection objUserCollection)
        {
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering Save()");

                if (objUserCollection != null)
                {
                    string strFileName = GetFileName();

                    if (strFileName != null && strFileName != "")
                    {
                        CAesEncrypt objEncy = new CAesEncrypt();
                        string strKey = "";
                        string strIV = "";
                        objEncy.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_QLDS, ref strKey, ref strIV);

                        // The whole collection is serialized, so every change costs a full rewrite
                        // of the store file.
                        if (objEncy.EncryptObjectToFile(objUserCollection, strKey, strIV, strFileName))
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
            catch(Exception ex)
            {
                if(m_objLogger != null)
                    m_objLogger.Error("Exception Occured in Save(): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting Save()");
            }
        }

        /// <summary>
        /// Adds the user to the stored collection, starting a new collection only when no store
        /// file exists. A null user is only logged. Whether a duplicate user replaces or repeats an
        /// entry is decided by AddUser.
        /// </summary>
        public void Commit(QLDSUser objUser)
        {
            QLDSUsersCollection objUserCollection = null;

            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering Commit()");

                if(objUser != null)
                {
                    // A null result covers both a missing file and a file that could not be read.
                    // The File.Exists check below tells them apart.
                    objUserCollection = Load();

                    if (objUserCollection == null)
                    {
                        // The early return still runs the finally block, so the exit trace is
                        // logged.
                        if (File.Exists(GetFileName()))
                            return;
                        objUserCollection = new QLDSUsersCollection();
                        objUserCollection.AddUser(objUser);
                        Save(objUserCollection);
                    }
                    else
                    {
                        objUserCollection.AddUser(objUser);
                        Save(objUserCollection);
                    }
                }
                else
                {
                    if(m_objLogger != null)
                        m_objLogger.Error("Parameters are either null or in bad format");
                }
                
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in Commit(): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting Commit()");
            }
        }

        /// <summary>
        /// Sets the out user to null first, and it stays null unless the name and domain are valid,
        /// the store loads, and the collection's GetUser finds a match.
        /// </summary>
        public void GetUser(string strUserName, string strDomain, out QLDSUser objUser_out)
        {
            objUser_out = null;

            try
            {
                if(m_objLogger != null)
                    m_objLogger.Trace("Entering GetUser()");

                QLDSUsersCollection objUserCollection = null;

                // IsValid returns 1 only when both strings are non-null and non-empty. Any other
                // input skips the lookup.
                if (IsValid(strUserName, strDomain) == 1)
                {                   
                    objUserCollection = Load();

                    if (objUserCollection != null)
                    {
                        objUserCollection.GetUser(strUserName, strDomain, out objUser_out);
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetUser(): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetUser()");
            }
        }       

        /// <summary>
        /// Returns the user's QLData list. When the loaded store has no matching user, it creates a
        /// user with the collection's default entries, saves it and returns that user's list. It
        /// returns false only for invalid input, for an existing file that cannot be read, or after
        /// an exception.
        /// </summary>
        public bool GetQLData(string strUserName, string strDomainName, out List<QLData> objlstQLData)
        {
            bool blnRetVal = false;
            objlstQLData = null;

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering GetQLData(string,string,out List<QLData>)");

                QLDSUsersCollection objUserCollection = null;

                if (IsValid(strUserName, strDomainName) == 1)
                {
                    objUserCollection = Load();

                    if (objUserCollection != null)
                    {
                        // The SID is looked up once before the loop. If the lookup fails it is "",
                        // so in SID mode no stored user can match and a new user entry is created
                        // and saved below.
                        string strSID = GetSID(strUserName,strDomainName);                        
                        bool blnCondition = false;

                        foreach(QLDSUser objUser in objUserCollection.lstobjUser)
                        {
                            blnCondition = false;
                            // Users are matched by case-insensitive name and domain, or by
                            // case-insensitive SID when IsSIDUsed is true. For example, a request
                            // for "Alice" in "CORP" matches a stored user "alice" in "corp".
                            if(!IsSIDUsed())
                            {
                                blnCondition = ((( objUser.Name.ToLower() == strUserName.ToLower() ) && ( objUser.Domain.ToLower() == strDomainName.ToLower() )));
                            }
                            else
                            {
                                // In SID mode both SIDs must be non-empty. A stored user with an
                                // empty SID never matches.
                                if(1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                                {
                                    blnCondition = ((objUser.SID.ToLower() == strSID.ToLower()));
                                }
                            }

                            if(blnCondition)
                            {
                                // After a match is found, the collection's own GetQLData does the
                                // retrieval, looking up by name and domain rather than by the
                                // matched user object or SID.
                                objUserCollection.GetQLData(strUserName, strDomainName, out objlstQLData);
                                // The first matching user wins, and any later users in the
                                // collection are not examined.
                                blnRetVal = true;
                                break;
                            }
                        }                        

                        //If there is no datastore stored for the user
                        //Create one and return the predefined ones.
                        if(!blnRetVal)
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("No datastore exists for this user");

                            QLDSUser objNewUser = null;                             
                            // The list is taken from the out user before it is added. If
                            // CreateUser leaves the user null, reading lstQLData throws, the
                            // method returns false, and the out list stays null.
                            objUserCollection.CreateUser(strUserName, strDomainName, out objNewUser);                            
                            objlstQLData = objNewUser.lstQLData;
                            objUserCollection.AddUser(objNewUser);
                            // Saving here means the next call finds this user in the loop instead
                            // of creating it again.
                            Save(objUserCollection);
                            blnRetVal = true;
                        }
                    }
                    else if (!File.Exists(GetFileName()))
                    {
                        // With no store file, a new collection holding only this user is
                        // saved. A file that exists but can't be read is left untouched.
                        QLDSUsersCollection objNewUserCollection = new QLDSUsersCollection();
                        // This object is replaced by CreateUser's out value, because an out
                        // parameter is always assigned by the callee.
                        QLDSUser objNewUser = new QLDSUser();

                        objNewUserCollection.CreateUser(strUserName, strDomainName, out objNewUser);
                        // Unlike the branch above, a null user from CreateUser is tolerated here,
                        // and the out list stays null.
                        if (objNewUser != null)
                            objlstQLData = objNewUser.lstQLData;
                        objNewUserCollection.AddUser(objNewUser);
                        Save(objNewUserCollection);
                        blnRetVal = true;
                    }

                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetQLData(string,string,out List<QLData>): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetQLData(string,string,out List<QLData>)");
            }

            return blnRetVal;
        }

        /// <summary>
        /// Same matching and creation rules as the other overload, but it retrieves entries for one
        /// finger type. On a match it also saves the collection, so any change the collection's
        /// finger-type lookup makes is written back.
        /// </summary>
        public bool GetQLData(string strUserName, string strDomainName, eFingerType intFingerId, out List<QLData> objlstQLData)
        {
            bool blnRetVal = false;
            objlstQLData = null;

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering GetQLData(string,string,eFingerType,out List<QLData>)");

                QLDSUsersCollection objUserCollection = null;
                if (IsValid(strUserName, strDomainName) == 1)
                {
                    
                    objUserCollection = Load();

                    if (objUserCollection != null)
                    {
                        string strSID = GetSID(strUserName, strDomainName);
                        bool blnCondition = false;

                        foreach (QLDSUser objUser in objUserCollection.lstobjUser)
                        {
                            blnCondition = false;
                            if (!IsSIDUsed())
                            {
                                blnCondition = (((objUser.Name.ToLower() == strUserName.ToLower()) && (objUser.Domain.ToLower() == strDomainName.ToLower())));
                            }
                            else
                            {
                                if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                                {
                                    blnCondition = ((objUser.SID.ToLower() == strSID.ToLower()));
                                }
                            }

                            if (blnCondition)
                            {
                                objUserCollection.GetQLData(strUserName, strDomainName, intFingerId, out objlstQLData);
                                // Runs a full encrypt-and-write even on a plain lookup.
                                Save(objUserCollection);
                                blnRetVal = true;
                                break;
                            }
                        }

                        //If there is no datastore stored for the user
                        //Create one and return the predefined ones.
                        if (!blnRetVal)
                        { 
                            if (m_objLogger != null)
                                m_objLogger.Trace("No datastore exists for this user");

                            QLDSUser objNewUser = null;
                            objUserCollection.CreateUser(strUserName, strDomainName, out objNewUser);                            
                            // A newly created user returns its whole default list, not filtered by
                            // intFingerId.
                            objlstQLData = objNewUser.lstQLData;
                            objUserCollection.AddUser(objNewUser);
                            Save(objUserCollection);
                            blnRetVal = true;
                        }
                    }
                    else if (!File.Exists(GetFileName()))
                    {
                        QLDSUsersCollection objNewUserCollection = new QLDSUsersCollection();
                        QLDSUser objNewUser = new QLDSUser();

                        objNewUserCollection.CreateUser(strUserName, strDomainName, out objNewUser);
                        if (objNewUser != null)
                            objlstQLData = objNewUser.lstQLData;
                        objNewUserCollection.AddUser(objNewUser);
                        Save(objNewUserCollection);
                        blnRetVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetQLData(string,string,eFingerType,out List<QLData>): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetQLData(string,string,eFingerType,out List<QLData>)");
            }

            return blnRetVal;
        }

        /// <summary>
        /// Hands the update to the collection and saves. True means the store loaded and Save was
        /// called, not that an entry matched strQLDataUri. Any result of the collection's
        /// UpdateQLData is not used.
        /// </summary>
        public bool UpdateQLData(string strUserName, string strDomainName, string strQLDataUri, eFingerType objSrcFingerType, eFingerType objDestFingerType)
        {
            bool blnRetVal = false;

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering UpdateQLData(string,string,string,eFingerType,eFingerType)");

                QLDSUsersCollection objUserCollection = null;

                if (IsValid(strUserName, strDomainName) == 1)
                {
                    objUserCollection = Load();

                    if (objUserCollection != null)
                    {
                        // The source and destination finger types are passed through unchanged,
                        // and their meaning is decided by the collection.
                        objUserCollection.UpdateQLData(strUserName, strDomainName, strQLDataUri, objSrcFingerType, objDestFingerType);
                        Save(objUserCollection);
                        blnRetVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in UpdateQLData(string,string,string,eFingerType,eFingerType): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting UpdateQLData(string,string,string,eFingerType,eFingerType)");
            }

            return blnRetVal;
        }

        /// <summary>
        /// Removes one given entry through the collection and saves. True means only that the store
        /// loaded; a missing entry or user is not reported.
        /// </summary>
        public bool RemoveQLData(string strUserName, string strDomainName, QLData objQLData)
        {
            bool blnRetVal = false;

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering RemoveQLData(string,string,QLData)");

                QLDSUsersCollection objUserCollection = null;

                if (IsValid(strUserName, strDomainName) == 1)
                {
                    objUserCollection = Load();

                    if (objUserCollection != null)
                    {
                        // Whether objQLData is matched by reference or by its values is decided by
                        // the collection's RemoveQLData.
                        objUserCollection.RemoveQLData(strUserName, strDomainName, objQLData);                       
                        Save(objUserCollection);
                        blnRetVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in RemoveQLData(string,string,QLData): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting RemoveQLData(string,string,QLData)");
            }

            return blnRetVal;
        }

        /// <summary>
        /// Removes entries for one finger type through the collection and saves. The result follows
        /// the same rule as the other RemoveQLData overloads.
        /// </summary>
        public bool RemoveQLData(string strUserName, string strDomainName, eFingerType intFingerId)
        {
            bool blnRetVal = false;

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering RemoveQLData(string,string,eFingerType)");

                QLDSUsersCollection objUserCollection = null;

                if (IsValid(strUserName, strDomainName) == 1)
                {
                    objUserCollection = Load();

                    if (objUserCollection != null)
                    {
                        objUserCollection.RemoveQLData(strUserName, strDomainName, intFingerId);
                        Save(objUserCollection);
                        blnRetVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in RemoveQLData(string,string,eFingerType): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting RemoveQLData(string,string,eFingerType)");
            }

            return blnRetVal;
        }

        /// <summary>
        /// Removes entries for several finger types. The out list is whatever the collection's
        /// RemoveQLData supplies, and it stays null when the input is invalid or the store cannot
        /// be loaded.
        /// </summary>
        public bool RemoveQLData(string strUserName, string strDomainName, List<eFingerType> objlstFingerId,out List<QLData> objlstQLData)
        {
            bool blnRetVal = false;
            objlstQLData = null;

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering RemoveQLData(string,string,List<eFingerType>,out List<QLData>)");

                QLDSUsersCollection objUserCollection = null;

                if (IsValid(strUserName, strDomainName) == 1)
                {
                    objUserCollection = Load();

                    if (objUserCollection != null)
                    {
                        objUserCollection.RemoveQLData(strUserName, strDomainName, objlstFingerId, out objlstQLData);
                        Save(objUserCollection);
                        blnRetVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in RemoveQLData(string,string,List<eFingerType>,out List<QLData>): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting RemoveQLData(string,string,List<eFingerType>,out List<QLData>)");
            }

            return blnRetVal;
        }

        /// <summary>
        /// Removes a user's entries by name and domain, then saves. As in the other overloads, true
        /// does not mean the user was found.
        /// </summary>
        public bool RemoveQLData(string strUserName, string strDomainName)
        {
            bool blnRetVal = false;            

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering RemoveQLData(string,string)");

                QLDSUsersCollection objUserCollection = null;                

                if (IsValid(strUserName, strDomainName) == 1)
                {
                    objUserCollection = Load();

                    if (objUserCollection != null)
                    {
                        objUserCollection.RemoveQLData(strUserName, strDomainName);
                        Save(objUserCollection);
                        blnRetVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in RemoveQLData(string,string): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting RemoveQLData(string,string)");
            }

            return blnRetVal;
        }

        /// <summary>
        /// Adds one entry for an existing store. Unlike GetQLData, nothing is created when Load
        /// returns null; the method just returns false. Whether an unknown user gets an entry is up
        /// to the collection.
        /// </summary>
        public bool AddQLData(string strUserName, string strDomainName, QLData objQLData)
        {
            bool blnRetVal = false;

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering AddQLData(string,string,QLData)");

                QLDSUsersCollection objUserCollection = null;

                if (IsValid(strUserName, strDomainName) == 1)
                {
                    objUserCollection = Load();

                    if (objUserCollection != null)
                    {
                        objUserCollection.AddQLData(strUserName, strDomainName, objQLData);
                        Save(objUserCollection);
                        blnRetVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in AddQLData(string,string,QLData): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting AddQLData(string,string,QLData)");
            }

            return blnRetVal;
        }

        /// <summary>
        /// Reports whether any user in the store has an entry with this URI. There is no name
        /// check, and the URI, even null or "", goes straight to the collection. An unreadable or
        /// missing store gives false.
        /// </summary>
        public bool IsQLDataExistInDataStore(string strQLDataUri)
        {
            bool blnRetVal = false;

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering IsQLDataExistInDataStore()");

                QLDSUsersCollection objUserCollection = null;

                objUserCollection = Load();

                if (objUserCollection != null)
                {
                    blnRetVal = objUserCollection.IsQLDataExistInCollection(strQLDataUri);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in IsQLDataExistInDataStore(): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting IsQLDataExistInDataStore() With bRet = " + blnRetVal.ToString());
            }

            return blnRetVal;
        }

        /// <summary>
        /// Converts the finger type of each entry in place and returns a new list holding the same
        /// entry objects. Null input gives null, and if a conversion throws, the entries added so
        /// far are returned.
        /// </summary>
        public List<QLData> ConvertQLDataFingerType(List<QLData> objlstQLDatas)
        {
            List<QLData> objRetList = null;

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering ConvertQLDataFingerType()");

                if (objlstQLDatas != null)
                {
                    // A separate list object is built, so in DataBaseUpgrade the result is not
                    // affected by what DeleteAllQLDatas does to the user's own list.
                    objRetList = new List<QLData>();
                   
                    foreach(QLData objQLData in objlstQLDatas)
                    {
                        objQLData.QLDataFingerType = FingerTemplate.ConvertFingerType(objQLData.QLDataFingerType);
                        objRetList.Add(objQLData);
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in ConvertQLDataFingerType(): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting ConvertQLDataFingerType()");
            }

            return objRetList;
        }     
        #endregion      

        #region Local Functions

        /// <summary>
        /// Returns 1 when both strings are non-null and non-empty, otherwise 0. Callers compare the
        /// result with 1. Whitespace-only strings count as valid.
        /// </summary>
        protected int IsValid(string strUserName, string strDomain)
        {
            int iRetVal = 0;

            if (strUserName != null && strDomain != null && strUserName != "" && strDomain != "")
            {
                iRetVal = 1;
            }

            return iRetVal;
        }

        /// <summary>
        /// Returns 1 for any non-null, non-empty string, including the "invalidsid" placeholder set
        /// during upgrade.
        /// </summary>
        protected int IsValidSID(string strSID)
        {
            int iRetVal = 0;

            if ( strSID != null && strSID != "" )
            {
                iRetVal = 1;
            }

            return iRetVal;
        }

        /// <summary>
        /// Builds a new collection with users moved to version 2.5. It returns true only if some
        /// user was upgraded and no user already at 2.5 was reached. For example, users at versions
        /// 2.1 then 2.5 give false, because the 2.5 user resets the flag and stops the loop. A user
        /// whose version matches none of the branches is left out of the upgrade collection. If the
        /// result is true, Load saves this collection.
        /// </summary>
        private bool DataBaseUpgrade(QLDSUsersCollection preUserCollection, out QLDSUsersCollection upgradeUserCollection)
        {
            bool bRet = false;
            upgradeUserCollection = null;
            try
            {
                if (preUserCollection != null)
                {
                    //Pre Database exists. Lets check for the version of the database
                    //and upgrade if this version is lesser than the current version.
                    CAccountProfileUtilities objAccountProfileUtil = new CAccountProfileUtilities();
                    string strSID = "";
                    ArrayList objUsers = null;

                    // The upgrade runs only when UpgradeGetAllUser returns 1. Otherwise the out
                    // collection stays null and the result is false.
                    if (preUserCollection.UpgradeGetAllUser(out objUsers) == 1)
                    {
                        upgradeUserCollection = new QLDSUsersCollection();

                        // These two variables are reused across users and steps. Each use assigns
                        // them before reading.
                        List<QLData> objlstNewQlData = null;
                        QLData objQLDataOut = null;

                        foreach (QLDSUser objUser in objUsers)
                        {
                            //Version 1
                            if (objUser.MajorVersion == 0 && objUser.MinorVersion == 0)
                            {
                                // Version 0.0 gets every step: SID lookup, finger-type conversion,
                                // shortcut conversion and the launch-path updates.
                                if (m_objLogger != null)
                                    m_objLogger.Trace("DataBase is version 1");

                                // The version is set first. If a later step throws, the catch
                                // reports no upgrade, so the partial upgrade collection is not
                                // saved.
                                objUser.MajorVersion = 2;
                                objUser.MinorVersion = 5;
                                //Set the SID up
                                {
                                    // A failed SID lookup stores "invalidsid". It passes
                                    // IsValidSID, so in SID matching it is compared like a real
                                    // SID.
                                    if (objAccountProfileUtil.GetAccountSID(objUser.Name, objUser.Domain, out strSID))
                                    {
                                        objUser.SID = strSID;
                                    }
                                    else
                                    {
                                        objUser.SID = "invalidsid";
                                    }
                                }

                                //Load the FingerType up
                                if (objUser.lstQLData != null && objUser.lstQLData.Count > 0)
                                {
                                    // Each conversion replaces the user's entries with the
                                    // converted list. The shortcut step therefore works on entries
                                    // whose finger types are already converted.
                                    objlstNewQlData = ConvertQLDataFingerType(objUser.lstQLData);
                                    objUser.DeleteAllQLDatas();
                                    objUser.AddQLData(objlstNewQlData);
                                }

                                //Load the QLIconLaunchPath up
                                if (objUser.lstQLData != null && objUser.lstQLData.Count > 0)
                                { 
                                    objlstNewQlData = ConvertQLDataFromPathToShortcutPath(objUser.lstQLData);
                                    objUser.DeleteAllQLDatas();
                                    objUser.AddQLData(objlstNewQlData);
                                }

                                //Update Gmail
                                if (objUser.lstQLData != null && objUser.lstQLData.Count > 0)
                                {
                                    // The entry is matched by its resource URI, removed, and
                                    // re-added with only QLIconLaunchPath changed. If the delete
                                    // fails, nothing is re-added.
                                    if (objUser.IsQLDataExist(@"/SyraRia.Icons;component/ico/Gmail.ico"))
                                    {
                                        if (objUser.DeleteQLData(@"/SyraRia.Icons;component/ico/Gmail.ico", out objQLDataOut))
                                        {
                                            objQLDataOut.QLIconLaunchPath = @"http:\\" + "www.google.com" + @"\accounts";
                                            objUser.AddQLData(objQLDataOut);
                                        }
                                    }

                                    //Update Live
                                    if (objUser.IsQLDataExist(@"/SyraRia.Icons;component/ico/Msn Hotmail Live.ico"))
                                    {
                                        if (objUser.DeleteQLData(@"/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", out objQLDataOut))
                                        {
                                            // The concatenation gives "http:\\login.live.com".
                                            objQLDataOut.QLIconLaunchPath = @"http:\\" + "login.live.com";
                                            objUser.AddQLData(objQLDataOut);
                                        }
                                    }
                                }

                                //Version 1 Upgrade successful
                                bRet = true;

                                //Add this user to the upgrade collection
                                upgradeUserCollection.UpgradeAddUser(objUser);

                            }
                            else if (objUser.MajorVersion == 2 && objUser.MinorVersion == 1)
                            {
                                // Version 2.1 gets the same steps as version 0.0 except the SID
                                // lookup.
                                if (m_objLogger != null)
                                    m_objLogger.Trace("DataBase is version 2.1");

                                objUser.MajorVersion = 2;
                                objUser.MinorVersion = 5;

                                //Load the FingerType up
                                if (objUser.lstQLData != null && objUser.lstQLData.Count > 0)
                                {
                                    objlstNewQlData = ConvertQLDataFingerType(objUser.lstQLData);
                                    objUser.DeleteAllQLDatas();
                                    objUser.AddQLData(objlstNewQlData);
                                }

                                //Load the QLIconLaunchPath up
                                if (objUser.lstQLData != null && objUser.lstQLData.Count > 0)
                                {
                                    objlstNewQlData = ConvertQLDataFromPathToShortcutPath(objUser.lstQLData);
                                    objUser.DeleteAllQLDatas();
                                    objUser.AddQLData(objlstNewQlData);
                                }

                                //Update Gmail
                                if (objUser.lstQLData != null && objUser.lstQLData.Count > 0)
                                {
                                    if (objUser.IsQLDataExist(@"/SyraRia.Icons;component/ico/Gmail.ico"))
                                    {
                                        if (objUser.DeleteQLData(@"/SyraRia.Icons;component/ico/Gmail.ico", out objQLDataOut))
                                        {
                                            objQLDataOut.QLIconLaunchPath = @"http:\\" + "www.google.com" + @"\accounts";
                                            objUser.AddQLData(objQLDataOut);
                                        }
                                    }

                                    //Update Live
                                    if (objUser.IsQLDataExist(@"/SyraRia.Icons;component/ico/Msn Hotmail Live.ico"))
                                    {
                                        if (objUser.DeleteQLData(@"/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", out objQLDataOut))
                                        {
                                            objQLDataOut.QLIconLaunchPath = @"http:\\" + "login.live.com";
                                            objUser.AddQLData(objQLDataOut);
                                        }
                                    }
                                }

                                bRet = true;
                                //Add this user to the upgrade collection
                                upgradeUserCollection.UpgradeAddUser(objUser);
                            }
                            else if (objUser.MajorVersion == 2 && objUser.MinorVersion == 2)
                            {
                                // Versions 2.2 and 2.3 get only the two launch-path updates.
                                if (m_objLogger != null)
                                    m_objLogger.Trace("DataBase is version 2.2");

                                objUser.MajorVersion = 2;
                                objUser.MinorVersion = 5;

                                //Update Gmail
                                if (objUser.lstQLData != null && objUser.lstQLData.Count > 0)
                                {
                                    if (objUser.IsQLDataExist(@"/SyraRia.Icons;component/ico/Gmail.ico"))
                                    {
                                        if (objUser.DeleteQLData(@"/SyraRia.Icons;component/ico/Gmail.ico", out objQLDataOut))
                                        {
                                            objQLDataOut.QLIconLaunchPath = @"http:\\" + "www.google.com" + @"\accounts";
                                            objUser.AddQLData(objQLDataOut);
                                        }
                                    }

                                    //Update Live
                                    if (objUser.IsQLDataExist(@"/SyraRia.Icons;component/ico/Msn Hotmail Live.ico"))
                                    {
                                        if (objUser.DeleteQLData(@"/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", out objQLDataOut))
                                        {
                                            objQLDataOut.QLIconLaunchPath = @"http:\\" + "login.live.com";
                                            objUser.AddQLData(objQLDataOut);
                                        }
                                    }
                                }

                                bRet = true;
                                //Add this user to the upgrade collection
                                upgradeUserCollection.UpgradeAddUser(objUser);
                            }
                            else if (objUser.MajorVersion == 2 && objUser.MinorVersion == 3)
                            {

                                if (m_objLogger != null)
                                    m_objLogger.Trace("DataBase is version 2.3");

                                objUser.MajorVersion = 2;
                                objUser.MinorVersion = 5;

                                //Update Gmail
                                if (objUser.lstQLData != null && objUser.lstQLData.Count > 0)
                                {
                                    if (objUser.IsQLDataExist(@"/SyraRia.Icons;component/ico/Gmail.ico"))
                                    {
                                        if (objUser.DeleteQLData(@"/SyraRia.Icons;component/ico/Gmail.ico", out objQLDataOut))
                                        {
                                            objQLDataOut.QLIconLaunchPath = @"http:\\" + "www.google.com" + @"\accounts";
                                            objUser.AddQLData(objQLDataOut);
                                        }
                                    }

                                    //Update Live
                                    if (objUser.IsQLDataExist(@"/SyraRia.Icons;component/ico/Msn Hotmail Live.ico"))
                                    {
                                        if (objUser.DeleteQLData(@"/SyraRia.Icons;component/ico/Msn Hotmail Live.ico", out objQLDataOut))
                                        {
                                            objQLDataOut.QLIconLaunchPath = @"http:\\" + "login.live.com";
                                            objUser.AddQLData(objQLDataOut);
                                        }
                                    }
                                }

                                bRet = true;
                                //Add this user to the upgrade collection
                                upgradeUserCollection.UpgradeAddUser(objUser);
                            }
                            else if (objUser.MajorVersion == 2 && objUser.MinorVersion == 4)
                            {
                                // Version 2.4 needs no data changes, only the version bump.
                                if (m_objLogger != null)
                                    m_objLogger.Trace("DataBase is version 2.4");

                                objUser.MajorVersion = 2;
                                objUser.MinorVersion = 5;

                                bRet = true;
                                //Add this user to the upgrade collection
                                upgradeUserCollection.UpgradeAddUser(objUser);
                            }
                            else if (objUser.MajorVersion == 2 && objUser.MinorVersion == 5)
                            {
                                // Reaching a 2.5 user cancels any upgrades made to earlier users
                                // in the loop. Load then keeps the decrypted collection instead of
                                // this one.
                                bRet = false;
                                break;
                            }
                        }

                        // Only a trace; no further user-independent step is performed here.
                        if (bRet)
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("Upgrade User Independent Setting too");
                        }

                    }             

                }
            }
            catch(Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in DataBaseUpgrade(): " + ex.Message);

                // upgradeUserCollection may already be non-null here, but Load uses it only when
                // the result is true.
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// For application entries whose launch path is an existing file, it finds or creates a
        /// shortcut and points both the URI and the launch path at it. All other entries pass
        /// through unchanged, so the output has as many entries as the input.
        /// </summary>
        private List<QLData> ConvertQLDataFromPathToShortcutPath(List<QLData> objlstQLDatas)
        {
            List<QLData> objRetList = null;

            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering ConvertQLDataFromPathToShortcutPath()");

                if (objlstQLDatas != null)
                {
                    bool bRet = false;
                    string strShortcutPath = "";
                    CQuickLaunchUtilities objQuickLaunchUtilities = new CQuickLaunchUtilities();
                    objRetList = new List<QLData>();

                    foreach (QLData objQLData in objlstQLDatas)
                    {
                        // File.Exists returns false, without throwing, for a null or malformed
                        // path, so such entries are kept as they are.
                        if (objQLData.QLDataBaseType == eQLIconDataBaseType.QLIcon_DataBase_Application && File.Exists(objQLData.QLIconLaunchPath))
                        {
                            // The shortcut path comes back through the ref argument. When it
                            // returns false, that same variable is passed to CreateFileShortcut as
                            // the target.
                            bRet = objQuickLaunchUtilities.GetFileShortcutName(objQLData.QLIconLaunchPath, ref strShortcutPath);

                            if (!bRet)
                            {
                                bRet = objQuickLaunchUtilities.CreateFileShortcut(objQLData.QLIconLaunchPath, strShortcutPath);
                            }

                            // If neither call succeeds, the entry keeps its original URI and
                            // launch path.
                            if (bRet)
                            {
                                objQLData.QLIconUri = strShortcutPath;
                                objQLData.QLIconLaunchPath = strShortcutPath;
                            }
                        }

                        objRetList.Add(objQLData);
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in ConvertQLDataFromPathToShortcutPath(): " + ex.Message);

                //Do Nothing. Just Capture it.
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting ConvertQLDataFromPathToShortcutPath()");
            }

            return objRetList;
        }

        /// <summary>
        /// Traces a user's fields at Trace level. CustomBuffer is logged only by its hash code, not
        /// its contents. Any exception, such as from a null list or buffer, is swallowed.
        /// </summary>
        private void LogQLDSUser(QLDSUser objUserClone)
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("MajorVersion: " + objUserClone.MajorVersion.ToString());
                    m_objLogger.Trace("MinorVersion: " + objUserClone.MinorVersion.ToString());
                    m_objLogger.Trace("SID: " + objUserClone.SID);
                    m_objLogger.Trace("Name: " + objUserClone.Name);
                    m_objLogger.Trace("Domain: " + objUserClone.Domain);
                    m_objLogger.Trace("QLDataCount: " + objUserClone.lstQLData.Count.ToString());
                    m_objLogger.Trace("CustomBuffer: " + objUserClone.CustomBuffer.GetHashCode().ToString());
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Decides whether GetQLData matches users by SID. This happens only when the SDK type
        /// reported by COAE is SDK_WBF. It is called once per stored user in those loops.
        /// </summary>
        private bool IsSIDUsed()
        {
            bool bRetVal = false;

            if (eSDKType.SDK_WBF == COAE.GetInstance().GetSDKType())
            {
                //This is the case while the system has booting up
                bRetVal = true;
            }
            else
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Looks up the account SID for the name and domain. It returns "" when the lookup fails or
        /// throws, and IsValidSID then rejects it.
        /// </summary>
        private string GetSID(string strUserName, string strDomainName)
        {
            string strSID = "";
			
            try
            {
                 CAccountProfileUtilities objAccountProfileUtil = new CAccountProfileUtilities();
                 string temp = "";
                 if (objAccountProfileUtil.GetAccountSID(strUserName, strDomainName, out temp))
                 {
                     strSID = temp;
                 }
                 else
                 {
                     strSID = "";
                 }
            }
            catch(Exception)
            {}
			
            return strSID;
        }

        #endregion
    }
}
