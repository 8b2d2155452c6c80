using System;
using System.Collections;

namespace ProfileManagement
{
	/// <summary>
	/// Import flags of ImportUserProfile, one bit each.
	/// </summary>
	[Flags]
	public enum PM_FLAGS
	{
		PM_ImportFlags_Enrollment = 0x1,
		PM_ImportFlags_WLO = 0x2,
		PM_ImportFlags_SDS = 0x4,
		PM_ImportFlags_WDS = 0x8
	}

	/// <summary>
	/// Entire Profile Version3: the EDS, WDS and SDS users of one account.
	/// </summary>
	[Serializable]
	public class UserProfileVersion3
	{
		public uint MajorVersion { get; set; }
		public uint MinorVersion { get; set; }
		public EDSUserVersion3 EDSUser { get; set; }
		public WDSUserVersion3 WDSUser { get; set; }
		public SDSUserVersion3 SDSUser { get; set; }

		public UserProfileVersion3()
		{
			// Version 3.2, as UserProfileCollection and WDSUserVersion3 start.
			MajorVersion = 3;
			MinorVersion = 2;
			EDSUser = new EDSUserVersion3();
			WDSUser = new WDSUserVersion3();
			SDSUser = new SDSUserVersion3();
		}
	}

	/// <summary>
	/// .NET serializable web shortcut of the shortcut datastore.
	/// </summary>
	[Serializable]
	public class SDSWebShortcutVersion3
	{
		public string Url { get; set; }
		public string FullAddr { get; set; }
		public string IconRef { get; set; }
		public string Tip { get; set; }
		public int IsShowed { get; set; }
		public int IsPreloaded { get; set; }
		public int CategoryType { get; set; }
	}

	/// <summary>
	/// .NET serializable shortcut datastore user.
	/// </summary>
	[Serializable]
	public class SDSUserVersion3
	{
		private ArrayList m_lstWebShortcuts = new ArrayList();
		public string SID { get; set; }
		public string Name { get; set; }
		public string Domain { get; set; }

		public int AddWebShortcut(SDSWebShortcutVersion3 objWebShortcut)
		{
			m_lstWebShortcuts.Add(objWebShortcut);
			return 1;
		}
	}

	/// <summary>
	/// .NET serializable website of the website logon datastore, with its profiles.
	/// </summary>
	[Serializable]
	public class WDSWebsiteVersion3 : ICloneable
	{
		private ArrayList m_lstProfiles = new ArrayList();
		public string Domain { get; set; }
		public string SOAccount { get; set; }

		public int AddProfile(WDSProfileVersion3 objProfile)
		{
			m_lstProfiles.Add(objProfile);
			return 1;
		}

		public int GetAllProfiles(out ArrayList lstProfiles_out)
		{
			lstProfiles_out = new ArrayList(m_lstProfiles);
			return (m_lstProfiles.Count > 0) ? 1 : 0;
		}

		public object Clone()
		{
			WDSWebsiteVersion3 objWebsite = new WDSWebsiteVersion3();
			objWebsite.Domain = Domain;
			objWebsite.SOAccount = SOAccount;
			foreach (WDSProfileVersion3 objProfile in m_lstProfiles)
			{
				objWebsite.m_lstProfiles.Add(objProfile.Clone());
			}
			return objWebsite;
		}
	}

	/// <summary>
	/// The EDS users that CEDSPersistenceManagerVersion3 builds from the biometric service; a user
	/// is found by name and domain, ignoring case.
	/// </summary>
	public class EDSUserCollectionVersion3
	{
		private ArrayList m_lstUsers = new ArrayList();

		public int AddUser(EDSUserVersion3 objUser)
		{
			if (objUser == null)
			{
				return 0;
			}
			m_lstUsers.Add(objUser);
			return 1;
		}

		public int GetUser(string strUserName, string strDomainName, out EDSUserVersion3 objUser_out)
		{
			objUser_out = null;
			foreach (EDSUserVersion3 objUser in m_lstUsers)
			{
				if (string.Equals(objUser.Name, strUserName, StringComparison.OrdinalIgnoreCase) && string.Equals(objUser.Domain, strDomainName, StringComparison.OrdinalIgnoreCase))
				{
					objUser_out = objUser;
					return 1;
				}
			}
			return 0;
		}

		public int DeleteUser(string strUserName, string strDomainName)
		{
			EDSUserVersion3 objUser;
			if (GetUser(strUserName, strDomainName, out objUser) == 1)
			{
				m_lstUsers.Remove(objUser);
				return 1;
			}
			return 0;
		}
	}

	/// <summary>
	/// Website logon datastore, version 3: holds the WDS user of each account for this process.
	/// </summary>
	public class CWebsiteLogOnDatastoreVersion3 : IWebsiteLogOnDatastoreVersion3
	{
		private static CWebsiteLogOnDatastoreVersion3 m_WDSInstance;
		private Hashtable m_htUsers = new Hashtable();

		protected CWebsiteLogOnDatastoreVersion3()
		{
		}

		public static CWebsiteLogOnDatastoreVersion3 GetInstance()
		{
			if (m_WDSInstance == null)
			{
				m_WDSInstance = new CWebsiteLogOnDatastoreVersion3();
			}
			return m_WDSInstance;
		}

		/// <summary>
		/// Keeps the user unless the account already has one and iIsOverWrite is 0.
		/// </summary>
		public int ImportProfile(WDSUserVersion3 objUser, int iIsOverWrite)
		{
			string strKey = (objUser.Name + "\\" + objUser.Domain).ToLower();
			if (m_htUsers.ContainsKey(strKey) && iIsOverWrite == 0)
			{
				return 0;
			}
			m_htUsers[strKey] = objUser;
			return 1;
		}

		/// <summary>
		/// The account's user, or an empty one when none is held.
		/// </summary>
		public int ExportProfile(string strUserName, string strDomainName, out WDSUserVersion3 objUser_out)
		{
			objUser_out = (WDSUserVersion3)m_htUsers[(strUserName + "\\" + strDomainName).ToLower()];
			if (objUser_out == null)
			{
				objUser_out = new WDSUserVersion3();
				objUser_out.Name = strUserName;
				objUser_out.Domain = strDomainName;
			}
			return 1;
		}
	}

	/// <summary>
	/// Shortcut datastore, version 3: holds the SDS user of each account for this process.
	/// </summary>
	public class CShortcutDatastoreVersion3 : IShortcutDatastoreVersion3
	{
		private static CShortcutDatastoreVersion3 m_SDSInstance;
		private Hashtable m_htUsers = new Hashtable();

		protected CShortcutDatastoreVersion3()
		{
		}

		public static CShortcutDatastoreVersion3 GetInstance()
		{
			if (m_SDSInstance == null)
			{
				m_SDSInstance = new CShortcutDatastoreVersion3();
			}
			return m_SDSInstance;
		}

		public int ImportProfile(SDSUserVersion3 objUser)
		{
			m_htUsers[(objUser.Name + "\\" + objUser.Domain).ToLower()] = objUser;
			return 1;
		}

		/// <summary>
		/// The account's user, or an empty one when none is held.
		/// </summary>
		public int ExportProfile(string strUserName, string strDomainName, out SDSUserVersion3 objUser_out)
		{
			objUser_out = (SDSUserVersion3)m_htUsers[(strUserName + "\\" + strDomainName).ToLower()];
			if (objUser_out == null)
			{
				objUser_out = new SDSUserVersion3();
				objUser_out.Name = strUserName;
				objUser_out.Domain = strDomainName;
			}
			return 1;
		}
	}
}
