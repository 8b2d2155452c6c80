/*
 * Keeps one process-wide cached user for the session and decides whether to serve it from memory,
 * reload it from the encrypted store, or create and save a new one. GetUser first asks
 * IsSessionUser whether the cache already holds the requested user, then asks
 * CFPLPersistenceManager, and as a last resort builds a fresh user and commits it.
 * UpdateSessionUser re-reads the cached user's record after the store has been written through
 * other paths. Both methods then leave a clone of the resulting user in the base-user field.
 * Identity is a case-insensitive name match, or an account SID match when the OAE SDK type is
 * SDK_WBF, with the SID looked up from the "account@domain" form of the name.
 */
using System;
using SyraRia.TBAUtilities;
using NLog;

namespace SyraRia.FPLDS
{
    class CFPLDSSessionManager
    {
        /// <summary>
        /// The same object instance that GetUser hands to callers, so a caller that edits the
        /// returned user is editing this cache too.
        /// </summary>
        FPLUser m_objFPLSessionUser;
        /// <summary>
        /// Clone of the session user, refreshed at the end of GetUser and UpdateSessionUser and
        /// kept apart from the object callers receive.
        /// </summary>
        private FPLUser m_objBaseFPLUser;        

        /// <summary>
        /// Created on the first GetInstance call and reused afterwards, so the cached user lasts
        /// for the life of the process.
        /// </summary>
        static CFPLDSSessionManager m_objCFPLDSSessionManager;

        static NLog.Logger m_objLogger = null;

        private CFPLDSSessionManager()
        {
            try
            {
                // The logger field is static and set by construction; if NLog throws it stays
                // null, which is why every log call below checks for null first.
                m_objLogger = LogManager.GetLogger("SyraRia.FPLDS.Log");
            }
            catch (System.Exception)
            {
                m_objLogger = null;
            }
        }

        public static CFPLDSSessionManager GetInstance()
        {
            if (m_objCFPLDSSessionManager == null)
            {
                m_objCFPLDSSessionManager = new CFPLDSSessionManager();
            }
            return m_objCFPLDSSessionManager;
        }

        /// <summary>
        /// Resolves a user in three steps: the cache, then the stored file, then a new record that
        /// is committed at once. Example: the first call for "user@domain" with no stored record
        /// gets null from the store, creates a user whose SID comes from the account lookup, caches
        /// it and writes it; a second call with the same name matches the cache and does not read
        /// the file.
        /// </summary>
        public void GetUser( string strUserName, out FPLUser objUser_out)
        {
            objUser_out = null;           
            FPLUsersCollection objUserCollection = null;
            if (m_objLogger != null) m_objLogger.Trace("Entering GetUser method");


            // Null or empty names are logged and rejected with ArgumentException before any
            // lookup.
            if ((strUserName != "") &&(strUserName != null))
            {
                // A cache hit returns the cached object itself without touching the store.
                if (IsSessionUser(strUserName))
                {
                    objUser_out = m_objFPLSessionUser;
                }
                else
                {
                    CFPLPersistenceManager.GetInstance().GetUser(strUserName, out objUser_out);
                    if (objUser_out != null)
                    {
                        // A stored match replaces whichever user was cached before.
                        m_objFPLSessionUser = objUser_out;
                    }
                    else
                    {
                        CFPLPersistenceManager.GetInstance().GetAllUsersInfo(out objUserCollection);
                        objUserCollection = new FPLUsersCollection();
                        // The new user exists only in memory until the Commit call below writes
                        // the session user to the store.
                        objUserCollection.CreateUser(strUserName, out  objUser_out);
                        if (objUser_out != null)
                        {
                            m_objFPLSessionUser = objUser_out;
                        }
                        Commit();
                    }
                }
            }
            else
            {
                if (m_objLogger != null) m_objLogger.Error("UserName cannot be null or empty string");
                throw new System.ArgumentException("UserName cannot be null or empty string");
            }
            if (m_objLogger != null) m_objLogger.Trace("Exiting GetUser method");

            // Runs after all three paths, so the base copy matches the user just returned.
            m_objBaseFPLUser = (FPLUser)(m_objFPLSessionUser.Clone());
        }

