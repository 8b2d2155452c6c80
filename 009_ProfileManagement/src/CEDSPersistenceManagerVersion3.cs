using BioLayerAdapter;

namespace ProfileManagement
{
	/// <summary>
	/// Manager of EDS Datastore
	/// </summary>
	public class CEDSPersistenceManagerVersion3
	{
		#region Variables

		/// <summary>
		/// Instance of CEDSPersistenceManagerVersion3 
		/// </summary>
		private static CEDSPersistenceManagerVersion3 m_objPersistenceMgr;

		/// <summary>
		/// Instance of CAccountUtilities
		/// </summary>
		private CAccountUtilities m_objCAccountUtilities;

		#endregion

		#region Constructor
		/// <summary>
		/// Construct function
		/// </summary>
		protected CEDSPersistenceManagerVersion3()
		{			
			// Any failure here is swallowed, so the instance can exist with m_objCAccountUtilities
			// still null; Load would then throw and report false.
			try
			{
				// Init values
				m_objCAccountUtilities = new CAccountUtilities();

				//File Log
				LogFile.Setup();
			}
			catch
			{ }
		}
		#endregion

		#region Get instance method

		/// <summary>
		/// Get instance of class and initialize all the variables to default values.
		/// </summary>
		/// <returns>CEDSPersistenceManagerVersion3 instance</returns>
		public static CEDSPersistenceManagerVersion3 GetInstance()
	    {
            // If m_objPersistenceMgr is NULL then yes create new one 
            // and return the new one otherwise
            // return the same previous instance
            if (m_objPersistenceMgr == null)
            {
               	// The check and the assignment are not locked, so two threads calling at once can
               	// each build an instance; only the last one is kept.
               	m_objPersistenceMgr = new CEDSPersistenceManagerVersion3();
            }

            return m_objPersistenceMgr;
	    }

	    #endregion

		#region CPersistenceMgr's methods

		/// <summary>
		/// User Profile GetUser:Get the specified user from edsserver's eds.
		/// </summary>
		/// <param name="strUserName">Username</param>
		/// <param name="strDomainName">Domain Name</param>
		/// <param name="objUser_out">Object User</param>
		/// <returns>1 if the retrieval is successful, 0 otherwise</returns>
		public int GetUser(string strUserName, string strDomainName, out EDSUserVersion3 objUser_out)
		{
			// Local variable
			int intResult = 0;
			// The out value is null on every failure path, so callers must check the return value
			// before using it.
			objUser_out = null;

			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CEDSPersistenceManagerVersion3::GetUser()");
				// Get all UserProfile object 
				EDSUserCollectionVersion3 objUserCollection = null;
				// Load fills the collection from the current logon, not from the arguments; the
				// lookup below only succeeds when the requested name and domain match that
				// session.
				if (Load(out objUserCollection))
				{
					LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Load Successfully");
					// Get the specific user info
					if (objUserCollection.GetUser(strUserName, strDomainName, out objUser_out) == 1)
					{
						intResult = 1;
					}
				}
			}  
			catch(System.Exception ex)
			{
				// Errors are logged and turned into a 0 result; no exception reaches the caller.
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CEDSPersistenceManagerVersion3::GetUser():", ex.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CEDSPersistenceManagerVersion3::GetUser() With intResult =", intResult.ToString());
			}

