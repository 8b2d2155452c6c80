using System;
using System.Collections;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;
using NLog;
using System.Windows.Forms;

namespace SyraRia.EDS
{
    /// <summary>
    /// This is the innermost layer of the logic stack of the Enrolment Datastore.
    /// This class holds the session logic of EDS.
    /// </summary>
    class CEDSSessionManager
    {
        #region Events

        /// <summary>
        /// This is the event handler for communicating with the form that the datastore
        /// has been updated and it should reload the UserCollection
        /// </summary>
        public event EDSUpdatedEventDelegate EDSUpdatedEvent;
        #endregion

        #region Members

        /// <summary>
        /// This the the user object stored on when the user object was
        /// last commited. It is used to check if the object has any changes
        /// to record or not
        /// </summary>
        EDSUser m_objBaseUser = null;

        /// <summary>
        /// This is the User object for the user of the currently running session
        /// It is stored as a member because the nested classes need it
        /// </summary>
        EDSUser m_objSessionUser = null;

        /// <summary>
        /// This is the list of the users.
        /// </summary>
        ArrayList m_lstEDSUser = null;


        /// <summary>
        /// It is a single instance class, and it's member stores the instance
        /// </summary>
        static CEDSSessionManager m_objSessionMgrInstance;
		/// <summary>
		/// It records what the user has done to the Datastore
		/// </summary>
		private static Logger m_objLogger = null;
		/// <summary>
		/// It provides update functionality across applications
		/// </summary>
		DatastoreUpdatesHandler m_objEDSUpdateManager = null;

        #endregion
        #region Construction/Destruction
        /// <summary>
        /// Protected so that only GetInstance and the test subclass construct it. If the update
        /// handler or the logger fails to set up, the logger is left null and every log call below
        /// is guarded for that.
        /// </summary>
        protected CEDSSessionManager()
        {
            try
            {
                m_objEDSUpdateManager = new DatastoreUpdatesHandler();
                // Messages from other running copies reach this instance through this handler;
                // without it the session user would go stale after another process commits.
                m_objEDSUpdateManager.WindowMessageRecieved += new WindowMessageDelegate(m_messageHandler_WindowMessageRecieved);
                m_objLogger = LogManager.GetLogger("SyraRia.EDS.log");
            }
            catch (Exception)
            {
                m_objLogger = null;
            }
        }
       
		/// <summary>
		/// this fucntion updates the session user on when the datastore changes
		/// </summary>
        public void UpdateSessionUser()
        {
            // Errors are logged and swallowed, because this runs from the window message handler
            // and must not throw back into message dispatch.
            try
            {
                if (null != m_objLogger)
                    m_objLogger.Trace("Entering UpdateSessionUser()");

                //user obj null or not?
                if (null != m_objSessionUser)
                {
                    //get the information to look for the updated EDSUser
                    string strName = m_objSessionUser.Name;
                    string strDomain = m_objSessionUser.Domain;

                    if (null != m_objLogger)
                        m_objLogger.Trace("Updating session user");

                    //look for user
                    EDSUser objUser;
                    // The session user is replaced only when the store still holds a record for
                    // that name and domain. If the record is gone, the old session and base copies
                    // are kept unchanged.
                    if (CEDSPersistenceManager.GetInstance().GetUser(strName, strDomain, out objUser) == 1)
                    {
                        if (null != m_objLogger)
                            m_objLogger.Trace("Got user object instance going to update session copy of user");

                        m_objSessionUser = objUser;

                        if (null != m_objLogger)
                            m_objLogger.Trace("Going to update base copy");

                        // The base copy is refreshed together with the session copy, so a reload
                        // from disk does not count as a pending change for Commit.
                        m_objBaseUser = (EDSUser)m_objSessionUser.Clone();

                        if (null != m_objLogger)
                            m_objLogger.Trace("Base copy updated");
                    }
                }
            }
            catch (Exception ex)
            {
                if (null != m_objLogger)
                    m_objLogger.Error("Exception Occured in UpdateSessionUser(): " + ex.Message);
            }
            finally
            {
                if (null != m_objLogger)
                    m_objLogger.Trace("Exiting UpdateSessionUser()");
            }
        }

