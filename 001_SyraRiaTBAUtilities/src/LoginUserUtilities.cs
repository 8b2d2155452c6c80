/*
 * Wraps account and session queries for Windows users: admin and group checks, password
 * verification and change, domain lookup, existence checks and user tile image paths. Most public
 * methods are thin wrappers over exports of a native helper DLL or Netapi32, bracketed by trace
 * logging on a logger that is null if NLog fails. CheckUserExist first asks IsUserExists, which
 * queries WMI for local accounts, then falls back to IsUserInDomain, which matches against the
 * comma-separated list from GetDomain. The path methods treat an account as local when its domain
 * equals the machine name, then build a path that depends on the OS major version. Many checks
 * answer true when a lookup fails or throws.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.IO;
using NLog;
using System.Management;
using System.Resources;
namespace SyraRia.TBAUtilities
{
		public class CLoginUserUtilities
		{
       
        /// <summary>
        /// Per-instance logger set by the constructor. It is null when GetLogger throws, so every
        /// log call is guarded by a null check.
        /// </summary>
        NLog.Logger m_objlogger; 

	 		#region DLLImport_AddedCommisceration
				 /// <summary>
				 /// IsWindowsAdmin has no MarshalAs attribute, so its string uses the default ANSI
				 /// marshaling of DllImport. The other imports from this DLL pass LPWStr strings.
				 /// </summary>
				 [DllImport("SyraRia.EnumWindowsUsers.dll")]
       	private static extern bool IsWindowsAdmin(string userName);
				[DllImport("SyraRia.EnumWindowsUsers.dll")]
				private static extern bool IsDomainAdmin(
				[MarshalAs(UnmanagedType.LPWStr)]  string userName,   
				[MarshalAs(UnmanagedType.LPWStr)]  string domain);
				
        [DllImport("SyraRia.EnumWindowsUsers.dll")]
        private static extern int VerifyLocalWindowsUserPassword(
            [MarshalAs(UnmanagedType.LPWStr)]  string userName,
            [MarshalAs(UnmanagedType.LPWStr)]  string password);
      	
				[DllImport("SyraRia.EnumWindowsUsers.dll")]
				private static extern int VerifyDomainUserPwd(
				[MarshalAs(UnmanagedType.LPWStr)]  string UserName,
				[MarshalAs(UnmanagedType.LPWStr)]  string Pwd,
				[MarshalAs(UnmanagedType.LPWStr)]  string domain);
			
				/// <summary>
				/// Fills domain with a pointer to a string, which GetDomain reads with
				/// PtrToStringAuto.
				/// </summary>
				[DllImport("SyraRia.EnumWindowsUsers.dll")]
				private static extern Boolean GetDomainName(ref IntPtr domain);

				[DllImport("SyraRia.EnumWindowsUsers.dll")]
				private static extern bool GetOSIsHomeOrStart();

				/// <summary>
				/// Level 1 asks for USER_INFO_1 data in a buffer allocated by the API.
				/// CheckIsUserExist passes an empty server name to query the local computer and
				/// uses only the returned status code.
				/// </summary>
				[DllImport("Netapi32.dll")]
				private static extern int NetUserGetInfo(
					[MarshalAs(UnmanagedType.LPWStr)]string servername,
					[MarshalAs(UnmanagedType.LPWStr)]string username,
					int level,
					out IntPtr bufptr);

				/// <summary>
				/// ChangeLocalWindowsUserPassword passes null for both domain and user name, which
				/// the API takes as the caller's own logon domain and account.
				/// </summary>
				[DllImport("Netapi32.dll")]
				private static extern int NetUserChangePassword(
					[MarshalAs(UnmanagedType.LPWStr)]string domainName,
					[MarshalAs(UnmanagedType.LPWStr)]string userName,
					[MarshalAs(UnmanagedType.LPWStr)]string oldPassword,
					[MarshalAs(UnmanagedType.LPWStr)]string newPassword);

				#endregion
		public CLoginUserUtilities()
				{
            try
            {
                m_objlogger = NLog.LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
               
                m_objlogger = null;
                
            }
				}
			#region PUBLIC_API
			//###################################################################
			//#### write a public api bool IsUserWindowsAdmin(string username)
			//#### it return true if the user is Windows local administrator ,otherwise return false
			//#### created for use in enroll wizard
			//####################################################################
			public bool IsUserWindowsAdmin(string username)
			{
         if(null!=  m_objlogger)
           m_objlogger.Trace("Entering");
				bool ret=false;
					// The export's result is passed through unchanged. With no exception handling
					// here, a failure to load the DLL propagates to the caller.
					ret = IsWindowsAdmin(username);
               
         if (null != m_objlogger)
             m_objlogger.Trace("Exiting");
				return ret;
			}//#	end of	IsUserWindowsAdmin()

			//#########################################################################
			//#### write a public api string  GetCurrentUserGroup()
			//#### it return user's status as Administrator,Guest,P.User,S.User ,otherwise return ""
			//#### created for use in enroll wizard
			//#########################################################################
			public string GetCurrentUserGroup()
			{ 
         if (null != m_objlogger)
             m_objlogger.Trace("Entering");
				WindowsIdentity identity =  WindowsIdentity.GetCurrent();
				WindowsPrincipal SCP = new WindowsPrincipal(identity);
				string user_group="";
				// Roles are checked for the identity of this process, from most to least
				// privileged, and the first match wins. An account in both Administrators and
				// Users is reported as Administrator, and the empty string is returned when no
				// role matches.
				if (SCP.IsInRole(WindowsBuiltInRole.Administrator))
					user_group = "Administrator";
				else if(SCP.IsInRole(WindowsBuiltInRole.Guest))
					user_group = "Guest";
				else 	if(SCP.IsInRole(WindowsBuiltInRole.PowerUser))
					user_group = "Power User";
				else 	if(SCP.IsInRole(WindowsBuiltInRole.User))
					user_group = "Standard User";			
	            if (null != m_objlogger)
                m_objlogger.Trace("Exiting");
				return user_group;
			}//# end of GetCurrentUserGroup()
			//#####################################################################
			//#### write a public api bool IsUserDomainAdmin(string userName,domain)
			//#### it return true if the user is Domain administrator , 
			//#### otherwise return false.
			//#### created for use in enroll wizard
			//#####################################################################
			public bool IsUserDomainAdmin(string userName,string domain)
			{
                if (null != m_objlogger)
                    m_objlogger.Trace("Entering");
				bool ret = false;
				ret = IsDomainAdmin(userName,domain);
                
                if (null != m_objlogger)
                    m_objlogger.Trace("Exiting");
				return ret;
			}//#   end of IsUserDomainAdmin()

			//#
			//#####################################################################
			//#### write a public api enmPasswordVerificationCode VerifyLocalWinUserPassword(string userName,string pwd)
			//#### it return enmPasswodVerificationCode
			//#### created for use in enroll wizard
			//#####################################################################
			
			public enmPasswordVerificationCode VerifyLocalWinUserPassword(string userName,string password)
			{
                if (null != m_objlogger)
                    m_objlogger.Trace("Entering");
				int ret = -1;
				// The native int is cast to enmPasswordVerificationCode without a range check, so
				// a value with no matching member is still returned as that enum. The -1 default
				// is always replaced by the call.
				ret = VerifyLocalWindowsUserPassword(userName,password);
       
                if (null != m_objlogger)
                    m_objlogger.Trace("Exiting");
				return (enmPasswordVerificationCode)ret;
				
			}

			//#
			//#####################################################################
			//#### write a public api enmPasswordVerificationCode VerifyDomainUserPassword(string UserName,string Pwd,string domain)
			//#### it return enmPasswodVerificationCode
			//#### created for use in enroll wizard
			//#####################################################################		

			public enmPasswordVerificationCode VerifyDomainUserPassword(string UserName,string Pwd,string domain)
			{ 
                if (null != m_objlogger)
                    m_objlogger.Trace("Entering");
				int ret = -1;
				// Same cast as in VerifyLocalWinUserPassword: the native status becomes the enum
				// value as it is.
				ret = VerifyDomainUserPwd(UserName,Pwd,domain);
                
                if (null != m_objlogger)
                    m_objlogger.Trace("Exiting");
				return (enmPasswordVerificationCode)ret;
			}

			//bool IsOSHomeOrStart()
			//return true-> if the OSVersion is Home or Stater .
			//return false-> if the OSVersion is not Home or Stater .
			//#############################################
			public bool IsOSHomeOrStart()
			{ 
               if(null!=  m_objlogger)
                  m_objlogger.Trace("Entering");
				bool ret;
				// Nothing is cached, so each call asks the native export again.
				ret = GetOSIsHomeOrStart();
              
               if (null != m_objlogger)
                   m_objlogger.Trace("Exiting");
				return ret;
			}		

			// get domain name
			public bool GetDomain(ref string domain)
			{ 
               if(null!=  m_objlogger)
                  m_objlogger.Trace("Entering");
				bool ret = false;
				
				IntPtr pDomain = new IntPtr();
				// On failure, domain keeps the caller's value and false is returned. On success,
				// the pointer is read as a platform string, which is Unicode on Windows.
				if(GetDomainName(ref pDomain))
				{
                    if (null != m_objlogger)
                        m_objlogger.Trace("GetDomainName Success");
					domain = System.Runtime.InteropServices.Marshal.PtrToStringAuto(pDomain);
                    if (null != m_objlogger)
                        m_objlogger.Trace(domain);
					ret = true;
				}
				else
                    if (null != m_objlogger)
                        m_objlogger.Trace("GetDomainName Failed");
                if (null != m_objlogger)
                    m_objlogger.Trace("Exiting");
				return ret;
			}

			//#############################################
			//bool IsDomainAdmin(string userName, string domain)
			//refer to lib SyraRia.EnumWindowsUsers
			//return true ->if user is a local Administrator of the domain
			//return false->if user is not a local Administrator of the domain
			//#############################################
			public bool IsDomainUsrLocalAdmin(string userName, string domain)
			{ 
               if(null!=  m_objlogger)
                  m_objlogger.Trace("Entering");
				bool ret=false;
				// Calls the same export with the same arguments as IsUserDomainAdmin, so the two
				// methods always return the same result.
				ret = IsDomainAdmin(userName,domain);
              
               if (null != m_objlogger)
                   m_objlogger.Trace("Exiting");
				return ret;
			}//#end if IsDomainUsrLocalAdmin()

			//*********************************************
			//#### helper function
			//#### added for use in Enroll Wizard
			//*********************************************
			public void GetSessionUser(ref string susername,ref string sdomainname)
			{
				if(null!=  m_objlogger)
					m_objlogger.Trace("Entering");
				// Both values describe the account this process runs as, not an account passed in.
				susername = System.Environment.UserName ;
				sdomainname = System.Environment.UserDomainName;
   
			}//#end of GetSessionUser()


			//*********************************************
			//#### helper function
			//#### added for use in Enroll Wizard
			//*********************************************
			public void GetSessionUserOnServices(ref string susername, ref string sdomainname)
			{
                if (null != m_objlogger)
                    m_objlogger.Trace("Entering");
				// Returns the same values as GetSessionUser, plus an exit trace.
				susername = System.Environment.UserName ;
				sdomainname = System.Environment.UserDomainName;

                if (null != m_objlogger)
                    m_objlogger.Trace("Exiting");
			}

			public string GetMachineName()
			{
                if (null != m_objlogger)
                    m_objlogger.Trace("Entering");
				string machineName="";
				machineName = System.Environment.MachineName;
                
                if (null != m_objlogger)
                    m_objlogger.Trace("Exiting");
				return machineName;
			}
			public string GetLoginUserTilePath()
			{
                if (null != m_objlogger)
                    m_objlogger.Trace("Entering");
				string userName="",domainName="";
				// Uses the session account, so the path always belongs to the user running this
				// process.
				GetSessionUser(ref userName,ref domainName);

				string strLoggedinMachineStatus="";
				// True when the session domain equals the machine name, meaning a local account.
				bool bLoggedinMachineStatus=GetloggedInMachineStatus();

				// Major version 5 or lower uses the shared User Account Pictures folder, and only
				// for a local account. A domain account on these versions gets the empty string.
				if(System.Environment.OSVersion.Version.Major<=5)
				{//#xp
					if(bLoggedinMachineStatus) //#local machine
					{
						strLoggedinMachineStatus=System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
						strLoggedinMachineStatus = strLoggedinMachineStatus +"\\Microsoft\\User Account Pictures\\"+userName+".bmp";
					}
				}
				else
				{//#vista
					if (bLoggedinMachineStatus)
					{
						strLoggedinMachineStatus = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
						strLoggedinMachineStatus = strLoggedinMachineStatus+"\\Temp\\"+userName+".bmp";
					}
					else
					{
						strLoggedinMachineStatus = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
						strLoggedinMachineStatus=strLoggedinMachineStatus+"\\Temp\\"+domainName+"+"+userName+".bmp";
					}

				}
                if (null != m_objlogger)
                    m_objlogger.Trace("Exiting");
				return strLoggedinMachineStatus;
			}

		
      //## write public API GetUserTileImagePath(string strusername,string strdomainname)
      //## return system html path for appending image
      //## used in the enroll wizard.
      public string GetUserTileImagePath(string strusername,string strdomainname)
      {
                if (null != m_objlogger)
                    m_objlogger.Trace("Entering");
				
				//#############added for userName register domainName+userName------------------------------
		       	string strUserImagePath="";
				bool bIsLocalUser= false;
	            string machine = GetMachineName();
	            // The account counts as local when its domain name equals the machine name,
	            // compared case-insensitively. A null strdomainname throws here.
	            if(strdomainname.ToLower().CompareTo(machine.ToLower())==0)
	            {
		            bIsLocalUser = true;
	              }
	            //#########-----------------------------------
				string windrive=GetWinDrive();
				// Version 5 or lower: only local accounts get the shared User Account Pictures
				// path, and domain accounts return the empty string.
				if(System.Environment.OSVersion.Version.Major<=5)
				{//#xp
					if(bIsLocalUser)
	 				{
	 					strUserImagePath=System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
	      				strUserImagePath=strUserImagePath+"\\Microsoft\\User Account Pictures\\"+strusername+".bmp";
	  				}
		      	}
		      	else
		      	{//#vista
		      		string strGeneralUserImagePath=windrive+":\\Users\\"+strusername;
		      		
	      			string strVistaUserImagePath = "";
		      		if(bIsLocalUser)
		      		{
		      			strVistaUserImagePath = strGeneralUserImagePath+"."+machine;
		      			
		      			if(Directory.Exists(strVistaUserImagePath))
		      			{
		      				strUserImagePath=strVistaUserImagePath+"\\AppData\\Local\\Temp\\"+strusername+".bmp";
		      			}
		      			else
		      			{
		      				strUserImagePath=strGeneralUserImagePath+"\\AppData\\Local\\Temp\\"+strusername+".bmp";		      			
		      			}
		      			
		      		}
		      		else
		      		{
		      			strVistaUserImagePath = strGeneralUserImagePath+"."+strdomainname;
		      			
		      			if(Directory.Exists(strVistaUserImagePath))
		      			{
		      				strUserImagePath=strVistaUserImagePath+"\\AppData\\Local\\Temp\\"+strdomainname+"+"+strusername+".bmp";
		      			}
		      			else
		      			{
		      				strUserImagePath=strGeneralUserImagePath+"\\AppData\\Local\\Temp\\"+strdomainname+"+"+strusername+".bmp";
		      			}
		      		}
		      	}
              
                if (null != m_objlogger)
                    m_objlogger.Trace("Exiting");
				return strUserImagePath;
      }

      public void GetAllUsersTileImagePath(ref CUserDataCollection userdata)
      {
                if (null != m_objlogger)
                    m_objlogger.Trace("Entering");
			  //#get all users tile image path
			  	for(int i=0;i<userdata.GetLength();i++)
			  	{
			  		// Entries are read through the collection's indexer up to GetLength(). Null
			  		// entries are skipped, and every other entry has its UserTileImagePath
			  		// overwritten in place.
			  		CUserData data = userdata[i];
			  		if(data != null)
			  		{
			  			string strUserTileImagePath=GetUserTileImagePath(data.UserName,data.DomainName);
			  			data.UserTileImagePath = strUserTileImagePath;
			  		}
			  	}
               
                if (null != m_objlogger)
                    m_objlogger.Trace("Exiting");
     		}
      public bool GetloggedInMachineStatus()
      {
                if (null != m_objlogger)
                    m_objlogger.Trace("Entering");
				//#############added for userName register domainName+userName------------------------------
		       	string sessiondomain = System.Environment.UserDomainName;
	            string machine = GetMachineName();
	            bool IsLocalUser = false;
	            // Exact, case-sensitive comparison, so a session domain of pc1 on machine PC1
	            // gives false.
	            if(sessiondomain==machine)
	            {
		            IsLocalUser = true;
	              }
	            //#########-----------------------------------
          
          if (null != m_objlogger)
              m_objlogger.Trace("Exiting");
	      return IsLocalUser;
      }
    
		    /// <summary>
		    /// Answers true unless a lookup positively fails to find the account. A local account
		    /// is checked with NetUserGetInfo, an account in the session's own domain is accepted
		    /// without a lookup, and any other domain goes to IsUserInDomain. A null strDomainname
		    /// throws from the first comparison, which is outside every try.
		    /// </summary>
		    public bool CheckIsUserExist(string strUsername,string strDomainname)
        {
            if (null != m_objlogger)
                m_objlogger.Trace("Entering CheckUserExist()");
            if (null != m_objlogger)
                m_objlogger.Trace(strUsername);
            if (null != m_objlogger)
                m_objlogger.Trace(strDomainname);
            //if current user,
            string currdomain = System.Environment.UserDomainName;
            string machine = GetMachineName();
           
            
            if (null != m_objlogger)
                m_objlogger.Trace("domain is " + currdomain);
           
            // Only the last branch uses IsUsrExist; the first two return directly.
            bool IsUsrExist = false;
            
            //check if it is local user
                if(strDomainname.ToLower()==machine.ToLower())
                {
                    try
                    {
                        const int NERR_Success = 0;
                        const int ERROR_ACCESS_DENIED = 5;
                        int dwLevel = 1;//if 1,could get name,prompt.
                        int nError= NERR_Success;
                        IntPtr bufPtr = IntPtr.Zero;
                        // Status 0 means the account was found. Status 5 (access denied) is also
                        // answered true, so the caller cannot tell an existing account from one it
                        // may not query. Any other status returns false, and an exception from the
                        // call returns true.
                        nError = NetUserGetInfo(string.Empty, strUsername, dwLevel, out bufPtr);
                        if (NERR_Success == nError)
                        {
                            if (null != m_objlogger)
                                m_objlogger.Trace("Find local user");
                           
                                if (null != m_objlogger)
                                    m_objlogger.Trace("Exiting CheckUserExist()");

                            return true;
                        }
                        else if (ERROR_ACCESS_DENIED == nError)
                        {
                            //security issue- dont expose too much information
                            return true;
                        }
                        else
                        {
                            if (null != m_objlogger)
                                m_objlogger.Trace("can't Find local user");
                          
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        if (null != m_objlogger)
                            m_objlogger.Trace(e.ToString());
                        return true;
                    }
                }
                else if( strDomainname.ToLower()==currdomain.ToLower())
                {
                    //check if it is current domain user
                    if (null != m_objlogger)
                        m_objlogger.Trace("current domain user");
                  
                    // Same domain as this session, so it is accepted as existing without any
                    // lookup.
                    return true;
                }
                else
                {
                    //check if it is only available domain user!!
                    try
                    {
                        if (null != m_objlogger)
                            m_objlogger.Trace("another  domain user or user not exist");
                        if (IsUserInDomain(strUsername, strDomainname))
                        {
                            IsUsrExist = true;
                            if (null != m_objlogger)
                                m_objlogger.Trace(IsUsrExist);
                        }
                    }
                    catch (Exception e)
                    {
                        if (null != m_objlogger)
                        {
                            m_objlogger.Error(e.ToString());
                        }
                        // An exception from the domain check counts as the account existing.
                        IsUsrExist = true;
                        if (null != m_objlogger)
                            m_objlogger.Trace("IsUserInDomain return failed");
                    }
                    
                    if (null != m_objlogger)
                        m_objlogger.Trace("Exiting CheckUserExist()");
                   
                    return IsUsrExist;// cant check exact if user exist or not. if login - onus on netapi.
                }	
        }
        /// <summary>
        /// Only accounts whose domain equals the machine name, compared case-insensitively, are
        /// looked up. Any other domain returns true with bIsAccountDisabled false, and any
        /// exception also returns true.
        /// </summary>
        public bool IsUserExists(string strUsername, string strDomainname,out bool bIsAccountDisabled)
        {
            bIsAccountDisabled = false;
            bool bRet = false;
            try
               {
                   if (strDomainname.ToLower() == System.Environment.MachineName.ToLower())
                   {

                       string strAccountName = "";
                       string usernameDomain = "";
                       
                       // Both values pass through EscapeWqlValue, so a quote or backslash in a
                       // name stays inside the WQL string literal.
                       ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_UserAccount WHERE Domain='" + EscapeWqlValue(strDomainname) + "' AND Name='" + EscapeWqlValue(strUsername)+"'");
                       if (null != m_objlogger)
                           m_objlogger.Trace("Enter IsUserExists()");
                       if (null != m_objlogger)
                           m_objlogger.Trace(strUsername.ToLower());
                       if (null != m_objlogger)
                           m_objlogger.Trace(strDomainname.ToLower());
                       foreach (ManagementObject envVar in searcher.Get())
                       {
                           if (null != m_objlogger)
                               m_objlogger.Trace("after searcher.Get()");
                           PropertyDataCollection properties = envVar.Properties;
                           if (null != m_objlogger)
                               m_objlogger.Trace("bef get name");
                           strAccountName = properties["Name"].Value.ToString();
                           if (null != m_objlogger)
                               m_objlogger.Trace("bef get Domain");
                           usernameDomain = properties["Domain"].Value.ToString();
                           if (null != m_objlogger)
                               m_objlogger.Trace(strAccountName.ToLower());
                           if (null != m_objlogger)
                               m_objlogger.Trace(usernameDomain.ToLower());
                           // Rows are rechecked case-insensitively. The first matching row sets
                           // the disabled flag from its Disabled property and ends the loop.
                           // Finding no matching row is the only path that returns false.
                           if (strAccountName.ToLower() == strUsername.ToLower() && usernameDomain.ToLower() == strDomainname.ToLower())
                           {
                               bIsAccountDisabled = (bool)properties["Disabled"].Value;
                               bRet = true;
                               break;
                           }
                       }
                   }
                   else
                       bRet = true;
               }
               catch (Exception e)
               {
                        if (null != m_objlogger)
                        {
                            m_objlogger.Error(e.ToString());
                        }
                        if (null != m_objlogger)
                            m_objlogger.Trace(e.ToString());
                   	bRet = true;
               }//# end catch
            return bRet;
        }//#end of IsUserExists();

        private static string EscapeWqlValue(string value)
        {
            if (value == null)
                return value;
            // Backslashes are doubled before quotes are escaped, because escaping quotes first
            // would add backslashes that would then be doubled too. O'Neil becomes O\'Neil and a\b
            // becomes a\\b; null comes back as null.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }


			//######################################
			public bool CheckUserExist(string strUserName, string strDomainName)
			{
				bool bRet = false;
				bool bIsAccountDisabled = false;
                if (null != m_objlogger)
                    m_objlogger.Trace(strUserName);
                if (null != m_objlogger)
                    m_objlogger.Trace(strDomainName);
				//#
                if (null != m_objlogger)
                    m_objlogger.Trace("CheckUserExist");
				// IsUserExists answers true for every non-local domain and on errors. The domain
				// check below therefore runs only for a local account it did not find, or when
				// either name is null.
				if(strUserName!=null && strDomainName!=null)
				{
					if(IsUserExists(strUserName,strDomainName,out bIsAccountDisabled))
					{
						bRet = true;
					}
					else
					{
                        if (null != m_objlogger)
                            m_objlogger.Trace("User not Exist");
					}
				}
				//#
				if(!bRet)
				{
					try
					{
						// With a null strDomainName, IsUserInDomain returns false when GetDomain
						// fails. It returns true when GetDomain succeeds, because its ToLower call
						// then throws inside its own inner try.
						if(IsUserInDomain(strUserName,strDomainName))
						{
							bRet = true;
						}
					}
					catch(Exception e)
					{
                        if (null != m_objlogger)
                        {
                            m_objlogger.Error(e.ToString());
                        }
					}
				}
				return bRet;
			}//#end of CheckUserExist()

      //##
        /// function-check if a domain account exists in the domain
      /// paras
      /// user session [in],user name
      
        public bool IsUserInDomain(string strUsername,string strDomainname)
        {
             if (null != m_objlogger)
                m_objlogger.Trace("## enter in IsUserInDomain()##");
             if (null != m_objlogger)
                 m_objlogger.Trace(strDomainname);
            bool bRet=false;    
            string strDomain="";
            try
            {

                if(GetDomain(ref strDomain))
                {
                    //>Get the Domains to which belongs.
                    try
                    {
                        
                        if (null != m_objlogger)
                            m_objlogger.Trace(strDomain);
                        int commaIdx = 0;
                        commaIdx = strDomain.IndexOf(',');
                        string strSubDomain = String.Empty;
                        List<string> strDomainList = new List<string>();

                        // Splits on commas: DOM1,DOM2,DOM3 yields DOM1 and DOM2 in the loop, then
                        // DOM3 is added after it. The commaIdx > 0 test stops at a leading comma,
                        // so ,DOM1 stays one entry and does not match DOM1.
                        while ((commaIdx != -1) && (commaIdx > 0) && (commaIdx < strDomain.Length))
                        {
                            strSubDomain = strDomain.Substring(0, commaIdx);
                            strDomainList.Add(strSubDomain);
                            //>Remove the subdomain
                            strDomain = strDomain.Substring(commaIdx + 1, strDomain.Length - commaIdx - 1);
                            commaIdx = strDomain.IndexOf(',');

                        }
                        strDomainList.Add(strDomain);
                        if (strDomainList.Count > 0)
                        {
                            foreach (string str in strDomainList)
                            {
                                if (strDomainname.ToLower() == str.ToLower())
                                {
                                    bRet = true;
                                    break;
                                }

                            }
                     
                        }
                
                    }
                    catch (Exception e)
                    {
                        if (null != m_objlogger)
                        {
                            m_objlogger.Error(e.ToString());
                        }
                        // A failure while splitting or comparing is answered as membership.
                        bRet = true;
                       
                        if (null != m_objlogger)
                            m_objlogger.Trace("## catch GetDomain() return exception in IsUserInDomain()##");
                    }//end catch
                }
			}
			catch(Exception )
			{
				bRet=true;
               
                if (null != m_objlogger)
                    m_objlogger.Trace("## catch exception in IsUserInDomain()##");
			}//end catch

            if (null != m_objlogger)
                m_objlogger.Trace("## leave in IsUserInDomain()##");
            if (null != m_objlogger)
                m_objlogger.Trace(bRet);
            return bRet;			
}//end IsUserInDomain()

		public int ChangeLocalWindowsUserPassword(string oldPassword, string newPassword)
		{
                int nReturn = -1;
                if (null != m_objlogger)
                {
                    m_objlogger.Trace("Entering...");
                }
                      
                    try
                    {
                        // Returns the API status unchanged, which is 0 on success (the
                        // NERR_Success value used in CheckIsUserExist). The value is -1 only when
                        // the call itself throws.
                        nReturn = NetUserChangePassword(null, null, oldPassword, newPassword);
                    }
                    catch (System.Exception ex)
                    {
                        if (null != m_objlogger)
                        {
                            m_objlogger.Error("NetUserChangePassword Exception: " + ex.Message);
                        }
                    }
               if (null != m_objlogger)
               {
                   m_objlogger.Trace("nReturn = " + nReturn);
               }

               return nReturn;
		}
				
		private string GetWinDrive()
		{
               if(null!=  m_objlogger)
                  m_objlogger.Trace("Entering");
				string windrive;
		 		 string cname = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
		  		// First character of the system folder path: C:\Windows\system32 gives C. An empty
		  		// path would throw here.
		  		windrive = cname.Substring(0,1);
               
               if (null != m_objlogger)
                   m_objlogger.Trace("Exiting");
		  		return windrive;
			}
		#endregion
		}
        /// <summary>
        /// Width and height in the order of the native SIZE structure. CIconExtractorUtilities
        /// passes one to GetImage with both fields set to the requested pixel size.
        /// </summary>
        public struct SIZE
        {
            public int cx;
            public int cy;
            public SIZE(int cx, int cy)
            {
                this.cx = cx;
                this.cy = cy;
            }
        }
}
