/*
 * A single shared instance exports the process user's settings from three datastores (website
 * logon, shortcut, enrollment) into one profile collection, which CPMPersistentManager writes to a
 * password-protected file, and imports such a file back. Export runs the three datastore exports
 * in a fixed order, and each success gates the next step, so a failure anywhere means nothing is
 * saved. Import loads the file and takes its first profile. When the account check reports the SID
 * case, that profile is rebound to the current account through DataBaseConvert. Each datastore is
 * then imported on its own, and the ones that worked are reported through ieffectiveflags.
 */
using System;
using System.Security.Principal;
using Microsoft.Win32;

namespace ProfileManagement
{
	/// <summary>
	/// CProfileManagement class.
	/// </summary>
	public class CProfileManagement : IProfileManagement
	{
		#region Variables

		/// <summary>
		/// Instance of CProfileManagement
		/// </summary>
        private static CProfileManagement m_objprofilemgr;

		/// <summary>
		/// Instance of CAccountUtilities
		/// </summary>
		private CAccountUtilities m_objCAccountUtilities;

		/// <summary>
		/// Instance of CRegistryServices
		/// </summary>
		private CRegistryServices m_objregservice;

		/// <summary>
		/// m_strSyraRiaRegistryKey
		/// </summary>
		private string m_strSyraRiaRegistryKey;

		/// <summary>
		/// Current user name
		/// </summary>
		private string m_strUserName = "";

		/// <summary>
		/// Current domain name
		/// </summary>
		private string m_strDomainName = "";

		#endregion

		#region Constructor
		/// <summary>
		/// Construct function
		/// </summary>
        protected CProfileManagement()
		{			
			// Any exception during setup is swallowed, so GetInstance always returns an object.
			try
			{
				// Init values
				m_strUserName = System.Environment.UserName;
				// The user name and domain are read once here, so every later export and import
				// uses the identity of the process at the first GetInstance call.
				m_strDomainName = System.Environment.UserDomainName;
				m_objCAccountUtilities = new CAccountUtilities();
				m_objregservice = new CRegistryServices();
				// Registry path under HKLM that ExportUserProfile reads the CustomId and
				// ProductCode DWORD values from.
				m_strSyraRiaRegistryKey = @"Software\RenviNia\SyraRia";

				//File Log
				LogFile.Setup();
			}
			catch (System.Exception)
			{			
			}
		}
		#endregion

		#region Get instance method

		/// <summary>
		/// Get instance of class and initialize all the variables to default values.
		/// </summary>
		/// <returns>CProfileManagement instance</returns>
		public static CProfileManagement GetInstance()
	    {
            // If m_objprofilemgr is NULL then yes create new one 
            // and return the new one otherwise
            // return the same previous instance
            if (m_objprofilemgr == null)
            {
                // Created on the first call only; later calls return this same object.
                m_objprofilemgr = new CProfileManagement();
            }

            return m_objprofilemgr;
	    }

	    #endregion

		#region Facade methods

