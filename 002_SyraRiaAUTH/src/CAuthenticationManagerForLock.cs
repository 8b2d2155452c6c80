/*
 * Runs a fingerprint check that unlocks a locked session, with typed-password entry as an
 * alternative. StartTransaction checks its input and calls StartOperation, either directly or
 * through StartOperationInBackGround. StartOperation sets up the OAE sensor, subscribes to sensor,
 * GUI and swipe-lockout events, starts an authentication transaction, and then blocks in the modal
 * Container dialog. EventsHandlerSensor and EventHandler_GUI record the outcome in
 * m_eTransactionEvent and call StopTransaction, which closes the dialog on the thread that opened
 * it. After the dialog closes, StartOperation aborts any live sensor transaction, writes the
 * result into the CTransactionDataForLock through OnAuthenticationEvent, notifies the controller,
 * and removes every subscription.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Data;
using System.Timers;
using System.Threading;
using System.Windows;
using System.Windows.Forms;

using SyraRia.OAE;
using SyraRia.OAE.Domain;
using NLog;
using SyraRia.TBAUtilities;
using System.Text.RegularExpressions;

#endregion

namespace SyraRia.AUTH
{
    public class CAuthenticationManagerForLock : CAbstractAuthenticationManager
    {
        #region Private Members

        /// <summary>
        /// Sensor interface taken from COAE.GetInstance in StartOperation. It is null until
        /// StartOperation runs, and ReStartOperation, the event handlers and the lockout timer all
        /// use it without a null check, so they rely on StartOperation having run first.
        /// </summary>
        IOAE m_isensor = null;

        /// <summary>
        /// Read from GetSensorProperty only while a sensor is connected. Together with
        /// m_bIsSecuritySensorInitialized, it decides whether the sensor holds the templates and
        /// password (both true) or whether they come from the authentication data store.
        /// </summary>
        private bool m_bIsSensorSecurity;
        private bool m_bIsSecuritySensorInitialized;

        /// <summary>
        /// Starts true. It is cleared when no sensor is found at start or when a SensorRemoved
        /// event arrives. SensorDetected restores the swipe prompt only when this is false, so
        /// repeated detection events do not redraw the dialog.
        /// </summary>
        private bool m_bIsSensorConnected = true;

        /// <summary>
        /// Set when StartOperation had to abort an enrollment the sensor was running. The
        /// OperationCancelled event caused by that abort is then ignored instead of being treated
        /// as a user cancel. The next OperationStarted event clears the flag.
        /// </summary>
        private bool m_bIsNeedOverrideOAECancelEvent = false;

        /// <summary>
        /// Set by CheckUserAndUpdatedPassword when a fingerprint matched but the stored password no
        /// longer passes the Windows check. The next correct password typed into the dialog (GUI
        /// event 1) is then written back to the sensor or the data store. Each fingerprint success
        /// resets it to false.
        /// </summary>
        private bool m_bIsNeedOverridePWD = false;


        /// <summary>
        /// Modal lock window created anew on every StartOperation. Closing it through StopOperation
        /// is what lets the blocked ShowDialog call return.
        /// </summary>
        private Container m_GUIContainer;

        /// <summary>
        /// Last AuthenticationSuccessful event. It supplies the encrypted credentials and, later,
        /// the finger ID that OnSuccessEvent copies into the result.
        /// </summary>
        private OAEAuthenticationEvent m_objAuthEvent;

        /// <summary>
        /// Template list passed to StartAuthenticationTransaction. It is an empty list when the
        /// sensor matches against its own storage, and is filled from the data store otherwise.
        /// </summary>
        private List<FingerTemplate> m_lstFingerTemplates;

        /// <summary>
        /// Outcome of the current operation. OnAuthenticationEvent acts only on OperationCancelled
        /// and AuthenticationSuccessful, so any other value leaves the transaction data as the
        /// caller supplied it.
        /// </summary>
        private eOAEEventType m_eTransactionEvent;

        // To read the Input Data provided.
        private CTransactionDataForLock m_objTransactionDataForLock;

        // To read information from Database
        private CAuthenticationDataManager m_objAuthenticationDataManager;

        /// <summary>
        /// Source of the AUTH start/end window messages. Its WindowMessageRecieved event is
        /// subscribed only after a sensor cancel, so that an end message can resume fingerprint
        /// checking.
        /// </summary>
        private AUTHWindowsMessageHandler m_objmessageHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// Sets the sensor priority to 50, which every StartAuthenticationTransaction call in this
        /// class passes to the sensor.
        /// </summary>
        public CAuthenticationManagerForLock()
        {
            try
            {
                m_objAuthenticationDataManager = new CAuthenticationDataManager();

                m_ucPriority = 50;
                m_objmessageHandler = new AUTHWindowsMessageHandler();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Accepts only an object whose runtime type is exactly CTransactionDataForLock, and only
        /// while no transaction is in progress. Every exception raised inside, including the ones
        /// thrown here for bad input, is caught by the method's own catch and only logged, so the
        /// caller gets no error back.
        /// </summary>
        public override void StartTransaction(CTransactionData objTransactionData)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering StartTransaction()");
            }

            Type lstrObjType = null;
            Type objType = null;

            try
            {
                if (!InProgress) // only one operation at one time
                {
                    if (objTransactionData != null) // if not send null as the parameter value
                    {
                        lstrObjType = objTransactionData.GetType();

                        // The comparison is on exact type identity, so a subclass of
                        // CTransactionDataForLock is rejected as well. Type.GetType with a name
                        // that is not assembly-qualified searches only the calling assembly and
                        // mscorlib.
                        objType = Type.GetType("SyraRia.AUTH.CTransactionDataForLock");

                        if (lstrObjType == objType)
                        {
                            m_objTransactionDataForLock = (CTransactionDataForLock)objTransactionData;

                            // Remembers the dispatcher of the caller's thread. In this class it is
                            // used only for trace logging.
                            m_primaryDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

                            if(m_Logger != null)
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

                            // A blocking call runs the whole dialog on the caller's thread and
                            // returns only after the result is filled in. Otherwise the base
                            // class's StartOperationInBackGround takes over.
                            if (m_objTransactionDataForLock.IsBlocking)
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
                                m_Logger.Error("Cannot Convert CTransactionData into CTransactionDataForLock");
                            }

                            throw new InvalidCastException("Cannot Convert CTransactionData into CTransactionDataForLock");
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
                        m_Logger.Error("A Transaction is already in progress");
                    }

                    throw new InvalidOperationException("A Transaction is already in progress");
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StartTransaction(): " + ex.Message.ToString());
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

        #region Private Methods

        /// <summary>
        /// Full life of one lock check: initialise the sensor, subscribe handlers, start matching,
        /// block in the dialog, then report. The finally block undoes every subscription made here,
        /// whichever way the method exits.
        /// </summary>
        protected override void StartOperation()
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering StartOperation()");
            }

            int lintMessageID = 0;
            bool bNotified = false;

            try
            {
                // Marks the operation as running until the finally block clears it.
                m_bTransactionInProgress = true;
                // Resets the outcome so a result from an earlier run cannot carry over. If nothing
                // changes it, the notification sends no success or abort data.
                m_eTransactionEvent = eOAEEventType.OAE_Event_Other;

                // Dispatcher of the thread that will own the dialog. StopOperation and the lockout
                // timer marshal their GUI work back to this thread.
                m_secondaryDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in StartOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in StartOperation(): " + Thread.CurrentThread.GetApartmentState());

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
                    catch (Exception ex)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message.ToString());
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

                m_isensor = COAE.GetInstance();
                m_isensor.Initialize();

                m_GUIContainer = new Container();

                // An enrollment that is still running would compete with verification, so it is
                // aborted. The flag set next makes the resulting cancel event harmless.
                if (m_isensor.IsTransactionInProgress() && m_isensor.IsEnrollmentInProgress())
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Abort enrollment when application is locked");
                    }

                    m_isensor.AbortEnrollmentTransaction();
                    m_bIsNeedOverrideOAECancelEvent = true;
                }

                // All three subscriptions are removed in the finally block. Removing with a new
                // delegate instance works because delegates that share the same target and method
                // compare equal.
                m_isensor.OAEUpdates += new OAEEventHandler(EventsHandlerSensor);
                m_GUIContainer.VerifyLockUC.GUIUpdate += new GUIEventsDelegate(EventHandler_GUI);

                AutoLock.SwipLockUpdates += new AutoLock.LockEventHandler(SwipeLockOutTimer_Event);

                if (m_isensor.IsSensorConnected())
                {
                    m_isensor.GetSensorProperty(out m_bIsSensorSecurity, out m_bIsSecuritySensorInitialized);

                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.GetSensorProperty() SensorSecurity: " + m_bIsSensorSecurity.ToString());
                        m_Logger.Trace("m_isensor.GetSensorProperty() SecuritySensorInitialized: " + m_bIsSecuritySensorInitialized.ToString());
                    }

                    // The PAMSDK SDK, or a secure sensor that has been initialised, matches
                    // against its own templates, so an empty list is sent. In every other case the
                    // user's templates are loaded from the data store for the locked user name and
                    // domain.
                    if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType())
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                        {
                            m_lstFingerTemplates = new List<FingerTemplate>();
                        }
                        else
                        {
                            if (((COAE.m_SensorProductID == 0x2590) || (COAE.m_SensorProductID == 0x1600)) && InstallationUtilities.GetCustomID() == 1)
                            {
                                m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForLock.UserName), GetStringSafe(m_objTransactionDataForLock.Domain), out m_lstFingerTemplates);
                            }
                            else
                            {
                                m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForLock.UserName), GetStringSafe(m_objTransactionDataForLock.Domain), out m_lstFingerTemplates);
                            }
                        }
                    }

                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    }

                    // A fresh 16-character key and 8-character IV are made for each transaction.
                    // EventsHandlerSensor decrypts the user, domain and password of the success
                    // event with this same pair, so regenerating it (as ReStartOperation does)
                    // must happen before the sensor's next success event.
                    RandomStr randomStr = new RandomStr();
                    m_strKey = randomStr.GetRndStrOnlyFor(16,true,true);
                    m_strIV = randomStr.GetRndStrOnlyFor(8, true, true);

                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority,true, m_strKey,m_strIV);
                    // ShowDialog blocks this thread until StopOperation closes the container.
                    // Everything after it runs only once the lock screen has gone.
                    m_GUIContainer.ShowAuthenticationDialogs((int)AuthDialogs.VerifyLockDialog);

                    m_GUIContainer.ShowDialog();
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.IsSensorConnected() return false");
                    }

                    // With no sensor, a null transaction is started and the dialog still opens
                    // with a "sensor not found" message. Unlocking is then possible only through
                    // the typed-password path in EventHandler_GUI.
                    m_bIsSensorConnected = false;

                    m_isensor.StartNullTransaction();

                    lintMessageID = (int)StringId.IDS_GINA_SNESOR_NOT_FOUND;

                    // The first call opens the verify-lock dialog and the second puts the
                    // not-found message on it.
                    m_GUIContainer.ShowAuthenticationDialogs((int)AuthDialogs.VerifyLockDialog);
                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock, true);

                    m_GUIContainer.ShowDialog();
                }

                // Runs after the dialog closes. If the sensor is still matching and no success was
                // recorded, the run counts as cancelled. For example, a close through GUI event 0
                // gives OperationCancelled, while a close after a typed-password success keeps
                // AuthenticationSuccessful and only aborts the sensor.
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

                // bNotified is set before NotifyUpdateToController, so if that call throws, the
                // catch does not send a second notification. A failure earlier in the method makes
                // the catch report a cancel instead.
                OnAuthenticationEvent();
                bNotified = true;
                NotifyUpdateToController();
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StartOperation(): " + ex.Message.ToString());
                }
                if (!bNotified)
                {
                    m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    OnAuthenticationEvent();
                    NotifyUpdateToController();
                }
            }
            finally
            {
                // Cleanup that runs on every exit: it ends the swipe lockout and detaches the GUI,
                // sensor and window-message handlers, so none of them fire into a finished
                // operation.
                m_bTransactionInProgress = false;

                AutoLock.StopSwipTimer();
                AutoLock.DisableSwipLock();
                AutoLock.SwipLockUpdates -= new AutoLock.LockEventHandler(SwipeLockOutTimer_Event);

                if (m_GUIContainer != null)
                {
                    m_GUIContainer.VerifyLockUC.GUIUpdate -= new GUIEventsDelegate(EventHandler_GUI);
                }

                if (m_isensor != null)
                {
                    m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);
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
        /// Re-arms the sensor for another attempt without opening a new dialog. It reloads
        /// templates, generates a new key and IV, restarts authentication and hides the progress
        /// circle. If the sensor is disconnected it does nothing.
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
                    m_Logger.Trace("Current Thread Aprtment State in ReStartOperation(): " + Thread.CurrentThread.GetApartmentState());
                }

                // Uses the same template-source rules as StartOperation, relying on the security
                // flags that StartOperation read.
                if (m_isensor.IsSensorConnected())
                {
                    if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType())
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                        {
                            m_lstFingerTemplates = new List<FingerTemplate>();
                        }
                        else
                        {
                            if (((COAE.m_SensorProductID == 0x2590) || (COAE.m_SensorProductID == 0x1600)) && InstallationUtilities.GetCustomID() == 1)
                            {
                                m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForLock.UserName), GetStringSafe(m_objTransactionDataForLock.Domain), out m_lstFingerTemplates);
                            }
                            else
                            {
                                m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForLock.UserName), GetStringSafe(m_objTransactionDataForLock.Domain), out m_lstFingerTemplates);
                            }
                        }
                    }

                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    }

                    RandomStr randomStr = new RandomStr();
                    m_strKey = randomStr.GetRndStrOnlyFor(16, true, true);
                    m_strIV = randomStr.GetRndStrOnlyFor(8, true, true);

                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority,true, m_strKey,m_strIV);

                    m_GUIContainer.HideVerifyLockCircle();
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in ReStartOperation(): " + ex.Message.ToString());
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
        /// Handles each event from the sensor by updating the dialog and, for a match, cancel or
        /// no-match, the shared outcome and lockout state. Exceptions are logged, and the event is
        /// otherwise dropped.
        /// </summary>
        protected override void EventsHandlerSensor(OAEEvent objSensorEvent)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering EventsHandlerSensor()");
            }

            int lintMessageID = 0;

            byte[] lbytUserName = null;
            byte[] lbytDomainName = null;
            byte[] lbytPassword = null;

            // A new password checker is made per event. It is used only by the
            // AuthenticationSuccessful branch.
            CPasswordManager objPasswordManager = new CPasswordManager();

            try
            {
                #region Log

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in EventsHandlerSensor(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in EventsHandlerSensor(): " + Thread.CurrentThread.GetApartmentState());
                }

                if (m_Logger != null)
                {
                    m_Logger.Trace("Sensor Message: " + objSensorEvent.EventType.ToString());
                }

                #endregion
                switch (objSensorEvent.EventType)
                {
                    #region Sensor NOT Connected

                    // Records the disconnect so that the next SensorDetected restores the swipe
                    // prompt.
                    case eOAEEventType.OAE_Event_SensorRemoved:

                        m_bIsSensorConnected = false;

                        lintMessageID = (int)StringId.m_TSAUTH_OAEUpdate_SUP; //Unable to verify: No sensor connected

                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock, true);

                        break;

                    #endregion

                    #region Sensor Connected

                    // Only a reconnect after a recorded disconnect changes the message. It does
                    // not restart authentication by itself.
                    case eOAEEventType.OAE_Event_SensorDetected:

                        if (!m_bIsSensorConnected)
                        {
                            lintMessageID = (int)StringId.TSVerifyUCDialog_Swipe;

                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock);

                            m_bIsSensorConnected = true;
                        }

                        break;

                    #endregion


                    #region Finger Lifted

                    // A new sample shows the progress circle, which ReStartOperation hides again.
                    case eOAEEventType.OAE_Event_BeginSample:

                        m_GUIContainer.ShowVerifyLockCircle();

                        break;

                    #endregion
                    #region Duplicate Swipe

                    case eOAEEventType.OAE_Event_Duplicate_Enrollment:

                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Duplicate Swipe");
                        }

                        lintMessageID = (int)StringId.EnrlPanel_swipeDuplicate;

                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock);

                        break;

                    #endregion

                    #region Bad Swipe

                    // Feedback other than too fast or too short leaves lintMessageID at 0, and
                    // that value is passed to the dialog as it is.
                    case eOAEEventType.OAE_Event_BadSwipe:

                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : BadSwipe");
                        }

                        switch (objSensorEvent.UsageFeedback)
                        {
                            case eUsageFeedback.UsageFeedback_SwipeTooFast:
                                lintMessageID = (int)StringId.EnrlPanel_swipeTooFast;
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooShort:
                                lintMessageID = (int)StringId.EnrlPanel_swipeTooShort;
                                break;
                        }

                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock);

                        break;

                    #endregion

                    #region OAE Messages

                    // The queue, delay and preemption events below are only logged and do not
                    // change the outcome or the dialog.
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

                    #endregion

                    #region WBF Message ID

                    case eOAEEventType.OAE_Event_WBFEvent_InvalidBioUnitID:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("WBF Event : Invalid BioUnitID");
                        }
                        break;

                    #endregion 

                    #region Authentication Successful (Match Found)

                    // A template matched. What follows decides whether the match belongs to the
                    // locked user and whether its password still works before the lock is
                    // released.
                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:

                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Event : Authentication Successful");
                        }

                        m_eTransactionEvent = objSensorEvent.EventType;

                        // The cast relies on the sensor sending an OAEAuthenticationEvent for this
                        // event type. If it does not, the outer catch logs the failure and the
                        // event is dropped.
                        m_objAuthEvent = (OAEAuthenticationEvent)objSensorEvent;

                        m_bIsNeedOverridePWD = false;

                        try
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Decrypt Transactions Data Start-->");
                            }

                            // A decryption failure is only logged. The byte arrays it failed to
                            // fill stay null, and the user check below still runs on them.
                            CAesEncrypt cAesDecrypt = new CAesEncrypt();
                            cAesDecrypt.DecryptByteFromByte(m_objAuthEvent.UserName, m_strKey,m_strIV, out lbytUserName);
                            cAesDecrypt.DecryptByteFromByte(m_objAuthEvent.DomainName, m_strKey,m_strIV, out lbytDomainName);
                            cAesDecrypt.DecryptByteFromByte(m_objAuthEvent.Password, m_strKey,m_strIV, out lbytPassword);
                        }
                        catch (Exception ex)
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Error("Exception Occured in Decrypt Transactions Data: " + ex.Message.ToString());
                            }
                        }
                        finally
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Decrypt Transactions Data Over<--");
                            }
                        }

                        // The comparison ignores case, so "Alice" on "CORP" matches "alice" on
                        // "corp". A finger enrolled by any other account is reported as no match
                        // and the sensor is re-armed. This path does not go through the
                        // OperationNoMatch case, so it does not count toward swipe lockout.
                        if (GetStringSafe(m_objTransactionDataForLock.UserName).ToLower() != GetStringSafe(lbytUserName).ToLower() ||
                            GetStringSafe(m_objTransactionDataForLock.Domain).ToLower() != GetStringSafe(lbytDomainName).ToLower())
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Not Current User");
                            }

                            lintMessageID = (int)StringId.m_TSAUTH_OAEUpdate_NOMATCH;

                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock);

                            m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;

                            ReStartOperation();

                            break;
                        }

                        // Where the password comes from: the decrypted event password is used for
                        // PAMSDK, for an initialised secure sensor, or when the product-ID and
                        // custom-ID condition holds. Otherwise it is read from the data store and
                        // stored as UTF-16 bytes.
                        if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType())
                        {
                            m_objTransactionDataForLock.Password = lbytPassword;
                        }
                        else
                        {
                            if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                            {
                                m_objTransactionDataForLock.Password = lbytPassword;
                            }
                            else
                            {
                                if (((COAE.m_SensorProductID == 0x2590) || (COAE.m_SensorProductID == 0x1600)) && InstallationUtilities.GetCustomID() == 1)
                                {
                                    m_objTransactionDataForLock.Password = lbytPassword;
                                }
                                else
                                {
                                    string lstrPassword = "";
                                    m_objAuthenticationDataManager.GetUserPassword(GetStringSafe(m_objTransactionDataForLock.UserName)
                                        , GetStringSafe(m_objTransactionDataForLock.Domain), out lstrPassword);

                                    m_objTransactionDataForLock.Password = Encoding.Unicode.GetBytes(lstrPassword);
                                }
                            }
                        }

                        // The sensor reported an updated template (index other than -1). It is
                        // saved only for a sensor without security, only when the product-ID and
                        // custom-ID condition used above does not hold, and only when the
                        // update-template setting equals 1. A save failure is logged and does not
                        // affect the unlock.
                        if (!m_bIsSensorSecurity && m_objAuthEvent.UpdatedTemplateIndex != -1)
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Error("Identify updated template, we need save the updated template (index)to HDD: " + m_objAuthEvent.UpdatedTemplateIndex.ToString());
                            }
                        
                            if (((COAE.m_SensorProductID != 0x2590) && (COAE.m_SensorProductID != 0x1600)) || (InstallationUtilities.GetCustomID() != 1))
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
                                    else if (m_Logger != null)
                                    {
                                        m_Logger.Trace("UpdateTemplate disabled");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (m_Logger != null)
                                    {
                                        m_Logger.Error("Exception Occured in UpdateTemplate: " + ex.Message.ToString());
                                    }
                                }
                            }

                        }
                        // A real match clears the count of failed swipes toward the lockout.
                        if (AutoLock.m_settings.IsSwipLockStatus)
                        {
                            m_intMaxTrials = 0;
                        }

                        // For PAMSDK the lock is released without a Windows password check. The
                        // sensor handler is detached first so that no later sensor event reaches
                        // this class while the dialog closes.
                        if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType())
                        {
                            m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);
                            StopTransaction();

                            break;
                        }

                        // In normal mode the password is checked against Windows, and only a
                        // result of 1 closes the dialog. Any other result marks no match, lets
                        // CheckUserAndUpdatedPassword find out why and possibly prompt for a new
                        // password, and re-arms the sensor.
                        if (!m_GUIContainer.VerifyLockUC.bRevealPWDStatus)
                        {
                            //If verification is success, will compare the pwd we got from the HDD and the windows pwd.
                            int intPresult = objPasswordManager.IsPasswordCorrect(
                                GetStringSafe(m_objTransactionDataForLock.UserName)
                                , GetStringSafe(m_objTransactionDataForLock.Password)
                                , GetStringSafe(m_objTransactionDataForLock.Domain));

                            if (intPresult == 1)
                            {
                                //means successful, we need send the result back to Callback for locking or unlocking.
                                m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);
                                StopTransaction();
                            }
                            else
                            {                               
                                //means get the match but pwd is incorrect. So windows pwd may has been changed.
                                m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;

                                CheckUserAndUpdatedPassword(GetStringSafe(m_objTransactionDataForLock.UserName),
                                    GetStringSafe(m_objTransactionDataForLock.Domain),
                                    GetStringSafe(m_objTransactionDataForLock.Password));

                                //start operation again
                                ReStartOperation();
                            }
                        }
                        else
                        {
                            // In reveal mode a match never unlocks. It only shows the stored
                            // password when Windows accepts it, or a hint when it does not. The
                            // outcome is set to no match and the sensor is re-armed in both cases.
                            int intPresult = objPasswordManager.IsPasswordCorrect(
                                GetStringSafe(m_objTransactionDataForLock.UserName)
                                , GetStringSafe(m_objTransactionDataForLock.Password)
                                , GetStringSafe(m_objTransactionDataForLock.Domain));

                            if (intPresult == 1)
                            {
                                lintMessageID = (int)StringId.m_TSAUTH_OAEUpdate_REVEALPWDSUCCESS;

                                m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock);

                                // The password text is put into the control and its reveal button
                                // is switched to the "hide password" label.
                                m_GUIContainer.VerifyLockUC.DisplayRevealPWDMessage(GetStringSafe(m_objTransactionDataForLock.Password), true);
                                m_GUIContainer.VerifyLockUC.bRevealPWDSuccessStatus = true;

                                Mui.SetString(m_GUIContainer.VerifyLockUC.btnRevealPWD, (int)StringId.WebSiteLogonPanelHidePassword);
                                m_GUIContainer.VerifyLockUC.strPassword = GetStringSafe(m_objTransactionDataForLock.Password);
                            }
                            else
                            {
                                lintMessageID = (int)StringId.m_TSAUTH_OAEUpdate_REVEALPWD_Hint3;

                                m_GUIContainer.VerifyLockUC.DisplayRevealPWDMessage(lintMessageID);
                            }

                            m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;
                            ReStartOperation();
                        }

                        break;

                    #endregion

                    #region Scan Cancelled

                    // Treated as a cancel from outside, such as preemption, unless it is the
                    // expected echo of the enrollment abort. The sensor handler is detached and
                    // the dialog waits for either the AUTH end window message or GUI event 2 to
                    // resume.
                    case eOAEEventType.OAE_Event_OperationCancelled:

                        if (!m_bIsNeedOverrideOAECancelEvent)
                        {
                            m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);

                            m_eTransactionEvent = objSensorEvent.EventType;

                            m_GUIContainer.VerifyLockUC.bTransactionDForLockCancelled = true;

                            if (m_Logger != null)
                            {
                                m_Logger.Trace("bTransactionDForLockCancelled:" + m_GUIContainer.VerifyLockUC.bTransactionDForLockCancelled.ToString());
                            }

                            lintMessageID = (int)StringId.m_TSAUTH_OAEUpdate_PREEMPTION;
                            
                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock);               

                            // Subscribed here and removed again by whichever resume path runs, so
                            // each cancel produces at most one resume from the window message.
                            m_objmessageHandler.WindowMessageRecieved += new AUTHWindowMessageDelegate(m_messageHandler_WindowMessageRecieved);
                        }

                        break;

                    #endregion

                    #region Transaction Started

                    // The first start after the enrollment abort ends the period in which a cancel
                    // is ignored.
                    case eOAEEventType.OAE_Event_OperationStarted:
                        if (m_bIsNeedOverrideOAECancelEvent)
                        {
                            m_bIsNeedOverrideOAECancelEvent = false;
                        }

                        break;

                    #endregion

                    #region if verification failed then count will get increased

                    // Each sensor no-match shows the no-match message. When swipe lockout is on,
                    // the failed swipe is also counted.
                    case eOAEEventType.OAE_Event_OperationNoMatch:

                        lintMessageID = (int)StringId.m_TSAUTH_OAEUpdate_NOMATCH;

                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock);

                        // SwipeLockOut setting
                        if (AutoLock.m_settings.IsSwipLockStatus)
                        {
                            m_intMaxTrials++;

                            // if max attempts has exceeded, disable the lockapp and start locking the app
                            if (m_intMaxTrials >= AutoLock.m_settings.Number)
                            {
                                m_intMaxTrials = 0;

                                m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);

                                AutoLock.EnableSwipLock();
                                AutoLock.RestartSwipTimer();

                                lintMessageID = (int)StringId.m_TSAUTH_OAEUpdate_LOCK;
                                m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock);
                            }
                        }

                        break;

                    #endregion
                 }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in EventsHandlerSensor(): " + ex.Message.ToString());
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
        /// Entry point the handlers use to finish. It does anything only while InProgress is true,
        /// and otherwise just logs.
        /// </summary>
        public override void StopTransaction()
        {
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
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StopTransaction(): " + ex.Message.ToString());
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

        #endregion

        #region Private Methods

        /// <summary>
        /// Closes the dialog on the thread that opened it. When called from any other thread it
        /// queues itself onto m_secondaryDispatcher and returns at once, so the dialog closes
        /// asynchronously.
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
                    catch (Exception ex)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message.ToString());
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
                    catch (Exception ex)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message.ToString());
                    }
                }

                // Dispatcher-owned objects must be used on their owner thread, so the thread IDs
                // are compared here rather than the container being closed from the sensor or
                // timer thread.
                if (Thread.CurrentThread.ManagedThreadId != m_secondaryDispatcher.Thread.ManagedThreadId)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Invoke Required");
                    }

                    m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadSwitchDelegate(this.StopOperation));
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Invoke not Required");
                    }

                    if (m_GUIContainer != null)
                    {
                        // Closing the container ends ShowDialog in StartOperation, which then
                        // reports the result.
                        m_GUIContainer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StopOperation(): " + ex.Message.ToString());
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

        protected override CTransactionData GetTransactionData()
        {
            // Returns the same object the caller passed in, which also carries the results written
            // by OnSuccessEvent and OnAbortEvent.
            return m_objTransactionDataForLock;
        }

        /// <summary>
        /// Turns the recorded outcome into result data: cancelled becomes abort data and successful
        /// becomes success data. Any other outcome writes nothing.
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
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnAuthenticationEvent(): " + ex.Message.ToString());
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
        /// Handles events from the lock dialog. Code 1 carries a typed password in strData, code 2
        /// resumes fingerprint checking after a cancel, and code 0 cancels. Other codes are
        /// ignored.
        /// </summary>
        protected override void EventHandler_GUI(int intEventCode, string strData)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering EventHandler_GUI()");
            }

            CPasswordManager objCPasswordManager = null;

            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in EventHandler_GUI(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in EventHandler_GUI(): " + Thread.CurrentThread.GetApartmentState());
                }

                if (intEventCode == 1) //unlock application when entering enterpriseuser
                {
                    // The typed password, stored as UTF-16 bytes, replaces any password taken from
                    // the fingerprint match, and it is what gets checked and reported.
                    m_objTransactionDataForLock.Password = Encoding.Unicode.GetBytes(strData);

                    objCPasswordManager = new CPasswordManager();

                    int intPresult = objCPasswordManager.IsPasswordCorrect(
                        GetStringSafe(m_objTransactionDataForLock.UserName)
                        , GetStringSafe(m_objTransactionDataForLock.Password)
                        , GetStringSafe(m_objTransactionDataForLock.Domain));

                    // A result of 1 unlocks and 2 shows the locked-out message. Any other result
                    // leaves the dialog open with either an empty-password message or a no-match
                    // message.
                    if (intPresult == 1)
                    {
                        m_eTransactionEvent = eOAEEventType.OAE_Event_AuthenticationSuccessful;

                        //if m_bIsNeedOverridePWD is true, will override the pwd we have got from the GUI.
                        if (m_bIsNeedOverridePWD)
                        {
                            if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                            {
                                COAE.GetInstance().UpdatePassword(GetStringSafe(m_objTransactionDataForLock.UserName),
                                GetStringSafe(m_objTransactionDataForLock.Domain),
                                GetStringSafe(m_objTransactionDataForLock.Password), m_bIsSensorSecurity);
                            }
                            else
                            {
                                if (((COAE.m_SensorProductID == 0x2590) || (COAE.m_SensorProductID == 0x1600)) && InstallationUtilities.GetCustomID() == 1)
                                {
                                    if (m_isensor.IsTransactionInProgress())
                                    {
                                        if (m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                                        {
                                            m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                                        }

                                        m_isensor.AbortTransaction();
                                    }

                                    COAE.GetInstance().UpdatePassword(GetStringSafe(m_objTransactionDataForLock.UserName),
                                    GetStringSafe(m_objTransactionDataForLock.Domain),
                                    GetStringSafe(m_objTransactionDataForLock.Password), m_bIsSensorSecurity);

                                }
                                else
                                {
                                    m_objAuthenticationDataManager.UpdatePasswordInDataStore(GetStringSafe(m_objTransactionDataForLock.UserName)
                                    , GetStringSafe(m_objTransactionDataForLock.Domain), GetStringSafe(m_objTransactionDataForLock.Password));
                                }
                            }

                            m_bIsNeedOverridePWD = false;
                        }

                        // The outcome is already AuthenticationSuccessful, so closing the dialog
                        // leads to OnSuccessEvent.
                        StopTransaction();
                    }
                    else if (intPresult == 2)
                    {
                        m_GUIContainer.VerifyLockUC.ShowMessage((int)StringId.PasswordDialog_AccountLockedOut);
                    }
                    else
                    {
                        if (strData == "")
                        {
                            m_GUIContainer.VerifyLockUC.ShowMessage((int)StringId.TSVerifyUCDialog_EmptyPassword);
                        }
                        else
                        {
                            m_GUIContainer.VerifyLockUC.ShowMessage((int)StringId.m_TSAUTH_OAEUpdate_NOMATCH);
                        }
                    }
                }
                else if (intEventCode == 2)
                {
                    int lintMessageID = (int)StringId.TSVerifyUCDialog_Swipe;

                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog,
                        lintMessageID, AuthManager.AuthLock);

                    m_isensor.OAEUpdates += new OAEEventHandler(EventsHandlerSensor);

                    m_objmessageHandler.WindowMessageRecieved -= new AUTHWindowMessageDelegate(m_messageHandler_WindowMessageRecieved);

                    ReStartOperation();

                    m_GUIContainer.VerifyLockUC.bTransactionDForLockCancelled = false;
                }
                else if (intEventCode == 0)
                {
                    // Cancel from the dialog. With this outcome the caller receives abort data.
                    m_eTransactionEvent = SyraRia.OAE.Domain.eOAEEventType.OAE_Event_OperationCancelled;
                    StopTransaction();
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in EventHandler_GUI(): " + ex.Message.ToString());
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
        /// Fills success data. The finger ID is copied only when a fingerprint match was recorded;
        /// a typed-password success leaves FingerID as it was.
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
                    m_objTransactionDataForLock.FingerID = (int)m_objAuthEvent.AuthenticatedUserFinger;
                }

                m_objTransactionDataForLock.AuthenticationCodes = UserAuthenticationCodes.Success;
                m_objTransactionDataForLock.Description = "User Verified successfully";

            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnSuccessEvent(): " + ex.Message.ToString());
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
        /// Fills abort data: the password bytes are cleared and FingerID is set to -1 so no
        /// credentials are returned.
        /// </summary>
        protected override void OnAbortEvent()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnAbortEvent()");
                }

                m_objTransactionDataForLock.AuthenticationCodes = UserAuthenticationCodes.Abort;
                m_objTransactionDataForLock.Password = null;
                m_objTransactionDataForLock.FingerID = -1;
                m_objTransactionDataForLock.Description = "Operating Aborted";

            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnAbortEvent(): " + ex.Message.ToString());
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
        /// Parameterless delegate used to queue LockApp or UnLockApp onto the dialog's dispatcher.
        /// </summary>
        private delegate void DoLockApp();

        /// <summary>
        /// by checking the updated password and current user with windows user
        /// after verification failed, we want to know the real cause, so we need check the user and the passwrord on the windows.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="strPassword"></param>
        private void CheckUserAndUpdatedPassword(string strUserName, string strDomain, string strPassword)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering CheckUpdatedPassword()");
            }

            int iResult = 0;
            // True when IsCorrectUserOnWGDomain returns anything other than 1. In that case a
            // failed password only leads to a log entry and no prompt.
            bool bIsDomainUserOnLocalMachine = false;

            CPasswordManager objPasswordManager = new CPasswordManager();

            try
            {
                if (CPasswordManager.IsCorrectUserOnWGDomain(strUserName, strDomain) == 1)
                {
                    bIsDomainUserOnLocalMachine = false;
                }
                else
                {
                    bIsDomainUserOnLocalMachine = true;
                }

                // Results 1 and 3 both mean the stored password is accepted, and nothing more
                // happens. Any other result is handled as a wrong or unusable password.
                iResult = objPasswordManager.IsPasswordCorrect(strUserName, strPassword, strDomain);
                switch (iResult)
                {
                    case 1:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Password got from Enrolment Datastore is correct");
                        }
                        break;
                    case 3:
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("Password got from Enrolment Datastore is correct");
                        }
                        break;
                    default:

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

                            // The user is prompted only if the account still exists. A result of 2
                            // shows the locked-out message. Any other failure sets the override
                            // flag and asks for the changed password, which GUI event 1 then
                            // writes back.
                            if (objPasswordManager.CheckUserExitence(strUserName, strDomain))
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("ShowDialog");
                                }

                                if (iResult == 2)
                                {
                                    int lintMessageID = (int)StringId.PasswordDialog_AccountLockedOut;
                                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock);
                                }
                                else
                                {
                                    m_bIsNeedOverridePWD = true;

                                    int lintMessageID = (int)StringId.m_TSAUTH_OAEUpdate_CHANGEPWD;
                                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog, lintMessageID, AuthManager.AuthLock);
                                }
                            }
                            else
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("CheckUserExitence == false");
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

                        break;
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in CheckUpdatedPassword(): " + ex.Message.ToString());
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
        /// Runs on each tick of the swipe lockout timer. For example, with LockOut at 30, ticks 1
        /// to 29 show the countdown through LockApp, and the 30th stops the lockout and unlocks
        /// through UnLockApp.
        /// </summary>
        private void SwipeLockOutTimer_Event(object source, ElapsedEventArgs e)
        {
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
                    catch (Exception ex)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message.ToString());
                    }
                }
                 
                // m_swipeElapsedTime counts ticks and is shared through AutoLock. It is compared
                // with the LockOut setting on every tick.
                AutoLock.m_swipeElapsedTime = AutoLock.m_swipeElapsedTime + 1;

                if (AutoLock.m_swipeElapsedTime >= AutoLock.m_settings.LockOut)
                {
                    AutoLock.StopSwipTimer();
                    AutoLock.DisableSwipLock();

                    // The sensor handler was detached when lockout began, so it must be
                    // re-attached before swipes can be handled again.
                    m_isensor.OAEUpdates += new OAEEventHandler(EventsHandlerSensor);

                    // The tick may arrive on a thread other than the dialog's, so the GUI work is
                    // queued onto m_secondaryDispatcher when the thread IDs differ.
                    if (Thread.CurrentThread.ManagedThreadId != m_secondaryDispatcher.Thread.ManagedThreadId)
                    {
                        m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new DoLockApp(UnLockApp));
                    }
                    else
                    {
                        UnLockApp();
                    }

                }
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
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in SwipeLockOutTimer_Event(): " + ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Restarts the AutoLock timer and shows the remaining time before decrementing it. For
        /// example, a remaining time of 10 is displayed as "10" and stored as 9.
        /// </summary>
        public void LockApp()
        {
            AutoLock.RestartTimer();

            m_GUIContainer.VerifyLockUC.DisplayMessage(AutoLock.m_swipeRemainTime.ToString(), true);
            AutoLock.m_swipeRemainTime = AutoLock.m_swipeRemainTime - 1;
        }

        /// <summary>
        /// Puts the swipe prompt back. It re-arms the sensor only if no transaction is running, so
        /// that a second authentication transaction is not started.
        /// </summary>
        public void UnLockApp()
        {
            int lintMessageID = (int)StringId.TSVerifyUCDialog_Swipe;

            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog,
                    lintMessageID, AuthManager.AuthLock);

            if (!m_isensor.IsTransactionInProgress())
            {
                ReStartOperation();
            }
        }

        /// <summary>
        /// Waits for the AUTH end window message after a sensor cancel. The start message is only
        /// logged, while the end message resumes fingerprint checking in the same way as GUI event
        /// 2.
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
                    m_Logger.Trace("Current Thread ID in Entering Global AUTH WindowMessageRecieve handler(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in Entering Global AUTH WindowMessageRecieve handler(): " + Thread.CurrentThread.GetApartmentState());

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
                    catch (Exception ex)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message.ToString());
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
                    catch (Exception ex)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message.ToString());
                    }
                }

                if (msg == AUTHWindowsMessages.MSG_AUTHSTART_SYSTEM_MESSAGE)
                {
                    m_Logger.Trace("AUTHWindowsMessages.MSG_AUTHSTART_SYSTEM_MESSAGE");
                }
                else if (msg == AUTHWindowsMessages.MSG_AUTHEND_SYSTEM_MESSAGE)
                {
                    m_Logger.Trace("AUTHWindowsMessages.MSG_AUTHEND_SYSTEM_MESSAGE");

                    int lintMessageID = (int)StringId.TSVerifyUCDialog_Swipe;

                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyLockDialog,
                        lintMessageID, AuthManager.AuthLock);

                    m_isensor.OAEUpdates += new OAEEventHandler(EventsHandlerSensor);

                    ReStartOperation();

                    m_GUIContainer.VerifyLockUC.bTransactionDForLockCancelled = false;
                    
                    // Unsubscribed right after resuming, so a later end message does not re-arm
                    // the sensor again until the next cancel subscribes it.
                    m_objmessageHandler.WindowMessageRecieved -= new AUTHWindowMessageDelegate(m_messageHandler_WindowMessageRecieved);
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in Global AUTH WindowMessageRecieve handler(): " + ex.Message.ToString());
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

        #endregion
    }
}