        /// <summary>
        /// This function allows for only one instance of the datastore to exist
        /// </summary>
        /// <returns></returns>
        public static CEDSSessionManager GetInstance()
        {
            //If there is no instance, create one
            if (null == m_objSessionMgrInstance)
            {
                // Creation is not locked, so two threads calling at once could each build an
                // instance and register their own update handler.
                m_objSessionMgrInstance = new CEDSSessionManager();
            }

            //return the instance
            return m_objSessionMgrInstance;
        }

        /// <summary>
        /// This function grabs the user for the current session
        /// </summary>
        /// <param name="strUserName">User name</param>
        /// <param name="strDomainName">Domain name</param>
        /// <param name="objUser_out">The found or newly created user</param>
        /// <returns>1 on success, 0 otherwise</returns>
        public int GetUser(string strUserName, string strDomainName, out EDSUser objUser_out)
        {
            int iReturn = 0;

            if (null != m_objLogger)
                m_objLogger.Trace("Get User Called");

            objUser_out = null;

            //If it's not in the EnrolmentDatastore, make that object
            CEDSPersistenceManager objPM = CEDSPersistenceManager.GetInstance();
            // A stored record always wins over a new one. Only when none exists and both names are
            // non-empty is a fresh user built, with a new Guid and WinLogOnStatus 1.
            if (objPM.GetUser(strUserName, strDomainName, out objUser_out) == 1)
            {
                m_objSessionUser = objUser_out;
                iReturn = 1;
                if (null != m_objLogger)
                    m_objLogger.Trace("User Exists on Disk");
            }
            else if (IsValid(strUserName, strDomainName) == 1)
            {
                m_objSessionUser = new EDSUser();
                // GetSID returns an empty string when the lookup fails, so a new user can be
                // created with no SID.
                m_objSessionUser.SID = GetSID(strUserName, strDomainName);
                m_objSessionUser.Name = strUserName;
                m_objSessionUser.Domain = strDomainName;
                m_objSessionUser.WinLogOnStatus = 1; //its 1 by default
                m_objSessionUser.UserGuid = Guid.NewGuid();
                objUser_out = m_objSessionUser;

                iReturn = 1;

                if (null != m_objLogger)
                    m_objLogger.Trace("New User Object Created");
            }
            else
            {
                //No Instance
                objUser_out = null;
            }

            // The base copy is taken right after loading, so Commit writes only when the session
            // user has changed since then.
            if (null != m_objSessionUser)
                m_objBaseUser = (EDSUser)m_objSessionUser.Clone();

            return iReturn;
        }



        /// <summary>
        /// This function grabs all the users for the current session
        /// </summary>
        public int GetAllUser(out ArrayList objUser_out)
        {
            int iReturn = 0;

            if (null != m_objLogger)
                m_objLogger.Trace("Get All User Called");

            objUser_out = null;

            CEDSPersistenceManager objPM = CEDSPersistenceManager.GetInstance();
            if (objPM.GetAllUser(out objUser_out) == 1)
            {
                m_lstEDSUser = objUser_out;
                iReturn = 1;
                if (null != m_objLogger)
                    m_objLogger.Trace("User Exists on Disk");
            }
            // The base copy is taken from the session user only when none exists yet, so loading
            // the list keeps any change not yet committed.
            if (null != m_objSessionUser && null == m_objBaseUser)
                m_objBaseUser = (EDSUser)m_objSessionUser.Clone();

            return iReturn;
        }

        /// <summary>
        /// This function grabs FUS flag for the input user
        /// It returns true if Fus flag is set to 1, otherwise returns false
        /// </summary>
        public bool GetFusUser(string strUserName, string strDomainName)
        {
            bool bReturn = false;
            
            if (null != m_objLogger)
                m_objLogger.Trace("Get FusUser Called");

            CEDSPersistenceManager objPM = CEDSPersistenceManager.GetInstance();
            if (objPM.GetFusUser(strUserName, strDomainName) == true)
            {
                bReturn = true;
                if (null != m_objLogger)
                    m_objLogger.Trace("User Exists on Disk");              
            }
            return bReturn;
        }
        

