using System;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;
using NLog;

namespace SyraRia.EDS
{
	/// <summary>
	// This class is used as EDS singleton for accessing all the persistency operations
	/// </summary>
	internal class CEDSPersistenceManager
	{		
		/// <summary>
		/// Stays null when NLog setup fails.
		/// </summary>
		private Logger m_objLogger = null;
		/// <summary>
		/// singleton instance of the EDS
		/// </summary>
		private static CEDSPersistenceManager m_objPersistenceMgr = null;
				
		/// <summary>
		/// Protected so that outside code goes through GetInstance. The constructor is reachable
		/// only from subclasses.
		/// </summary>
		protected CEDSPersistenceManager()
		{
			// If the logger cannot be created, the class keeps working with logging off. Every use
			// checks for null, except a few traces in the status getters.
			try
			{
				//gets the instance of the logger
				m_objLogger = LogManager.GetLogger("SyraRia.EDS.log");
			}
			catch
			{
				m_objLogger = null;
			}			
		}
        /// <summary>
        /// Here we use Singleton code pattern to cretae the persistence manager instance
        /// </summary>
        /// <returns>CEDSPersistenceMananger</returns>
        public static CEDSPersistenceManager GetInstance()
        {
            if (m_objPersistenceMgr == null)//is real instance exists
            {
                m_objPersistenceMgr = new CEDSPersistenceManager();//create the real instance
            }
            return m_objPersistenceMgr;//return the real instance
        }
		//////////////////////
        /// <summary>
        /// This method is used to get a particular user. Since PRC is stateless and we actually cant create a instance per thread per request
        /// for 5 minutes (thats how long the request is live), we simply get the whole collection in memory everytime there is a request for getting
        /// a user. When we get the user, we always refresh the database just incase we get updated the FSM Timestamp in our object model that needs to
        /// be written back to the disk otherwise we would not be insync
        /// </summary>
        /// <param name="strUserName">Non qualifed qualifed user name</param>
        /// <param name="strDomainName">if userName is qualifed name then qualifed domain name e.g. windc1 otherwise primary domain</param>
        /// <param name="objUser_out">returns user object if found other wise null</param>
        /// <returns>sucess/failure</returns>
		public int GetUser(string strUserName, string strDomainName, out EDSUser objUser_out)
		{	
			if (m_objLogger != null)
			{
                m_objLogger.Trace("--> Entering GetUser");
			}
			int iResult = Constants.FAILURE;
			
			// objUser_out is cleared first, so a failed load returns null and not a stale
			// reference.
			objUser_out = null;
            
			//deserialze the usercollection from disk
			EDSUserCollection objUserCollection = Load();		
			//make sure User collection is not null
			if (objUserCollection != null)
			{
				if (m_objLogger != null)
				{
					m_objLogger.Trace("User Collection Loaded From Disk");
				}
			//get the user for the said user name and domain name pair
				bool b_needSave = false;
				// The lookup can change the stored record, for example an updated timestamp.
				// b_needSave reports that, and the collection is then written back so disk and
				// memory stay in step.
				if (objUserCollection.GetUser(strUserName,strDomainName, out objUser_out, out b_needSave) == Constants.SUCCESS)
				{
					if (m_objLogger != null)
					{
						m_objLogger.Trace(strDomainName+"//"+strUserName+"User Found in Collection");
					}
					iResult = Constants.SUCCESS;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting GetUser");
                    }
					// The save happens only when the user was found and the lookup asked for it. A
					// failed lookup never writes the file, even if b_needSave was set.
					if (b_needSave)
					{
						if (m_objLogger != null)
						{
							m_objLogger.Trace("need save in GetUser()");
						}
						Save(objUserCollection);
					}
				}
			}
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + iResult);
            }
			return iResult;
		}
		//////////////////////

        /// <summary>
        /// This method is used to get all user. Since PRC is stateless and we actually cant create a instance per thread per request
        /// for 5 minutes (thats how long the request is live), we simply get the whole collection in memory everytime there is a request for getting
        /// all user. When we get the user, we always refresh the database just incase we get updated the FSM Timestamp in our object model that needs to
        /// be written back to the disk otherwise we would not be insync
        /// </summary>
        /// <param name="objUser_out">returns enrolled users object if found other wise null</param>
        /// <returns></returns>
        public int GetAllUser(out ArrayList objUser_out)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetAllUser");
            }
            int iResult = Constants.FAILURE;
            // On failure objUser_out stays null, whether because the load failed or because
            // GetAllEDSUser found no users.
            objUser_out = null;

            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("All User Collection Loaded From Disk");
                }
                //get all the users of the collection
                bool b_needSave = false;
                // Same write-back rule as GetUser: save only when the collection reports that the
                // read changed something.
                if (objUserCollection.GetAllEDSUser(out objUser_out, out b_needSave) == Constants.SUCCESS)
                {
                    iResult = Constants.SUCCESS;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting GetAllUser");
                    }
                    if (b_needSave)
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("need save in getalluser()");
                        }
                        Save(objUserCollection);
                    }
                }
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + iResult);
            }
            return iResult;
        }
        /// <summary>
        /// This method is used to get a particular enrolled user. Since PRC is stateless and we actually cant create a instance per thread per request
        /// for 5 minutes (thats how long the request is live), we simply get the whole collection in memory everytime there is a request for getting
        /// all user. When we get the user, we always refresh the database just incase we get updated the FSM Timestamp in our object model that needs to
        /// be written back to the disk otherwise we would not be insync
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <returns></returns>
        public bool GetFusUser(string strUserName, string strDomainName)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetFusUser");
            }
            bool bRes = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk");
                }
                bool needSave = false;
                //get the FUS user for the said user name and domain name pair
                if (objUserCollection.GetFusUser(strUserName, strDomainName, out needSave))
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("finde another enrolled user");
                    }
                    bRes = true;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting GetFusUser");
                    }
                    if (needSave)
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("need save in GetFusUser()");
                        }
                        Save(objUserCollection);
                    }
                }
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRes);
            }
            return bRes;
        }
		/// <summary>
		/// interface method for get Fast User Switch flag
		/// </summary>
		/// <param name="strUserName"></param>
		/// <param name="strDomainName"></param>
		/// <param name="bEnable"></param>
		/// <returns></returns>
		public bool GetFusFlag(string strUserName, string strDomainName, out bool bEnable)
		{	
			if (m_objLogger != null)
			{
				m_objLogger.Trace("--> Entering GetFusFlag()");
			}
			bEnable = false;
			bool bRet = false;
			//deserialze the usercollection from disk
			EDSUserCollection objUserCollection = Load();
			//make sure User collection is not null
			if (objUserCollection != null)
			{
				if (m_objLogger != null)
				{
					m_objLogger.Trace("User Collection Loaded From Disk in GetFusFlag()");
				}
				//get the flag for this user from the user collection
				if(objUserCollection.GetFusFlag(strUserName, strDomainName, out bEnable))
				{
					if (m_objLogger != null)
					{
						m_objLogger.Trace("<--Exiting GetFusFlag()");
					}
				}
				// bRet means "collection loaded", not "user found". Callers must use bEnable alone
				// to tell the state.
				bRet = true;
			}
			if (m_objLogger != null)
			{
				m_objLogger.Trace("returning Result = "+bRet);
			}
			return bRet;
		}
		//////////////////////
		/// <summary>
		/// method for set Fast User Switch flag
		/// </summary>
		/// <param name="strUserName"></param>
		/// <param name="strDomainName"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool SetFusFlag(string strUserName, string strDomainName, bool value)
		{	
			if (m_objLogger != null)
			{
				m_objLogger.Trace("--> Entering SetFusFlag()");
			}
			bool bRet = false;
			//deserialze the usercollection from disk
			EDSUserCollection objUserCollection = Load();
			//make sure User collection is not null
			if (objUserCollection != null)
			{
				if (m_objLogger != null)
				{
					m_objLogger.Trace("User Collection Loaded From Disk in SetFusFlag()");
				}
				//update the flag for this user in the user collection
				if(objUserCollection.SetFusFlag(strUserName, strDomainName, value))
				{
					bRet = true;
					if (m_objLogger != null)
					{
						m_objLogger.Trace("<--Exiting SetFusFlag()");
					}
					//save back to disk
					Save(objUserCollection);				
				}
			}
			if (m_objLogger != null)
			{
				m_objLogger.Trace("returning Result = "+bRet);
			}
			return bRet;
		}

        /// <summary>
        /// method for getting fast user switch or quicklaunch or launchfrom ttl icon on door touch status 
        /// </summary>
        /// <param name="username"></param>
        /// <param name="domainname"></param>
        /// <param name="m_TouchCtrlIndex"></param>
        /// <returns></returns>
        public bool GetTouchCtrlFlag(string username, string domainname, out int m_TouchCtrlIndex, out bool bEmptyUserDS)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetTouchCtrlFlag()");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            bEmptyUserDS = false;
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetTouchCtrlFlag()");
                }
                //get the flag for this user from the user collection
                if (!objUserCollection.GetTouchCtrlFlag(username, domainname, out m_TouchCtrlIndex))
                {

                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting GetTouchCtrlFlag()");
                    }
                    bEmptyUserDS = true;
                    Save(objUserCollection);
                }
                // Here too, true only means the collection loaded. bEmptyUserDS tells the caller
                // whether the user had data.
                bRet = true;
            }
            else
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("database is null");
                }
                bEmptyUserDS = true;
                // With no collection, the touch control index defaults to 0 here.
                // GetTouchControlsIndex defaults to 1, so the two methods do not share a default.
                m_TouchCtrlIndex = 0;
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// method for setting fast user switch or quicklaunch or launchfrom ttl icon on door touch status 
        /// </summary>
        /// <param name="username"></param>
        /// <param name="domainname"></param>
        /// <param name="m_TouchCtrlIndex"></param>
        /// <param name="b_FusFlag"></param>
        /// <param name="b_QLFlag"></param>
        /// <returns></returns>
        public bool SaveTouchCtrlFlag(string username, string domainname, int m_TouchCtrlIndex, bool b_FusFlag, bool b_QLFlag)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SaveTouchCtrlFlag()");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SaveTouchCtrlFlag()");
                }
                //update the flag for this user in the user collection
                if (objUserCollection.SaveTouchCtrlFlag(username, domainname, m_TouchCtrlIndex, b_FusFlag, b_QLFlag))
                {
                    bRet = true;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting SaveTouchCtrlFlag()");
                    }
                    //save back to disk
                    Save(objUserCollection);
                }
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRet);
            }
            return bRet;
        }
		//////////////////////
        /// <summary>
        /// method for get Quick Launch flag
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        public bool GetQLFlag(string strUserName, string strDomainName, out bool bEnable)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetQLFlag()");
            }
            bEnable = false;
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetQLFlag()");
                }
                //get the flag for this user from the user collection
                if (objUserCollection.GetQLFlag(strUserName, strDomainName, out bEnable))
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting GetQLFlag()");
                    }
                }
                bRet = true;
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRet);
            }
            return bRet;
        }
        /// <summary>
        /// method for set Quick Lanuch  flag
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetQLFlag(string strUserName, string strDomainName, bool value)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SetQLFlag()");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetQLFlag()");
                }
                //update the flag for this user in the user collection
                if (objUserCollection.SetQLFlag(strUserName, strDomainName, value))
                {
                    bRet = true;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting SetQLFlag()");
                    }
                    //save back to disk
                    Save(objUserCollection);
                }
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRet);
            }
            return bRet;
        }
		//////////////////////
        /// <summary>
        /// method for get auto logon user on current machine
        /// </summary>
        /// <returns></returns>
        public bool GetAutoLogonUser(out string strUserName, out string strDomainName, out string strPassword)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetAutoLogonUser");
            }
            // The out strings start empty rather than null, so callers can use them even on
            // failure.
            strUserName = "";
            strDomainName = "";
            strPassword = "";
            bool bRes = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetAutoLogonUser()");
                }
                //get the auto logon user from the collection
                if (objUserCollection.GetAutoLogonUser(out strUserName,out strDomainName,out strPassword))
                {
                    bRes = true;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting GetAutoLogonUser()");
                    }
                }
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRes);
            }
            return bRes;
        }
        /// <summary>
        /// Clear the User's AutoLogon flag if it is enabled.
        /// The Custom Action code needs to use this method for clearing the
        /// AutoLogon flag since at that point the EDS does not know about that
        /// FA installation, and therefore it does not have any private key to
        /// decrypt the password
        /// </summary>
        /// <returns></returns>
        public bool ClearAutoLogonUser()
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering ClearAutoLogonUser");
            }
            bool bRes = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in ClearAutoLogonUser()");
                }
                //clear the auto logon user in the collection
                if (objUserCollection.ClearAutoLogonUser())
                {
                    bRes = true;
                    Save(objUserCollection);
                    if (m_objLogger != null)
                    {
                        // The trace text names GetAutoLogonUser even though this is
                        // ClearAutoLogonUser.
                        m_objLogger.Trace("<--Exiting GetAutoLogonUser()");
                    }
                }
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRes);
            }
            return bRes;
        }
        /// <summary>
        /// This method is used to get whether to prefill username in credential window or not
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="isEnable"></param>
        /// <returns></returns>
        public bool GetEnableIEToolBarStatus(string strUserName, string strDomainName, out bool isEnable)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetEnableIEToolBarStatus()");
            }
            isEnable = false;
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetEnableIEToolBarStatus()");
                }
                //get the flag for this user from the user collection
                if (objUserCollection.GetEnableIEToolBarStatus(strUserName, strDomainName, out isEnable))
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting GetEnableIEToolBarStatus()");
                    }
                }
                bRet = true;
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRet);
            }
            return bRet;
        }
        /// <summary>
        /// This method is used to set whether to prefill username in credential window or not
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetEnableIEToolBarStatus(string strUserName, string strDomainName, bool value)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SetEnableIEToolBarStatus()");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetEnableIEToolBarStatus()");
                }
                //update the flag for this user in the user collection
                if (objUserCollection.SetEnableIEToolBarStatus(strUserName, strDomainName, value))
                {
                    bRet = true;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting SetEnableIEToolBarStatus()");
                    }
                    //save back to disk
                    Save(objUserCollection);
                }
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRet);
            }
            return bRet;
        }
        ////////////////////// 
        /// <summary>
        /// This method loads the whole user collection from disk.
        /// </summary>
        /// <param name="objUserCollection_out"></param>
        /// <returns></returns>
        public int GetAllUsersInfo(out EDSUserCollection objUserCollection_out)
		{	
			if (m_objLogger != null)
			{
				m_objLogger.Trace("--> Entering GetAllUsersInfo");
			}
			
			int iResult = Constants.FAILURE;

            // This placeholder is always overwritten by Load's result, which may be null. Callers
            // must check the return code before using the out value.
            objUserCollection_out = new EDSUserCollection();
			
			try
			{
				//deserialze the usercollection from disk
				objUserCollection_out = Load();
				//make sure User collection is not null
				if (objUserCollection_out != null)
				{
					if (m_objLogger != null)
					{
						m_objLogger.Trace("User Collection Found On Disk");
					}					
					//check the users of the collection
					bool b_needSave = false;
					// CheckUserIsExist may repair the stored users. b_needSave says the fix must
					// be written back, and it is acted on only when the check returns true.
					if (objUserCollection_out.CheckUserIsExist(out b_needSave))
					{
						if (b_needSave)
						{
							if (m_objLogger != null)
							{
								m_objLogger.Trace("need save in GetAllUsersInfo()");
							}
							Save(objUserCollection_out);
						}
					}

                    // Success means only that the collection loaded. The existence check above
                    // does not affect it, so an empty collection still returns SUCCESS.
                    iResult = Constants.SUCCESS;	

					if (m_objLogger != null)
					{
						m_objLogger.Trace("<-- Exiting GetAllUsersInfo");
					}
				}
			}
			catch(Exception e)
			{
				if (m_objLogger != null)
				{
					m_objLogger.Trace(e.ToString());
				}			
			}

			if (m_objLogger != null)
			{
				m_objLogger.Trace("returning Result = " + iResult);
			}
			return iResult;
		}
        /// <summary>
        /// This method sets the auto logon user in the given collection and saves it.
        /// </summary>
        /// <param name="objUserCollection_out"></param>
        /// <param name="strName"></param>
        /// <param name="strDomain"></param>
        /// <param name="strPassword"></param>
        /// <returns></returns>
		public bool SetAutoLogonUsers(ref EDSUserCollection objUserCollection_out, string strName, string strDomain, string strPassword)
		{	
			if (m_objLogger != null)
			{
				m_objLogger.Trace("--> Entering SetAutoLogonUsers");
			}

			bool bRet = false;
			
			try
			{
				//make sure User collection is not null
				if (objUserCollection_out != null)
				{
					if (m_objLogger != null)
					{
						m_objLogger.Trace("User Collection Found On Disk");
					}	
				
					// The collection is saved whether or not SetAutoLogonUser succeeded, so other
					// edits the caller made to it are still written.
					bRet = objUserCollection_out.SetAutoLogonUser(strName, strDomain, strPassword);
					Save(objUserCollection_out);
					if (m_objLogger != null)
					{
						// The password is kept out of this trace. Only the name and domain are
						// logged.
						m_objLogger.Trace("<-- Exiting SetAutoLogonUsers() return "+bRet+", strName is "+strName+", strDomain is "+strDomain);
					}
				}
			}
			catch(Exception e)
			{
				if (m_objLogger != null)
				{
					m_objLogger.Trace(e.ToString());
				}		
			}

			if (m_objLogger != null)
			{
				m_objLogger.Trace("returning Result = " + bRet);
			}
			return bRet;
		}

        /// <summary>
        /// This method is used to set the tile image path
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public bool SetTileImagePath(string strUserName, string strDomainName, string strPath)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SetTileImagePath");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetTileImagePath()");
                }
                //update the flag for this user in the user collection
                bRet = objUserCollection.SetTileImagePath(strUserName, strDomainName, strPath);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetTileImagePath, returning " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// This method is used to get thr tile image path
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <returns></returns>
        public String GetTileImagePath(string strUserName, string strDomainName)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetTileImagePath");
            }
            String strResult = null;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetTileImagePath()");
                }
                //get the path for this user from the user collection
                strResult = objUserCollection.GetTileImagePath(strUserName, strDomainName);

                if (strResult == null)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("TileImagePath = null");
                    }
                }
                else
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("TileImagePath = " + strResult);
                    }
                }


            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("<--Exiting GetTileImagePath()");
            }
            return strResult;
        }

        /// <summary>
        /// This method is used to set the touch controls image index
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool SetTouchControlsIndex(string strUserName, string strDomainName, int index)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SetTouchControlsIndex");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetTouchControlsIndex()");
                }
                //update the flag for this user in the user collection
                bRet = objUserCollection.SetTouchControlsIndex(strUserName, strDomainName, index);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetTouchControlsIndex, returning "+bRet);
            }            
            return bRet;
        }

        /// <summary>
        /// This method is used to get the touch control index
        /// Note: index is image position in FPImageStrip bitmap ( 1 based index)
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <returns></returns>
        public Int32 GetTouchControlsIndex(string strUserName, string strDomainName)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetTouchControlsIndex");
            }
            //defualt value
            int m_iRet = 1;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetTouchControlsIndex()");
                }
                //get the index for this user from the user collection
                m_iRet = objUserCollection.GetTouchControlsIndex(strUserName, strDomainName);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("<--Exiting GetTouchControlsIndex()");
            }            
            return m_iRet;
        }

        /// <summary>
        /// This method is to get the startup tip flag
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <returns></returns>
        public bool GetStartupFlag(string strUserName, string strDomainName, out int value, out int isEmpty)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Enter GetStartupFlag");
            }
            //default value
            value = 1;
            // Both out values default to 1, so a load failure reads as "value 1, empty store" and
            // returns false.
            isEmpty = 1;
            bool b_Status = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetTouchToLaunchStatus()");
                }
                b_Status = objUserCollection.GetStartupFlag(strUserName, strDomainName, out value,out isEmpty);
                // This trace has no null check on the logger, unlike the rest of this method.
                m_objLogger.Trace("status is "+ b_Status.ToString());
                return b_Status;
            }
            else
            {
                return b_Status;
            }
        }

        /// <summary>
        /// Loads, sets the startup value for the user, and always saves once the collection loads,
        /// whatever SetStartupFlag returns.
        /// </summary>
        public bool SetStartupFlag(string strUserName, string strDomainName, int value)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> GetStartupFlag");
            }
            bool iRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetTouchToLaunchStatus()");
                }
                //update the flag for this user in the user collection
                iRet = objUserCollection.SetStartupFlag(strUserName, strDomainName, value);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting GetStartupFlag, return " + iRet.ToString());
            }            
            return iRet;
        }
        
        /// <summary>
        /// This method is to Get the door touch to show Launch Options page flag
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public Int32 GetTouchToLaunchStatus(string strUserName, string strDomainName, out int status)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Enter GetTouchToLaunchStatus");
            }
            // Returns 0 with status 1 when the collection cannot be loaded. Otherwise both come
            // from the collection.
            int iRet = 0; //defualt value
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetTouchToLaunchStatus()");
                }
                
                iRet = objUserCollection.GetTouchToLaunchStatus(strUserName, strDomainName, out status);
                m_objLogger.Trace("status is " + status.ToString());
                return iRet;
            }
            else
            {
                // status must be set on this path because the collection never assigned it.
                status = 1;
                return iRet;
            }
        }
        /// <summary>
        /// This method is to Get the door touch to show Launch Options Page Again flag
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public Int32 GetShowStartWindowAgainStatus(string strUserName, string strDomainName, out int status)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Enter GetShowStartWindowAgainStatus");
            }
            // Same defaults as GetTouchToLaunchStatus: 0 as the return value and 1 as the status
            // when loading fails.
            int iRet = 0;//default value
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetShowStartWindowAgainStatus()");
                }
                iRet = objUserCollection.GetShowStartWindowAgainStatus(strUserName, strDomainName, out status);
                m_objLogger.Trace("status is " + status.ToString());
                return iRet;
            }
            else
            {
                status = 1;
                return iRet;
            }
        }
        /// <summary>
        /// This method is to Set the door touch to show Launch Options page flag
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public int SetTouchToLaunchStatus(string strUserName, string strDomainName, int status)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> SetTouchToLaunchStatus");
            }
            int iRet = 0;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetTouchToLaunchStatus()");
                }
                //update the flag for this user in the user collection
                iRet = objUserCollection.SetTouchToLaunchStatus(strUserName, strDomainName, status);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetTouchToLaunchStatus, return "+ iRet);
            }
            return iRet;
        }
        /// <summary>
        /// This method is to Set the door touch to show Launch Options Page Again flag
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public int SetShowStartWindowAgainStatus(string strUserName, string strDomainName, int status)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> SetShowStartWindowAgainStatus");
            }
            int iRet = 0;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetShowStartWindowAgainStatus()");
                }
                //update the flag for this user in the user collection
                iRet = objUserCollection.SetShowStartWindowAgainStatus(strUserName, strDomainName, status);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetShowStartWindowAgainStatus, return " + iRet);
            }
            return iRet;
        }

        /// <summary>
        /// This method is to Get the door touch to launch alt-ttl-F1
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public Int32 GetRunFromTTLStatus(string strUserName, string strDomainName, out int status)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Enter GetRunFromTTLStatus");
            }
            // Same defaults as the other status getters: 0 as the return value, 1 as the status.
            int iRet = 0; //defualt value
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetRunFromTTLStatus()");
                }
                iRet = objUserCollection.GetRunFromTTLStatus(strUserName, strDomainName, out status);
                m_objLogger.Trace("status is " + status.ToString());
                return iRet;
            }
            else
            {
                status = 1;
                return iRet;
            }
        }

        /// <summary>
        /// This method is to Set the door touch to launch alt-ttl-F1
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public int SetRunFromTTLStatus(string strUserName, string strDomainName, int status)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> SetRunFromTTLStatus");
            }
            int iRet = 0;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetRunFromTTLStatus()");
                }
                //update the flag for this user in the user collection
                iRet = objUserCollection.SetRunFromTTLStatus(strUserName, strDomainName, status);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetRunFromTTLStatus, return " + iRet);
            }
            return iRet;
        }
        
        
        /// <summary>
        /// This method is to set the Theme
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public bool SetTheme(string strUserName, string strDomainName, string strPath)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SetTheme");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetTheme()");
                }
                //update the flag for this user in the user collection
                bRet = objUserCollection.SetTheme(strUserName, strDomainName, strPath);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetTheme, returning " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// This method is to set FUS account flag and encrypted password
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="strPassword"></param>
        /// <returns></returns>
        public bool SaveFUSInfo(string strUserName, string strDomainName, string strPassword)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SaveFUSInfo");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SaveFUSInfo()");
                }
                //update the flag for this user in the user collection
                bRet = objUserCollection.SaveFUSInfo(strUserName, strDomainName, strPassword);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SaveFUSInfo, returning " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// This method is to get Theme string path
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <returns></returns>
        public String GetTheme(string strUserName, string strDomainName)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetAutoLogonUser");
            }
            String strResult = null;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetTheme()");
                }
                //get the theme for this user from the user collection
                strResult = objUserCollection.GetTheme(strUserName, strDomainName);

                // A null or empty stored theme falls back to the built-in default name, so callers
                // always get a usable theme string once the collection loads.
                if (strResult == null || strResult == "")
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Theme = null or empty, set theme = Renvinia");
                    }
                    strResult = "RenviNia";
                }
                else
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Theme = " + strResult);
                    }
                }


            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("<--Exiting GetTheme()");
            }
            // This returns null only when the collection itself could not be loaded. Otherwise the
            // default above applies.
            return strResult;
        }

        /// <summary>
        /// This method is to set winlogon status for current login user
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="intStatus"></param>
        /// <returns></returns>
        public bool SetWinLogonStatus(string strUserName, string strDomainName, int intStatus)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SetWinLogonStatus");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetWinLogonStatus()");
                }
                //update the flag for this user in the user collection
                bRet = objUserCollection.SetWinLogonStatus(strUserName, strDomainName, intStatus);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetWinLogonStatus, returning " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// This method is to save user's screen saver path string.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public bool SetSavedScreenSaver(string strUserName, string strDomainName, string strPath)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk");
                }
                //update the flag for this user in the user collection
                bRet = objUserCollection.SetSavedScreenSaver(strUserName, strDomainName, strPath);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting, returning " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// This method is to get user's screen saver path string.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <returns></returns>
        public String GetSavedScreenSaver(string strUserName, string strDomainName)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering");
            }
            String strRes = null;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk");
                }
                //get the path for this user from the user collection
                strRes = objUserCollection.GetSavedScreenSaver(strUserName, strDomainName);

                if (strRes == null)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("SavedScreenSaver = null");
                    }
                }
                else
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("SavedScreenSaver = " + strRes);
                    }
                }


            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("<--Exiting");
            }
            return strRes;
        }

        /// <summary>
        /// This method is used to set the quick launch adds index
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool SetQuickLaunchAddsIndex(string strUserName, string strDomainName, int index)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SetQuickLaunchAddsIndex");				
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetQuickLaunchAddsIndex()");
                }
                //update the flag for this user in the user collection
                bRet = objUserCollection.SetQuickLaunchAddsIndex(strUserName, strDomainName, index);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetQuickLaunchAddsIndex, returning "+bRet);
            }    
        
            return bRet;
        }

        /// <summary>
        /// This method is used to get the quick launch adds index
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <returns></returns>
        public int GetQuickLaunchAddsIndex(string strUserName, string strDomainName)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetQuickLaunchAddsIndex");				
            }
            //defualt value
            int m_iRet = 1;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetQuickLaunchAddsIndex()");
                }
                //get the index for this user from the user collection
                m_iRet = objUserCollection.GetQuickLaunchAddsIndex(strUserName, strDomainName);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("<--Exiting GetQuickLaunchAddsIndex()");
            }              
            return m_iRet;
        }

        /// <summary>
        /// method for set WBF temp finger count
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="uiFingerCount"></param>
        /// <returns></returns>
        public bool SetWBFTempFingerCount(string strUserName, string strDomainName, uint uiFingerCount)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SetWBFTempFingerCount");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetWBFTempFingerCount()");
                }
                //update the flag for this user in the user collection
                bRet = objUserCollection.SetWBFTempFingerCount(strUserName, strDomainName, uiFingerCount);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetWBFTempFingerCount, returning " + bRet);
            }              
            return bRet;
        }
		//////////////////////
        /// <summary>
        /// method for get WBF temp finger count
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <returns></returns>
        public uint GetWBFTempFingerCount(string strUserName, string strDomainName)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetWBFTempFingerCount");
            }
            //default value
            uint uiRes = 0;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetWBFTempFingerCount()");
                }
                //get the count for this user from the user collection
                uiRes = objUserCollection.GetWBFTempFingerCount(strUserName, strDomainName);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("<--Exiting GetWBFTempFingerCount()");
            }
            return uiRes;
        }
		/// <summary>
		/// method for set flag if this user switch from old FMA version
		/// </summary>
		/// <param name="strUserName"></param>
		/// <param name="strDomainName"></param>
		/// <param name="iValue"></param>
		/// <returns></returns>
		public bool SetUpgradeFromOldFMA(string strUserName, string strDomainName, int iValue)
		{	
			if (m_objLogger != null)
			{
				m_objLogger.Trace("--> Entering SetUpgradeFromOldFMA");
			}
            bool bRes = false;
			//deserialze the usercollection from disk
			EDSUserCollection objUserCollection = Load();
			//make sure User collection is not null
			if (objUserCollection != null)
			{
                if (m_objLogger != null)
				{
					m_objLogger.Trace("User Collection Loaded From Disk in SetUpgradeFromOldFMA()");
				}
				//update the flag for this user in the user collection
				bRes = objUserCollection.SetUpgradeFromOldFMA(strUserName, strDomainName, iValue);
                //save back to disk
                Save(objUserCollection);
			}
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetUpgradeFromOldFMA, returning " + bRes);
            }            
			return bRes;	
		}

		/// <summary>
		/// method for get UpgradeFromOldFMA flag
		/// </summary>
		/// <param name="strUserName"></param>
		/// <param name="strDomainName"></param>
		/// <returns></returns>
		public int GetUpgradeFromOldFMA(string strUserName, string strDomainName)
		{	
			if (m_objLogger != null)
			{
				m_objLogger.Trace("--> Entering GetUpgradeFromOldFMA");
			}
            //defualt value
			int iRes = 0;
			//deserialze the usercollection from disk
			EDSUserCollection objUserCollection = Load();
			//make sure User collection is not null
			if (objUserCollection != null)
			{
                if (m_objLogger != null)
				{
					m_objLogger.Trace("User Collection Loaded From Disk in GetUpgradeFromOldFMA()");
				}
				//get the flag for this user from the user collection
                iRes = objUserCollection.GetUpgradeFromOldFMA(strUserName, strDomainName);
			}
            if (m_objLogger != null)
            {
                m_objLogger.Trace("<--Exiting GetUpgradeFromOldFMA()");
            }             
			return iRes;
        }

        /// <summary>
        /// This method is to get all the properties which will be displayed in the Administration Panel
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="strTileImagePath"></param>
        /// <param name="strTheme"></param>
        /// <param name="iTouchControlsIndex"></param>
        /// <returns></returns>
        public bool GetAdministrationPanelData(
            string strUserName,
            string strDomainName,
            out String  strTileImagePath,
            out String  strTheme,
            out int     iTouchControlsIndex)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetAdministrationPanelData()");
            }            
            // All out values are set before the try, so callers get "", "" and 0 when loading
            // fails or throws.
            bool bRet = false;
            strTileImagePath = "";
            strTheme = "";
            iTouchControlsIndex = 0;
            try
            {
                //deserialze the usercollection from disk
                EDSUserCollection objUserCollection = Load();
                //make sure User collection is not null
                if (objUserCollection != null)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("User Collection Loaded From Disk in GetTheme()");
                    }
                    // The tile image path is read raw from the collection. Unlike the theme, it
                    // gets no default, so it may come back null even though it was set to ""
                    // above.
                    strTileImagePath = objUserCollection.GetTileImagePath(strUserName, strDomainName);
                    // The theme goes through the public GetTheme, not straight to the collection,
                    // so an empty stored theme comes back as the default name. Note that this
                    // loads and decrypts the file a second time.
                    strTheme = this.GetTheme(strUserName, strDomainName);
                    iTouchControlsIndex = objUserCollection.GetTouchControlsIndex(strUserName, strDomainName);
                    bRet = true;
                }
            }
            catch (Exception err)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exception Occured in GetAdministrationPanelData(): "+err.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("<-- Exiting GetAdministrationPanelData()");
                }                                   
            }
            return bRet;
        }
		//////////////////////
		/////////////////////
		/// <summary>
		/// This method deletes the user from collection.		
		/// </summary>
		/// <param name="strUserName"></param>
		/// <param name="strDomainName"></param>
		/// <returns></returns>
		public int DeleteUser(string strUserName, string strDomainName)
		{			
			int iResult = Constants.FAILURE;
			
			//get collection from file
			EDSUserCollection objUserCollection = null;
			// Deleting goes through GetAllUsersInfo, so its existence check and any save it
			// triggers run first. This delete then saves a second time.
			if (this.GetAllUsersInfo(out objUserCollection) == Constants.SUCCESS)
			{
				// GetAllUsersInfo reports success only with a non-null collection, so this
				// dereference is covered.
				if (objUserCollection.DeleteUser(strUserName, strDomainName) == Constants.SUCCESS)
				{
					// The file is rewritten only when the user was actually removed. An unknown
					// user leaves the file untouched and returns FAILURE.
					this.Save(objUserCollection);
					iResult = Constants.SUCCESS;
				}
			}
			
			return iResult;
		}
		//////////////////////
		/// <summary>
		/// This method deletes the user template.		
		/// </summary>
		/// <param name="strUserName"></param>
		/// <param name="strDomainName"></param>
		/// <returns></returns>
		public int DeleteUserTemplate(string strUserName, string strDomainName)
		{			
			int iResult = Constants.FAILURE;			
			//get collection from file
			EDSUserCollection objUserCollection = null;
			// Same flow as DeleteUser, but only the user's templates are removed. The user record
			// itself stays.
			if (this.GetAllUsersInfo(out objUserCollection) == Constants.SUCCESS)
			{
				if (objUserCollection.DeleteUserTemplate(strUserName, strDomainName) == Constants.SUCCESS)
				{
					this.Save(objUserCollection);
					iResult = Constants.SUCCESS;
				}
			}			
			return iResult;
		}
		//////////////////////
		/// <summary>
		/// This method deletes all users from the collection.
		/// </summary>
		/// <returns></returns>
		public int DeleteAllUser()
		{
			int iResult = Constants.FAILURE;
			
			//get collection from file
			EDSUserCollection objUserCollection = null;
			if (this.GetAllUsersInfo(out objUserCollection) == Constants.SUCCESS)
			{
				// An empty collection may already make DeleteAllUser fail, in which case nothing
				// is saved and FAILURE is returned.
				if (objUserCollection.DeleteAllUser() == Constants.SUCCESS)
				{
					this.Save(objUserCollection);
					iResult = Constants.SUCCESS;
				}
			}
			return iResult;
		}
        /// <summary>
        /// this method save the user to file
        /// </summary>
        /// <param name="objUser"></param>
        /// <returns></returns>
		public int Commit(EDSUser objUser)
		{
			//set the result of function
			int iResult = Constants.FAILURE;

			//make sure the parameters are not null, else throw exception
			if (objUser == null) 
			{
				// A null user is the only input this rejects by throwing. Every other failure is
				// reported through the return value.
				throw new ArgumentException("Parameters are either null or in bad format");
			}
			//The algo is as follows
			//1. Get the user collection from the loader
			//2. If the user collection is null create a new user collection
			//3. If user collection is not null, then add/update user to the collection
			//4. If succeeded save back to the disk
			//get the collection
			EDSUserCollection objUserCollection = this.Load();

			//if collection does not exist in disk, create new collection
			if (objUserCollection == null)
			{
				// an existing store that cannot be read must not be replaced by a new one
				if (System.IO.File.Exists(GetFileName()))
				{
					return iResult;
				}
				// A new collection made here does not get the user-independent setting that Load
				// would add. Saving it writes a file without one until the next Load adds it.
				objUserCollection = new EDSUserCollection();
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User collection does not exist on disk a new collection is created");
                }
				//update/add user to the collection
				if (objUserCollection.AddUser(objUser) == Constants.SUCCESS)
				{
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("User is added to the existing collection going to save collection");
                    }
					Save(objUserCollection);
					iResult = Constants.SUCCESS;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("returning Result = " + iResult);
                    }
				}
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("aft objUserCollection.AddUser() ");
                }
			}
			//if collection exists simply add the user to the collection
			else
			{
				//update/add user to the collection
				if (objUserCollection.AddUser(objUser) == Constants.SUCCESS)
				{
					Save(objUserCollection);
					iResult = Constants.SUCCESS;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("User Added to existing collection");
                    }
				}
			}
			return iResult;
		}

		/// <summary>
		/// this method save the deleted user to file
		/// </summary>
		/// <param name="objUser"></param>
		/// <returns></returns>
		public int CommitDelete(EDSUser objUser)
		{
			//set the result of function
			int iResult = Constants.FAILURE;

			//make sure the parameters are not null, else throw exception
			if (objUser == null) 
			{
				throw new ArgumentException("Parameters are either null or in bad format");
			}
				//The algo is as follows
			//1. Get the user collection from the loader
			//2. If the user collection is null create a new user collection
			//3. If user collection is not null, then add/update user to the collection
			//4. If succeeded save back to the disk
			//get the collection
			EDSUserCollection objUserCollection = this.Load();

			//if collection does not exist in disk, create new collection
			if (objUserCollection == null)
			{
				// an existing store that cannot be read must not be replaced by a new one
				if (System.IO.File.Exists(GetFileName()))
				{
					return iResult;
				}
				objUserCollection = new EDSUserCollection();
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User collection does not exist on disk a new collection is created");
                }
				//update/add user to the collection
				if (objUserCollection.AddDeleteUser(objUser) == Constants.SUCCESS)
				{
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("User is added to the existing collection going to save collection");
                    }
					Save(objUserCollection);
					iResult = Constants.SUCCESS;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("returning Result = " + iResult);
                    }
				}
			}
				//if collection exists simply add the user to the collection
			else
			{
				//update/add user to the collection
				if (objUserCollection.AddDeleteUser(objUser) == Constants.SUCCESS)
				{
					Save(objUserCollection);
					iResult = Constants.SUCCESS;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("User Added to existing collection");
                    }
				}
			}
			return iResult;
		}
        /// <summary>
        /// this method gets the x,y value of led
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
		public bool GetLEDPos(string strUserName, string strDomainName, out double x, out double y)
		{
            x = 0.0;
            y = 0.0;

			EDSUserCollection objUserCollection = this.Load();
			if (objUserCollection != null)
			{
                if (m_objLogger != null)
				{
					m_objLogger.Trace("User Collection Loaded From Disk");
				}

				// x and y start at 0.0, so a failed load returns false with the origin as the
				// position.
				return objUserCollection.GetLEDPos(strUserName, strDomainName, out x, out y);
			}
            return false;
        }
		/// <summary>
		/// this method sets the x,y value of led
		/// </summary>
		/// <param name="strUserName"></param>
		/// <param name="strDomainName"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public bool SetLEDPos(string strUserName, string strDomainName, double x, double y)
		{
			if (m_objLogger != null)
			{
				m_objLogger.Trace("Entering");
			}
			EDSUserCollection objUserCollection = this.Load();
			if (objUserCollection != null)
			{
                if (m_objLogger != null)
				{
					m_objLogger.Trace("User Collection Loaded From Disk");
				}
				// The position is stored without a range check, and the file is saved even if the
				// set fails.
				bool bRes = objUserCollection.SetLEDPos(strUserName, strDomainName, x, y);
				Save(objUserCollection);
                return bRes;
			}
			return false;            
        }

        /// <summary>
        /// Get LED enabled state.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        public bool GetLEDEnabled(string strUserName, string strDomainName, out bool bEnable)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering GetLEDEnabled()");
            }
            bEnable = false;
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in GetLEDEnabled()");
                }
                //get the flag for this user from the user collection
                if (objUserCollection.GetLEDEnabled(strUserName, strDomainName, out bEnable))
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting GetLEDEnabled()");
                    }
                }
                bRet = true;
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRet);
            }
            return bRet;
        }
        /// <summary>
        /// This method sets LED enabled state.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetLEDEnabled(string strUserName, string strDomainName, bool value)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Entering SetLEDEnabled()");
            }
            bool bRet = false;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk in SetLEDEnabled()");
                }
                //update the flag for this user in the user collection
                if (objUserCollection.SetLEDEnabled(strUserName, strDomainName, value))
                {
                    bRet = true;
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("<--Exiting SetLEDEnabled()");
                    }
                    //save back to disk
                    Save(objUserCollection);
                }
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("returning Result = " + bRet);
            }
            return bRet;
        }

        /// <summary>
        /// This method gets LED Default flag.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <returns></returns>
        public bool GetLEDDefaultEnabled(string strUserName, string strDomainName, out bool bEnabled)
        {
            bEnabled = false;
            EDSUserCollection objUserCollection = this.Load();
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk");
                }

                // Returns false with bEnabled false when the collection cannot be loaded.
                return objUserCollection.GetLEDDefaultEnabled(strUserName, strDomainName, out bEnabled);
            }

            return false;
        }
        /// <summary>
        /// This method sets LED Default flag.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="bEnabled"></param>
        /// <returns></returns>
        public bool SetLEDDefaultEnabled(string strUserName, string strDomainName, bool bEnabled)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("Entering");
            }
            EDSUserCollection objUserCollection = this.Load();
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk");
                }
                bool bRes = objUserCollection.SetLEDDefaultEnabled(strUserName, strDomainName, bEnabled);
                Save(objUserCollection);
                return bRes;
            }
            return false;
        }

        /// <summary>
        /// This method Gets LEDColor.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="strLEDColor"></param>
        /// <returns></returns>
        public bool GetLEDColor(string strUserName, string strDomainName, out string strLEDColor)
        {
            // The color starts as an empty string, so a failed load gives "" rather than null.
            strLEDColor = "";

            EDSUserCollection objUserCollection = this.Load();
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk");
                }

                return objUserCollection.GetLEDColor(strUserName, strDomainName, out strLEDColor);
            }

            return false;
        }
        /// <summary>
        /// This method sets LEDColor.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="strLEDColor"></param>
        /// <returns></returns>
        public bool SetLEDColor(string strUserName, string strDomainName, string strLEDColor)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("Entering");
            }
            EDSUserCollection objUserCollection = this.Load();
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk");
                }
                // The color string is stored as given. The file is saved whatever the result.
                bool bRes = objUserCollection.SetLEDColor(strUserName, strDomainName, strLEDColor);
                Save(objUserCollection);
                return bRes;
            }
            return false;
        }

        /// <summary>
        /// This method Gets last Update Time.
        /// </summary>
        /// <param name="dtUpdateTime"></param>
        /// <returns></returns>
        public bool GetUpdateTime(out DateTime dtUpdateTime)
        {
            // The out value starts as the current local time, so a failed load yields "now" rather
            // than DateTime.MinValue. Check the return value before trusting it.
            dtUpdateTime = DateTime.Now;

            EDSUserCollection objUserCollection = this.Load();
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk");
                }

                // Whatever the collection reports is passed straight through, including its own
                // default when no time is stored.
                return objUserCollection.GetUpdateTime(out dtUpdateTime);
            }

            return false;
        }
        /// <summary>
        /// This method sets last update time.
        /// </summary>
        /// <param name="dtUpdateTime"></param>
        /// <returns></returns>
        public bool SetUpdateTime(DateTime dtUpdateTime)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("Entering");
            }
            EDSUserCollection objUserCollection = this.Load();
            if (objUserCollection != null)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("User Collection Loaded From Disk");
                }
                // The file is saved even when SetUpdateTime returns false.
                bool bRes = objUserCollection.SetUpdateTime(dtUpdateTime);
                Save(objUserCollection);
                return bRes;
            }
            return false;
        }
        /// <summary>
        /// This method is to Get the serialnumber
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public int GetSerialNumber(out string number)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Enter GetSerialNumber");
            }
            int iRet = 0;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                // The serial number is read from the collection with its own return code. This
                // method itself only returns 0 when the collection is missing.
                iRet = objUserCollection.GetSerialNumber(out number);
                // This assumes the collection always hands back a non-null number. A null would
                // throw here, and nothing in this method catches it.
                m_objLogger.Trace("number is " + number.ToString());
                return iRet;
            }
            else
            {
                // With no collection, the number is null rather than empty.
                number = null;
                return iRet;
            }
        }

        /// <summary>
        /// This method will set serialnumber
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public int SetSerialNumber(string number)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> SetSerialNumber");
            }
            int iRet = 0;
            //deserialze the usercollection from disk
            EDSUserCollection objUserCollection = Load();
            //make sure User collection is not null
            if (objUserCollection != null)
            {
                //update the serial number in the user collection
                iRet = objUserCollection.SetSerialNumber(number);
                //save back to disk
                Save(objUserCollection);
            }
            if (m_objLogger != null)
            {
                m_objLogger.Trace("--> Exiting SetSerialNumber, return " + iRet);
            }            
            return iRet;
        }
		/////////////////////
        /// <summary>
        /// Get the name along with the file path for the EDS db. 
        /// </summary>
        /// <returns> the file name, including path, of the EDS store</returns>
        protected string GetFileName()
        {
            string filePath = "";
            string fileName;
       		//Call GetDataDirPath()
            SyraRia.TBAUtilities.CDBUtilities.GetInstance().GetDataDirPath(ref filePath);
            fileName = filePath + "Syraria.eds";
            
            return fileName;
        }
        /// <summary>
        /// Load the EDS file and decrypt it, upgrading the database if necessary.
        /// </summary>
        protected EDSUserCollection Load()
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("Entering");
            }

            EDSUserCollection pEDSUserCollection = null;

            try
            {
			    //get the name of the file including the path
                string strFileName = GetFileName();

                //test to see if the filename is not null
                if (strFileName != null && strFileName != "")
                {
                    CAesEncrypt aes = new CAesEncrypt();
                    //call the decrypt function here, the output of this function will be a collection
                    string strKeyContainer = "";
                    string strMachineKeyContainer = "";
                    aes.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_EDS, ref strKeyContainer, ref strMachineKeyContainer);

                    object resObj = null;
                    // Both key container names come from GetPrivateKey with the user key type.
                    // Save uses the same call, so a file written by Save can be read back here
                    // under the same key setup.
                    if (aes.DecryptObjectFromFile(strKeyContainer, strMachineKeyContainer, strFileName, out resObj) == true)
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("EDS Decrypt Success");
                        }
                        // The decrypted object is cast straight to EDSUserCollection, so the file
                        // must hold a serialized EDSUserCollection. Any other type throws here,
                        // and the catch below leaves Load returning null.
                        EDSUserCollection tEDSUserCollection = (EDSUserCollection)resObj;

                        // check for data base upgrade, if return true, upgrade successly
                        // else return false, do nothing
                        if (this.DataBaseUpgrade(tEDSUserCollection, out pEDSUserCollection))
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("Upgrade successfully and Save");
                            }

                            // this will upgrade your data base
                            Save(pEDSUserCollection);
                        }
                        else
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("Don't need Upgrade");
                            }

                            // this mean just read your data base, will not upgrade database
                            pEDSUserCollection = (EDSUserCollection)resObj;
                        }
                    }
                    else
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("EDS Decrypt Failed");
                        }
                        // an existing store that cannot be read must not be replaced by an empty one
                        if (System.IO.File.Exists(strFileName))
                        {
                            return null;
                        }
			            //since the user may not be using the HW as of yet, this will keep failing
			            pEDSUserCollection = (EDSUserCollection)resObj;
                    }
                }

                // if database is null, this mean, database not exist, 
                // will create an new object
                if (pEDSUserCollection == null)
                {
                    pEDSUserCollection = new EDSUserCollection();
                }

                // determine User-Independent Setting exist or not, if not, 
                // will add default user-independent seting for each user
                pEDSUserCollection.CreateUserIndependentSetting();
            }
            catch (Exception err)
            {
                if (m_objLogger != null)
                {
				    m_objLogger.Error(err);
                }
			}

            if (m_objLogger != null)
            {
                m_objLogger.Trace("Exiting");
            }

            return pEDSUserCollection;
        }
        /// <summary>
        /// Save the EDS file encrypted.
        /// </summary>
        /// <param name="objUserCollection"></param>
        public void Save(EDSUserCollection objUserCollection)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("Entering");
            }

            try
            {
			    //get the name of the file including the path
                string strFileName = GetFileName();
				
                //test to see if the filename is not null
                if (strFileName != null && strFileName != "")
                {
                    CAesEncrypt aes = new CAesEncrypt();
                    string strKeyContainer = "";
                    string strMachineKeyContainer = "";
                    aes.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_EDS, ref strKeyContainer, ref strMachineKeyContainer);

                    // The entire collection is written each time, not only the changed user. The
                    // last caller to save wins.
                    if (aes.EncryptObjectToFile(objUserCollection, strKeyContainer, strMachineKeyContainer, strFileName) == true)
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("EDS Encrypt Success");
                        }
                    }
                    else
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("EDS Encrypt Failed");
                        }
                    }
                }
                

            }
            catch (Exception err)
            {
                if (m_objLogger != null)
                {
				    m_objLogger.Error(err);
                }
			}

            if (m_objLogger != null)
            {
                m_objLogger.Trace("Exiting");
            }
        }

		/// <summary>
		/// Check if this user's SID is used in Authentication or not.
		/// </summary>
		/// <returns></returns>
		private bool IsSIDUsed()
		{
			bool bRet = false;
			if (SyraRia.OAE.Domain.eSDKType.SDK_WBF == SyraRia.OAE.COAE.GetInstance().GetSDKType())
			{
				bRet = true;
			}
			else
			{
				bRet = false;
			}
			return bRet;
		}

		/// <summary>
		/// Get user's SID.
		/// </summary>
		/// <param name="strUserName"></param>
		/// <param name="strDomainName"></param>
		/// <returns></returns>
		private string GetSID(string strUserName, string strDomainName)
		{
			string strSID = "";
			try
			{
				CAccountProfileUtilities objAccountUtilities = new CAccountProfileUtilities();

				string strOutSID = "";
				if (objAccountUtilities.GetAccountSID(strUserName, strDomainName, out strOutSID))
				{
					strSID = strOutSID;
				}
				else
				{
					strSID = "";
				}
			}
			catch (Exception)
			{
				// do nothing 
			}

			return strSID;
		}

		/// <summary>
		/// using this method to upgrade your old database, means that your database
		/// is old format, this method can convert your old database to new database version.
		/// </summary>
		/// <param name="preEDSUserCollection"></param>
		/// <param name="upgradeEDSUserCollection"></param>
		/// <returns></returns>
		protected bool DataBaseUpgrade(EDSUserCollection preEDSUserCollection, out EDSUserCollection upgradeEDSUserCollection)
		{
			bool bRet = false;
			upgradeEDSUserCollection = null;			
			try
			{
				//before call this function, you must check EDSUserCollection null or not
				if (preEDSUserCollection != null )
				{
					CAccountProfileUtilities objAccountUtilities = new CAccountProfileUtilities();
					string strSID = "";
					ArrayList oldDataBase = null;					

					// UpgradeGetAllUser(out oldDataBase) provides the users of the Syraria.eds file,
					// it returns 1 when users exist, else 0.

					if (preEDSUserCollection.UpgradeGetAllUser(out oldDataBase) == Constants.SUCCESS)
					{
						// The new collection is created before any user is checked. On a false
						// return it may hold some converted users, but Load ignores it in that
						// case.
						upgradeEDSUserCollection = new EDSUserCollection();

						List<FingerTemplate> destFingerList = null; 
                        
						// read your old database and change each user to version 2.10
						foreach (EDSUser userelement in oldDataBase)
						{
							// Version 0.0 means the record carries no version at all. These are
							// the oldest records, and they lack the SID, the newer finger template
							// format and the per-user LED settings, so every conversion below is
							// applied.
							if (userelement.MajorVersion == 0 && userelement.MinorVersion == 0)
							{
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("DataBase is version 1");
                                }

                                // The version is stamped before the conversions run, so a
                                // conversion that throws still leaves this user marked 2.10 in
                                // memory. The catch below then makes the method return false, and
                                // Load does not save.
                                userelement.MajorVersion = 2;
                                userelement.MinorVersion = 10;

								// in version2, we support separa SID and Domain Name.
								if (objAccountUtilities.GetAccountSID(userelement.Name, userelement.Domain, out strSID))
								{
									userelement.SID = strSID;
								}
								else
								{
									userelement.SID = "invalidsid";
								}

								// call the convert finger template and setting
								if (userelement.FingerTemplates != null && userelement.FingerCount > 0)
								{
									// The list is converted first, then the old fingers are
									// cleared, then the converted list is added back. Clearing
									// first would empty FingerTemplates before it could be
									// converted.
									destFingerList = FingerTemplate.ConvertFingerType(userelement.FingerTemplates);
									userelement.DeleteAllFingers();
									userelement.AddFingerList(destFingerList);
								}

                                // LED settings used to be machine-wide and now live per user. Each
                                // upgraded user gets a copy of the old shared values.
                                this.upgradeLEDSettings(userelement, preEDSUserCollection);

								bRet = true;

								// Users are added in the order they appear in the old file, so the
								// new collection keeps the original order.
								upgradeEDSUserCollection.UpgradeAddUser(userelement);
							}
							else if (userelement.MajorVersion == 2 && userelement.MinorVersion == 1)
							{
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("DataBase is version 2.1");
                                }

                                userelement.MajorVersion = 2;
                                userelement.MinorVersion = 10;

								// call the convert finger template and setting
								if (userelement.FingerTemplates != null && userelement.FingerCount > 0)
								{
									destFingerList = FingerTemplate.ConvertFingerType(userelement.FingerTemplates);
									userelement.DeleteAllFingers();
									userelement.AddFingerList(destFingerList);
								}

                                this.upgradeLEDSettings(userelement, preEDSUserCollection);

								bRet = true;

								upgradeEDSUserCollection.UpgradeAddUser(userelement);
							}
							else if (userelement.MajorVersion == 2 && userelement.MinorVersion == 2)
							{
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("DataBase is version 2.2");
                                }

                                userelement.MajorVersion = 2;
                                userelement.MinorVersion = 10;

                                this.upgradeLEDSettings(userelement, preEDSUserCollection);

								bRet = true;

								upgradeEDSUserCollection.UpgradeAddUser(userelement);
							}
                            else if (userelement.MajorVersion == 2 && userelement.MinorVersion == 3)
                            {
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("DataBase is version 2.3");
                                }

                                userelement.MajorVersion = 2;
                                userelement.MinorVersion = 10;

                                this.upgradeLEDSettings(userelement, preEDSUserCollection);

                                bRet = true;

                                upgradeEDSUserCollection.UpgradeAddUser(userelement);
                            }
                            else if (userelement.MajorVersion == 2 && userelement.MinorVersion == 4)
                            {
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("DataBase is version 2.4");
                                }

                                userelement.MajorVersion = 2;
                                userelement.MinorVersion = 10;

                                bRet = true;

                                upgradeEDSUserCollection.UpgradeAddUser(userelement);
                            }
                            else if (userelement.MajorVersion == 2 && userelement.MinorVersion == 5)
                            {
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("DataBase is version 2.5");
                                }

                                userelement.MajorVersion = 2;
                                userelement.MinorVersion = 10;

                                bRet = true;

                                upgradeEDSUserCollection.UpgradeAddUser(userelement);
                            }
                            else if (userelement.MajorVersion == 2 && userelement.MinorVersion == 6)
                            {
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("DataBase is version 2.6");
                                }

                                userelement.MajorVersion = 2;
                                userelement.MinorVersion = 10;

                                bRet = true;

                                upgradeEDSUserCollection.UpgradeAddUser(userelement);
                            }
                            else if (userelement.MajorVersion == 2 && userelement.MinorVersion == 7)
                            {
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("DataBase is version 2.7");
                                }

                                userelement.MajorVersion = 2;
                                userelement.MinorVersion = 10;

                                bRet = true;

                                upgradeEDSUserCollection.UpgradeAddUser(userelement);
                            }
                            else if (userelement.MajorVersion == 2 && userelement.MinorVersion == 8)
                            {
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("DataBase is version 2.8");
                                }

                                userelement.MajorVersion = 2;
                                userelement.MinorVersion = 10;

                                bRet = true;

                                upgradeEDSUserCollection.UpgradeAddUser(userelement);
                            }
                            else if (userelement.MajorVersion == 2 && userelement.MinorVersion == 9)
                            {
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("DataBase is version 2.9");
                                }

                                userelement.MajorVersion = 2;
                                userelement.MinorVersion = 10;

                                bRet = true;

                                upgradeEDSUserCollection.UpgradeAddUser(userelement);
                            }
                            else if (userelement.MajorVersion == 2 && userelement.MinorVersion == 10)
                            {
                                bRet = false;
                                break;
                            }
						} /*End of foreach (EDSUser userelement in oldDataBase)*/                        

                        // we must upgrade User Independen Setting too
                        if (bRet)
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("Upgrade User Independent Setting too");
                            }

                            UserIndependentSetting destUserIndepSetting = preEDSUserCollection.UpgradeGetUserIndependentSetting();

                            upgradeEDSUserCollection.UpgradeSetUserIndependentSetting(destUserIndepSetting);
                        }
					}/*EDSUser Upgrade*/				
				}
			}
			catch (Exception err)
			{
                if (m_objLogger != null)
                {
				    m_objLogger.Error("Exception Occured in DataBaseUpgrade(): " + err.Message);
                }
				bRet = false;
			}
			return bRet;
		}
		/// <summary>
		/// This method logs out the user to log file.
		/// </summary>
		/// <param name="objUserClone"></param>
		private void LogEDSUser(EDSUser objUserClone)
		{			
			// Any exception while reading a property, such as a null CustomBuffer, is swallowed
			// and stops the dump part way through. Logging never breaks the caller.
			try
			{
				if (m_objLogger != null)
				{
					m_objLogger.Trace("MajorVersion: "+objUserClone.MajorVersion);
					m_objLogger.Trace("MinorVersion: "+objUserClone.MinorVersion);
					m_objLogger.Trace("SID: "+objUserClone.SID);
					m_objLogger.Trace("Name: "+objUserClone.Name);
					m_objLogger.Trace("Domain: "+objUserClone.Domain);
					// Only whether a password is present is shown, never its text.
					m_objLogger.Trace("Password: "+(String.IsNullOrEmpty(objUserClone.Password) ? "" : "******"));
					m_objLogger.Trace("EnableAutoLogon: "+objUserClone.EnableAutoLogon);
					m_objLogger.Trace("EnableFUS: "+objUserClone.EnableFUS);
					m_objLogger.Trace("EnableQL: "+objUserClone.EnableQL);
					m_objLogger.Trace("IsEnableIEToolBar: "+objUserClone.IsEnableIEToolBar);
                    m_objLogger.Trace("WinLogOnStatus: " + objUserClone.WinLogOnStatus);	
					// The buffer contents stay out of the log. The hash only shows whether two
					// dumps refer to the same buffer.
					m_objLogger.Trace("CustomBuffer: "+objUserClone.CustomBuffer.GetHashCode());
                    m_objLogger.Trace("TileImagePath: " + objUserClone.TileImagePath);	
					m_objLogger.Trace("TouchControlsIndex: "+objUserClone.TouchControlsIndex);
                    m_objLogger.Trace("TouchToLaunchStatus: " + objUserClone.TouchToLaunchStatus);
                    m_objLogger.Trace("ShowStartWindowAgainStatus: " + objUserClone.ShowStartWindowAgainStatus);                    
                    m_objLogger.Trace("RunFromTTLStatus: " + objUserClone.RunFromTTLStatus);
					m_objLogger.Trace("Theme: "+objUserClone.Theme);
					m_objLogger.Trace("SavedScreenSaver: "+objUserClone.SavedScreenSaver);
					m_objLogger.Trace("FingerCount: "+objUserClone.FingerCount);					
					m_objLogger.Trace("UserGuid: "+objUserClone.UserGuid);
					m_objLogger.Trace("QuickLaunchAddsIndex: "+objUserClone.QuickLaunchAddsIndex);
				}
			}
			catch(Exception)
			{
			}		
		}
        /// <summary>
        /// this method upgrade led settings during database upgradation
        /// </summary>
        /// <param name="userelement"></param>
        /// <param name="preEDSUserCollection"></param>
        private void upgradeLEDSettings(EDSUser userelement, EDSUserCollection preEDSUserCollection)
        {
            // If the old file has no user-independent setting, or reading it fails, the exception
            // is swallowed and the user keeps whatever LED values they already had.
            try
            {
                UserIndependentSetting destUserIndepSetting = preEDSUserCollection.UpgradeGetUserIndependentSetting();
                userelement.LEDColor = destUserIndepSetting.LEDColor;
                userelement.LEDDefaultEnabled = destUserIndepSetting.LEDDefault;
                userelement.LEDEnabled = destUserIndepSetting.LEDEnabled;
                userelement.LEDPosX = destUserIndepSetting.LEDPosX;
                userelement.LEDPosY = destUserIndepSetting.LEDPosY;
            }
            catch (Exception)
            {
                //do nothing
            }
        }
	}
}
