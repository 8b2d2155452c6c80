/*
 * Runs one fingerprint authentication transaction against the OAE sensor and fills a
 * CTransactionDataForFus with the outcome. StartTransaction checks the data, then either runs
 * StartOperation directly when IsBlocking is set or calls StartOperationInBackGround.
 * StartOperation subscribes EventsHandlerSensor, starts the sensor transaction with a new key and
 * IV, and then blocks in a modal hidden form. A success or cancel event calls StopTransaction, and
 * its StopOperation closes that form on the thread that opened it. Once the form closes,
 * StartOperation encrypts the credentials with the constructor's key and IV, sets the result codes
 * through OnAuthenticationEvent and notifies the controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Windows.Threading;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace SyraRia.AUTH
{
    /// <summary>
    /// The logger, both dispatchers, m_strKey, m_strIV, m_ucPriority, m_bTransactionInProgress,
    /// InProgress and NotifyUpdateToController are used here but not declared in this class, so
    /// they come from CAbstractAuthenticationManager.
    /// </summary>
    public class CAuthenticationManagerForFus : CAbstractAuthenticationManager
    {
        /// <summary>
        /// Set by COAE.GetInstance in StartOperation; ReStartOperation and EventsHandlerSensor use
        /// it without setting it, so StartOperation must have run before they do.
        /// </summary>
        private IOAE m_isensor;
        /// <summary>
        /// Both flags are filled by GetSensorProperty. When both are true, an empty template list
        /// goes to the sensor and the credentials decrypted from the success event are kept
        /// unchanged.
        /// </summary>
        private Boolean m_bIsSensorSecurity;
        private Boolean m_bIsSecuritySensorInitialized;
        /// <summary>
        /// Set on each success event from the result of CPasswordManager.IsCorrectUserOnWGDomain.
        /// </summary>
        private Boolean m_IsDomainUserOnLocalMachine;
        /// <summary>
        /// Templates passed to StartAuthenticationTransaction; either a new empty list or the list
        /// loaded for the user and domain in the transaction data.
        /// </summary>
        private List<FingerTemplate> m_lstFingerTemplates;
        /// <summary>
        /// Modal window whose ShowDialog holds StartOperation until StopOperation closes it on the
        /// same thread.
        /// </summary>
        private HiddenForm m_HiddenWindow;
        private OAEAuthenticationEvent m_objAuthEvent;
        /// <summary>
        /// Outcome of the transaction. It starts as OAE_Event_Other, is set to success or cancelled
        /// by the event handler or by StartOperation after the form closes, and is read by
        /// OnAuthenticationEvent.
        /// </summary>
        private eOAEEventType m_eTransactionEvent;
        /// <summary>
        /// The caller's transaction object, kept as the same instance. Its UserName, Domain and
        /// Password byte arrays are replaced during the operation, and GetTransactionData returns
        /// it.
        /// </summary>
        private CTransactionDataForFus m_objTransactionDataForFus;
        private CAuthenticationDataManager m_objAuthenticationDataManager;
        /// <summary>
        /// Key and IV used only to encrypt the credentials once the transaction ends; the
        /// constructor overwrites both defaults.
        /// </summary>
        protected string m_strFUSKey = "Unused";
        protected string m_strFUSIV = "Unused";
        
		/// <summary>
		/// Creates the data manager that supplies templates and stored passwords, sets the sensor
		/// priority to 30 and stores the caller's key and IV. An exception here is swallowed, which
		/// leaves any later field at its default value.
		/// </summary>
		public CAuthenticationManagerForFus(String strKey,String strIV)
        {
            try
            {
                m_objAuthenticationDataManager = new CAuthenticationDataManager();
                m_ucPriority = 30;
				
				m_strFUSKey = strKey;
                m_strFUSIV = strIV;
            }
            catch (Exception)
            {

            }
        }
        
        /// <summary>
        /// Starts the Asynchronous Authentication transaction operation inside the new transaction thread 
        /// </summary>
        /// <param name="objTransactionData"> CTransactionData </param>
        public override void StartTransaction(CTransactionData objTransactionData)
        {
            if (m_Logger != null)
                m_Logger.Trace("Entering StartTransaction()");

            Type transactionDataType = null;
            Type derivedTransactionDataType = null;
            try
            {
                // InProgress is checked first, so a call made while a transaction runs takes the
                // final else branch.
                if (!InProgress)
                {
                    if (objTransactionData != null)
                    {
                        transactionDataType = objTransactionData.GetType();
                        // Type.GetType given a namespace-qualified name without an assembly name
                        // searches the calling assembly and mscorlib.
                        derivedTransactionDataType = Type.GetType("SyraRia.AUTH.CTransactionDataForFus");

                        // This compares exact types, so a subclass of CTransactionDataForFus is
                        // rejected in the same way as a plain CTransactionData.
                        if (transactionDataType == derivedTransactionDataType)      //Check for the exact type CTransactionDataForFus
                        {
                            //Do a downcast
                            m_objTransactionDataForFus = (CTransactionDataForFus)objTransactionData;

                            //Save the Primary Thread Dispatcher Instance
                            m_primaryDispatcher = Dispatcher.CurrentDispatcher;

                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Current Thread ID in StartTransaction(): " + Thread.CurrentThread.ManagedThreadId);
                                m_Logger.Trace("Current Thread Aprtment State in StartTransaction(): " + Thread.CurrentThread.GetApartmentState().ToString());
                                if (m_primaryDispatcher != null)
                                {
                                    m_Logger.Trace("Primary Dispatcher Thread ID in StartTransaction(): " +
                                    m_primaryDispatcher.Thread.ManagedThreadId);

                                    m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StartTransaction(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                                }
                                else
                                    m_Logger.Trace("Primary Dispatcher Thread in StartTransaction() is Dead");
                            }
                            // With IsBlocking true the whole operation runs on the caller's
                            // thread, so StartTransaction returns only after the hidden form has
                            // closed and the controller has been notified.
                            if(m_objTransactionDataForFus.IsBlocking)
                            {
                                if(m_Logger != null)
                                {
                                    m_Logger.Trace("Blocking call");
                                }
                                StartOperation();
                            }
                            else
                            {
                                if(m_Logger != null)
                                {
                                    m_Logger.Trace("NonBlocking call");
                                }
                                StartOperationInBackGround();
                            }
                        }
                        else
                        {
                            if (m_Logger != null)
                                m_Logger.Error("Cannot Convert CTransactionData into CTransactionDataForFus");
                            // This throw and the two below land in this method's own catch, so the
                            // transaction is not started and the failure shows up only in the log.
                            throw new InvalidCastException("Cannot Convert CTransactionData into CTransactionDataForFus");
                        }
                    }
                    else
                    {
                        if (m_Logger != null)
                            m_Logger.Error("CTransaction Data is null");
                        throw new NullReferenceException("CTransaction Data is null");
                    }
                }
                else
                {
                    if (m_Logger != null)
                        m_Logger.Error("A Trasnaction is already in progress");
                    throw new InvalidOperationException("A Trasnaction is already in progress");
                }                
            }
            catch(Exception ex)
            {
                // Logs and absorbs every exception, including the three thrown above and any that
                // StartOperation lets through, so callers never get an exception from this method.
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in StartTransaction(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exiting StartTransaction()");
            }
        }

        /// <summary>
        /// Starts the Authentication transaction operation
        /// </summary>
        protected override void StartOperation()
        {
            // Set once the normal path has notified the controller, so the catch block does not
            // send a second, cancelled notification.
            bool bNotified = false;
            try
            {
                if (m_Logger != null)
                    m_Logger.Trace("Entering StartOperation()");

                // Raised before any sensor work; the finally block clears it on every exit path.
                m_bTransactionInProgress = true;
                // Default outcome. OnAuthenticationEvent ignores it, so result codes are set only
                // after a success or cancel is recorded.
                m_eTransactionEvent = eOAEEventType.OAE_Event_Other;

                // Captures the dispatcher of the thread that will block in ShowDialog.
                // StopOperation compares its own thread with this dispatcher's thread to route the
                // form close back here.
                m_secondaryDispatcher = Dispatcher.CurrentDispatcher;

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in StartOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in StartOperation(): " + Thread.CurrentThread.GetApartmentState().ToString());
                    
                    // A failure while reading the primary thread's state is caught here, so a
                    // logging problem cannot end the operation.
                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_Logger.Trace("Primary Dispatcher Thread ID in StartOperation(): " +
                            m_primaryDispatcher.Thread.ManagedThreadId);

                            m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StartOperation(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                            m_Logger.Trace("Primary Dispatcher Thread in StartOperation() is Dead");
                    }
                    catch(Exception exOuterParent)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + exOuterParent.Message);
                    }

                    if (m_secondaryDispatcher != null)
                    {
                        m_Logger.Trace("Secondry Dispatcher Thread ID in StartOperation(): " +
                        m_secondaryDispatcher.Thread.ManagedThreadId);

                        m_Logger.Trace("Secondry Dispatcher Thread Aprtment State in StartOperation(): " + m_secondaryDispatcher.Thread.GetApartmentState().ToString());
                    }
                    else
                        m_Logger.Trace("Secondry Dispatcher Thread in StartOperation() is Dead");
                }

                // The handler is subscribed before any transaction starts, so events raised by
                // that transaction reach EventsHandlerSensor.
                m_isensor = COAE.GetInstance();
                m_isensor.Initialize();
                m_isensor.OAEUpdates += new OAEEventHandler(EventsHandlerSensor);

                // With no connected sensor a null transaction is started instead, and the code
                // still waits on the hidden form below.
                if (m_isensor.IsSensorConnected())
                {
                    m_isensor.GetSensorProperty(out m_bIsSensorSecurity, out m_bIsSecuritySensorInitialized);
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.GetSensorProperty() SensorSecurity: " + m_bIsSensorSecurity.ToString());
                        m_Logger.Trace("m_isensor.GetSensorProperty() SecuritySensorInitialized: " + m_bIsSecuritySensorInitialized.ToString());
                    }

                    // Same template choice as in ReStartOperation. With sensor security active the
                    // list stays empty; otherwise the UserName and Domain bytes are decoded as
                    // UTF-16 and the enrolled templates for that user are loaded.
                    if(m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        // For the two listed product IDs, both branches of the custom-ID check
                        // make the same call, and so does the outer else branch.
                        if(COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                        {
                            if(TBAUtilities.InstallationUtilities.GetCustomID() == 1)
                            {
                                m_objAuthenticationDataManager.GetFusEnrolledUsersTemplates(ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.UserName), 
                                                                                        ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.Domain), 
                                                                                        out m_lstFingerTemplates);
                            }
                            else
                            {
                                m_objAuthenticationDataManager.GetFusEnrolledUsersTemplates(ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.UserName),
                                                                                        ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.Domain),
                                                                                        out m_lstFingerTemplates);
                            }
                        }
                        else
                        {
                            m_objAuthenticationDataManager.GetFusEnrolledUsersTemplates(ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.UserName),
                                                                                        ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.Domain),
                                                                                        out m_lstFingerTemplates);
                        }
                    }

                    if (m_Logger != null)
                        m_Logger.Trace("m_isensor.IsSensorConnected() return true");                    
                    
                    // A new key and IV, requested with lengths 16 and 8, are made for each
                    // transaction and given to the sensor. EventsHandlerSensor decrypts the
                    // success event's credentials with this same pair.
                    RandomStr objRandomObj = new RandomStr();
                    m_strKey = objRandomObj.GetRndStrOnlyFor(16, true, true);
                    m_strIV = objRandomObj.GetRndStrOnlyFor(8, true, true);
                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority,false,m_strKey,m_strIV);
                }
                else
                {
                    if (m_Logger != null)
                        m_Logger.Trace("m_isensor.IsSensorConnected() return false");
                    m_isensor.StartNullTransaction();
                }

                // A zero-size, borderless form kept out of the taskbar, so that ShowDialog can
                // hold this thread in a message loop without showing anything.
                m_HiddenWindow = new HiddenForm();
                m_HiddenWindow.Width = 0;
                m_HiddenWindow.Height = 0;
                m_HiddenWindow.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                m_HiddenWindow.ShowInTaskbar = false;
                m_HiddenWindow.Hide();
                m_HiddenWindow.Visible = false;
                // Blocks until StopOperation closes the form. Everything after this runs once the
                // transaction has finished or been stopped.
                m_HiddenWindow.ShowDialog();                
                /*Encryption of Transaction Data */

                try
                {
                    if (m_Logger != null)
                        m_Logger.Trace("Encrypt Transactions Data Start-->");
                    // Encrypts UserName, Domain and Password with the constructor's key and IV.
                    // The local bytePassword receives the encrypted domain and byteDomain the
                    // encrypted password, and they are assigned back crosswise, so each field ends
                    // up with its own encrypted value. All assignments follow the three calls, so
                    // if any call throws, no field is replaced.
                    CAesEncrypt objEncrypt = new CAesEncrypt();
                    byte[] bytePassword = null;
                    byte[] byteUserName = null;
                    byte[] byteDomain = null;
                    objEncrypt.EncryptByteToByte(m_objTransactionDataForFus.UserName, m_strFUSKey,
                                     m_strFUSIV, out byteUserName);
                    objEncrypt.EncryptByteToByte(m_objTransactionDataForFus.Domain, m_strFUSKey,
                                     m_strFUSIV, out bytePassword);
                    objEncrypt.EncryptByteToByte(m_objTransactionDataForFus.Password, m_strFUSKey,
                                     m_strFUSIV, out byteDomain);
                    m_objTransactionDataForFus.UserName = byteUserName;
                    m_objTransactionDataForFus.Domain = bytePassword;
                    m_objTransactionDataForFus.Password = byteDomain;
                }
                catch (Exception exOuterParent)
                {
                    if (m_Logger != null)
                        m_Logger.Trace("Exception Occured in Encrypt Transactions Data: " + exOuterParent.Message);
                }
                finally
                {
                    if (m_Logger != null)
                        m_Logger.Trace("Encrypt Transactions Data Over<--");
                }

                // If the sensor still reports a transaction, it is aborted. The outcome becomes
                // cancelled unless a success was already recorded. For example, when the form
                // closes after a success event, the outcome stays successful while the sensor
                // transaction is aborted.
                if(m_isensor.IsTransactionInProgress())
                {
                    if( m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                        m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;

                    m_isensor.AbortTransaction();
                    
                }
                // Result codes are set first and the controller is notified after. bNotified is
                // set between the two, so a throw from NotifyUpdateToController does not trigger a
                // second notification in the catch.
                OnAuthenticationEvent();               
                bNotified = true;
                NotifyUpdateToController();                
            }
            catch(Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in StartOperation(): " + ex.Message);
                // A failure before notification still reports a cancelled outcome to the
                // controller.
                if (!bNotified)
                {
                    m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    OnAuthenticationEvent();
                    NotifyUpdateToController();
                }
            }
            finally
            {
                // Runs on every exit. Removing a newly created delegate works because delegates
                // with the same target and method compare equal.
                m_bTransactionInProgress = false;
                if (m_isensor != null)
                    m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);
                
                if (m_Logger != null)
                    m_Logger.Trace("Exiting StartOperation()");
            }
        }

        /// <summary>
        /// Call back to restart the capture operation
        /// </summary>
        protected override void ReStartOperation()
        {
            // Starts a new sensor transaction on the existing m_isensor with freshly loaded
            // templates and a new key and IV. It calls neither Initialize nor subscribes the
            // handler again, so it relies on StartOperation's subscription still being active.
            try
            {
                if (m_Logger != null)
                    m_Logger.Trace("Entering ReStartOperation()");

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in ReStartOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in ReStartOperation(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }

                // When no sensor is connected nothing is started; unlike StartOperation, no null
                // transaction is used here.
                if (m_isensor.IsSensorConnected())
                {
					if(m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        if(COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                        {
                            if(TBAUtilities.InstallationUtilities.GetCustomID() == 1)
                            {
                                m_objAuthenticationDataManager.GetFusEnrolledUsersTemplates(ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.UserName), 
                                                                                        ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.Domain), 
                                                                                        out m_lstFingerTemplates);
                            }
                            else
                            {
                                m_objAuthenticationDataManager.GetFusEnrolledUsersTemplates(ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.UserName),
                                                                                        ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.Domain),
                                                                                        out m_lstFingerTemplates);
                            }
                        }
                        else
                        {
                            m_objAuthenticationDataManager.GetFusEnrolledUsersTemplates(ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.UserName),
                                                                                        ASCIIEncoding.Unicode.GetString(m_objTransactionDataForFus.Domain),
                                                                                        out m_lstFingerTemplates);
                        }
                    }

                    if (m_Logger != null)
                        m_Logger.Trace("m_isensor.IsSensorConnected() return true");                    
                    
                    // The new pair replaces the previous one, so a success event from the
                    // restarted transaction is decrypted with these values.
                    RandomStr objRandomObj = new RandomStr();
                    m_strKey = objRandomObj.GetRndStrOnlyFor(16, true, true);
                    m_strIV = objRandomObj.GetRndStrOnlyFor(8, true, true);
                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority, false, m_strKey, m_strIV);
                }
            }
            catch(Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in ReStartOperation(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exiting ReStartOperation()");
            }
        }

        /// <summary>
        /// Handles the Events From Sensor
        /// </summary>
        /// <param name="objSensorEvent">OAEEvent Object</param>
        protected override void EventsHandlerSensor(OAEEvent objSensorEvent)
        {
            if (m_Logger != null)
                m_Logger.Trace("Entering EventsHandlerSensor()");
            // These stay null if decryption throws, and they are passed on in that state.
            byte[] byteDomain = null;
            byte[] byteUserName = null;
            byte[] bytePassword = null;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in EventsHandlerSensor(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in EventsHandlerSensor(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }

                if (m_Logger != null)
                    m_Logger.Trace("Sensor Message: " + objSensorEvent.EventType.ToString());

                // Only success and cancel change state and stop the transaction. Every other
                // listed event is only logged and any unlisted one is ignored, so the hidden form
                // stays open and StartOperation keeps waiting.
                switch (objSensorEvent.EventType)
                {

                    case eOAEEventType.OAE_Event_GoodSwipe:
                        if (m_Logger != null)
                            m_Logger.Trace("Event Type : OAE_Event_GoodSwipe");
                        break;

                    case eOAEEventType.OAE_Event_Duplicate_Enrollment:
                        if(m_Logger != null)
                            m_Logger.Trace("Event : Duplicate Swipe");
                        break;

                    case eOAEEventType.OAE_Event_BadSwipe:
                        if (m_Logger != null)
                            m_Logger.Trace("Event Type : OAE_Event_BadSwipe");
                        break;

                    case eOAEEventType.OAE_Event_OperationQueued:
                        if (m_Logger != null)
                            m_Logger.Trace("Event : Operation Queued");
                        break;

                    case eOAEEventType.OAE_Event_OperationDelayed:
                        if (m_Logger != null)
                            m_Logger.Trace("Event : Operation Delayed");
                        break;

                    case eOAEEventType.OAE_Event_RequestPreemption:
                        if (m_Logger != null)
                            m_Logger.Trace("Event : Request Preemption");
                        break;

                    case eOAEEventType.OAE_Event_OperationPreempted:
                        if (m_Logger != null)
                            m_Logger.Trace("Event : Operation Preempted");
                        break;

                    case eOAEEventType.OAE_Event_PreemptionRejected:
                        if (m_Logger != null)
                            m_Logger.Trace("Event : Preemption Rejected");
                        break;

                    case eOAEEventType.OAE_Event_FlashOperationCompleted:
                        if (m_Logger != null)
                            m_Logger.Trace("Event : FlashOperation Completed");
                        break;

                    case eOAEEventType.OAE_Event_WBFEvent_InvalidBioUnitID:
                        if (m_Logger != null)
                            m_Logger.Trace("WBF Event : Invalid BioUnitID");
                        break;

                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:
                        if (m_Logger != null)
                            m_Logger.Trace("Event : Authentication Successful");

                        // The cast comes before the outcome is recorded, so an event that is not
                        // an OAEAuthenticationEvent ends in the outer catch without marking
                        // success.
                        m_objAuthEvent = (OAEAuthenticationEvent)objSensorEvent;

                        m_eTransactionEvent = objSensorEvent.EventType;

                        try
                        {
                            if (m_Logger != null)
                                m_Logger.Info("Decrypt Transactions Data Start-->");
                            // Decrypts the returned user, domain and password with the key and IV
                            // that were given to the sensor for this transaction.
                            CAesEncrypt objDecrypt = new CAesEncrypt();
                            objDecrypt.DecryptByteFromByte(m_objAuthEvent.UserName, m_strKey,
                                               m_strIV, out byteUserName);
                            objDecrypt.DecryptByteFromByte(m_objAuthEvent.DomainName, m_strKey,
                                               m_strIV, out byteDomain);
                            objDecrypt.DecryptByteFromByte(m_objAuthEvent.Password, m_strKey,
                                               m_strIV, out bytePassword);
                            
                        }
                        catch (Exception exOuterParent)
                        {
                            if (m_Logger != null)
                                m_Logger.Error("Exception Occured in Decrypt Transactions Data: " + exOuterParent.Message);
                        }
                        finally
                        {
                            if (m_Logger != null)
                                m_Logger.Info("Decrypt Transactions Data Over<--");
                        }

                        // A result of 1 sets m_IsDomainUserOnLocalMachine to false; any other
                        // result sets it to true.
                        if (CPasswordManager.IsCorrectUserOnWGDomain(GetStringSafe(byteUserName),
                                                                    GetStringSafe(byteDomain)) == 1)
                        {
                            m_IsDomainUserOnLocalMachine = false;
                        }
                        else
                        {
                            m_IsDomainUserOnLocalMachine = true;
                        }

                        // The decrypted password is kept when sensor security is active, or for
                        // the two listed product IDs with custom ID 1. In every other case the
                        // password is fetched from the data manager by user and domain and stored
                        // as UTF-16 bytes.
                        if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                        {
                            m_objTransactionDataForFus.UserName = byteUserName;
                            m_objTransactionDataForFus.Domain = byteDomain;
                            m_objTransactionDataForFus.Password = bytePassword;
                        }
                        else
                        {
                            if(COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                            {
                                if(TBAUtilities.InstallationUtilities.GetCustomID() == 1)
                                {
                                    m_objTransactionDataForFus.UserName = byteUserName;
                                    m_objTransactionDataForFus.Domain = byteDomain;
                                    m_objTransactionDataForFus.Password = bytePassword;
                                }
                                else
                                {
                                    String password = "";
                                    m_objAuthenticationDataManager.GetUserPassword(GetStringSafe(byteUserName), GetStringSafe(byteDomain), out password);
                                    m_objTransactionDataForFus.UserName = byteUserName;
                                    m_objTransactionDataForFus.Domain = byteDomain;
                                    m_objTransactionDataForFus.Password = ASCIIEncoding.Unicode.GetBytes(password);
                                }
                            }
                            else
                            {
                                String password = "";
                                m_objAuthenticationDataManager.GetUserPassword(GetStringSafe(byteUserName), GetStringSafe(byteDomain), out password);
                                m_objTransactionDataForFus.UserName = byteUserName;
                                m_objTransactionDataForFus.Domain = byteDomain;
                                m_objTransactionDataForFus.Password = ASCIIEncoding.Unicode.GetBytes(password);
                            }
                        }

                        // Unsubscribes and then stops. StopTransaction leads to the hidden form
                        // closing, which resumes StartOperation, where these plain credentials are
                        // encrypted.
                        m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);

                        StopTransaction();
                        break;

                    case eOAEEventType.OAE_Event_OperationCancelled:
                        if (m_Logger != null)
                            m_Logger.Trace("Authentication Operation Cancelled");
                        // Records cancelled and stops in the same way as success, leaving the
                        // credentials untouched.
                        m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);
                        m_eTransactionEvent = objSensorEvent.EventType;
                        StopTransaction();
                        break;

                    case eOAEEventType.OAE_Event_OperationNoMatch:
                        if (m_Logger != null)
                            m_Logger.Trace("Event Type : Operation No Match");
                        break;
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in EventsHandlerSensor(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exiting EventsHandlerSensor()");
            }
        }

        /// <summary>
        /// To know when the authentication operation is stopped
        /// </summary>
        public override void StopTransaction()
        {
            try
            {
                if (m_Logger != null)
                    m_Logger.Trace("Entering StopTransaction()");

                // Acts only while a transaction is in progress; otherwise the call is logged as an
                // error and nothing else happens.
                if (InProgress)
                    StopOperation();
                else
                {
                    if (m_Logger != null)
                        m_Logger.Error("No Transaction in progress");
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in StopTransaction(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exiting StopTransaction()");
            }
        }

        /// <summary>
        /// Stops the Authentication operation
        /// </summary>
        protected override void StopOperation()
        {
            try
            {
                if (m_Logger != null)
                    m_Logger.Trace("Entering StopOperation()");

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in StopOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in StopOperation(): " + Thread.CurrentThread.GetApartmentState().ToString());
                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_Logger.Trace("Primary Dispatcher Thread ID in StopOperation(): " +
                            m_primaryDispatcher.Thread.ManagedThreadId);

                            m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StopOperation(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                            m_Logger.Trace("Primary Dispatcher Thread in StopOperation() is Dead");

                    }
                    catch (Exception exOuterParent)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + exOuterParent.Message);
                    }

                    try
                    {
                        if (m_secondaryDispatcher != null)
                        {
                            m_Logger.Trace("Secondry Dispatcher Thread ID in StopOperation(): " +
                            m_secondaryDispatcher.Thread.ManagedThreadId);

                            m_Logger.Trace("Secondry Dispatcher Thread Aprtment State in StopOperation(): " + m_secondaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                            m_Logger.Trace("Secondry Dispatcher Thread in StopOperation() is Dead");
                    }
                    catch (Exception exOuterParent)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + exOuterParent.Message);
                    }
                }

                // m_secondaryDispatcher belongs to the thread blocked in ShowDialog, and a form is
                // closed on the thread that owns it. Called from another thread, this method
                // queues itself on that dispatcher with BeginInvoke and returns at once; the
                // queued call then runs on the owning thread and takes the else branch.
                if (Thread.CurrentThread.ManagedThreadId != m_secondaryDispatcher.Thread.ManagedThreadId)
                {
                    if (m_Logger != null)
                        m_Logger.Trace("Invoke Required");

                    m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadSwitchDelegate(StopOperation));
                }
                else
                {
                    if(m_Logger != null)
                        m_Logger.Trace("Invoke not Required");
                    // Closing the form ends ShowDialog in StartOperation, which then encrypts the
                    // credentials, sets the outcome and notifies the controller.
                    if(m_HiddenWindow != null)
                        m_HiddenWindow.Close();
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in StopOperation(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exiting StopOperation()");
            }
        }

        /// <summary>
        /// Returns the transaction Data
        /// </summary>
        /// <returns>CTransactionData</returns>
        protected override CTransactionData GetTransactionData()
        {
            // Returns the object StartTransaction received, which by now holds the updated
            // credentials and result codes.
            return this.m_objTransactionDataForFus;
        }

        /// <summary>
        /// Checks the authentication transaction stops on success event or other event
        /// </summary>
        protected override void OnAuthenticationEvent()
        {
            try
            {
                if (m_Logger != null)
                    m_Logger.Trace("Entering OnAuthenticationEvent()");

                // Only cancelled and success map to a handler; OAE_Event_Other and any other value
                // leave the result codes unchanged.
                switch (m_eTransactionEvent)
                {
                    case eOAEEventType.OAE_Event_OperationCancelled:
                        OnAbortEvent();
                        break;

                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:
                        OnSuccessEvent();
                        break;
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in OnAuthenticationEvent(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exiting OnAuthenticationEvent()");
            }
        }

        /// <summary>
        /// Called when authentication event success
        /// </summary>
        protected override void OnSuccessEvent()
        {
            try
            {
                if (m_Logger != null)
                    m_Logger.Trace("Entering OnSuccessEvent()");

                // Marks success. UserName, Domain and Password were already set by the event
                // handler and then encrypted by StartOperation.
                m_objTransactionDataForFus.AuthenticationCodes = UserAuthenticationCodes.Success;

                m_objTransactionDataForFus.Description = "User Identified successfully";
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in OnSuccessEvent(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exiting OnSuccessEvent()");
            }
        }

        /// <summary>
        /// Called when authentication event aborts
        /// </summary>
        protected override void OnAbortEvent()
        {
            try
            {
                if (m_Logger != null)
                    m_Logger.Trace("Entering OnAbortEvent()");

                // Clears the password and sets FingerID to -1. This runs after StartOperation's
                // encryption step, so the encrypted password is dropped while UserName and Domain
                // stay encrypted.
                m_objTransactionDataForFus.AuthenticationCodes = UserAuthenticationCodes.Abort;
                m_objTransactionDataForFus.Password = null;
                m_objTransactionDataForFus.FingerID = -1;
                m_objTransactionDataForFus.Description = "Operating Aborted";
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in OnAbortEvent(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exiting OnAbortEvent()");
            }
        }
    }
}