        /// <summary>
        /// THis function commites the instance of the user to the EDS
        /// </summary>
        public int Commit()
        {
            int iReturn = 0;

            // Nothing is written and no message is sent when the hash codes match, and 0 is
            // returned. This method needs GetUser to have run first, because both copies must be
            // non-null.
            if (1 == IsCommitRequired())
            {
                //commit the changes to disk
                if (null != m_objLogger)
                    m_objLogger.Trace("Committing changes to disk");

                iReturn = CEDSPersistenceManager.GetInstance().Commit(m_objSessionUser);

                if (0 != iReturn)
                {
                if (null != m_objLogger)
                    m_objLogger.Trace("Firing datastore update message for other instances");

                //fire off a global message to the datastore that it has updated
                m_objEDSUpdateManager.FireSystemWideMessage();

                if (null != m_objLogger)
                    m_objLogger.Trace("Updating base use copy during commit");

                // The base copy is refreshed only after the write and the message, so the next
                // Commit sees no change until the user is edited again.
                m_objBaseUser = (EDSUser)m_objSessionUser.Clone();
                }
            }

            return iReturn;
        }
		/// <summary>
		/// THis function commites the deletion of an instance of the user to the EDS
		/// </summary>
		public int CommitDelete()
		{
			int iReturn = 0; 

			// A delete is committed only if the session user differs from its base copy. Deleting
			// an unchanged user therefore does nothing and returns 0.
			if( 1 == IsCommitRequired() )
			{	
				//commit the changes to disk
				if(null != m_objLogger)
					m_objLogger.Trace("Committing changes to disk");

				iReturn = CEDSPersistenceManager.GetInstance().CommitDelete(m_objSessionUser);
				
				if(0 != iReturn)
				{
				if(null != m_objLogger)
					m_objLogger.Trace("Firing datastore update message for other instances");

				//fire off a global message to the datastore that it has updated
				m_objEDSUpdateManager.FireSystemWideMessage();

				if(null != m_objLogger)
					m_objLogger.Trace("Updating base use copy during commit");

				m_objBaseUser = (EDSUser)m_objSessionUser.Clone();  
				}
			}



			return iReturn;
		}
		/// <summary>
		/// this function commits deletion of a specific user
		/// </summary>
		/// <param name="uerement">the user to delete</param>
		/// <returns>success of the deletion</returns>
		public int CommitAllDelete( EDSUser uerement)
		{
			int iReturn = 0; 

			//commit the changes to disk
			if(null != m_objLogger)
				m_objLogger.Trace("Committing changes to disk");

			// The given user is deleted whatever the session state is. The update message goes out
			// below only when that user is the one running this process.
			iReturn = CEDSPersistenceManager.GetInstance().CommitDelete(uerement);
		
			if(null != m_objLogger)
				m_objLogger.Trace("Firing datastore update message for other instances");

			//Get current users SID
			string userSID = GetSID( System.Environment.UserName, System.Environment.UserDomainName );

			bool isBase = false;

			// Compare by user name and domain unless the SID is used
			if ( ! IsSIDUsed() ) 
			{
				isBase = ( uerement.Name.ToLower() == System.Environment.UserName.ToLower() &&
							uerement.Domain.ToLower() == System.Environment.UserDomainName.ToLower() );
			}
			else if( ( 1 == IsValidSID( uerement.SID ) ) &&
				( 1 == IsValidSID( userSID ) ) )
			{
				isBase = ( uerement.SID.ToLower() == userSID.ToLower() );
			}

			//if the current user was deleted then fire it off
			if( true == isBase )
			{
				// The deleted user becomes the session user, so the base copy set below matches it
				// and no later Commit treats it as changed.
				m_objSessionUser = uerement;
				//fire off a global message to the datastore that it has updated
				m_objEDSUpdateManager.FireSystemWideMessage();

				
				if(null != m_objLogger)
					m_objLogger.Trace("Updating base use copy during commit");
				
				if( m_objSessionUser == uerement )
					m_objBaseUser = (EDSUser)uerement.Clone();  
			}



			return iReturn;
		}
		/// <summary>
		/// this function sets the FUS flag
		/// </summary>
		/// <param name="strUserName">name of the user</param>
		/// <param name="strDomainName">domain of the user</param>
		/// <param name="value">value of the flag</param>
		/// <returns>success of the setting</returns>
        public bool SetFusFlag(string strUserName, string strDomainName, bool value)
        {
            //Initalize
            bool iReturn = false;   
                                    

            //Set the FUS Flag
            iReturn = CEDSPersistenceManager.GetInstance().SetFusFlag(strUserName, strDomainName, value); 

            //after commiting
            if(iReturn == true)
            {


                if (null != m_objLogger)
                    m_objLogger.Trace("Firing datastore update message for other instances");

                //fire off a global message to the datastore that it has updated
                m_objEDSUpdateManager.FireSystemWideMessage();

            }

            return iReturn;
        }
		/// <summary>
		/// Returns the touch control flag for the user
		/// </summary>
		/// <returns></returns>
		public bool GetTouchCtrlFlag(string strUserName, string strDomainName, out int m_TouchCtrlIndex,out bool bEmptyDS)
		{
		    // Both out values come straight from the persistence layer, and this method adds no
		    // handling of its own.
		    bool result = CEDSPersistenceManager.GetInstance().GetTouchCtrlFlag(strUserName, strDomainName, out m_TouchCtrlIndex, out bEmptyDS);
			
			return result;
		}

