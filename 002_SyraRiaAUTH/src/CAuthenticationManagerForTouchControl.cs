/*
 * Runs one fingerprint authentication transaction against the sensor from COAE.GetInstance and
 * returns the result in a CTransactionDataForTouchControl object. StartTransaction checks the
 * input and runs StartOperation either on the calling thread or through the base class's
 * background path. StartOperation subscribes EventsHandlerSensor, starts a sensor transaction with
 * a fresh random key and IV, then blocks in a modal hidden form. A sensor success or failure event
 * records the outcome in m_eTransactionEvent and m_objAuthEvent, then calls StopTransaction, whose
 * StopOperation closes that form on the thread that opened it. StartOperation then encrypts the
 * credentials with the constructor's key and IV, maps the outcome to success or abort and notifies
 * the controller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SyraRia.EDS;
using SyraRia.OAE;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Forms;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace SyraRia.AUTH
{
    /// <summary>
    /// Touch-control authentication manager. The object is reused across transactions:
    /// StartOperation resets the outcome fields at the start of each run.
    /// </summary>
    public class CAuthenticationManagerForTouchControl : CAbstractAuthenticationManager   
    {
        /// <summary>
        /// Sensor interface. StartOperation obtains it, ReStartOperation uses it, and the finally
        /// block of StartOperation reads it to unsubscribe. ReStartOperation relies on
        /// StartOperation having set it first.
        /// </summary>
        private IOAE m_isensor;
        /// <summary>
        /// First flag reported by GetSensorProperty in StartOperation. ReStartOperation and the
        /// success branch of EventsHandlerSensor reuse it without querying again. When this flag
        /// and the next are both true, an empty template list is sent and the decrypted password
        /// from the event is used as is.
        /// </summary>
        private bool m_bIsSensorSecurity;
        private bool m_bIsSecuritySensorInitialized;
        /// <summary>
        /// Templates passed to StartAuthenticationTransaction: empty for an initialized security
        /// sensor, otherwise the enrolled users' templates loaded by
        /// m_objAuthenticationDataManager.
        /// </summary>
        private List<FingerTemplate> m_lstFingerTemplates;
        /// <summary>
        /// Invisible modal form. Its ShowDialog call is what keeps StartOperation waiting until
        /// StopOperation closes it.
        /// </summary>
        private HiddenForm m_HiddenWindow;
        /// <summary>
        /// Success event captured by EventsHandlerSensor. It is reset to null at the start of each
        /// StartOperation, so OnSuccessEvent sets FingerID only when a success event arrived in
        /// this run.
        /// </summary>
        private OAEAuthenticationEvent m_objAuthEvent;
        /// <summary>
        /// Outcome passed from EventsHandlerSensor back to StartOperation. It starts each run as
        /// OAE_Event_Other, and anything other than AuthenticationSuccessful is turned into
        /// OperationCancelled after the form closes.
        /// </summary>
        private eOAEEventType m_eTransactionEvent;
        /// <summary>
        /// Caller's transaction object. It is both input (IsBlocking, credentials to encrypt) and
        /// output (result code, FingerID, description, encrypted credentials).
        /// </summary>
        private CTransactionDataForTouchControl m_objTransactionDataForTouchControl;
        private CAuthenticationDataManager m_objAuthenticationDataManager;

        /// <summary>
        /// Key and IV supplied by the constructor. They encrypt the credentials written back into
        /// the transaction data after the form closes. They are separate from m_strKey/m_strIV,
        /// which secure the traffic with the sensor.
        /// </summary>
        protected string m_strTouchControlKey = "Unused";
        protected string m_strTouchControlIV = "Unused";
        /// <summary>
        /// Sets the priority to 30. StartOperation and ReStartOperation pass that priority to
        /// StartAuthenticationTransaction. Also stores the key and IV that will encrypt the
        /// returned credentials.
        /// </summary>
        public CAuthenticationManagerForTouchControl(string strKey, string strIV)
        {
            try
            {
                m_objAuthenticationDataManager = new CAuthenticationDataManager();
                m_ucPriority = 30;
                m_strTouchControlKey = strKey;
                m_strTouchControlIV = strIV;
            }
            catch (Exception)
            {
               
            }
           
        }


        /// <summary>
        /// Accepts only an idle manager and a non-null argument whose runtime type is exactly
        /// CTransactionDataForTouchControl. The exceptions thrown for the three rejected cases are
        /// caught by this method's own catch and only logged, so the caller sees a normal return
        /// with nothing started.
        /// </summary>
        public override void StartTransaction(CTransactionData objTransactionData)
        {
            if (m_Logger != null) m_Logger.Trace("Entering StartTransaction()");
            try
            {
                if (!InProgress)
                {
                    if (objTransactionData != null)
                    {
                        Type TransactionDataType = objTransactionData.GetType();
                        // Type equality is exact, so an object of a type derived from
                        // CTransactionDataForTouchControl takes the InvalidCastException branch
                        // even though a cast would succeed.
                        Type TransactionDataTypeForTouchControl = Type.GetType("SyraRia.AUTH.CTransactionDataForTouchControl");

                        if (TransactionDataType == TransactionDataTypeForTouchControl)
                        {

                            m_objTransactionDataForTouchControl = (CTransactionDataForTouchControl)objTransactionData;
                            // Records the caller's thread dispatcher. In the blocking case this is
                            // also the thread StartOperation runs on.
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
                                    m_Logger.Trace("Primary Dispatcher Thread in StartTransaction() is Dead");
                            }


                            // A blocking call runs the whole transaction, including the modal
                            // wait, before StartTransaction returns. Otherwise the base class's
                            // background path runs StartOperation.
                            if (m_objTransactionDataForTouchControl.IsBlocking)
                            {
                                if (m_Logger != null) m_Logger.Trace("Blocking call");
                                StartOperation();
                            }
                            else
                            {
                                if (m_Logger != null) m_Logger.Trace("NonBlocking call");
                                StartOperationInBackGround();
                            }
                        }
                        else
                        {
                            if (m_Logger != null) m_Logger.Error("Cannot Convert CTransactionData into CTransactionDataForTouchControl");
                            throw new InvalidCastException("Cannot Convert CTransactionData into CTransactionDataForTouchControl");
                        }
                    }
                    else
                    {
                        if (m_Logger != null) m_Logger.Error("CTransaction Data is null");
                        throw new NullReferenceException("CTransaction Data is null");
                    }
                }
                else
                {
                    if (m_Logger != null) m_Logger.Error("A Trasnaction is already in progress");
                    throw new InvalidOperationException("A Trasnaction is already in progress");
                }              
            }
            catch (Exception ex)
            {
                if (m_Logger != null) m_Logger.Error("Exception Occured in StartTransaction(): " + ex.Message);
            }
            finally 
            {
                if (m_Logger != null) m_Logger.Trace("Exiting StartTransaction()");
            }
        }


        /// <summary>
        /// Core of a transaction. It marks the transaction in progress, starts the sensor
        /// operation, waits in the hidden form's modal loop until StopOperation closes it, then
        /// encrypts the credentials, reports the outcome and notifies the controller. The finally
        /// block always clears the in-progress flag and unsubscribes from sensor events, even if an
        /// exception escapes.
        /// </summary>
        protected override void StartOperation()
        {
            // Set just before NotifyUpdateToController. If that call throws, the catch block must
            // not report a second, cancelled outcome.
            bool bNotified = false;
            try
            {
                if (m_Logger != null) m_Logger.Trace("Entering StartOperation()");
                m_bTransactionInProgress = true;
                m_eTransactionEvent = eOAEEventType.OAE_Event_Other;
                m_objAuthEvent = null;
                // The dispatcher of the thread that will block in ShowDialog. StopOperation
                // compares against this thread and marshals onto it, because the form must be
                // closed from the thread that opened it.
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
                            m_Logger.Trace("Primary Dispatcher Thread in StartOperation() is Dead");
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
                        m_Logger.Trace("Secondry Dispatcher Thread in StartOperation() is Dead");
                }

                // Subscribes before starting any sensor transaction, so events raised right after
                // the start are not missed. The matching unsubscribe in the finally block uses a
                // new delegate on the same instance method, which delegate equality treats as the
                // same handler.
                m_isensor = COAE.GetInstance();
                m_isensor.Initialize();
                m_isensor.OAEUpdates += new OAEEventHandler(EventsHandlerSensor);

                if (m_isensor.IsSensorConnected())
                {
                    m_isensor.GetSensorProperty(out m_bIsSensorSecurity, out m_bIsSecuritySensorInitialized);

                    if (m_Logger != null) 
                    {
                        m_Logger.Trace("m_isensor.GetSensorProperty() SensorSecurity: " + m_bIsSensorSecurity.ToString());
                        m_Logger.Trace("m_isensor.GetSensorProperty() SecuritySensorInitialized: " + m_bIsSecuritySensorInitialized.ToString());
                    }
           
                    // An initialized security sensor gets an empty template list. Any other sensor
                    // gets the enrolled users' templates from the data manager.
                    if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        if ((COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632) && InstallationUtilities.GetCustomID() == 1)
                        {
                            m_objAuthenticationDataManager.GetEnrolledUsersTemplates(out m_lstFingerTemplates);
                        }
                        else
                        {
                            m_objAuthenticationDataManager.GetEnrolledUsersTemplates(out m_lstFingerTemplates);
                        }
                      
                    }
                    
                   

                    if (m_Logger != null) m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    // New random key and IV strings for every transaction, with arguments 16 and
                    // 8. The sensor uses them for the credentials in its success event, and
                    // EventsHandlerSensor decrypts those credentials with the same m_strKey and
                    // m_strIV.
                    RandomStr objRandomStr = new RandomStr();
                    m_strKey = objRandomStr.GetRndStrOnlyFor(16, true, true);
                    m_strIV = objRandomStr.GetRndStrOnlyFor(8, true, true);
                    
                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority, false, m_strKey, m_strIV);
                }
                else
                {
                    if (m_Logger != null) m_Logger.Trace("m_isensor.IsSensorConnected() return false");
                    // With no sensor connected, a null transaction is started and the modal wait
                    // below still happens. A later SensorStatus event can start the real
                    // transaction through ReStartOperation.
                    m_isensor.StartNullTransaction();
                }

                // The form is sized to zero, borderless, kept off the taskbar and hidden, so
                // ShowDialog only provides a modal message loop on this thread. The loop keeps
                // running until StopOperation calls Close.
                m_HiddenWindow = new HiddenForm();
                m_HiddenWindow.Width = 0;
                m_HiddenWindow.Height = 0;
                m_HiddenWindow.FormBorderStyle = FormBorderStyle.None;
                m_HiddenWindow.ShowInTaskbar = false;
                m_HiddenWindow.Hide();
                m_HiddenWindow.Visible = false;

                m_HiddenWindow.ShowDialog();

                #region Encrypt Transactions Data

                // Runs for every outcome once the form has closed. On success it encrypts the
                // plaintext credentials EventsHandlerSensor stored; otherwise it encrypts whatever
                // the caller supplied. The three fields are assigned only after all three
                // encryptions succeed, so a failure leaves every field unchanged.
                try
                {
                    if (m_Logger != null) m_Logger.Trace("Encrypt Transactions Data Start-->");
                    CAesEncrypt encrypt = new CAesEncrypt();
                    byte[] encryptedDomain = null;
                    byte[] encryptedUser = null;
                    byte[] encryptedPassword = null;

                    encrypt.EncryptByteToByte(m_objTransactionDataForTouchControl.UserName, m_strTouchControlKey, m_strTouchControlIV, out encryptedUser);
                    encrypt.EncryptByteToByte(m_objTransactionDataForTouchControl.Domain, m_strTouchControlKey, m_strTouchControlIV, out encryptedDomain);
                    encrypt.EncryptByteToByte(m_objTransactionDataForTouchControl.Password, m_strTouchControlKey, m_strTouchControlIV, out encryptedPassword);

                    m_objTransactionDataForTouchControl.UserName = encryptedUser;
                    m_objTransactionDataForTouchControl.Domain = encryptedDomain;
                    m_objTransactionDataForTouchControl.Password = encryptedPassword;

                }
                catch (Exception ex)
                {
                    if (m_Logger != null) m_Logger.Error("Exception Occured in Encrypt Transactions Data: " + ex.Message);
                }
                finally
                {
                    if (m_Logger != null) m_Logger.Trace("Encrypt Transactions Data Over<--");
                }

                #endregion

                // Only a recorded success survives. For example, an AuthenticationFailure event,
                // or a form closed with the initial OAE_Event_Other, becomes OperationCancelled
                // here, so OnAuthenticationEvent reports an abort.
                if (m_eTransactionEvent != eOAEEventType.OAE_Event_AuthenticationSuccessful)
                    m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                OnAuthenticationEvent();
                bNotified = true;
                NotifyUpdateToController();                               
            }
            catch (Exception ex)
            {
                if (m_Logger != null) m_Logger.Error("Exception Occured in StartOperation(): " + ex.Message);
                // Reports an abort when the failure happened before the outcome was delivered, so
                // the controller is notified once.
                if (!bNotified)
                {
                    m_eTransactionEvent = eOAEEventType.OAE_Event_OperationCancelled;
                    OnAuthenticationEvent();
                    NotifyUpdateToController();
                }
            }
            finally
            {
                m_bTransactionInProgress = false;
                if (m_isensor != null)
                    m_isensor.OAEUpdates -= new OAEEventHandler(EventsHandlerSensor);

                if (m_Logger != null) m_Logger.Trace("Exiting StartOperation()");
            }
        }

        /// <summary>
        /// Called from EventsHandlerSensor when a sensor status event arrives and no sensor
        /// transaction is running. It reloads templates and generates a new key and IV, then starts
        /// a new authentication transaction. It does not reopen the form or query GetSensorProperty
        /// again, and it does nothing while the sensor is disconnected.
        /// </summary>
        protected override void ReStartOperation()
        {
            try
            {
                if (m_Logger != null) m_Logger.Trace("Entering ReStartOperation()");
                if (m_Logger != null)
                {   
                    m_Logger.Trace("Current Thread ID in ReStartOperation(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in ReStartOperation(): " + Thread.CurrentThread.GetApartmentState().ToString());                   
                }

                if (m_isensor.IsSensorConnected())
                {                   
                    // Uses the sensor flags cached by StartOperation to choose between an empty
                    // list and the enrolled templates.
                    if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                    {
                        m_lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else
                    {
                        if ((COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632) && InstallationUtilities.GetCustomID() == 1)
                        {
                            m_objAuthenticationDataManager.GetEnrolledUsersTemplates(out m_lstFingerTemplates);
                        }
                        else
                        {
                            m_objAuthenticationDataManager.GetEnrolledUsersTemplates(out m_lstFingerTemplates);
                        }
                        
                    }

                    if (m_Logger != null) m_Logger.Trace("m_isensor.IsSensorConnected() return true");
                    RandomStr objRandomStr = new RandomStr();
                    // The fresh key and IV replace the previous ones, so only the success event of
                    // this restarted transaction can be decrypted with them.
                    m_strKey = objRandomStr.GetRndStrOnlyFor(16, true, true);
                    m_strIV = objRandomStr.GetRndStrOnlyFor(8, true, true);
                    m_isensor.StartAuthenticationTransaction(m_lstFingerTemplates, m_ucPriority, false, m_strKey, m_strIV);
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null) m_Logger.Error("Exception Occured in ReStartOperation(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null) m_Logger.Trace("Exiting ReStartOperation()");
            }
        }
        /// <summary>
        /// Handles every sensor event while StartOperation is subscribed. Only
        /// AuthenticationSuccessful and AuthenticationFailure end the transaction, by recording
        /// m_eTransactionEvent and calling StopTransaction. SensorStatus can restart it, and the
        /// other events are only logged. Any exception is logged and swallowed, so the wait
        /// continues.
        /// </summary>
        protected override void EventsHandlerSensor(OAEEvent objSensorEvent)
        {
            if (m_Logger != null) m_Logger.Trace("Entering EventsHandlerSensor()");
           
            // These stay null unless decryption reaches them. If an earlier DecryptByteFromByte
            // call throws, the later arrays remain null when they are stored below.
            byte[] unencryptedByteDomain = null;
            byte[] unencryptedByteUser = null;
            byte[] unencryptedBytePassword = null;

            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in EventsHandlerSensor(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in EventsHandlerSensor(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }

                if (m_Logger != null) m_Logger.Trace("Sensor Message: " + objSensorEvent.EventType.ToString());

                switch (objSensorEvent.EventType)
                {
                    case eOAEEventType.OAE_Event_SensorStatus:
                        if (!m_isensor.IsTransactionInProgress())
                            ReStartOperation();
                        break;
                    case eOAEEventType.OAE_Event_GoodSwipe:
                        if (m_Logger != null) m_Logger.Trace("Event Type : OAE_Event_GoodSwipe");
                        break;
                    case eOAEEventType.OAE_Event_Duplicate_Enrollment:
                        if (m_Logger != null) m_Logger.Trace("Event : Duplicate Swipe");
                        break;
                    case eOAEEventType.OAE_Event_BadSwipe:
                        if (m_Logger != null) m_Logger.Trace("Event Type : OAE_Event_BadSwipe");
                        switch(objSensorEvent.UsageFeedback)
                        {
                            case eUsageFeedback.UsageFeedback_SwipeTooFast:
                                break;
                            case eUsageFeedback.UsageFeedback_SensorDirty:
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooShort:
                                break;
                            case eUsageFeedback.UsageFeedback_SwipeTooSkewed:
                                break;
                            case eUsageFeedback.UsageFeedback_SensorWet:
                                break;
                        }
                        break;

                    case eOAEEventType.OAE_Event_OperationQueued:
                        if (m_Logger != null) m_Logger.Trace("Event : Operation Queued");
                        break;
                    case eOAEEventType.OAE_Event_OperationDelayed:
                        if (m_Logger != null) m_Logger.Trace("Event : Operation Delayed");
                        break;
                    case eOAEEventType.OAE_Event_RequestPreemption:
                        if (m_Logger != null) m_Logger.Trace("Event : Request Preemption");
                        break;
                    case eOAEEventType.OAE_Event_OperationPreempted:
                        if (m_Logger != null) m_Logger.Trace("Event : Operation Preempted");
                        break;
                    case eOAEEventType.OAE_Event_PreemptionRejected:
                        if (m_Logger != null) m_Logger.Trace("Event : Preemption Rejected");
                        break;
                    case eOAEEventType.OAE_Event_FlashOperationCompleted:
                        if (m_Logger != null) m_Logger.Trace("Event : FlashOperation Completed");
                        break;
                    case eOAEEventType.OAE_Event_WBFEvent_InvalidBioUnitID:
                        if (m_Logger != null) m_Logger.Trace("WBF Event : Invalid BioUnitID");
                        break;
                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:
                        if (m_Logger != null) m_Logger.Trace("Event : Authentication Successful");
                        // Captures the event and the success outcome before decrypting. A failure
                        // further on still leaves StartOperation reporting success.
                        m_objAuthEvent = (OAEAuthenticationEvent)objSensorEvent;
                        m_eTransactionEvent = objSensorEvent.EventType;

                        #region Decrypt Transactions Data
                        try
                        {
                            if (m_Logger != null) m_Logger.Trace("Decrypt Transactions Data Start-->");
                            CAesEncrypt decrypt = new CAesEncrypt();

                            // Uses the per-transaction m_strKey and m_strIV generated for the
                            // sensor, not the constructor's touch-control key.
                            decrypt.DecryptByteFromByte(m_objAuthEvent.UserName, m_strKey, m_strIV, out unencryptedByteUser);
                            decrypt.DecryptByteFromByte(m_objAuthEvent.DomainName, m_strKey, m_strIV, out unencryptedByteDomain);
                            decrypt.DecryptByteFromByte(m_objAuthEvent.Password, m_strKey, m_strIV, out unencryptedBytePassword);

                        }
                        catch (Exception ex)
                        {
                            if (m_Logger != null) m_Logger.Error("Exception Occured in Decrypt Transactions Data: " + ex.Message);
                        }
                        finally
                        {
                            if (m_Logger != null) m_Logger.Trace("Decrypt Transactions Data Over<--");
                        }

                        #endregion

                        CPasswordManager.IsCorrectUserOnWGDomain(GetStringSafe(unencryptedByteUser), GetStringSafe(unencryptedByteDomain));

                        // The initialized security sensor, and the listed product IDs combined
                        // with custom ID 1, take the decrypted password from the event. Every
                        // other case looks up the stored password for the decrypted user and
                        // domain and stores it as UTF-16 bytes.
                        if (m_bIsSensorSecurity && m_bIsSecuritySensorInitialized)
                        {
                            m_objTransactionDataForTouchControl.UserName = unencryptedByteUser;
                            m_objTransactionDataForTouchControl.Domain = unencryptedByteDomain;
                            m_objTransactionDataForTouchControl.Password = unencryptedBytePassword;
                        }
                        else 
                        {
                            if ((COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632) && InstallationUtilities.GetCustomID() == 1)
                            {
                                m_objTransactionDataForTouchControl.UserName = unencryptedByteUser;
                                m_objTransactionDataForTouchControl.Domain = unencryptedByteDomain;
                                m_objTransactionDataForTouchControl.Password = unencryptedBytePassword;
                            }
                            else
                            {
                                string strDecryptedPassword = "";

                                m_objAuthenticationDataManager.GetUserPassword(GetStringSafe(unencryptedByteUser), GetStringSafe(unencryptedByteDomain), out strDecryptedPassword);
                                m_objTransactionDataForTouchControl.UserName = unencryptedByteUser;
                                m_objTransactionDataForTouchControl.Domain = unencryptedByteDomain;
                                m_objTransactionDataForTouchControl.Password = Encoding.Unicode.GetBytes(strDecryptedPassword);
                            }                            
                        }

                        // When the event reports an updated template (index not -1) for a
                        // non-security sensor outside the listed product and custom ID
                        // combination, the template is saved only if GetEnableUpdateTemplate
                        // returns 1. A save failure is logged and does not stop the success path.
                        if (!m_bIsSensorSecurity && m_objAuthEvent.UpdatedTemplateIndex != -1)
                        {
                            if (m_Logger != null) m_Logger.Error("Identify updated template, we need save the updated template (index)to HDD: " + m_objAuthEvent.UpdatedTemplateIndex.ToString());
                            if (!((COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632) && InstallationUtilities.GetCustomID() == 1))
                            {
                                try
                                {
                                    if (InstallationUtilities.GetEnableUpdateTemplate() == 1)
                                    {
                                        if (m_Logger != null) m_Logger.Trace("UpdateTemplate enabled");
                                        m_objAuthenticationDataManager.SaveUpdatedTemplateToHDD(m_objAuthEvent.UpdatedFingerTemplate);
                                    }
                                    else
                                    {
                                        if (m_Logger != null) m_Logger.Trace("UpdateTemplate disabled");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (m_Logger != null) m_Logger.Error("Exception Occured in UpdateTemplate: " + ex.Message);
                                }
                            }
                        }

                        // Closes the hidden form, so StartOperation goes on to encrypt these
                        // plaintext credentials and report success.
                        StopTransaction();
                        break;
                    case eOAEEventType.OAE_Event_AuthenticationFailure:
                        if (m_Logger != null) m_Logger.Trace("Event : Authentication Failure");
                        // Records the failure only so the transaction ends. StartOperation later
                        // converts it to OperationCancelled, so the caller receives an abort.
                        m_eTransactionEvent = objSensorEvent.EventType;
                        StopTransaction();
                        break;
                    case eOAEEventType.OAE_Event_OperationCancelled:
                          if (m_Logger != null) m_Logger.Trace("Authentication Operation Cancelled");
                        break;
                    case eOAEEventType.OAE_Event_OperationNoMatch:
                        if (m_Logger != null) m_Logger.Trace("Event Type : Operation No Match");
                        break;    
                    case eOAEEventType.OAE_Event_OperationStarted:
                    case eOAEEventType.OAE_Event_OperationCompleted:
                        break;
                }                
            }
            catch (Exception ex)
            {
                if (m_Logger != null) m_Logger.Error("Exception Occured in EventsHandlerSensor(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null) m_Logger.Trace("Exiting EventsHandlerSensor()");
            }
        }

        /// <summary>
        /// Public entry for ending the current transaction. It only acts while InProgress, so a
        /// call after completion is logged and ignored.
        /// </summary>
        public override void StopTransaction()
        {
            try
            {
                if (m_Logger != null) m_Logger.Trace("Entering StopTransaction()");
                if (InProgress)
                {
                    StopOperation();
                }
                else
                {
                    if (m_Logger != null) m_Logger.Error("No Transaction in progress");
                }
                
            }
            catch (Exception ex)
            {
                if (m_Logger != null) m_Logger.Error("Exception Occured in StopTransaction(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null) m_Logger.Trace("Exiting StopTransaction()");
            }
        }
        /// <summary>
        /// Closes the hidden form so that StartOperation's ShowDialog returns. From any other
        /// thread it queues itself on m_secondaryDispatcher with BeginInvoke and returns at once.
        /// The queued call runs on the thread blocked in ShowDialog and reaches the Close branch.
        /// It requires StartOperation to have set m_secondaryDispatcher.
        /// </summary>
        protected override void StopOperation()
        {
            try
            {
                if (m_Logger != null) m_Logger.Trace("Entering StopOperation()");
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
                            m_Logger.Trace("Primary Dispatcher Thread in StopOperation() is Dead");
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
                            m_Logger.Trace("Secondry Dispatcher Thread in StopOperation() is Dead");
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }
                }

                // The thread check makes the re-entry end after one hop: the queued call runs on
                // the secondary thread, so it goes straight to Close.
                if (Thread.CurrentThread.ManagedThreadId != m_secondaryDispatcher.Thread.ManagedThreadId)
                {
                    if (m_Logger != null) m_Logger.Trace("Invoke Required");
                    ThreadSwitchDelegate objThreadSwitchDelegate = new ThreadSwitchDelegate(StopOperation);
                    m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, objThreadSwitchDelegate);
                }
                else
                {
                    if (m_Logger != null) m_Logger.Trace("Invoke not Required");   
                    if (m_HiddenWindow != null)
                        m_HiddenWindow.Close();
                }
                
            }
            catch (Exception ex)
            {
                if (m_Logger != null) m_Logger.Error("Exception Occured in StopOperation(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null) m_Logger.Trace("Exiting StopOperation()");
            }
        }

        /// <summary>
        /// Returns the same object the caller passed in. After StartOperation finishes, its
        /// credential fields hold the touch-control-encrypted bytes.
        /// </summary>
        protected override CTransactionData GetTransactionData()
        {
            return m_objTransactionDataForTouchControl;
        }
        /// <summary>
        /// Only OperationCancelled and AuthenticationSuccessful change the transaction data.
        /// StartOperation always sets one of these two before calling this method.
        /// </summary>
        protected override void OnAuthenticationEvent()
        {
            try
            {
                if (m_Logger != null) m_Logger.Trace("Entering OnAuthenticationEvent()");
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
                if (m_Logger != null) m_Logger.Error("Exception Occured in OnAuthenticationEvent(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null) m_Logger.Trace("Exiting OnAuthenticationEvent()");
            }
        }
        /// <summary>
        /// Marks the result as success. FingerID comes from the captured event's finger value and
        /// is set only when a success event was captured.
        /// </summary>
        protected override void OnSuccessEvent()
        {
            try
            {
                if (m_Logger != null) m_Logger.Trace("Entering OnSuccessEvent()");

                if (m_objAuthEvent != null)
                    m_objTransactionDataForTouchControl.FingerID = (int)m_objAuthEvent.AuthenticatedUserFinger;

                m_objTransactionDataForTouchControl.AuthenticationCodes = UserAuthenticationCodes.Success;
                m_objTransactionDataForTouchControl.Description = "User Identified successfully";

               
            }
            catch (Exception ex)
            {
                if (m_Logger != null) m_Logger.Error("Exception Occured in OnSuccessEvent(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null) m_Logger.Trace("Exiting OnSuccessEvent()");
            }
        }
        /// <summary>
        /// Marks the result as an abort, clears the password and sets FingerID to -1. This runs
        /// after encryption in StartOperation, so only the password field is emptied and the user
        /// and domain fields keep their encrypted bytes.
        /// </summary>
        protected override void OnAbortEvent()
        {
            try
            {
                if (m_Logger != null) m_Logger.Trace("Entering OnAbortEvent()");
                
                m_objTransactionDataForTouchControl.AuthenticationCodes = UserAuthenticationCodes.Abort;
                m_objTransactionDataForTouchControl.Password = null;

                m_objTransactionDataForTouchControl.FingerID = -1;
                m_objTransactionDataForTouchControl.Description = "Operating Aborted";
            }
            catch (Exception ex)
            {
                if (m_Logger != null) m_Logger.Error("Exception Occured in OnAbortEvent(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null) m_Logger.Trace("Exiting OnAbortEvent()");
            }
        }
    }
}
