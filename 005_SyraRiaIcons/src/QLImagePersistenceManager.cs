/*
 * Keeps a list of QLImage entries in one encrypted file in the application data directory and
 * exposes add, remove, lookup, list, merge and update operations on it through a single lazily
 * created instance. Every public operation starts with Load, which decrypts the whole file into a
 * QLImageCollection, creates and saves an empty store when no file exists, and yields null when an
 * existing file cannot be read. Operations that change data then edit that collection in memory
 * and call Save, which encrypts the whole collection back over the same file. Nothing is cached
 * between calls, so each call reads the file again, and Load and Save must request the same
 * CERT_QLIMAGE key to read back what was written. Exceptions are caught and logged inside every
 * method, so callers see only a false result, a null instance or an empty value.
 */
namespace SyraRia.Icons
{
    using System;
    using System.Collections.Generic;
    using SyraRia.TBAUtilities;
    using NLog;

    class QLImagePersistenceManager
    {
        /// <summary>
        /// Holds the single instance that GetInstance creates on first use and hands out after
        /// that.
        /// </summary>
        private static QLImagePersistenceManager m_objQLImagePersistenceManager;
        /// <summary>
        /// Static logger shared by every method; it stays null if NLog could not supply it, so
        /// every log call is wrapped in a null check.
        /// </summary>
        private static Logger m_objLogger;

        /// <summary>
        /// Constructor
        /// </summary>
        private QLImagePersistenceManager()
        {
            // A failure to get the logger is swallowed here, so creating the manager does not fail
            // because logging is unavailable.
            try
            {
                m_objLogger = LogManager.GetLogger("SyraRia.Icons.Log");
            }
            catch (Exception)
            {
                m_objLogger = null;
            }
        }

        /// <summary>
        /// To get instance of QLImagePersistenceManager
        /// </summary>
        /// <returns>QLImagePersistenceManager instance</returns>
        public static QLImagePersistenceManager GetInstance()
        {
            try
            {
                // Creates the instance only on the first call; later calls return the same object,
                // and the private constructor means no other instance can be made.
                if (m_objQLImagePersistenceManager == null)
                {
                    m_objQLImagePersistenceManager = new QLImagePersistenceManager();

                }
            }
            catch (Exception)
            {
            }
            // Returns null only if construction threw, which the empty catch hides from the
            // caller.
            return m_objQLImagePersistenceManager;
        }

