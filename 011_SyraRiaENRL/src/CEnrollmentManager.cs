/*
 * Runs fingerprint enrollment on the sensor object returned by COAE.GetInstance and reports
 * progress to subscribers as an integer status code plus a message. The constructor subscribes
 * OnSensorUpdates to sensor events. StartEnrollment picks the list of existing templates passed to
 * the sensor, stores user, domain, finger and password in fields, and starts the sensor
 * transaction. A later successful-enrollment event goes through OnSensorUpdates to
 * EnrollmentTransactionCompleted, which reads those stored fields to decide whether to add the new
 * template to the enrollment datastore and commit. Most other public methods pass their calls
 * straight to the sensor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using SyraRia.OAE.Domain;
using SyraRia.EDS;
using SyraRia.OAE;
using NLog;
using SyraRia.TBAUtilities;
using EnrollmentUpdateDelegate = SyraRia.ENRL.CEnrollmentModule.EnrollmentUpdateDelegate;

namespace SyraRia.ENRL
{
    /// <summary>
    /// Holds per-enrollment state in fields, so one instance tracks one enrollment at a time; a
    /// second StartEnrollment overwrites the identity used when the first one's success event
    /// arrives.
    /// </summary>
    class CEnrollmentManager
    {
        // Member variables
        string m_strUserName = "";
        /// <summary>
        /// User and domain stay empty until a StartEnrollment call gets a successful sensor
        /// property read; EnrollmentTransactionCompleted does nothing while either is still empty.
        /// </summary>
        string m_strDomainName = "";
        /// <summary>
        /// Left null when the constructor throws; every log call checks for null, so logging is
        /// then skipped without error.
        /// </summary>
        private NLog.Logger m_objLogger = null;

        /// <summary>
        /// Set by StartEnrollment; FINGER_ALL_FINGERS makes EnrollmentTransactionCompleted skip
        /// both the datastore write and the success report.
        /// </summary>
        private eFingerType m_enumEnrollmentFinger;
        /// <summary>
        /// May be null, in which case the datastore user's password is left unchanged on
        /// completion.
        /// </summary>
        private string m_strPassword;
        private IOAE m_objSensor;

        /// <summary>
        /// Cleared when a transaction starts and set by a BeginSample event; under the PAM SDK,
        /// failure and cancel events are only reported after a BeginSample has been seen.
        /// </summary>
        bool m_bIsEffectiveOAEEventType;

        /// <summary>
        /// Null while nobody is subscribed, which is why every invocation checks it first.
        /// </summary>
        private EnrollmentUpdateDelegate EnrollmentUpdate;

        public event EnrollmentUpdateDelegate EnrollmentUpdateEvent
        {
            // Synchronized locks the instance, so concurrent subscribe and unsubscribe calls
            // cannot overwrite each other's combined delegate.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine builds a new invocation list, so a caller that already read the
                // old value keeps calling the old set of handlers.
                EnrollmentUpdate = (EnrollmentUpdateDelegate)System.Delegate.Combine(EnrollmentUpdate, value);
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                EnrollmentUpdate = (EnrollmentUpdateDelegate)System.Delegate.Remove(EnrollmentUpdate, value);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CEnrollmentManager()
        {
            try
            {
                // If GetInstance throws, m_objSensor stays null and the methods that use it will
                // throw on use.
                m_objSensor = COAE.GetInstance();
                // Subscribes before the logger is created, so a failure here also leaves the
                // logger null.
                m_objSensor.OAEUpdates += new OAEEventHandler(this.OnSensorUpdates);
                m_objLogger = NLog.LogManager.GetLogger("SyraRia.ENRL.log");
            }
            catch (Exception)
            {
                m_objLogger = null;
            }
        }

        #region Public Method

        /// <summary>
        /// Start Enrollment
        /// </summary>
        /// <param name="strUserName">Username for enrollment</param>
        /// <param name="strDomainName">Dommain name for enrollment</param>
        /// <param name="intFingerID">Finger to enroll</param>
        public void StartEnrollment(string strUserName, string strDomainName, eFingerType intFingerID, string strPassword)
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering StartEnrollment()");
                }

                bool bIsSecureSensor = false;
                bool bIsAccessibilitySensor = false;

                // On a failed property read the stored fields are left as they were and only
                // status 8 is sent.
                bool bResult = m_objSensor.GetSensorProperty(out bIsSecureSensor, out bIsAccessibilitySensor);

                if (bResult)
                {
                    m_strUserName = strUserName;
                    m_strDomainName = strDomainName;
                    m_enumEnrollmentFinger = intFingerID;
                    m_strPassword = strPassword;

                    List<FingerTemplate> lstFingerTemplates;

                    // Template list choice: PAM SDK or a sensor that is both secure and
                    // accessibility gets an empty list; accessibility only gets real templates; no
                    // accessibility flag ends with status 8.
                    if (m_objSensor.GetSDKType() == eSDKType.ST_PAMSDK)
                    {
                        lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else if (bIsSecureSensor == true && bIsAccessibilitySensor != false)
                    {
                        lstFingerTemplates = new List<FingerTemplate>();
                    }
                    else if (bIsSecureSensor == false && bIsAccessibilitySensor != false)
                    {
                        // These two product IDs with custom ID 1 read templates from the sensor
                        // itself; every other accessibility-only case reads them from the
                        // enrollment datastore.
                        if ((COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632) && InstallationUtilities.GetCustomID() == 1)
                        {
                            m_objSensor.GetAllUserTemplateList(out lstFingerTemplates);
                        }
                        else
                        {
                            EDSUserCollection arrUserCollection;
                            // A return of 1 is treated as success; any other value falls back to
                            // an empty template list.
                            if (1 == CEnrollmentDatastore.GetInstance().GetAllUsersInfo(out arrUserCollection))
                            {
                                arrUserCollection.GetAllUsersFingerTemplates(out lstFingerTemplates);
                            }
                            else
                            {
                                lstFingerTemplates = new List<FingerTemplate>();
                            }
                        }
                    }
                    else
                    {
                        // The user, domain, finger and password fields were already overwritten
                        // before this early return.
                        if (EnrollmentUpdate != null)
                        {
                            EnrollmentUpdate(8, "Sensor not Initialized", 0, "");
                        }

                        return;
                    }

                    // Cleared both before and after starting the transaction, so a BeginSample
                    // must arrive after this call returns to enable PAM SDK failure reports.
                    m_bIsEffectiveOAEEventType = false;
                    m_objSensor.StartEnrollTransaction(m_enumEnrollmentFinger, m_strUserName, m_strDomainName, m_strPassword, lstFingerTemplates);
                    m_bIsEffectiveOAEEventType = false;

                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Enrollment Started");
                    }
                }
                else
                {
                    if (EnrollmentUpdate != null)
                    {
                        EnrollmentUpdate(8, "Sensor not Initialized", 0, "");
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged; subscribers get no status update for them.
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in StartEnrollment(): " + e.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting StartEnrollment()");
                }
            }
        }

        /// <summary>
        /// Abort the operation currently in progress
        /// </summary>
        public void AbortTransaction()
        {
            // Does nothing when there is no sensor or no transaction in progress.
            if (m_objSensor != null)
            {
                if (m_objSensor.IsTransactionInProgress() == true)
                {
                    m_objSensor.AbortTransaction();
                }
            }
        }

        /// <summary>
        /// This method notifies the enrollment manager about the application behaviour to handle enrollment event or not
        /// </summary>
        /// <param name="isHandleEnrollmentEvent">If true then it will indicate application want to enroll. False indicates not willing to enroll.</param>
        public void SetEnrollmentEventStatus(bool isHandleEnrollmentEvent)
        {
            // Passes the flag straight to the sensor; this class keeps no copy of it.
            m_objSensor.SetSensorTransactionEventStatus(isHandleEnrollmentEvent);
        }

        /// <summary>
        /// This method is to check whether sensor is connected or not
        /// </summary>
        public int IsSensorConnected()
        {
            int result = 0;

            // Initialize runs on every call, before the connection check made through m_objSensor.
            COAE objOAE = COAE.GetInstance();

            objOAE.Initialize();

            bool objResult = m_objSensor.IsSensorConnected();

            if (objResult == true)
            {
                // Maps the boolean to 1 for connected and 0 otherwise.
                result = 1;
            }

            return result;
        }

        /// <summary>
        /// Get sensor property. This method will be used to identify secure and accessiblity sensor combination
        /// </summary>
        /// <param name="isSecureSensor">This method will return true if the connected sensor is secure sensor</param>
        /// <param name="isSensorAccessibility">This method will return true if the connected sensor is accessibility sensor</param>
        public bool GetSensorProperty(out bool isSecureSensor, out bool isSensorAccessibility)
        {
            bool result = false;

            // Reads through COAE.GetInstance rather than the m_objSensor field.
            result = COAE.GetInstance().GetSensorProperty(out isSecureSensor, out isSensorAccessibility);

            return result;
        }

        public int GetSensorID()
        {
            return COAE.GetInstance().GetSensorID();
        }

        public bool GetPasswordFromPayload(string strUserName, string strDomainName, out string strPassword)
        {
            // Returns the sensor's success flag; the password comes back through the out
            // parameter.
            return COAE.GetInstance().GetPassword(strUserName, strDomainName, out strPassword);
        }
        /// <summary>
        /// Get passoword from blob
        /// </summary>
        public bool GetPasswordFromBlob(string strUserName, string strDomainName, out string strPassword)
        {
            return COAE.GetInstance().GetPasswordFromBlobData(strUserName, strDomainName, out strPassword);
        }
        /// <summary>
        /// Get information about the fingers enrolled for the user
        /// </summary>
        public bool GetEnrolledUserFingerInfo(
            String strUsername,
            String strDomainname,
            Boolean bIsSecurity,
            out int[] lstFingers,
            out int fingCount)
        {
            // Straight pass-through to the sensor; the out values are whatever the sensor sets.
            return m_objSensor.GetEnrolledUserFingerInfo(strUsername, strDomainname, bIsSecurity, out lstFingers, out fingCount);
        }

        /// <summary>
        /// Get enrolled user infromation from sensor for Accessibility alone
        /// </summary>
        public bool GetAllEnrolledUserFingerInfo(out List<UserInfo> listUserInfo, bool bIsSecurity)
        {
            // Pass-through; bIsSecurity is handed to the sensor unchanged.
            return m_objSensor.GetAllEnrolledUserFingerInfo(out listUserInfo, bIsSecurity);
        }

        /// <summary>
        /// Delete the selected finger print for the user
        /// </summary>
        public bool DeleteFingerprint(
            String strUsername,
            String strDomainname,
            int fingerindex,
            Boolean bIsSecurity,
            FingerTemplate fingerTemplate)
        {
            // Pass-through; the sensor's return value is the only result reported.
            return m_objSensor.DeleteFingerprint(strUsername, strDomainname, fingerindex, bIsSecurity, fingerTemplate);
        }

        #endregion

        #region Private Method
        /// <summary>
        /// Notifies Enrollment Transaction is completed and add new finger print to database with username, 
        /// domain name and finger index
        /// </summary>
        /// <param name="objEnrollmentEvent">Enrollment event to add to the database</param>
        protected void EnrollmentTransactionCompleted(OAEEnrollmentEvent objEnrollmentEvent)
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering EnrollmentTransactionCompleted()");
                }

                bool bIsSecureSensor = false;
                bool bIsAccessibilitySensor = false;

                // The return value is ignored; only the out flags drive the checks below.
                GetSensorProperty(out bIsSecureSensor, out bIsAccessibilitySensor);
                
                // Without a stored identity, or with FINGER_ALL_FINGERS, the event is dropped and
                // no status is sent.
                if(m_strUserName!="" && m_strDomainName!="" && m_enumEnrollmentFinger!=eFingerType.FINGER_ALL_FINGERS)
                {
                    // The datastore is written only when the SDK is not PAM, the sensor is not
                    // both secure and accessibility, and the product-ID and custom-ID pair from
                    // StartEnrollment does not match; in all other cases the write is skipped.
                    if (m_objSensor.GetSDKType() != eSDKType.ST_PAMSDK)
                    {
                        if (bIsSecureSensor == false || bIsAccessibilitySensor == false)
                        {
                            // Example: product 9552 with custom ID 1 makes this false, so the
                            // datastore write is skipped.
                            if ((COAE.m_SensorProductID != 9552 && COAE.m_SensorProductID != 5632) || InstallationUtilities.GetCustomID() != 1)
                            {
                                EDSUser objEDSUser;
                                // A missing user leaves objEDSUser null, which is handled below
                                // the same way as a failed AddFinger.
                                CEnrollmentDatastore.GetInstance().GetUser(m_strUserName, m_strDomainName, out objEDSUser);

                                // AddFinger returning 1 counts as success; anything else sends
                                // status 0 and returns before the success report.
                                if (objEDSUser != null && 1 == objEDSUser.AddFinger(objEnrollmentEvent.FingerTemplate))
                                {
                                    if (m_objLogger != null)
                                    {
                                        m_objLogger.Trace("New Finger Added Successfully");
                                    }

                                    if (m_strPassword != null)
                                    {
                                        if (m_objLogger != null)
                                        {
                                            m_objLogger.Trace("Password is set");
                                        }
                                        // Set before Commit so the password change is saved by the
                                        // same commit as the new finger.
                                        objEDSUser.Password = m_strPassword;
                                    }

                                    CEnrollmentDatastore.GetInstance().Commit();

                                    if (m_objLogger != null)
                                    {
                                        m_objLogger.Trace("Changes commit complete");
                                    }
                                }
                                else
                                {
                                    if (EnrollmentUpdate != null)
                                    {
                                        EnrollmentUpdate(0, "Enrollment Failed...", 0, "");
                                    }
                                    return;
                                }
                            }
                        }
                    }

                    // Success is reported even when the datastore write was skipped; it is not
                    // sent if an exception is thrown first.
                    if (EnrollmentUpdate != null)
                    {
                        // The third argument is the enrolled finger type as an int, taken from the
                        // event's template.
                        EnrollmentUpdate(1, "Enrollment Completed Successfully", ((int)objEnrollmentEvent.FingerTemplate.FingerType), "");
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in EnrollmentTransactionCompleted(): " + e.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting EnrollmentTransactionCompleted()");
                }
            }
        }

        /// <summary>
        /// Delegate function to the sensor events. All the sensor events will be notified to this method
        /// </summary>
        /// <param name="sensorEvent">Sensor event</param>
        private void OnSensorUpdates(OAEEvent sensorEvent)
        {
            // Called from the sensor's event; any exception in a handler is logged and not passed
            // back to the sensor.
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering OnSensorUpdates()");
                }

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Sensor Message: " + sensorEvent.EventType.ToString());
                }

                // Status codes sent to subscribers: -1 aborted, 0 failed, 1 completed, 2 swipe
                // prompt, 3 duplicate, 4 good swipe, 5 bad swipe, 6 sensor exception, 7 max
                // attempts; StartEnrollment sends 8.
                switch (sensorEvent.EventType)
                {
                    case eOAEEventType.OAE_Event_EnrollmentSuccessful:
                        {
                            // Assumes success events are OAEEnrollmentEvent; a failed cast is
                            // caught below and only logged.
                            OAEEnrollmentEvent enrollEvent = (OAEEnrollmentEvent)sensorEvent;                            
                            EnrollmentTransactionCompleted(enrollEvent);
                            break;
                        }
                    case eOAEEventType.OAE_Event_GoodSwipe:
                        {
                            if (EnrollmentUpdate != null)
                            {
                                EnrollmentUpdate(4, "Adding Template...", 0, "");
                            }
                            break;
                        }
                    case eOAEEventType.OAE_Event_Duplicate_Enrollment:
                        {
                            if (EnrollmentUpdate != null)
                            {
                                // Duplicate and bad-swipe events pass the sensor's usage feedback
                                // as the third argument; other events pass 0.
                                EnrollmentUpdate(3, "Finger already enrolled...", ((int)sensorEvent.UsageFeedback), "");
                            }
                            break;
                        }
                    case eOAEEventType.OAE_Event_BadSwipe:
                        {
                            if (EnrollmentUpdate != null)
                            {
                                EnrollmentUpdate(5, sensorEvent.EventDescription, ((int)sensorEvent.UsageFeedback), "");
                            }
                            break;
                        }
                    case eOAEEventType.OAE_Event_EnrollmentFailure:
                        {
                            // Under the PAM SDK a failure before any BeginSample is not reported.
                            if (m_objSensor.GetSDKType() == eSDKType.ST_PAMSDK)
                            {
                                if (m_bIsEffectiveOAEEventType && EnrollmentUpdate != null)
                                {
                                    EnrollmentUpdate(0, "Enrollment Failed...", 0, "");
                                }
                            }
                            else
                            {
                                if (EnrollmentUpdate != null)
                                {
                                    EnrollmentUpdate(0, "Enrollment Failed...", 0, "");
                                }
                            }
                            break;
                        }
                    case eOAEEventType.EVENT_SWIPE_FAILED_REMOVE_FINGER:
                        {
                            // Reported as a failure only under the PAM SDK; other SDKs ignore this
                            // event.
                            if (m_objSensor.GetSDKType() == eSDKType.ST_PAMSDK)
                            {
                                if (EnrollmentUpdate != null)
                                {
                                    EnrollmentUpdate(0, "Enrollment Failed...", 0, "");
                                }
                            }
                            break;
                        }
                    case eOAEEventType.OAE_Event_BeginSample:
                        {
                            // Marks that sampling really began, enabling PAM SDK failure and
                            // cancel reports.
                            m_bIsEffectiveOAEEventType = true;

                            if (EnrollmentUpdate != null)
                            {
                                EnrollmentUpdate(2, "Swipe your finger", 0, "");
                            }
                            break;
                        }
                    case eOAEEventType.OAE_Event_OperationCancelled:
                        {
                            // Same BeginSample gating as the failure case above.
                            if (m_objSensor.GetSDKType() == eSDKType.ST_PAMSDK)
                            {
                                if (m_bIsEffectiveOAEEventType && EnrollmentUpdate != null)
                                {
                                    EnrollmentUpdate(-1, "Enrollment Aborted...", 0, "");
                                }
                            }
                            else
                            {
                                if (EnrollmentUpdate != null)
                                {
                                    EnrollmentUpdate(-1, "Enrollment Aborted...", 0, "");
                                }
                            }
                            break;
                        }
                    case eOAEEventType.OAE_Event_Exception:
                        {
                            if (EnrollmentUpdate != null)
                            {
                                EnrollmentUpdate(6, sensorEvent.EventDescription, 0, "");
                            }
                            break;
                        }
                    case eOAEEventType.EVENT_MAX_ATTENTPTS_REACHED:
                        {
                            if (EnrollmentUpdate != null)
                            {
                                EnrollmentUpdate(7, sensorEvent.EventDescription, 0, "");
                            }
                            break;
                        }
                    // These events, and any not listed, are ignored without notifying subscribers.
                    case eOAEEventType.EVENT_LOCK_TIMER_RUNNING:
                    case eOAEEventType.EVENT_LOCK_TIMER_FINISHED:
                    case eOAEEventType.OAE_Event_OperationCompleted:
                    case eOAEEventType.OAE_Event_OperationFailed:
                    case eOAEEventType.EVENT_TAMPER:
                    case eOAEEventType.OAE_Event_AuthenticationSuccessful:
                    case eOAEEventType.EVENT_VERIFICATION_SWIPE:
                    case eOAEEventType.EVENT_ENROLLMENT_VERIFICATION_SWIPE:
                    case eOAEEventType.EVENT_PASSWORD_RECEIVED:
                    case eOAEEventType.EVENT_LOCKED_FP_BLOB:
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in OnSensorUpdates(): " + e.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting OnSensorUpdates()");
                }
            }
        }
        #endregion
    }
}
