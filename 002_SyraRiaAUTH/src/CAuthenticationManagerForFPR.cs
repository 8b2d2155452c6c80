/*
 * Runs one fingerprint verification for a given user name and domain, and writes a success or
 * abort result into the caller's CTransactionDataForFPR. StartTransaction checks the input and
 * hands off to StartOperation. StartOperation prepares the sensor, the templates, a random key and
 * IV, the verify dialog and the event subscriptions, then waits in ShowDialog. While the dialog is
 * open, the sensor, GUI, swipe-lock timer and window-message handlers react to swipes, typed
 * passwords, cancel and restart. They call ReStartOperation to re-arm the sensor or
 * StopTransaction to close the dialog. They share state through fields, chiefly
 * m_eTransactionEvent, which StartOperation reads afterwards to pick the result.
 */
using System;
using System.Windows.Threading;
using System.ComponentModel;
using System.Threading;
using System.Text;
using SyraRia.TBAUtilities;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Forms;

namespace SyraRia.AUTH
{

    /// <summary>
    /// Several fields this class reads and writes are inherited from
    /// CAbstractAuthenticationManager: m_Logger, m_primaryDispatcher, m_secondaryDispatcher,
    /// m_strKey, m_strIV, m_ucPriority and m_intMaxTrials. The sensor, the GUI container, the last
    /// sensor success event and the security flags are kept in instance fields. These fields live
    /// from one StartOperation until the next, so each handler sees the values set by the current
    /// operation.
    /// </summary>
    public class CAuthenticationManagerForFPR : CAbstractAuthenticationManager
    {
        //Variable Declaration

        /// <summary>
        /// Sensor compenent
        /// </summary>
        private IOAE m_isensor;

        /// <summary>
        /// Instance of GUI
        /// </summary>
        private Container m_GUIContainer;

        /// <summary>
        /// Sensor Response Object
        /// </summary>
        private OAEAuthenticationEvent m_objAuthEvent;

        /// <summary>
        /// List of templates
        /// </summary>
        private List<FingerTemplate> m_lstFingerTemplates;

        /// <summary>
        /// Current Transaction Event
        /// </summary>
        private eOAEEventType m_eTransactionEvent;

        /// <summary>
        /// Transaction Data Object
        /// </summary>
        private CTransactionDataForFPR m_objTransactionDataForFPR;

        /// <summary>
        /// Instance of Enrol Data Store
        /// </summary>
        private CAuthenticationDataManager m_objAuthenticationDataManager;

        /// <summary>
        /// Number of Authentication Trails
        /// </summary>
        private int m_NotAuthenticateNum = 0;

        /// <summary>
        /// Raises WindowMessageRecieved. This class subscribes to it only after a sensor-side
        /// OperationCancelled event. It unsubscribes on the end system message, on the GUI restart
        /// code 2, and in the finally block of StartOperation.
        /// </summary>
        private AUTHWindowsMessageHandler m_objmessageHandler;

        //TIMER FOR SWIP SENSOR DESTROY UI
        private System.Timers.Timer m_destroyTimer;

        /// <summary>
        /// Definition of Need override password saved in database.
        /// </summary>
        private bool m_bIsNeedOverridePWD;

        /// <summary>
        /// The SecuritySensor
        /// </summary>
        private bool m_bIsSensorSecurity;
        /// <summary>
        /// The SecuritySensor is Initialized.
        /// </summary>
        private bool m_bIsSecuritySensorInitialized;
        /// <summary>
        /// Whether the sensor is connected.
        /// </summary>
        private bool m_bIsSensorConnected = true;

        /// <summary>
        /// The priority 50 set here is passed unchanged to every StartAuthenticationTransaction
        /// call made by StartOperation and ReStartOperation. Any exception during construction is
        /// swallowed, so the data manager or message handler field can be left null without the
        /// caller being told.
        /// </summary>
        public CAuthenticationManagerForFPR()
        {
            try
            {
                m_objAuthenticationDataManager = new CAuthenticationDataManager();
                m_ucPriority = 50;
                m_objmessageHandler = new AUTHWindowsMessageHandler();
            }

            catch (Exception )
            {

            }
        }

        /// <summary>
        /// This Method creates an Instance of Sensor PlugIn 
        /// instance of Enrol Data Store 
        /// Starts Identify in blocking or non-blocking mode 
        /// based on user request
        /// </summary>
        /// <param name="objTransactionData">Object of transaction data</param>
        /// <returns></returns>
        /// <remarks></remarks>
        public override void StartTransaction(CTransactionData objTransactionData)
        {

            // Every log call in this class is guarded by a null check on m_Logger, so logging
            // stays optional and the logic runs the same way with or without a logger.
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering StartTransaction()");
            }

            Type objType = null;
            Type objAuthenticationData = null;

            try
            {

                // Only one transaction may run at a time, so a call while InProgress is true is
                // rejected. This InvalidOperationException, like the two exceptions thrown further
                // down, is caught by this method's own catch block and only logged. The caller
                // therefore gets no exception, and the rejected call just does nothing.
                if (InProgress)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("A Transaction is already in progress");
                    }
                    throw new InvalidOperationException("A Transaction is already in progress");
                }

