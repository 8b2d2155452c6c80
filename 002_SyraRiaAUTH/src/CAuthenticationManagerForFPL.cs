/*
 * Runs one fingerprint verification for a requested user name and domain. StartTransaction checks
 * and stores the request, and StartOperation opens the sensor and a verify dialog. While the
 * dialog is open, the sensor and GUI event handlers drive the exchange until StopTransaction
 * closes it. The outcome lives in m_eTransactionEvent, which both handlers write and which
 * OnAuthenticationEvent turns into codes on the shared transaction data once the dialog has
 * closed. A successful swipe counts only if the decrypted user and domain match the request and,
 * outside the PAM SDK path, the recovered password passes a system check; otherwise the sensor is
 * restarted with a fresh key and IV.
 */
namespace SyraRia.AUTH
{
    #region NameSpaces
    using System;
    using System.Text;
    using System.Windows.Threading;
    using System.Windows;
    using System.Collections.Generic;
    using SyraRia.OAE.Domain;
    using SyraRia.TBAUtilities;
    using SyraRia.OAE;
    #endregion

    /// <summary>
    /// Fingerprint manager built on CAbstractAuthenticationManager. It fills in the abstract start,
    /// restart, stop, event-handler and On...Event hooks. It reads and writes base members such as
    /// m_Logger, InProgress, m_bTransactionInProgress, the two dispatchers and m_strKey/m_strIV
    /// across calls, so these act as shared state between the methods below.
    /// </summary>
    public class CAuthenticationManagerForFPL : CAbstractAuthenticationManager
    {
        #region Member Variables
        /// <summary>
        /// Outcome of the current transaction. StartOperation resets it to OAE_Event_Other and the
        /// sensor and GUI handlers overwrite it. OnAuthenticationEvent acts on it only when it is
        /// OperationCancelled or AuthenticationSuccessful; any other value leaves the transaction
        /// data as it is.
        /// </summary>
        private eOAEEventType m_eTransactionEvent;
        /// <summary>
        /// Filled by GetSensorProperty in StartOperation, and only when a sensor is connected. When
        /// this and m_bIsSecuritySensorInitialized are both true, an empty template list goes to
        /// the sensor and the password decrypted from the success event is kept as is.
        /// </summary>
        private bool m_bIsSensorSecurity;
        /// <summary>
        /// Starts true, so a SensorDetected event is ignored until a SensorRemoved event or a
        /// failed connection check in StartOperation has set it false. This keeps the swipe prompt
        /// from being shown again for a sensor that was already present.
        /// </summary>
        private bool m_bIsSensorConnected = true;
        private bool m_bIsSecuritySensorInitialized;
        /// <summary>
        /// Set by CheckUserAndUpdatedPassword when a finger matched but the recovered password was
        /// rejected. EventHandler_GUI then stores the next correctly typed password, and each
        /// AuthenticationSuccessful event clears the flag before deciding again.
        /// </summary>
        private bool m_bIsNeedOverridePWD;
        /// <summary>
        /// Sensor interface fetched in StartOperation. ReStartOperation and both handlers use it
        /// without a null check, so StartOperation must have run first.
        /// </summary>
        private IOAE m_isensor;
        /// <summary>
        /// The caller's request object, stored by StartTransaction. The user name and domain are
        /// read from it, and the password, finger ID, code and description are written back into
        /// it.
        /// </summary>
        private CTransactionDataForFPL m_objTransactionDataForFPL;
        private CAuthenticationDataManager m_objAuthenticationDataManager;
        /// <summary>
        /// Verify dialog host created in StartOperation for each transaction. Handlers show
        /// messages on it, and StopOperation closes it.
        /// </summary>
        private Container m_GUIContainer;
        /// <summary>
        /// Last AuthenticationSuccessful event, kept so OnSuccessEvent can copy the matched finger.
        /// Only the next successful event replaces it.
        /// </summary>
        private OAEAuthenticationEvent m_objAuthEvent;
        /// <summary>
        /// Templates handed to the sensor on each start or restart. The list is empty for the PAM
        /// SDK or an initialised security sensor; otherwise it holds the user's templates loaded by
        /// CAuthenticationDataManager.
        /// </summary>
        private List<FingerTemplate> m_lstFingerTemplates;
        /// <summary>
        /// Used only in StartOperation's finally block, to fire the end message once the dialog has
        /// closed.
        /// </summary>
        private AUTHWindowsMessageHandler m_objmessageHandler;
        /// <summary>
        /// Counts consecutive rejected swipes: bad swipes, wrong user and sensor no-match events.
        /// The third one resets it to 0 and plays the swipe video. A matching user, a failure or a
        /// cancel also resets it. Example: bad swipe, bad swipe, then no match gives 1, 2, 3, so
        /// the no-match event plays the video and the count is back at 0.
        /// </summary>
        private int m_NotAuthenticateNum = 0;
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates the data manager and message handler. It also sets priority 50, the value passed
        /// to every StartAuthenticationTransaction call in this class.
        /// </summary>
        public CAuthenticationManagerForFPL()
        {
            try
            {
                this.m_objAuthenticationDataManager = new CAuthenticationDataManager();
                this.m_ucPriority = 50;
                m_objmessageHandler = new AUTHWindowsMessageHandler();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Entry point for a caller. It accepts only an object whose runtime type is exactly
        /// CTransactionDataForFPL, and only when no transaction is running. It then either runs
        /// StartOperation on the calling thread or hands off to StartOperationInBackGround. Each
        /// rejection throws into this method's own catch, which logs it, so the caller sees no
        /// exception and nothing is stored.
        /// </summary>
        public override void StartTransaction(CTransactionData objTransactionData)
        {
            if (CAbstractAuthenticationManager.m_Logger != null)
            {
                CAbstractAuthenticationManager.m_Logger.Trace("Entering StartTransaction()");
            }
            Type m_tCTransactionDataTypeBase = null;
            Type m_tCTransactionDataTypeDerived = null;
            try
            {
                // InProgress is read from the base class. When it is true, a second request is
                // turned away here before any field is touched.
                if (!CAbstractAuthenticationManager.InProgress)
                {
                    if (objTransactionData != null)
                    {
                        m_tCTransactionDataTypeBase = objTransactionData.GetType();
                        // Type equality, not an is-check, means a subclass of
                        // CTransactionDataForFPL is rejected just like any other CTransactionData
                        // type.
                        m_tCTransactionDataTypeDerived = Type.GetType("SyraRia.AUTH.CTransactionDataForFPL");

                        if (m_tCTransactionDataTypeBase == m_tCTransactionDataTypeDerived)
                        {
                            // Stored for the whole transaction. Everything that follows, including
                            // the handlers and On...Event callbacks, reads and writes this same
                            // object.
                            this.m_objTransactionDataForFPL = (CTransactionDataForFPL)objTransactionData;
                            // Dispatcher.CurrentDispatcher returns the calling thread's dispatcher
                            // and creates one if the thread has none, so this records the caller's
                            // thread. In this class the value is only logged.
                            this.m_primaryDispatcher = Dispatcher.CurrentDispatcher;
                            if (CAbstractAuthenticationManager.m_Logger != null)
                            {
                                CAbstractAuthenticationManager.m_Logger.Trace("Current Thread ID in StartTransaction(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                                CAbstractAuthenticationManager.m_Logger.Trace("Current Thread Aprtment State in StartTransaction(): " + System.Threading.Thread.CurrentThread.GetApartmentState());

                                if (m_primaryDispatcher != null)
                                {
                                    CAbstractAuthenticationManager.m_Logger.Trace("Primary Dispatcher Thread ID in StartTransaction(): " + this.m_primaryDispatcher.Thread.ManagedThreadId);
                                    CAbstractAuthenticationManager.m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StartTransaction(): " + this.m_primaryDispatcher.Thread.GetApartmentState());
                                }
                                else
                                {
                                    CAbstractAuthenticationManager.m_Logger.Trace("Primary Dispatcher Thread in StartTransaction() is Dead");
                                }
                            }

                            // A blocking request runs the whole dialog on this thread.
                            // StartTransaction then returns only after StartOperation has closed
                            // the dialog and notified the controller.
                            if (this.m_objTransactionDataForFPL.IsBlocking)
                            {
                                if (CAbstractAuthenticationManager.m_Logger != null)
                                {
                                    CAbstractAuthenticationManager.m_Logger.Trace("Blocking call");
                                }
                                this.StartOperation();
                            }
                            else
                            {
                                if (CAbstractAuthenticationManager.m_Logger != null)
                                {
                                    CAbstractAuthenticationManager.m_Logger.Trace("NonBlocking call");
                                }
                                this.StartOperationInBackGround();
                            }
                        }
                        else
                        {
                            if (CAbstractAuthenticationManager.m_Logger != null)
                            {
                                // Reached for a null-free request whose type is not exactly
                                // CTransactionDataForFPL.
                                CAbstractAuthenticationManager.m_Logger.Error("Cannot Convert CTransactionData into CTransactionDataForWebLogon");
                            }
                            throw new InvalidCastException("Cannot Convert CTransactionData into CTransactionDataForWebLogon");
                        }
                    }
                    else
                    {
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Error("CTransaction Data is null");
                        }
                        throw new NullReferenceException("CTransaction Data is null");
                    }
                }
                else
                {
                    if (CAbstractAuthenticationManager.m_Logger != null)
                    {
                        CAbstractAuthenticationManager.m_Logger.Error("A Trasnaction is already in progress");
                    }
                    throw new InvalidOperationException("A Trasnaction is already in progress");
                }
            }
            catch (Exception e)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in StartTransaction(): " + e.Message);
                }
            }
            finally
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting StartTransaction()");
                }
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Runs one transaction from start to finish on the current thread. It sets up the sensor
        /// and dialog, lets the handlers work while the dialog is open, then settles the outcome
        /// and notifies the controller. The finally block runs on every path, so the in-progress
        /// flag is lowered, the end message is fired and both subscriptions are removed even if
        /// setup throws.
        /// </summary>
        protected override void StartOperation()
        {
            if (CAbstractAuthenticationManager.m_Logger != null)
            {
                CAbstractAuthenticationManager.m_Logger.Trace("Entering StartOperation()");
            }
            // Stays 0 on the connected path; set to 219 only when no sensor is connected.
            int errCode = 0;
            // Set just before NotifyUpdateToController. If an exception comes after that point,
            // the catch block does not send a second, cancelled notification.
            bool bNotified = false;
            try
            {
                // Raised here and lowered in the finally block, so it brackets the whole dialog.
                CAbstractAuthenticationManager.m_bTransactionInProgress = true;
                // Reset so an outcome from an earlier transaction on this instance cannot carry
                // over. If no handler changes it and the sensor has nothing left to abort,
                // OnAuthenticationEvent leaves the data untouched.
                this.m_eTransactionEvent = eOAEEventType.OAE_Event_Other;
                // This thread creates and shows the container. StopOperation therefore compares
                // against this dispatcher and marshals Close back to it when called from any other
                // thread.
                this.m_secondaryDispatcher = Dispatcher.CurrentDispatcher;

                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Current Thread ID in StartOperation(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                    CAbstractAuthenticationManager.m_Logger.Trace("Current Thread Aprtment State in StartOperation(): " + System.Threading.Thread.CurrentThread.GetApartmentState());
                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Primary Dispatcher Thread ID in StartOperation(): " + this.m_primaryDispatcher.Thread.ManagedThreadId);
                            CAbstractAuthenticationManager.m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StartOperation(): " + this.m_primaryDispatcher.Thread.GetApartmentState());
                        }
                        else
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Primary Dispatcher Thread in StartOperation() is Dead");
                        }
                    }
                    catch (Exception ex)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }
                    if (m_secondaryDispatcher != null)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("Secondry Dispatcher Thread ID in StartOperation(): " + this.m_secondaryDispatcher.Thread.ManagedThreadId);
                        CAbstractAuthenticationManager.m_Logger.Trace("Secondry Dispatcher Thread Aprtment State in StartOperation(): " + this.m_secondaryDispatcher.Thread.GetApartmentState());
                    }
                    else
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("Secondry Dispatcher Thread in StartOperation() is Dead");
                    }
                }

                // The sensor instance is fetched and initialised for each transaction, and
                // ReStartOperation reuses this reference.
                this.m_isensor = COAE.GetInstance();
                this.m_isensor.Initialize();

                if (this.m_objTransactionDataForFPL.wndParentWindow != null)
                {
                    this.m_GUIContainer = new Container(this.m_objTransactionDataForFPL.wndParentWindow);
                }
                else
                {
                    this.m_GUIContainer = new Container();
                }
                // Both subscriptions are made before any transaction is started. The finally block
                // removes them. The sensor subscription is also dropped inside EventsHandlerSensor
                // on an accepted match or a cancel, and GUI event code 2 adds it back.
                this.m_isensor.OAEUpdates += new OAEEventHandler(this.EventsHandlerSensor);
                this.m_GUIContainer.VerifyUC.GUIUpdate += new GUIEventsDelegate(this.EventHandler_GUI);
                // Connected path: read the sensor properties, choose templates, start a real
                // authentication transaction and show the verify dialog. The disconnected path
                // instead starts a null transaction, opens the dialog with error code 219, and
                // sets m_bIsSensorConnected false so a later SensorDetected event restores the
                // swipe prompt.
                if (this.m_isensor.IsSensorConnected())
                {
                    this.m_isensor.GetSensorProperty(out this.m_bIsSensorSecurity, out this.m_bIsSecuritySensorInitialized);
                    if (CAbstractAuthenticationManager.m_Logger != null)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("m_isensor.GetSensorProperty() SensorSecurity: " + this.m_bIsSensorSecurity.ToString());
                        CAbstractAuthenticationManager.m_Logger.Trace("m_isensor.GetSensorProperty() SecuritySensorInitialized: " + this.m_bIsSecuritySensorInitialized.ToString());
                    }
                    // Template choice, repeated in ReStartOperation. The PAM SDK or an initialised
                    // security sensor gets an empty list. Every other case, whichever product ID
                    // or custom ID branch it takes, loads the stored templates for the requested
                    // user name and domain.
                    if (eSDKType.ST_PAMSDK == this.m_isensor.GetSDKType())
                    {
                        this.m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else if (this.m_bIsSensorSecurity && this.m_bIsSecuritySensorInitialized)
                    {
                        this.m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                        {
                            if (InstallationUtilities.GetCustomID() == 1)
                            {
                                this.m_objAuthenticationDataManager.GetUserFingerTemplates(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), out this.m_lstFingerTemplates);
                            }
                            else
                            {
                                this.m_objAuthenticationDataManager.GetUserFingerTemplates(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), out this.m_lstFingerTemplates);
                            }
                        }
                        else
                        {
                            this.m_objAuthenticationDataManager.GetUserFingerTemplates(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), out this.m_lstFingerTemplates);
                        }
                    }
                    if (CAbstractAuthenticationManager.m_Logger != null)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    }

                    // A new random key of 16 characters and IV of 8 characters are made for each
                    // start and passed to the sensor with the templates. EventsHandlerSensor
                    // decrypts the user name, domain and password of a success event with this
                    // same pair, so the pair must not change between this start and that event.
                    RandomStr rndstr = new RandomStr();
                    m_strKey = rndstr.GetRndStrOnlyFor(16, true, true);
                    m_strIV = rndstr.GetRndStrOnlyFor(8, true, true);

                    this.m_isensor.StartAuthenticationTransaction(this.m_lstFingerTemplates, this.m_ucPriority, true, m_strKey, m_strIV);//EventsHandlerSensor will received event
                    this.m_GUIContainer.ShowAuthenticationDialogs((int)AuthDialogs.VerifyDialog);
                    // StopOperation closes this container. The code after this call then reads
                    // what the handlers left in m_eTransactionEvent.
                    this.m_GUIContainer.ShowDialog();
                }
                else
                {
                    if (CAbstractAuthenticationManager.m_Logger != null)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("m_isensor.IsSensorConnected() return false");
                    }
                    this.m_bIsSensorConnected = false;
                    this.m_isensor.StartNullTransaction();//EventsHandlerSensor will received event
                    errCode = 219;
                    this.m_GUIContainer.ShowAuthenticationDialogs((int)AuthDialogs.VerifyDialog);
                    // The first call opens the verify dialog, and this second one passes error
                    // code 219 with the true flag to it.
                    this.m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, errCode, AuthManager.AuthFPL, true);
                    this.m_GUIContainer.ShowDialog();
                }
                // If the sensor still has a transaction open after the dialog closed, it is
                // aborted. Unless a success was already recorded, the outcome becomes a cancel, so
                // a NoMatch, Failure or Other left by the handlers is reported as an abort
                // whenever the sensor is still busy.
                if (this.m_isensor.IsTransactionInProgress())
                {
                    if (this.m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                    {
                        this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    }
                    if (CAbstractAuthenticationManager.m_Logger != null)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("Abort Current Transaction");
                    }
                    this.m_isensor.AbortTransaction();
                }
                // OnAuthenticationEvent writes the outcome into the transaction data before
                // NotifyUpdateToController runs, so the controller sees the final codes.
                this.OnAuthenticationEvent();
                bNotified = true;
                this.NotifyUpdateToController();
            }
            catch (Exception e)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in StartOperation(): " + e.Message);
                }
                // An exception before the normal notification still reports a cancel to the
                // controller, with the abort codes written by OnAuthenticationEvent.
                if (!bNotified)
                {
                    this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    this.OnAuthenticationEvent();
                    this.NotifyUpdateToController();
                }
            }
            finally
            {
                // Lowered on every path, including after exceptions, so a new StartTransaction is
                // not refused by a stale flag.
                CAbstractAuthenticationManager.m_bTransactionInProgress = false;
                m_objmessageHandler.FireAUTHEndSystemWideMessage();
                // The null checks cover an exception thrown before the sensor or the container was
                // assigned.
                if (this.m_isensor != null)
                {
                    this.m_isensor.OAEUpdates -= new OAEEventHandler(this.EventsHandlerSensor);
                }
                if (this.m_GUIContainer != null)
                {
                    this.m_GUIContainer.VerifyUC.GUIUpdate -= new GUIEventsDelegate(this.EventHandler_GUI);
                }
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting StartOperation()");
                }
            }
        }
        /// <summary>
        /// Starts a fresh sensor authentication inside the open dialog after a swipe was rejected
        /// or withheld. It uses the same template choice as StartOperation and a new key and IV. It
        /// does nothing when the sensor is not connected, and it relies on m_isensor,
        /// m_GUIContainer and the transaction data set up by StartOperation.
        /// </summary>
        protected override void ReStartOperation()
        {
            try
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Entering ReStartOperation()");
                    CAbstractAuthenticationManager.m_Logger.Trace("Current Thread ID in ReStartOperation(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                    CAbstractAuthenticationManager.m_Logger.Trace("Current Thread Aprtment State in ReStartOperation(): " + System.Threading.Thread.CurrentThread.GetApartmentState());
                }

                if (this.m_isensor.IsSensorConnected())
                {
                    if (eSDKType.ST_PAMSDK == this.m_isensor.GetSDKType())
                    {
                        this.m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else if (this.m_bIsSensorSecurity && this.m_bIsSecuritySensorInitialized)
                    {
                        this.m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                        {
                            if (InstallationUtilities.GetCustomID() == 1)
                            {
                                this.m_objAuthenticationDataManager.GetUserFingerTemplates(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), out this.m_lstFingerTemplates);
                            }
                            else
                            {
                                this.m_objAuthenticationDataManager.GetUserFingerTemplates(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), out this.m_lstFingerTemplates);
                            }
                        }
                        else
                        {
                            this.m_objAuthenticationDataManager.GetUserFingerTemplates(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), out this.m_lstFingerTemplates);
                        }
                    }
                    if (CAbstractAuthenticationManager.m_Logger != null)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    }

                    // The key and IV are replaced before the new start, so the next success event
                    // is decrypted with this pair and not the earlier one.
                    RandomStr rndstr = new RandomStr();
                    m_strKey = rndstr.GetRndStrOnlyFor(16, true, true);
                    m_strIV = rndstr.GetRndStrOnlyFor(8, true, true);

                    this.m_isensor.StartAuthenticationTransaction(this.m_lstFingerTemplates, this.m_ucPriority, true, m_strKey, m_strIV);//EventsHandlerSensor will received event
                    // Hides the circle that BeginSample showed for the previous attempt, ready for
                    // the next swipe.
                    this.m_GUIContainer.HideVerifyCircle();
                }
            }
            catch (Exception e)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in ReStartOperation(): " + e.Message);
                }
            }
            finally
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting ReStartOperation()");
                }
            }
        }
        /// <summary>
        /// Receives each sensor event while subscribed and turns it into dialog messages, counter
        /// updates and outcome changes. Of the raw events, AuthenticationSuccessful,
        /// OperationCancelled and AuthenticationFailure write m_eTransactionEvent; success and
        /// cancel can end the dialog through StopTransaction. Queue, delay, preemption, flash and
        /// WBF events are only logged. Exception and unlisted events do nothing, and any exception
        /// thrown here is logged without touching the outcome.
        /// </summary>
        protected override void EventsHandlerSensor(OAEEvent objSensorEvent)
        {
            if (CAbstractAuthenticationManager.m_Logger != null)
            {
                CAbstractAuthenticationManager.m_Logger.Trace("Entering EventsHandlerSensor()");
            }
            int errCode = 0;
            byte[] _stdnUsrName = null;
            byte[] _stdnDomainName = null;
            byte[] _stdnPwd = null;
            // One password manager per event, used for the system password checks in the success
            // case.
            CPasswordManager m_PasswordManager = new CPasswordManager();
            try
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Current Thread ID in EventsHandlerSensor(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                    CAbstractAuthenticationManager.m_Logger.Trace("Current Thread Aprtment State in EventsHandlerSensor(): " + System.Threading.Thread.CurrentThread.GetApartmentState());
                }

                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Sensor Message: " + objSensorEvent.EventType.ToString());
                }
                switch (objSensorEvent.EventType)
                {
                    // Marks the sensor as gone so the next SensorDetected event restores the swipe
                    // prompt. The true flag is passed as on the disconnected path of
                    // StartOperation.
                    case eOAEEventType.OAE_Event_SensorRemoved:
                        this.m_bIsSensorConnected = false;
                        errCode = StringId.m_TSAUTH_OAEUpdate_SUP;
                        this.m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, errCode, AuthManager.AuthFPL, true);
                        break;
                    case eOAEEventType.OAE_Event_SensorDetected:
                        // Acts only after a removal; a detection while the sensor is already
                        // marked connected is ignored.
                        if (!this.m_bIsSensorConnected)
                        {
                            errCode = StringId.TSVerifyUCDialog_Swipe;
                            this.m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, errCode, AuthManager.AuthFPL);
                            this.m_bIsSensorConnected = true;
                        }
                        break;
                    case eOAEEventType.OAE_Event_BeginSample:
                        // ShowVerifyCircle here is paired with HideVerifyCircle in
                        // ReStartOperation.
                        this.m_GUIContainer.ShowVerifyCircle();
                        break;
                    case eOAEEventType.OAE_Event_Duplicate_Enrollment:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Event : Duplicate Swipe");
                        }
                        // Shows the duplicate-swipe message only; the counter and the outcome stay
                        // as they are.
                        errCode = StringId.EnrlPanel_swipeDuplicate;
                        this.m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, errCode, AuthManager.AuthFPL);
                        break;
                    case eOAEEventType.OAE_Event_BadSwipe:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Event : BadSwipe");
                        }
                        // Maps swipe feedback to a message id. Feedback values not listed leave
                        // errCode at 0, which is still passed to ShowAuthenticationDialogs.
                        switch (objSensorEvent.UsageFeedback)
                        {
                            case eUsageFeedback.UsageFeedback_SwipeTooFast:
                                errCode = StringId.EnrlPanel_swipeTooFast;
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooShort:
                                errCode = StringId.EnrlPanel_swipeTooShort;
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooSlow:
                                errCode = StringId.EnrlPanel_swipeTooSlow;
                                break;
                            case eUsageFeedback.UsageFeedback_TooSoft:
                                errCode = StringId.m_TSAUTH_OAEUpdate_STSF;
                                break;
                            case eUsageFeedback.UsageFeedback_SensorDirty:
                                errCode = StringId.m_TSAUTH_OAEUpdate_SD;
                                break;
                            case eUsageFeedback.UsageFeedback_TooFarRight:
                                errCode = StringId.m_TSAUTH_AEUpdate_SFR;
                                break;
                            case eUsageFeedback.UsageFeedback_TooFarLeft:
                                errCode = StringId.m_TSAUTH_OAEUpdate_SFL;
                                break;
                            default:
                                break;
                        }
                        this.m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, errCode, AuthManager.AuthFPL);
                        // Bad swipes share the rejection counter with wrong-user and no-match
                        // events, so any mix of three in a row plays the video.
                        m_NotAuthenticateNum++;
                        if (m_NotAuthenticateNum == 3)//3 times not Authenticate, will play Swiping Vedio
                        {
                            m_NotAuthenticateNum = 0;
                            this.m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
                        }
                        break;
                    case eOAEEventType.OAE_Event_OperationQueued:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Event : Operation Queued");
                        }
                        break;
                    case eOAEEventType.OAE_Event_OperationDelayed:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Event : Operation Delayed");
                        }
                        break;
                    case eOAEEventType.OAE_Event_RequestPreemption:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Event : Request Preemption");
                        }
                        break;
                    case eOAEEventType.OAE_Event_OperationPreempted:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Event : Operation Preempted");
                        }
                        break;
                    case eOAEEventType.OAE_Event_PreemptionRejected:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Event : Preemption Rejected");
                        }
                        break;
                    case eOAEEventType.OAE_Event_FlashOperationCompleted:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Event : FlashOperation Completed");
                        }
                        break;
                    case eOAEEventType.OAE_Event_WBFEvent_InvalidBioUnitID:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("WBF Event : Invalid BioUnitID");
                        }
                        break;
                    // The sensor matched a finger. The event is recorded as a success first; the
                    // decrypted identity and password then decide whether to accept it, restart,
                    // or ask the user. Only the accepting paths keep the success outcome and call
                    // StopTransaction.
                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Event : Authentication Successful");
                        }
                        this.m_eTransactionEvent = objSensorEvent.EventType;
                        this.m_objAuthEvent = (OAEAuthenticationEvent)objSensorEvent;

                        // Cleared so that a password-change request from an earlier match does not
                        // carry over. CheckUserAndUpdatedPassword below can set it again.
                        this.m_bIsNeedOverridePWD = false;
                        try
                        {
                            if (CAbstractAuthenticationManager.m_Logger != null)
                            {
                                CAbstractAuthenticationManager.m_Logger.Trace("Decrypt Transactions Data Start-->");
                            }

                            // Decrypts with the key and IV of the latest start or restart. If
                            // decryption throws, the error is only logged, and the comparison
                            // below runs with whatever arrays were filled.
                            CAesEncrypt AesEncrypt = new CAesEncrypt();
                            AesEncrypt.DecryptByteFromByte(m_objAuthEvent.UserName, m_strKey, m_strIV, out _stdnUsrName);
                            AesEncrypt.DecryptByteFromByte(m_objAuthEvent.DomainName, m_strKey, m_strIV, out _stdnDomainName);
                            AesEncrypt.DecryptByteFromByte(m_objAuthEvent.Password, m_strKey, m_strIV, out _stdnPwd);
                        }
                        catch (Exception ex)
                        {
                            if (CAbstractAuthenticationManager.m_Logger != null)
                            {
                                CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in Decrypt Transactions Data: " + ex.Message);
                            }
                        }
                        finally
                        {
                            if (CAbstractAuthenticationManager.m_Logger != null)
                            {
                                CAbstractAuthenticationManager.m_Logger.Trace("Decrypt Transactions Data Over<--");
                            }
                        }
                        // Case-insensitive check that the finger belongs to the requested account.
                        // Example: a request for UserA in domain DOM, with the sensor returning
                        // usera and dom, matches. Any other user name or domain counts as a no
                        // match: the counter advances and the sensor is restarted.
                        if ((this.GetStringSafe(this.m_objTransactionDataForFPL.UserName).ToLower() != this.GetStringSafe(_stdnUsrName).ToLower()) || (this.GetStringSafe(this.m_objTransactionDataForFPL.Domain).ToLower() != this.GetStringSafe(_stdnDomainName).ToLower()))
                        {
                            if (CAbstractAuthenticationManager.m_Logger != null)
                            {
                                CAbstractAuthenticationManager.m_Logger.Trace("Not Current User");
                            }
                            errCode = StringId.m_TSAUTH_OAEUpdate_NOMATCH;
                            this.m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, errCode, AuthManager.AuthFPL);
                            // NoMatch keeps the dialog open, and the restart below replaces the
                            // key and IV.
                            this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;
                            m_NotAuthenticateNum++;
                            if (m_NotAuthenticateNum == 3)//3 times not Authenticate, will play Swiping Vedio
                            {
                                m_NotAuthenticateNum = 0;
                                this.m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
                            }
                            this.ReStartOperation();
                        }
                        else
                        {
                            // Password source. For the PAM SDK, an initialised security sensor, or
                            // the two listed product IDs with custom ID 1, the password decrypted
                            // from the event is kept. In every other case, it is read from the
                            // authentication data store for the requested user and domain and
                            // stored as UTF-16 bytes via Encoding.Unicode.
                            if (eSDKType.ST_PAMSDK == this.m_isensor.GetSDKType())
                            {
                                this.m_objTransactionDataForFPL.Password = _stdnPwd;
                            }
                            else if (this.m_bIsSensorSecurity && this.m_bIsSecuritySensorInitialized)
                            {
                                this.m_objTransactionDataForFPL.Password = _stdnPwd;
                            }
                            else
                            {
                                if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                                {
                                    if (InstallationUtilities.GetCustomID() == 1)
                                    {
                                        this.m_objTransactionDataForFPL.Password = _stdnPwd;
                                    }
                                    else
                                    {
                                        string _pwd = "";
                                        this.m_objAuthenticationDataManager.GetUserPassword(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), out _pwd);
                                        this.m_objTransactionDataForFPL.Password = Encoding.Unicode.GetBytes(_pwd);
                                    }
                                }
                                else
                                {
                                    string _pwd = "";
                                    this.m_objAuthenticationDataManager.GetUserPassword(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), out _pwd);
                                    this.m_objTransactionDataForFPL.Password = Encoding.Unicode.GetBytes(_pwd);
                                }
                            }
                            // Template update applies only to non-security sensors that report an
                            // updated template, meaning an index other than -1. Because && binds
                            // before ||, the inner condition excludes only the combination of a
                            // listed product ID with custom ID 1. The save then also needs the
                            // install setting to be 1, and any error from it is only logged.
                            if (!this.m_bIsSensorSecurity && m_objAuthEvent.UpdatedTemplateIndex != -1)
                            {
                                if (CAbstractAuthenticationManager.m_Logger != null)
                                {
                                    CAbstractAuthenticationManager.m_Logger.Error("Identify updated template, we need save the updated template (index)to HDD: " + m_objAuthEvent.UpdatedTemplateIndex);
                                }
                                if (COAE.m_SensorProductID != 9552 && COAE.m_SensorProductID != 5632 || InstallationUtilities.GetCustomID() != 1)
                                {
                                    try
                                    {
                                        if (InstallationUtilities.GetEnableUpdateTemplate() == 1)
                                        {
                                            if (CAbstractAuthenticationManager.m_Logger != null)
                                            {
                                                CAbstractAuthenticationManager.m_Logger.Trace("UpdateTemplate enabled");
                                            }
                                            this.m_objAuthenticationDataManager.SaveUpdatedTemplateToHDD(this.m_objAuthEvent.UpdatedFingerTemplate);
                                        }
                                        else
                                        {
                                            if (CAbstractAuthenticationManager.m_Logger != null)
                                            {
                                                CAbstractAuthenticationManager.m_Logger.Trace("UpdateTemplate disabled");
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        if (CAbstractAuthenticationManager.m_Logger != null)
                                        {
                                            CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in UpdateTemplate: " + ex.Message);
                                        }
                                    }
                                }
                            }
                            // A matching user resets the rejection counter before the password
                            // decision.
                            m_NotAuthenticateNum = 0;

                            // With the PAM SDK the match is accepted without a system password
                            // check. The sensor handler is removed so no later event changes the
                            // outcome, and StopTransaction closes the dialog with the success
                            // recorded above.
                            if (eSDKType.ST_PAMSDK == this.m_isensor.GetSDKType())
                            {
                                this.m_isensor.OAEUpdates -= new OAEEventHandler(this.EventsHandlerSensor);
                                this.StopTransaction();
                            }
                            else
                            {
                                //Verify credential
                                if (!this.m_GUIContainer.VerifyUC.bRevealPWDStatus)
                                {
                                    // Normal mode: result 1 from IsPasswordCorrect accepts the
                                    // match, removes the sensor handler and closes the dialog. Any
                                    // other result records a no match, lets
                                    // CheckUserAndUpdatedPassword decide whether to prompt for a
                                    // password change, and restarts the sensor for another swipe.
                                    int stCredential = m_PasswordManager.IsPasswordCorrect(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Password), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain));

                                    if (stCredential == 1)
                                    {
                                        this.m_isensor.OAEUpdates -= new OAEEventHandler(this.EventsHandlerSensor);
                                        this.StopTransaction();
                                    }
                                    else
                                    {
                                        //Sensor return SuccessfulAuthentication and userName and domain equal current user's, but password incorrect, need check password again.
                                        this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;
                                        // Receives the same password that was just rejected. The
                                        // method checks it again and may set m_bIsNeedOverridePWD,
                                        // which the GUI handler acts on when the user types the
                                        // current password.
                                        this.CheckUserAndUpdatedPassword(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), this.GetStringSafe(this.m_objTransactionDataForFPL.Password));
                                        this.ReStartOperation();
                                    }
                                }
                                else
                                {
                                    // Reveal mode: the matched finger is used to check the
                                    // recovered password and, if it is correct, to show it in the
                                    // dialog rather than to sign in. The outcome is set to NoMatch
                                    // and the sensor restarted in both cases, so the dialog stays
                                    // open.
                                    int stCredential = m_PasswordManager.IsPasswordCorrect(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Password), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain));
                                    if (stCredential == 1)
                                    {
                                        errCode = StringId.m_TSAUTH_OAEUpdate_REVEALPWDSUCCESS;
                                        this.m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, errCode, AuthManager.AuthFPL);
                                        this.m_GUIContainer.VerifyUC.DisplayRevealPWDMessage(this.GetStringSafe(this.m_objTransactionDataForFPL.Password), true);
                                        this.m_GUIContainer.VerifyUC.bRevealPWDSuccessStatus = true;
                                        // The button text is set from resource string 236, and the
                                        // shown password is also kept on the control's
                                        // strPassword.
                                        Mui.SetString(this.m_GUIContainer.VerifyUC.btnRevealPWD, 236);
                                        this.m_GUIContainer.VerifyUC.strPassword = this.GetStringSafe(this.m_objTransactionDataForFPL.Password);
                                    }
                                    else
                                    {
                                        errCode = StringId.m_TSAUTH_OAEUpdate_REVEALPWD_Hint3;
                                        // A wrong recovered password in reveal mode only shows a
                                        // hint; no password-change check runs here.
                                        this.m_GUIContainer.VerifyUC.DisplayRevealPWDMessage(errCode);
                                    }
                                    this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;
                                    this.ReStartOperation();
                                }
                            }
                        }
                        break;
                    // A cancel from the sensor ends the transaction. The handler is removed first
                    // so no later event changes the outcome, and the GUI flag records the cancel;
                    // GUI event code 2 clears the flag and subscribes again.
                    case eOAEEventType.OAE_Event_OperationCancelled:
                        this.m_NotAuthenticateNum = 0;
                        this.m_isensor.OAEUpdates -= new OAEEventHandler(this.EventsHandlerSensor);
                        this.m_eTransactionEvent = objSensorEvent.EventType;
                        m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled = true;
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("bTransactionDForFPRCancelled:" + m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled);
                        }
                        this.StopTransaction();
                        break;
                    // A failure is recorded, but the dialog stays open. OnAuthenticationEvent
                    // ignores this value, and StartOperation turns it into a cancel if the sensor
                    // is still busy when the dialog closes.
                    case eOAEEventType.OAE_Event_AuthenticationFailure:
                        this.m_NotAuthenticateNum = 0;
                        this.m_eTransactionEvent = objSensorEvent.EventType;
                        break;
                    case eOAEEventType.OAE_Event_OperationNoMatch:
                        // Counts toward the same three-strike video as bad swipes, then shows the
                        // no-match message.
                        this.m_NotAuthenticateNum++;
                        if (m_NotAuthenticateNum == 3)//3 times not Authenticate, will play Swiping Vedio
                        {
                            m_NotAuthenticateNum = 0;
                            this.m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
                        }
                        errCode = StringId.m_TSAUTH_OAEUpdate_NOMATCH;
                        this.m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, errCode, AuthManager.AuthFPL);
                        break;
                    case eOAEEventType.OAE_Event_Exception:
                        break;
                }
            }
            catch (Exception exp)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in EventsHandlerSensor(): " + exp.Message);
                }
            }
            finally
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting EventsHandlerSensor()");
                }
            }
        }
        /// <summary>
        /// Handles the dialog's own events: code 1 carries a typed password to check, code 2 asks
        /// for a new sensor attempt after a cancel, and code 0 cancels. Other codes are ignored.
        /// Exceptions are logged and leave the outcome as it was.
        /// </summary>
        protected override void EventHandler_GUI(int intEventCode, string strData)
        {
            if (CAbstractAuthenticationManager.m_Logger != null)
            {
                CAbstractAuthenticationManager.m_Logger.Trace("Entering EventHandler_GUI()");
            }
            CPasswordManager m_PasswordManager = null;
            try
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Current Thread ID in EventHandler_GUI(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                    CAbstractAuthenticationManager.m_Logger.Trace("Current Thread Aprtment State in EventHandler_GUI(): " + System.Threading.Thread.CurrentThread.GetApartmentState());
                }

                if (intEventCode == 1)
                {
                    // The typed text replaces the password in the transaction data, as UTF-16
                    // bytes, before the check, so the check and any later write-back use this
                    // value.
                    this.m_objTransactionDataForFPL.Password = Encoding.Unicode.GetBytes(strData);
                    m_PasswordManager = new CPasswordManager();
                    int st = m_PasswordManager.IsPasswordCorrect(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Password), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain));

                    // Result 1 accepts and 2 shows the account-locked message. Any other value is
                    // reported as an empty or a wrong password, depending on the text.
                    if (st == 1)
                    {
                        this.m_eTransactionEvent = eOAEEventType.OAE_Event_AuthenticationSuccessful;
                        // Applies only when an earlier fingerprint match hit a rejected recovered
                        // password. The correct typed password is then written to the sensor for
                        // an initialised security sensor or for the two listed product IDs with
                        // custom ID 1, the latter after aborting any running sensor transaction.
                        // Otherwise it goes to the authentication data store.
                        if (this.m_bIsNeedOverridePWD)
                        {
                            if (this.m_bIsSensorSecurity && this.m_bIsSecuritySensorInitialized)
                            {
                                COAE.GetInstance().UpdatePassword(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), this.GetStringSafe(this.m_objTransactionDataForFPL.Password), this.m_bIsSensorSecurity);
                            }
                            else
                            {
                                if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                                {
                                    if (InstallationUtilities.GetCustomID() == 1)
                                    {
                                        if (this.m_isensor.IsTransactionInProgress())
                                        {
                                            if (this.m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                                            {
                                                this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                                            }
                                            this.m_isensor.AbortTransaction();
                                        }
                                        COAE.GetInstance().UpdatePassword(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), this.GetStringSafe(this.m_objTransactionDataForFPL.Password), this.m_bIsSensorSecurity);
                                    }
                                    else
                                    {
                                        this.m_objAuthenticationDataManager.UpdatePasswordInDataStore(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), this.GetStringSafe(this.m_objTransactionDataForFPL.Password));
                                    }
                                }
                                else
                                {
                                    this.m_objAuthenticationDataManager.UpdatePasswordInDataStore(this.GetStringSafe(this.m_objTransactionDataForFPL.UserName), this.GetStringSafe(this.m_objTransactionDataForFPL.Domain), this.GetStringSafe(this.m_objTransactionDataForFPL.Password));
                                }
                            }
                            // Cleared after the write so a later typed password does not trigger
                            // another update.
                            this.m_bIsNeedOverridePWD = false;
                        }
                        // Closes the dialog with the success outcome set above, so StartOperation
                        // keeps it as a success when it aborts the sensor afterwards.
                        this.StopTransaction();

                    }
                    else if (st == 2)
                    {
                        // A locked account keeps the dialog open with a message; the outcome is
                        // not changed.
                        this.m_GUIContainer.VerifyUC.ShowMessage(StringId.PasswordDialog_AccountLockedOut);
                    }
                    else
                    {
                        // Empty text gets its own message instead of the wrong-password one.
                        if (strData == "")
                        {
                            this.m_GUIContainer.VerifyUC.ShowMessage(StringId.TSVerifyUCDialog_EmptyPassword);
                        }
                        else
                        {
                            this.m_GUIContainer.VerifyUC.ShowMessage(StringId.PasswordDialog_PwdInCorrect);
                        }
                    }
                }
                else if (intEventCode == 2)
                {

                    // Subscribes again because the cancel path in EventsHandlerSensor removed the
                    // handler. Without this, events from the restarted transaction would not reach
                    // this class.
                    this.m_isensor.OAEUpdates += new OAEEventHandler(this.EventsHandlerSensor);
                    this.ReStartOperation();
                    m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled = false;
                }
                else if (intEventCode == 0)
                {
                    // Closing from the GUI reports an abort, since OnAuthenticationEvent maps
                    // OperationCancelled to OnAbortEvent after the dialog returns.
                    this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    this.StopTransaction();
                }
            }
            catch (Exception exp)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in EventHandler_GUI(): " + exp.Message);
                }
            }
            finally
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting EventHandler_GUI()");
                }
            }
        }
        /// <summary>
        /// Public way to end the dialog. It forwards to StopOperation only when the base InProgress
        /// flag reports a running transaction, and otherwise just logs.
        /// </summary>
        public override void StopTransaction()
        {
            try
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Entering StopTransaction()");
                }

                if (CAbstractAuthenticationManager.InProgress)
                {
                    this.StopOperation();
                }
                else
                {
                    if (CAbstractAuthenticationManager.m_Logger != null)
                    {
                        CAbstractAuthenticationManager.m_Logger.Error("No Transaction in progress");
                    }
                }
            }
            catch (Exception e)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in StopTransaction(): " + e.Message);
                }
            }
            finally
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting StopTransaction()");
                }
            }
        }
        /// <summary>
        /// Closes the container on the thread that opened it. Called from any other thread, it
        /// queues itself on m_secondaryDispatcher with BeginInvoke and returns at once, so the
        /// close happens later on that thread. Called on that thread, it closes directly.
        /// </summary>
        protected override void StopOperation()
        {
            try
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Entering StopOperation()");
                }

                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Current Thread ID in StopOperation(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                    CAbstractAuthenticationManager.m_Logger.Trace("Current Thread Aprtment State in StopOperation(): " + System.Threading.Thread.CurrentThread.GetApartmentState());
                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Primary Dispatcher Thread ID in StopOperation(): " + this.m_primaryDispatcher.Thread.ManagedThreadId);
                            CAbstractAuthenticationManager.m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StopOperation(): " + this.m_primaryDispatcher.Thread.GetApartmentState());
                        }
                        else
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Primary Dispatcher Thread in StopOperation() is Dead");
                        }
                    }
                    catch (Exception ex)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }
                    try
                    {
                        if (m_secondaryDispatcher != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Secondry Dispatcher Thread ID in StopOperation(): " + this.m_secondaryDispatcher.Thread.ManagedThreadId);
                            CAbstractAuthenticationManager.m_Logger.Trace("Secondry Dispatcher Thread Aprtment State in StopOperation(): " + this.m_secondaryDispatcher.Thread.GetApartmentState());
                        }
                        else
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Secondry Dispatcher Thread in StopOperation() is Dead");
                        }
                    }
                    catch (Exception ex)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }
                }

                if (System.Threading.Thread.CurrentThread.ManagedThreadId != this.m_secondaryDispatcher.Thread.ManagedThreadId)
                {
                    if (CAbstractAuthenticationManager.m_Logger != null)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("Invoke Required");
                    }
                    // The queued call re-enters this method on the dispatcher's thread, where the
                    // thread IDs match and the else branch closes the container.
                    this.m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadSwitchDelegate(this.StopOperation));
                }
                else
                {
                    if (CAbstractAuthenticationManager.m_Logger != null)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("Invoke not Required");
                    }
                    if (this.m_GUIContainer != null)
                    {
                        // Closing the container is what lets StartOperation continue past
                        // ShowDialog and settle the outcome.
                        this.m_GUIContainer.Close();
                    }
                }
            }
            catch (Exception e)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in StopOperation(): " + e.Message);
                }
            }
            finally
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting StopOperation()");
                }
            }
        }
        /// <summary>
        /// Returns the stored request object itself, so readers see the codes, password and finger
        /// ID written by this class.
        /// </summary>
        protected override CTransactionData GetTransactionData()
        {
            return this.m_objTransactionDataForFPL;
        }
        /// <summary>
        /// Only two outcomes change the transaction data: a cancel becomes an abort, and a success
        /// fills in the finger and the success code. NoMatch, AuthenticationFailure and the initial
        /// Other leave the data as the handlers left it.
        /// </summary>
        protected override void OnAuthenticationEvent()
        {
            try
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Entering OnAuthenticationEvent()");
                }
                switch (this.m_eTransactionEvent)
                {
                    case eOAEEventType.OAE_Event_OperationCancelled:
                        this.OnAbortEvent();
                        break;
                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:
                        this.OnSuccessEvent();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in OnAuthenticationEvent(): " + e.Message);
                }
            }
            finally
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting OnAuthenticationEvent()");
                }
            }
        }
        protected override void OnSuccessEvent()
        {
            try
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Entering OnSuccessEvent()");
                }

                // Null when no successful sensor event has been seen on this instance; FingerID is
                // then left unchanged.
                if (this.m_objAuthEvent != null)
                {
                    this.m_objTransactionDataForFPL.FingerID = (int)this.m_objAuthEvent.AuthenticatedUserFinger;
                }

                // Code and description are set even when no sensor event supplied a finger, for
                // example on a typed-password success.
                this.m_objTransactionDataForFPL.AuthenticationCodes = UserAuthenticationCodes.Success;
                this.m_objTransactionDataForFPL.Description = "User Verified successfully";
            }
            catch (Exception e)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in OnSuccessEvent(): " + e.Message);
                }
            }
            finally
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting OnSuccessEvent()");
                }
            }
        }
        protected override void OnAbortEvent()
        {
            try
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Entering OnAbortEvent()");
                }

                // The abort path clears the password bytes, whether recovered from the sensor or
                // typed. It also sets FingerID to -1, so an aborted request carries no credential.
                this.m_objTransactionDataForFPL.AuthenticationCodes = UserAuthenticationCodes.Abort;
                this.m_objTransactionDataForFPL.Password = null;
                this.m_objTransactionDataForFPL.FingerID = -1;
                this.m_objTransactionDataForFPL.Description = "Operating Aborted";
            }
            catch (Exception e)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in OnAbortEvent(): " + e.Message);
                }
            }
            finally
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting OnAbortEvent()");
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Scenario: Sensor return SuccessfulAuthentication and UserName and Domain are same with current user's,
        /// but Password incorrect.
        /// </summary>
        private void CheckUserAndUpdatedPassword(string strUserName, string strDomain, string strPassword)
        {
            // Decides whether to ask for a new password after a fingerprint match whose recovered
            // password failed the system check. It checks the password again. Only for an account
            // that IsCorrectUserOnWGDomain reports with 1 and that CheckUserExitence finds does it
            // show the locked-out message or the change-password prompt; the prompt also sets
            // m_bIsNeedOverridePWD.
            if (CAbstractAuthenticationManager.m_Logger != null)
            {
                CAbstractAuthenticationManager.m_Logger.Trace("Entering CheckUpdatedPassword()");
            }
            int err_msg;//Error code during Verify Fingerprint
            bool bIsVerifyDomainUser;
            CPasswordManager m_oPasswordManager = new CPasswordManager();
            try
            {
                // A result of 1 selects the branch that can prompt; any other result only logs in
                // the default case.
                if (1 == CPasswordManager.IsCorrectUserOnWGDomain(strUserName, strDomain))
                {
                    bIsVerifyDomainUser = false;
                }
                else
                {
                    bIsVerifyDomainUser = true;
                }
                // Results 1 and 3 count as correct here and end without a prompt. Example: for a
                // found account, a result of 2 shows the locked-out message and leaves
                // m_bIsNeedOverridePWD false, while a result of 0 shows the change-password prompt
                // and sets the flag.
                err_msg = m_oPasswordManager.IsPasswordCorrect(strUserName, strPassword, strDomain);
                switch (err_msg)
                {
                    case 1:
                    case 3:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Password got from Enrolment Datastore is correct");
                        }
                        break;
                    default:
                        if (CAbstractAuthenticationManager.m_Logger != null)
                        {
                            CAbstractAuthenticationManager.m_Logger.Trace("Password got from Enrolment Datastore is not correct");
                        }
                        if (!bIsVerifyDomainUser)
                        {
                            if (CAbstractAuthenticationManager.m_Logger != null)
                            {
                                CAbstractAuthenticationManager.m_Logger.Trace("bIsDomainUserOnLocalMachine == false");
                            }
                            // An account that does not exist locally gets no prompt, only a trace
                            // line.
                            if (m_oPasswordManager.CheckUserExitence(strUserName, strDomain))
                            {
                                {
                                    if (CAbstractAuthenticationManager.m_Logger != null)
                                    {
                                        CAbstractAuthenticationManager.m_Logger.Trace("ShowDialog");
                                    }

                                    if (err_msg == 2)
                                    {
                                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, StringId.PasswordDialog_AccountLockedOut, AuthManager.AuthFPL);
                                    }
                                    else
                                    {
                                        // EventHandler_GUI reads this flag on the next correct
                                        // typed password and writes that password to the sensor or
                                        // the data store.
                                        this.m_bIsNeedOverridePWD = true;
                                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, StringId.m_TSAUTH_OAEUpdate_CHANGEPWD, AuthManager.AuthFPL);
                                    }
                                }
                            }
                            else
                            {
                                if (CAbstractAuthenticationManager.m_Logger != null)
                                {
                                    CAbstractAuthenticationManager.m_Logger.Trace("CheckUserExitence == false");
                                }
                            }
                        }
                        else
                        {
                            if (CAbstractAuthenticationManager.m_Logger != null)
                            {
                                CAbstractAuthenticationManager.m_Logger.Trace("bIsDomainUserOnLocalMachine == true");
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Error("Exception Occured in CheckUpdatedPassword(): " + e.Message);
                }
            }
            finally
            {
                if (CAbstractAuthenticationManager.m_Logger != null)
                {
                    CAbstractAuthenticationManager.m_Logger.Trace("Exiting CheckUpdatedPassword()");
                }
            }
        }
        #endregion
    }
}
