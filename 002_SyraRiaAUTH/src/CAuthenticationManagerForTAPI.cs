/*
 * Verifies that the person at the fingerprint sensor is the user named in a
 * CTransactionDataForTAPI, and records the outcome in that object. StartTransaction runs
 * StartOperation either on a new STA thread that it joins or through StartOperationInBackGround.
 * StartOperation starts the sensor, shows the verify dialog and waits on it. While the dialog is
 * open, EventsHandlerSensor and EventHandler_GUI check swipes and typed passwords, restart the
 * sensor after a failure, and call StopTransaction, which closes the dialog on the dialog's own
 * thread. StartOperation then turns m_eTransactionEvent into result fields, notifies the
 * controller and releases the sensor and the GUI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Security.Principal;
using System.Windows.Threading;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace SyraRia.AUTH 
{
    /// <summary>
    /// CAuthenticationManagerForTAPI is to authenticate user
    /// </summary>
    public class CAuthenticationManagerForTAPI : CAbstractAuthenticationManager
    {
        /// <summary>
        /// Sensor object fetched and initialized in StartOperation and set back to null in its
        /// finally block. EventsHandlerSensor, ReStartOperation and EventHandler_GUI dereference
        /// it, so they work only while a StartOperation run is active.
        /// </summary>
        private IOAE                        m_isensor = null;
        /// <summary>
        /// This flag and the next one are filled by GetSensorProperty. When both are true, the
        /// sensor gets an empty template list and the password is taken from the sensor's decrypted
        /// event.
        /// </summary>
        private bool                        m_bIsSensorSecurity = false;
        private bool                        m_bIsSecuritySensorInitialized = false;
        /// <summary>
        /// Set to true by CheckUserAndUpdatedPassword when it asks the user to type a new password.
        /// On a correct GUI_COMPLETED, EventHandler_GUI uses it to write that password back to the
        /// sensor or data store and then clears it. A successful swipe also clears it.
        /// </summary>
        private bool                        m_bIsNeedOverridePWD = false; 
        /// <summary>
        /// Templates handed to StartAuthenticationTransaction: an empty list for the PAMSDK type or
        /// a secure, initialized sensor, and otherwise the stored templates for the requested user
        /// and domain. When the count is 0, the opening prompt changes from the swipe text to the
        /// UNE text.
        /// </summary>
        private List<FingerTemplate>        m_lstFingerTemplates = null;
        private Container                   m_GUIContainer = null;
        /// <summary>
        /// Last successful sensor event, kept so that OnSuccessEvent can copy the authenticated
        /// finger. StartOperation resets it to null, so a password-only success leaves FingerID
        /// untouched.
        /// </summary>
        private OAEAuthenticationEvent      m_objAuthEvent = null;
        /// <summary>
        /// Outcome that OnAuthenticationEvent translates into result fields. Only
        /// OperationCancelled and AuthenticationSuccessful change the transaction data; NoMatch,
        /// AuthenticationFailure and Other leave it as it is.
        /// </summary>
        private eOAEEventType               m_eTransactionEvent;
        private CTransactionDataForTAPI     m_objTransactionDataForTAPI = null;
        private CAuthenticationDataManager  m_objAuthenticationDataManager = null;
        private AUTHWindowsMessageHandler   m_objmessageHandler = null;
        /// <summary>
        /// Shared count of bad swipes and mismatches. On reaching 3 it goes back to 0 and the swipe
        /// video plays. Example: bad swipe (1), bad swipe (2), wrong user (3) → video, count 0.
        /// Cancellation, failure and an identity match reset it to 0.
        /// </summary>
        private int                         m_NotAuthenticateNum = 0;

        // Flag for sensor 
        private bool                        m_bIsSensorConnected = true;

        // TAPI key & IV
        protected string                    m_strTAPIKey = "Unused";
        protected string                    m_strTAPIIV = "Unused";

        /// <summary>
        /// -1 means no success in the current run. StartOperation resets it, and the success paths
        /// in EventsHandlerSensor and EventHandler_GUI set it to 1.
        /// </summary>
        private int m_nAuthenticationCode = -1;


        /// <summary>
        /// Class Constructor
        /// It will initialize required variables
        /// </summary>
        public CAuthenticationManagerForTAPI(string strKey, string strIV)
        {
            // Any exception while building the helpers is swallowed, so a failed construction
            // leaves the data manager or message handler null, and later calls then fail inside
            // their own try blocks.
            try
            {
                this.m_objAuthenticationDataManager = new CAuthenticationDataManager();
                // Priority passed to every StartAuthenticationTransaction call made by this
                // instance.
                this.m_ucPriority = 50;
                // These constructor values last only until the first sensor start; StartOperation
                // and ReStartOperation replace both with random strings before each start.
                this.m_strKey = strKey;
                this.m_strIV = strIV;
                this.m_objmessageHandler = new AUTHWindowsMessageHandler();
            }
            catch (Exception e) 
            {

            }
        }

		/// <summary>
		/// Returns -1 until a success path in the current run sets 1; read it after a blocking
		/// StartTransaction returns.
		/// </summary>
		public int GetAuthenticationResult()
		{
			return m_nAuthenticationCode;
		}
        /// <summary>
        /// The exceptions raised here for a running transaction, null data or the wrong type are
        /// caught by this method's own catch and only logged, so the caller returns normally
        /// without any transaction having started.
        /// </summary>
        public override void StartTransaction(CTransactionData objTransactionData)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering StartTransaction()");
            }
            try
            {
                if (!InProgress)
                {
                    if (objTransactionData != null)
                    {
                        Type objTypeOfTransactionData = objTransactionData.GetType();
                        // Compares exact runtime types, so a subclass of CTransactionDataForTAPI
                        // is rejected. If Type.GetType cannot resolve the name it returns null,
                        // and the comparison fails as well.
                        Type objTypeOfCTransactionDataForTAPI = System.Type.GetType("SyraRia.AUTH.CTransactionDataForTAPI");
                        if (objTypeOfTransactionData == objTypeOfCTransactionDataForTAPI)
                        {
                            m_objTransactionDataForTAPI = (CTransactionDataForTAPI)objTransactionData;

                            // Dispatcher of the calling thread, kept only so StartOperation and
                            // StopOperation can log which thread called in.
                            m_primaryDispatcher = Dispatcher.CurrentDispatcher;

                            if (m_Logger != null)
                            {
                                m_Logger.Trace("Current Thread ID in StartTransaction(): " + Thread.CurrentThread.ManagedThreadId);
                                m_Logger.Trace("Current Thread Aprtment State in StartTransaction(): " + Thread.CurrentThread.GetApartmentState().ToString());
                            }

                            if (m_primaryDispatcher != null)
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Trace("Primary Dispatcher Thread ID in StartTransaction(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                                    m_Logger.Trace("Primary Dispatcher Thread Aprtment State in StartTransaction(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                                }
                            }
                            else
                            {
                                if (m_Logger != null)
                                    m_Logger.Trace("Primary Dispatcher Thread in StartTransaction() is Dead");
                            }

                            if (m_objTransactionDataForTAPI.IsBlocking == true)
                            {
                                if (m_Logger != null)
                                    m_Logger.Trace("Blocking call");

                                // The dialog runs on a dedicated STA thread, as WPF UI requires.
                                // Join holds the caller until StartOperation has finished,
                                // including the dialog closing and cleanup, so the transaction
                                // data already holds the result on return.
                                Thread objThread = new Thread(StartOperation);
                                objThread.SetApartmentState(ApartmentState.STA);
                                objThread.Start();
                                objThread.Join();
                            }
                            else
                            {
                                if (m_Logger != null)
                                    m_Logger.Trace("NonBlocking call");

                                // Returns at once; the caller learns the outcome through
                                // NotifyUpdateToController at the end of StartOperation.
                                StartOperationInBackGround();
                            }

                        }
                        else
                        {
                            if (m_Logger != null)
                                m_Logger.Error("Cannot Convert CTransactionData into CTransactionDataForTAPI");

                            throw new InvalidCastException("Cannot Convert CTransactionData into CTransactionDataForTAPI");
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
            catch (Exception ex)
            {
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
        /// Runs on the thread that owns the dialog. It resets per-run state, starts the sensor or a
        /// null transaction, shows the dialog, and after it closes aborts any live sensor
        /// transaction, reports the outcome and cleans up in finally. The catch block makes sure a
        /// cancellation is reported once if an error struck before the normal report.
        /// </summary>
        protected override void StartOperation()
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering StartOperation()");
            }
            
            int nTemplateIndex = 0;
            bool bNotified = false;
            try
            {

				// Clears the previous run's code, outcome and success event so that none of them
				// carries into this run.
				m_nAuthenticationCode = -1;
				this.m_eTransactionEvent = eOAEEventType.OAE_Event_Other;
				this.m_objAuthEvent = null;
				
				// Set before the sensor starts so that StopTransaction, which checks InProgress,
				// can act while the dialog is open; the finally block clears it.
				m_bTransactionInProgress = true;
				
				// Dispatcher of this thread, which will own the dialog; StopOperation compares
				// against it and posts work to it.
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

                #region Code from MSIdentAuthenticationProvider

                // The sensor is initialized before the handlers are attached, and the Container
                // must exist before the GUI handler is attached to its VerifyUC; the finally block
                // undoes both in reverse.
                m_isensor = COAE.GetInstance();
                m_isensor.Initialize();

                m_GUIContainer = new Container();

                m_isensor.OAEUpdates += new OAEEventHandler(this.EventsHandlerSensor);
                m_GUIContainer.VerifyUC.GUIUpdate += new GUIEventsDelegate(EventHandler_GUI);
                
                if (m_isensor.IsSensorConnected() == true) 
                {
					//Get Sensor Property
					m_isensor.GetSensorProperty(out m_bIsSensorSecurity, out m_bIsSecuritySensorInitialized);
					if (m_Logger != null)
					{
						m_Logger.Trace(("m_isensor.GetSensorProperty() SensorSecurity: " + m_bIsSensorSecurity.ToString()));
						m_Logger.Trace(("m_isensor.GetSensorProperty() SecuritySensorInitialized: " + m_bIsSecuritySensorInitialized.ToString()));
					}

					// Picks the template source: empty for PAMSDK, empty for a secure and
					// initialized sensor, otherwise the templates stored for the requested user
					// and domain.
					if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType()) 
					{
						m_lstFingerTemplates = new List<FingerTemplate>();
					}
					else if (m_bIsSensorSecurity == true && m_bIsSecuritySensorInitialized == true) 
					{
						m_lstFingerTemplates = new List<FingerTemplate>();
					}
                    else
                    {
                        // Both branches make the same call. The product ID and custom ID test
                        // matters later, for the password source and for template updates.
                        if ((COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632) && InstallationUtilities.GetCustomID() == 1)
                        {
                            m_objAuthenticationDataManager.GetUserFingerTemplates((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain), out m_lstFingerTemplates);

                        }
                        else
                        {
                            m_objAuthenticationDataManager.GetUserFingerTemplates((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain), out m_lstFingerTemplates);
                        }
                    }
					
					if (m_Logger != null)
						m_Logger.Trace("m_isensor.IsSensorConnected() return true");

                    // A fresh 16-character key and 8-character IV are made for each sensor start.
                    // The success handler decrypts user, domain and password with these fields, so
                    // they must hold the values handed to the sensor for the transaction that
                    // reports success.
                    RandomStr objRandomStr = new RandomStr();
                    m_strKey = objRandomStr.GetRndStrOnlyFor(16, true, true);
                    m_strIV = objRandomStr.GetRndStrOnlyFor(8, true, true);
                    // The fourth argument is false on this first start and true in
                    // ReStartOperation.
                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority, false, m_strKey, m_strIV);

                    nTemplateIndex = (int)StringId.TSVerifyUCDialog_Swipe;
	
					// With no templates, the opening prompt uses the UNE string instead of the
					// swipe text.
					if( 0 == m_lstFingerTemplates.Count ) 
					{
						nTemplateIndex = (int)StringId.m_TSAUTH_OAEUpdate_UNE;
					}
					// If GetUserFingerTemplates left the list null, Count throws here and the
					// catch block reports a cancellation.
					CAbstractAuthenticationManager.m_Logger.Fatal("m_lstFingerTemplates.Count = " + m_lstFingerTemplates.Count);
                    // The code after ShowDialog treats its return as the end of user interaction;
                    // StopOperation ends it by closing the container.
                    m_GUIContainer.ShowAuthenticationDialogs(2);
                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, nTemplateIndex, AuthManager.AuthWebLogon, true);
                    m_GUIContainer.ShowDialog();
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("m_isensor.IsSensorConnected() return false");
                    }
					// With no sensor, a null transaction is started and the UNE prompt is shown,
					// so only the typed-password path in the dialog can succeed.
					m_bIsSensorConnected = false;
					m_isensor.StartNullTransaction();
                    nTemplateIndex = (int)StringId.m_TSAUTH_OAEUpdate_UNE;
                    m_GUIContainer.ShowAuthenticationDialogs(2);
                    m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, nTemplateIndex, AuthManager.AuthWebLogon, true);
                    m_GUIContainer.ShowDialog(); 
                }

				// A sensor transaction still running after the dialog closed is aborted. The
				// outcome becomes cancelled unless a success was already recorded.
				if (m_isensor.IsTransactionInProgress() == true)
				{
					if (this.m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
					{
						this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
					}
					if (m_Logger != null)
						m_Logger.Trace("Abort Current Transaction");

					m_isensor.AbortTransaction();
				}

				// The result fields are written before the controller is notified. bNotified is
				// set before the notify call, so an exception thrown by the notify does not
				// trigger a second, cancelled report in the catch block.
				OnAuthenticationEvent();
				bNotified = true;
				NotifyUpdateToController();
			
                #endregion

            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StartOperation(): " + ex.Message);
                }
                // An error before the normal report still gives the caller a cancelled result and
                // a notification.
                if (!bNotified)
                {
                    this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    this.OnAuthenticationEvent();
                    this.NotifyUpdateToController();
                }
            }
            finally
            {
				// Runs on every exit. It clears the in-progress flag, broadcasts the end message,
				// detaches both handlers and uninitializes the sensor. Once the fields are null,
				// the handlers and ReStartOperation can no longer work.
				m_bTransactionInProgress = false;
                this.m_objmessageHandler.FireAUTHEndSystemWideMessage();
                if (m_GUIContainer != null)
                {
                    // Removal with a new delegate instance works because delegates compare equal
                    // by target and method.
                    m_GUIContainer.VerifyUC.GUIUpdate -= new GUIEventsDelegate(EventHandler_GUI);
                    m_GUIContainer.VerifyUC = null;
                    m_GUIContainer = null;
                }


                if (m_isensor != null)
                {
                    m_isensor.OAEUpdates -= new OAEEventHandler(this.EventsHandlerSensor);
                    m_isensor.UnInitialize();
                    m_isensor = null;
                }

                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting StartOperation()");
                }
            }

        }

        /// <summary>
        /// Method to perform transaction after staring transaction process 
        /// </summary>
        protected override void ReStartOperation()
        {
            // Starts the sensor again inside a running dialog, after a wrong user, a wrong
            // password or reveal mode, and when the dialog regains focus. It reloads the
            // templates, makes a new key and IV, starts with the restart flag true and hides the
            // verify circle. It does nothing when the sensor is not connected, and it leaves
            // m_eTransactionEvent and the counter unchanged. Outside a StartOperation run the null
            // sensor throws, and the error is only logged.
            try
            {
                if (m_Logger != null)
                    m_Logger.Trace("Entering ReStartOperation()");

                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in ReStartOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in ReStartOperation(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }

                #region Code from MSIdentAuthenticationProvider

                if (m_isensor.IsSensorConnected() == true) 
                {
					if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType()) 
					{
						m_lstFingerTemplates = new List<FingerTemplate>();
					}
					else if (m_bIsSensorSecurity == true && m_bIsSecuritySensorInitialized == true) 
					{
						m_lstFingerTemplates = new List<FingerTemplate>();
					}
					else
					{
                        if ((COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632) && InstallationUtilities.GetCustomID() == 1)
						{
							m_objAuthenticationDataManager.GetUserFingerTemplates((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain), out m_lstFingerTemplates);
							
						}
						else
						{
							m_objAuthenticationDataManager.GetUserFingerTemplates((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain), out m_lstFingerTemplates);
						}
						
					}
					
					if (m_Logger != null)
						m_Logger.Trace("m_isensor.IsSensorConnected() return true");

                    RandomStr objRandomStr = new RandomStr();
                    // The key and IV are replaced, so only events from this new sensor transaction
                    // decrypt correctly in the success handler.
                    m_strKey = objRandomStr.GetRndStrOnlyFor(16, true, true);
                    m_strIV = objRandomStr.GetRndStrOnlyFor(8, true, true);
                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority, true, m_strKey, m_strIV);
			
					
					m_GUIContainer.HideVerifyCircle();
                }
                #endregion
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
        /// Handles each sensor event while the dialog is open. It updates the prompt and the
        /// failure counter, and in the success case decrypts the returned identity, compares it
        /// with the requested user, fixes the password source, and either ends the transaction or
        /// restarts the sensor. Exceptions are logged and the event is dropped.
        /// </summary>
        protected override void EventsHandlerSensor(SyraRia.OAE.Domain.OAEEvent objSensorEvent)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering EventsHandlerSensor()");
            }
            int nFingerIndex = 0;
			byte[] UserNameFromSensor = null;
			byte[] DomainNameFromSensor = null;
			byte[] PasswordFromSensor = null;

            CPasswordManager objPasswordManager = new CPasswordManager();
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in EventsHandlerSensor(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in EventsHandlerSensor(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }

                if (m_Logger != null)
                    m_Logger.Trace("Sensor Message: " + objSensorEvent.EventDescription);

                switch (objSensorEvent.EventType)
                {
                    case eOAEEventType.OAE_Event_SensorRemoved:
						// Marking the sensor as gone lets the next SensorDetected event put the
						// swipe prompt back.
						m_bIsSensorConnected = false;
						nFingerIndex = (int)StringId.m_TSAUTH_OAEUpdate_SUP;
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, nFingerIndex, AuthManager.AuthWebLogon, true);
                        break;
                    case eOAEEventType.OAE_Event_SensorDetected:
                        // A detection while already connected changes nothing.
                        if (m_bIsSensorConnected == false)
                        {
							nFingerIndex = (int)StringId.TSVerifyUCDialog_Swipe;
							m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, nFingerIndex, AuthManager.AuthWebLogon);
                            m_bIsSensorConnected = true;	
                        }
                        break;
                    case eOAEEventType.OAE_Event_BeginSample:
                        m_GUIContainer.ShowVerifyCircle();
                        break;
                    case eOAEEventType.OAE_Event_Duplicate_Enrollment:
                        if (m_Logger != null)
                            m_Logger.Trace("Event : Duplicate Swipe");

                        nFingerIndex = (int)StringId.EnrlPanel_swipeDuplicate;
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, (int)nFingerIndex, AuthManager.AuthWebLogon);
                        break;
                    case eOAEEventType.OAE_Event_BadSwipe:
                        if (m_Logger != null)
                            m_Logger.Trace("Event : BadSwipe");

                        // Only too-short and too-fast feedback pick a message; any other feedback
                        // leaves nFingerIndex at 0, and that value is passed to the dialog.
                        switch (objSensorEvent.UsageFeedback)
                        {
                            case eUsageFeedback.UsageFeedback_SwipeTooShort:
                                nFingerIndex = (int)StringId.EnrlPanel_swipeTooShort;
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooFast:
                                nFingerIndex = (int)StringId.EnrlPanel_swipeTooFast;
                                break;

                            //VCMW internal CBM mode. Not used in public SDK.

                                // ESD Events.
                                //

                            default:
                                break;
                        };

                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, nFingerIndex, AuthManager.AuthWebLogon);

						// Shares the counter with the no-match paths; the third failure in a row
						// plays the swipe video and starts the count again.
						this.m_NotAuthenticateNum ++;
						if (m_NotAuthenticateNum == 3)
						{
							this.m_NotAuthenticateNum = 0;
							m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
						}

						

                        break;

                    // Set Onsensor
                    case eOAEEventType.OAE_Event_OperationQueued:
                        // The queue, delay, preemption, flash and WBF cases only log and do not
                        // change the outcome or the prompt.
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

                    // WBF Event
                    case eOAEEventType.OAE_Event_WBFEvent_InvalidBioUnitID:
                        if (m_Logger != null)
                            m_Logger.Trace("WBF Event : Invalid BioUnitID");

                        break;

                    // Public Event
                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:
                        if (m_Logger != null)
                            m_Logger.Trace("Event : Authentication Successful");

                        // Success is recorded before the identity check; a mismatch or a wrong
                        // password below overwrites it with OperationNoMatch.
                        this.m_eTransactionEvent = objSensorEvent.EventType;
						this.m_objAuthEvent = (OAEAuthenticationEvent)objSensorEvent;
                        m_bIsNeedOverridePWD = false;

                        try
                        {
                            if (m_Logger != null)
                                m_Logger.Trace("Decrypt Transactions Data Start-->");
                            // User, domain and password come back from the sensor encrypted with
                            // the current key and IV. A decryption failure is logged, and the
                            // identity check below then runs on whatever the outputs hold.
                            CAesEncrypt aesencrypt = new CAesEncrypt();
							aesencrypt.DecryptByteFromByte(this.m_objAuthEvent.UserName, m_strKey, m_strIV, out UserNameFromSensor);
							aesencrypt.DecryptByteFromByte(this.m_objAuthEvent.DomainName, m_strKey, m_strIV, out DomainNameFromSensor);
							aesencrypt.DecryptByteFromByte(this.m_objAuthEvent.Password, m_strKey, m_strIV, out PasswordFromSensor);
							
                            
                        }
                        catch (Exception ex)
                        {
                            if (m_Logger != null)
                                m_Logger.Error("Exception Occured in Decrypt Transactions Data: " + ex.Message);

                            
                        }
                        finally
                        {
                            if (m_Logger != null)
                                m_Logger.Trace("Decrypt Transactions Data Over<--");
                        }

                        // Check if Identified User EquelTo Current User who will avail TAPI
                        if (GetStringSafe(m_objTransactionDataForTAPI.UserName).ToLower() != GetStringSafe(UserNameFromSensor).ToLower() ||
                            GetStringSafe(m_objTransactionDataForTAPI.Domain).ToLower() != GetStringSafe(DomainNameFromSensor).ToLower())
                        {
                            // Not a Same User; So Not Identified
                            if (m_Logger != null)
                                m_Logger.Trace("Not Current User");

                            // Reached when the decrypted user or domain differs from the requested
                            // one after ToLower on both sides. Example: requested "User1" and
                            // "DOM" match sensor values "user1" and "dom"; "user2" does not. The
                            // wrong user counts as a failure and the sensor restarts.
                            nFingerIndex = (int)StringId.m_TSAUTH_OAEUpdate_NOMATCH;
                            m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, (int)nFingerIndex, AuthManager.AuthWebLogon);

                            this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;
							this.m_NotAuthenticateNum ++;
							if (m_NotAuthenticateNum == 3)
							{
								this.m_NotAuthenticateNum = 0;
								m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
							}
                            this.ReStartOperation();
                        }
                        else
                        {

							// The password comes from the sensor for PAMSDK, for a secure
							// initialized sensor, or for the two listed product IDs with custom ID
							// 1. Otherwise the data manager supplies it and the text is stored as
							// UTF-16 bytes.
							if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType()) 
							{
								this.m_objTransactionDataForTAPI.Password = PasswordFromSensor;
							}
							else if (m_bIsSensorSecurity == true && m_bIsSecuritySensorInitialized == true) 
							{
								this.m_objTransactionDataForTAPI.Password = PasswordFromSensor;
							}
							else
							{
                                if ((COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632) && InstallationUtilities.GetCustomID() == 1)
								{
									this.m_objTransactionDataForTAPI.Password = PasswordFromSensor;
									
								}
								else
								{
									string strPassword = "";
									m_objAuthenticationDataManager.GetUserPassword((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain), out strPassword);
									this.m_objTransactionDataForTAPI.Password =  Encoding.Unicode.GetBytes(strPassword);
								}
								
							}
							
							// An updated template is saved only when the sensor is not secure, the
							// event names a template (index not -1), the product ID and custom ID
							// test fails, and the installation setting is 1. A save error is
							// logged and does not affect authentication.
							if (m_bIsSensorSecurity == false && this.m_objAuthEvent.UpdatedTemplateIndex != -1)
							{
								if (m_Logger != null)
									m_Logger.Trace("Identify updated template, we need save the updated template (index)to HDD: " + this.m_objAuthEvent.UpdatedTemplateIndex.ToString());//tapi

                                if (!((COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632) && InstallationUtilities.GetCustomID() == 1))
                                {
                                    try
                                    {
                                        if (InstallationUtilities.GetEnableUpdateTemplate() == 1)
                                        {
                                            if (m_Logger != null)
                                                m_Logger.Trace("UpdateTemplate enabled");//tapi

                                            this.m_objAuthenticationDataManager.SaveUpdatedTemplateToHDD(m_objAuthEvent.UpdatedFingerTemplate);
                                        }
                                        else
                                        {
                                            if (m_Logger != null)
                                                m_Logger.Trace("UpdateTemplate disabled");//tapi
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        if (m_Logger != null)
                                            m_Logger.Error("Exception Occured in UpdateTemplate: " + ex.Message);
                                    }
                                }
							}
							
							
							// An identity match resets the failure counter.
							this.m_NotAuthenticateNum = 0;
							if (eSDKType.ST_PAMSDK == m_isensor.GetSDKType()) 
							{
                                //tapi
                                this.m_nAuthenticationCode = 1;
                                // PAMSDK skips the password check. The handler detaches so that no
                                // further sensor events arrive, and StopTransaction closes the
                                // dialog, leaving AuthenticationSuccessful as the outcome.
                                this.m_isensor.OAEUpdates -= new OAEEventHandler(this.EventsHandlerSensor);
                                this.StopTransaction();
							}
							else
							{
								// In normal mode, a result of 1 from IsPasswordCorrect completes
								// the transaction. Any other result turns the outcome into
								// NoMatch, lets CheckUserAndUpdatedPassword decide whether to ask
								// for a new password, and restarts the sensor.
								if (!this.m_GUIContainer.VerifyUC.bRevealPWDStatus)
								{
									int nUserAndPassword = objPasswordManager.IsPasswordCorrect((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Password), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain));
									if (nUserAndPassword == 1)
									{
										//tapi
										this.m_nAuthenticationCode = 1;
										this.m_isensor.OAEUpdates -= new OAEEventHandler(this.EventsHandlerSensor);
                                        this.StopTransaction();
									}
									else
									{
                                        this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;

										CheckUserAndUpdatedPassword((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain), (string)GetStringSafe(m_objTransactionDataForTAPI.Password));
										this.ReStartOperation();
									}
								}
								else
								{
                                    // In reveal mode a correct password is shown in the dialog
                                    // instead of ending the transaction; a wrong one shows a hint.
                                    // In both cases the outcome becomes NoMatch and the sensor
                                    // restarts, so the dialog stays open.
                                    int nUserAndPassword = objPasswordManager.IsPasswordCorrect((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Password), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain));
									if (nUserAndPassword == 1)
									{
                                        nFingerIndex = (int)StringId.m_TSAUTH_OAEUpdate_REVEALPWDSUCCESS;
										m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, (int)nFingerIndex, AuthManager.AuthWebLogon);

										m_GUIContainer.VerifyUC.DisplayRevealPWDMessage((string)GetStringSafe(m_objTransactionDataForTAPI.Password), true);
										m_GUIContainer.VerifyUC.bRevealPWDSuccessStatus = true;
										Mui.SetString(m_GUIContainer.VerifyUC.btnRevealPWD, StringId.WebSiteLogonPanelHidePassword);
										m_GUIContainer.VerifyUC.strPassword = (string)GetStringSafe(m_objTransactionDataForTAPI.Password);
									}
									else
									{
                                        nFingerIndex = (int)StringId.m_TSAUTH_OAEUpdate_REVEALPWD_Hint3;
										m_GUIContainer.VerifyUC.DisplayRevealPWDMessage(nFingerIndex);
									}

                                    this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationNoMatch;
									this.ReStartOperation();
								}
							}
							
                        }
                        break;
                    // A sensor cancellation detaches the handler, marks the GUI as cancelled and
                    // closes the dialog. GUI_GETFOCUS later attaches the handler again and clears
                    // that mark.
                    case eOAEEventType.OAE_Event_OperationCancelled:
						this.m_NotAuthenticateNum = 0;
                        //tapi
                        m_isensor.OAEUpdates -= new OAEEventHandler(this.EventsHandlerSensor);
						this.m_eTransactionEvent = objSensorEvent.EventType;

                        this.m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled = true;//tapi
                        if (m_Logger != null)
                            m_Logger.Trace("bTransactionDForFPRCancelled:" + this.m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled.ToString());

                        this.StopTransaction();
                        break;
                    // Only records the failure; OnAuthenticationEvent has no case for it, so the
                    // transaction data is not changed.
                    case eOAEEventType.OAE_Event_AuthenticationFailure:
						this.m_NotAuthenticateNum = 0;
						this.m_eTransactionEvent = objSensorEvent.EventType;
                        break;
                    // A sensor-side no-match updates the counter and the prompt but leaves
                    // m_eTransactionEvent as it was.
                    case eOAEEventType.OAE_Event_OperationNoMatch:
						this.m_NotAuthenticateNum ++;
						if (m_NotAuthenticateNum == 3)
						{
							this.m_NotAuthenticateNum = 0;
							m_GUIContainer.PlaySwipeVedio(AuthDialogs.VerifyDialog);
						}
						nFingerIndex = (int)StringId.m_TSAUTH_OAEUpdate_NOMATCH;
                        m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, nFingerIndex, AuthManager.AuthWebLogon);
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
                {
                    m_Logger.Trace("Exiting EventsHandlerSensor()");
                }
            }
        }

        /// <summary>
        /// Stops Transaction Process
		/// This Stop method just decide weather there is any transaction in progress of not.
		/// StopSensorOperator stop transaction on sensor
        /// </summary>
        public override void StopTransaction()
        {
            // Acts only while InProgress is true and otherwise just logs; StopOperation does the
            // actual closing.
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering StopTransaction method");
                }

                if (InProgress)
                {
                    StopOperation(); 
                }
                else
                {
                    if (m_Logger != null)
                         m_Logger.Error("No Transaction in progress");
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
        /// A caller on another thread re-posts this method to the dialog's dispatcher and returns.
        /// On the dialog thread it closes the container, which lets StartOperation continue past
        /// ShowDialog. The comparison dereferences m_secondaryDispatcher, so a null dispatcher
        /// throws, and the error is only logged.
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

                if (Thread.CurrentThread.ManagedThreadId != m_secondaryDispatcher.Thread.ManagedThreadId)
                {
                    if (m_Logger != null)
                        m_Logger.Trace("Invoke Required");

                    // BeginInvoke does not wait, so StopTransaction can return before the dialog
                    // has actually closed.
                    m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadSwitchDelegate(StopOperation));
                }
                else
                {
                    if (m_Logger != null)
                        m_Logger.Trace("Invoke not Required");
                    if (m_GUIContainer != null)
                        m_GUIContainer.Close();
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
        /// Returns the caller's own object, which holds the result fields once the run ends.
        /// </summary>
        protected override CTransactionData GetTransactionData()
        {
            return m_objTransactionDataForTAPI;
        }
        /// <summary>
        /// Handles dialog events: a completed password entry, a regained focus, closing through the
        /// window cross, and a closed dialog. Like the sensor handler, it needs the sensor and
        /// container of a running StartOperation.
        /// </summary>
        protected override void EventHandler_GUI(int intEventCode, string strData)
        {
            if (m_Logger != null)
            {
                m_Logger.Trace("Entering EventHandler_GUI()");
            }

            CPasswordManager objPasswordManager = new CPasswordManager();
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in EventHandler_GUI(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in EventHandler_GUI(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }
                // For a completed entry, the typed password is stored as UTF-16 bytes in the
                // transaction data and checked. A result of 1 succeeds, 2 shows the lockout
                // message, an empty entry with any other result shows the empty-password text, and
                // anything else shows the incorrect-password text.
                if (intEventCode == (int)GUIEvent.GUI_COMPLETED)
                {
                    // Here strData field is Password
                    m_objTransactionDataForTAPI.Password = Encoding.Unicode.GetBytes(strData);
                    int nRetCode = objPasswordManager.IsPasswordCorrect((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Password), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain));
                    if (nRetCode == 1)//The user and password are all correct
                    {
                        this.m_eTransactionEvent = eOAEEventType.OAE_Event_AuthenticationSuccessful;
						this.m_nAuthenticationCode = 1;
						// When CheckUserAndUpdatedPassword earlier asked for a new password, the
						// verified password is written back: to the sensor for a secure
						// initialized sensor or the listed product IDs with custom ID 1, and to
						// the data store otherwise.
						if (m_bIsNeedOverridePWD == true)
						{
							if (m_bIsSensorSecurity == true && m_bIsSecuritySensorInitialized == true) 
							{
								COAE.GetInstance().UpdatePassword((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain), (string)GetStringSafe(m_objTransactionDataForTAPI.Password), (bool)m_bIsSensorSecurity);
							}
							else
							{
                                if ((COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632) && InstallationUtilities.GetCustomID() == 1)
								{
									// For the listed product IDs, a running sensor transaction is
									// aborted before the sensor password is updated. Because the
									// outcome was set to success just before, the inner check
									// leaves it as success.
									if (m_isensor.IsTransactionInProgress() == true)
									{
										if (this.m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
										{
											this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
										}
										
										m_isensor.AbortTransaction();
									}
									COAE.GetInstance().UpdatePassword((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain), (string)GetStringSafe(m_objTransactionDataForTAPI.Password), (bool)m_bIsSensorSecurity);
								}
								else
								{
									m_objAuthenticationDataManager.UpdatePasswordInDataStore((string)GetStringSafe(m_objTransactionDataForTAPI.UserName), (string)GetStringSafe(m_objTransactionDataForTAPI.Domain), (string)GetStringSafe(m_objTransactionDataForTAPI.Password));
								}
								
							}
							m_bIsNeedOverridePWD = false;
						}
				
                        this.StopTransaction();
                    }
                    else if (nRetCode == 2)
                    {
                        m_GUIContainer.VerifyUC.ShowMessage((int)StringId.PasswordDialog_AccountLockedOut);
                    }
                    else if (strData == "")
                    {
                        m_GUIContainer.VerifyUC.ShowMessage((int)StringId.TSVerifyUCDialog_EmptyPassword);
                    }
                    else
                    {
                        m_GUIContainer.VerifyUC.ShowMessage((int)StringId.PasswordDialog_PwdInCorrect);
                    }
                    
                }
                else if (intEventCode == (int)GUIEvent.GUI_GETFOCUS)
                {
                    
                    // Regaining focus attaches the sensor handler again, since the cancellation
                    // case detached it, and restarts the sensor.
                    m_isensor.OAEUpdates += new OAEEventHandler(this.EventsHandlerSensor);
                    this.ReStartOperation();

                    m_GUIContainer.VerifyUC.bTransactionDForFPRCancelled = false;//tapi
                }
                else if (intEventCode == (int)GUIEvent.GUI_CLOSE_BY_USER_CROSS)
                {
                    // Closing with the window cross only marks a cancellation, unless a success is
                    // already recorded; the dialog's own closing ends the run.
                    if (this.m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                    {
                        this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    }
                }
                else if (intEventCode == (int)GUIEvent.GUI_CLOSED)
                {
                    
                    // The closed event sets the outcome to cancelled without checking it first,
                    // then stops the transaction.
                    this.m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    this.StopTransaction();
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
        /// Maps the outcome to result fields: cancelled writes the abort values and success writes
        /// the success values. Any other outcome leaves the transaction data exactly as it was, so
        /// after a NoMatch the caller sees the previous values.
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

                        this.OnAbortEvent();
                        break;
                    case eOAEEventType.OAE_Event_AuthenticationSuccessful: 

                        this.OnSuccessEvent();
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

        protected override void OnSuccessEvent()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnSuccessEvent()");
                }

                // The finger is copied only when a sensor success event was stored; a password
                // success from the dialog keeps the earlier FingerID.
                if (this.m_objAuthEvent != null)
                {
                    this.m_objTransactionDataForTAPI.FingerID = (int)this.m_objAuthEvent.AuthenticatedUserFinger;
                }

                this.m_objTransactionDataForTAPI.AuthenticationCodes = UserAuthenticationCodes.Success;
                this.m_objTransactionDataForTAPI.Description = "User Identified successfully";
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

        protected override void OnAbortEvent()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering OnAbortEvent()");
                }

                // An abort clears the password bytes and sets FingerID to -1, so no credential
                // from a failed run is handed back.
                this.m_objTransactionDataForTAPI.AuthenticationCodes = UserAuthenticationCodes.Abort;
                this.m_objTransactionDataForTAPI.Password = null;
                this.m_objTransactionDataForTAPI.FingerID = -1;
                this.m_objTransactionDataForTAPI.Description = "Operating Aborted";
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
		private bool  ReadRegistry (string name, ref int value)
		{
			// Reads an int from HKLM\Software\SyraRia. A missing key or value, or a value that
			// is not a DWORD, returns false and leaves value unchanged.
			try 
			{
				Microsoft.Win32.RegistryKey rkey  = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", false).OpenSubKey("SyraRia", Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree); 
				// The unboxing cast throws for any value that is not a boxed int, and that
				// exception produces the false result.
				value = (int)rkey.GetValue(name);
				rkey.Close();
				return true;
			}
			catch 
			{
				return false;
			}
		}

		private bool WriteRegistry (string name, object value, Microsoft.Win32.RegistryValueKind kind)
		{
			// Writes under HKLM\Software\SyraRia and creates the key if it is absent. This needs
			// write access to HKLM, and any failure returns false.
			try 
			{
				Microsoft.Win32.RegistryKey rkey  = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", true).CreateSubKey("SyraRia", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree); 
				rkey.SetValue(name, value, kind);
				rkey.Close();
				return true;
			}
			catch 
			{
				return false;
			}
		}

        /// <summary>
        /// CheckUserAndUpdatedPassword
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strPassword"></param>
        private void CheckUserAndUpdatedPassword(string strUserName, string strDomain, string strPassword)
        {
            // Runs after a password from the store or sensor failed IsPasswordCorrect. It decides
            // whether the user is asked to type a new password, which sets m_bIsNeedOverridePWD
            // for EventHandler_GUI, or is shown the lockout message. It shows nothing for domain
            // users on the local machine or for unknown accounts.
            if (m_Logger != null)
                m_Logger.Trace("Entering CheckUpdatedPassword()");
            bool bIsDomainUserOnLocalMachine;
            CPasswordManager objPasswordManager = new CPasswordManager();
            try
            {
                // Only a result of 1 here marks the user as not a domain user on the local
                // machine, and only that case can lead to a prompt.
                if( CPasswordManager.IsCorrectUserOnWGDomain( strUserName, strDomain ) == 1)
                {
                    bIsDomainUserOnLocalMachine = false;
                }
                else
                {
                    bIsDomainUserOnLocalMachine = true;
                }

                // pwd Result code; 1; Password is correct; 
                // 2;User not exist; 
                // 3;User exit but password not ok

                int nPasswordResult = objPasswordManager.IsPasswordCorrect(strUserName, strPassword, strDomain);
                // Results 1 and 3 share the branch that only logs; any other value, including 2,
                // continues into the checks below.
                switch (nPasswordResult) 
                {
                    case 1: 
                    case 3:
                        if (m_Logger != null)
                            m_Logger.Trace("Password got from Enrolment Datastore is correct");

                        break;
                    default:

                        if (m_Logger != null)
                            m_Logger.Trace("Password got from Enrolment Datastore is not correct");

                        if (bIsDomainUserOnLocalMachine == false)
                        {
                            if (m_Logger != null)
                                m_Logger.Trace("bIsDomainUserOnLocalMachine == false");

                            // For an existing account, result 2 shows the lockout text. Any other
                            // result asks for a new password and sets the override flag. Example:
                            // result 0 for an existing user → prompt, flag true, and the next
                            // correct GUI_COMPLETED writes the typed password back.
                            if (objPasswordManager.CheckUserExitence(strUserName, strDomain) == true)
                            {
                                if (m_Logger != null)
                                    m_Logger.Trace("ShowDialog");

                                //tapi
                                if (nPasswordResult == 2)
                                {
                                    this.m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, (int)StringId.PasswordDialog_AccountLockedOut, AuthManager.AuthWebLogon);
                                }
                                else
                                {
                                    m_bIsNeedOverridePWD = true;
                                    this.m_GUIContainer.ShowAuthenticationDialogs(AuthDialogs.VerifyDialog, (int)StringId.m_TSAUTH_OAEUpdate_CHANGEPWD, AuthManager.AuthWebLogon);
                                }
                            }
                            else
                            {
                                if (m_Logger != null)
                                    m_Logger.Trace("CheckUserExitence == false");
                            }

                        }
                        else
                        {
                            if (m_Logger != null)
                                m_Logger.Trace("bIsDomainUserOnLocalMachine == true");
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in CheckUpdatedPassword(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exiting CheckUpdatedPassword()");
            }
        }
    }
}
