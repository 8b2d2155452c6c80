using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ProfileManagement
{
	/// <summary>
	/// Entire Profile Version2 which is used to keep the user's profile entries (which may have EDS and Password Manager USER records).
	/// </summary>
	[Serializable]
	public class  UserProfileVersion2
	{
		#region .NET serializable properties

		/// <summary>
		/// Major version of this library.
		/// </summary>
		private uint m_uiMajorVersion;

		/// <summary>
		/// Minor version of this library.
		/// </summary>
		private uint m_uiMinorVersion;

		/// <summary>
		/// EDS User Version2.
		/// </summary>	
		private EDSUserVersion2 m_objEDSUser;

		/// <summary>
		/// WDS User Version2.
		/// </summary>	
		private WDSUserVersion2 m_WDSUser;	

		/// <summary>
		/// List of UserGuid.
		/// </summary>
		private List<string> m_listUserGuid;

		/// <summary>
		/// List of QLData.
		/// </summary>
		private List<QLDataVersion2> m_lstQLData;

		/// <summary>
		/// List of QLIcon.
		/// </summary>
		private List<QLIconVersion2> m_lstQLIcon;

		/// <summary>
		/// List of QLImage.
		/// </summary>
		private List<QLImageVersion2> m_lstQLImage;
		#endregion

		#region .NET serializable Property implementation
		
        /// <summary>
        /// Gets and sets Major version
        /// </summary>
        public uint MajorVersion
        {
            get { return this.m_uiMajorVersion; }
            set { this.m_uiMajorVersion = value; }
        }

        /// <summary>
        /// Gets and sets Minor version
        /// </summary>
        public uint MinorVersion
        {
            get { return this.m_uiMinorVersion; }
            set { this.m_uiMinorVersion = value; }
        }

        /// <summary>
        /// Gets and sets EDS user
        /// </summary>
        public EDSUserVersion2 EDSUser
        {
            get { return this.m_objEDSUser; }
            set { this.m_objEDSUser = value; }
        }

        /// <summary>
        /// Gets and sets WDS user
        /// </summary>
        public WDSUserVersion2 WDSUser
        {
            get { return this.m_WDSUser; }
            set { this.m_WDSUser = value; }
        }

		/// <summary>
		/// Gets and sets ListUserGuid.
		/// </summary>
		public List<string> ListUserGuid
		{
			get
			{
				return m_listUserGuid;
			}
			set
			{
				m_listUserGuid = value;
			}
		}

		/// <summary>
		/// Gets and sets m_lstQLData.
		/// </summary>
		public List<QLDataVersion2> ListQLData
		{
			get
			{
				return m_lstQLData;
			}
			set
			{
				m_lstQLData = value;
			}
		}

		/// <summary>
		/// Gets and sets m_lstQLIcon.
		/// </summary>
		public List<QLIconVersion2> LstQLIcon
		{
			get
			{
				return m_lstQLIcon;
			}
			set
			{
				m_lstQLIcon = value;
			}
		}

		/// <summary>
		/// Gets and sets m_lstQLImage.
		/// </summary>
		public List<QLImageVersion2> LstQLImage
		{
			get
			{
				return m_lstQLImage;
			}
			set
			{
				m_lstQLImage = value;
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the UserProfileVersion2 class.
		/// </summary>
		public UserProfileVersion2()
		{
			// New profiles start at version 2.3, and Clone then overwrites these values with the
			// source's.
			m_uiMajorVersion = 2;
			m_uiMinorVersion = 3;
			// Every member starts out non-null. GetHashCode still checks the two user objects for
			// null, because their setters accept null; the lists are not checked, so setting one
			// to null makes GetHashCode and Clone throw.
			m_objEDSUser = new EDSUserVersion2();
			m_WDSUser = new WDSUserVersion2();
			m_listUserGuid = new List<string>();
			m_lstQLData = new List<QLDataVersion2>();
			m_lstQLIcon = new List<QLIconVersion2>();
			m_lstQLImage = new List<QLImageVersion2>();
		}
		#endregion

		#region Override Methods
		/// <summary>
		/// Overrides the default Object.GetHashCode method.
		/// </summary>
		/// <returns>hash code (int)</returns>
		/// <sl>
		/// <li>This method generate the hash code for the complete UserProfileVersion2 data.</li>
		/// </sl>
		public override int GetHashCode()
		{
			// Local variables
			int intResult = 0;
			string strTemp = "";

			// The values are joined with no separator, so for example major 2 and minor 13 give
			// the same text as major 21 and minor 3.
			strTemp += m_uiMajorVersion.ToString().ToLower();
			strTemp += m_uiMinorVersion.ToString().ToLower();

			if (m_objEDSUser != null)
			{
				// Get the hash code of EDSUser.
				strTemp += (m_objEDSUser.GetHashCode()).ToString().ToLower();
			}

			if (m_WDSUser != null)
			{
				// Get the hash code of WDSUser.
				strTemp += (m_WDSUser.GetHashCode()).ToString().ToLower();
			}

			// Get the hash code of ListUserGuid.
			foreach (string strGuid in m_listUserGuid)
			{
				// Because of ToLower, GUIDs that differ only in case produce the same hash.
				strTemp += strGuid.ToLower();
			}

			// Get the hash code of ListQLData.
			foreach (QLDataVersion2 objQLData in m_lstQLData)
			{
				strTemp += (objQLData.GetHashCode()).ToString().ToLower();
			}

			// Get the hash code of ListQLIcon.
			foreach (QLIconVersion2 objQLIcon in m_lstQLIcon)
			{
				strTemp += (objQLIcon.GetHashCode()).ToString().ToLower();
			}

			// Get the hash code of ListQLImage.
			foreach (QLImageVersion2 objQLImage in m_lstQLImage)
			{
				strTemp += (objQLImage.GetHashCode()).ToString().ToLower();
			}

			intResult = strTemp.GetHashCode();

			return intResult;
		}

		/// <summary>
		/// Clone method.
		/// </summary>
		/// <returns>User Profile Version2 (UserProfileVersion2)</returns>
		/// <sl>
		/// <li>This method clones the UserProfileVersion2 object given.</li>
		/// </sl>
		public object Clone()
		{
			// Create new UserProfileVersion2 object.
			UserProfileVersion2 objCloneUsrProfileVersion2 = new UserProfileVersion2();

			objCloneUsrProfileVersion2.MajorVersion	= MajorVersion;
			objCloneUsrProfileVersion2.MinorVersion	= MinorVersion;
			// The user objects are shared with the clone, not copied. The lists are new lists but
			// hold the same element objects.
			objCloneUsrProfileVersion2.EDSUser	= EDSUser;
			objCloneUsrProfileVersion2.WDSUser	= WDSUser;

			// Clone ListUserGuid.
			foreach (string strGuid in m_listUserGuid)
			{
				objCloneUsrProfileVersion2.m_listUserGuid.Add(strGuid);
			}

			// Clone ListQLData.
			foreach (QLDataVersion2 objQLData in m_lstQLData)
			{
				objCloneUsrProfileVersion2.m_lstQLData.Add(objQLData);
			}

			// Clone ListQLIcon.
			foreach (QLIconVersion2 objQLIcon in m_lstQLIcon)
			{
				objCloneUsrProfileVersion2.m_lstQLIcon.Add(objQLIcon);
			}

			// Clone ListQLImage.
			foreach (QLImageVersion2 objQLImage in m_lstQLImage)
			{
				objCloneUsrProfileVersion2.m_lstQLImage.Add(objQLImage);
			}

			return objCloneUsrProfileVersion2;
		}
		#endregion
	}
}