        /// <summary>
        /// Reloads the cached user's record by name so the cache reflects what the store now holds.
        /// If the record is no longer stored, a fresh user with the same name replaces the cache
        /// but is not saved. Exceptions propagate to the caller; the finally block only logs the
        /// exit.
        /// </summary>
        public void UpdateSessionUser()
        {
            FPLUser objFPLUserTemp = null;
            FPLUsersCollection objUserCollection = null;
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering UpdateSessionUser method");

                // With no session user yet there is nothing to refresh, and the base copy is left
                // as it was.
                if (m_objFPLSessionUser != null)
                {
                    CFPLPersistenceManager.GetInstance().GetUser(m_objFPLSessionUser.strUserName, out objFPLUserTemp);
                    if (objFPLUserTemp != null)
                    {
                        m_objFPLSessionUser = objFPLUserTemp;
                        if (m_objLogger != null) m_objLogger.Trace("User " + m_objFPLSessionUser.strUserName);
                    }
                    else
                    {
                        if (m_objLogger != null) m_objLogger.Trace("User " + m_objFPLSessionUser.strUserName + " is null");
                        CFPLPersistenceManager.GetInstance().GetAllUsersInfo(out objUserCollection);
                        // If the store cannot be loaded, the old cached user is kept.
                        if (objUserCollection != null)
                        {
                            objUserCollection.CreateUser(m_objFPLSessionUser.strUserName, out objFPLUserTemp);
                            if (objFPLUserTemp != null)
                            {
                                m_objFPLSessionUser = objFPLUserTemp;
                            }
                        }
                    }
                }
            }
            finally
            {
                 if (m_objLogger != null) m_objLogger.Trace("Exiting UpdateSessionUser method");

            }
            if (m_objFPLSessionUser != null)
            {
                m_objBaseFPLUser = (FPLUser)(m_objFPLSessionUser.Clone());
            }
        }

        /// <summary>
        /// Writes the cached user into the store through CFPLPersistenceManager.Commit, which
        /// replaces any stored entry matching the same user and throws ArgumentException when no
        /// session user has been loaded.
        /// </summary>
        public void Commit()
        {
            if (m_objLogger != null) m_objLogger.Trace("Entering Commit method");

            CFPLPersistenceManager.GetInstance().Commit(m_objFPLSessionUser);
            if (m_objLogger != null) m_objLogger.Trace("After firing");

            if (m_objLogger != null) m_objLogger.Trace("Exiting Commit method");
         
        }

        /// <summary>
        /// Returns false without checking the argument when no user is cached; the null-or-empty
        /// exception only applies once a session user exists.
        /// </summary>
        public bool IsSessionUser(string strUserName)
        {
            bool bIsSessionUser = false;
            if (m_objLogger != null) m_objLogger.Trace("Entering IsSessionUser method");

            if (m_objFPLSessionUser != null)
            {
                if ((strUserName != "") && (strUserName != null))
                {
                    // The SID is looked up even when names are compared, so each call goes through
                    // the account lookup.
                    string strGetSID = GetSID(strUserName);
                    bool bisEqual = false;
                    // In SID mode both SIDs must be non-empty, otherwise the users never match
                    // even when the names are equal; SIDs "ABC" and "abc" match because both sides
                    // are lowercased.
                    if (!IsSIDUsed())
                    {
                        bisEqual = (m_objFPLSessionUser.strUserName.ToLower() == strUserName.ToLower());
                    }
                    else if (IsValidSID(m_objFPLSessionUser.SID) == 1 && IsValidSID(strGetSID) == 1)
                    {
                        bisEqual = (m_objFPLSessionUser.SID.ToLower() == strGetSID.ToLower());
                    }
                    if (bisEqual)
                    {
                        bIsSessionUser = true;
                    }
                }
                else
                {
                    throw new System.ArgumentException("UserName cannot be null or empty string");
                }
            }
            if (m_objLogger != null) m_objLogger.Trace("Exiting IsSessionUser method");

            return bIsSessionUser;
        }
    
        /// <summary>
        /// Returns 1 for a non-empty string and 0 for null or empty; callers compare the result
        /// with 1.
        /// </summary>
        private int IsValidSID(string strSID)
        {
            int iResult = 0;
            if (strSID != null && strSID != "")
            {
                iResult = 1;
            }
            return iResult;
        }

        /// <summary>
        /// SID matching is on only when the OAE SDK type is SDK_WBF; the type is queried again on
        /// each call.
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
        /// Splits "account@domain" at '@'; "user@domain" looks up account "user" in domain
        /// "domain", and text after a second '@' is ignored. A name without '@' throws at index 1,
        /// which is caught, and a failed lookup also yields "", so callers always get a string.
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