		/// <summary>
		/// Like the flag setters, this sends the update message only when the store reports
		/// success.
		/// </summary>
		public bool SetTheme(string strUserName, string strDomainName, string strPath)
        {
            //Initalize
            bool iReturn = false;   
                                    

            //Set the theme
            iReturn = CEDSPersistenceManager.GetInstance().SetTheme(strUserName, strDomainName, strPath); 

            //after commiting
            if(iReturn == true)
            {                

                if (null != m_objLogger)
                    m_objLogger.Trace("Firing datastore update message for other instances");

                //fire off a global message to the datastore that it has updated
                m_objEDSUpdateManager.FireSystemWideMessage();

            }

            return iReturn;
        }

        public bool SaveTouchCtrlFlag(string strUserName, string strDomainName, int m_TouchCtrlIndex, bool b_FusFlag, bool b_QLFlag)
        {
            //Initalize
            bool iReturn = false;   


            //Save the touch control flags
            iReturn = CEDSPersistenceManager.GetInstance().SaveTouchCtrlFlag(strUserName, strDomainName, m_TouchCtrlIndex, b_FusFlag, b_QLFlag);
            //after commiting
            if(iReturn == true)
            {                

                if (null != m_objLogger)
                    m_objLogger.Trace("Firing datastore update message for other instances");

                //fire off a global message to the datastore that it has updated
                m_objEDSUpdateManager.FireSystemWideMessage();

            }

            return iReturn;
        }

		public bool SetQLFlag(string strUserName, string strDomainName, bool value)
		{
			//Initalize
			bool iReturn = false;   
										

			//Set the QL Flag
			iReturn = CEDSPersistenceManager.GetInstance().SetQLFlag(strUserName, strDomainName, value); 

			//after commiting
			if(iReturn == true)
			{
				if (null != m_objLogger)
					m_objLogger.Trace("Firing datastore update message for other instances");

				//fire off a global message to the datastore that it has updated
				m_objEDSUpdateManager.FireSystemWideMessage();

			}

			return iReturn;
		}

		public bool SetLEDEnabled( string strUserName, string strDomainName, bool value )
		{
			//Initalize
			bool iReturn = false;  


			//Set the LED Flag
			iReturn = CEDSPersistenceManager.GetInstance().SetLEDEnabled( strUserName, strDomainName, value ); 

			//after commiting
			if(iReturn == true)
			{
				if (null != m_objLogger)
					m_objLogger.Trace("Firing datastore update message for other instances");

				//fire off a global message to the datastore that it has updated
				m_objEDSUpdateManager.FireSystemWideMessage();

			}

			return iReturn;
		}