                if (objTransactionData == null)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("CTransaction Data is null");
                    }
                    throw new NullReferenceException("CTransaction Data is null");
                }

                // The runtime type is compared for exact equality with the type found by name. A
                // subclass of CTransactionDataForFPR is therefore rejected as well. Type.GetType
                // with a namespace-qualified name searches only the calling assembly and mscorlib.
                // If it finds nothing it returns null, the comparison fails, and the
                // InvalidCastException branch is taken.
                objType = objTransactionData.GetType();
                objAuthenticationData = Type.GetType("SyraRia.AUTH.CTransactionDataForFPR");

                if (objType == objAuthenticationData)
                {
                    m_objTransactionDataForFPR = (CTransactionDataForFPR)objTransactionData;

                    // Captures the dispatcher of the thread that called StartTransaction. In this
                    // class it is only read for the trace output. StopOperation and the lock timer
                    // dispatch to m_secondaryDispatcher instead.
                    m_primaryDispatcher = Dispatcher.CurrentDispatcher;

                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Current Thread ID in StartTransaction(): " + Thread.CurrentThread.ManagedThreadId);
                        m_Logger.Trace("Current Thread Aprtment State in StartTransaction(): " + Thread.CurrentThread.GetApartmentState());

                        if (m_primaryDispatcher != null)
                        {
                            m_Logger.Trace("Primary Dispatcher Thread ID in StartTransaction(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StartTransaction(): " + m_primaryDispatcher.Thread.GetApartmentState());

                        }
                        else
                        {
                            m_Logger.Trace("Primary Dispatcher Thread in StartTransaction() is Dead");
                        }
                    }

                    // In blocking mode StartOperation runs on the calling thread, and the result
                    // fields are filled by the time this method returns. Otherwise the work is
                    // handed to StartOperationInBackGround, which this class inherits.
                    if (m_objTransactionDataForFPR.IsBlocking)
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
                        m_Logger.Error("Cannot Convert CTransactionData into CTransactionDataForFPR");
                    }
                    throw new InvalidCastException("Cannot Convert CTransactionData into CTransactionDataForFPR");
                }

            }
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StartTransaction(): " + ex1.Message);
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


        /// <summary>
        /// This method is the starting point for the background thread. 
        /// The method is needed for an Identify operation in blocking mode 
        /// or on the GUI thread because the authentication and its GUI
        /// must be on the same thread
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        protected override void StartOperation()
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering StartOperation()");
            }

            // error carries the message id handed to the dialog. Some cases use StringId constants
            // and others use plain numbers, passed as they are.
            int error = 0;
            // bNotified makes sure the controller is notified once, even if the notification
            // itself throws.
            bool bNotified = false;
            try
            {
                // Set before any sensor or GUI work and cleared in the finally block. This way the
                // flag covers the whole life of the dialog, including the exception path.
                m_bTransactionInProgress = true;
                // Starts as OAE_Event_Other. Only the handlers that run while the dialog is open
                // move it to AuthenticationSuccessful, OperationCancelled or OperationNoMatch. The
                // value left when ShowDialog returns decides which result is written.
                m_eTransactionEvent = eOAEEventType.OAE_Event_Other;

                //
                // Use the current Dispatcher inside the thread
                // routine so it can be used if needed
                //
                m_secondaryDispatcher = Dispatcher.CurrentDispatcher;

                // m_secondaryDispatcher, captured just above, belongs to the thread that will own
                // the dialog. StopOperation and SwipeLockOutTimer_Event compare the current thread
                // id with its thread and use BeginInvoke onto it whenever they run elsewhere.
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in StartOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in StartOperation(): " + Thread.CurrentThread.GetApartmentState());

                    // Reading the primary dispatcher's thread state gets its own try block, so a
                    // failure while tracing it is only logged and the operation carries on.
                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_Logger.Trace("Primary Dispatcher Thread ID in StartOperation(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StartOperation(): " + m_primaryDispatcher.Thread.GetApartmentState());

                        }
                        else
                        {
                            m_Logger.Trace("Primary Dispatcher Thread in StartOperation() is Dead");
                        }

                    }
                    catch (Exception ex1)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex1.Message);
                    }

                    if (m_secondaryDispatcher != null)
                    {
                        m_Logger.Trace("Secondry Dispatcher Thread ID in StartOperation(): " + m_secondaryDispatcher.Thread.ManagedThreadId);
                        m_Logger.Trace("Secondry Dispatcher Thread Aprtment State in StartOperation(): " + m_secondaryDispatcher.Thread.GetApartmentState());

                    }
                    else
                    {
                        m_Logger.Trace("Secondry Dispatcher Thread in StartOperation() is Dead");
                    }
                }

                //
                // Set the values in the sensor to correspond with the auth transaction
                //
                m_isensor = COAE.GetInstance();
                // Initialize runs on every StartOperation, before the subscriptions that follow.
                // Those subscriptions are attached before the connection check. So even when no
                // sensor is connected yet, a later SensorDetected event still reaches
                // EventsHandlerSensor.
                m_isensor.Initialize();

                //Create an instance of the verification GUI
                m_GUIContainer = new Container();

                // Listen for sensor updates.
                m_isensor.OAEUpdates += EventsHandlerSensor;

                // Listen for GUI updates.
                m_GUIContainer.VerifyUC.GUIUpdate += EventHandler_GUI;

                // Listen for Swip Lock event.
                AutoLock.SwipLockUpdates += SwipeLockOutTimer_Event;

                //check sensor status
                if (m_isensor.IsSensorConnected())
                {
                    //get a list of templates for the user
                    m_isensor.GetSensorProperty(out m_bIsSensorSecurity, out m_bIsSecuritySensorInitialized);

                    // The two flags read by GetSensorProperty are kept in fields.
                    // ReStartOperation, EventsHandlerSensor and EventHandler_GUI reuse them
                    // without querying the sensor again.
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.GetSensorProperty() " + "SensorSecurity: " + m_bIsSensorSecurity.ToString());
                        m_Logger.Trace("m_isensor.GetSensorProperty() " + "SecuritySensorInitialized: " + m_bIsSecuritySensorInitialized.ToString());
                    }
                    // Chooses the template source. The same four-way test appears in
                    // ReStartOperation and, for the password source, in EventsHandlerSensor, so
                    // the cases must be kept in step. With the PAM SDK, or a security sensor that
                    // reports itself initialized, an empty list is passed. In the remaining two
                    // cases the user's enrolled templates are loaded from the data manager by user
                    // name and domain.
                    if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType() )
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else if (((COAE.m_SensorProductID == 0x2540) || (COAE.m_SensorProductID == 0x1600)) && (InstallationUtilities.GetCustomID() ==  1))
                    {
                        m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForFPR.UserName), GetStringSafe(m_objTransactionDataForFPR.Domain), out m_lstFingerTemplates);
                    }
                    else
                    {
                        m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForFPR.UserName), GetStringSafe(m_objTransactionDataForFPR.Domain),
                                                out m_lstFingerTemplates);
                    }
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    }

                    // The key and IV are used to encrypt the user name, domain and password.
                    RandomStr objRandomStr = new RandomStr();
                    // A new random 16-character key and 8-character IV are made for each sensor
                    // transaction. The sensor gets them with the start call, and
                    // EventsHandlerSensor later uses the same fields to decrypt the user name,
                    // domain and password the sensor returns. ReStartOperation replaces both
                    // values, so a success event is decrypted with the pair from the latest start.
                    m_strKey = objRandomStr.GetRndStrOnlyFor(16, true, true);
                    m_strIV = objRandomStr.GetRndStrOnlyFor(8, true, true);

                    //Start an authentication transaction with the sensor.
                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority, true, m_strKey, m_strIV);

                    //Show identification screen
                    m_GUIContainer.ShowAuthenticationDialogs(2);

                    // The auto-close timer is created only when the caller set a positive
                    // timeoutInterval, which System.Timers.Timer takes in milliseconds. For
                    // example, 30000 closes the verify control after 30 seconds through
                    // OnDestroyTimerEvent. With 0 or less the dialog stays open until a handler
                    // closes it.
                    if (m_objTransactionDataForFPR != null && m_objTransactionDataForFPR.timeoutInterval > 0)
                    {
                        m_destroyTimer = new System.Timers.Timer(m_objTransactionDataForFPR.timeoutInterval);  //TIMER WILL DESTORY UI

                        m_destroyTimer.Elapsed += OnDestroyTimerEvent;
                        m_destroyTimer.Enabled = true;
                        m_destroyTimer.Start();
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Start a UI destroy timer");
                        }
                    }

                    // Control waits here while the dialog is open, and everything that happens in
                    // the transaction arrives through the subscribed handlers. After it returns,
                    // the timer is stopped so that a late Elapsed event does not act on a dialog
                    // that is already closed.
                    m_GUIContainer.ShowDialog();
                    if (m_destroyTimer != null)
                    {
                        m_destroyTimer.Stop();
                    }

                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.IsSensorConnected() return false");
                    }

                    // With no sensor connected, no templates, key or IV are prepared. A null
                    // transaction is started instead, and the dialog shows message 219 with the
                    // extra true argument. If a sensor is plugged in afterwards, the
                    // SensorDetected case sees m_bIsSensorConnected as false and switches the
                    // dialog to the swipe prompt.
                    m_bIsSensorConnected = false;
                    m_isensor.StartNullTransaction();
                    error = 219;

                    m_GUIContainer.ShowAuthenticationDialogs(2);

                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp, true);

                    m_GUIContainer.ShowDialog(); //OK WILL CALL StopTransaction()-->StopOperation()-->m_GUIContainer.Close().

                }

                // If the sensor transaction is still running when the dialog closes, it is
                // aborted. Unless a success was already recorded, the outcome is forced to
                // cancelled, which turns a leftover NoMatch or Other into an abort result. When
                // the sensor transaction has already ended, m_eTransactionEvent is passed on
                // unchanged.
                if (m_isensor.IsTransactionInProgress())
                {
                    if (m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                    {
                        m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    }

                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Abort Current Transaction");
                    }
                    m_isensor.AbortTransaction();
                }

                // OnAuthenticationEvent writes the result into the transaction data first.
                // bNotified is set before NotifyUpdateToController, so an exception thrown by the
                // notification cannot make the catch block replace a success with an abort or
                // notify a second time.
                OnAuthenticationEvent();
                bNotified = true;
                NotifyUpdateToController();
            }
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StartOperation(): " + ex1.Message);
                }
                // An exception before the notification still produces one. The outcome is forced
                // to an abort, so the controller always receives a single notification for this
                // operation.
                if (!bNotified)
                {
                    m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    OnAuthenticationEvent();
                    NotifyUpdateToController();
                }
            }
            finally
            {
                // Runs on every exit path. It stops and disables the swipe-lock timer and detaches
                // the handlers attached to the sensor, the verify control, the swipe lock and the
                // message handler. This stops a later transaction from receiving events meant for
                // this one.
                m_bTransactionInProgress = false;

                //Switch lock timer
                AutoLock.StopSwipTimer();
                AutoLock.DisableSwipLock();

                AutoLock.SwipLockUpdates -= SwipeLockOutTimer_Event;

                if (m_GUIContainer != null)
                {
                    m_GUIContainer.VerifyUC.GUIUpdate -= EventHandler_GUI;
                }

                if (m_isensor != null)
                {
                    m_isensor.OAEUpdates -= EventsHandlerSensor;
                }

                if (m_objmessageHandler != null)
                {
                    m_objmessageHandler.WindowMessageRecieved -= new AUTHWindowMessageDelegate(m_messageHandler_WindowMessageRecieved);
                }

                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting StartOperation()");
                }
            }
        }

        /// <summary>
        /// Raised on whatever thread System.Timers.Timer uses for Elapsed. The timer is stopped
        /// first because it repeats by default. Then the container's verify control is closed, and
        /// StartOperation continues past ShowDialog with whatever outcome m_eTransactionEvent holds
        /// at that moment.
        /// </summary>
        public void OnDestroyTimerEvent(object source, EventArgs e)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering OnDestroyTimerEvent()");
            }

            m_destroyTimer.Stop();

            m_GUIContainer.VerifyUC.Close();

            if (m_Logger != null)
            {
                m_Logger.Trace("After OnDestroyTimerEvent()");
            }
        }

        /// <summary>
        /// Restart the identify GUI
        /// Called after a partial print has been registered
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        protected override void ReStartOperation()
        {
            // Arms a fresh sensor transaction inside the dialog that is already open. It neither
            // reopens the dialog nor resets m_eTransactionEvent, and it does nothing when the
            // sensor is not connected. The security flags come from StartOperation and are not
            // read again here. It is called from the mismatch, wrong-password and reveal-password
            // paths, the GUI restart code, UnLockApp and the end system message.
            try
            {




                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering ReStartOperation()");
                }

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in ReStartOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in ReStartOperation(): " + Thread.CurrentThread.GetApartmentState());
                }

                //Check sensor status
                if (m_isensor.IsSensorConnected())
                {

                    // Same choice of template source as in StartOperation, made in the same order.
                    // An empty list is used for the PAM SDK and for an initialized security
                    // sensor; otherwise the user's templates are loaded again.
                    if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType())
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else if (((COAE.m_SensorProductID == 0x2540) || (COAE.m_SensorProductID == 0x1600)) && (InstallationUtilities.GetCustomID() == 1))
                    {
                        m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForFPR.UserName), GetStringSafe(m_objTransactionDataForFPR.Domain),
                                                                          out m_lstFingerTemplates);
                    }
                    else
                    {
                        m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForFPR.UserName), GetStringSafe(m_objTransactionDataForFPR.Domain),
                                                out m_lstFingerTemplates);
                    }
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    }

                    // The key and IV are used to encrypt the user name, domain and password.
                    RandomStr objRandomStr = new RandomStr();
                    // A new key and IV replace the pair used by the previous sensor transaction,
                    // so the next success event must be decrypted with these.
                    m_strKey = objRandomStr.GetRndStrOnlyFor(16, true, true);
                    m_strIV = objRandomStr.GetRndStrOnlyFor(8, true, true);

                    //Start an authentication transaction with the sensor.
                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority, true, m_strKey, m_strIV);
                    // Hides the progress circle that the BeginSample case showed for the previous
                    // swipe.
                    m_GUIContainer.HideVerifyCircle();
                }

            }
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in ReStartOperation(): " + ex1.Message);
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

        /// <summary>Handles the sensor events</summary>
        /// <returns></returns>
        /// <remarks></remarks>
        protected override void EventsHandlerSensor(OAEEvent objSensorEvent)
        {
            // Reacts to each sensor event while the dialog is open. It updates the dialog, counts
            // failed swipes, drives the swipe lock and, on a match, checks the identity and
            // password. It then either finishes or restarts the transaction. Failure paths that
            // allow another swipe call ReStartOperation, while paths that end or pause the
            // transaction detach this handler first so no further swipe is processed.
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering EventsHandlerSensor()");
            }

            int error = 0;
            byte[] userNameBytes =  null;
            byte[] domainBytes =  null;
            byte[] passwordBytes =  null;
            // Used in the success case to check the password recovered by the swipe against the
            // account.
            CPasswordManager m_objPasswordManager = new CPasswordManager();
            try
            {

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in EventsHandlerSensor(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in EventsHandlerSensor(): " + Thread.CurrentThread.GetApartmentState());
                }

                //log it
                if (m_Logger != null)
                {
                    m_Logger.Trace("Sensor Message: " + objSensorEvent.EventType.ToString());
                }

                //based on the event update the GUI accordingly
                switch (objSensorEvent.EventType)
                {
                    // Marks the sensor as gone, so that a later SensorDetected event knows it must
                    // restore the swipe prompt.
                    case eOAEEventType.OAE_Event_SensorRemoved:
                        m_bIsSensorConnected = false;
                        error = 429;
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp, true);
                        break;
                    case eOAEEventType.OAE_Event_SensorDetected:
                        // Reacts only when the sensor had been marked missing. Detection events
                        // while the sensor is already connected leave the dialog unchanged.
                        if (!m_bIsSensorConnected)
                        {
                            error = StringId.TSVerifyUCDialog_Swipe;
                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);
                            m_bIsSensorConnected = true;
                        }
                        break;
                    case eOAEEventType.OAE_Event_BeginSample:
                        m_GUIContainer.ShowVerifyCircle();
                        break;
                    case eOAEEventType.OAE_Event_OperationFailed:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Duplicate Swipe");
                        }
                        error = StringId.Feedback_SwipeAgain;
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);
                        break;
                    case eOAEEventType.OAE_Event_BadSwipe:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : BadSwipe");
                        }

                        // Picks the dialog message for the bad-swipe reason. For a reason not
                        // listed here, error keeps its starting value 0, and the dialog is still
                        // called with 0.
                        switch (objSensorEvent.UsageFeedback)
                        {
                            case eUsageFeedback.UsageFeedback_SwipeTooFast:
                                error = 415;
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooShort:
                                error = StringId.EnrlPanel_swipeTooShort;
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooSlow:
                                error = StringId.EnrlPanel_swipeTooSlow;
                                break;
                            case eUsageFeedback.UsageFeedback_TooSoft:
                                error = 403;
                                break;

                            case eUsageFeedback.UsageFeedback_SensorDirty:
                                error = StringId.m_TSAUTH_OAEUpdate_SD;
                                break;

                            case eUsageFeedback.UsageFeedback_TooFarRight:
                                error = StringId.m_TSAUTH_AEUpdate_SFR;
                                break;
                            case eUsageFeedback.UsageFeedback_TooFarLeft:
                                error = 203;
                                break;




                        }

                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);
                        // m_NotAuthenticateNum is shared with the wrong-user and no-match paths.
                        // Every third failure in a row across them resets it to 0 and plays the
                        // swipe video. For example, a bad swipe, then a no-match, then another bad
                        // swipe reach 3 and trigger the video. A success or a sensor-side cancel
                        // in between resets the count.
                        m_NotAuthenticateNum++;
                        if (m_NotAuthenticateNum == 3)
                        {
                            m_NotAuthenticateNum = 0;
                            m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
                        }
                        break;
                    //Not Haneled Events
                    //There are only intended to be used on the servers                    
                    case eOAEEventType.OAE_Event_OperationQueued:
                        // The queue and preemption events below only produce a trace line. They
                        // change neither the dialog nor the outcome.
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

                    //authentication successful
                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Authentication Successful");
                        }

                        // Success is recorded first, so the PAM path can stop with this value. The
                        // wrong-user and password-check paths below overwrite it with
                        // OperationNoMatch before restarting.
                        m_eTransactionEvent = objSensorEvent.EventType;
                        //get the authentication information
                        m_objAuthEvent = (OAEAuthenticationEvent)objSensorEvent;

                        // Cleared on each matching swipe. CheckUserAndUpdatedPassword may set it
                        // again; after that, the next correct password typed in EventHandler_GUI
                        // overwrites the stored password.
                        m_bIsNeedOverridePWD = false;
                        try
                        {
                            //The username/domain/password passed in are encrypted
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Decrypt Transactions Data Start-->");
                            }
                            // Decrypts with the key and IV sent with the latest
                            // StartAuthenticationTransaction. If any of the three calls throws,
                            // the error is only logged. Any byte array not yet filled stays null
                            // for the identity check below.
                            CAesEncrypt objAesEncrypt = new CAesEncrypt();
                            objAesEncrypt.DecryptByteFromByte(m_objAuthEvent.UserName, m_strKey, m_strIV, out userNameBytes);
                            objAesEncrypt.DecryptByteFromByte(m_objAuthEvent.DomainName, m_strKey, m_strIV, out domainBytes);
                            objAesEncrypt.DecryptByteFromByte(m_objAuthEvent.Password, m_strKey, m_strIV, out passwordBytes);
                        }
                        catch (Exception ex1)
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Error("Exception Occured in Decrypt Transactions Data: " + ex1.Message);
                            }
                        }
                        finally
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Decrypt Transactions Data Over<--");
                            }
                        }

                        // The user reported by the sensor must be the one this transaction was
                        // started for. Name and domain are compared after ToLower, so "Admin" and
                        // "admin" match. A different user counts as a failure and restarts the
                        // sensor transaction rather than ending the dialog.
                        if ((GetStringSafe(m_objTransactionDataForFPR.UserName).ToLower() != (GetStringSafe(userNameBytes).ToLower()))
                            || (GetStringSafe(m_objTransactionDataForFPR.Domain).ToLower() != (GetStringSafe(domainBytes).ToLower())))
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Not Current User");
                            }
                            error = StringId.m_TSAUTH_OAEUpdate_NOMATCH;
                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);
                            m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;
                            m_NotAuthenticateNum++;
                            if (m_NotAuthenticateNum == 3)
                            {
                                m_NotAuthenticateNum = 0;
                                m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
                            }
                            ReStartOperation();
                        }
                        else
                        {

                            // Where the password comes from follows the same cases as the template
                            // source. In the three sensor-side cases the decrypted password from
                            // the event is used. In the data-store case it is read by user name
                            // and domain and stored as UTF-16 bytes through Encoding.Unicode.
                            if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType())
                            {
                                m_objTransactionDataForFPR.Password = passwordBytes;
                            }
                            else if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                            {
                                m_objTransactionDataForFPR.Password = passwordBytes;
                            }
                            else if (((COAE.m_SensorProductID == 0x2540) || (COAE.m_SensorProductID == 0x1600)) && (InstallationUtilities.GetCustomID() == 1))
                            {
                                m_objTransactionDataForFPR.Password = passwordBytes;
                            }
                            else
                            {
                                //Get corresponding password from data source which may be xml file or Database
                                string password = "";
                                m_objAuthenticationDataManager.GetUserPassword(GetStringSafe(m_objTransactionDataForFPR.UserName),
                                                GetStringSafe(m_objTransactionDataForFPR.Domain), out password);
                                m_objTransactionDataForFPR.Password = Encoding.Unicode.GetBytes(password);
                            }

                            //Identify updated template, we need save the updated template (index)to HDD
                            if (!m_bIsSensorSecurity && m_objAuthEvent.UpdatedTemplateIndex != -1)
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("Identify updated template, we need save the updated template (index)to HDD: " +
                                                   m_objAuthEvent.UpdatedTemplateIndex.ToString());
                                }

                                //Update the finger template if needed
                                if (!((COAE.m_SensorProductID == 0x2540) || (COAE.m_SensorProductID == 0x1600)) || (InstallationUtilities.GetCustomID() != 1))
                                {
                                    try
                                    {
                                        if (InstallationUtilities.GetEnableUpdateTemplate() == 1)
                                        {
                                            if (m_Logger != null)
                                            {
                                                m_Logger.Trace("UpdateTemplate enabled");
                                            }
                                            m_objAuthenticationDataManager.SaveUpdatedTemplateToHDD(m_objAuthEvent.UpdatedFingerTemplate);
                                        }
                                        else
                                        {
                                            if (m_Logger != null)
                                            {
                                                m_Logger.Trace("UpdateTemplate disabled");
                                            }
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        if (m_Logger != null)
                                        {
                                            m_Logger.Error("Exception Occured in UpdateTemplate: " + ex1.Message);
                                        }
                                    }
                                }
                            }

                            // A matching swipe by the right user clears the run of failures
                            // counted toward the swipe video.
                            m_NotAuthenticateNum = 0;

                            //If swip lock is on, then on successful (and only if successful) reset just to be sure
                            if (AutoLock.m_settings.IsSwipLockStatus)
                            {
                                // m_intMaxTrials is the counter that the NoMatch case compares
                                // with AutoLock.m_settings.Number before locking swipes.
                                m_intMaxTrials = 0;
                            }


                            // With the PAM SDK the recovered password is accepted without the
                            // local password check. The handler is detached before
                            // StopTransaction, so no later sensor event can change
                            // m_eTransactionEvent, which still holds AuthenticationSuccessful.
                            if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType())
                            {
                                // Unattach from sensor events.
                                m_isensor.OAEUpdates -= EventsHandlerSensor;

                                StopTransaction();

                            }
                            else if (!(m_GUIContainer.VerifyUC.bRevealPWDStatus))
                            {
                                // In normal mode the recovered password is checked against the
                                // account, and only a result of 1 ends the transaction with
                                // success. Any other value records NoMatch and lets
                                // CheckUserAndUpdatedPassword decide whether to ask for the
                                // current password. The sensor is then re-armed.
                                int IsPasswrdCorrect = m_objPasswordManager.IsPasswordCorrect(GetStringSafe(m_objTransactionDataForFPR.UserName),
                                            GetStringSafe(m_objTransactionDataForFPR.Password), GetStringSafe(m_objTransactionDataForFPR.Domain));

                                if (IsPasswrdCorrect == 1)
                                {
                                    // Unattach from sensor events.
                                    m_isensor.OAEUpdates -= EventsHandlerSensor;

                                    StopTransaction();
                                }

                                else
                                {
                                    m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;
                                    CheckUserAndUpdatedPassword(GetStringSafe(m_objTransactionDataForFPR.UserName), GetStringSafe(m_objTransactionDataForFPR.Domain), GetStringSafe(m_objTransactionDataForFPR.Password));

                                    ReStartOperation();
                                }

                            }
                            else
                            {
                                // In reveal-password mode the swipe is used only to show the
                                // password. On a correct password it is displayed, and the button
                                // switches to hide; otherwise message 529 is shown. Either way the
                                // outcome is set to NoMatch and the sensor is restarted, so this
                                // path never completes the login.
                                int IsPasswrdCorrect = m_objPasswordManager.IsPasswordCorrect(GetStringSafe(m_objTransactionDataForFPR.UserName),
                                            GetStringSafe(m_objTransactionDataForFPR.Password), GetStringSafe(m_objTransactionDataForFPR.Domain));

                                if (IsPasswrdCorrect == 1)
                                {
                                    error = StringId.m_TSAUTH_OAEUpdate_REVEALPWDSUCCESS;
                                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);
                                    m_GUIContainer.VerifyUC.DisplayRevealPWDMessage(GetStringSafe(m_objTransactionDataForFPR.Password), true);
                                    m_GUIContainer.VerifyUC.bRevealPWDSuccessStatus = true;
                                    Mui.SetString(m_GUIContainer.VerifyUC.btnRevealPWD, StringId.WebSiteLogonPanelHidePassword);
                                    m_GUIContainer.VerifyUC.strPassword = GetStringSafe(m_objTransactionDataForFPR.Password);
                                }
                                else
                                {
                                    error = 529;
                                    m_GUIContainer.VerifyUC.DisplayRevealPWDMessage(error);
                                }

                                m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;

                                ReStartOperation();
                            }

                        }
                        break;

                    case eOAEEventType.OAE_Event_OperationCancelled:
                        // A cancel from the sensor side leaves the dialog open. The handler is
                        // detached so swipes are ignored, and the cancelled flag is set on the
                        // verify control. The window-message handler is attached so that the end
                        // system message can restart the transaction.
                        m_NotAuthenticateNum = 0;
                        //Unttach from sensor events
                        m_isensor.OAEUpdates -= EventsHandlerSensor;
                        m_eTransactionEvent = objSensorEvent.EventType;
                        m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled = true;
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("bTransactionDForFPRCancelled:" + m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled);
                        }

                        //for Abort event message.
                        error = StringId.m_TSAUTH_OAEUpdate_PREEMPTION;
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);

                        m_objmessageHandler.WindowMessageRecieved += new AUTHWindowMessageDelegate(m_messageHandler_WindowMessageRecieved);
                        break;

                    case eOAEEventType.OAE_Event_OperationNoMatch:
                        //for authentication failed message.
                        error = StringId.m_TSAUTH_OAEUpdate_NOMATCH;
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);
                        // A no-match feeds both counters: the video counter and, when swipe lock
                        // is on, m_intMaxTrials. When m_intMaxTrials reaches
                        // AutoLock.m_settings.Number, the sensor handler is detached and the lock
                        // timer is started; for example this happens on the third failure with
                        // Number = 3. SwipeLockOutTimer_Event reattaches the handler once the lock
                        // runs out.
                        m_NotAuthenticateNum++;
                        if (m_NotAuthenticateNum == 3)
                        {
                            m_NotAuthenticateNum = 0;
                            m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
                        }
                        if (AutoLock.m_settings.IsSwipLockStatus)
                        {
                            m_intMaxTrials++;
                            if (m_intMaxTrials >= AutoLock.m_settings.Number)
                            {
                                // Reset the number of failures to zero (to not go back into this 'if')
                                m_intMaxTrials = 0;

                                // Unattach from sensor events.
                                m_isensor.OAEUpdates -= EventsHandlerSensor;

                                //enables the Swip Lock timer and restart timer
                                AutoLock.EnableSwipLock();
                                AutoLock.RestartSwipTimer();

                                // Update the VerifyUC to show notification
                                error = StringId.m_TSAUTH_OAEUpdate_LOCK;
                                m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);
                            }
                        }
                        break;

                    //plug-in model events handled at X-tier

                    case eOAEEventType.OAE_Event_Exception:
                        // Leaves both the dialog and m_eTransactionEvent unchanged.
                        break;

                }

            }
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in EventsHandlerSensor(): " + ex1.Message);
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

        /// <summary>
        /// Stop the transaction
        /// Called after a complete print has been registered
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public override void StopTransaction()
        {
            // StopOperation is reached only when InProgress is true; otherwise the call only logs
            // an error. The sensor handler, the GUI handler and the unlock path all end a
            // transaction through this method.
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering StopTransaction()");
                }

                if (InProgress)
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
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StopTransaction(): " + ex1.Message);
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
        /// Local function runs on GUI thread that closes the GUI
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        protected override void StopOperation()
        {
            // Closes the dialog on the thread that opened it. When called from any other thread,
            // it posts itself to m_secondaryDispatcher with BeginInvoke and returns at once. The
            // queued call then takes the else branch and closes the container, which lets
            // StartOperation get past ShowDialog.
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering StopOperation()");
                }

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in StopOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in StopOperation(): " + Thread.CurrentThread.GetApartmentState());

                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_Logger.Trace("Primary Dispatcher Thread ID in StopOperation(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StopOperation(): " + m_primaryDispatcher.Thread.GetApartmentState());

                        }
                        else
                        {
                            m_Logger.Trace("Primary Dispatcher Thread in StopOperation() is Dead");
                        }

                    }
                    catch (Exception ex1)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex1.Message);
                    }

                    try
                    {
                        if (m_secondaryDispatcher != null)
                        {
                            m_Logger.Trace("Secondry Dispatcher Thread ID in StopOperation(): " + m_secondaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Secondry Dispatcher Thread Aprtment State in StopOperation(): " + m_secondaryDispatcher.Thread.GetApartmentState());
                        }
                        else
                        {
                            m_Logger.Trace("Secondry Dispatcher Thread in StopOperation() is Dead");
                        }
                    }
                    catch (Exception ex1)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex1.Message);
                    }
                }

                //Check whether an Invoke is required.
                if (System.Threading.Thread.CurrentThread.ManagedThreadId != m_secondaryDispatcher.Thread.ManagedThreadId)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Invoke Required");
                    }
                    m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadSwitchDelegate(StopOperation));
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Invoke not Required");
                    }

                    if (m_GUIContainer != null)
                    {
                        m_GUIContainer.Close();
                    }
                }
            }
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StopOperation(): " + ex1.Message);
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

        /// <summary>
        /// This returns the tansaction data object.
        /// </summary>
        /// <remarks></remarks>
        protected override CTransactionData GetTransactionData()
        {
            // Returns the same object the caller passed to StartTransaction, so the result fields
            // set by OnSuccessEvent and OnAbortEvent can be read through it.
            return m_objTransactionDataForFPR;
        }

        /// <summary>
        /// Function handles the authentication event after stop operation is called from the EventHandler_Sensor
        /// This method sets up the return object and returns to the caller
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        protected override void OnAuthenticationEvent()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnAuthenticationEvent()");
                }

                // Only a cancelled or successful outcome writes a result; OperationNoMatch or
                // OAE_Event_Other leave the transaction data as it was. Before calling this
                // method, StartOperation turns a non-success into a cancel when the sensor
                // transaction is still running.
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
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnAuthenticationEvent(): " + ex1.Message);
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
        /// Local function runs on the worker thread to update
        /// the GUI based on events from the GUI thread.
        /// </summary>
        /// <param name="intEventCode"></param>
        /// <param name="strData"></param>
        /// <remarks></remarks>
        protected override void EventHandler_GUI(int intEventCode, string strData)
        {
            // Receives button actions from the verify control through GUIUpdate. The
            // typed-password path can finish the login with success and can overwrite the stored
            // password. The restart path re-arms swipes after a sensor-side cancel. The cancel
            // path ends the dialog with an abort result.
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering EventHandler_GUI()");
            }

            CPasswordManager m_objPasswordManager = null;

            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in EventHandler_GUI(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in EventHandler_GUI(): " + Thread.CurrentThread.GetApartmentState());
                }

                //depending on the eventCode perform
                //the appropriate action
                //Following eventcode are defined in the RegisterMessageUC and the 
                //VerifyMessageUC respectively
                //          EventHandler_GUI(1, string pwd)  - Sends back the password
                //                                             that was provided by the user
                //          EventHandler_GUI(0, Nothing)     - Abort event
                //          EventHandler_GUI(2, null)        - Restart the Operation

                switch (intEventCode)
                {
                    //verify identity button was clicked
                    case 1:
                        // The typed text replaces any password already held in the transaction
                        // data and is stored as UTF-16 bytes before it is checked.
                        m_objTransactionDataForFPR.Password = Encoding.Unicode.GetBytes(strData);

                        m_objPasswordManager = new CPasswordManager();

                        int isPasswordCorrect = m_objPasswordManager.IsPasswordCorrect(GetStringSafe(m_objTransactionDataForFPR.UserName),
                            GetStringSafe(m_objTransactionDataForFPR.Password), GetStringSafe(m_objTransactionDataForFPR.Domain));
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("IsPasswordCorrect() return " + isPasswordCorrect);
                        }
                        // Here 1 leads to success and 2 to the account-locked message. Any other
                        // value leads to the empty-password or wrong-password message, depending
                        // on the typed text.
                        if (isPasswordCorrect == 1)
                        {
                            m_eTransactionEvent = eOAEEventType.OAE_Event_AuthenticationSuccessful;
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("m_bIsNeedOverridePWD = " + m_bIsNeedOverridePWD);
                            }
                            // The flag is true only after CheckUserAndUpdatedPassword found that
                            // the password recovered by a swipe no longer works. The correct typed
                            // password is then written back to where that password came from. That
                            // is the sensor for an initialized security sensor or the product-id
                            // case, and the data store otherwise; in the product-id case the
                            // running sensor transaction is aborted first.
                            if (m_bIsNeedOverridePWD)
                            {
                                if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                                {
                                    COAE.GetInstance().UpdatePassword(GetStringSafe(m_objTransactionDataForFPR.UserName), GetStringSafe(m_objTransactionDataForFPR.Domain),
                                                        GetStringSafe(m_objTransactionDataForFPR.Password), m_bIsSensorSecurity);
                                }
                                else if (((COAE.m_SensorProductID == 0x2540) || (COAE.m_SensorProductID == 0x1600)) && (InstallationUtilities.GetCustomID() == 1))
                                {
                                    //If the master password verification is passed, then the password will be overridden,
                                    //and the current authentication process needs to be terminated.
                                    if (m_isensor.IsTransactionInProgress())
                                    {
                                        if (m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                                        {
                                            m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                                        }
                                        m_isensor.AbortTransaction();
                                    }
                                    COAE.GetInstance().UpdatePassword(GetStringSafe(m_objTransactionDataForFPR.UserName), GetStringSafe(m_objTransactionDataForFPR.Domain),
                                                        GetStringSafe(m_objTransactionDataForFPR.Password), m_bIsSensorSecurity);

                                }
                                else
                                {
                                    m_objAuthenticationDataManager.UpdatePasswordInDataStore(GetStringSafe(m_objTransactionDataForFPR.UserName), GetStringSafe(m_objTransactionDataForFPR.Domain), GetStringSafe(m_objTransactionDataForFPR.Password));
                                }
                                // Cleared after writing, so each time the flag is set the stored
                                // password is overwritten only once.
                                m_bIsNeedOverridePWD = false;
                            }
                            // Stop transaction
                            StopTransaction();
                        }
                        else if (isPasswordCorrect == 2)
                        {
                            m_GUIContainer.VerifyUC.ShowMessage(StringId.PasswordDialog_AccountLockedOut);
                        }
                        else
                        {
                            // The message choice looks at strData itself, so an empty entry gets
                            // its own message instead of the wrong-password one.
                            if (strData == "")
                            {
                                //empty password
                                m_GUIContainer.VerifyUC.ShowMessage(StringId.TSVerifyUCDialog_EmptyPassword);
                            }
                            else
                            {
                                m_GUIContainer.VerifyUC.ShowMessage(StringId.PasswordDialog_PwdInCorrect);
                            }
                        }
                        break;

                    //User clicked the restart button
                    //happens when the preview is displayed
                    case 2:
                        // Undoes the sensor-side cancel: it shows the swipe prompt, reattaches the
                        // sensor handler and detaches the window-message handler, so the end
                        // system message cannot restart a second time. It then re-arms the sensor
                        // and clears the cancelled flag.
                        int error1 = StringId.TSVerifyUCDialog_Swipe;

                        // Show swipe over sensor message.
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error1, AuthManager.AuthApp);
                        // Permit new swipes
                        m_isensor.OAEUpdates += EventsHandlerSensor;

                        m_objmessageHandler.WindowMessageRecieved -= new AUTHWindowMessageDelegate(m_messageHandler_WindowMessageRecieved);
                        ReStartOperation();
                        m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled = false;
                        break;

                    //User clicked the cancel button
                    case 0:
                        // The abort outcome is set before stopping, so after ShowDialog returns,
                        // StartOperation reports an abort through OnAbortEvent.
                        m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                        StopTransaction();
                        break;
                }

            }
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in EventHandler_GUI(): " + ex1.Message);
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
        /// Return object setup on success 
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        protected override void OnSuccessEvent()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnSuccessEvent()");
                }

                // m_objAuthEvent is set only by a successful sensor event. When none was stored,
                // as after a login by typed password alone, FingerID keeps its previous value.
                if (m_objAuthEvent != null)
                {
                    m_objTransactionDataForFPR.FingerID = (int)m_objAuthEvent.AuthenticatedUserFinger;
                }

                m_objTransactionDataForFPR.AuthenticationCodes = UserAuthenticationCodes.Success;
                m_objTransactionDataForFPR.Description = "User Verified successfully";
            }
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnSuccessEvent(): " + ex1.Message);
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
        ///  Return object setup on abort
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        protected override void OnAbortEvent()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnAbortEvent()");
                }

                // On abort the password is cleared and FingerID is set to -1. The caller therefore
                // gets no password recovered or typed during the cancelled attempt.
                m_objTransactionDataForFPR.AuthenticationCodes = UserAuthenticationCodes.Abort;
                m_objTransactionDataForFPR.Password = null;
                m_objTransactionDataForFPR.FingerID = -1;
                m_objTransactionDataForFPR.Description = "Operating Aborted";
            }
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnAbortEvent(): " + ex1.Message);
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

        private void CheckUserAndUpdatedPassword(string strUserName, string strDomain, string strPassword)
        {
            // Called after a matching swipe whose recovered password failed the check. It runs
            // IsPasswordCorrect again and treats 1 and 3 as correct. Otherwise, for a user that
            // IsCorrectUserOnWGDomain reports as 1 and that still exists, it shows message 517
            // when the result is 2, or sets the override flag and shows message 530.
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering CheckUpdatedPassword()");
            }

            int error;

            bool bIsDomainUserOnLocalMachine;

            CPasswordManager m_objPasswordManager = new CPasswordManager();

            try
            {
                // Only a result of 1 leads to the dialogs further down. For any other value the
                // default branch just logs and returns.
                if (CPasswordManager.IsCorrectUserOnWGDomain(strUserName, strDomain) == 1)
                {
                    bIsDomainUserOnLocalMachine = false;
                }
                else
                {
                    bIsDomainUserOnLocalMachine = true;
                }

                int checkPasswordResult = m_objPasswordManager.IsPasswordCorrect(strUserName, strPassword, strDomain);
                switch (checkPasswordResult)
                {
                    case 1:
                    case 3:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Password got from Enrolment Datastore is correct");
                        }
                        break;
                    default:
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Password got from Enrolment Datastore is not correct");
                            }

                            if (!bIsDomainUserOnLocalMachine)
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("bIsDomainUserOnLocalMachine == false");
                                }

                                if (!m_objPasswordManager.CheckUserExitence(strUserName, strDomain))
                                {
                                    if (m_Logger != null)
                                    {
                                        m_Logger.Trace("CheckUserExitence == false");
                                    }
                                }
                                else
                                {
                                    if (m_Logger != null)
                                    {
                                        m_Logger.Trace("ShowDialog");
                                    }
                                    if (checkPasswordResult == 2)
                                    {
                                        error = 517;
                                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);
                                    }
                                    else//message will be shown just then when the user exist.
                                    {
                                        // Setting the flag before showing the prompt means the
                                        // next correct password typed in EventHandler_GUI case 1
                                        // replaces the stored one.
                                        m_bIsNeedOverridePWD = true;

                                        error = 530;
                                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);
                                    }
                                }
                            }
                            else
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("bIsDomainUserOnLocalMachine == true");
                                }
                            }
                        }
                        break;
                }

            }
            catch (Exception exception)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in CheckUpdatedPassword(): " + exception.Message);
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

      
        private void SwipeLockOutTimer_Event(object source, ElapsedEventArgs e)
        {
            // Handles each tick of the AutoLock swipe timer, which the NoMatch case starts when
            // the trial limit is reached. Each tick adds one to AutoLock.m_swipeElapsedTime. When
            // it reaches AutoLock.m_settings.LockOut, swipes are accepted again and UnLockApp
            // runs; otherwise LockApp updates the countdown. With LockOut 5, for example, ticks
            // one to four call LockApp and the fifth unlocks.
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in SwipeLockOutTimer_Event(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in SwipeLockOutTimer_Event(): " + Thread.CurrentThread.GetApartmentState());

                    try
                    {
                        if (m_secondaryDispatcher != null)
                        {
                            m_Logger.Trace("Secondry Dispatcher Thread ID in SwipeLockOutTimer_Event(): " + m_secondaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Secondry Dispatcher Thread Aprtment State in SwipeLockOutTimer_Event(): " + m_secondaryDispatcher.Thread.GetApartmentState());

                        }
                        else
                        {
                            m_Logger.Trace("Secondry Dispatcher Thread in SwipeLockOutTimer_Event() is Dead");
                        }

                    }
                    catch (Exception ex1)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex1.Message);
                    }
                }

                AutoLock.m_swipeElapsedTime++;

                //if the time elapsed is greater than or equal to the lockout threshold
                if (AutoLock.m_swipeElapsedTime >= AutoLock.m_settings.LockOut)
                {
                    //stops and disables the swip lock timer since we're at the end now
                    AutoLock.StopSwipTimer();
                    // The sensor handler that was detached when the lock began is reattached
                    // before unlocking. LockApp and UnLockApp both run on the
                    // m_secondaryDispatcher thread, posted there when the tick arrives on another
                    // thread.
                    AutoLock.DisableSwipLock();

                    // Permit new swipes
                    m_isensor.OAEUpdates += EventsHandlerSensor;

                    //now call code to unlock
                    if (Thread.CurrentThread.ManagedThreadId != m_secondaryDispatcher.Thread.ManagedThreadId)
                    {
                        m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new DoLockApp(UnLockApp));
                    }
                    else
                    {
                        UnLockApp();
                    }
                }
                //else (still locked out)
                else
                {
                    if (Thread.CurrentThread.ManagedThreadId != m_secondaryDispatcher.Thread.ManagedThreadId)
                    {
                        m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new DoLockApp(LockApp));
                    }
                    else
                    {
                        LockApp();
                    }
                }
            }
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in SwipeLockOutTimer_Event(): " + ex1.Message);
                }
            }
        }

        /// <summary>
        /// Signature used to post LockApp and UnLockApp to m_secondaryDispatcher with BeginInvoke.
        /// </summary>
        private delegate void DoLockApp();

        /// <summary>
        /// AutoLock.RestartTimer is called on each locked tick. The remaining lock time is shown on
        /// the verify control and then counted down by one for the next tick.
        /// </summary>
        public void LockApp()
        {
            AutoLock.RestartTimer();
            m_GUIContainer.VerifyUC.DisplayMessage(AutoLock.m_swipeRemainTime.ToString(), true);
            AutoLock.m_swipeRemainTime--;
        }

        /// <summary>
        /// Returns the dialog to the swipe prompt. It re-arms the sensor only when no sensor
        /// transaction is running, so unlocking does not start a second one.
        /// </summary>
        public void UnLockApp()
        {
            // Show swipe over sensor message.
            int error = StringId.TSVerifyUCDialog_Swipe;
            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);

            //Restart API's sensor timer.
            if (!m_isensor.IsTransactionInProgress())
            {
                ReStartOperation();
            }
        }

        /// <summary>
        /// Attached only after a sensor-side cancel. The start message is only logged. The end
        /// message restores the swipe prompt, reattaches the sensor handler, re-arms the sensor,
        /// clears the cancelled flag and detaches this handler again, so one end message causes
        /// exactly one restart.
        /// </summary>
        public void m_messageHandler_WindowMessageRecieved(AUTHWindowsMessages msg, IntPtr data)
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering Global AUTH WindowMessageRecieve handler()");
                }

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in Global AUTH WindowMessageRecieve handler(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in Global AUTH WindowMessageRecieve handler(): " + Thread.CurrentThread.GetApartmentState());

                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_Logger.Trace("Primary Dispatcher Thread ID in Global AUTH WindowMessageRecieve handler(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Primary Dispatcher Thread Aprtment State in Global AUTH WindowMessageRecieve handler(): " + m_primaryDispatcher.Thread.GetApartmentState());

                        }
                        else
                        {
                            m_Logger.Trace("Primary Dispatcher Thread in Global AUTH WindowMessageRecieve handler() is Dead");
                        }

                    }
                    catch (Exception ex1)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex1.Message);
                    }

                    try
                    {
                        if (m_secondaryDispatcher != null)
                        {
                            m_Logger.Trace("Secondry Dispatcher Thread ID in Global AUTH WindowMessageRecieve handler(): " + m_secondaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Secondry Dispatcher Thread Aprtment State in Global AUTH WindowMessageRecieve handler(): " + m_secondaryDispatcher.Thread.GetApartmentState());

                        }
                        else
                        {
                            m_Logger.Trace("Secondry Dispatcher Thread in Global AUTH WindowMessageRecieve handler() is Dead");
                        }

                    }
                    catch (Exception ex1)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex1.Message);
                    }
                }

                if (msg == AUTHWindowsMessages.MSG_AUTHSTART_SYSTEM_MESSAGE)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("AUTHWindowsMessages.MSG_AUTHSTART_SYSTEM_MESSAGE");
                    }

                }
                else if (msg == AUTHWindowsMessages.MSG_AUTHEND_SYSTEM_MESSAGE)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("AUTHWindowsMessages.MSG_AUTHEND_SYSTEM_MESSAGE");
                    }
                    //this message only shown to user if they were identifying (swiping print)

                    int error = StringId.TSVerifyUCDialog_Swipe;

                    // Show swipe over sensor message.
                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, error, AuthManager.AuthApp);
                    // Permit new swipes
                    m_isensor.OAEUpdates += EventsHandlerSensor;

                    ReStartOperation();
                    m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled = false;

                    m_objmessageHandler.WindowMessageRecieved -= new AUTHWindowMessageDelegate(m_messageHandler_WindowMessageRecieved);
                }

            }
            catch (Exception ex1)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in Global AUTH WindowMessageRecieve handler(): " + ex1.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting Global AUTH WindowMessageRecieve handler()");
                }
            }

        }
    }
}
