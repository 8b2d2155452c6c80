/*
 * Runs one fingerprint-or-password verification of a given Windows user for web logon and reports
 * the outcome through the transaction data object. StartTransaction checks the request and then
 * runs StartOperation, either directly or through the base class's background path. StartOperation
 * opens the sensor session, starts an encrypted sensor transaction and waits on the verify dialog.
 * While the dialog is open, EventsHandlerSensor and EventHandler_GUI react to swipes and typed
 * passwords: they restart the sensor transaction after a mismatch and call StopTransaction once
 * the user is verified or cancels. When the dialog closes, StartOperation aborts any live sensor
 * transaction, fills in the result, notifies the controller and releases the sensor and GUI
 * subscriptions. The handlers share three things: m_eTransactionEvent as the pending outcome, the
 * key and IV used to decrypt matched credentials, and a counter of failed attempts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using System.Windows.Threading;
using SyraRia.AUTH.CardSwipeDll;
using SyraRia.TBAUtilities;
using System.Diagnostics;

namespace SyraRia.AUTH
{
    /// <summary>
    /// Only one transaction runs at a time. StartTransaction refuses to start while InProgress is
    /// true, and StartOperation keeps the shared static m_bTransactionInProgress raised for as long
    /// as the dialog is open. Its finally block lowers the flag again, even when StartOperation
    /// fails.
    /// </summary>
    public class CAuthenticationManagerForWebLogon : CAbstractAuthenticationManager
    {
        /// <summary>
        /// Pending outcome of the current transaction. StartOperation resets it to OAE_Event_Other,
        /// and the handlers overwrite it. After the dialog closes, OnAuthenticationEvent acts only
        /// on OperationCancelled or AuthenticationSuccessful; any other value leaves the
        /// transaction data untouched.
        /// </summary>
        private eOAEEventType m_eTransactionEvent;
        /// <summary>
        /// Starts true and is never reset per transaction. It goes false when the sensor is not
        /// found or is removed. The SensorDetected branch re-shows the swipe prompt only while this
        /// flag is false, which stops repeated detect events from redrawing the prompt.
        /// </summary>
        private bool m_bIsSensorConnected = true;
        /// <summary>
        /// This flag and the next are filled by GetSensorProperty, and only when a sensor is
        /// connected. When both are true, the sensor gets an empty template list and the password
        /// is taken from the decrypted match event instead of the data store.
        /// </summary>
        private bool m_bIsSensorSecurity = false;
        private bool m_bIsSecuritySensorInitialized = false;
        /// <summary>
        /// Set by CheckUserAndUpdatedPassword when the password stored for the user no longer
        /// passes the Windows check. The next correct typed password (GUI_COMPLETED) then
        /// overwrites the stored one and clears the flag. It is also cleared on every successful
        /// match.
        /// </summary>
        private bool m_bIsNeedOverridePWD = false;

        /// <summary>
        /// Sensor engine singleton for the current transaction. It is assigned and initialized in
        /// StartOperation, then unsubscribed, uninitialized and nulled in that method's finally
        /// block, so it is only usable while a transaction runs.
        /// </summary>
        private IOAE m_isensor;
        /// <summary>
        /// The request and also the result. UserName and Domain identify who must be verified. The
        /// handlers write Password into it, and OnSuccessEvent and OnAbortEvent fill in the result
        /// codes.
        /// </summary>
        private CTransactionDataForWebLogon m_objTransactionDataForWebLogon;
        private CAuthenticationDataManager m_objAuthenticationDataManager;
        /// <summary>
        /// Verify dialog host created fresh by each StartOperation and nulled in its finally block.
        /// Closing it through StopOperation is what lets StartOperation continue past ShowDialog.
        /// </summary>
        private Container m_GUIContainer;
        /// <summary>
        /// The last successful match event. OnSuccessEvent reads the matched finger from it, and
        /// the template-update step reads UpdatedTemplateIndex from it. Nothing in this class
        /// clears it.
        /// </summary>
        private OAEAuthenticationEvent m_objAuthEvent;
        /// <summary>
        /// Templates handed to the sensor. Some sensor types get an empty list; otherwise the list
        /// holds the requested user's enrolled templates, loaded from the data store.
        /// </summary>
        private List<FingerTemplate> m_lstFingerTemplates;

        /// <summary>
        /// Used once per transaction, in StartOperation's finally block, to fire the
        /// end-of-authentication system-wide message.
        /// </summary>
        private AUTHWindowsMessageHandler m_objmessageHandler;
        /// <summary>
        /// Failed attempts shared by bad swipes, no-match events and matches of the wrong user.
        /// Every third one plays the swipe video and resets the count to 0. For example, a bad
        /// swipe, a no-match and another bad swipe reach 3 and play the video. A successful match,
        /// a cancel or an authentication failure also resets it to 0.
        /// </summary>
        private int m_NotAuthenticateNum = 0;

        public CAuthenticationManagerForWebLogon()
        {
            // Any exception while building the helpers is swallowed. A failed construction
            // therefore leaves the manager with null helpers rather than throwing to the caller.
            try
            {
                m_objAuthenticationDataManager = new CAuthenticationDataManager();
                // Priority passed to every StartAuthenticationTransaction call made by this
                // manager.
                m_ucPriority = 50u;
                m_objmessageHandler = new AUTHWindowsMessageHandler();
            }
            catch (Exception)
            {
            }
        }

        #region IAuthenticationManager
        /// <summary>
        /// This method is to start verification of the credential of the user based on the data past through transaction data
        /// 
        /// For CTransactionDataForWebLogon provide following set of inputs to verify windows user
        /// 1. Username
        /// 2. Domain 
        /// 3. IsDomain
        /// 4. IsBlocking
        /// </summary>
        /// <param name="objTransactionData">Used to hold all the transaction specific data</param>
        public override void StartTransaction(CTransactionData objTransactionData)
        {
            if (NLogger.LOGGING_ENABLED == 1)
            {
                if (m_Logger != null) m_Logger.Trace("Entering StartTransaction()");
            }
            try
            {
                // All three guard failures below throw inside this try, so the catch at the end
                // receives them. The caller gets no exception back; the failure shows up only in
                // the error log.
                if (!InProgress)
                {
                    if (objTransactionData != null)
                    {
                        Type runningTransactionTypeToCheck = objTransactionData.GetType();
                        // Requires the exact runtime type. A subclass of
                        // CTransactionDataForWebLogon fails the equality check. Type.GetType with
                        // a name that has no assembly part searches only the calling assembly and
                        // mscorlib.
                        Type expectedTransactionTypeToCheck = Type.GetType("SyraRia.AUTH.CTransactionDataForWebLogon");
                        if (runningTransactionTypeToCheck == expectedTransactionTypeToCheck)
                        {
                            m_objTransactionDataForWebLogon = (CTransactionDataForWebLogon)objTransactionData;

                            #region Get Main Dispatcher Thread
                            // Dispatcher.CurrentDispatcher returns, or creates, the dispatcher of
                            // the thread calling StartTransaction. That is recorded as the primary
                            // thread, and the thread and apartment state traces below depend on
                            // it.
                            m_primaryDispatcher = Dispatcher.CurrentDispatcher;
                            if (NLogger.LOGGING_ENABLED == 1)
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("Current Thread ID in StartTransaction(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                                    m_Logger.Trace("Current Thread Aprtment State in StartTransaction(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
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
                            }
                            #endregion

                            // IsBlocking decides whether this call waits for the whole
                            // verification. Blocking runs StartOperation on the caller's thread,
                            // so StartTransaction returns only after the dialog has closed and the
                            // result is filled in.
                            if (m_objTransactionDataForWebLogon.IsBlocking == true)
                            {
                                if (NLogger.LOGGING_ENABLED == 1)
                                {
                                    if (m_Logger != null) m_Logger.Trace("Blocking call");
                                }
                                StartOperation();
                            }
                            else
                            {
                                if (NLogger.LOGGING_ENABLED == 1)
                                {
                                    if (m_Logger != null) m_Logger.Trace("NonBlocking call");
                                }
                                // StartOperationInBackGround is inherited. Either way,
                                // StartOperation does all the sensor and dialog work.
                                StartOperationInBackGround();
                            }
                        }
                        else
                        {
                            if (NLogger.LOGGING_ENABLED == 1)
                            {
                                if (m_Logger != null) m_Logger.Error("Cannot Convert CTransactionData into CTransactionDataForWebLogon");
                            }
                            throw new InvalidCastException("Cannot Convert CTransactionData into CTransactionDataForWebLogon");
                        }
                    }
                    else
                    {
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Error("CTransaction Data is null");
                        }
                        throw new NullReferenceException("CTransaction Data is null");
                    }

                }
                else
                {
                    if (NLogger.LOGGING_ENABLED == 1)
                    {
                        if (m_Logger != null) m_Logger.Error("A Trasnaction is already in progress");
                    }
                    throw new InvalidOperationException("A Trasnaction is already in progress");
                }
            }
            catch (Exception ex)
            {
                // Receives the guard exceptions thrown above as well as any failure from the start
                // calls, and only logs them.
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in StartTransaction(): " + ex.Message);
                }
            }
            finally
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting StartTransaction()");
                }
            }
        }

        /// <summary>
        /// This method is to start the authentication process with Sensor
        /// </summary>
        protected override void StartOperation()
        {
            if (NLogger.LOGGING_ENABLED == 1)
            {
                if (m_Logger != null) m_Logger.Trace("Entering StartOperation()");
            }
            int ncdMod = 0;
            bool bNotified = false;
            try
            {
                // Raised before any sensor or GUI work, and lowered again in the finally block
                // whatever happens in between.
                CAbstractAuthenticationManager.m_bTransactionInProgress = true;
                // Reset so that an outcome left by an earlier transaction on this instance cannot
                // be reported for this one.
                m_eTransactionEvent = eOAEEventType.OAE_Event_Other;

                #region Get Secondary Dispatcher Thread
                // Records the thread that runs the operation and will own the dialog.
                // StopOperation compares against this thread and marshals the dialog close back
                // onto it. In the blocking case it is the same thread as the primary dispatcher.
                m_secondaryDispatcher = Dispatcher.CurrentDispatcher;
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Current Thread ID in StartOperation(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_Logger.Trace("Current Thread Aprtment State in StartOperation(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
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
                        catch (Exception innerEx)
                        {
                            m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + innerEx.Message);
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
                }
                #endregion

                // Initialize must come before any other sensor call. Both subscriptions are added
                // here and removed in the finally block; the sensor subscription is also dropped
                // and re-added by the handlers during the transaction.
                m_isensor = COAE.GetInstance();
                m_isensor.Initialize();
                m_GUIContainer = new Container();
                m_isensor.OAEUpdates += new OAEEventHandler(EventsHandlerSensor);
                m_GUIContainer.VerifyUC.GUIUpdate += new GUIEventsDelegate(EventHandler_GUI);

                // Two paths. With a connected sensor, a real authentication transaction is
                // started. Without one, a null transaction is started and the dialog opens with
                // the sensor-not-found text so that the user can still use the password path.
                if (m_isensor.IsSensorConnected() == true)
                {
                    // Fills m_bIsSensorSecurity and m_bIsSecuritySensorInitialized. These two
                    // flags choose the template source here and the password source in the match
                    // handler.
                    m_isensor.GetSensorProperty(out m_bIsSensorSecurity, out m_bIsSecuritySensorInitialized);
                    if (NLogger.LOGGING_ENABLED == 1)
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Trace("m_isensor.GetSensorProperty() SensorSecurity: " + m_bIsSensorSecurity.ToString());
                            m_Logger.Trace("m_isensor.GetSensorProperty() SecuritySensorInitialized: " + m_bIsSecuritySensorInitialized.ToString());
                        }
                    }

                    //get the fingerprint templates of user for whom the transactin has to be generated
                    // FPC SDK version
                    if (m_isensor.GetSDKType() == eSDKType.ST_PAMSDK)
                    {
                        // For the ST_PAMSDK engine and for an initialized security sensor, no
                        // templates are sent and the list is empty. Every other case loads the
                        // requested user's templates from the data store by user name and domain.
                        // In the shown branches, the sensor product ID and custom ID checks lead
                        // to the same call.
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    // Others using OMNIKEY SDK version
                    else if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        //Elan571(9552) ELAN572(5632) we are using HID CARD,the size of card is smaller then other cards.
                        if ((SyraRia.OAE.COAE.m_SensorProductID == 9552
                            || SyraRia.OAE.COAE.m_SensorProductID == 5632))
                        {
                            if (InstallationUtilities.GetCustomID() == (int)eCustID.HID)
                            {
                                m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForWebLogon.UserName), GetStringSafe(m_objTransactionDataForWebLogon.Domain), out m_lstFingerTemplates);
                            }
                            else
                            {
                                m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForWebLogon.UserName), GetStringSafe(m_objTransactionDataForWebLogon.Domain), out m_lstFingerTemplates);
                            }
                        }
                        else
                        {
                            m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForWebLogon.UserName), GetStringSafe(m_objTransactionDataForWebLogon.Domain), out m_lstFingerTemplates);
                        }
                    }
                    if (NLogger.LOGGING_ENABLED == 1)
                    {
                        if (m_Logger != null) m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    }
                    RandomStr oRandomStrWBF = new RandomStr();
                    // A fresh 16-character key and an 8-character IV are made for each sensor
                    // transaction. The sensor returns the matched user name, domain and password
                    // encrypted with them, and EventsHandlerSensor decrypts using these same
                    // fields. If either comes back empty, it is generated exactly once more.
                    m_strKey = oRandomStrWBF.GetRndStrOnlyFor(16, true, true);
                    if (m_strKey.Length == 0)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("******************* m_strKey : zero length string returned!!*************************");
                        m_strKey = oRandomStrWBF.GetRndStrOnlyFor(16, true, true);
                    }
                    m_strIV = oRandomStrWBF.GetRndStrOnlyFor(8, true, true);
                    if (m_strIV.Length == 0)
                    {
                        CAbstractAuthenticationManager.m_Logger.Trace("******************* m_strIV : zero length string returned!!*************************");
                        m_strIV = oRandomStrWBF.GetRndStrOnlyFor(8, true, true);
                    }
                    // Starts matching against m_lstFingerTemplates with this manager's priority
                    // and the session key and IV. Sensor events start arriving at
                    // EventsHandlerSensor after this call.
                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority, true, m_strKey, m_strIV);

                    // Picks the prompt text. The base choice depends on IsLoginVerification, and a
                    // matching AuthMessageType then overrides it. For example, IsLoginVerification
                    // false with AuthMessageType PCLOCK first picks
                    // TSAUTHUC_SWLC_lblWLOSwipeFingerMessage and ends with WLOPrintPassword. The
                    // SensorDetected handler repeats the same selection.
                    if (m_objTransactionDataForWebLogon.IsLoginVerification == false)
                    {
                        ncdMod = (int)StringId.TSAUTHUC_SWLC_lblWLOSwipeFingerMessage;
                    }
                    else
                    {
                        ncdMod = (int)StringId.TSVerifyUCDialog_Swipe;
                    }
                    if (m_objTransactionDataForWebLogon.AuthMessageType == (int)AuthMsgType.HYBRID_LOGON)
                    {
                        ncdMod = (int)StringId.m_TSAUTH_OAEUpdate_WLOREVEALPWD;
                    }
                    else if (m_objTransactionDataForWebLogon.AuthMessageType == (int)AuthMsgType.PCLOCK)
                    {
                        ncdMod = (int)StringId.WLOPrintPassword;
                    }
                    else if (m_objTransactionDataForWebLogon.AuthMessageType == (int)AuthMsgType.VISTA_AND_WIN7)
                    {
                        ncdMod = (int)StringId.TSVerifyUCDialog_Swipe;
                    }
                    m_GUIContainer.ShowAuthenticationDialogs(2);
                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon);
                    // ShowDialog returns once the dialog closes. Until then, the sensor and GUI
                    // handlers drive the transaction, and they end it by calling StopTransaction,
                    // which closes the dialog.
                    m_GUIContainer.ShowDialog();
                   
                }
                else
                {
                    if (NLogger.LOGGING_ENABLED == 1)
                    {
                        if (m_Logger != null) m_Logger.Trace("m_isensor.IsSensorConnected() return false");
                    }
                    // Recording the disconnect here lets a later SensorDetected event replace the
                    // sensor-not-found text with the swipe prompt. The null transaction is started
                    // before the dialog opens, which keeps the password panel reachable from the
                    // swipe panel.
                    m_bIsSensorConnected = false;
                    //OTTF-322 when click the 'use password' button and then click the 
                    //'login wibdows' button in swipe panel, only will show the swipe panel and can not
                    //show the password .
                    m_isensor.StartNullTransaction();
                    ncdMod = (int)StringId.IDS_GINA_SNESOR_NOT_FOUND;
                    m_GUIContainer.ShowAuthenticationDialogs(2);
                    // The extra true argument is passed in both places where the sensor is
                    // missing: here and on SensorRemoved.
                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon, true);
                    m_GUIContainer.ShowDialog();
                }

                // Moved from OnAuthenticationEvent, because it cannot be called until the Authentication Dialog has closed.
                if (m_isensor.IsTransactionInProgress())
                {
                    // The dialog has closed, but the sensor still has a transaction open. Any
                    // outcome other than success is turned into a cancel before the abort, so a
                    // pending OperationNoMatch is reported as an abort.
                    if (m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                    {
                        m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    }
                    if (NLogger.LOGGING_ENABLED == 1)
                    {
                        if (m_Logger != null) m_Logger.Trace("Abort Current Transaction");
                    }
                    m_isensor.AbortTransaction();
                }

                // Writes the result into the transaction data before the controller is notified,
                // so the controller reads the final codes.
                OnAuthenticationEvent();
                // Set before notifying. If NotifyUpdateToController throws, the catch does not
                // notify a second time. For any earlier failure, the catch forces a cancelled
                // outcome and notifies once.
                bNotified = true;
                NotifyUpdateToController();
            }
            catch (Exception ex)
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in StartOperation(): " + ex.Message);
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
                // Cleanup runs on success, cancel and failure alike. After it, the sensor and
                // container fields are null, so any handler still running would fail on them and
                // only log the error.
                CAbstractAuthenticationManager.m_bTransactionInProgress = false;

                m_objmessageHandler.FireAUTHEndSystemWideMessage();

                // Both handlers are detached before the references are dropped. This prevents late
                // GUI or sensor events from reaching this instance once the transaction is over.
                if (m_GUIContainer != null)
                {
                    m_GUIContainer.VerifyUC.GUIUpdate -= new GUIEventsDelegate(EventHandler_GUI);
                    m_GUIContainer.VerifyUC = null;
                    m_GUIContainer = null;
                }
                if (m_isensor != null)
                {
                    m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);
                    // UnInitialize closes what the Initialize call at the start of StartOperation
                    // opened, keeping each transaction's sensor session paired.
                    m_isensor.UnInitialize();
                    m_isensor = null;
                }
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting StartOperation()");
                }
            }
        }

        /// <summary>
        /// This method is to restart the authentication process with Sensor
        /// </summary>
        protected override void ReStartOperation()
        {
            try
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Entering ReStartOperation()");
                }

                #region authd trace
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Current Thread ID in ReStartOperation(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_Logger.Trace("Current Thread Aprtment State in ReStartOperation(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                    }
                }
                #endregion

                // Used after a mismatch, after a rejected password, after a reveal attempt and
                // when the GUI regains focus. With a sensor connected, it reloads the templates
                // and starts a new sensor transaction on the existing session and dialog. Without
                // a sensor, it does nothing.
                if (m_isensor.IsSensorConnected() == true)
                {

                    //get the fingerprint templates of user for whom the transactin has to be generated
                    //for context WebLogOn

                    if (m_isensor.GetSDKType() == eSDKType.ST_PAMSDK)
                    {
                        // Same template choice as in StartOperation, so a restarted transaction
                        // matches against the same set as the first one.
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    // Others using OMNIKEY SDK version
                    else if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        //Elan571(9552) ELAN572(5632) we are using HID CARD,the size of card is smaller then other cards.
                        if ((SyraRia.OAE.COAE.m_SensorProductID == 9552
                            || SyraRia.OAE.COAE.m_SensorProductID == 5632))
                        {
                            if (InstallationUtilities.GetCustomID() == (int)eCustID.HID)
                            {
                                m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForWebLogon.UserName), GetStringSafe(m_objTransactionDataForWebLogon.Domain), out m_lstFingerTemplates);
                            }
                            else
                            {
                                m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForWebLogon.UserName), GetStringSafe(m_objTransactionDataForWebLogon.Domain), out m_lstFingerTemplates);
                            }
                        }
                        else
                        {
                            m_objAuthenticationDataManager.GetUserFingerTemplates(GetStringSafe(m_objTransactionDataForWebLogon.UserName), GetStringSafe(m_objTransactionDataForWebLogon.Domain), out m_lstFingerTemplates);
                        }
                    }
                    if (NLogger.LOGGING_ENABLED == 1)
                    {
                        if (m_Logger != null) m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    }
                    RandomStr oRandomStrWBF = new RandomStr();

                    // A new key and IV for each restarted transaction. The decryption in the match
                    // handler always uses the current fields, so they must belong to the
                    // transaction whose event is being handled. Unlike StartOperation, there is no
                    // retry when a value comes back empty.
                    m_strKey = oRandomStrWBF.GetRndStrOnlyFor(16, true, true);
                    m_strIV = oRandomStrWBF.GetRndStrOnlyFor(8, true, true);
                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority, true, m_strKey, m_strIV);
                    // Clears the circle that the BeginSample event showed, so the dialog looks
                    // ready for the next swipe.
                    m_GUIContainer.HideVerifyCircle();
                }
            }
            catch (Exception ex)
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in ReStartOperation(): " + ex.Message);
                }
            }
            finally
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting ReStartOperation()");
                }
            }
        }

        /// <summary>
        /// This method will handle the event raised by Sensor
        /// </summary>
        /// <param name="objSensorEvent">SensorEvent that has arrived from sensor</param>
        protected override void EventsHandlerSensor(OAEEvent objSensorEvent)
        {
            if (NLogger.LOGGING_ENABLED == 1)
            {
                if (m_Logger != null) m_Logger.Trace("Entering EventsHandlerSensor()");
            }
            int ncdMod = 0;
            byte[] strTranUserName = null;
            byte[] strTranDomainName = null;
            byte[] strTranPassword = null;
            // Runs once for each sensor event while subscribed. Every path that needs the GUI
            // assumes StartOperation's container still exists. Any exception, including a failed
            // cast or a null field, is caught and logged at the end and never reaches the sensor.
            CPasswordManager objPasswordManager = new CPasswordManager();
            try
            {
                #region Check Sensor Message
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Current Thread ID in EventsHandlerSensor(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_Logger.Trace("Current Thread Aprtment State in EventsHandlerSensor(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                    }
                }
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Sensor Message: " + objSensorEvent.EventDescription);
                }
                // Only some event types change state. Several are just traced,
                // EnrollmentSuccessful does nothing, and types not listed fall through with no
                // effect.
                switch (objSensorEvent.EventType)
                {
                    // A removed sensor shows its message using the same extra true argument as the
                    // sensor-not-found start. The transaction is left open so that the password
                    // path stays available.
                    case OAE.Domain.eOAEEventType.OAE_Event_SensorRemoved:
                        m_bIsSensorConnected = false;
                        ncdMod = (int)StringId.m_TSAUTH_OAEUpdate_SUP;
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon, true);
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_SensorDetected:
                        // Acts only after a recorded disconnect. It restores the swipe prompt
                        // chosen by the same rules as StartOperation and marks the sensor
                        // connected again. It does not restart the sensor transaction.
                        if (m_bIsSensorConnected == false)
                        {
                            if (m_objTransactionDataForWebLogon.IsLoginVerification == false)
                            {
                                ncdMod = (int)StringId.TSAUTHUC_SWLC_lblWLOSwipeFingerMessage;
                            }
                            else
                            {
                                ncdMod = (int)StringId.TSVerifyUCDialog_Swipe;
                            }
                            if (m_objTransactionDataForWebLogon.AuthMessageType == (int)AuthMsgType.HYBRID_LOGON)
                            {
                                ncdMod = (int)StringId.m_TSAUTH_OAEUpdate_WLOREVEALPWD;
                            }
                            else if (m_objTransactionDataForWebLogon.AuthMessageType == (int)AuthMsgType.PCLOCK)
                            {
                                ncdMod = (int)StringId.WLOPrintPassword;
                            }
                            else if (m_objTransactionDataForWebLogon.AuthMessageType == (int)AuthMsgType.VISTA_AND_WIN7)
                            {
                                ncdMod = (int)StringId.TSVerifyUCDialog_Swipe;
                            }
                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon);
                            m_bIsSensorConnected = true;
                        }
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_BeginSample:
                        // Shows progress while a finger is being sampled; ReStartOperation hides
                        // it again.
                        m_GUIContainer.ShowVerifyCircle();
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_Duplicate_Enrollment:
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("Event : Duplicate Swipe");
                        }
                        ncdMod = (int)StringId.EnrlPanel_swipeDuplicate;
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon);
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_BadSwipe:
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("Event : BadSwipe");
                        }
                        // Swipe feedback picks the message. For UsageFeedback_None,
                        // UsageFeedback_SensorDirty or any unlisted value, ncdMod stays 0 and is
                        // passed to the dialog as 0.
                        switch (objSensorEvent.UsageFeedback)
                        {
                            case eUsageFeedback.UsageFeedback_SwipeTooFast:
                                ncdMod = (int)StringId.EnrlPanel_swipeTooFast;
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooShort:
                                ncdMod = (int)StringId.EnrlPanel_swipeTooShort;
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooSlow:
                                ncdMod = (int)StringId.EnrlPanel_swipeTooSlow;
                                break;
                            case eUsageFeedback.UsageFeedback_None:
                                break;
                            case eUsageFeedback.UsageFeedback_SensorDirty:
                                break;
                        }
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon);
                        // A bad swipe counts toward the swipe-video threshold just like a
                        // mismatch.
                        m_NotAuthenticateNum++;
                        if (m_NotAuthenticateNum == 3)
                        {
                            m_NotAuthenticateNum = 0;
                            m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
                        }
                        break;
                    // This case and the following ones through the invalid BioUnitID event only
                    // write a trace line; they leave the outcome and the GUI unchanged.
                    case OAE.Domain.eOAEEventType.OAE_Event_OperationQueued:
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("Event : Operation Queued");
                        }
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_OperationDelayed:
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("Event : Operation Delayed");
                        }
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_RequestPreemption:
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("Event : Request Preemption");
                        }
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_OperationPreempted:
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("Event : Operation Preempted");
                        }
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_PreemptionRejected:
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("Event : Preemption Rejected");
                        }
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_FlashOperationCompleted:
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("Event : FlashOperation Completed");
                        }
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_WBFEvent_InvalidBioUnitID:
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("WBF Event : Invalid BioUnitID");
                        }
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_AuthenticationSuccessful:
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("Event : Authentication Successful");
                        }

                        // The outcome is marked successful before any checks. The checks below
                        // either keep it, when the transaction is stopped, or overwrite it with
                        // OperationNoMatch before a restart.
                        m_eTransactionEvent = objSensorEvent.EventType;
                        // Assumes a success event is an OAEAuthenticationEvent. Any other type
                        // makes the cast throw, and the outer catch only logs it.
                        m_objAuthEvent = (OAEAuthenticationEvent)objSensorEvent;
                        // A fresh match starts with no pending password override.
                        // CheckUserAndUpdatedPassword may set it again further down.
                        m_bIsNeedOverridePWD = false;


                        try
                        {
                            if (NLogger.LOGGING_ENABLED == 1)
                            {
                                if (m_Logger != null) m_Logger.Trace("Decrypt Transactions Data Start-->");
                            }
                            // Decrypts the user name, domain and password carried by the match
                            // event with the key and IV of the current transaction. A failure here
                            // is only logged, and the comparison below runs with whatever the
                            // output variables hold.
                            CAesEncrypt objSensorDecrypt = new CAesEncrypt();
                            objSensorDecrypt.DecryptByteFromByte(m_objAuthEvent.UserName, m_strKey, m_strIV, out strTranUserName);
                            objSensorDecrypt.DecryptByteFromByte(m_objAuthEvent.DomainName, m_strKey, m_strIV, out strTranDomainName);
                            objSensorDecrypt.DecryptByteFromByte(m_objAuthEvent.Password, m_strKey, m_strIV, out strTranPassword);
                        }
                        catch (Exception exDecrypt)
                        {
                            if (NLogger.LOGGING_ENABLED == 1)
                            {
                                if (m_Logger != null) m_Logger.Error("Exception Occured in Decrypt Transactions Data: " + exDecrypt.Message);
                            }
                        }
                        finally
                        {
                            if (NLogger.LOGGING_ENABLED == 1)
                            {
                                if (m_Logger != null) m_Logger.Trace("Decrypt Transactions Data Over<--");
                            }
                        }
                        // The finger must belong to the requested account. User name and domain
                        // are each compared after lowering both sides, so "Alice" in "CORP"
                        // matches "alice" in "corp". A difference in either one counts as a wrong
                        // user.
                        if ((GetStringSafe(m_objTransactionDataForWebLogon.UserName).ToLower() != GetStringSafe(strTranUserName).ToLower())
                            || (GetStringSafe(m_objTransactionDataForWebLogon.Domain).ToLower() != GetStringSafe(strTranDomainName).ToLower()))
                        {
                            if (NLogger.LOGGING_ENABLED == 1)
                            {
                                if (m_Logger != null) m_Logger.Trace("Not Current User");
                            }
                            ncdMod = (int)StringId.TSAUTHUC_SWLC_lblWLOSwipeFingerToLogon;
                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon);
                            // A wrong user counts as a failed attempt and leads to a restart. If
                            // the dialog is closed with this outcome still pending, StartOperation
                            // reports it as a cancel.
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
                            //Get the password
                            if (m_isensor.GetSDKType() == eSDKType.ST_PAMSDK)
                            {
                                // Picks the password source. The decrypted event password is used
                                // for ST_PAMSDK, for an initialized security sensor, and for the
                                // two listed product IDs when the custom ID is eCustID.HID. Every
                                // other case reads the stored password for the user from the data
                                // store.
                                m_objTransactionDataForWebLogon.Password = strTranPassword;
                            }
                            else if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                            {
                                m_objTransactionDataForWebLogon.Password = strTranPassword;
                            }
                            //Elan571(9552) ELAN572(5632) we are using HID CARD,the size of card is smaller then other cards.
                            else if ((SyraRia.OAE.COAE.m_SensorProductID == 9552
                                || SyraRia.OAE.COAE.m_SensorProductID == 5632))
                            {
                                if (InstallationUtilities.GetCustomID() == (int)eCustID.HID)
                                {
                                    m_objTransactionDataForWebLogon.Password = strTranPassword;
                                }
                                else
                                {
                                    string strPassword = "";
                                    m_objAuthenticationDataManager.GetUserPassword(GetStringSafe(m_objTransactionDataForWebLogon.UserName), GetStringSafe(m_objTransactionDataForWebLogon.Domain), out strPassword);
                                    // Stored as UTF-16 bytes (Encoding.Unicode), the same encoding
                                    // used for the typed password in EventHandler_GUI.
                                    m_objTransactionDataForWebLogon.Password = Encoding.Unicode.GetBytes(strPassword);
                                }
                            }
                            else
                            {
                                string strPassword = "";
                                m_objAuthenticationDataManager.GetUserPassword(GetStringSafe(m_objTransactionDataForWebLogon.UserName), GetStringSafe(m_objTransactionDataForWebLogon.Domain), out strPassword);
                                m_objTransactionDataForWebLogon.Password = Encoding.Unicode.GetBytes(strPassword);
                            }
                            // Update Finger Template Incase of Adaptive Learning enable
                            // if updated bit is set, we need to save the finger template to the HDD
                            if (m_bIsSensorSecurity == false && m_objAuthEvent.UpdatedTemplateIndex != -1)
                            {
                                if (NLogger.LOGGING_ENABLED == 1)
                                {
                                    if (m_Logger != null)
                                        m_Logger.Trace("Identify updated template, we need save the updated template (index)to HDD: " + m_objAuthEvent.UpdatedTemplateIndex.ToString());
                                }
                                // Runs only on a non-security sensor when the match event reports
                                // an updated template index other than -1. It is skipped for the
                                // two listed product IDs under the eCustID.HID custom ID, and it
                                // saves only when the installation setting enables template
                                // updates. A failed save is logged and does not affect the logon.
                                if (!((SyraRia.OAE.COAE.m_SensorProductID == 9552
                                    || SyraRia.OAE.COAE.m_SensorProductID == 5632)
                                    && (InstallationUtilities.GetCustomID() == (int)eCustID.HID)))
                                // Bug 14366, we are using TPFFIT, don't need to update template in TPFFIT, the EnrolledFingers is just a role,not decide the precise finger.
                                {
                                    try
                                    {
                                        if (InstallationUtilities.GetEnableUpdateTemplate() == (int)eUpdateTemplateSafe.EnableUpdateTemplate)
                                        {
                                            if (NLogger.LOGGING_ENABLED == 1)
                                            {
                                                if (m_Logger != null)
                                                    m_Logger.Trace("UpdateTemplate enabled");
                                            }
                                            m_objAuthenticationDataManager.SaveUpdatedTemplateToHDD(m_objAuthEvent.UpdatedFingerTemplate);
                                        }
                                        else
                                        {
                                            if (NLogger.LOGGING_ENABLED == 1)
                                            {
                                                if (m_Logger != null)
                                                    m_Logger.Trace("UpdateTemplate disabled");
                                            }
                                        }
                                    }
                                    catch (Exception exUpdateTemplate)
                                    {
                                        if (NLogger.LOGGING_ENABLED == 1)
                                        {
                                            if (m_Logger != null) m_Logger.Error("Exception Occured in UpdateTemplate: " + exUpdateTemplate.Message);
                                        }
                                    }
                                }
                            }


                            // Reaching this point means the right user was matched, so the
                            // failed-attempt count starts over.
                            m_NotAuthenticateNum = 0;
                            // Three outcomes. For ST_PAMSDK, the match alone completes the logon,
                            // with no Windows password check. Otherwise, when the user has not
                            // asked to reveal the password, the password must pass the Windows
                            // check. In reveal mode, the password is only displayed and the
                            // transaction continues.
                            if (m_isensor.GetSDKType() == eSDKType.ST_PAMSDK)
                            {
                                // The handler is detached before stopping, so no further sensor
                                // event can reach it while the dialog closes. The outcome stays
                                // AuthenticationSuccessful, and StartOperation reports it through
                                // OnSuccessEvent.
                                m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);
                                StopTransaction();
                            }
                            else if (m_GUIContainer.VerifyUC.bRevealPWDStatus == false)
                            {
                                int nIsPasswordCorrect = objPasswordManager.IsPasswordCorrect(GetStringSafe(m_objTransactionDataForWebLogon.UserName), GetStringSafe(m_objTransactionDataForWebLogon.Password), GetStringSafe(m_objTransactionDataForWebLogon.Domain));
                                if (nIsPasswordCorrect == (int)IsWindowsPasswordCorrectRet.PasswordsCorrect)
                                {
                                    m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);
                                    StopTransaction();
                                }
                                else
                                {
                                    m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;
                                    // The stored password failed the Windows check. The outcome
                                    // becomes a mismatch, CheckUserAndUpdatedPassword may ask the
                                    // user to type the new password, and a new sensor transaction
                                    // is started for another swipe.
                                    CheckUserAndUpdatedPassword(GetStringSafe(m_objTransactionDataForWebLogon.UserName),
                                        GetStringSafe(m_objTransactionDataForWebLogon.Domain),
                                        GetStringSafe(m_objTransactionDataForWebLogon.Password));
                                    ReStartOperation();
                                }
                            }
                            else
                            {
                                int nIsPasswordCorrect = objPasswordManager.IsPasswordCorrect(
                                    GetStringSafe(m_objTransactionDataForWebLogon.UserName),
                                    GetStringSafe(m_objTransactionDataForWebLogon.Password),
                                    GetStringSafe(m_objTransactionDataForWebLogon.Domain));
                                // Reveal mode. The Windows check result is compared with the
                                // literal 1. On that value the dialog shows the password, records
                                // the reveal as successful, switches the button text to hide and
                                // keeps the password in the VerifyUC; on any other value a hint is
                                // shown instead.
                                if (nIsPasswordCorrect == 1)
                                {
                                    ncdMod = (int)StringId.m_TSAUTH_OAEUpdate_REVEALPWDSUCCESS;
                                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon);
                                    m_GUIContainer.VerifyUC.DisplayRevealPWDMessage(GetStringSafe(m_objTransactionDataForWebLogon.Password), true);
                                    m_GUIContainer.VerifyUC.bRevealPWDSuccessStatus = true;
                                    Mui.SetString(m_GUIContainer.VerifyUC.btnRevealPWD, (int)StringId.WebSiteLogonPanelHidePassword);
                                    m_GUIContainer.VerifyUC.strPassword = GetStringSafe(m_objTransactionDataForWebLogon.Password);
                                }
                                else
                                {
                                    ncdMod = (int)StringId.m_TSAUTH_OAEUpdate_REVEALPWD_Hint3;
                                    m_GUIContainer.VerifyUC.DisplayRevealPWDMessage(ncdMod);
                                }
                                // A reveal never completes the logon. The outcome is set to a
                                // mismatch and a new sensor transaction is started, so the user
                                // stays in the dialog.
                                m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;
                                ReStartOperation();
                            }
                        }
                        break;
                    case OAE.Domain.eOAEEventType.OAE_Event_OperationCancelled:
                        #region Authentication Stopped
                        m_NotAuthenticateNum = 0;
                        // A sensor-side cancel ends the transaction. The handler is detached and
                        // the cancelled outcome recorded; the VerifyUC is told the fingerprint
                        // transaction was cancelled, and the dialog is closed.
                        m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);
                        m_eTransactionEvent = objSensorEvent.EventType;

                        m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled = true;
                        if (NLogger.LOGGING_ENABLED == 1)
                        {
                            if (m_Logger != null) m_Logger.Trace("bTransactionDForFPRCancelled:" + m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled.ToString());
                        }
                        StopTransaction(); 
                        break;
                    #endregion
                    case OAE.Domain.eOAEEventType.OAE_Event_AuthenticationFailure:
                        #region Match Not Performed
                        // Records the failure as the pending outcome and resets the attempt count.
                        // No message is shown and no restart is made, so the sensor stays idle
                        // until GUI_GETFOCUS restarts it.
                        m_NotAuthenticateNum = 0;
                        m_eTransactionEvent = objSensorEvent.EventType;
                        break;
                    #endregion
                    case OAE.Domain.eOAEEventType.OAE_Event_OperationNoMatch:
                        #region Match Failed
                        // Counts the mismatch toward the swipe video and shows the swipe-to-logon
                        // prompt. Unlike the wrong-user case, no restart is made here.
                        m_NotAuthenticateNum++;
                        if (m_NotAuthenticateNum == 3)
                        {
                            m_NotAuthenticateNum = 0;
                            m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
                        }
                        ncdMod = (int)StringId.TSAUTHUC_SWLC_lblWLOSwipeFingerToLogon;
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon);
                        break;
                    #endregion
                    case OAE.Domain.eOAEEventType.OAE_Event_EnrollmentSuccessful:
                        
                        // Enrollment events have no effect during a logon verification.
                        break;
                }
                #endregion
            }
            catch (Exception ex)
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in EventsHandlerSensor(): " + ex.Message);
                }
            }
            finally
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting EventsHandlerSensor()");
                }
            }
        }

        /// <summary>
        /// this method is to stop the authentication process. able to be used by upper layers to stop the transaction.
        /// </summary>
        public override void StopTransaction()
        {
            try
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Entering StopTransaction()");
                }
                // Only stops when the base class reports a transaction in progress; otherwise it
                // just logs. Both handlers and outside callers use this same entry point.
                if (InProgress)
                {
                    StopOperation();
                }
                else
                {
                    if (NLogger.LOGGING_ENABLED == 1)
                    {
                        if (m_Logger != null) m_Logger.Error("No Transaction in progress");
                    }
                }
            }
            catch (Exception ex)
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in StopTransaction(): " + ex.Message);
                }
            }
            finally
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting StopTransaction()");
                }
            }
        }

        /// <summary>
        /// This method is to stop the authentication process with Sensor
        /// </summary>
        protected override void StopOperation()
        {
            try
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Entering StopOperation()");
                }

                #region get primary and secondary thread name
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Current Thread ID in StopOperation(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_Logger.Trace("Current Thread Aprtment State in StopOperation(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());

                        #region Trace to check Main Thread is Alive (Future May reqire arguments to stop operation in case of Main Thread Exit)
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
                        catch (Exception innerEx)
                        {
                            m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + innerEx.Message);
                        }
                        #endregion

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
                        catch (Exception innerEx)
                        {
                            m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + innerEx.Message);
                        }
                    }
                }
                #endregion

                #region Check Thread and Stop Operation
                // The dialog must be closed on the thread that opened it. When called from another
                // thread, StopOperation re-queues itself on that dispatcher and returns at once,
                // and the queued run then takes the other branch. Requires StartOperation to have
                // set m_secondaryDispatcher; a null value throws here and is only logged.
                if (System.Threading.Thread.CurrentThread.ManagedThreadId != m_secondaryDispatcher.Thread.ManagedThreadId)
                {
                    if (NLogger.LOGGING_ENABLED == 1)
                    {
                        if (m_Logger != null) m_Logger.Trace("Invoke Required");
                    }
                    // BeginInvoke is asynchronous. The close, and so StartOperation's result
                    // reporting and cleanup, happens after this call has already returned.
                    m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadSwitchDelegate(StopOperation));
                }
                else
                {
                    if (NLogger.LOGGING_ENABLED == 1)
                    {
                        if (m_Logger != null) m_Logger.Trace("Invoke not Required");
                    }
                    // Closing the container makes ShowDialog in StartOperation return, which
                    // triggers the abort, result reporting and cleanup there.
                    if (m_GUIContainer != null)
                    {
                        m_GUIContainer.Close();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in StopOperation(): " + ex.Message);
                }
            }
            finally
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting StopOperation()");
                }
            }
        }

        /// <summary>
        /// This method will handle the event raised by GUI
        /// </summary>
        protected override void EventHandler_GUI(int intEventCode, string strData)
        {
            if (NLogger.LOGGING_ENABLED == 1)
            {
                if (m_Logger != null) m_Logger.Trace("Entering EventHandler_GUI()");
            }
            CPasswordManager objPasswordManager = null;
            try
            {
                #region check thread name && get password from gui
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Current Thread ID in EventHandler_GUI(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_Logger.Trace("Current Thread Aprtment State in EventHandler_GUI(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                    }
                }

                // GUI_COMPLETED carries the typed password in strData. It is stored as UTF-16
                // bytes and checked against Windows for the requested user and domain.
                if (intEventCode == (int)GUIEvent.GUI_COMPLETED)
                {
                    m_objTransactionDataForWebLogon.Password = Encoding.Unicode.GetBytes(strData);
                    objPasswordManager = new CPasswordManager();
                    int nIsPasswordCorrect = objPasswordManager.IsPasswordCorrect(GetStringSafe(m_objTransactionDataForWebLogon.UserName), GetStringSafe(m_objTransactionDataForWebLogon.Password), GetStringSafe(m_objTransactionDataForWebLogon.Domain));
                    if (nIsPasswordCorrect == (int)IsWindowsPasswordCorrectRet.PasswordsCorrect)
                    {
                        m_eTransactionEvent = eOAEEventType.OAE_Event_AuthenticationSuccessful;
                        // A pending override means the stored password went stale. The newly
                        // verified password replaces it in one of three places: in the sensor for
                        // an initialized security sensor; in the sensor for the two listed product
                        // IDs under eCustID.HID; or in the enrollment data store in every other
                        // case.
                        if (m_bIsNeedOverridePWD)
                        {
                            // Others using OMNIKEY SDK version
                            if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                            {
                                COAE.GetInstance().UpdatePassword(GetStringSafe(m_objTransactionDataForWebLogon.UserName),
                                GetStringSafe(m_objTransactionDataForWebLogon.Domain),
                                GetStringSafe(m_objTransactionDataForWebLogon.Password),
                                m_bIsSensorSecurity);
                            }
                            else if (SyraRia.OAE.COAE.m_SensorProductID == 9552
                                || SyraRia.OAE.COAE.m_SensorProductID == 5632)
                            {
                                if (InstallationUtilities.GetCustomID() == (int)eCustID.HID)
                                {
                                    // For this sensor path, a sensor transaction that is still
                                    // open is aborted before the password is written to the
                                    // sensor.
                                    if (m_isensor.IsTransactionInProgress())
                                    {
                                        if (m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                                        {
                                            m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                                        }
                                        m_isensor.AbortTransaction();
                                    }
                                    COAE.GetInstance().UpdatePassword(GetStringSafe(m_objTransactionDataForWebLogon.UserName),
                                    GetStringSafe(m_objTransactionDataForWebLogon.Domain),
                                    GetStringSafe(m_objTransactionDataForWebLogon.Password),
                                    m_bIsSensorSecurity);
                                }
                                else
                                {
                                    m_objAuthenticationDataManager.UpdatePasswordInDataStore(GetStringSafe(m_objTransactionDataForWebLogon.UserName),
                                    GetStringSafe(m_objTransactionDataForWebLogon.Domain),
                                    GetStringSafe(m_objTransactionDataForWebLogon.Password));
                                }
                            }
                            else
                            {
                                m_objAuthenticationDataManager.UpdatePasswordInDataStore(GetStringSafe(m_objTransactionDataForWebLogon.UserName),
                                GetStringSafe(m_objTransactionDataForWebLogon.Domain),
                                GetStringSafe(m_objTransactionDataForWebLogon.Password));
                            }
                            // The override is done once, so it is cleared before the transaction
                            // stops.
                            m_bIsNeedOverridePWD = false;
                        }
                        // The outcome is already AuthenticationSuccessful, so closing the dialog
                        // leads StartOperation to fill in the success result.
                        StopTransaction();
                    }
                    else if (nIsPasswordCorrect == (int)IsWindowsPasswordCorrectRet.PasswordsWrong)
                    {
                        // A PasswordsWrong result shows the PasswordDialog_AccountLockedOut text.
                        m_GUIContainer.VerifyUC.ShowMessage((int)StringId.PasswordDialog_AccountLockedOut);
                    }
                    else if (strData == "")
                    {
                        // The empty-input message is only reached when the Windows check returns
                        // neither correct nor wrong. For any other result with non-empty input,
                        // the password-incorrect text is shown.
                        m_GUIContainer.VerifyUC.ShowMessage((int)StringId.TSVerifyUCDialog_EmptyPassword);
                    }
                    else
                    {
                        m_GUIContainer.VerifyUC.ShowMessage((int)StringId.PasswordDialog_PwdInCorrect);
                    }
                }
                else if (intEventCode == (int)GUIEvent.GUI_GETFOCUS)
                {
                    // Focus on the swipe panel re-attaches the sensor handler detached by a sensor
                    // cancel, starts a new sensor transaction, and clears the cancelled flag in
                    // the VerifyUC.
                    m_isensor.OAEUpdates += new OAEEventHandler(EventsHandlerSensor);
                    ReStartOperation();//user may cancel Password and gives fingerprint again
                    m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled = false;
                }
                else if (intEventCode == (int)GUIEvent.GUI_CLOSE_BY_USER_CROSS)
                {
                    // Closing by the window's cross only records the outcome: a success already
                    // reached is kept, and anything else becomes a cancel. It does not call
                    // StopTransaction.
                    if (m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                    {
                        m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    }
                }
                else if (intEventCode == (int)GUIEvent.GUI_CLOSED) // Corporate Button click in GUI, switch to Swipe
                {
                    // Records a cancel and closes the dialog, whatever outcome was pending before.
                    m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    StopTransaction();
                }

                #endregion
            }
            catch (Exception ex)
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in EventHandler_GUI(): " + ex.Message);
                }
            }
            finally
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting EventHandler_GUI()");
                }
            }
        }

        /// <summary>
        /// This method is expose the data of transaction.
        /// </summary>
        /// <returns></returns>
        protected override CTransactionData GetTransactionData()
        {
            // Returns the typed request object from the last StartTransaction. It is null before
            // any transaction has been accepted.
            return m_objTransactionDataForWebLogon;
        }

        /// <summary>
        /// This method is to Handle the Event Raised On Authentication Event
        /// </summary>
        protected override void OnAuthenticationEvent()
        {
            try
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Entering OnAuthenticationEvent()");
                }
                // Only two outcomes change the transaction data: cancelled leads to the abort
                // result, successful leads to the success result. Every other value leaves the
                // data as it was.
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
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in OnAuthenticationEvent(): " + ex.Message);
                }
            }
            finally
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting OnAuthenticationEvent()");
                }
            }
        }

        /// <summary>
        /// This method is to Handle the Event OnSuccessEvent
        /// </summary>
        protected override void OnSuccessEvent()
        {
            try
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Entering OnSuccessEvent()");
                }
                // The finger ID comes from the stored match event. When no swipe has matched on
                // this instance, for example after a password-only logon, the event is null and
                // FingerID keeps its previous value.
                if (m_objAuthEvent != null)
                {
                    m_objTransactionDataForWebLogon.FingerID = (int)m_objAuthEvent.AuthenticatedUserFinger;
                }

                // The password written by the handlers stays in the data on success, so the
                // controller receives it along with the result.
                m_objTransactionDataForWebLogon.AuthenticationCodes = UserAuthenticationCodes.Success;
                m_objTransactionDataForWebLogon.Description = "User Verified successfully";
            }
            catch (Exception ex)
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in OnSuccessEvent(): " + ex.Message);
                }
            }
            finally
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting OnSuccessEvent()");
                }
            }
        }

        /// <summary>
        /// This method is to Handle the Event OnAbortEvent
        /// </summary>
        protected override void OnAbortEvent()
        {
            try
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Entering OnAbortEvent()");
                }
                m_objTransactionDataForWebLogon.AuthenticationCodes = UserAuthenticationCodes.Abort;
                // An abort clears the password bytes and sets FingerID to -1, so a cancelled
                // transaction hands no credentials to the controller.
                m_objTransactionDataForWebLogon.Password = null;
                m_objTransactionDataForWebLogon.FingerID = -1;
                m_objTransactionDataForWebLogon.Description = "Operating Aborted";
            }
            catch (Exception ex)
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in OnAbortEvent(): " + ex.Message);
                }
            }
            finally
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting OnAbortEvent()");
                }
            }
        }

        /// <summary>
        /// This method is to Check User of WG.
        /// </summary>
        /// <param name="strUserName">strUserName</param>
        private void CheckUserAndUpdatedPassword(string strUserName, string strDomain, string strPassword)
        {
            // Called after a matched user's stored password fails the Windows check. Local
            // accounts are told either that the account is locked out or that the password has
            // changed; in the second case m_bIsNeedOverridePWD is set so a typed password can
            // replace the stored one. Domain accounts get only a trace. Exceptions are caught and
            // logged.
            if (NLogger.LOGGING_ENABLED == 1)
            {
                if (m_Logger != null) m_Logger.Trace("Entering CheckUpdatedPassword()");
            }
            int nIsPasswordCorrect;
            bool bIsDomainUser;
            CPasswordManager objPasswordManager = new CPasswordManager();
            try
            {
                // The domain flag is true for every result of IsCorrectUserOnWGDomain except
                // OnlyUserIsCorrectMachineOrDomainWrong. Only when the flag is false does the rest
                // of the method show a message.
                if (CPasswordManager.IsCorrectUserOnWGDomain(strUserName, strDomain) != (int)FlagIsPasswordCorrect.OnlyUserIsCorrectMachineOrDomainWrong)
                {
                    bIsDomainUser = true;
                }
                else
                {
                    bIsDomainUser = false;
                }

                // The password is checked again here, and this method's branches depend only on
                // this second result.
                nIsPasswordCorrect = objPasswordManager.IsPasswordCorrect(strUserName, strPassword, strDomain);
                switch (nIsPasswordCorrect)
                {
                    // PasswordsCorrect falls through to PasswordsWrongButPasswordBlank, so both
                    // only log and take no action.
                    case (int)IsWindowsPasswordCorrectRet.PasswordsCorrect:

                    case (int)IsWindowsPasswordCorrectRet.PasswordsWrongButPasswordBlank:
                        {
                            if (NLogger.LOGGING_ENABLED == 1)
                            {
                                if (m_Logger != null) m_Logger.Trace("Password got from Enrolment Datastore is correct");
                            }
                            break;
                        }
                    default:
                        {
                            if (NLogger.LOGGING_ENABLED == 1)
                            {
                                if (m_Logger != null) m_Logger.Trace("Password got from Enrolment Datastore is not correct");
                            }
                            // The user must also exist, according to CheckUserExitence, before any
                            // message is shown. If not, only a trace line is written.
                            if (bIsDomainUser == false)
                            {
                                if (NLogger.LOGGING_ENABLED == 1)
                                {
                                    if (m_Logger != null) m_Logger.Trace("bIsDomainUserOnLocalMachine == false");
                                }
                                if (objPasswordManager.CheckUserExitence(strUserName, strDomain) == true)
                                {
                                    if (NLogger.LOGGING_ENABLED == 1)
                                    {
                                        if (m_Logger != null) m_Logger.Trace("ShowDialog");
                                    }
                                    // PasswordsWrong gets the locked-out text. Every other failed
                                    // result sets the override flag and asks the user to enter the
                                    // changed password, which GUI_COMPLETED then uses to update
                                    // the stored one.
                                    if (nIsPasswordCorrect == (int)IsWindowsPasswordCorrectRet.PasswordsWrong)
                                    {
                                        int ncdMod = (int)StringId.PasswordDialog_AccountLockedOut;
                                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon);
                                    }
                                    else
                                    {
                                        m_bIsNeedOverridePWD = true;
                                        int ncdMod = (int)StringId.m_TSAUTH_OAEUpdate_CHANGEPWD;
                                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, ncdMod, AuthManager.AuthWebLogon);
                                    }
                                }
                                else
                                {
                                    if (NLogger.LOGGING_ENABLED == 1)
                                    {
                                        if (m_Logger != null) m_Logger.Trace("CheckUserExitence == false");
                                    }
                                }
                            }
                            else
                            {
                                // For accounts classified as domain users, nothing is shown. The
                                // restart that follows in the sensor handler simply waits for
                                // another swipe.
                                if (NLogger.LOGGING_ENABLED == 1)
                                {
                                    if (m_Logger != null) m_Logger.Trace("bIsDomainUserOnLocalMachine == true");
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in CheckUpdatedPassword(): " + ex.Message);
                }
            }
            finally
            {
                if (NLogger.LOGGING_ENABLED == 1)
                {
                    if (m_Logger != null) m_Logger.Trace("Exiting CheckUpdatedPassword()");
                }
            }
        }
        #endregion
    }
}
