/*
 * Public entry point for user data. Each method forwards to the session manager or the persistence
 * manager and turns the outcome into a status code, 1 for success and -1 (0 in ImportUserGuid)
 * when an exception was caught and logged. Single-user reads and the session commit go through
 * CFPLDSSessionManager so the cached session user is reused. Whole-collection reads and writes go
 * straight to CFPLPersistenceManager. After a write that bypasses the session manager,
 * UpdateSessionUser is called so the cached user matches the file.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace SyraRia.FPLDS
{
    public class CFPLDataStore : IFPLDataStore
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards.
        /// </summary>
        static CFPLDataStore m_objFPLDataStoreInstance;

        static NLog.Logger m_objLogger = null;

        private CFPLDataStore()
        {            
            try
            {
                m_objLogger = LogManager.GetLogger("SyraRia.FPLDS.Log");
            }
            catch (System.Exception)
            {
                m_objLogger = null;
            }
        }

        /// <summary>
        /// If construction throws, the error is swallowed and null is returned, and the next call
        /// tries to construct again.
        /// </summary>
        public static CFPLDataStore GetInstance()
        {
            try
            {
                if (m_objFPLDataStoreInstance == null)
                {
                    m_objFPLDataStoreInstance = new CFPLDataStore();
                }
            }
            catch (System.Exception)
            {
            }
            return m_objFPLDataStoreInstance;
        }

        /// <summary>
        /// The ref parameter is cleared first, so on failure the caller gets null together with -1.
        /// On success it receives the session manager's cached instance. An empty name makes the
        /// session manager throw ArgumentException, which becomes -1 here.
        /// </summary>
        public int GetUser(string strUserName, ref FPLUser objFPLUser_out)
        {
            int iResult = -1;
            objFPLUser_out = null;
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering GetUser method");

                CFPLDSSessionManager.GetInstance().GetUser(strUserName, out objFPLUser_out);
                iResult = 1;
                if (m_objLogger != null) m_objLogger.Trace("Success");
                
            }
            catch (System.Exception ex)
            {
                iResult = -1;
                if (m_objLogger != null) m_objLogger.Error(ex.Message);
            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting GetUser method");
            }
            return iResult;
        }

        /// <summary>
        /// Decrypts the whole store on every call. A missing or unreadable file gives a null
        /// collection with result 1, because Load reports failure as null rather than as an
        /// exception.
        /// </summary>
        public int GetAllUsersInfo(out FPLUsersCollection objUsersCollection_out)
        {
            int iResult = -1;
            objUsersCollection_out = null;
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering GetAllUsersInfo method");

                CFPLPersistenceManager.GetInstance().GetAllUsersInfo(out objUsersCollection_out);
                iResult = 1;
                if (m_objLogger != null) m_objLogger.Trace("Success");
                
            }
            catch (System.Exception ex)
            {
                iResult = -1;
                if (m_objLogger != null) m_objLogger.Error(ex.Message);
            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting GetAllUsersInfo method");
            }
            return iResult;
        }

        /// <summary>
        /// Saves the cached session user; returns -1 when none has been loaded, because the
        /// persistence Commit throws ArgumentException on null.
        /// </summary>
        public int Commit()
        {
            int iResult = -1;
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering Commit method");

                CFPLDSSessionManager.GetInstance().Commit();
                iResult = 1;
                if (m_objLogger != null) m_objLogger.Trace("Success");
            }
            catch (System.Exception ex)
            {
                iResult = -1;
                if (m_objLogger != null) m_objLogger.Error(ex.Message);
            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting Commit method");
            }
            return iResult;

        }

        /// <summary>
        /// Replaces the stored collection with the given one, then refreshes the session user from
        /// it so that edits to, or removal of, that user reach the cache. Save logs its own
        /// failures instead of throwing, so 1 means no exception reached this method, not that the
        /// file was written.
        /// </summary>
        public int CommitAllUsersCollection(FPLUsersCollection lstobjFPLUsersCollection)
        {
            int iResult = -1;
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering CommitAllUsersCollection method");

                CFPLPersistenceManager.GetInstance().Save(lstobjFPLUsersCollection);
                // Must follow Save, since UpdateSessionUser reads back the file Save has just
                // written.
                CFPLDSSessionManager.GetInstance().UpdateSessionUser();
                iResult = 1;
                if (m_objLogger != null) m_objLogger.Trace("Success");
            }
            catch (System.Exception ex)
            {
                iResult = -1;
                if (m_objLogger != null) m_objLogger.Error(ex.Message);
            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting CommitAllUsersCollection method");
            }
            return iResult;
        }

        /// <summary>
        /// Refreshes the cached session user from the store; an exception during the reload becomes
        /// -1.
        /// </summary>
        public int UpdateUser()
        {
            int iResult = -1;
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering UpdateUser method");

                CFPLDSSessionManager.GetInstance().UpdateSessionUser();
                iResult = 1;
                if (m_objLogger != null) m_objLogger.Trace("Success");
            }
            catch (System.Exception ex)
            {
                iResult = -1;
                if (m_objLogger != null) m_objLogger.Error(ex.Message);
            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting UpdateUser method");
            }
            return iResult;
        }

        public int ImportProfile()
        {
            int iResult = -1;
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering ImportProfile method");
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null) m_objLogger.Error(ex.Message);
            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting ImportProfile method");
            }
            return iResult;
        }

        public int ExportProfile()
        {
            int iResult = -1;
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering ExportProfile method");
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null) m_objLogger.Error(ex.Message);
            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting ExportProfile method");
            }
            return iResult;
        }

        /// <summary>
        /// Merges guids into the named user's list and stores the user. Returns 1 on success and 0,
        /// not -1, on any caught failure, including a null guid list. Example: stored [A] with
        /// import [A, B, B] gives [A, B]: A is already present, the first B is appended, and the
        /// second B then finds the first one.
        /// </summary>
        public int ImportUserGuid(string name, List<string> guidList)
        {
            int iResult = 0;
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering ImportUserGuid method");
                if (m_objLogger != null)
                {
                    foreach (string strGuid in guidList)
                    {
                        m_objLogger.Trace("to be imported guids: " + strGuid);
                    }
                }
                FPLUser objUser = null;
                // GetUser loads or creates the user and makes it the session user, so the list
                // edited below belongs to the cached object itself.
                CFPLDSSessionManager.GetInstance().GetUser(name, out objUser);
                if (m_objLogger != null)
                {
                    foreach (string strGuid in objUser.strListUserGuid)
                    {
                        m_objLogger.Trace("existed guids: " + strGuid);
                    }
                }
                bool bExist = false;
                foreach (string strGuid in guidList)
                {
                    if (m_objLogger != null) m_objLogger.Trace("Find one guid in to be imported guids");

                    bExist = false;
                    // Matching is an exact, case-sensitive string compare; scanning on after a hit
                    // does not change the result.
                    foreach (string strUserGuid in objUser.strListUserGuid)
                    {
                        if (strUserGuid == strGuid)
                        {
                            bExist = true;
                        }
                    }
                    if (m_objLogger != null) m_objLogger.Trace("bExist = " + bExist.ToString());

                    if (!bExist)
                    {
                        objUser.strListUserGuid.Add(strGuid);
                    }
                }
                // Commit replaces the stored entry for this user, and UpdateSessionUser then
                // reloads the cache from the file.
                CFPLPersistenceManager.GetInstance().Commit(objUser);
                CFPLDSSessionManager.GetInstance().UpdateSessionUser();
                if (m_objLogger != null)
                {
                    // Only when logging is on, the store is read again to log the saved guids;
                    // this reassigns objUser, which nothing later uses.
                    CFPLPersistenceManager.GetInstance().GetUser(name, out objUser);
                    foreach (string strGuid in objUser.strListUserGuid)
                    {
                        m_objLogger.Trace("guids after import: " + strGuid);
                    }
                }
                iResult = 1;
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null) m_objLogger.Error(ex.Message);
            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting ImportUserGuid method");
            }
            return iResult;
        }
    }
}