		/// <summary>
		/// Export all local config related to current login user.
		/// </summary>
		/// <param name="strpassword">password</param>
		/// <param name="strfilename">filename</param>
		/// <returns>Operation Result</returns>
		public UserProfileStatus ExportUserProfile(string strpassword, string strfilename)
		{
			// Init local variables
			UserProfileStatus eStatus = UserProfileStatus.Error;

			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CProfileManagement::ExportUserProfile()");
				// Alloc UserProfile
				UserProfileVersion3 objTSUserProfile = new UserProfileVersion3();
				// Collection written to the file; it holds exactly one profile for the current
				// user.
				UserProfileCollection objCssUserCollection = new UserProfileCollection();
				
				EDSUserVersion3 objEDSUser = null;
				WDSUserVersion3 objWDSUser = null;
				SDSUserVersion3 objSDSUser = null;
				// Flow flag shared by all export steps: 1 means every step so far succeeded, and
				// any other value skips the remaining steps.
				int iflowstatus = 0;

				// 1.Set WDSUser
				iflowstatus = CWebsiteLogOnDatastoreVersion3.GetInstance().ExportProfile(m_strUserName,
					m_strDomainName, out objWDSUser);

				// A failed WDS export leaves iflowstatus not equal to 1, which skips the SDS, EDS
				// and save steps, so eStatus stays Error.
				if (iflowstatus == 1)
				{
					LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Export WDS Successfully");
					objTSUserProfile.WDSUser = objWDSUser;
				}

				// 2.Set SDSUser
				if (iflowstatus == 1)
				{
					// Each later step first resets the flag, then replaces it with its own export
					// result.
					iflowstatus = 0;
					iflowstatus = CShortcutDatastoreVersion3.GetInstance().ExportProfile(m_strUserName,
						m_strDomainName, out objSDSUser);
					if (iflowstatus == 1)
					{
						LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Export SDS Successfully");
						objTSUserProfile.SDSUser = objSDSUser;
					}
				}

				// 3.Set EDSUser
				if (iflowstatus == 1)
				{
					iflowstatus = 0;
					// EDS is exported last; only when it also returns 1 is the profile added to
					// the collection and saved.
					iflowstatus = CEnrollmentDatastoreVersion3.GetInstance().ExportProfile(m_strUserName,
						m_strDomainName, out objEDSUser);
					if (iflowstatus == 1)
					{
						LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Export EDS Successfully");
						objTSUserProfile.EDSUser = objEDSUser;
					}
				}

				// 4.Save to File
				if (iflowstatus == 1)
				{
					// 1.Copy to UserProfileCollection
					objCssUserCollection.UserProfiles.Add(objTSUserProfile);

					// 2.File version
					if (IntPtr.Size == 8) //64 Bit
					{
						// IntPtr.Size reports the process bitness: 8 bytes on a 64-bit process, 4
						// on a 32-bit one. Any other size leaves RuntimeType at the collection's
						// default.
						LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "64 Bit Runtime");
						objCssUserCollection.RuntimeType = (int)CSSRuntimeTypeVersion2.CSS_RuntimeType_64Bit;
					}
					else if (IntPtr.Size == 4) //32 Bit
					{
						LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "32 Bit Runtime");
						objCssUserCollection.RuntimeType = (int)CSSRuntimeTypeVersion2.CSS_RuntimeType_32Bit;
					}
				
					// 3.BioSDKID
					objCssUserCollection.BioSDKID = (int)CSSBioSDKIDVersion2.BioSDKID_BioAPIV1_0;

					// 4.CustomID,Get From Registry
					objCssUserCollection.CustomID = m_objregservice.GetValue((int)RegistryRootKeys.HKLM,
						m_strSyraRiaRegistryKey, "CustomId", RegistryValueKind.DWord);

					// 5.ProductCode
					objCssUserCollection.ProductCode = m_objregservice.GetValue((int)RegistryRootKeys.HKLM,
						m_strSyraRiaRegistryKey, "ProductCode", RegistryValueKind.DWord);

					// 6.Password
					objCssUserCollection.Password = strpassword;	