			return intResult;
		}

		/// <summary>
		/// User Profile GetAllUsersInfo:Get all the user info from edsserver's eds.
		/// </summary>
		/// <param name="objUserCollection_out">Object UserCollection</param>
		/// <returns>1 if the retrieval is successful, 0 otherwise</returns>
		public int GetAllUsersInfo(out EDSUserCollectionVersion3 objUserCollection_out)
		{
			// Local variable
			int intResult = 0;
			objUserCollection_out = null;

			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CEDSPersistenceManagerVersion3::GetAllUsersInfo()");
				// Get all UserProfile object 
				if (Load(out objUserCollection_out))
				{		
					// Get the all users info
					intResult = 1;
				}
			}  
			catch(System.Exception ex)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CEDSPersistenceManagerVersion3::GetAllUsersInfo():", ex.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CEDSPersistenceManagerVersion3::GetAllUsersInfo() With intResult =", intResult.ToString());
			}

			return intResult;
		}
 
		/// <summary>
		/// User Profile DeleteUser:Delete the specified user from edsserver's eds.
		/// </summary>
		/// <param name="strUserName">Username</param>
		/// <param name="strDomainName">Domain Name</param>
		/// <returns>1 if the deletion is successful, 0 otherwise</returns>
		public int DeleteUser(string strUserName, string strDomainName)
		{
			// Local variable
			int intResult = 0;

			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CEDSPersistenceManagerVersion3::DeleteUser()");
				// Get all UserProfile object 
				EDSUserCollectionVersion3 objUserCollection;
				// The collection holds only the current session's user, so only that user can be
				// deleted.
				if (GetAllUsersInfo(out objUserCollection) == 1)
				{	
					// Delete the specific user info
					if (objUserCollection.DeleteUser(strUserName, strDomainName) == 1)
					{
						// Save changes
						if (new BioLayer().SetvCard(new vCard()))
						{
							intResult = 1;
						}
					}							
				}
			}  
			catch(System.Exception ex)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CEDSPersistenceManagerVersion3::DeleteUser():", ex.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CEDSPersistenceManagerVersion3::DeleteUser() With intResult =", intResult.ToString());
			}

			return intResult;
		}

		/// <summary>
		/// Commit:Commit UserProfile to edsserver's eds.
		/// </summary>
		/// <param name="objUser">User</param>
		/// <returns>1 if the commit is successful, 0 otherwise</returns>
		public int Commit(EDSUserVersion3 objUser)
		{
			// Local variable
			int intResult = 0;

			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CEDSPersistenceManagerVersion3::Commit()");
				// Save changes
				if (objUser != null)
				{			
					// A new one-user collection is built each time, and Save only finds a user
					// matching the current session's name and domain; committing any other user
					// returns 0.
					EDSUserCollectionVersion3 objUserCollection = new EDSUserCollectionVersion3();
					objUserCollection.AddUser(objUser);
					if (Save(objUserCollection))
					{
						intResult = 1;
					}					
				}
			}  
			catch(System.Exception ex)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CEDSPersistenceManagerVersion3::Commit():", ex.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CEDSPersistenceManagerVersion3::Commit() With intResult =", intResult.ToString());
			}

			return intResult;
		}

		/// <summary>
		/// Load:Load UserProfileCollection from edsserver's eds.
		/// </summary>
		/// <param name="objUserCollection">UserCollection</param>
		/// <returns>True if successful, false otherwise</returns>
		private bool Load(out EDSUserCollectionVersion3 objUserCollection)
		{
			// Local variables
			bool bRet = false;
			// Stays null unless all three device reads succeed, so callers get either a full
			// collection or none.
			objUserCollection = null;
			
			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CEDSPersistenceManagerVersion3::Load()");
				// Initialize
				EDSUserVersion3 objUser = new EDSUserVersion3();
				// The user is always the current session's account, whatever user the caller is
				// asking about.
				objUser.Name = System.Environment.UserName;
				objUser.Domain = System.Environment.UserDomainName;
				objUser.SID = m_objCAccountUtilities.GetSID(objUser.Name, objUser.Domain);
				BioLayer objBioLayer = new BioLayer();
				TouchControlSetting objTouchControlSetting = new TouchControlSetting();
				APPControlSetting objAPPControlSetting = new APPControlSetting();
				vCard objvCard = new vCard();
				
				// 1.Get TouchControlSetting
				bRet = objBioLayer.GetSetting(ref objTouchControlSetting);
				// The reads are chained: each step runs only if the previous one succeeded. bRet
				// is reset to false before the next call so a thrown exception leaves it false.
				if (bRet)
				{
					LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Load TouchControlSetting Successfully");
					bRet = false;
					objUser.IsFusEnabled = objTouchControlSetting.IsFusEnabled;
					objUser.IsQLEnabled = objTouchControlSetting.IsQLEnabled;
					objUser.IsNavEnabled = objTouchControlSetting.IsNavEnabled;
					objUser.IsTTLEnabled = objTouchControlSetting.IsTTLEnabled;

					// 2. Get APPControlSetting
					bRet = objBioLayer.GetSetting(ref objAPPControlSetting);
				}

				if (bRet)
				{
					LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Load APPControlSetting Successfully");
					bRet = false;
					objUser.IsLEDEnabled = objAPPControlSetting.IsLEDEnabled;
					objUser.IsWLOEnabled = objAPPControlSetting.IsWLOEnabled;

					// 3. Get vCard
					bRet = objBioLayer.GetvCard(ref objvCard);
				}
				// Only the vCard fields are copied here; touch and app settings were already set
				// above, so the collection holds one fully populated user.
				if (bRet)
				{
					LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Load vCard Successfully");
					objUser.Nickname = objvCard.Nickname;
					objUser.FullName = objvCard.FullName;
					objUser.Location = objvCard.Location;
					objUser.Email = objvCard.Email;
					objUser.Website = objvCard.Website;
					objUser.PhoneMobile = objvCard.PhoneMobile;
					objUser.SkypeID = objvCard.SkypeID;

					// 4. Build the UserCollection
					objUserCollection = new EDSUserCollectionVersion3();
					objUserCollection.AddUser(objUser);
				}
			}
			catch (System.Exception ex)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CEDSPersistenceManagerVersion3::Load():", ex.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CEDSPersistenceManagerVersion3::Load() With bRet =", bRet.ToString());
			}

			return bRet;
		}

		/// <summary>
		/// Save:Save UserProfileCollection to edsserver's eds.
		/// </summary>
		/// <param name="objUserCollection">UserCollection</param>
		/// <returns>True if successful, false otherwise</returns>
		private bool Save(EDSUserCollectionVersion3 objUserCollection)
		{
			// Local variables
			bool bRet = false;

			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CEDSPersistenceManagerVersion3::Save()");
				// Get Specific user from collection
				EDSUserVersion3 objUser = new EDSUserVersion3();
				// Only the current session's user is written back; any other users in the
				// collection are ignored, and a miss returns false without touching the device.
				if (objUserCollection.GetUser(System.Environment.UserName, System.Environment.UserDomainName, out objUser) == 1)
				{
					LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "GetUser Successfully");
					// Build vCard
					BioLayer objBioLayer = new BioLayer();
					// Only the contact card is written; touch and app control flags on the user
					// are never saved by this method.
					vCard objvCard = new vCard(objUser.Nickname, objUser.FullName, objUser.Location, objUser.Email,
						objUser.Website, objUser.PhoneMobile, objUser.SkypeID);

					// Write to edsserver's eds
					bRet = objBioLayer.SetvCard(objvCard);
				}
			}
			catch (System.Exception ex)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CEDSPersistenceManagerVersion3::Save():", ex.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CEDSPersistenceManagerVersion3::Save() With bRet =", bRet.ToString());
			}

			return bRet;		
		}
		#endregion
	}
}