        /// <summary>
        /// To Get FileName of QLImage
        /// </summary>
        /// <returns>FileName string</returns>
        protected string GetFileName()
        {
            // Starts empty so that a failure in the try block returns "", and Load and Save treat
            // an empty name as "no store file".
            string strFileName = "";
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering GetFileName()");
                }
                string strQLFilePath = "";
                // GetDataDirPath fills the directory through the ref argument; the empty initial
                // value is what remains if it sets nothing.
                CDBUtilities.GetInstance().GetDataDirPath(ref strQLFilePath);
                // Appends the file name directly with no separator, so the directory string is
                // used exactly as returned; for example "D:\Data\" gives
                // "D:\Data\SyraRia.Image.qlds".
                strFileName = strQLFilePath + @"SyraRia.Image.qlds";
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in GetFileName(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting GetFileName()");
                }
            }
            return strFileName;
        }

        /// <summary>
        /// To load the QLImages
        /// </summary>
        /// <returns>QLImageCollection</returns>
        private QLImageCollection Load()
        {
            // Stays null unless the decrypted object is cast successfully; that null value is what
            // the finally block checks.
            QLImageCollection objQLImageCollection = null;

            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering Load()");
                }
                // Gets the path again on each call instead of caching it, so a change to the data
                // directory takes effect on the next Load.
                string strCacheFile = GetFileName();
                if (strCacheFile != null && strCacheFile != "")
                {
                    CAesEncrypt objAes = new CAesEncrypt();
                    string str_cert = "";
                    string strPwd = "";
                    // Fetches the certificate and password for the QLIMAGE type; Save fetches the
                    // same pair, and both must match for the file to decrypt.
                    objAes.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_QLIMAGE, ref str_cert, ref strPwd);
                    Object obj = null;
                    // On success, obj receives the deserialized object; its type is checked only
                    // by the cast below.
                    if (objAes.DecryptObjectFromFile(str_cert, strPwd, strCacheFile, out obj))
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("QLDS Decrypt Success");
                        }

                    }
                    else
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("QLDS Decrypt Failed");
                        }
                    }
                    // Runs whether or not decryption succeeded; on failure obj stays null and the
                    // cast gives null, which the finally block replaces with an empty store only
                    // when no store file exists. A decrypted object of another type throws here
                    // and ends in the same place.
                    objQLImageCollection = (QLImageCollection)obj;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in Load(): " + ex.Message);
                }
            }
            finally
            {
                // Load returns null only when a store file exists but could not be read; that file
                // is left untouched. When the file name is empty or no store file exists, a new
                // empty collection is built and written back.
                if (objQLImageCollection == null && !System.IO.File.Exists(GetFileName()))
                {
                    objQLImageCollection = new QLImageCollection();
                    Save(objQLImageCollection);
                }
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting Load()");
                }
            }
            return objQLImageCollection;
        }

        /// <summary>
        /// To save the QLImages
        /// </summary>
        /// <param name="objUserCollection"></param>
        public void Save(QLImageCollection objUserCollection)
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering Save()");
                }
                // A null collection is ignored and nothing is written, so the existing file stays
                // as it is.
                if (objUserCollection != null)
                {
                    string strCacheFile = GetFileName();
                    // An empty path means GetFileName failed; nothing is written in that case, so
                    // Load's empty-store branch has no file to create.
                    if (strCacheFile != null && strCacheFile != "")
                    {
                        CAesEncrypt objAes = new CAesEncrypt();
                        string str_cert = "";
                        string strPwd = "";
                        objAes.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_QLIMAGE, ref str_cert, ref strPwd);
                        // Writes the whole collection over the file each time; the result is only
                        // logged, so callers of Save never learn whether the write succeeded.
                        if (objAes.EncryptObjectToFile(objUserCollection, str_cert, strPwd, strCacheFile))
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("QLDS Encrypt Success");
                            }
                        }
                        else
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("QLDS Encrypt Failed");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in Save(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting Save()");
                }
            }
        }

        /// <summary>
        /// To Add QLImage
        /// </summary>
        /// <param name="objQLImage"></param>
        /// <returns>True/False</returns>
        public bool AddQLImage(QLImage objQLImage)
        {
            bool bRes = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering AddQLImage()");
                }
                QLImageCollection objUserCollection = null;
                // A null result means the store file exists but could not be read; the image is
                // then not added and the method returns false.
                objUserCollection = Load();
                if (objUserCollection != null)
                {
                    objUserCollection.AddQLImage(objQLImage);
                    // The whole collection, including the new entry, is written back; whether
                    // duplicates are allowed depends on QLImageCollection.AddQLImage.
                    Save(objUserCollection);
                    // True means the store was loaded and Save was called; because Save reports no
                    // outcome, this does not confirm the file was written.
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in AddQLImage(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting AddQLImage()");
                }
            }
            return bRes;
        }

        /// <summary>
        /// To Remove the QLImage
        /// </summary>
        /// <param name="strQLImageUri"></param>
        /// <param name="objQLImage"></param>
        /// <returns>True/False</returns>
        public bool RemoveQLImage(string strQLImageUri, out QLImage objQLImage)
        {
            bool bRes = false;
            // Set before anything else so the caller gets a non-null instance even when Load fails
            // or an exception is thrown.
            objQLImage = new QLImage();
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering RemoveQLImage()");
                }
                QLImageCollection objUserCollection = null;
                objUserCollection = Load();
                if (objUserCollection != null)
                {
                    // Because this is an out argument, the collection's RemoveQLImage must assign
                    // it, so the value set above is replaced whenever this line runs.
                    objUserCollection.RemoveQLImage(strQLImageUri, out objQLImage);
                    // Saves even if nothing matched the URI, rewriting the file with the same
                    // contents.
                    Save(objUserCollection);
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in RemoveQLImage(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting RemoveQLImage()");
                }
            }
            return bRes;
        }

        /// <summary>
        /// TO Check QLImage Exists
        /// </summary>
        /// <param name="strQLImageUri"></param>
        /// <returns>True/False</returns>
        public bool IsQLImageExist(string strQLImageUri)
        {
            bool bRes = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering IsQLImageExist()");
                }
                QLImageCollection objUserCollection = null;
                // Read-only lookup: no Save follows, so the file is written here only when Load
                // creates an empty store.
                objUserCollection = Load();
                if (objUserCollection != null)
                {
                    // False can mean either that the URI is absent or that the store could not be
                    // read; callers cannot tell which.
                    bRes = objUserCollection.IsQLImageExist(strQLImageUri);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in IsQLImageExist(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting IsQLImageExist()");
                }
            }
            return bRes;
        }

        /// <summary>
        /// To get the QLImages List
        /// </summary>
        /// <param name="lstQLImage"></param>
        /// <returns>True/False</returns>
        public bool GetQLImageList(out List<QLImage> lstQLImage)
        {
            bool bRes = false;
            // Always a fresh list, so the caller gets an empty list rather than null when loading
            // fails.
            lstQLImage = new List<QLImage>();
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering GetQLImageList()");
                }
                QLImageCollection objUserCollection = null;
                objUserCollection = Load();
                if (objUserCollection != null)
                {
                    // Copies the stored entries into the caller's list; adding or removing items
                    // in that list does not change the stored collection.
                    foreach (QLImage objQLImage in objUserCollection.lstQLImage)
                    {
                        lstQLImage.Add(objQLImage);
                    }
                    bRes = true;
                }
                else if (!System.IO.File.Exists(GetFileName()))
                {
                    // Like the matching branch in GetQLImage, this runs only when Load returned
                    // null without a file on disk, a case Load's own recreation already handles.
                    objUserCollection = new QLImageCollection();
                    Save(objUserCollection);
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in GetQLImageList(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting GetQLImageList()");
                }
            }
            return bRes;
        }
        /// <summary>
        /// To Set the QLImage list
        /// </summary>
        /// <param name="lstQLImage"></param>
        /// <returns>True/False</returns>
        public bool SetQLImageList(List<QLImage> lstQLImage)
        {
            bool bRes = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering SetQLImageList()");
                }
                // Reset for each incoming item inside the outer loop; only the default value is
                // used here.
                bool bIsAlreadyExist = false;
                QLImageCollection objUserCollection = null;
                objUserCollection = Load();
                // Starts from an empty collection when no file exists; if the file exists but
                // cannot be read, the collection stays null and the first access to its list
                // throws into the catch, so false is returned and nothing is saved.
                if (objUserCollection == null && !System.IO.File.Exists(GetFileName()))
                {
                    objUserCollection = new QLImageCollection();
                }
                // Merges rather than replaces: existing entries are kept and only URIs not already
                // present are appended.
                foreach (QLImage objNewQLImage in lstQLImage)
                {
                    bIsAlreadyExist = false;
                    // Entries added earlier in this same loop are already in the collection, so a
                    // URI repeated in the input list is added only once.
                    foreach (QLImage objExistingQLImage in objUserCollection.lstQLImage)
                    {
                        // Compares URIs without regard to case, so "Icons/A.png" and "icons/a.png"
                        // count as the same entry; a null URI on either side throws and ends in
                        // the catch.
                        if (objExistingQLImage.QLImageUri.ToLower().Equals(objNewQLImage.QLImageUri.ToLower()))
                        {
                            bIsAlreadyExist = true;
                        }
                    }

                    if (!bIsAlreadyExist)
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("Add QLImage: " + objNewQLImage.QLImageUri);
                        }
                        objUserCollection.lstQLImage.Add(objNewQLImage);
                    }

                }
                // A single Save writes all the merged additions at the end, so an exception
                // partway through the loop leaves the file as it was.
                Save(objUserCollection);
                bRes = true;
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in SetQLImageList(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting SetQLImageList()");
                }
            }
            return bRes;
        }

        /// <summary>
        /// To get the QLImage
        /// </summary>
        /// <param name="strQLImageUri"></param>
        /// <param name="objQLImage"></param>
        /// <returns>True/False</returns>
        public bool GetQLImage(string strQLImageUri, out QLImage objQLImage)
        {
            bool bRes = false;
            // Pre-filled so the out value is non-null if Load fails; the collection's GetQLImage
            // replaces it when it runs.
            objQLImage = new QLImage();
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering GetQLImage()");
                }
                QLImageCollection objUserCollection = null;
                objUserCollection = Load();
                if (objUserCollection != null)
                {
                    // Whether an unknown URI gives an empty or null instance depends on
                    // QLImageCollection.GetQLImage; bRes is true either way once the store has
                    // loaded.
                    objUserCollection.GetQLImage(strQLImageUri, out objQLImage);
                    // Writes the unchanged collection back to the file, so even this lookup
                    // rewrites the store.
                    Save(objUserCollection);
                    bRes = true;
                }
                else if (!System.IO.File.Exists(GetFileName()))
                {
                    // This branch cannot be reached because Load returns null only when a store
                    // file exists; it only mirrors the empty-store recreation that Load already
                    // performs.
                    QLImageCollection objNewUserCollection = new QLImageCollection();
                    Save(objNewUserCollection);
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in GetQLImage(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting GetQLImage()");
                }
            }
            return bRes;
        }

        /// <summary>
        /// Update QLImage
        /// </summary>
        /// <param name="strQLImageUri"></param>
        /// <param name="objQLImage"></param>
        /// <returns>True/False</returns>
        public bool UpdateQLImage(string strQLImageUri, QLImage objQLImage)
        {
            bool bRes = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering UpdateQLImage()");
                }

                QLImageCollection objUserCollection = null;
                objUserCollection = Load();
                if (objUserCollection != null)
                {
                    // Matching of strQLImageUri and what happens when it is not found are left to
                    // QLImageCollection; the result is saved and true is returned whenever the
                    // store loads.
                    objUserCollection.UpdateQLImage(strQLImageUri, objQLImage);
                    Save(objUserCollection);
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in UpdateQLImage(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting UpdateQLImage()");
                }
            }
            return bRes;
        }
    }
}