					// 7.Save to File
					if (CPMPersistentManager.GetInstance().Save(objCssUserCollection, strpassword, strfilename)==UserProfileStatus.Success)
					{
						// Success is reported only when the file save itself returns Success; an
						// earlier failure keeps the initial Error.
						eStatus = UserProfileStatus.Success;
					}
				}	
			}
			catch(System.Exception ex)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CProfileManagement::ExportUserProfile():", ex.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CProfileManagement::ExportUserProfile() With eStatus =", eStatus.ToString());
			}

			// Exceptions are logged in the catch block, never rethrown, so callers see only the
			// returned status.
			return eStatus;
		}

		/// <summary>
		/// Import all config from file.
		/// </summary>
		/// <param name="strpassword">password</param>
		/// <param name="strfilename">filename</param>
		/// <param name="iflags">flags</param>
		/// <param name="ieffectiveflags">Effective flags</param>
		/// <returns>Operation Result</returns>
		public UserProfileStatus ImportUserProfile(string strpassword, string strfilename, int iflags, out int ieffectiveflags)
		{
			// Init local variables
			UserProfileStatus eStatus = UserProfileStatus.Error;
			int iEnrollmentFlag = 0;
			int iWLOFlag = 0;
			// The out value starts at 0 and gains one bit per datastore that imports successfully.
			ieffectiveflags =0;
			
			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CProfileManagement::ImportUserProfile()");

				// 1.Load From File
				UserProfileCollection objPOLIUserCollection = null;
				// eStatus comes only from loading the file. A successful load returns Success even
				// when no datastore imports, so callers must check ieffectiveflags to see what was
				// applied.
				eStatus = CPMPersistentManager.GetInstance().Load(strpassword, strfilename, out objPOLIUserCollection);

				// 2.Get User
				if (eStatus == UserProfileStatus.Success)
				{
					LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Load Profile Successfully");
					UserProfileVersion3 objTSUserProfile = null;

					// 2.GetUser:Save DataBase
					if (GetUser(objPOLIUserCollection, out objTSUserProfile)==1)
					{
						LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "GetUser Successfully");
						// Get Flags
						iEnrollmentFlag =  iflags & (int)PM_FLAGS.PM_ImportFlags_Enrollment;
						// The WLO bit is masked and shifted right by one before it is passed to
						// the WDS import, while the enrollment bit is only masked and tested
						// against zero.
						iWLOFlag = (iflags & (int)PM_FLAGS.PM_ImportFlags_WLO) >> 1;

						// 2.1 Import SDS
						int iflowstatus = 0;
						// The three imports are independent: a missing or failed SDS import does
						// not stop the WDS or EDS imports.
						if (objTSUserProfile.SDSUser != null)
						{
							iflowstatus = CShortcutDatastoreVersion3.GetInstance().ImportProfile(objTSUserProfile.SDSUser);
							if (iflowstatus == 1)
							{
								LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Import SDS Successfully");
								ieffectiveflags = ieffectiveflags | (int)PM_FLAGS.PM_ImportFlags_SDS;
							}
						}

						// 2.2 Import WDS
						iflowstatus = 0;
						if (objTSUserProfile.WDSUser != null)
						{
							iflowstatus = CWebsiteLogOnDatastoreVersion3.GetInstance().ImportProfile(objTSUserProfile.WDSUser, iWLOFlag);
							if (iflowstatus == 1)
							{
								LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Import WDS Successfully");
								ieffectiveflags = ieffectiveflags | (int)PM_FLAGS.PM_ImportFlags_WDS;
							}
						}

						// 2.3 Import EDS
						iflowstatus = 0;
						// Enrollment data is imported only if the caller set the enrollment flag
						// in iflags; otherwise its bit is never added to ieffectiveflags.
						if ((objTSUserProfile.EDSUser != null) && (iEnrollmentFlag != 0))
						{
							iflowstatus = CEnrollmentDatastoreVersion3.GetInstance().ImportProfile(objTSUserProfile.EDSUser);
							if (iflowstatus == 1)
							{
								LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Import EDS Successfully");
								ieffectiveflags = ieffectiveflags | (int)PM_FLAGS.PM_ImportFlags_Enrollment;
							}
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CProfileManagement::ImportUserProfile():", ex.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CProfileManagement::ImportUserProfile() With eStatus =", eStatus.ToString());
			}

			return eStatus;
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// ProfileManagement GetUser: Gets the user from UserCollection.
		/// </summary>
		/// <param name="objUserCollection">UserCollection
		/// </param>
		/// <param name="objTSUserProfile">object of UserClass
		/// </param>
		/// <returns>1 UserExist otherwise 0
		/// </returns>
		/// <sl>
		/// <li>This method returns the UserProfileVersion3 class object for given user profile collection
		/// </li> 
		/// </sl>
		public int GetUser(UserProfileCollection objUserCollection, out UserProfileVersion3 objTSUserProfile)
		{	
			// Local variable
			int iflowstatus = 0;
			objTSUserProfile = null;

			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CProfileManagement::GetUser()");

				// Get Collection
				UserProfileCollection objConvertUserCollection = null;
				// A null collection skips everything, and the method returns 0.
				if (objUserCollection != null)
				{
					// DataBaseConvert returns true only when it built a rebound copy; otherwise
					// the loaded collection is used unchanged.
					if (DataBaseConvert(m_strUserName, m_strDomainName, objUserCollection, out objConvertUserCollection))
					{
						// Convert and save
						LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Convert successfully");
					}
					else
					{
						LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Don\'t need Convert");
						objConvertUserCollection = objUserCollection;
					}

					// Get User
					objTSUserProfile = (UserProfileVersion3)objConvertUserCollection.UserProfiles[0];
					iflowstatus = 1;
				}
			}
			catch(System.Exception ex)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CProfileManagement::GetUser():", ex.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CProfileManagement::GetUser() With intResult =", iflowstatus.ToString());
			}

			return iflowstatus;
		}

		/// <summary>
		/// Convert User:Convert UserProfile with UserName and Domain to UserProfileCollection
		/// </summary>
		/// <param name="strUserName">string</param>
		/// <param name="strDomainName">string</param>
		/// <param name="preUserCollection">UserProfileCollection</param>
		/// <param name="convertUserCollection">out UserProfileCollection</param>
		/// <returns>Need Convert</returns>
		private bool DataBaseConvert(string strUserName, string strDomainName, 
			UserProfileCollection preUserCollection, out UserProfileCollection convertUserCollection)
		{
			// Init variable
			bool bRet = false;
			convertUserCollection = null;

			try
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CProfileManagement::DataBaseConvert()");
				// A null or empty collection returns false, so GetUser falls back to the
				// collection it was given.
				if ((preUserCollection != null) && (preUserCollection.UserProfiles.Count>0))
				{
					// 1.Already SID		
					LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start to Get All User");
					convertUserCollection = new UserProfileCollection();
					
					bool bfalg = false;
					string strsid = string.Empty;
					// IsValid reports through bfalg whether the account was resolved to a SID
					// (strsid). Only in that case are the profiles rewritten; otherwise this
					// method returns false and makes no change.
					if (m_objCAccountUtilities.IsValid(strUserName, strDomainName, out bfalg, out strsid))
					{
						if (bfalg)
						{
							// Replace
							foreach(UserProfileVersion3 objTSUserProfile in preUserCollection.UserProfiles)
							{
								// EDSUser
								if (objTSUserProfile.EDSUser != null)
								{
									// The SID, name and domain of every non-null sub-user are set
									// to the current account, so the imported data is bound to
									// this user and not the account that exported it.
									objTSUserProfile.EDSUser.SID = strsid;
									objTSUserProfile.EDSUser.Name = strUserName;
									objTSUserProfile.EDSUser.Domain = strDomainName;
								}

								// WDSUser
								if (objTSUserProfile.WDSUser != null)
								{
									objTSUserProfile.WDSUser.SID = strsid;
									objTSUserProfile.WDSUser.Name = strUserName;
									objTSUserProfile.WDSUser.Domain = strDomainName;
								}

								// SDSUser
								if (objTSUserProfile.SDSUser != null)
								{
									objTSUserProfile.SDSUser.SID = strsid;
									objTSUserProfile.SDSUser.Name = strUserName;
									objTSUserProfile.SDSUser.Domain = strDomainName;
								}
								
								// Add
								convertUserCollection.UserProfiles.Add(objTSUserProfile);
								// Set once at least one profile has been rewritten; it is the
								// signal that the copy is complete and should be used.
								bRet = true;
							}

							if (bRet)
							{
								// The file-level fields (versions, runtime type, SDK id, custom
								// id, product code, password) are copied from the loaded
								// collection, so the converted copy is identical apart from the
								// account fields.
								LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Convert User Independent Setting too");
								// Copy all common part
								convertUserCollection.MajorVersion = preUserCollection.MajorVersion;
								convertUserCollection.MinorVersion = preUserCollection.MinorVersion;
								convertUserCollection.RuntimeType = preUserCollection.RuntimeType;
								convertUserCollection.BioSDKID = preUserCollection.BioSDKID;
								convertUserCollection.Interanl = preUserCollection.Interanl;
								convertUserCollection.CustomID = preUserCollection.CustomID;
								convertUserCollection.ProductCode = preUserCollection.ProductCode;
								convertUserCollection.Password = preUserCollection.Password;
							}
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CProfileManagement::DataBaseConvert():", ex.Message);
			}
			finally
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CProfileManagement::DataBaseConvert() With bRet =", bRet.ToString());
			}

			return bRet;
		}
		#endregion	
	}
}
