/*
 * Checks Windows credentials through CLoginUserUtilities and maps the outcome to integer codes.
 * IsPasswordCorrect compares the supplied domain with the machine name, ignoring case, to choose a
 * domain or local check, then translates the verification code into 1, 2, 3 or -1.
 * IsCorrectUserOnWGDomain returns 1 whenever the machine reports a domain, and otherwise requires
 * the given domain to equal the machine name. CheckUserExitence rejects null arguments before
 * asking the utilities whether the user exists. All methods share one static logger that may be
 * null, so every log call is guarded.
 */
using System;
using SyraRia.TBAUtilities;
using NLog;

namespace SyraRia.AUTH
{
    public class CPasswordManager
    {
        /// <summary>
        /// Created once by the static constructor; it stays null if NLog cannot supply the logger,
        /// which is why each use checks it first.
        /// </summary>
        private static Logger m_Logger;
                        
        /// <summary>
        /// A failure to create the logger is swallowed so the class still loads; logging is then
        /// silently skipped.
        /// </summary>
        static CPasswordManager()
        {
            try
            {
                m_Logger = NLog.LogManager.GetLogger("SyraRia.AUTH.Log");
            }
            catch (Exception )
            {
                m_Logger = null;
            }
        }

        /// <summary>
        /// Returns 1 when the password verifies, 2 when it verifies but must be changed, 3 when the
        /// account is locked out or disabled, and -1 for any other verification result; exceptions
        /// from the utilities are not caught and reach the caller.
        /// </summary>
        public int IsPasswordCorrect(string strUserName, string strPassword, string strDomain)
        {
            #region Local Variables
            int iStatusCode = -1;
            string strMachinename = "";
            #endregion
            try
            {
                // A fresh utilities object is made per call; it supplies both the machine name and
                // the verification call.
                CLoginUserUtilities objUserUtilities = new CLoginUserUtilities();
                strMachinename = objUserUtilities.GetMachineName();
                //Get the local machine name to match with the domain name
                

                if (strUserName != "")
                {
                    // A null user name is not equal to the empty string, so only "" reaches the
                    // ArgumentException below.
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Domain name: " + strDomain + " Machine name: " + strMachinename);
                    }
                    enmPasswordVerificationCode verificationCode;

                    // The case-insensitive match decides the path: domain "CORP" on machine "PC01"
                    // goes to the domain check, while "pc01" on machine "PC01" is treated as a
                    // local account. A null strDomain throws here.
                    if (strDomain.ToLower() != strMachinename.ToLower())
                    {
                        verificationCode = objUserUtilities.VerifyDomainUserPassword(strUserName, strPassword, strDomain);
                        if (verificationCode == enmPasswordVerificationCode.Success)
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Verify domain function returns true");
                            }
                            iStatusCode = 1;
                        }                                               
                        else if (verificationCode == enmPasswordVerificationCode.UserMustChangePassword)
                        {
                            iStatusCode = 2;
                        }   
                        else if (verificationCode == enmPasswordVerificationCode.LockedOut || verificationCode == enmPasswordVerificationCode.UserAccountDisabled)
                        {
                            // Locked-out and disabled accounts share code 3, so callers cannot
                            // tell them apart.
                            iStatusCode = 3;
                        }                     
                        else
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Verify domain function returns false");
                            }
                            iStatusCode = -1;
                        }
                    }
                    else
                    {
                        // The local path passes no domain; the machine itself does the check.
                        verificationCode = objUserUtilities.VerifyLocalWinUserPassword(strUserName, strPassword);
                        if (verificationCode == enmPasswordVerificationCode.Success)
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Verify Local function returns true");
                            }
                            iStatusCode = 1;
                        }
                        else if (verificationCode == enmPasswordVerificationCode.UserMustChangePassword)
                        {
                            iStatusCode = 2;
                        }   
                        else if (verificationCode == enmPasswordVerificationCode.LockedOut || verificationCode == enmPasswordVerificationCode.UserAccountDisabled)
                        {
                            iStatusCode = 3;
                        }                     
                        else
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Verify Local function returns false");
                            }
                            iStatusCode = -1;
                        }
                    }   //End of strDomain.Tolower() == strMachinename.ToLower()             
                }   //End of strUserName != ""
                else
                {
                    // An empty user name is signalled by an exception rather than by a status
                    // code.
                    throw new ArgumentException("UserName Or Password cannot be empty");
                }   //End of Else blcok of strUserName != ""
            }
            finally
            {
            }
            return (iStatusCode);

        }//End of function IsPasswordCorrect

        #region Function To check if Correct username has logged into the intended Work Group/Domain.
        /// <summary>
        /// Correct Username/Domainname association has to be ensured, so this function verifies if the credentials are correct.        
        /// </summary>
        /// <param name="strUserName"> Username via which the user logged in</param>
        /// <param name="strDomain">  If its a WGDomain it defaults to the Machine Name</param>
        /// <returns>     
        ///     1 -> Correct User
        ///     -1 -> Incorrect User
        /// </returns>
        public static int IsCorrectUserOnWGDomain(string strUserName, string strDomain)
        {
            string UserName  = "";
            string DomainName = "";
            string strDomainNameByTB = "";
            string strMachineName = "";
            CLoginUserUtilities objUserUtilities;
            // Every branch below overwrites this, so 0 is never returned.
            int iReturn = 0;
            #region Log User Name and Domain
            UserName = strUserName;
            DomainName = strDomain;
            if (m_Logger != null)
            {
                m_Logger.Trace(" strusername and domain : " + UserName + " " + DomainName);
            }
            #endregion

            objUserUtilities = new CLoginUserUtilities();
            // GetDomain fills strDomainNameByTB through the ref argument; an empty result sends
            // control to the machine-name comparison.
            objUserUtilities.GetDomain(ref strDomainNameByTB);
            strMachineName=objUserUtilities.GetMachineName();
            if (strDomainNameByTB.Length == 0)
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("strMachineName " + strMachineName);
                    m_Logger.Trace("strdomainnamebytb " + strDomainNameByTB);
                }
                // The caller's domain must equal the machine name, ignoring case: "pc01" against
                // machine "PC01" gives 1, while "CORP" gives -1.
                if (strMachineName.ToLower() == DomainName.ToLower())
                {
                    iReturn = 1;
                    if (m_Logger != null)
                    {
                        m_Logger.Trace(iReturn.ToString());
                    }
                }
                else
                {
                    iReturn = -1;
                    if (m_Logger != null)
                    {
                        m_Logger.Trace(iReturn.ToString());
                    }
                }
            }  
            else
            {
                // When a domain is reported, neither strUserName nor strDomain is checked and the
                // result is always 1.
                iReturn= 1;
            }
            return iReturn;
        }//End of Function IsCorrectUserOnWGDomain
        #endregion

        #region Function to check if User exists in the System
        //*****************************************************
		// Function to check the existence of the user
		//*****************************************************
		public bool CheckUserExitence(string strUserName, string strDomainName)
		{
			CLoginUserUtilities objUserUtilities;
			bool bReturn = false;				// Initialising Return Value with NO

			objUserUtilities = new CLoginUserUtilities();

			// Both arguments must be non-null, otherwise the lookup is skipped and false is
			// returned; empty strings are still passed through to CheckIsUserExist.
			if ((strUserName != null) && (strDomainName != null))
				if (objUserUtilities.CheckIsUserExist(strUserName, strDomainName) == true)
				{
					bReturn = true; 
				}
			
			return bReturn;
		}//End of function CheckUserExitence 
        #endregion
    }
}
