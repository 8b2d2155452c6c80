using System;
using System.Collections;

namespace ProfileManagement
{
	/// <summary>
	/// .NET serializable Website Collection class.
	/// </summary>
	[Serializable]
	public class WDSUserCollectionVersion2
	{
		#region .NET serializable Properties implementation

		/// <summary>
		/// User's Website Collection.
		/// </summary>
		private ArrayList m_lstUsers;
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the WDSUserCollectionVersion2 class.
		/// </summary>
		public WDSUserCollectionVersion2()
		{
			m_lstUsers = new ArrayList();
		}
		#endregion

		#region CWDSUserCollectionVersion2 methods

		#region Users

		/// <summary>
		/// User Profile GetUser :Get the specified User Collection from Website of User using UserName, Domain.
		/// </summary>
		/// <param name="strUserName">Username</param>
		/// <param name="strDomainName">Domain Name</param>
		/// <param name="objUser_out">object of User filled with supplied username and domain</param>
		/// <returns>FLOW_STATUS</returns>
		public int GetUser(string strUserName, string strDomainName, out WDSUserVersion2 objUser_out)
		{
			// Init local variables
			objUser_out = null;
			int iflowstatus = 0;
			bool bfalg = false;
			string strsid = "";
			CAccountUtilities objCAccountUtilities = new CAccountUtilities();
			
			// If the account check fails, the lookup never runs and the result is 0.
			if (objCAccountUtilities.IsValid(strUserName, strDomainName, out bfalg, out strsid))
			{
				bool bfindflag = false;

				// Go through all the List Objects
                foreach (WDSUserVersion2 objUser in m_lstUsers)
                {
                    bfindflag = false;

                    // Find it use SID
                    if (bfalg) //SID
                    {
                        // When the out flag is set, users are matched by SID only, ignoring case.
                        // Otherwise the name and domain must both match, also ignoring case. A
                        // null SID, Name or Domain on a stored user throws here.
                        bfindflag = (objUser.SID.ToLower() == strsid.ToLower());
                    }
                    else // UserName Domain
                    {
                        bfindflag = ((objUser.Name.ToLower() == strUserName.ToLower()) && (objUser.Domain.ToLower() == strDomainName.ToLower()));
                    }

                    // If the SID and Domain  matches then get out
                    if (bfindflag)
                    {
                        objUser_out = objUser;
                        iflowstatus = 1;
                        break;
                    }
                }
			}
			
			return iflowstatus;
		}

		/// <summary>
		/// User Profile DeleteUser :Delete the specified User from Website of User using UserName, Domain.
		/// </summary>
		/// <param name="strUserName">Username</param>
		/// <param name="strDomainName">Domain Name</param>
		/// <returns>FLOW_STATUS</returns>
		public int DeleteUser(string strUserName, string strDomainName)
		{
			// Init local variables
			int iflowstatus = 0;
			bool bfalg = false;
			string strsid = "";
			CAccountUtilities objCAccountUtilities = new CAccountUtilities();
			
			if (objCAccountUtilities.IsValid(strUserName, strDomainName, out bfalg, out strsid))
			{
				bool bfindflag = false;

				// Go through all the List Objects
                foreach (WDSUserVersion2 objUser in m_lstUsers)
                {
                    bfindflag = false;

                    // Find it use SID
                    if (bfalg) //SID
                    {
                        bfindflag = (objUser.SID.ToLower() == strsid.ToLower());
                    }
                    else // UserName Domain
                    {
                        bfindflag = ((objUser.Name.ToLower() == strUserName.ToLower()) && (objUser.Domain.ToLower() == strDomainName.ToLower()));
                    }

                    // If the SID and Domain  matches then get out
                    if (bfindflag)
                    {
                        // Delete User here
                        m_lstUsers.Remove(objUser);
                        iflowstatus = 1;
                        break;
                    }
                }
			}
			
			return iflowstatus;
		}

		/// <summary>
		/// User Profile AddUser :Adds Specified User
		/// </summary>
		/// <param name="objUser">User</param>
		/// <returns>FLOW_STATUS</returns>
		public int AddUser( WDSUserVersion2 objUser)
		{
			int iflowstatus = 0;
			bool bfalg = false;
			string strsid = "";
			CAccountUtilities objCAccountUtilities = new CAccountUtilities();

			// 1. Verify if this user account is valid
			if ((objUser != null) && (objCAccountUtilities.IsValid(objUser.Name, objUser.Domain, out bfalg, out strsid)))
			{
				// add the new User
				m_lstUsers.Add(objUser);
				iflowstatus = 1;
			}
			
			return iflowstatus;
		}

		/// <summary>
		/// User Profile GetAllUsers:Get all Users of Website.
		/// </summary>
		/// <param name="objlstUsers_out">ArrayList</param>
		/// <returns>FLOW_STATUS</returns>
		public int GetAllUsers(out ArrayList objlstUsers_out)
		{
			// The list is never null. It is empty, with a result of 0, when no users are stored.
			objlstUsers_out = new ArrayList();
			int iflowstatus = 0;

			if (m_lstUsers.Count > 0)
			{
				// create a new ArrayList that will be returned
				foreach(WDSUserVersion2 objUser in m_lstUsers)
				{		
					objlstUsers_out.Add(objUser);
				}				
				iflowstatus = 1;
			}
			
			return iflowstatus;
		}
		#endregion
		#endregion	
	}
}