		/// <summary>
		/// This function checks to see if there are no changes to the Enrolment Datastore
		/// </summary>
		/// <returns>1 is commit is required 0 if not</returns>
		protected int IsCommitRequired()
		{
			int iReturn = 0;

			// Change is detected only through GetHashCode, so it relies on EDSUser hashing its
			// field values. Two different states with the same hash are seen as unchanged.
			if (m_objBaseUser.GetHashCode() != m_objSessionUser.GetHashCode())
				iReturn = 1;

			return iReturn;
		}

        /// <summary>
        /// this function checks to see if the session maybe a valid one
        /// </summary>
        /// <param name="strUserName">user name</param>
        /// <param name="strDomainName">domain name</param>
        /// <returns>validity of the session</returns>
        protected int IsValid(string strUserName, string strDomainName)
        {
            int iReturn = 0;

            // Both parts must be non-null and non-empty. For example, GetUser with an empty name
            // and domain "testdomain" creates nothing and returns 0.
            if (strUserName != null && strUserName != "" && strDomainName != null && strDomainName != "")
                iReturn = 1;

            return iReturn;
        }

        /// <summary>
        /// this functions checks to see if the session user must be updated first , a call to this function
        /// indicates the EDS being updated.
        /// </summary>
        /// <param name="enumEDSUpdateMsg">enum for system wide update messages</param>
        /// <param name="lData">msg payload</param>
        void m_messageHandler_WindowMessageRecieved(enumEDSUpdateMessages enumEDSUpdateMsg, IntPtr lData)
        {
            switch (enumEDSUpdateMsg)
            {
                case enumEDSUpdateMessages.MSG_SYSTEM_MESSAGE:
                    //refresh user here
                    try
                    {
                        if (null != m_objLogger)
                            m_objLogger.Trace("Entering Global EDSUpdate handler()");

                        //update session user before reporting any changes
                        UpdateSessionUser();

                        if (null != EDSUpdatedEvent)
                            EDSUpdatedEvent();
                    }
                    catch (Exception ex)
                    {

                        if (null != m_objLogger)
                            m_objLogger.Error("Exception Occured in Global EDSUpdate handler(): " + ex.Message);
                    }
                    finally
                    {
                        if (null != m_objLogger)
                            m_objLogger.Trace("Exiting Global EDSUpdate handler()");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Validates the input SID
        /// </summary>
        /// <param name="strSID">Input SID</param>
        /// <returns>1 Suucessful, 0 failed</returns>
        private int IsValidSID(string strSID)
        {
            int iReturn = 0;

            if (strSID != null && strSID != "")
                iReturn = 1;

            return iReturn;
        }

        /// <summary>
        /// Checks whether the SID is used
        /// </summary>
        /// <returns>true/false</returns>
        private bool IsSIDUsed()
        {
            bool bReturn = false;
            // Only the Windows SDK type identifies users by SID, and every other type compares by
            // name and domain.
            if (eSDKType.SDK_WBF == COAE.GetInstance().GetSDKType())
            {
                bReturn = true;
            }
            else
            {
                bReturn = false;
            }

            return bReturn;
        }

        /// <summary>
        /// Gets the SID for the input user
        /// </summary>
        /// <param name="strUserName">User name</param>
        /// <param name="strDomainName">Domain name</param>
        /// <returns>SID</returns>
        private string GetSID(string strUserName, string strDomainName)
        {
            string strSID_out = "";

            try
            {
                CAccountProfileUtilities objUtil = new CAccountProfileUtilities();
                string strSID = "";
                // Any failure or exception gives an empty string, so callers must check for it,
                // for example with IsValidSID.
                if (true == objUtil.GetAccountSID(strUserName, strDomainName, out strSID))
                {
                    strSID_out = strSID;
                }
                else
                {
                    strSID_out = "";
                }
            }
            catch (Exception)
            {
            }

            return strSID_out;
        }
        #endregion
    }
    /// <summary>
    /// Class to access the CEDSSessionManager for test cases
    /// </summary>
    class TestableSessionMgr : CEDSSessionManager
    {
        /// <summary>
        /// Public constructor that lets tests bypass the singleton and build fresh instances.
        /// </summary>
        public TestableSessionMgr()
        {
        }
    }
}
