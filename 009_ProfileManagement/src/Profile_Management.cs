/*
 * Defines the serializable records that a profile import and export feature moves between data
 * stores, and the helpers that tie those records to Windows accounts. EDSUserVersion3,
 * QLDSUserVersion2 with its QLDataVersion2 items, and WDSUserVersion3 each stamp a major and minor
 * version in their constructors, hash by lower-casing and joining their fields, and copy
 * themselves through Clone. Account lookups go from CAccountUtilities into
 * CAccountProfileUtilities, which rebuilds a list of AccountProfile objects from the subkeys of
 * the registry ProfileList key on every query and matches user and domain names against it. The
 * account classes wrap their work in try/catch and report failure through bool results, empty
 * strings or trace log lines. CEnrollmentDatastoreVersion3 is a lazily created single instance
 * that hands imports and exports to a persistence manager.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Principal;


namespace ProfileManagement
{
    /// <summary>
    /// Summary description for UserProfileCollection version 3.
    /// </summary>
    
	
	[Serializable]
	public class UserProfileCollection
	{
		private uint m_uiMajorVersion;
		private uint m_uiMinorVersion;
		private int m_iRuntimeType;
		private int m_iBioSDKID;
		private int m_iInternal;
		private int m_iCustomID;
		private int m_iProductCode;
		private string m_strPassword;
		/// <summary>
		/// Untyped list; this class puts no constraint on what the elements are, so readers must
		/// cast them themselves.
		/// </summary>
		private ArrayList m_lstUserProfiles;

		public uint MajorVersion
		{
			get{return m_uiMajorVersion;}
			set{m_uiMajorVersion = value;}
		}

		public uint MinorVersion
		{
			get{return m_uiMinorVersion;}
			set{m_uiMinorVersion = value;}
		}

		public int RuntimeType
		{
			get{return m_iRuntimeType;}
			set{m_iRuntimeType = value;}
		}

		public int BioSDKID
		{
			get{return m_iBioSDKID;}
			set{m_iBioSDKID = value;}
		}

		public int Interanl
		{
			get{return m_iInternal;}
			set{m_iInternal = value;}
		}

		public int CustomID
		{
			get{return m_iCustomID;}
			set{m_iCustomID = value;}
		}

		public int ProductCode
		{
			get{return m_iProductCode;}
			set{m_iProductCode = value;}
		}

		public string Password
		{
			get{return m_strPassword;}
			set{m_strPassword = value;}
		}

		/// <summary>
		/// The setter replaces the whole list and accepts null; only the constructor guarantees a
		/// non-null list.
		/// </summary>
		public ArrayList UserProfiles
		{
			get{return m_lstUserProfiles;}
			set{m_lstUserProfiles = value;}
		}


		#region constructor
		public UserProfileCollection()
		{
			// Version 3.2 belongs to this collection type only; each record type below sets its
			// own version pair in its constructor.
			m_uiMajorVersion = 3;
			m_uiMinorVersion = 2;
			m_iRuntimeType = 0;
			m_iBioSDKID = 0;
			m_iInternal = 0;
			m_iCustomID = 0;
			m_iProductCode = 0;
			// Password starts as an empty string rather than null.
			m_strPassword = "";
			m_lstUserProfiles = new ArrayList();
		}
		#endregion


	}


	/// <summary>
	/// Summary description for CAccountUtilities
	/// </summary>
	public class CAccountUtilities
	{
		/// <summary>
		/// Stays null if the constructor's try fails; GetSID and GetAccount then hit a
		/// NullReferenceException, which their own catch blocks absorb, so they return "" and
		/// false.
		/// </summary>
		private CAccountProfileUtilities m_objCAccountProfileUtilities;

		public CAccountUtilities()
		{
			try
			{
				// Any exception here is caught and dropped, so constructing CAccountUtilities does
				// not throw even when the inner utilities fail to build.
				m_objCAccountProfileUtilities = new CAccountProfileUtilities();
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// Returns true when the account can be identified; strSID_out carries the SID string only
		/// on the SID path and only on success, otherwise it stays "".
		/// </summary>
		public bool IsValid(string strUserName, string strDomain, out bool bIsSIDUsed, out string strSID_out)
		{
			// IsSIDUsed returns true, so the outcome rests on the SID lookup and the name-only
			// check below is reached only if that method returns false.
			bIsSIDUsed = IsSIDUsed();
			strSID_out = "";
			bool bRet = false;
			string strSID = "";

			if (bIsSIDUsed)
			{
				strSID = GetSID(strUserName, strDomain);
				// GetSID returns "" for an unknown account, so a non-empty string is what marks a
				// found account here.
				if (IsValidSID(strSID))
				{
					strSID_out = strSID;
					bRet = true;
				}
			}
			else
			{

					if (IsValidUserName(strUserName, strDomain))
					{
						bRet = true;
					}

			}

			return bRet;
		}

		/// <summary>
		/// Both strings must be non-null and non-empty; whitespace is accepted, so " " and " "
		/// pass.
		/// </summary>
		public bool IsValidUserName(string strUserName, string strDomain)
		{
			bool bRet = false;

			if ((strUserName != null) && (strDomain != null))
			{
				if ((strUserName != "") && (strDomain != ""))
				{
					bRet = true;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Only null and "" are rejected; the string is not parsed, so any other text counts as
		/// valid.
		/// </summary>
		public bool IsValidSID(string strSID)
		{
			bool bRet = false;

			if (strSID != null)
			{
				if (strSID != "")
				{
					bRet = true;
				}
			}

			return bRet;
		}

		public bool IsSIDUsed()
		{
			return true;
		}

		/// <summary>
		/// Returns the account's SID in string form, such as "S-1-5-21-…", or "" when the account
		/// is not in the profile list or the lookup throws.
		/// </summary>
		public string GetSID(string strUserName, string strDomainName)
		{
			string strSID = "";

			try
			{
				string strSDDLForm;
				// The out string variable selects the string overload of GetAccountSID among the
				// three overloads.
				if (m_objCAccountProfileUtilities.GetAccountSID(strUserName, strDomainName, out strSDDLForm))
				{
					strSID = strSDDLForm;
				}
				else
				{
					strSID = "";
				}
			}
			catch (Exception e)
			{
			}

			return strSID;
		}

		/// <summary>
		/// Reverse of GetSID: turns a SID string back into user and domain names; both outs start
		/// as "" so callers never receive null from this layer.
		/// </summary>
		public bool GetAccount(string strSDDLForm, out string strUserName, out string strDomainName)
		{
			bool bRet = false;
			strUserName = "";
			strDomainName = "";
			try
			{
				if (m_objCAccountProfileUtilities.GetAccount(strSDDLForm, out strUserName, out strDomainName))
				{
					bRet = true;
				}
			}
			catch (Exception e)
			{
			}

			return bRet;
		}

	}


	/// <summary>
	/// Summary description for EnrollmentDatastoreUtilities version 3.
	/// </summary>
	[Serializable]
	public class EDSUserVersion3 : ICloneable
	{
		private uint m_uiMajorVersion;
		private uint m_uiMinorVersion;
		private string m_strSID;
		private string m_strUserName;
		private string m_strDomainName;
		private string m_strPassword; //private enroll data
		/// <summary>
		/// Each Is*Enabled value is held as an int and starts at 0; the class itself gives no
		/// meaning to other values.
		/// </summary>
		private int m_intIsFusEnabled;
		private int m_intIsQLEnabled;
		private int m_intIsNavEnabled;
		private int m_intIsTTLEnabled;
		private int m_intIsLEDEnabled;
		private int m_intIsWLOEnabled;
		private string m_strNickname;
		private string m_strFullName;
		private string m_strLocation;
		private string m_strEmail;
		private string m_strWebsite;
		private string m_strPhoneMobile;
		private string m_strSkypeID;

		public uint MajorVersion
		{
			get{return m_uiMajorVersion;}
			set{m_uiMajorVersion = value;}
		}

		public uint MinorVersion
		{
			get{return m_uiMinorVersion;}
			set{m_uiMinorVersion = value;}
		}


		public string SID
		{
			get{return m_strSID;}
			set{m_strSID = value;}
		}

		public string Name
		{	
			get{return m_strUserName;}
			set{m_strUserName = value;}
		}

		public string Domain
		{
			get{return m_strDomainName;}
			set{m_strDomainName = value;}
		}

		public string Password
		{
			get{return m_strPassword;}
			set{m_strPassword = value;}
		}

		public int IsFusEnabled
		{
			get{return m_intIsFusEnabled;}
			set{m_intIsFusEnabled = value;}
		}

		public int IsQLEnabled
		{
			get{return m_intIsQLEnabled;}
			set{m_intIsQLEnabled = value;}
		}

		public int IsNavEnabled
		{
			get{return m_intIsNavEnabled;}
			set{m_intIsNavEnabled = value;}
		}

		public int IsTTLEnabled
		{
			get{return m_intIsTTLEnabled;}
			set{m_intIsTTLEnabled = value;}
		}

		public int IsLEDEnabled
		{
			get{return m_intIsLEDEnabled;}
			set{m_intIsLEDEnabled = value;}
		}

		public int IsWLOEnabled
		{
			get{return m_intIsWLOEnabled;}
			set{m_intIsWLOEnabled = value;}
		}

		public string Nickname
		{
			get{return m_strNickname;}
			set{m_strNickname = value;}
		}

		public string FullName
		{
			get{return m_strFullName;}
			set{m_strFullName = value;}
		}

		public string Location
		{
			get{return m_strLocation;}
			set{m_strLocation = value;}
		}

		public string Email
		{
			get{return m_strEmail;}
			set{m_strEmail = value;}
		}

		public string Website
		{
			get{return m_strWebsite;}
			set{m_strWebsite = value;}
		}

		public string PhoneMobile
		{
			get{return m_strPhoneMobile;}
			set{m_strPhoneMobile = value;}
		}

		public string SkypeID
		{
			get{return m_strSkypeID;}
			set{m_strSkypeID = value;}
		}

		/// <summary>
		/// Every string starts as "" rather than null, so GetHashCode and Clone see non-null values
		/// unless a setter later assigns null.
		/// </summary>
		public EDSUserVersion3()
		{
			m_uiMajorVersion = 3;
			m_uiMinorVersion = 1;
			m_strSID = "";
			m_strUserName = "";
			m_strDomainName = "";
			m_strPassword = "";
			m_intIsFusEnabled = 0;
			m_intIsQLEnabled = 0;
			m_intIsNavEnabled = 0;
			m_intIsTTLEnabled = 0;
			m_intIsLEDEnabled = 0;
			m_intIsWLOEnabled = 0;
			m_strNickname = "";
			m_strFullName = "";
			m_strLocation = "";
			m_strEmail = "";
			m_strWebsite = "";
			m_strPhoneMobile = "";
			m_strSkypeID = "";
		}

		/// <summary>
		/// Builds one string from every field, lower-cased, and hashes it; for example version 3.1
		/// and name "Admin" start the string with "31" and add "admin", so "Admin" and "ADMIN" hash
		/// alike. A null string field is skipped and adds the same nothing as "".
		/// </summary>
		public override int GetHashCode()
		{
			string strHashString = "";

			// Digits are unaffected by ToLower, so the version parts enter as plain decimal text.
			strHashString = strHashString + m_uiMajorVersion.ToString().ToLower();
			strHashString = strHashString + m_uiMinorVersion.ToString().ToLower();
			if (m_strSID != null)
			{
				strHashString = strHashString + m_strSID.ToLower();
			}

			if (m_strUserName != null)
			{			
				strHashString = strHashString + m_strUserName.ToLower();
			}
                 
			if (m_strDomainName != null)
			{	
			    strHashString = strHashString + m_strDomainName.ToLower();
			}
			
			if (m_strPassword != null)
			{	
				strHashString = strHashString + m_strPassword.ToLower();
			}
			
			strHashString = strHashString + m_intIsFusEnabled.ToString().ToLower();
			strHashString = strHashString + m_intIsQLEnabled.ToString().ToLower();
			strHashString = strHashString + m_intIsNavEnabled.ToString().ToLower();
			strHashString = strHashString + m_intIsTTLEnabled.ToString().ToLower();
			strHashString = strHashString + m_intIsLEDEnabled.ToString().ToLower();
			strHashString = strHashString + m_intIsWLOEnabled.ToString().ToLower();

			if (m_strNickname != null)
			{				
				strHashString = strHashString + m_strNickname.ToLower();
			}

			if (m_strFullName != null)
			{
				strHashString = strHashString + m_strFullName.ToLower();
			}

			if (m_strLocation != null)
			{
				strHashString = strHashString + m_strLocation.ToLower();
			}

			if (m_strEmail != null)
			{
				strHashString = strHashString + m_strEmail.ToLower();
			}

			if (m_strWebsite != null)
			{
				strHashString = strHashString + m_strWebsite.ToLower();
			}

			if (m_strPhoneMobile != null)
			{
				strHashString = strHashString + m_strPhoneMobile.ToLower();
			}

			if (m_strSkypeID != null)
			{
				strHashString = strHashString + m_strSkypeID.ToLower();
			}

			// The final value is String.GetHashCode of the joined text, so it changes whenever any
			// field changes.
			int nHashCode = strHashString.GetHashCode();

			return nHashCode;
		}

		#region ICloneable Members
		/// <summary>
		/// Copies each field through its property into a fresh instance; strings are immutable and
		/// the rest are value types, so the copy and the original cannot affect each other through
		/// these fields.
		/// </summary>
		public object Clone()
		{
			EDSUserVersion3 objUser = new EDSUserVersion3();

			objUser.MajorVersion = this.MajorVersion;
			objUser.MinorVersion = this.MinorVersion;
			objUser.SID = this.SID;
			objUser.Name = this.Name;
			objUser.Domain = this.Domain;
			objUser.Password = this.Password;			
			objUser.IsFusEnabled = this.IsFusEnabled;
			objUser.IsQLEnabled = this.IsQLEnabled;
			objUser.IsNavEnabled = this.IsNavEnabled;
			objUser.IsTTLEnabled = this.IsTTLEnabled;
			objUser.IsLEDEnabled = this.IsLEDEnabled;
			objUser.IsWLOEnabled = this.IsWLOEnabled;
			objUser.Nickname = this.Nickname;
			objUser.FullName = this.FullName;
			objUser.Location = this.Location;
			objUser.Email = this.Email;
			objUser.Website = this.Website;
			objUser.PhoneMobile = this.PhoneMobile;
			objUser.SkypeID = this.SkypeID;

			return objUser;
		}
		#endregion
	}


	/// <summary>
	/// Summary description for DataTypesVersion2.
	/// </summary>
	[Serializable]
	public class QLDataVersion2 : QLIconVersion2
	{
		/// <summary>
		/// Finger type and icon database type are enums from the same module; the constructor sets
		/// FINGER_ALL_FINGERS and QLIcon_DataBase_None as defaults.
		/// </summary>
		private eFingerTypeVersion2 m_objQLDataFingerType;
		private eQLIconDataBaseTypeVersion2 m_objQLDataBaseType;

		public eFingerTypeVersion2 QLDataFingerType
		{
			get{return m_objQLDataFingerType;}
			set{m_objQLDataFingerType = value;}
		}

		public eQLIconDataBaseTypeVersion2 QLDataBaseType
		{
			get{return m_objQLDataBaseType;}
			set{m_objQLDataBaseType = value;}
		}

		public QLDataVersion2()
		{
			m_objQLDataFingerType = eFingerTypeVersion2.FINGER_ALL_FINGERS;
			m_objQLDataBaseType = eQLIconDataBaseTypeVersion2.QLIcon_DataBase_None;
		}

		/// <summary>
		/// Joins the base class hash as decimal text with the lower-cased enum member names, for
		/// example "…finger_all_fingersqlicon_database_none", then hashes the result.
		/// </summary>
		public override int GetHashCode()
		{
			string strHashString = "";

			strHashString = strHashString + base.GetHashCode().ToString().ToLower();
			strHashString = strHashString + m_objQLDataFingerType.ToString().ToLower();
			strHashString = strHashString + m_objQLDataBaseType.ToString().ToLower();

			return strHashString.GetHashCode();
		}

		#region ICloneable Members
		/// <summary>
		/// Builds a new QLDataVersion2 and copies the five inherited icon properties plus the two
		/// fields declared here.
		/// </summary>
		public object Clone()
		{
			QLDataVersion2 objQLData = new QLDataVersion2();

			objQLData.QLIconType = this.QLIconType;
			objQLData.QLIconUri = this.QLIconUri;
			objQLData.QLIconTip = this.QLIconTip;
			objQLData.QLIconLaunchPath = this.QLIconLaunchPath;
			objQLData.QLIconIsNeedSSO = this.QLIconIsNeedSSO;
			objQLData.QLDataFingerType = this.QLDataFingerType;
			objQLData.QLDataBaseType = this.QLDataBaseType;
			return objQLData;
		}
		#endregion
	}


	/// <summary>
	/// Summary description for QLDataStoreVersion2.
	/// </summary>
	[Serializable]
	public class QLDSUserVersion2 : ICloneable
	{
		private uint m_uiMajorVersion;
		private uint m_uiMinorVersion;
		private string m_strSID;
		private string m_strUserName;
		private string m_strDomainName;
		/// <summary>
		/// Private list reachable only through the methods below; AddQLData only takes
		/// QLDataVersion2, which keeps the QLDataVersion2 casts in the foreach loops valid.
		/// </summary>
		private ArrayList m_lstQLDatas;
		private CustomDataVersion2 m_objCustomData;

		public uint MajorVersion
		{
			get{return m_uiMajorVersion;}
			set{m_uiMajorVersion = value;}
		}

		public uint MinorVersion
		{
			get{return m_uiMinorVersion;}
			set{m_uiMinorVersion = value;}
		}

		public string SID
		{
			get{return m_strSID;}
			set{m_strSID = value;}
		}

		public string Name
		{
			get{return m_strUserName;}
			set{m_strUserName = value;}
		}

		public string Domain
		{
			get{return m_strDomainName;}
			set{m_strDomainName = value;}
		}

		/// <summary>
		/// Count of stored items; the items themselves are reached through GetQLData or
		/// GetAllQLDatas.
		/// </summary>
		public int QLDatasCount
		{
			get{return m_lstQLDatas.Count;}
		}

		public CustomDataVersion2 CustomBuffer
		{
			get{return m_objCustomData;}
			set{m_objCustomData = value;}
		}

		public QLDSUserVersion2()
		{
			m_uiMajorVersion = 2;
			// The constructor also creates the list and custom buffer, so neither is null on a new
			// instance.
			m_uiMinorVersion = 4;	//Version 2.4
			m_strSID = "";
			m_strUserName = "";
			m_strDomainName = "";
			m_lstQLDatas = new ArrayList();
			m_objCustomData = new CustomDataVersion2();
		}

		/// <summary>
		/// Hashes versions, names, then each item's hash in list order, then the custom buffer's
		/// hash; the same items stored in a different order give a different string and so a
		/// different hash.
		/// </summary>
		public override int GetHashCode()
		{
			string strHashString = "";

			strHashString = strHashString + m_uiMajorVersion.ToString().ToLower();
			strHashString = strHashString + m_uiMinorVersion.ToString().ToLower();
			if (m_strSID != null)
			{
				strHashString = strHashString + m_strSID.ToLower();
			}
			if (m_strUserName != null)
			{
				strHashString = strHashString + m_strUserName.ToLower();
			}
			if (m_strDomainName != null)
			{
				strHashString = strHashString + m_strDomainName.ToLower();
			}

			foreach (QLDataVersion2 objQLData in m_lstQLDatas)
			{
				strHashString = strHashString + objQLData.GetHashCode().ToString().ToLower();
			}
			
			strHashString = strHashString + m_objCustomData.GetHashCode().ToString().ToLower();

			return strHashString.GetHashCode();
		}

		#region ICloneable Members
		/// <summary>
		/// Items are copied by calling Clone on each one, while CustomBuffer is assigned directly
		/// from this instance.
		/// </summary>
		public object Clone()
		{
			QLDSUserVersion2 objUser = new QLDSUserVersion2();

			objUser.MajorVersion = this.MajorVersion;
			objUser.MinorVersion = this.MinorVersion;
			objUser.SID = this.SID;
			objUser.Name = this.Name;
			objUser.Domain = this.Domain;
			foreach (QLDataVersion2 objQLData in m_lstQLDatas)
			{
				// Writing straight into the other instance's private list is allowed because it is
				// the same class; Clone returns object, which ArrayList accepts.
				objUser.m_lstQLDatas.Add(objQLData.Clone());
			}
			objUser.CustomBuffer = this.CustomBuffer;
			
			return objUser;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Finds the first item whose URI matches case-insensitively; returns 1 and the item, or 0
		/// and null when none matches or the URI is null or empty.
		/// </summary>
		public int GetQLData(string strQLDataUri, out QLDataVersion2 objQLData_out)
		{
			int iRet = 0;
			objQLData_out = null;

			if ((strQLDataUri != null) && (strQLDataUri != ""))
			{
				foreach (QLDataVersion2 objQLData in m_lstQLDatas)
				{
					// Stored items had a non-null URI when added, since IsValidQLData rejects a
					// null or empty one.
					if (objQLData.QLIconUri.ToLower() == strQLDataUri.ToLower())
					{
						objQLData_out = objQLData;
						iRet = 1;
						break;
					}
				}
			}

			return iRet;
		}

		/// <summary>
		/// Removes the first item whose URI matches case-insensitively; returns 1 on removal, 0
		/// otherwise, and leaves any later duplicates in place.
		/// </summary>
		public int DeleteQLData(string strQLDataUri)
		{
			int iRet = 0;

			if ((strQLDataUri != null) && (strQLDataUri != ""))
			{
				foreach (QLDataVersion2 objQLData in m_lstQLDatas)
				{
					if (objQLData.QLIconUri.ToLower() == strQLDataUri.ToLower())
					{
						// The break comes right after Remove, so the enumerator is never advanced
						// over the changed list and no modification exception is raised.
						m_lstQLDatas.Remove(objQLData);
						iRet = 1;
						break;
					}
				}
			}

			return iRet;
		}

		/// <summary>
		/// Returns 1 after adding, 0 for a null item or an empty URI; an existing item with the
		/// same URI is not checked, so duplicates can be stored and lookups return the earliest.
		/// </summary>
		public int AddQLData(QLDataVersion2 objQLData)
		{
			int iRet = 0;
		
			if (IsValidQLData(objQLData) == 1)
			{
				m_lstQLDatas.Add(objQLData);
				iRet = 1;
			}

			return iRet;
		}

		/// <summary>
		/// The out list is always a new ArrayList holding the same item objects; clearing it leaves
		/// the store alone, but editing an item changes the stored one. Returns 0 with an empty
		/// list when nothing is stored.
		/// </summary>
		public int GetAllQLDatas(out ArrayList lstQLDatas_out)
		{
			lstQLDatas_out = new ArrayList();
			int iRet = 0;

			if (m_lstQLDatas.Count > 0)
			{
				foreach (QLDataVersion2 objQLData in m_lstQLDatas)
				{
					lstQLDatas_out.Add(objQLData);
				}
				iRet = 1;
			}

			return iRet;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Uses 1 and 0 as its true and false, matching the int results of the public methods.
		/// </summary>
		private int IsValidQLData(QLDataVersion2 objQLData)
		{
			int iRet = 0;

			if (objQLData != null)
			{
				if ((objQLData.QLIconUri != null) && (objQLData.QLIconUri != ""))
				{
					iRet = 1;
				}
			}

			return iRet;
		}

		#endregion
	}

	/// <summary>
	/// Summary description for AccountProfile.
	/// Encapsulates account and domain name related methods into one account profile class.
	/// </summary>
	public class AccountProfile
	{
		/// <summary>
		/// Runs once, before the type is first used, so the constructors below can log; a failing
		/// LogFile.Setup is ignored.
		/// </summary>
		static AccountProfile()
		{
			try
			{
				LogFile.Setup();
			}
			catch(Exception e)
			{

			}
		}

		public SecurityIdentifier AccountSID
		{
			get{return m_objAccountSID;}
		}

		public NTAccount AccountNTAccount
		{
			get{return m_objAccountNTAccount;}
		}

		public string AccountUserName
		{
			get{return m_strAccountUserName;}
		}

		public string AccountDomainName
		{
			get{return m_strAccountDomainName;}
		}

		//
		//Fields
		//
		private bool m_bIsLocalAccount = true;
		/// <summary>
		/// Defaults to true, so a profile whose constructor failed before the name comparison still
		/// reports itself as local.
		/// </summary>
		public bool IsLocalAccount
		{
			get{return m_bIsLocalAccount;}
		}

		private SecurityIdentifier	m_objAccountSID;
		private NTAccount			m_objAccountNTAccount;
		private string				m_strAccountUserName;
		private string				m_strAccountDomainName;

		//
		//Constructors
		//
		internal AccountProfile(string sddlForm)
		{
			// Parses the SID string, translates it to a DOMAIN\name account and splits it; any
			// failure is logged and leaves the fields at their defaults instead of throwing.
			try
			{
				//Obtain Security Identifier and Account Info
				m_objAccountSID = new SecurityIdentifier(sddlForm);
				m_objAccountNTAccount = (NTAccount)(m_objAccountSID.Translate(typeof(NTAccount)));

				m_strAccountDomainName = (m_objAccountNTAccount.Value).Split('\\')[0];
				m_strAccountUserName = (m_objAccountNTAccount.Value).Split('\\')[1];

				//Check whether account is local or domain account
				if (m_strAccountDomainName.ToLower() == GetMachineName().ToLower())
				{
					m_bIsLocalAccount = true;
				}
				else
				{
					m_bIsLocalAccount = false;
				}
			}
			catch (Exception e)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in AccountProfile::AccountProfile():", e.Message);
			}
		}

		/// <summary>
		/// Creates a profile with null SID, account and names; GetAccountProfile hands one back as
		/// its out value when nothing matches.
		/// </summary>
		protected internal AccountProfile()
		{
		}

		//
		//Methods
		//

		private string GetDomainSID()
		{
			// Takes the account domain SID of the identity the process runs under; if that user
			// has no domain SID the dereference throws and "" is returned.
			string strDomainSID = "";
			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering AccountProfile::GetDomainSID()");

				WindowsIdentity objLoginUser = WindowsIdentity.GetCurrent();
				strDomainSID = objLoginUser.User.AccountDomainSid.ToString();
			}
			catch (Exception e)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in AccountProfile::GetDomainSID():", e.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting AccountProfile::GetDomainSID()");
			}
			return strDomainSID ; 
		} 

		/// <summary>
		/// A failure to read the machine name yields "", which makes the local-account comparison
		/// in the constructor false unless the domain is also "".
		/// </summary>
		private string GetMachineName()
		{
			string strMachineName = "";
			try
			{	
				strMachineName = Environment.MachineName;
			}
			catch (Exception e)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in AccountProfile::GetMachineName():", e.Message);
			}
			return strMachineName;
		}
	}

	/// <summary>
	/// Summary description for CAccountProfileUtilities.
	/// </summary>
	public class CAccountProfileUtilities
	{

		/// <summary>
		/// Creates the profile list and registry helper, then sets up logging; a failure here is
		/// dropped and can leave the fields null.
		/// </summary>
		public CAccountProfileUtilities()
		{
			try
			{
				m_lstobjAcctProfiles = new List<AccountProfile>();
				m_objregservice= new CRegistryServices();
				LogFile.Setup();
			}
			catch(Exception e)
			{

			}
		}

		/// <summary>
		/// Looks up the account by exact, case-sensitive user and domain match against a freshly
		/// built profile list; objSID stays null when not found.
		/// </summary>
		public bool GetAccountSID(string strUserName, string strDomainName, out SecurityIdentifier objSID)
		{
			bool bRet = false;
			objSID = null;

			try
			{
				//Get the Account Profile List
				GetAccountProfileList(out m_lstobjAcctProfiles);
				foreach (AccountProfile objAccount in m_lstobjAcctProfiles)
				{
					if ((strUserName == objAccount.AccountUserName) && (strDomainName == objAccount.AccountDomainName))
					{
						objSID = objAccount.AccountSID;
						bRet = true;
						break;
					}
				}
			}
			catch (Exception e)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CAccountProfileUtilities::GetAccountSID(string,string,out SecurityIdentifier):",e.Message);
			}

			return bRet;
		}

		public bool GetAccountSID(string strUserName, string strDomainName, out byte[] bySID, out int iSIDSize)
		{
			bool bRet = false;
			// MaxBinaryLength is the largest binary SID size, so the buffer fits any SID written
			// into it.
			byte[] m_bySID = new byte[SecurityIdentifier.MaxBinaryLength];
			bySID = null;
			iSIDSize = 0;

			try
			{
				//Get the Account Profile List
				GetAccountProfileList(out m_lstobjAcctProfiles);
				foreach (AccountProfile objAccount in m_lstobjAcctProfiles)
				{
					if ((strUserName == objAccount.AccountUserName) && (strDomainName == objAccount.AccountDomainName))
					{
						// Writes the SID's binary form at offset 0; only the first iSIDSize bytes
						// are meaningful and the rest of the buffer stays zero.
						objAccount.AccountSID.GetBinaryForm(m_bySID,0);
						bySID = m_bySID;
						// For a SID with five sub-authorities the binary length is 8 + 4 × 5 = 28
						// bytes.
						iSIDSize = objAccount.AccountSID.BinaryLength;
						bRet = true;
						break;
					}
				}
			}
			catch (Exception e)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CAccountProfileUtilities::GetAccountSID(string,string,out byte[],out int):",e.Message);
			}

			return bRet;
		}

		//
		//SDDL-Security Descriptor Definition Language
		//Refer to this Link for more information about SDDL form
		//http://msdn.microsoft.com/library/default.asp?url=/library/en-us/security/security/security_descriptor_string_format.asp#top
		//strUserName and strDomainName format to SDDL form: D:(AceType;AceFlags;Rights;ObjectGuid;InheritObjectGuid;SID)
		//


		public bool GetAccountSID(string strUserName, string strDomainName, out string strSDDLForm)
		{
			// Same lookup as the other overloads, returning the SID through
			// SecurityIdentifier.ToString, for example "S-1-5-21-…", or "" when no profile
			// matches.
			bool bRet = false;
			strSDDLForm  = "";

			try
			{
				//Get the Account Profile List
				GetAccountProfileList(out m_lstobjAcctProfiles);
				foreach (AccountProfile objAccount in m_lstobjAcctProfiles)
				{
					if ((strUserName == objAccount.AccountUserName) && (strDomainName == objAccount.AccountDomainName))
					{
						strSDDLForm = objAccount.AccountSID.ToString();
						bRet = true;
						break;
					}
				}
			}
			catch (Exception e)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CAccountProfileUtilities::GetAccountSID(string,string,out string):",e.Message);
			}
			return bRet;
		}

		//
		//Overload function which takes in the SDDL form and return username and domainname strings
		//
		public bool GetAccount(string strSDDLForm, out string strUserName, out string strDomainName)
		{
			// Parses the SID string and translates it to an account name; a malformed SID string
			// makes the SecurityIdentifier constructor throw, which the outer catch logs,
			// returning false.
			bool bRet = false;
			strUserName = "";
			strDomainName = "";
			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace,"Entering CAccountProfileUtilities::GetAccount(string,out string,out string)");
				SecurityIdentifier objSID = new SecurityIdentifier(strSDDLForm);

				NTAccount objNTAccount = null;
				// Checks that NTAccount is a supported translation target before calling
				// Translate.
				if (objSID.IsValidTargetType(typeof(NTAccount)))
				{
					try
					{
						// Translate can throw when the SID maps to no account; the inner catch
						// logs the SID string and leaves the result false.
						objNTAccount = (NTAccount)(objSID.Translate(typeof(NTAccount)));
						strDomainName = (objNTAccount.Value).Split('\\')[0];
						strUserName = (objNTAccount.Value).Split('\\')[1];
						bRet = true;
					}
					catch (Exception e)
					{
						LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Account SID Translate NTAccount Failed:",strSDDLForm);
					}
				}
			}
			catch (Exception e)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CAccountProfileUtilities::GetAccount(string,out string,out string):",e.Message);
			}
			finally
			{
				// The finally block logs the exit and result on both the success and failure
				// paths.
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace,"Exiting CAccountProfileUtilities::GetAccount(string,out string,out string) With bRet =", bRet.ToString());
			}
			return bRet;
		}

		//
		//Get Account Profile according to User Name and Domain Name
		//
		public bool GetAccountProfile(string strUserName, string strDomainName, out AccountProfile objAcctProfile)
		{
			bool bRet = false;
			// The out value starts as an empty profile, so callers get a non-null object even when
			// the result is false.
			objAcctProfile = new AccountProfile();
			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace,"Entering CAccountProfileUtilities::GetAccountProfile()");
				//Get the Account Profile List
				GetAccountProfileList(out m_lstobjAcctProfiles);
				foreach (AccountProfile objAccount in m_lstobjAcctProfiles)
				{
					// Matching is exact and case-sensitive here, unlike the lower-cased
					// comparisons used by the data store records.
					if ((strUserName == objAccount.AccountUserName) && (strDomainName == objAccount.AccountDomainName))
					{
						objAcctProfile = objAccount;
						bRet = true;
						break;
					}
				}
			}
			catch (Exception e)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CAccountProfileUtilities::GetAccountProfile():",e.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace,"Exiting CAccountProfileUtilities::GetAccountProfile() With bRet =", bRet.ToString());
			}
			return bRet;
		}

		#region Private Methods
		/// <summary>
		/// Rebuilds the account list from scratch: each subkey name under the machine's ProfileList
		/// key is treated as a SID string, and only those that parse and translate to an account
		/// become AccountProfile entries.
		/// </summary>
		private void GetAccountProfileList(out List<AccountProfile> lstobjAcctProfiles)
		{
			//Initialize
			lstobjAcctProfiles = new List<AccountProfile>();

			try
			{
				AccountProfile objAcctFromList = null;
				SecurityIdentifier objSID = null;

				//Get the subkey names of the "ProfileList" key
				string [] strAcctsFromRegistry;

				#region Get the Account Profile List
				//Get all the subkey names of ProfileList Key that stores Security Identifiers of all Accounts in the machine
				if (m_objregservice.GetSubKeyNames((int)RegistryRootKeys.HKLM, @"Software\Microsoft\Windows NT\CurrentVersion\ProfileList", out strAcctsFromRegistry))
				{
					// Entries are checked one by one inside their own try, so one bad subkey is
					// logged and skipped without stopping the rest.
					foreach (string Account in strAcctsFromRegistry)
					{
						try
						{
							//Validate sddl form
							objSID = new SecurityIdentifier(Account);
							// Subkey names that are not valid SID strings throw in the
							// SecurityIdentifier constructor and land in the outer per-entry
							// catch.
							if (objSID.IsValidTargetType(typeof(NTAccount)))
							{
								//Get the NT Account of this Security Identifier
								try
								{
									// The translation acts as a filter: SIDs that no longer map to
									// an account are logged and left out of the list.
									NTAccount objNTAccount = (NTAccount)(objSID.Translate(typeof(NTAccount)));
									
									//Add to the In-Memory List
									objAcctFromList = new AccountProfile(Account);
									// The AccountProfile constructor translates the same SID again
									// to fill its name fields.
									lstobjAcctProfiles.Add(objAcctFromList);
								}
								catch (Exception e)
								{
									LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Account SID Translate NTAccount Failed:",Account);
								}
							}
						}
						catch (Exception e)
						{
							LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Account SID Is not a valid NTAccount:",Account);
						}
					}
				}
				#endregion
			}
			catch (Exception e)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CAccountProfileUtilities::GetAccountProfileList():",e.Message);
			}

		}
		#endregion

		#region Fields
		/// <summary>
		/// Replaced on each lookup by GetAccountProfileList through its out parameter, so it only
		/// holds the most recent snapshot.
		/// </summary>
		private List<AccountProfile> m_lstobjAcctProfiles;  //Account Profile List Field
		/// <summary>
		/// Registry helper whose GetSubKeyNames supplies the ProfileList subkey names.
		/// </summary>
		private CRegistryServices m_objregservice;
		#endregion
	}

	/// <summary>
	/// Summary description for WebsiteLogOnDataStoreVersion3.
	/// </summary>
	[Serializable]
	public class WDSUserVersion3 :ICloneable
	{
		private uint m_uiMajorVersion;
		private uint m_uiMinorVersion;
		private string m_strSID;
		private string m_strUserName;
		private string m_strDomainName;
		/// <summary>
		/// Private list of website entries, reached only through the methods below and keyed by
		/// each entry's Domain.
		/// </summary>
		private ArrayList m_lstWebsites;

		public uint MajorVersion
		{
			get{return m_uiMajorVersion;}
			set{m_uiMajorVersion = value;}
		}

		public uint MinorVersion
		{
			get{return m_uiMinorVersion;}
			set{m_uiMinorVersion = value;}
		}

		public string SID
		{
			get{return m_strSID;}
			set{m_strSID = value;}
		}

		public string Name
		{
			get{return m_strUserName;}
			set{m_strUserName = value;}
		}

		public string Domain
		{
			get{return m_strDomainName;}
			set{m_strDomainName = value;}
		}

		public int WebsitesCount
		{
			get{return m_lstWebsites.Count;}
		}

		public WDSUserVersion3()
		{
			m_uiMajorVersion = 3;
			m_uiMinorVersion = 2;	//Add Ciphertext data support in this version.
			m_strSID = "";
			m_strUserName = "";
			m_strDomainName = "";
			m_lstWebsites = new ArrayList();
		}

		/// <summary>
		/// Same scheme as the other records: versions, lower-cased names, then each website's hash
		/// in list order, joined and hashed.
		/// </summary>
		public override int GetHashCode()
		{
			int nRet = 0;
			string strHashString = "";

			//output the version
			strHashString = strHashString + m_uiMajorVersion.ToString().ToLower();
			strHashString = strHashString + m_uiMinorVersion.ToString().ToLower();
			if (m_strSID != null)
			{
				strHashString = strHashString + m_strSID.ToLower();
			}
			if (m_strUserName != null)
			{
				strHashString = strHashString + m_strUserName.ToLower();
			}
			if (m_strDomainName != null)
			{
				strHashString = strHashString + m_strDomainName.ToLower();
			}

			foreach (WDSWebsiteVersion3 objWDSWebsite in m_lstWebsites)
			{
				strHashString = strHashString + objWDSWebsite.GetHashCode().ToString().ToLower();
			}

			nRet = strHashString.GetHashCode();
			return nRet;
		}

		#region ICloneable Members
		/// <summary>
		/// Website entries are copied by calling Clone on each and adding the result to the new
		/// instance's private list.
		/// </summary>
		public object Clone()
		{
			WDSUserVersion3 objUser = new WDSUserVersion3();

			objUser.MajorVersion = this.MajorVersion;
			objUser.MinorVersion = this.MinorVersion;
			objUser.SID = this.SID;
			objUser.Name = this.Name;
			objUser.Domain = this.Domain;
			foreach (WDSWebsiteVersion3 objWDSWebsite in m_lstWebsites)
			{
				objUser.m_lstWebsites.Add(objWDSWebsite.Clone());
			}

			return objUser;
		}
		#endregion

		/// <summary>
		/// Returns the first website whose Domain matches case-insensitively, with 1, or null and 0
		/// when none matches or the key is null or empty.
		/// </summary>
		public int GetWebsite(string strDomain, out WDSWebsiteVersion3 objWebsite_out)
		{
			int iRet = 0;
			objWebsite_out = null;

			if ((strDomain != null) && (strDomain != ""))
			{
				foreach (WDSWebsiteVersion3 objWebsite in m_lstWebsites)
				{
					if (objWebsite.Domain.ToLower() == strDomain.ToLower())
					{
						objWebsite_out = objWebsite;
						iRet = 1;
						break;
					}
				}
			}

			return iRet;
		}

		public int DeleteWebsite(string strDomain)
		{
			int iRet = 0;

			if ((strDomain != null) && (strDomain != ""))
			{
				foreach (WDSWebsiteVersion3 objWebsite in m_lstWebsites)
				{
					if (objWebsite.Domain.ToLower() == strDomain.ToLower())
					{
						// Breaking immediately after Remove keeps the foreach from advancing over
						// the changed list.
						m_lstWebsites.Remove(objWebsite);
						iRet = 1;
						break;
					}
				}
			}

			return iRet;
		}

		/// <summary>
		/// Accepts any entry with a non-empty Domain; an existing entry with the same domain is not
		/// checked, so duplicates can be stored and GetWebsite returns the earliest.
		/// </summary>
		public int AddWebsite(WDSWebsiteVersion3 objWebsite)
		{
			int iRet = 0;
		
			if (IsValidWebsite(objWebsite) == 1)
			{
				m_lstWebsites.Add(objWebsite);
				iRet = 1;
			}

			return iRet;
		}

		/// <summary>
		/// The out list is always new and holds the same entry objects; returns 0 with an empty
		/// list when there are no websites.
		/// </summary>
		public int GetAllWebsites(out ArrayList lstWebsite_out)
		{
			lstWebsite_out = new ArrayList();
			int iRet = 0;

			if (m_lstWebsites.Count > 0)
			{
				foreach (WDSWebsiteVersion3 objWebsite in m_lstWebsites)
				{
					lstWebsite_out.Add(objWebsite);
				}
				iRet = 1;
			}
			
			return iRet;
		}

		//private methods
		private int IsValidWebsite(WDSWebsiteVersion3 objWDSWebsite)
		{
			// An entry is valid only when it exists and has a non-null, non-empty Domain, the key
			// the lookups use.
			int iRet = 0;

			if (objWDSWebsite != null)
			{
				if ((objWDSWebsite.Domain != null) && (objWDSWebsite.Domain != ""))
				{
					iRet = 1;
				}
			}

			return iRet;
		}
	}

	#region public interface
	/// <summary>
	/// The interface of the EnrolmentDataStore module
	/// </summary>
	public interface IEnrollmentDatastoreVersion3
	{
		//import user's profile from the file to *.DAT
		int ImportProfile(EDSUserVersion3 objUser);

		//export user's profile from the *.DAT file
		int ExportProfile(string strUser, string strDomain, out EDSUserVersion3 objUser_out);
	}

	/// <summary>
	/// The interface of the ShortcutDataStore module
	/// </summary>
	public interface IShortcutDatastoreVersion3
	{
		//import user's profile from the file to *.DAT
		int ImportProfile(SDSUserVersion3 objUser);

		//export user's profile from the *.DAT file
		int ExportProfile(string strUser, string strDomain, out SDSUserVersion3 objUser_out);
	}

	/// <summary>
	/// The interface of the WebsiteLogOnDataStore module
	/// </summary>
	public interface IWebsiteLogOnDatastoreVersion3
	{
		//import user's profile from the file to *.DAT
		//Add a flag for user can chose overwritting or not
		//If the username or domain not the same, the conflict can be solved by overwritting.
		int ImportProfile(WDSUserVersion3 objUser, int iIsOverWrite);

		//export user's profile from the *.DAT file
		int ExportProfile(string strUser, string strDomain, out WDSUserVersion3 objUser_out);
	}
	#endregion

	#region public classes
	/// <summary>
	/// Now it is singleton class, sharing EnrollmentDatastore data.
	/// It provides the interface of EnrollmentDatastore module
	/// </summary>
	public class CEnrollmentDatastoreVersion3 : IEnrollmentDatastoreVersion3
	{
		/// <summary>
		/// Lazily created shared instance; the protected constructor keeps other classes from
		/// creating their own outside a subclass.
		/// </summary>
		private static CEnrollmentDatastoreVersion3 m_EDSInstance;

		protected CEnrollmentDatastoreVersion3()
		{
		}

		/// <summary>
		/// Creates the instance on the first call and returns that same object on every later call.
		/// </summary>
		public static CEnrollmentDatastoreVersion3 GetInstance()
		{
			if (m_EDSInstance == null)
			{
				m_EDSInstance = new CEnrollmentDatastoreVersion3();
			}

			return m_EDSInstance;
		}

		#region IEnrollmentDatastore Members
		/// <summary>
		/// Forwards to the persistence manager's Commit and returns its int result unchanged.
		/// </summary>
		public int ImportProfile(EDSUserVersion3 objUser)
		{
			return CEDSPersistenceManagerVersion3.GetInstance().Commit(objUser);
		}

		/// <summary>
		/// Forwards to the persistence manager's GetUser, which fills objUser_export and supplies
		/// the int result.
		/// </summary>
		public int ExportProfile(string strUserName, string strDomainName, out EDSUserVersion3 objUser_export)
		{
			return CEDSPersistenceManagerVersion3.GetInstance().GetUser(strUserName, strDomainName, out objUser_export);
		}
		#endregion

	}
	#endregion

	#region
	public interface IProfileManagement
	{
		/// <summary>
		/// Takes a password, file name and flags, reports the flags that actually applied through
		/// ieffectiveflags, and returns a UserProfileStatus.
		/// </summary>
		UserProfileStatus ImportUserProfile(string strpassword, string strfilename, int iflags, out int ieffectiveflags);
		UserProfileStatus ExportUserProfile(string strpassword, string strfilename);
	}
	#endregion

	/// <summary>
	/// Passed as an int to the registry helper; the shown code uses only HKLM.
	/// </summary>
	public enum RegistryRootKeys
	{
		HKLM = 0,
		HKCU = 1,
		HKCR = 2,
	}

	/// <summary>
	/// Import failures use 1 to 4, the export file error uses 100, and 99999 is the general error.
	/// </summary>
	public enum UserProfileStatus
	{
		Success = 0,
		ImportCRCCheckError = 1,
		ImportPasswordError = 2,
		ImportUnknownProfileVersionError = 3,
		ImportMissReferencedDLLError = 4,
		ExportCreateFileError = 100,
		Error = 99999
	}
}
