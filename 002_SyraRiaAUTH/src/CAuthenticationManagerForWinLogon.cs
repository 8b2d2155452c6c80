/*
 * Runs one fingerprint authentication for Windows logon and returns the outcome in a
 * CTransactionDataForWinLogon object that is shared with the caller. StartTransaction checks the
 * data and runs StartOperation, either on the calling thread or through
 * StartOperationInBackGround. StartOperation subscribes to sensor and dialog events, starts a
 * sensor match against the enrolled templates, and then blocks in a hidden modal form until
 * StopOperation closes it. While that form is open, EventsHandlerSensor and EventHandler_GUI set
 * m_eTransactionEvent and fill in the user name, domain and password. Afterwards the password is
 * checked, OnAuthenticationEvent turns m_eTransactionEvent into result codes, the credentials are
 * re-encrypted with the constructor's key and IV, and the controller is notified. A lockout after
 * failed attempts is kept in registry values under HKLM\Software so that it lasts across
 * transactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using SyraRia.EDS;
using SyraRia.TBAUtilities;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using System.Windows.Threading;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SyraRia.AUTH
{  
    /// <summary>
    /// Relies on base-class members that are not declared here: m_Logger, m_ucPriority, m_strKey,
    /// m_strIV, m_primaryDispatcher, m_secondaryDispatcher, m_bTransactionInProgress, InProgress
    /// and NotifyUpdateToController. Every method tests m_Logger for null before logging, so a
    /// missing logger only turns the tracing off.
    /// </summary>
    public class CAuthenticationManagerForWinLogon : CAbstractAuthenticationManager
    {
        /// <summary>
        /// Sensor interface taken from COAE.GetInstance() in StartOperation. It stays null until
        /// the first StartOperation, so ReStartOperation and the unsubscribe in the finally block
        /// depend on StartOperation having run first.
        /// </summary>
        private IOAE m_isensor;
        /// <summary>
        /// Key and IV used at the end of StartOperation to encrypt UserName, Domain and Password
        /// before the data goes back to the caller. The constructor replaces both initial values,
        /// but only if its try block gets that far.
        /// </summary>
        protected string m_strGinaKey = "Unused";
        protected string m_strGinaIV = "Unused";
        /// <summary>
        /// Set to true only when CheckUserAndUpdatedPassword removes an enrolled user whose account
        /// no longer exists. OnTransactionNeeded reads it to report UserRemoved. Nothing in this
        /// class sets it back to false, so it stays true for later transactions on the same
        /// instance.
        /// </summary>
        private bool m_bIsUserRemoved;

        /// <summary>
        /// Both flags come from GetSensorProperty. When both are true the template list is left
        /// empty, the sensor's own match data is used, and the credentials the sensor returns are
        /// used unchanged.
        /// </summary>
        private bool m_bIsSensorSecurity;
        private bool m_bIsSecuritySensorInitialized;
        /// <summary>
        /// EventsHandlerSensor sets this to false when IsCorrectUserOnWGDomain returns 1, and to
        /// true for any other result. CheckUserAndUpdatedPassword removes a user or asks for a new
        /// password only while it is false.
        /// </summary>
        private bool m_IsDomainUserOnLocalMachine;
        /// <summary>
        /// Templates passed to StartAuthenticationTransaction. StartOperation and ReStartOperation
        /// reload the list every time.
        /// </summary>
        private List<FingerTemplate> m_lstFingerTemplates;

        /// <summary>
        /// Form whose ShowDialog blocks StartOperation while sensor and dialog events are handled.
        /// StopOperation closing it is the only way StartOperation moves past the modal loop.
        /// </summary>
        private HiddenForm m_HiddenWindow;
        /// <summary>
        /// Dialog container. Its VerifyDialog raises GUIUpdate, which EventHandler_GUI handles.
        /// CheckUserAndUpdatedPassword replaces it with a new instance when it asks for a password.
        /// </summary>
        private DialogContainer2 m_GUIContainer;
        /// <summary>
        /// Created in CheckUserAndUpdatedPassword. EventHandler_GUI uses this same instance to
        /// check a typed password, so until that method has run it is null.
        /// </summary>
        private CPasswordManager m_objPasswordManager;

        /// <summary>
        /// The successful match event, kept so that CheckUserAndUpdatedPassword and OnSuccessEvent
        /// can copy AuthenticatedUserFinger into FingerID after the modal loop ends.
        /// </summary>
        private OAEAuthenticationEvent m_objAuthEvent;
        /// <summary>
        /// The single value that decides the outcome. StartOperation sets it to OAE_Event_Other,
        /// and the sensor handler, the password check and the dialog handler overwrite it.
        /// OnAuthenticationEvent acts only on Cancelled, Successful and Failed.
        /// </summary>
        private eOAEEventType m_eTransactionEvent;
        /// <summary>
        /// The caller's object. It is both input and output: its IsBlocking flag chooses the
        /// execution path, and its credential fields and result codes are rewritten during the
        /// transaction.
        /// </summary>
        private CTransactionDataForWinLogon m_objTransactionDataForWinLogon;
        private CAuthenticationDataManager m_objAuthenticationDataManager;

        /// <summary>
        /// The lockout counting in the no-match handler runs only when this is exactly 1. The field
        /// defaults to 0, so a missing registry value means no lockout.
        /// </summary>
        private int m_nEnableLockAuth;
        /// <summary>
        /// Number of counted failures that starts a lock. The comparison is &gt;=, so with 5, the
        /// fifth consecutive no-match locks the sensor.
        /// </summary>
        private int m_nMaxTrialTimes = 5;
        /// <summary>
        /// Copy in memory of the registry value TrialTimes, which is the count that is actually
        /// kept. It is re-read before each increment.
        /// </summary>
        private int m_nTrialTimes;
        /// <summary>
        /// Lock length in seconds. The constructor multiplies it by 1000 to get the timer interval
        /// in milliseconds, so the default 2 gives 2000 ms.
        /// </summary>
        private int m_nLockTime = 2;
        /// <summary>
        /// Timer with AutoReset set to false, so it fires once per Start. Its Elapsed handler
        /// clears the lock written to the registry.
        /// </summary>
        private System.Timers.Timer m_LockoutTimer = new System.Timers.Timer();

        #region Public Methods

        /// <summary>
        /// Lock settings come from HKLM\Software\SyraRia. A missing or non-DWORD value keeps the
        /// field's default: lock off, 5 tries, 2 seconds.
        /// </summary>
        public CAuthenticationManagerForWinLogon(string strKey, string strIV)
        {
            // One try block covers the whole setup, so a throw skips every line after it. If
            // LockTime is 0 or negative, the Interval setter throws (System.Timers.Timer needs a
            // value above zero), and the handler, the priority 70 and the key and IV are then not
            // set. For example, with LockTime set to 30 the interval is 30000 ms.
            try
            {
                m_objAuthenticationDataManager = new CAuthenticationDataManager();
                // ReadRegistry leaves each field unchanged when the value cannot be read, so the
                // field initializers act as the defaults.
                ReadRegistry("EnableLockAuth", ref m_nEnableLockAuth);
                ReadRegistry("MaxTrialTimes", ref m_nMaxTrialTimes);
                ReadRegistry("LockTime", ref m_nLockTime);
                m_LockoutTimer.Interval = m_nLockTime * 1000;
                // A one-shot timer. Each lock needs a new Start, which the no-match handler and
                // StartOperation both call.
                m_LockoutTimer.AutoReset = false;
                // StartOperation removes this handler and adds it again, and its finally block
                // removes it. A timer that fires after the transaction has ended therefore does
                // not reach this instance.
                m_LockoutTimer.Elapsed += new ElapsedEventHandler(LockoutEventHandler);
                // Priority handed to the sensor with every StartAuthenticationTransaction call.
                m_ucPriority = 70;
                m_strGinaKey = strKey;
                m_strGinaIV = strIV;
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Every rejection below throws inside the try, and the catch only logs it. Callers never
        /// see an exception, and a rejected call returns without notifying the controller or
        /// changing the data object.
        /// </summary>
        public override void StartTransaction(CTransactionData objTransactionData)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering StartTransaction()");
            }
            try
            {
                // InProgress is a base-class member. StartOperation sets the flag behind it and
                // clears it in its finally block, which is how a second start is refused while a
                // transaction runs.
                if (InProgress == false)
                {
                    if (objTransactionData != null)
                    {
                        Type typeOne = objTransactionData.GetType();
                        // Type.GetType with a name that is not assembly-qualified finds only types
                        // in the calling assembly or mscorlib. The check is exact type equality,
                        // so an object of a subclass of CTransactionDataForWinLogon is rejected.
                        Type typeTwo = Type.GetType("SyraRia.AUTH.CTransactionDataForWinLogon");
                        
                        if (typeOne == typeTwo)
                        {
                            m_objTransactionDataForWinLogon = (CTransactionDataForWinLogon)objTransactionData;                            
                            // Records the caller's dispatcher. In this class it is used only for
                            // thread logging. The dispatcher that actually receives the close
                            // request is the secondary one set in StartOperation.
                            m_primaryDispatcher = Dispatcher.CurrentDispatcher;

                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Current Thread ID in StartTransaction(): " + Thread.CurrentThread.ManagedThreadId);
                                m_Logger.Trace("Current Thread Aprtment State in StartTransaction(): " + Thread.CurrentThread.GetApartmentState().ToString());

                                if (m_primaryDispatcher != null)
                                {
                                    m_Logger.Trace("Primary Dispatcher Thread ID in StartTransaction(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                                    m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StartTransaction(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                                }
                                else
                                {
                                    m_Logger.Trace("Primary Dispatcher Thread in StartTransaction() is Dead");
                                }
                            }

                            // In the blocking case StartOperation runs on this thread and returns
                            // only after the hidden form closes and the outcome is written into
                            // the data object.
                            if (m_objTransactionDataForWinLogon.IsBlocking == true)
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("Blocking call");
                                }
                                StartOperation();
                            }
                            else
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("NonBlocking call");
                                }
                                StartOperationInBackGround();
                            }
                        }
                        else
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Error("Cannot Convert CTransactionData into CTransactionDataForWinLogon");
                            }
                            throw new InvalidCastException("Cannot Convert CTransactionData into CTransactionDataForWinLogon");
                        }
                    }
                    else
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Error("CTransaction Data is null");
                        }
                        throw new NullReferenceException("CTransaction Data is null");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("A Trasnaction is already in progress");
                    }
                    throw new InvalidOperationException("A Trasnaction is already in progress");
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StartTransaction(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting StartTransaction()");
                }
            }
        }

        #endregion

        #region Private Members
        /// <summary>
        /// This will do actual Authentication
        /// </summary>
        protected override void StartOperation()
        {
            // Runs the whole transaction on one thread: set up, start the match, block in the
            // hidden modal loop, then check the password, set the result codes, encrypt and
            // notify. The finally block undoes the subscriptions and the lock timer even when a
            // step throws.
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering StartOperation()");
            }
            bool bNotified = false;
            try
            {
                // Marks the transaction as running before anything else, so that InProgress holds
                // while the modal loop is open and StopTransaction can act. The finally block
                // clears it.
                m_bTransactionInProgress = true;
                // A neutral starting outcome. If no handler changes it, OnAuthenticationEvent
                // changes no result codes, and the codes last written by OnSensorEvents are what
                // the caller receives.
                m_eTransactionEvent = eOAEEventType.OAE_Event_Other;
                // A lock left in the registry by an earlier transaction gets its countdown again.
                m_LockoutTimer.Elapsed -= LockoutEventHandler;
                m_LockoutTimer.Elapsed += LockoutEventHandler;
                int nLockedNow = 0;
                // nLockedNow stays 0 when the value is missing, so only a stored 1 restarts the
                // countdown. This means a lock lasts at least one full LockTime after each new
                // start.
                ReadRegistry("IsLockedNow", ref nLockedNow);
                if (nLockedNow == 1)
                {
                    m_LockoutTimer.Start();
                }
                // The dispatcher of the thread that owns the modal loop. StopOperation forwards
                // itself to this dispatcher when it is called from any other thread, because the
                // forms must be closed on this thread.
                m_secondaryDispatcher = Dispatcher.CurrentDispatcher;

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in StartOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in StartOperation(): " + Thread.CurrentThread.GetApartmentState().ToString());

                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_Logger.Trace("Primary Dispatcher Thread ID in StartOperation(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StartOperation(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                        {
                            m_Logger.Trace("Primary Dispatcher Thread in StartOperation() is Dead");
                        }
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }

                    if (m_secondaryDispatcher != null)
                    {
                        m_Logger.Trace("Secondry Dispatcher Thread ID in StartOperation(): " + m_secondaryDispatcher.Thread.ManagedThreadId);
                        m_Logger.Trace("Secondry Dispatcher Thread Aprtment State in StartOperation(): " + m_secondaryDispatcher.Thread.GetApartmentState().ToString());
                    }
                    else
                    {
                        m_Logger.Trace("Secondry Dispatcher Thread in StartOperation() is Dead");
                    }
                }                
                
                // The sensor is a shared instance and is initialized again for every transaction.
                // The handler is subscribed before the connection check so that a later
                // SensorDetected event can start ReStartOperation even when no sensor is attached
                // yet.
                m_isensor = COAE.GetInstance();
                m_isensor.Initialize();

                m_GUIContainer = new DialogContainer2();
                ///<summary>
                /// Adding Event Handler to subscribe for Sensor Updates
                /// </summary>
                m_isensor.OAEUpdates += EventsHandlerSensor;
                /// <summary>
                /// Adding Event Handler to subscribe for GUI Updates
                /// </summary>
                m_GUIContainer.VerifyDialog.GUIUpdate += EventHandler_GUI;

                // Only a connected sensor leads to loading templates and starting a match.
                // Otherwise the code starts a null transaction, reports SensorNotConnected, and
                // still enters the modal loop to wait for a sensor event.
                if (m_isensor.IsSensorConnected() == true)
                {
                    m_isensor.GetSensorProperty(out m_bIsSensorSecurity, out m_bIsSecuritySensorInitialized);
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.GetSensorProperty() SensorSecurity: " + m_bIsSensorSecurity);
                        m_Logger.Trace("m_isensor.GetSensorProperty() SecuritySensorInitialized: " + m_bIsSecuritySensorInitialized);
                    }
                    // With security enabled and initialized, an empty list is passed to the
                    // sensor, and the credentials come back from the sensor instead of from the
                    // local data store.
                    if (m_bIsSensorSecurity == true && m_bIsSecuritySensorInitialized == true)
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        // Each path here fills m_lstFingerTemplates from the authentication data
                        // manager. The product-ID and custom-ID tests matter only in the count and
                        // credential steps that follow.
                        if (COAE.m_SensorProductID == 0x2550 ||
                            COAE.m_SensorProductID == 0x1600)
                        {
                            if (InstallationUtilities.GetCustomID()
                                == 1)
                            {
                                m_objAuthenticationDataManager.GetEnrolledUsersTemplates(out m_lstFingerTemplates);
                            }
                            else
                            {
                                m_objAuthenticationDataManager.GetEnrolledUsersTemplates(out m_lstFingerTemplates);
                            }
                        }
                        else
                        {
                            m_objAuthenticationDataManager.GetEnrolledUsersTemplates(out m_lstFingerTemplates);
                        }
                    }

                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    }
                    
                    int tempCount = 0;

                    // Chooses what counts as enrolled. For the two listed product IDs with custom
                    // ID 1, the count is the sensor's own user list. Otherwise it is the number of
                    // loaded templates, so with both security flags true and any other product ID
                    // the empty list gives a count of 0.
                    if (COAE.m_SensorProductID == 0x2550 ||
                        COAE.m_SensorProductID == 0x1600)
                    {
                        if (InstallationUtilities.GetCustomID()
                            == 1)
                        {
                            List<UserInfo> tempUserinfo = new List<UserInfo>();
                            m_isensor.GetAllEnrolledUserFingerInfo(out tempUserinfo, m_bIsSensorSecurity);
                            tempCount = tempUserinfo.Count;
                            
                            if (m_Logger != null)
                            {
                                m_Logger.Trace(tempCount.ToString());
                            }
                        }
                        else
                        {
                            tempCount = m_lstFingerTemplates.Count;
                        }
                    }
                    else
                    {
                        tempCount = m_lstFingerTemplates.Count;
                    }

                    // With nothing enrolled, the controller gets NoFingerPrintEnrolled and no
                    // match is started. StartOperation still goes on to the modal loop, which
                    // waits until something calls StopOperation.
                    if (tempCount == 0)
                    {
                        OnSensorEvents(UserAuthenticationCodes.NoFingerPrintEnrolled);
                        NotifyUpdateToController();   
                    }
                    else
                    { 
                    	RandomStr tempStr = new RandomStr();
                        // A new 16-character key and 8-character IV for each transaction. The
                        // sensor returns the matched credentials encrypted with them, and
                        // EventsHandlerSensor decrypts them with these same base-class fields.
                        m_strKey = tempStr.GetRndStrOnlyFor(16, true, true);
                        m_strIV = tempStr.GetRndStrOnlyFor(8, true, true);
                        m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority,
                            false, m_strKey,m_strIV);
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.IsSensorConnected() return false");
                    }
                    m_isensor.StartNullTransaction();

                    OnSensorEvents(UserAuthenticationCodes.SensorNotConnected);
                    NotifyUpdateToController();   
                }

                // A zero-sized form that is never shown in the taskbar. ShowDialog runs a message
                // loop on this thread, so dialog and sensor events are handled while this call is
                // waiting, and it returns only after StopOperation closes the form.
                m_HiddenWindow = new HiddenForm();
                m_HiddenWindow.Width = 0;
                m_HiddenWindow.Height = 0;
                m_HiddenWindow.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                m_HiddenWindow.ShowInTaskbar = false;
                m_HiddenWindow.Hide();
                m_HiddenWindow.Visible = false;
                m_HiddenWindow.ShowDialog();
                /// <summary>
                /// This is blocking call all work will be done as desired
                /// </summary>
                if (m_eTransactionEvent == eOAEEventType.OAE_Event_AuthenticationSuccessful)
                {
                    // Only a successful match is checked against the account. This step can turn
                    // success into Cancelled or Failed, or it can show a password dialog first.
                    CheckUserAndUpdatedPassword();
                }
                // Turns m_eTransactionEvent into result codes on the data object. It must run
                // before the encryption below, because OnAbortEvent clears Password and there is
                // then nothing to encrypt.
                OnAuthenticationEvent();
                
                try
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Encrypt Transactions Data Start-->");
                    }
                    
                    // All three encryptions run before any field is assigned, so a throw in any
                    // one of them skips all three assignments and leaves the fields as they were.
                    // The catch only logs.
                    CAesEncrypt objAesEncryption = new CAesEncrypt();
                    byte[] strEncryptDomainName =
                        null;
                    byte[] strEncryptUserName =
                        null;
                    byte[] strEncryptPassword =
                        null;

                    objAesEncryption.EncryptByteToByte(
                        m_objTransactionDataForWinLogon.UserName, m_strGinaKey,m_strGinaIV,
                        out strEncryptUserName);
                    objAesEncryption.EncryptByteToByte(
                        m_objTransactionDataForWinLogon.Domain,
                        m_strGinaKey, m_strGinaIV,
                        out strEncryptDomainName);
                    objAesEncryption.EncryptByteToByte(m_objTransactionDataForWinLogon.Password,
                       m_strGinaKey,m_strGinaIV, out strEncryptPassword);

                    m_objTransactionDataForWinLogon.UserName = strEncryptUserName;
                    m_objTransactionDataForWinLogon.Domain = strEncryptDomainName;
                    m_objTransactionDataForWinLogon.Password = strEncryptPassword;
                }
                catch (Exception ex)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Exception Occured in Encrypt Transactions Data: " +
                            ex.Message);
                    }                      
                }
                finally
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Encrypt Transactions Data Over<--");
                    }                      
                }
                
                // A match may still be running, for example after a cancel from the dialog, so it
                // is aborted before the sensor is used again.
                if (m_isensor.IsTransactionInProgress() == true)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Abort Current Transaction");
                    }
                    m_isensor.AbortTransaction();
                }
            
                // Set before the last notification, so the catch cannot send a second notification
                // after this point, even if NotifyUpdateToController itself throws.
                bNotified = true;
                // A StartLock report was already sent when the lock began in the no-match handler.
                // If the codes still say StartLock, this notification is skipped to avoid sending
                // the same report twice.
                if (m_objTransactionDataForWinLogon.AuthenticationCodes !=
                    UserAuthenticationCodes.StartLock)
                {
                    NotifyUpdateToController();
                }  
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StartOperation(): " + ex.Message);
                }
                // If the method fails before the final notification, the caller still gets an
                // outcome: it is forced to Cancelled, which clears Password and sets FingerID to
                // -1 through OnAbortEvent.
                if (!bNotified)
                {
                    m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    OnAuthenticationEvent();
                    NotifyUpdateToController();
                }
            }
            finally
            {
                // Runs even when the modal loop or a later step throws. Stopping the timer here
                // ends a running lock countdown; IsLockedNow then stays as last written in the
                // registry until the next StartOperation starts the countdown again.
                m_bTransactionInProgress = false;
                m_LockoutTimer.Stop();
                m_LockoutTimer.Enabled = false;
                m_LockoutTimer.Elapsed -= LockoutEventHandler;
                // Removes the handlers so the shared sensor and the dialog stop calling into this
                // instance after the transaction. The null checks cover a throw that happened
                // before these objects were created.
                if (m_GUIContainer != null)
                {
                    m_GUIContainer.VerifyDialog.GUIUpdate -= EventHandler_GUI;
                }
                if (m_isensor != null)
                {
                    m_isensor.OAEUpdates -= EventsHandlerSensor;
                }
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting StartOperation()");
                }
            }
        }

        /// <summary>
        /// Called from the SensorDetected branch of EventsHandlerSensor. It repeats the template
        /// load, the count and the match start from StartOperation, inside the modal loop that is
        /// already open, without new dialogs, subscriptions or a new hidden form. If the sensor is
        /// not connected it does nothing.
        /// </summary>
        protected override void ReStartOperation()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering ReStartOperation()");
                }

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in ReStartOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in ReStartOperation(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }

                // m_isensor must already have been set by StartOperation. If it is null, the
                // resulting exception is caught and logged below and no match starts.
                if (m_isensor.IsSensorConnected() == true)
                {
                    m_isensor.GetSensorProperty(out m_bIsSensorSecurity, out m_bIsSecuritySensorInitialized);
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.GetSensorProperty() SensorSecurity: " + m_bIsSensorSecurity);
                        m_Logger.Trace("m_isensor.GetSensorProperty() SecuritySensorInitialized: " + m_bIsSecuritySensorInitialized);
                    }
                    if (m_bIsSensorSecurity == true && m_bIsSecuritySensorInitialized == true)
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        if (COAE.m_SensorProductID == 0x2550 ||
                            COAE.m_SensorProductID == 0x1600)
                        {
                            if (InstallationUtilities.GetCustomID()
                                == 1)
                            {
                                m_objAuthenticationDataManager.GetEnrolledUsersTemplates(out m_lstFingerTemplates);
                            }
                            else
                            {
                                m_objAuthenticationDataManager.GetEnrolledUsersTemplates(out m_lstFingerTemplates);
                            }
                        }
                        else
                        {
                            m_objAuthenticationDataManager.GetEnrolledUsersTemplates(out m_lstFingerTemplates);
                        }
                    }

                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    }

                    int tempCount = 0;

                    if (COAE.m_SensorProductID == 0x2550 ||
                        COAE.m_SensorProductID == 0x1600)
                    {
                        if (InstallationUtilities.GetCustomID()
                            == 1)
                        {
                            List<UserInfo> tempUserinfo = new List<UserInfo>();
                            m_isensor.GetAllEnrolledUserFingerInfo(out tempUserinfo, m_bIsSensorSecurity);
                            tempCount = tempUserinfo.Count;

                            if (m_Logger != null)
                            {
                                m_Logger.Trace(tempCount.ToString());
                            }
                        }
                        else
                        {
                            tempCount = m_lstFingerTemplates.Count;
                        }
                    }
                    else
                    {
                        tempCount = m_lstFingerTemplates.Count;
                    }

                    if (tempCount == 0)
                    {
                        OnSensorEvents(UserAuthenticationCodes.NoFingerPrintEnrolled);
                        NotifyUpdateToController();   
                    }
                    else
                    { 
                        // A new key and IV for the restarted match. They replace the base-class
                        // fields, so a success event from an earlier match could no longer be
                        // decrypted.
                        RandomStr tempStr = new RandomStr();
                        m_strKey = tempStr.GetRndStrOnlyFor(16, true, true);
                        m_strIV = tempStr.GetRndStrOnlyFor(8, true, true);
                        m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority,
                            false, m_strKey,m_strIV);
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in ReStartOperation(): " + ex.Message);
                }

            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting ReStartOperation()");
                }
            }
        }
        
        /// <summary>
        /// Handles sensor events while the modal loop in StartOperation is open. Success and cancel
        /// end the transaction through StopTransaction. No-match and bad swipes keep it open with a
        /// retry dialog and can start the lockout. Every exception is logged and not passed on.
        /// </summary>
        protected override void EventsHandlerSensor(OAEEvent objSensorEvent)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering EventsHandlerSensor()");
            }
            byte[] strUserName = null;
            byte[] strDomainName = null;
            byte[] strPassword = null;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in EventsHandlerSensor(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in EventsHandlerSensor(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }

                if (m_Logger != null)
                {
                    m_Logger.Trace("Sensor Message: " + objSensorEvent.EventType);
                }

                int LockedNow = 0;
                // The lock is re-read from the registry for every event, so another instance or an
                // earlier transaction can also lock or unlock the sensor.
                ReadRegistry("IsLockedNow", ref LockedNow);
                // While locked, every event except BeginSample reports LockedNow and is otherwise
                // ignored, including a successful match. BeginSample is ignored silently. This is
                // the step that enforces the lockout.
                if (LockedNow == 1)
                {
                    if (objSensorEvent.EventType != eOAEEventType.OAE_Event_BeginSample)
                    {
                        OnSensorEvents(UserAuthenticationCodes.LockedNow);
                        NotifyUpdateToController();
                    }
                    return;
                }

                switch (objSensorEvent.EventType)
                {
                    case eOAEEventType.OAE_Event_SensorRemoved:

                        // Unplugging only reports the change. The transaction and the modal loop
                        // stay open until the sensor comes back or something stops them.
                        OnSensorEvents(UserAuthenticationCodes.SensorUnplugged);
                        NotifyUpdateToController();

                        break;

                    case eOAEEventType.OAE_Event_SensorDetected:
                        OnSensorEvents(UserAuthenticationCodes.SensorPluggedIn);
                        NotifyUpdateToController();
                        // The controller is notified first, and then matching starts again on the
                        // new sensor inside the same transaction.
                        ReStartOperation();
                        break;

                    case eOAEEventType.OAE_Event_BeginSample:
                        OnSensorEvents(UserAuthenticationCodes.SensorReady);
                        NotifyUpdateToController();
                        break;

                    case eOAEEventType.OAE_Event_GoodSwipe:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("OAE_Event_GoodSwipe received.");
                        }
                        break;

                    case eOAEEventType.OAE_Event_Duplicate_Enrollment:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Duplicate Swipe");
                        }
                        // Shows the try-again dialog without calling ShowDialog, so it stays the
                        // same as in the BadSwipe case only while the container is already
                        // visible.
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.TryAgainDialog,
                           Mui.GetString(202));
                        break;

                    case eOAEEventType.OAE_Event_BadSwipe:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event Type : OAE_Event_BadSwipe");
                        }
                        string bioStr = "";
                        // Picks a localized hint from the swipe feedback. SwipeTooSkewed and any
                        // unlisted feedback leave the text empty, and the retry dialog is still
                        // shown.
                        switch (objSensorEvent.UsageFeedback)
                        {
                            case eUsageFeedback.UsageFeedback_SwipeTooFast:
                                bioStr = Mui.GetString(548);
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooShort:
                                bioStr = Mui.GetString(416);
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooSlow:
                                bioStr = Mui.GetString(549);
                                break;
                            case eUsageFeedback.UsageFeedback_TooSoft:
                                bioStr = Mui.GetString(550);
                                break;
                            case eUsageFeedback.UsageFeedback_SensorDirty:
                                bioStr = Mui.GetString(374);
                                break;
                            case eUsageFeedback.UsageFeedback_TooFarRight:
                                bioStr = Mui.GetString(551);
                                break;
                            case eUsageFeedback.UsageFeedback_TooFarLeft:
                                bioStr = Mui.GetString(552);
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooSkewed:
                                break;

                            default:
                                break;
                        }
                        // When the container is hidden, ShowDialog blocks this handler until the
                        // dialog closes. When it is already open, only the message changes, so
                        // repeated bad swipes do not stack dialogs.
                        if (m_GUIContainer.Visible == false)
                        {
                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.TryAgainDialog,
                            bioStr);  
                            m_GUIContainer.ShowDialog();                    
                        }
                        else
                        {
                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.TryAgainDialog,
                            bioStr);
                        }

                        break;

                    case eOAEEventType.OAE_Event_OperationQueued:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Operation Queued");
                        }
                        break;

                    case eOAEEventType.OAE_Event_OperationDelayed:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Operation Delayed");
                        }
                        break;

                    case eOAEEventType.OAE_Event_RequestPreemption:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Request Preemption");
                        }
                        break;

                    case eOAEEventType.OAE_Event_OperationPreempted:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Operation Preempted");
                        }
                        break;

                    case eOAEEventType.OAE_Event_PreemptionRejected:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Preemption Rejected");
                        }
                        break;

                    case eOAEEventType.OAE_Event_FlashOperationCompleted:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : FlashOperation Completed");
                        }
                        break;

                    case eOAEEventType.OAE_Event_WBFEvent_InvalidBioUnitID:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("WBF Event : Invalid BioUnitID");
                        }
                        break;

                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Authentication Successful");
                        }
                        // Records success. The cast depends on success events being
                        // OAEAuthenticationEvent objects, and the event is kept so that FingerID
                        // can be filled in after the modal loop.
                        m_eTransactionEvent = objSensorEvent.EventType;
                        m_objAuthEvent = (OAEAuthenticationEvent)objSensorEvent;
                        try
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Decrypt Transactions Data Start-->");
                            }
                            CAesEncrypt objAesEncryption = new CAesEncrypt();
                            // Decrypts with the per-transaction key and IV that were given to the
                            // sensor. If one call throws, that output and the ones after it stay
                            // null, and the code continues with them.
                            objAesEncryption.DecryptByteFromByte(m_objAuthEvent.UserName,m_strKey, m_strIV,
                                out strUserName);
                            objAesEncryption.DecryptByteFromByte(m_objAuthEvent.DomainName, m_strKey, m_strIV,
                                out strDomainName);
                            objAesEncryption.DecryptByteFromByte(m_objAuthEvent.Password,m_strKey, m_strIV,
                                out strPassword);
                        }
                        catch (Exception ex)
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Error("Exception Occured in Decrypt Transactions Data: " +
                                    ex.Message);
                            }
                         
                        }
                        finally
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Decrypt Transactions Data Over<--");
                            }
                        }

                        // A result of 1 sets the flag to false, and any other result sets it to
                        // true. This decides whether CheckUserAndUpdatedPassword may remove the
                        // user or ask for a password.
                        if (CPasswordManager.IsCorrectUserOnWGDomain(GetStringSafe(strUserName), GetStringSafe(strDomainName)) == 1)
                        {
                            m_IsDomainUserOnLocalMachine = false;
                        }
                        else
                        {
                            m_IsDomainUserOnLocalMachine = true;
                        }

                        // Chooses where the password comes from. A secured sensor, or custom ID 1
                        // on the two listed product IDs, uses the password decrypted from the
                        // sensor. Every other case looks up the stored password by user and domain
                        // and stores it as UTF-16 bytes.
                        if (m_bIsSensorSecurity == true && m_bIsSecuritySensorInitialized == true)
                        {
                            m_objTransactionDataForWinLogon.UserName = strUserName;
                            m_objTransactionDataForWinLogon.Domain = strDomainName;
                            m_objTransactionDataForWinLogon.Password = strPassword;
                        }
                        else
                        {
                            if (COAE.m_SensorProductID == 0x2550 ||
                                COAE.m_SensorProductID == 0x1600)
                            {
                                if (InstallationUtilities.GetCustomID()
                                    == 1)
                                {
                                    m_objTransactionDataForWinLogon.UserName = strUserName;
                                    m_objTransactionDataForWinLogon.Domain = strDomainName;
                                    m_objTransactionDataForWinLogon.Password = strPassword;
                                }
                                else
                                {
                                    String decryptedStr1 = "";

                                    m_objAuthenticationDataManager.GetUserPassword(GetStringSafe(strUserName),
                                        GetStringSafe(strDomainName),
                                        out decryptedStr1);

                                    m_objTransactionDataForWinLogon.UserName = strUserName;
                                    m_objTransactionDataForWinLogon.Domain = strDomainName;
                                    m_objTransactionDataForWinLogon.Password = Encoding.Unicode.GetBytes(decryptedStr1);
                                }
                            }
                            else
                            {
                                String decryptedStr1 = "";

                                m_objAuthenticationDataManager.GetUserPassword(GetStringSafe(strUserName),
                                    GetStringSafe(strDomainName),
                                    out decryptedStr1);

                                m_objTransactionDataForWinLogon.UserName = strUserName;
                                m_objTransactionDataForWinLogon.Domain = strDomainName;
                                m_objTransactionDataForWinLogon.Password = Encoding.Unicode.GetBytes(decryptedStr1);
                            }
                        }

                        // A template is saved again only when the sensor is not secured, the
                        // sensor reported an updated template (index not -1), the case is not one
                        // of the listed product IDs with custom ID 1, and template updates are
                        // enabled (flag 1). Save errors are logged and do not stop the success
                        // path.
                        if (m_bIsSensorSecurity == false &&
                            m_objAuthEvent.UpdatedTemplateIndex != -1)
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Error("Identify updated template, we need save the updated template (index)to HDD: " +
                                    m_objAuthEvent.UpdatedTemplateIndex);
                            }
                            // Because && binds tighter than ||, this is true unless the product ID
                            // is one of the two listed and the custom ID is 1.
                            if (COAE.m_SensorProductID != 0x2550 &&
                                COAE.m_SensorProductID != 0x1600 ||
                                InstallationUtilities.GetCustomID()
                                    != 1)
                            {
                                try
                                {
                                	if (InstallationUtilities.GetEnableUpdateTemplate() ==
                                    1)
                                    {
                                        if (m_Logger != null)
                                        {
                                            m_Logger.Trace("UpdateTemplate enabled");
                                        }
                                   		m_objAuthenticationDataManager.SaveUpdatedTemplateToHDD(
                                      		  m_objAuthEvent.UpdatedFingerTemplate);
                                    }
                                    else
                                    {
                                        if (m_Logger != null)
                                        {
                                            m_Logger.Trace("UpdateTemplate disabled");
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (m_Logger != null)
                                    {
                                        m_Logger.Error("Exception Occured in UpdateTemplate: " +
                                            ex.Message);
                                    }
                                }

                            }
                        }

                        // A successful match clears both the lock flag and the failure count, so
                        // the next failures count from zero.
                        WriteRegistry("IsLockedNow", 0, RegistryValueKind.DWord);
                        WriteRegistry("TrialTimes", 0, RegistryValueKind.DWord);
                        // Unsubscribes before stopping, so that sensor events raised during the
                        // shutdown do not run this handler again.
                        m_isensor.OAEUpdates -= EventsHandlerSensor;
                        // Ends the transaction: StopTransaction calls StopOperation, which closes
                        // the forms and lets StartOperation continue after ShowDialog.
                        StopTransaction();
                        break;

                    case eOAEEventType.OAE_Event_OperationCancelled:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Authentication Operation Cancelled");
                        }

                        // A cancel from the sensor ends the transaction the same way as a success.
                        // The Cancelled outcome later becomes Abort in OnAbortEvent.
                        m_isensor.OAEUpdates -= EventsHandlerSensor;
                        m_eTransactionEvent = objSensorEvent.EventType;
                        StopTransaction();

                        break;
                    case eOAEEventType.OAE_Event_OperationNoMatch:
                        // With lockout enabled, each no-match increments the count kept in the
                        // registry. For example, with a maximum of 5 and a stored value of 4, the
                        // count becomes 5, the timer starts, IsLockedNow becomes 1, the count
                        // resets to 0, and StartLock is reported.
                        if (1 == m_nEnableLockAuth)
                        {
                            // If the read fails, the last count in memory is incremented instead.
                            // A registry value that was never written therefore counts from the
                            // field's current value.
                            ReadRegistry("TrialTimes", ref m_nTrialTimes);
                            m_nTrialTimes++;
                            WriteRegistry("TrialTimes", m_nTrialTimes, RegistryValueKind.DWord);
                            if (m_nTrialTimes >= m_nMaxTrialTimes)
                            {
                                m_LockoutTimer.Enabled = true;
                                m_LockoutTimer.Start();
                                WriteRegistry("IsLockedNow", 1, RegistryValueKind.DWord);
                                WriteRegistry("TrialTimes", 0, RegistryValueKind.DWord);
                                OnSensorEvents(UserAuthenticationCodes.StartLock);
                                NotifyUpdateToController();
                            }
                        }
                        string failStr = Mui.GetString(216);
                        // The failure dialog is shown even right after a lock starts. From then on
                        // the lock check at the top of this handler rejects further events.
                        if (m_GUIContainer.Visible == false)
                        {
                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.TryAgainDialog,
                                failStr);    
                            m_GUIContainer.ShowDialog();             
                        }
                        else
                        {
                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.TryAgainDialog,
                                failStr);
                        }
                        break;

                    // Events not handled in this implementation:
                    //
                    // Enrollment events
                    //
                    case eOAEEventType.OAE_Event_EnrollmentSuccessful:
                    // These two events and any unlisted event type do nothing here. The
                    // transaction stays open.
                    case eOAEEventType.OAE_Event_OperationFailed:
                    
                        break;
                }   // End of switch
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in EventsHandlerSensor(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting EventsHandlerSensor()");
                }
            }
        }
        #endregion
        #region Stop Members
        /// <summary>
        /// This will stop the Transaction
        /// </summary>
        public override void StopTransaction()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering StopTransaction method");
                }
                // Stops only while a transaction runs. Otherwise it logs and returns, so calling
                // it twice, from the success handler and again from elsewhere, is harmless.
                if (InProgress == true)
                {
                    StopOperation();
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("No Transaction in progress");
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StopTransaction(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting StopTransaction()");
                }
            }
        }

        /// <summary>
        /// Closes the dialog container and the hidden form, which ends the modal loop in
        /// StartOperation. The forms can only be closed on the thread that runs that loop, so a
        /// call from any other thread is posted to that thread's dispatcher.
        /// </summary>
        protected override void StopOperation()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering StopOperation()");
                }
            
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in StopOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in StopOperation(): " + Thread.CurrentThread.GetApartmentState().ToString());

                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_Logger.Trace("Primary Dispatcher Thread ID in StopOperation(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StopOperation(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                        {
                            m_Logger.Trace("Primary Dispatcher Thread in StopOperation() is Dead");
                        }
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }

                    try
                    {
                        if (m_secondaryDispatcher != null)
                        {
                            m_Logger.Trace("Secondry Dispatcher Thread ID in StopOperation(): " + m_secondaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Secondry Dispatcher Thread Aprtment State in StopOperation(): " + m_secondaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                        {
                            m_Logger.Trace("Secondry Dispatcher Thread in StopOperation() is Dead");
                        }
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }
                }


                // Compares with the thread of the modal loop. If m_secondaryDispatcher is still
                // null because no StartOperation has set it, this throws, and the exception is
                // only logged.
                if (Thread.CurrentThread.ManagedThreadId != m_secondaryDispatcher.Thread.ManagedThreadId)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Invoke Required");
                    }
                    // BeginInvoke posts the call and returns at once. The posted StopOperation
                    // then runs on the loop thread and takes the other branch, so forms are closed
                    // later and not during this call.
                    m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal,
                       new ThreadSwitchDelegate(StopOperation));
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Invoke not Required");
                    }
                    if (m_GUIContainer != null)
                    {
                        // The container is closed first so that any nested dialog loop ends, and
                        // then the hidden form, whose closing lets StartOperation continue.
                        m_GUIContainer.Close();
                    }
                    if (m_HiddenWindow != null)
                    {
                        m_HiddenWindow.Close();
                    }
                }
                
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StopOperation(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting StopOperation()");
                }
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns the same object the caller passed in. After StartOperation its UserName, Domain
        /// and Password hold the encrypted bytes, unless that encryption step failed.
        /// </summary>
        protected override CTransactionData GetTransactionData()
        {
            return m_objTransactionDataForWinLogon;
        }

        #endregion
        #region Helper Methods

        /// <summary>
        /// Checks the matched credentials against the account after a successful match. Results 1
        /// and 3 keep success. Any other result becomes Cancelled, and when
        /// m_IsDomainUserOnLocalMachine is false the user is either removed or asked for a new
        /// password in a blocking dialog.
        /// </summary>
        private void CheckUserAndUpdatedPassword()
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering CheckUpdatedPassword()");
            }
            String user = "";
            String domain = "";
            String password = "";

            // A new manager for each call. EventHandler_GUI checks the typed password with this
            // instance.
            m_objPasswordManager = new CPasswordManager();
            try
            {
                user = GetStringSafe(m_objTransactionDataForWinLogon.UserName);
                domain = GetStringSafe(m_objTransactionDataForWinLogon.Domain);
                password = GetStringSafe(m_objTransactionDataForWinLogon.Password);

                if (m_objAuthEvent != null)
                {
                    // FingerID is copied here so it is set before a password dialog runs.
                    // OnSuccessEvent copies it again.
                    m_objTransactionDataForWinLogon.FingerID = (int)m_objAuthEvent.AuthenticatedUserFinger;
                }

                int iRet = m_objPasswordManager.IsPasswordCorrect(user, password, domain);

                switch (iRet)
                {
                    case 1:
                    // Results 1 and 3 both keep the success outcome. EventHandler_GUI accepts only
                    // 1 for a typed password.
                    case 3:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Password got from Enrolment Datastore is correct");
                        }
                        m_eTransactionEvent = eOAEEventType.OAE_Event_AuthenticationSuccessful;
                        break;
                    default:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Password got from Enrolment Datastore is not correct");
                        }
                        // Cancelled is the default for a wrong stored password. Removing the user
                        // changes it to Failed, and the dialog handler can change it to Successful
                        // or Failed.
                        m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;

                        if (m_IsDomainUserOnLocalMachine == false)
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("m_IsDomainUserOnLocalMachine == false");
                            }
                            // When the account no longer exists, the enrollment is cleaned up, the
                            // outcome becomes Failed, and m_bIsUserRemoved makes
                            // OnTransactionNeeded report UserRemoved. No dialog is shown.
                            if (m_objPasswordManager.CheckUserExitence(user, domain) == false)
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("CheckUserExitence == false");
                                }
                                CEnrollmentDatastore.GetInstance().CleanUpUser(user, domain);
                                m_eTransactionEvent = eOAEEventType.OAE_Event_OperationFailed;
                                m_bIsUserRemoved = true;
                                return; //Dont show the Dialog.
                            }
                            else
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("ShowDialog");
                                }
                                // A new container, because the one from StartOperation was closed
                                // when the transaction stopped. The handler is attached for the
                                // length of this blocking ShowDialog and detached afterwards.
                                m_GUIContainer = new DialogContainer2();
                                m_GUIContainer.VerifyDialog.GUIUpdate += EventHandler_GUI;
                                m_GUIContainer.ShowAuthenticationDialogs(2);
                                // Within this default branch, a result of 2 adds message 517
                                // before the dialog opens. Every other failing result opens the
                                // dialog without it.
                                if (iRet == 2)
                                {
                                    m_GUIContainer.VerifyDialog.ShowMessage(517);
                                }
                                
                                m_GUIContainer.ShowDialog();
                                m_GUIContainer.VerifyDialog.GUIUpdate -= EventHandler_GUI;
                            }
                        }
                        else
                        {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("m_IsDomainUserOnLocalMachine == true");
                                }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in CheckUpdatedPassword(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting CheckUpdatedPassword()");
                }
            }
        }

        /// <summary>
        /// Handles the password dialog. Code 1 carries a typed password in strData, and code 0
        /// means the user left the dialog. The outcome is set to Failed first, so only an accepted
        /// password makes it Successful.
        /// </summary>
        protected override void EventHandler_GUI(int intEventCode, string strData)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering EventHandler_GUI()");
            }

            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in EventHandler_GUI(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in EventHandler_GUI(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }

                m_eTransactionEvent = eOAEEventType.OAE_Event_OperationFailed;
                if (intEventCode == 1) //Password Entered
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Entering Password");
                    }
                    // Uses the manager created in CheckUserAndUpdatedPassword. A call reached
                    // through the dialog from StartOperation before that method has run throws
                    // here, and the exception is logged.
                    int iRet = m_objPasswordManager.IsPasswordCorrect(
                        GetStringSafe(m_objTransactionDataForWinLogon.UserName), strData,
                        GetStringSafe(m_objTransactionDataForWinLogon.Domain));
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("intresult: " + iRet.ToString());
                    }
                    // Only result 1 accepts. The typed password replaces Password as UTF-16 bytes
                    // and is saved for later matches, then the dialog closes. Results 2 and other
                    // values show message 517 or 313 and leave the dialog open for another try.
                    if (iRet == 1)
                    {
                        m_eTransactionEvent = eOAEEventType.OAE_Event_AuthenticationSuccessful;                           
                        m_objTransactionDataForWinLogon.Password = Encoding.Unicode.GetBytes(strData);
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Update password");
                        }
                        // The updated password goes where the credentials came from: into the
                        // sensor for a secured sensor or for custom ID 1 on the two listed product
                        // IDs, and into the local data store otherwise.
                        if (m_bIsSensorSecurity == true && m_bIsSecuritySensorInitialized == true)
                        {
                            COAE.GetInstance().UpdatePassword(GetStringSafe(m_objTransactionDataForWinLogon.UserName), GetStringSafe(m_objTransactionDataForWinLogon.Domain),
                            GetStringSafe(m_objTransactionDataForWinLogon.Password), m_bIsSensorSecurity);
                        }
                        else
                        {
                        	if (COAE.m_SensorProductID == 0x2550 ||
                                COAE.m_SensorProductID == 0x1600)
                            {
                                if (InstallationUtilities.GetCustomID()
                                    == 1)
                                {
                                    COAE.GetInstance().UpdatePassword(GetStringSafe(m_objTransactionDataForWinLogon.UserName), GetStringSafe(m_objTransactionDataForWinLogon.Domain),
                                        GetStringSafe(m_objTransactionDataForWinLogon.Password), m_bIsSensorSecurity);
                                }
                                else
                                {
                                    m_objAuthenticationDataManager.UpdatePasswordInDataStore(
                                        GetStringSafe(m_objTransactionDataForWinLogon.UserName),
                                        GetStringSafe(m_objTransactionDataForWinLogon.Domain),
                                        GetStringSafe(m_objTransactionDataForWinLogon.Password));
                                }
                            }
                            else
                            {
                                m_objAuthenticationDataManager.UpdatePasswordInDataStore(
                                    GetStringSafe(m_objTransactionDataForWinLogon.UserName),
                                    GetStringSafe(m_objTransactionDataForWinLogon.Domain),
                                    GetStringSafe(m_objTransactionDataForWinLogon.Password));
                            }
                        }
                        m_GUIContainer.Close();
                    }
                    else if (iRet == 2)
                    {
                        m_GUIContainer.VerifyDialog.ShowMessage(517);
                    }
                    else
                    {
                        m_GUIContainer.VerifyDialog.ShowMessage(313);
                    }
                }
                else if (intEventCode == 0)//Escaped i.e. Switching to Different Authentication
                {                        
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Not Entering Password");
                    }
                    // Leaving the dialog gives the Failed outcome and reports
                    // StartTransactionAgain to the controller right away. Any other event code
                    // changes only the outcome.
                    m_eTransactionEvent = eOAEEventType.OAE_Event_OperationFailed;
                    m_GUIContainer.Close();
                    OnSensorEvents(UserAuthenticationCodes.StartTransactionAgain);
                    NotifyUpdateToController();   
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in EventHandler_GUI(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting EventHandler_GUI()");
                }
            }
        }

        /// <summary>
        /// Maps the outcome to the data object: Cancelled becomes Abort, Successful becomes
        /// Success, and Failed becomes OnTransactionNeeded. Any other value, such as the starting
        /// OAE_Event_Other, leaves the codes as they are.
        /// </summary>
        protected override void OnAuthenticationEvent()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnAuthenticationEvent()");
                }

               switch (m_eTransactionEvent)
                {
                    case eOAEEventType.OAE_Event_OperationCancelled:
                        OnAbortEvent();
                        break;
                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:
                        OnSuccessEvent();
                        break;
                    case eOAEEventType.OAE_Event_OperationFailed:
                        OnTransactionNeeded();
                        break;
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnAuthenticationEvent(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting OnAuthenticationEvent()");
                }
            }
        }

        /// <summary>
        /// For a Failed outcome, it reports UserRemoved only when the user was removed in this
        /// instance. Otherwise the codes keep whatever was last set, for example
        /// StartTransactionAgain from the dialog.
        /// </summary>
        private void OnTransactionNeeded()
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering OnTransactionNeeded()");
            }
            try
            {
                if (m_bIsUserRemoved == true)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_bIsUserRemoved == true");
                    }
                    m_objTransactionDataForWinLogon.AuthenticationCodes = UserAuthenticationCodes.UserRemoved;
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_bIsUserRemoved == false");
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnTransactionNeeded(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting OnTransactionNeeded()");
                }
            }
        }

        /// <summary>
        /// Success keeps the credential fields filled, and the final step of StartOperation
        /// encrypts them.
        /// </summary>
        protected override void OnSuccessEvent()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnSuccessEvent()");
                }

                if (m_objAuthEvent != null)
                {
                    m_objTransactionDataForWinLogon.FingerID = (int)m_objAuthEvent.AuthenticatedUserFinger;
                }                

                m_objTransactionDataForWinLogon.AuthenticationCodes = UserAuthenticationCodes.Success;
                m_objTransactionDataForWinLogon.Description = "User Identified successfully";
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnSuccessEvent(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting OnSuccessEvent()");
                }
            }
        }

        /// <summary>
        /// Only logs entry and exit. It changes no state.
        /// </summary>
        protected override void OnFailureEvent()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnFailureEvent()");
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnFailureEvent(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting OnFailureEvent()");
                }
            }
        }

        /// <summary>
        /// Abort clears Password and sets FingerID to -1, so a cancelled logon never returns a
        /// password. Encrypting a null Password afterwards leaves it null or fails, and either way
        /// the failure is only logged.
        /// </summary>
        protected override void OnAbortEvent()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnAbortEvent()");
                }
                
                m_objTransactionDataForWinLogon.AuthenticationCodes = UserAuthenticationCodes.Abort;
                m_objTransactionDataForWinLogon.Password = null;
                m_objTransactionDataForWinLogon.FingerID = -1;
                m_objTransactionDataForWinLogon.Description = "Operating Aborted";
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnAbortEvent(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting OnAbortEvent()");
                }
            }
        }

        /// <summary>
        /// Every status report clears Password and sets FingerID to -1 before the controller is
        /// notified. This keeps credentials out of intermediate updates such as SensorReady or
        /// LockedNow.
        /// </summary>
        protected void OnSensorEvents(UserAuthenticationCodes enumSensorCode)
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnSensorEvents()");
                }
                // This throws if the transaction data is still null, for example when the lock
                // timer fires before any transaction. The exception is logged.
                m_objTransactionDataForWinLogon.AuthenticationCodes = enumSensorCode;
                m_objTransactionDataForWinLogon.Password = null;
                m_objTransactionDataForWinLogon.FingerID = -1;
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnSensorEvents(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting OnSensorEvents()");
                }
            }
        }

        /// <summary>
        /// Runs when the one-shot lock timer elapses. System.Timers.Timer raises Elapsed on a
        /// thread-pool thread unless a SynchronizingObject is set, so this runs outside the modal
        /// loop. It clears the registry lock and the count and reports EndLock.
        /// </summary>
        private void LockoutEventHandler(Object sender, ElapsedEventArgs e)
        {
            try
            {
                WriteRegistry("IsLockedNow", 0, RegistryValueKind.DWord);
                WriteRegistry("TrialTimes", 0, RegistryValueKind.DWord);
                OnSensorEvents(UserAuthenticationCodes.EndLock);
                NotifyUpdateToController();
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in LockoutEventHandler(): " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads a DWORD from HKLM\Software\SyraRia. It returns false and leaves value unchanged
        /// when the key is missing (OpenSubKey returns null), the value is missing, or the value is
        /// not an int. The unboxing cast throws before the assignment.
        /// </summary>
        private bool ReadRegistry(string name, ref int value)
        {
            try
            {
                RegistryKey Key = Registry.LocalMachine.OpenSubKey("Software", false).OpenSubKey("SyraRia",
                    RegistryKeyPermissionCheck.ReadSubTree);

                // The cast comes before Close, so a missing or non-int value reaches the catch
                // without the key being closed.
                value = (int)Key.GetValue(name);
                Key.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates HKLM\Software\SyraRia if needed and requires write access to HKLM. It returns
        /// false on failure. Callers in this class ignore the result, so a failed write keeps the
        /// old value.
        /// </summary>
        private bool WriteRegistry(string name, object value, RegistryValueKind kind)
        {
            try
            {
                // Opening Software for writing needs administrative rights on HKLM. Every caller
                // in this class passes a DWORD, with 0, 1 or the current failure count.
                RegistryKey Key = Registry.LocalMachine.OpenSubKey("Software", true).CreateSubKey("SyraRia",
                    RegistryKeyPermissionCheck.ReadWriteSubTree);

                Key.SetValue(name, value, kind);
                Key.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
