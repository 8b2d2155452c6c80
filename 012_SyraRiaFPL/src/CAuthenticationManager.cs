/*
 * Asks the shared CAuthenticationModule singleton to verify a user name and domain, and turns the
 * event it raises into a bool result. IsUserAuthenticated subscribes
 * OnFPLUserAuthenticationHandler to VerificationUpdateForFPL, calls VerifyUserForFPL with the
 * stored parent window, then returns what the handler has written to m_bIsUserAuthenticated by the
 * time that call returns. The handler unsubscribes itself and sets the flag only on the Success
 * code, and every logging call is skipped when the logger is null.
 */
using System;
using System.Windows;
using SyraRia.AUTH;
using NLog;

namespace SyraRia.FPL
{
    internal class CAuthenticationManager
    {
        // Instance Members

        private bool m_bIsUserAuthenticated;
        // Windows which will be parent to authencation dialog boxes.
        private Window m_wndParentWindow;
        /// <summary>
        /// Static, so each constructor call reassigns the one logger shared by all instances; it is
        /// set to null if GetLogger throws, and every log call checks for null first.
        /// </summary>
        private static NLog.Logger m_objLogger;

        // Constructor
        public CAuthenticationManager()
        {
            try
            {
                m_objLogger = LogManager.GetLogger("SyraRia.FPL.Log");
            }
            catch (System.Exception exp)
            {
                m_objLogger = null;
            }

        }

         /// <summary>
         /// Keeps the window that VerifyUserForFPL receives as the owner of the verification
         /// dialogs; the parameterless constructor leaves it null.
         /// </summary>
         public CAuthenticationManager(Window wnParentWindow)
        {
            try
            {
                m_wndParentWindow = wnParentWindow;
                m_objLogger = LogManager.GetLogger("SyraRia.FPL.Log");
            }
            catch (System.Exception exp)
            {
                m_objLogger = null;
            }

        }
  
        // Instance methods
        public bool IsUserAuthenticated(string strUserName, string strDomainName)
        {
            // Reset on each call so an earlier success on the same instance is not returned; true
            // comes back only if the handler ran with Success before VerifyUserForFPL returned.
            m_bIsUserAuthenticated = false; // assume failure.
 
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering IsUserAuthenticated()");
                }

                // Subscribing before the VerifyUserForFPL call lets the handler see a result
                // raised during that call.
                CAuthenticationModule.GetInstance().VerificationUpdateForFPL += new VerificationForFPLDelegate(
                                                        OnFPLUserAuthenticationHandler);

                // verify user.
                CAuthenticationModule.GetInstance().VerifyUserForFPL(strUserName, strDomainName, m_wndParentWindow);
            }
            catch (Exception Exp)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in IsUserAuthenticated(): " + Exp.Message);
                }

            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting IsUserAuthenticated()");
                }
            }

            return m_bIsUserAuthenticated;
        }


        private void OnFPLUserAuthenticationHandler(int intAuthenticationCode)
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering OnFPLUserAuthenticationHandler()");
                }

                // Removing an equal delegate (same target and method) detaches the subscription
                // added in IsUserAuthenticated, so each verification drives one handler run and
                // handlers do not pile up across repeated calls.
                CAuthenticationModule.GetInstance().VerificationUpdateForFPL -= new VerificationForFPLDelegate(
                                                                OnFPLUserAuthenticationHandler);

                // Any code other than Success leaves the flag false.
                if (intAuthenticationCode == (int)UserAuthenticationCodes.Success)
                {
                    m_bIsUserAuthenticated = true;
                }
            }
            catch (Exception Exp)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in OnFPLUserAuthenticationHandler(): " + Exp.Message);
                }

            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting OnFPLUserAuthenticationHandler()");
                }
            }
        }


    }
}
