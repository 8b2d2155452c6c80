/*
 * Exposes fingerprint-based authentication to COM clients through one class. Each Identify or
 * Verify call builds a client-specific authentication manager and transaction data, subscribes
 * AuthenticationHandler to the manager's AuthenticationEvent, and starts the transaction; the
 * static InProgress flag on CAbstractAuthenticationManager lets only one transaction run at a time
 * across all client kinds. AuthenticationHandler matches the runtime type of the returned
 * transaction data to raise the event for that client, then usually unsubscribes itself. The rest
 * of the class passes sensor status, single sign-on data and auto-logon data through from the
 * sensor and datastore singletons, decrypts the sensor credential blob, and wraps AES and
 * random-string helpers. A constructor hook resolves referenced assemblies from the module's own
 * folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Globalization;


namespace SyraRia.AUTH
{
    /// <summary>
    /// ClassInterfaceType.None hides the class interface, so COM clients reach methods through
    /// IAuthenticationModule and sink events through IEventsAuthentication; the Guid attribute
    /// fixes the CLSID that COM registration uses.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute( System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IEventsAuthentication))]
    [System.Runtime.InteropServices.Guid("947B6F16-E3A6-4331-9CDB-E5305239B007")]
    public class CAuthenticationModule : IAuthenticationModule
    {
        /// <summary>
        /// Events declaration for authentication
        /// </summary>
        //this is for GINA
        public event IdentificationDelegate IdentificationUpdate;
        
        /// <summary>
        /// Raised by AuthenticationHandler for touch-control transactions; unlike
        /// IdentificationUpdate it also carries the finger ID reported in the transaction data.
        /// </summary>
        public event IdentificationForTouchControlDelegate IdentificationUpdateForTouchControl;
        
        //this is for TAPI
        public event IdentificationForTAPIDelegate IdentificationUpdateForTAPI;
        
        //this is event for FPR
        public event VerificationForFPRDelegate VerificationUpdateForFPR;
        
        //this is event for Lock
        public event VerificationForLockDelegate VerificationUpdateForLock;

        //this is event for WebLogon
        public event VerificationForWebLogonDelegate VerificationUpdateForWebLogon;
 
        //this is event for FPL
        public event VerificationForFPLDelegate VerificationUpdateForFPL;

        /// <summary>
        /// Raised only by SensorStatusEventsHandler: true when a sensor is detected and false when
        /// it is removed. It fires only while ListenSensorEvent(true) has this instance subscribed
        /// to the sensor updates.
        /// </summary>
        public event CheckSensorForFPRDelegate CheckSensorForFPR;   

        /// <summary>
        /// Static variables declaration
        /// </summary>
        private static CAuthenticationModule m_AuthenticationInstance = null;
        /// <summary>
        /// Holds the sensor singleton captured by ListenSensorEvent(true). ListenSensorEvent(false)
        /// reads it to unsubscribe, so a true call has to come first.
        /// </summary>
        private static SyraRia.OAE.IOAE m_isensor = null;
        /// <summary>
        /// Variables declaration
        /// </summary>
        private CAbstractAuthenticationManager m_objAuthenticationManager = null;       
        /// <summary>
        /// Static but reassigned by every constructor run. It stays null when the constructor
        /// throws, so every logging call in the class checks it for null first.
        /// </summary>
        private static NLog.Logger m_Logger;
        /// <summary>
        /// When true, AuthenticationHandler still unsubscribes for FPR, Lock and FPL results but
        /// raises none of their events.
        /// </summary>
        private bool m_bIsAbortByClient = false;
        /// <summary>
        /// Backs EncryptByteToByte and DecryptByteFromByte. It stays null if the constructor throws
        /// before reaching this assignment.
        /// </summary>
        private TBAUtilities.CAesEncrypt m_objencrypt;
        /// <summary>
        /// Backs GetRndStrOnlyFor. Like m_objencrypt, it is null if construction failed earlier.
        /// </summary>
        private TBAUtilities.RandomStr m_objRandomStr;

        /// <summary>
        /// To get instance of CAuthenticationModule class
        /// </summary>
        /// <returns></returns>
        public CAuthenticationModule()
        {
            // The steps run in order inside one try block. If an earlier step throws, for example
            // CultureInfo rejecting the language name returned by GetUILanguage, the later steps
            // are skipped: the assembly hook, both helpers and the logger all stay unset, and the
            // logger is explicitly nulled.
            try
            {
                String s = SolutionStrings.GetUILanguage();
                CultureInfo c = new CultureInfo(s);

                // Both the formatting culture and the UI culture are set before SetStrings runs,
                // so that call sees the selected language on this thread.
                System.Threading.Thread.CurrentThread.CurrentCulture = c;
                System.Threading.Thread.CurrentThread.CurrentUICulture = c;
                SolutionStrings.SetStrings();

                AppDomain currentDomain = AppDomain.CurrentDomain;
                // Every construction adds another subscription to the AppDomain, so several
                // instances mean several resolve handlers run for the same failed load.
                currentDomain.AssemblyResolve += new ResolveEventHandler(currentDomain_AssemblyResolve);

                m_objencrypt = new TBAUtilities.CAesEncrypt();
                m_objRandomStr = new TBAUtilities.RandomStr();
                m_Logger = NLog.LogManager.GetLogger("SyraRia.AUTH.Log");
            }
            catch (System.Exception)
            {
                m_Logger = null;
            }
        }
        /// <summary>
        /// Lazily creates the shared instance on the first call and returns the cached one after
        /// that. Instances made directly through the public constructor, such as by COM activation,
        /// are never stored here. The constructor catches its own exceptions, so the result is null
        /// only if the allocation itself fails.
        /// </summary>
        public static CAuthenticationModule GetInstance()
        {
            try
            {
                if (m_AuthenticationInstance == null)
                {
                    m_AuthenticationInstance = new CAuthenticationModule();
                }
            }
            catch (System.Exception)
            { }
            return m_AuthenticationInstance;
        }
        /// <summary>
        /// For WinLogon Identification.
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strIV"></param>
        /// <returns>1 - started, -2 - already in progress, -1 - fail</returns>
        public int IdentifyUserForWinLogon( string strKey, string strIV)
        {
            // Starts at -1 so that any exception path returns failure. It becomes 1 once
            // StartTransaction returns without throwing and -2 when another transaction is already
            // running.
            int iRetVal = -1;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering IdentifyUserForWinLogon()");
                }
                // CurrentCulture is per thread, and a COM caller may call in on a different thread
                // from the one that constructed the object, so the language is applied again on
                // every call.
                String s = SolutionStrings.GetUILanguage();
                CultureInfo c = new CultureInfo(s);

                System.Threading.Thread.CurrentThread.CurrentCulture = c;
                System.Threading.Thread.CurrentThread.CurrentUICulture = c;
                SolutionStrings.SetStrings();

                // InProgress is static on the abstract manager, so a transaction started by any
                // client kind (WebLogon, FPR, Lock and so on) blocks this one with -2 until it
                // finishes.
                if (CAbstractAuthenticationManager.InProgress == false)
                {
                    // Replaces the field that Abort and AuthenticationHandler use. The previous
                    // manager object is dropped without this method unsubscribing from it;
                    // AuthenticationHandler removes its own subscription when a result arrives.
                    m_objAuthenticationManager = new CAuthenticationManagerForWinLogon(strKey, strIV);
                    // The subscription must exist before StartTransaction, so that a result raised
                    // during or after the start reaches AuthenticationHandler and then
                    // IdentificationUpdate.
                    m_objAuthenticationManager.AuthenticationEvent += new AuthenticationDelegate(AuthenticationHandler);

                    CTransactionDataForWinLogon objTransactionData = new CTransactionDataForWinLogon();
                    objTransactionData.IsBlocking = true;
                    objTransactionData.TransactionType = (int)CTransactionDataForWinLogon.AuthenticationType.Identification;
                    objTransactionData.Description = "Identification for WinLogon";

                    m_objAuthenticationManager.StartTransaction(objTransactionData);

                    // A return of 1 means only that the transaction started. The outcome and the
                    // credentials are delivered later through IdentificationUpdate.
                    iRetVal = 1;
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Successfully Started Non-Blocking Identification process");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Error: An Authentication process is already in progress");
                    }
                    iRetVal = -2;                    
                }
            }
            catch (System.Exception Ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in IdentifyUserForWinLogon(): " + Ex.Message);
                }
                iRetVal = -1;
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting IdentifyUserForWinLogon()");
                }
            }
            return iRetVal;
        }     
        /// <summary>
        /// For TAPI Identification.  Blocking call.
        /// </summary>
        /// <returns>1 - Success, negative - fail, 0 - not authenticated</returns>
        public int IdentifyUserForTAPI( string strKey, string strIV)
        {
            // The return codes are: 1 when the manager reports result 1, 0 for any other manager
            // result, -2 when another transaction is in progress, and -1 on an exception.
            int  iRetVal = -1;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering IdentifyUserForWinLogon()");
                }
 
                // Applies the UI language to the calling thread, as the WinLogon path does, so the
                // language is set on whichever thread made this call.
                String s = SolutionStrings.GetUILanguage();
                CultureInfo c = new CultureInfo(s);

                System.Threading.Thread.CurrentThread.CurrentCulture = c;
                System.Threading.Thread.CurrentThread.CurrentUICulture = c;
                SolutionStrings.SetStrings();

                if (CAbstractAuthenticationManager.InProgress == false)
                {
                    // The TAPI manager type is needed below, because the result is read back from
                    // it once StartTransaction returns.
                    m_objAuthenticationManager = new CAuthenticationManagerForTAPI(strKey, strIV);
                    m_objAuthenticationManager.AuthenticationEvent += new AuthenticationDelegate(AuthenticationHandler);

                    CTransactionDataForTAPI objTransactionData = new CTransactionDataForTAPI();
                    // The current Windows session's user name and domain are sent as UTF-16 bytes,
                    // the same encoding that StringToByteArray produces.
                    objTransactionData.UserName = System.Text.Encoding.Unicode.GetBytes(Environment.UserName);
                    objTransactionData.Domain = System.Text.Encoding.Unicode.GetBytes(Environment.UserDomainName);
                    objTransactionData.IsBlocking = true;
                    objTransactionData.TransactionType = (int)CTransactionDataForWinLogon.AuthenticationType.Identification;
                    objTransactionData.Description = "Identification for TrueAPI";

                    // This path reads the result right after StartTransaction returns, so it
                    // relies on the transaction having finished by then.
                    m_objAuthenticationManager.StartTransaction(objTransactionData);

                    // The cast holds because the field was assigned a
                    // CAuthenticationManagerForTAPI above. Example: a manager result of 1 returns
                    // 1; results such as 0 or -5 both become 0, so the caller cannot tell
                    // different failures apart.
                    int authResult = ((CAuthenticationManagerForTAPI)m_objAuthenticationManager).GetAuthenticationResult();
                    if (authResult == 1)
                        iRetVal = 1;
                    else
                        iRetVal = 0;

                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Successfully Started Non-Blocking Identification process");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Error: An Authentication process is already in progress");
                    }
                    iRetVal = -2;                   
                }
            }
            catch (System.Exception Ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in IdentifyUserForTAPI(): " + Ex.Message);
                }
                  
                iRetVal = -1;
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting IdentifyUserForTAPI()");
                }
            }
            return iRetVal;
        }
        /// <summary>
        /// Follows the same steps as IdentifyUserForWinLogon. The only differences are the manager
        /// and transaction types, and that results arrive through
        /// IdentificationUpdateForTouchControl with the finger ID included.
        /// </summary>
        public int IdentifyUserForTouchControl(string strKey, string strIV)
        {
            int iRetVal = -1;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering IdentifyUserForTouchControl()");
                }
                String s = SolutionStrings.GetUILanguage();
                CultureInfo c = new CultureInfo(s);

                System.Threading.Thread.CurrentThread.CurrentCulture = c;
                System.Threading.Thread.CurrentThread.CurrentUICulture = c;
                SolutionStrings.SetStrings();

                if (CAbstractAuthenticationManager.InProgress == false)
                {
                    // A new manager replaces the field even when a finished manager is still held.
                    // The InProgress check above is the only thing that blocks reuse.
                    m_objAuthenticationManager = new CAuthenticationManagerForTouchControl(strKey, strIV);
                    m_objAuthenticationManager.AuthenticationEvent += new AuthenticationDelegate(AuthenticationHandler);

                    CTransactionDataForTouchControl objTransactionData = new CTransactionDataForTouchControl();
                    objTransactionData.IsBlocking = true;
                    objTransactionData.TransactionType = (int)CTransactionDataForWinLogon.AuthenticationType.Identification;
                    objTransactionData.Description = "Identification for TouchControl";

                    // The handler unsubscribes on the first result of this kind, whatever its
                    // code, so only one touch-control update reaches the client for each call.
                    m_objAuthenticationManager.StartTransaction(objTransactionData);

                    iRetVal = 1;
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Successfully Started Non-Blocking Identification process");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Error: An Authentication process is already in progress");
                    }
                    iRetVal = -2;
                }
            }
            catch (System.Exception Ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in IdentifyUserForTouchControl(): " + Ex.Message);
                }                

                iRetVal = -1;
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting IdentifyUserForTouchControl()");
                }
            }
            return iRetVal;
        }
        /// <summary>
        /// Fro WebLogin interface. Blocking call..
        /// </summary>
        /// <returns></returns>
        public int VerifyUserForWebLogon(String strUserName, String strDomain, Boolean bIsLoginVerification,int m_Type)
        {
            // Returns 1 after StartTransaction, -2 if busy and -1 on an exception. The
            // verification outcome and the auto-login flag arrive through
            // VerificationUpdateForWebLogon.
            int iRetVal = -1;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering VerifyUserForWebLogon()");
                }
                // This method sets the culture without calling SetStrings afterwards.
                String s = SolutionStrings.GetUILanguage();
                CultureInfo c = new CultureInfo(s);

                System.Threading.Thread.CurrentThread.CurrentCulture = c;
                System.Threading.Thread.CurrentThread.CurrentUICulture = c;
                if (CAbstractAuthenticationManager.InProgress == false)
                {
                    m_objAuthenticationManager = new CAuthenticationManagerForWebLogon();
                    m_objAuthenticationManager.AuthenticationEvent += new AuthenticationDelegate(AuthenticationHandler);

                    CTransactionDataForWebLogon objTransactionData = new CTransactionDataForWebLogon();
                    // Encoding.GetBytes throws ArgumentNullException for a null user name or
                    // domain. The catch below turns that into -1 before any manager is started,
                    // because the manager is created earlier but StartTransaction has not yet run.
                    objTransactionData.UserName = System.Text.Encoding.Unicode.GetBytes(strUserName);
                    objTransactionData.Domain = System.Text.Encoding.Unicode.GetBytes(strDomain);
                    objTransactionData.IsBlocking = true;
                    objTransactionData.TransactionType = (int)CTransactionDataForWinLogon.AuthenticationType.Verification;
                    // Passes the caller's login-versus-other flag and message type to the manager
                    // unchanged; how they are read is up to CAuthenticationManagerForWebLogon.
                    objTransactionData.IsLoginVerification = bIsLoginVerification;
                    objTransactionData.AuthMessageType = m_Type;
                    objTransactionData.Description = "Verification for WebLogon module";

                    m_objAuthenticationManager.StartTransaction(objTransactionData);

                    iRetVal = 1;
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Successfully Completed Blocking Verification process");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Error: An Authentication Process is already in Progress");
                    }
                    iRetVal = -2;
                }
            }
            catch (System.Exception Ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in VerifyUserForWebLogon(): " + Ex.Message);
                }

                iRetVal = -1;
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting VerifyUserForWebLogon()");
                }
            }
            return iRetVal;
        }
        /// <summary>
        /// Fror FPR interface. Blocking call.
        /// </summary>
        /// <returns></returns>
        public int VerifyUserForFPR(String strUserName, String strDomain)
        {
            // No culture is set on this path, so the calling thread keeps whatever culture it
            // already has.
            int iRetVal = -1;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering VerifyUserForFPR()");
                }
                if (CAbstractAuthenticationManager.InProgress == false)
                {
                    // Each call creates a new FPR manager. An abort through Abort() stops this
                    // instance, because the field now points to it.
                    m_objAuthenticationManager = new CAuthenticationManagerForFPR();
                    m_objAuthenticationManager.AuthenticationEvent += new AuthenticationDelegate(AuthenticationHandler);

                    CTransactionDataForFPR objTransactionData = new CTransactionDataForFPR();
                    objTransactionData.UserName = System.Text.Encoding.Unicode.GetBytes(strUserName);
                    objTransactionData.Domain = System.Text.Encoding.Unicode.GetBytes(strDomain);
                    objTransactionData.IsBlocking = true;
                    objTransactionData.TransactionType = (int)CTransactionDataForFPR.AuthenticationType.Verification;
                    objTransactionData.Description = "Verification for FingerPrint Reader module";

                    // Verification results reach the client only through VerificationUpdateForFPR,
                    // and only while m_bIsAbortByClient is false.
                    m_objAuthenticationManager.StartTransaction(objTransactionData);

                    iRetVal = 1;
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Successfully Completed Blocking Verification process");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Error: An Authentication process is already in progress");
                    }
                    iRetVal = -2;
                }
            }
            catch (System.Exception Ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in VerifyUserForFPR(): " + Ex.Message);
                }

                iRetVal = -1;
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting VerifyUserForFPR()");
                }
            }
            return iRetVal;
        }
        /// <summary>
        /// Fror FPR interface. Blocking call.New Func. 1/3/2011
        /// </summary>
        /// <returns></returns>
        public int VerifyUserForFPR1(String strUserName, String strDomain,int timeoutInterval)
        {
            // Same as VerifyUserForFPR, except that the caller's timeoutInterval also goes into
            // the transaction data.
            int iRetVal = -1;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering VerifyUserForFPR()");
                }
                if (CAbstractAuthenticationManager.InProgress == false)
                {
                    m_objAuthenticationManager = new CAuthenticationManagerForFPR();
                    m_objAuthenticationManager.AuthenticationEvent += new AuthenticationDelegate(AuthenticationHandler);

                    CTransactionDataForFPR objTransactionData = new CTransactionDataForFPR();
                    objTransactionData.UserName = System.Text.Encoding.Unicode.GetBytes(strUserName);
                    objTransactionData.Domain = System.Text.Encoding.Unicode.GetBytes(strDomain);
                    objTransactionData.IsBlocking = true;
                    objTransactionData.TransactionType = (int)CTransactionDataForFPR.AuthenticationType.Verification;
                    objTransactionData.Description = "Verification for FingerPrint Reader module";
                    // The timeout is stored as given, with no range check here. Interpreting zero
                    // or negative values is left to the FPR manager.
                    objTransactionData.timeoutInterval = timeoutInterval;

                    m_objAuthenticationManager.StartTransaction(objTransactionData);

                    iRetVal = 1;
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Successfully Completed Blocking Verification process");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Error: An Authentication process is already in progress");
                    }
                    iRetVal = -2;
                }
            }
            catch (System.Exception Ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in VerifyUserForFPR(): " + Ex.Message);
                }

                iRetVal = -1;
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting VerifyUserForFPR()");
                }
            }
            return iRetVal;
        }
        /// <summary>
        /// For Lock Blocking Call.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <returns></returns>
        public int VerifyUserForLock(String strUserName, String strDomain)
        {
            // Same steps as VerifyUserForFPR, but with the Lock manager and transaction types.
            // Results reach the client through VerificationUpdateForLock.
            int iRetVal = -1;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering VerifyUserForLock()");
                }
                if (CAbstractAuthenticationManager.InProgress == false)
                {
                    m_objAuthenticationManager = new CAuthenticationManagerForLock();
                    m_objAuthenticationManager.AuthenticationEvent += new AuthenticationDelegate(AuthenticationHandler);

                    CTransactionDataForLock objTransactionData = new CTransactionDataForLock();
                    objTransactionData.UserName = System.Text.Encoding.Unicode.GetBytes(strUserName);
                    objTransactionData.Domain = System.Text.Encoding.Unicode.GetBytes(strDomain);
                    objTransactionData.IsBlocking = true;
                    // The verification code is taken from the FPR transaction enum, and the
                    // description is copied from the FPR path. Only the data object's runtime type
                    // decides which handler branch runs.
                    objTransactionData.TransactionType = (int)CTransactionDataForFPR.AuthenticationType.Verification;
                    objTransactionData.Description = "Verification for FingerPrint Reader module";

                    m_objAuthenticationManager.StartTransaction(objTransactionData);

                    iRetVal = 1;
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Successfully Completed Blocking Verification process");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Error: An Authentication process is already in progress");
                    }
                    iRetVal = -2;
                }
            }
            catch (System.Exception Ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in VerifyUserForLock(): " + Ex.Message);
                }

                iRetVal = -1;
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting VerifyUserForLock()");
                }
            }
            return iRetVal;
        }
        /// <summary>
        /// Verification for FPL
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="wndParentWindow"></param>
        /// <returns></returns>
        public int VerifyUserForFPL(String strUserName, String strDomain, System.Windows.Window wndParentWindow)
        {
            // Same steps as the other verification calls, plus the caller's WPF window, which
            // travels to the FPL manager in the transaction data.
            int iRetVal = -1;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering VerifyUserForFPL()");
                }
                if (CAbstractAuthenticationManager.InProgress == false)
                {
                    m_objAuthenticationManager = new CAuthenticationManagerForFPL();
                    m_objAuthenticationManager.AuthenticationEvent += new AuthenticationDelegate(AuthenticationHandler);

                    CTransactionDataForFPL objTransactionData = new CTransactionDataForFPL();
                    objTransactionData.UserName = System.Text.Encoding.Unicode.GetBytes(strUserName);
                    objTransactionData.Domain = System.Text.Encoding.Unicode.GetBytes(strDomain);
                    objTransactionData.IsBlocking = true;
                    objTransactionData.TransactionType = (int)CTransactionDataForFPL.AuthenticationType.Verification;
                    // The window reference is passed through without a null check, so a null
                    // parent goes to the manager as is.
                    objTransactionData.wndParentWindow = wndParentWindow;
                    objTransactionData.Description = "Verification for File and Program Lock module";

                    m_objAuthenticationManager.StartTransaction(objTransactionData);

                    iRetVal = 1;
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Successfully Completed Blocking Verification process");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Error: An Authentication process is already in progress");
                    }
                    iRetVal = -2;
                }
            }
            catch (System.Exception Ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in VerifyUserForFPL(): " + Ex.Message);
                }

                iRetVal = -1;
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting VerifyUserForFPL()");
                }
            }
            return iRetVal;
        }
        /// <summary>
        /// Abort an authentication transaction in progress immediately
        /// </summary>
        /// <returns></returns>
        public int Abort()
        {
            // Returns 1 when a running transaction was told to stop, and -1 both when nothing is
            // in progress and when stopping throws.
            int iRetVal = -1;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering Abort()");
                }
                if (CAbstractAuthenticationManager.InProgress)
                {
                    // Stops the manager most recently created by this instance. If the running
                    // transaction was started through another instance, this field may be null or
                    // stale; any exception that causes is caught below.
                    m_objAuthenticationManager.StopTransaction();
                    iRetVal = 1;
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Successfully Abort an Authentication transaction");
                    }
                }
            }
            catch (System.Exception Ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in Abort(): " + Ex.Message);
                }

                iRetVal = -1;
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting Abort()");
                }
            }
            return iRetVal;
        }
       
        /// <summary>
        /// Receives an event from Authentication manager class when the
        /// Authentication process is completed.
        /// </summary>
        /// <param name="objTransactionData"></param>
        private void AuthenticationHandler(CTransactionData objTransactionData)
        {
            // Receives every manager result and routes it to one public event, chosen by the exact
            // runtime type of the data. Type.GetType with a name that is not assembly-qualified
            // searches only the calling assembly and mscorlib, so a branch matches only when the
            // data types live in this assembly. A subclass of any data type matches no branch.
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering AuthenticationHandler()");
                }
                if (m_Logger != null)
                {
                    // Records which thread and apartment raised the manager event; subscribers to
                    // the public events are called on that same thread.
                    m_Logger.Trace("Current Thread ID in AuthenticationHandler(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in AuthenticationHandler(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }
                if (objTransactionData != null)
                {
                    Type objType = objTransactionData.GetType();
                    if (objType == System.Type.GetType("SyraRia.AUTH.CTransactionDataForWinLogon"))
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Transaction Data is received from WinLogon Manager class");
                        }

                        // The cast is needed for the password, which the base type does not expose
                        // to the event.
                        var objDataWinLogon = (CTransactionDataForWinLogon)objTransactionData;
                       
                        // Invoke the callback method
                        if (this.IdentificationUpdate != null && objTransactionData.AuthenticationCodes != UserAuthenticationCodes.None)
                        {
                            // Only these four codes remove the subscription. Any other code that
                            // is not None leaves it attached, so the same transaction can send
                            // several updates. When IdentificationUpdate has no subscribers, this
                            // block is skipped and the handler is never removed.
                            if (objTransactionData.AuthenticationCodes == UserAuthenticationCodes.Success ||
                                objTransactionData.AuthenticationCodes == UserAuthenticationCodes.Abort ||
                                objTransactionData.AuthenticationCodes == UserAuthenticationCodes.StartTransactionAgain ||
                                objTransactionData.AuthenticationCodes == UserAuthenticationCodes.UserRemoved
                                )
                            {
                                // Removing a newly created delegate works because delegate
                                // equality compares the target and the method, so this matches the
                                // instance added when the transaction started.
                                m_objAuthenticationManager.AuthenticationEvent -= new AuthenticationDelegate(AuthenticationHandler);
                            }
                                
                            // The event receives the credential byte arrays from the transaction
                            // data as they are.
                            IdentificationUpdate((int)objDataWinLogon.AuthenticationCodes,
                                                    objDataWinLogon.UserName,
                                                    objDataWinLogon.Domain,
                                                    objDataWinLogon.Password);
                        }
                    }
                    else if (objType == System.Type.GetType("SyraRia.AUTH.CTransactionDataForTouchControl"))

                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Transaction Data is received from TouchControl Manager class");
                        }
                        // The subscription is removed before checking for listeners, so the first
                        // touch-control result ends delivery even when nobody is listening.
                        m_objAuthenticationManager.AuthenticationEvent -= new AuthenticationDelegate(AuthenticationHandler);
                        // Invoke the callback method
 
                        if (this.IdentificationUpdateForTouchControl != null)
                        {
                            var objDataTouchControl = (CTransactionDataForTouchControl)objTransactionData;

                            // A code of None is swallowed here, but the subscription has already
                            // been removed, so later updates from this manager are lost.
                            if (objTransactionData.AuthenticationCodes != UserAuthenticationCodes.None)
                            IdentificationUpdateForTouchControl((int)objDataTouchControl.AuthenticationCodes,
                                                                objDataTouchControl.FingerID,
                                                                objDataTouchControl.UserName,
                                                                objDataTouchControl.Domain,
                                                                objDataTouchControl.Password);
                        }
                    }
                    else if (objType == System.Type.GetType("SyraRia.AUTH.CTransactionDataForTAPI"))
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Transaction Data is received from TrueAPI Manager class");
                        }
                        // Unsubscribes on any TAPI result. IdentifyUserForTAPI reads its own
                        // return value from the manager, so this event is an extra notification.
                        m_objAuthenticationManager.AuthenticationEvent -= new AuthenticationDelegate(AuthenticationHandler);

                        // Invoke the callback method
                        if (this.IdentificationUpdateForTAPI != null)
                        {
                            var objDataTAPI = (CTransactionDataForTAPI)objTransactionData;

                            if (objTransactionData.AuthenticationCodes != UserAuthenticationCodes.None)
                            IdentificationUpdateForTAPI((int)objDataTAPI.AuthenticationCodes,
                                                                 objDataTAPI.UserName,
                                                                 objDataTAPI.Domain,
                                                                 objDataTAPI.Password);

                        }  
                    }
                    else if (objType == System.Type.GetType("SyraRia.AUTH.CTransactionDataForWebLogon"))
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Transaction Data is received from WebLogon Manager class");
                        }
                        // Unsubscribes on any WebLogon result. The event carries only the code and
                        // the AutoLogin flag, not credentials.
                        m_objAuthenticationManager.AuthenticationEvent -= new AuthenticationDelegate(AuthenticationHandler);

                        // Invoke the callback method
                        if (this.VerificationUpdateForWebLogon != null)
                        {
                            var objDataWebLogon = (CTransactionDataForWebLogon)objTransactionData;

                            if (objTransactionData.AuthenticationCodes != UserAuthenticationCodes.None)
                                VerificationUpdateForWebLogon((int)objDataWebLogon.AuthenticationCodes, objDataWebLogon.AutoLogin);
                        }             
                    }
                    else if (objType == System.Type.GetType("SyraRia.AUTH.CTransactionDataForFPR"))
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Transaction Data is received from FPR Manager class");
                        }
                        // Unsubscribes before checking m_bIsAbortByClient, so results are
                        // discarded while the flag is set, and the subscription is still released.
                        m_objAuthenticationManager.AuthenticationEvent -= new AuthenticationDelegate(AuthenticationHandler);

                        // Invoke the callback method
                        if (m_bIsAbortByClient == false)
                        {
                            if (this.VerificationUpdateForFPR != null)
                            {
                                var objDataFPR = (CTransactionDataForFPR)objTransactionData;
 
                                // Results with the code None are dropped, so FPR listeners never
                                // see that value.
                                if (objTransactionData.AuthenticationCodes != UserAuthenticationCodes.None)
                                VerificationUpdateForFPR((int)objDataFPR.AuthenticationCodes);
                            }                            
                        }                     
                    }
                    else if (objType == System.Type.GetType("SyraRia.AUTH.CTransactionDataForLock"))
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Transaction Data is received from Lock Manager class");
                        }
                         // Unsubscribes unconditionally. Then, like the FPR branch, delivery
                         // depends on the abort flag and on the code not being None.
                         m_objAuthenticationManager.AuthenticationEvent -= new AuthenticationDelegate(AuthenticationHandler);
                        // Invoke the callback method
                        if (m_bIsAbortByClient == false)
                        {
                            if (this.VerificationUpdateForLock != null)
                            {
                                var objDataLock = (CTransactionDataForLock)objTransactionData;

                                if (objTransactionData.AuthenticationCodes != UserAuthenticationCodes.None)
                                VerificationUpdateForLock((int)objDataLock.AuthenticationCodes);
                            }
                        }
                    }                 
                    else if (objType == System.Type.GetType("SyraRia.AUTH.CTransactionDataForFPL"))
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Transaction Data is received from FPL Manager class");
                        }
                         // Unsubscribes unconditionally, the same as for the other verification
                         // kinds.
                         m_objAuthenticationManager.AuthenticationEvent -= new AuthenticationDelegate(AuthenticationHandler);
                        // Invoke the callback method
                        if (m_bIsAbortByClient == false)
                        {
                            if (this.VerificationUpdateForFPL != null)
                            {
                                var objDataFPL = (CTransactionDataForFPL)objTransactionData;

                                // Unlike the other branches, there is no None check here, so FPL
                                // listeners can receive that code.
                                VerificationUpdateForFPL((int)objDataFPL.AuthenticationCodes);
                            }
                           
                        }
                    }
                }
                else
                {
                    // A null result can neither be typed nor routed, and the subscription stays
                    // attached.
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Null data object is received from Authentcation Manager class");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions thrown by event subscribers are caught here as well, so they never
                // reach the manager that raised AuthenticationEvent.
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in AuthenticationHandler(): " + ex.Message);
                }
                
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting AuthenticationHandler()");
                }
            }
        }
        /// <summary>
        /// This is for event handling when connectivity problem occurd between
        /// CLR and Assembly.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Runs when the runtime cannot find an assembly. It looks for the missing assembly's
            // simple name among the assemblies this module references, then tries to load the DLL
            // with that name from the module's own folder. Returning null leaves the load failure
            // to the runtime.
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering currentDomain_AssemblyResolve()");
            }            
            Assembly objAssembly;
            Assembly objExecutingAssemblies;
            string strTempAssmbPath = "";
            objAssembly = null;
            // Only direct references of this assembly are considered. A request for any other
            // assembly leaves the path empty.
            objExecutingAssemblies = Assembly.GetExecutingAssembly();
            AssemblyName[] arrReferencedAssmbNames = objExecutingAssemblies.GetReferencedAssemblies();
            foreach (AssemblyName strAssmbName in arrReferencedAssmbNames)
            {
                // Compares simple names only, the text before the first comma, so version, culture
                // and public key token are ignored. Example: a request for "NLog, Version=…"
                // matches a reference whose full name starts with "NLog,".
                if (strAssmbName.FullName.Substring(0, strAssmbName.FullName.IndexOf(",")) == args.Name.Substring(0, args.Name.IndexOf(",")))
                {
                   strTempAssmbPath = objExecutingAssemblies.Location;
                   // Finds the last backslash in this module's path. Remove(iPosition + 1) keeps
                   // the folder with its trailing backslash, and the requested name plus ".dll" is
                   // then appended.
                   int iPosition = strTempAssmbPath.LastIndexOf('\\');
                   strTempAssmbPath = strTempAssmbPath.Remove(iPosition + 1);
                   strTempAssmbPath = strTempAssmbPath + args.Name.Substring(0, args.Name.IndexOf(",")) + ".dll";
                    
                   if (m_Logger != null)
                   {
                       m_Logger.Debug("Problem in Loading Assemblies. AssemblyName = " + args.Name.Substring(0, args.Name.IndexOf(",")));
                       m_Logger.Debug("Resolved name = " + strTempAssmbPath);
                   }

                    break;
                }
            }
            try
            {
                // When no reference matched, the path is still empty, LoadFrom throws, and the
                // catch below logs the exception and returns null. LoadFrom loads into the
                // load-from context, so the file is not matched against the requested version.
                objAssembly = System.Reflection.Assembly.LoadFrom(strTempAssmbPath);
            }
            catch (System.Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.FatalException("Excpetion Occured in reloading Assembly; ", ex);
                }
            }
            if (m_Logger != null)
            {
                m_Logger.Trace("Exiting currentDomain_AssemblyResolve()");
            }
            return objAssembly;
        }
        /// <summary>
        /// This method should be used only if you need to verify autologon is set.
        /// Not required if you are already using TPA logon.
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strDomain"></param>
        /// <param name="strPassword"></param>
        /// <returns></returns>
        public bool GetAutoLogonUserInfo(out string strName, out string strDomain, out string strPassword)
        {
            // The out strings start empty, but the datastore's own out parameters overwrite them,
            // so whatever the datastore assigns is what the caller sees, even when it returns
            // false.
            bool blnReturn = false;
            strName = "";
            strDomain = "";
            strPassword = "";
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering GetAutoLogonUserInfo method");
                }
                // No catch block exists, so a datastore exception propagates to the caller after
                // the finally block logs the exit.
                if (SyraRia.EDS.CEnrollmentDatastore.GetInstance().GetAutoLogonUser(out strName, out strDomain, out strPassword))
                {
                    blnReturn = true;
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting GetAutoLogonUserInfo method");
                }
            }
            return blnReturn;
        }
        /// <summary>
        /// This method used to emuncate all sensor properties info.
        /// </summary>
        /// <param name="bIsSecurity"></param>
        /// <param name="bIsInit"></param>
        /// <param name="m_SensorID"></param>
        /// <param name="bHaveFlash"></param>
        /// <param name="bFlashCorrupt"></param>
        /// <returns></returns>
        public bool GetSensorAllProperty(out int bIsSecurity, out int bIsInit, out int m_SensorID, out int bHaveFlash, out int bFlashCorrupt)
        {

            // The sensor reports boolean flags, and each one is mapped to 1 or 0 in an int out
            // parameter; the sensor ID and the return value pass through unchanged. Nothing here
            // catches exceptions, so a sensor failure propagates to the caller.
            bool m_Issecurity=false;
            bool m_IsInit=false;
            bool m_HaveFlash=false;
            bool m_FlashCorrupt=false;
            bool bReturn = false;
            m_SensorID = 0;
            // The locals are overwritten by the call's out parameters, so their false initial
            // values are never used in the mapping below.
            bReturn = SyraRia.OAE.COAE.GetInstance().GetSensorAllProperty(out m_Issecurity, out m_IsInit,out m_SensorID, out m_HaveFlash, out m_FlashCorrupt);

            if (m_Issecurity == true)
                bIsSecurity = 1;
            else
                bIsSecurity = 0;

             if(m_IsInit)
                 bIsInit =1;
             else
                 bIsInit=0;

             if(m_HaveFlash)
                 bHaveFlash=1;
             else
                 bHaveFlash=0;

             if (m_FlashCorrupt)
                 bFlashCorrupt = 1;
             else
                 bFlashCorrupt = 0; ;
             return bReturn;
        }
        /// <summary>
        /// This method Used to check Senosor is connected or not.
        /// </summary>
        /// <returns></returns>
        public bool IsSensorConnected()
        {
              // Passes straight through to the sensor singleton, with no logging and no exception
              // handling.
              return  SyraRia.OAE.COAE.GetInstance().IsSensorConnected();
        }
        /// <summary>
        /// This method Used to get PBA and SSO status of the assembly.
        /// </summary>
        /// <param name="PBAStatus"></param>
        /// <param name="SSOStatus"></param>
        /// <param name="strName"></param>
        /// <param name="strDomain"></param>
        /// <param name="strPassword"></param>
        /// <returns></returns>
        public bool GetSSOStatus(out int PBAStatus, out int SSOStatus, out string strName, out string strDomain, out string strPassword)
        {
            // The return value ends up as the blob decryption result rather than the sensor call's
            // result: it is true only when a blob was returned and decrypted. The PBA and SSO
            // flags are mapped to 1 or 0 whatever the return value.
            bool bRetVal = false;
            bool m_bPBAStatus = false;
            bool m_bSSOStatus = false;
            PBAStatus = 0;
            SSOStatus = 0;
            // The credential outs are left unassigned here. Both branches below assign them, and
            // the compiler requires that; an exception thrown before them propagates, because
            // there is no catch.
            byte[] m_sensorBlob = null;

            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering GetPBAStatus method");
                }

                // The sensor call returns three things: whether PBA is on, whether SSO is on, and
                // an optional encrypted credential blob.
                bRetVal = OAE.COAE.GetInstance().GetSSOStatus(out m_bPBAStatus, out m_bSSOStatus, out m_sensorBlob);
                if (m_Logger != null)
                {
                    m_Logger.Trace("after GetSSOStatus()");
                }
                if (m_Logger != null)
                {
                    // Logs the sensor call's own result before the blob handling replaces it.
                    m_Logger.Trace(bRetVal);
                }
                if (m_bPBAStatus == true)
                {
                    PBAStatus = 1;
                }
                else
                {
                    PBAStatus = 0;
                }
                if (m_bSSOStatus == true)
                {
                    SSOStatus = 1;
                }
                else
                {
                    SSOStatus = 0;
                }
                if (m_sensorBlob != null)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_sensorBlob != null");
                    }
                    // Replaces the sensor call's result. Example: the sensor returns true, but
                    // decryption fails, so the method returns false; if the sensor returns false
                    // but a blob is present and decrypts, the method returns true.
                    bRetVal = DecryptSensorBlob(m_sensorBlob, out strName, out strDomain, out strPassword);
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_sensorBlob == null");
                    }
                    // With no blob there are no credentials, so the method returns false and empty
                    // strings even if the sensor call succeeded.
                    bRetVal = false;
                    strPassword = string.Empty;
                    strName = string.Empty;
                    strDomain = string.Empty;
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting GetPBAStatus method");
                }
            }
            return bRetVal;
        }
        /// <summary>
        /// This method Used to Decrypt Sensor blob and get values 
        /// of UserName, Domain, and UserPassword. This information can 
        /// only be extracted if the Sensor supports BIO-Association.
        /// </summary>
        /// <param name="credentialBlob"></param>
        /// <param name="strName"></param>
        /// <param name="strDomain"></param>
        /// <param name="strPassword"></param>
        /// <returns></returns>
        private bool DecryptSensorBlob(byte[] credentialBlob, out string strName, out string strDomain, out string strPassword)
        {
            // Derives the AES parameters from fixed text rather than from stored secrets. MD5 is
            // taken of the byte type's name repeated once, twice and three times, giving three
            // 16-byte hashes. Each hash is turned into a string with ASCII, which replaces bytes
            // above 127 with '?'. The IV is the second hash, and the key string is the third hash
            // followed by the first.
            bool bRetVal = false;
            MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
            string str = default(byte).GetType().ToString();
            string hashKey = Encoding.ASCII.GetString(MD5.ComputeHash(Encoding.ASCII.GetBytes(str)));
            str += default(byte).GetType().ToString();
            string hashIV = Encoding.ASCII.GetString(MD5.ComputeHash(Encoding.ASCII.GetBytes(str)));
            str += default(byte).GetType().ToString();
            string hashSalt = Encoding.ASCII.GetString(MD5.ComputeHash(Encoding.ASCII.GetBytes(str)));
            // The order matters: the third hash comes first in the key string, then the first
            // hash. Swapping the order would no longer match blobs encrypted with the same layout.
            hashSalt += hashKey;
            TBAUtilities.CAesEncrypt objCAesEncrypt = new TBAUtilities.CAesEncrypt();
            byte[] decryptedByte = null;
            // CAesEncrypt does the decryption. When it reports failure, the outs become empty
            // strings and the method returns false.
            if (objCAesEncrypt.DecryptByteFromByte(credentialBlob, hashSalt, hashIV, out decryptedByte))
            {
                MemoryStream memoryStreamTemp = new MemoryStream(decryptedByte);
                if (memoryStreamTemp != null)
                {
                    BinaryFormatter binaryFormatterTemp = new BinaryFormatter();
                    // The binder allows only the sensor blob type, so any other type name in the
                    // decrypted stream makes Deserialize throw. This method and GetSSOStatus do
                    // not catch that exception, so it reaches the caller.
                    binaryFormatterTemp.Binder = new SensorBlobBinder();
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("MemoryStreamTemp != null");
                    }
                    // The cast succeeds once the binder has let the root object through, because
                    // the binder accepts only this type.
                    SyraRia.OAE.Transactions.CSensorBlobData objSensorBlobData = (SyraRia.OAE.Transactions.CSensorBlobData)binaryFormatterTemp.Deserialize(memoryStreamTemp);
                    strPassword = objSensorBlobData.m_Password;
                    strName = objSensorBlobData.m_Username;
                    strDomain = objSensorBlobData.m_Domainname;
                    if (m_Logger != null)
                    {
                        // Only the user ID is logged; the recovered name, domain and password
                        // never reach the log.
                        m_Logger.Trace("userID = " + objSensorBlobData.m_UserID);
                    }
                    memoryStreamTemp.Close();
                    memoryStreamTemp.Dispose();
                    bRetVal = true;
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("MemoryStreamTemp == null");
                    }
                    strPassword = string.Empty;
                    strName = string.Empty;
                    strDomain = string.Empty;
                    bRetVal = false;
                }
            }
            else
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("decrypt failed");
                }
                strPassword = string.Empty;
                strName = string.Empty;
                strDomain = string.Empty;
                bRetVal = false; ;
            }
            return bRetVal;
        }
        /// <summary>
        /// This method needs to be callled if you want to clear auto logon.
        /// This happens when Autologon is checked at application install time.
        /// </summary>
        /// <returns></returns>
        public bool ClearAutoLogonUserInfo()
        {
            // Returns true only when the datastore reports that the auto-logon entry was cleared.
            // Datastore exceptions propagate after the exit log, because there is no catch.
            bool blnReturn = false;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering ClearAutoLogonUserInfo method");
                }
                if (SyraRia.EDS.CEnrollmentDatastore.GetInstance().ClearAutoLogonUser())
                {
                    blnReturn = true;
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting ClearAutoLogonUserInfo method");
                }
            }
            return blnReturn;
        }
        /// <summary>
        /// It can start and stop sensor status event.
        /// </summary>
        /// <param name="bIsStart"></param>
        public void ListenSensorEvent(bool bIsStart)
        {
            // A true call fetches the sensor singleton, initializes it and subscribes. Two true
            // calls without a false between them subscribe twice, so each sensor event would raise
            // CheckSensorForFPR twice; each false call removes one subscription.
            if (bIsStart)
            {
                m_isensor = SyraRia.OAE.COAE.GetInstance();
                // Subscribing right after Initialize means that plug or unplug events raised
                // during Initialize itself are not routed to this handler.
                m_isensor.Initialize();//this will take care of triggering plug or unplug event. 
                m_isensor.OAEUpdates += new SyraRia.OAE.OAEEventHandler(SensorStatusEventsHandler);
            }
            else
            {
                // Uses the stored static sensor. This branch needs an earlier true call; without
                // one the field is null and the call throws.
                m_isensor.OAEUpdates -= new SyraRia.OAE.OAEEventHandler(SensorStatusEventsHandler);
            }
        }
        /// <summary>
        /// Maps only the sensor-removed and sensor-detected events to CheckSensorForFPR; every
        /// other event type is ignored.
        /// </summary>
        protected void SensorStatusEventsHandler(SyraRia.OAE.Domain.OAEEvent objSensorEvent)
        {
            switch (objSensorEvent.EventType)
            {
                case SyraRia.OAE.Domain.eOAEEventType.OAE_Event_SensorRemoved:
                    if (CheckSensorForFPR != null)
                        CheckSensorForFPR(false);
                    break;
                case SyraRia.OAE.Domain.eOAEEventType.OAE_Event_SensorDetected:
                    if (CheckSensorForFPR != null)
                        CheckSensorForFPR(true);
                    break;
            }
        }
        /// <summary>
        /// Passes straight through to the random-string helper. If the constructor failed, that
        /// helper is null and this call throws NullReferenceException.
        /// </summary>
        public string GetRndStrOnlyFor(int LenOf, bool bUseUpper, bool bUseNumber)
        {
            return m_objRandomStr.GetRndStrOnlyFor(LenOf, bUseUpper, bUseNumber);
        }
        /// <summary>
        /// Encrypts with the caller's key and IV strings through the shared AES helper. The result
        /// and output come directly from that helper.
        /// </summary>
        public bool EncryptByteToByte(byte[] byteOriginal, string strKey, string strIV, out byte[] byteEncrypted)
        {
            return m_objencrypt.EncryptByteToByte(byteOriginal, strKey, strIV, out byteEncrypted);
        }
        /// <summary>
        /// The inverse of EncryptByteToByte. The key and IV strings must match the ones used to
        /// encrypt for the helper to report success.
        /// </summary>
        public bool DecryptByteFromByte(byte[] byteEncrypted, string strKey, string strIV, out byte[] byteDecrypted)
        {
            return m_objencrypt.DecryptByteFromByte(byteEncrypted, strKey, strIV, out byteDecrypted);
        }
        //convert string to byte[] and Vice versa
        public String ByteArrayToString(byte[] bytes)
        {
            // Decodes UTF-16 little-endian, matching the way user names and domains are encoded
            // into transaction data. A null array throws ArgumentNullException.
            return Encoding.Unicode.GetString(bytes);
        }
        public byte[] StringToByteArray(String str)
        {
            // Encodes as UTF-16 little-endian, two bytes per character for most text. Example:
            // "ab" becomes four bytes, and ByteArrayToString turns them back into "ab".
            return Encoding.Unicode.GetBytes(str);
        }

        /// <summary>
        /// Restricts deserialization of the sensor blob to the expected data type.
        /// </summary>
        private sealed class SensorBlobBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// The formatter calls this method for each type named in the stream. The assembly name
            /// is ignored, only the exact full name of the sensor blob type is accepted, and every
            /// other name throws SerializationException, so deserialization stops before any other
            /// type is created.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type objAllowedType = typeof(SyraRia.OAE.Transactions.CSensorBlobData);
                if (typeName == objAllowedType.FullName)
                {
                    return objAllowedType;
                }
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in sensor blob: " + typeName);
            }
        }
    }//class
}
