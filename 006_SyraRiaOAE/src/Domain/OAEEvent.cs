/*
 * Holds the common state of events raised to callers and translates client-library events into it.
 * Each event carries a type, a usage-feedback value, a description, optional credential bytes and
 * an updated-template index that starts at -1. HandleBiometricEvent classifies a biometric event
 * by result code, then by swipe feedback, then by prompt. Only after that does it walk the event's
 * payloads to pick up an updated template index and hand it to the COAE singleton.
 * HandlePromptEvent maps prompt values to event types, and the two GetUsageFeedBack overloads
 * convert feedback between the domain enum and the library enum. One static NLog logger is shared
 * by this class and its subclasses.
 */
using System;
using System.Linq;
using AuthenTec.DotNetClientLib;

namespace SyraRia.OAE.Domain
{
    /// <summary>
    /// This class indicates the events occured
    /// </summary>
    public partial class OAEEvent
    {
        #region Variables
        /// <summary>
        /// Left at the enum default when no handler branch assigns it, for example after an
        /// unmatched prompt.
        /// </summary>
        protected eOAEEventType m_eventType;
        protected eUsageFeedback m_usageFeedback;
        /// <summary>
        /// Starts empty so that EventDescription is not null before any handler runs.
        /// </summary>
        protected string m_eventDescription = string.Empty;

        /// <summary>
        /// Shared by all instances and subclasses. It is null if the lookup in the static
        /// constructor failed, which is why every log call checks it first.
        /// </summary>
        protected static NLog.Logger m_objlogger;

        /// <summary>
        /// Assigned by the authentication subclass on success; these stay null when nothing assigns
        /// them.
        /// </summary>
        protected byte[] m_byDomainName;
        protected byte[] m_byUserName;
        protected byte[] m_byPassword;

        /// <summary>
        /// -1 means no updated template. HandleBiometricEvent replaces it from a
        /// PayloadType_UpdatedTemplateIndex payload, and the authentication subclass replaces it
        /// from the transaction data.
        /// </summary>
        protected int m_updatedTemplateIndex = -1;

        #endregion Variables
        #region Constructor
        
        /// <summary>
        /// Runs once, before the type is first used. A failure to get the logger is swallowed so
        /// that type initialization does not fail, and m_objlogger is left null.
        /// </summary>
        static OAEEvent()
        {
            try
            {
                m_objlogger = NLog.LogManager.GetLogger("SyraRia.OAE.Log");
            }
            catch (Exception)
            {
            }
        }


        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the event type. 
        /// </summary>
        public eOAEEventType EventType
        {
            get { return m_eventType; }
        }

        /// <summary>
        /// Gets the usage feedback
        /// </summary>
        public eUsageFeedback UsageFeedback
        {
            get
            {
                return m_usageFeedback;
            }
        }

        /// <summary>
        /// Gets the event description
        /// </summary>
        public string EventDescription
        {
            get { return m_eventDescription; }
        }

        /// <summary>
        /// These getters return the stored arrays themselves rather than copies, so a caller who
        /// changes an element changes the event's data.
        /// </summary>
        public byte[] DomainName
        {
            get { return m_byDomainName; }
        }
        public byte[] UserName
        {
            get { return m_byUserName; }
        }
        public byte[] Password
        {
            get { return m_byPassword; }
        }

        public int UpdatedTemplateIndex
        {
            get { return m_updatedTemplateIndex; }
        }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// The event is classified as it is constructed, from the library event passed in.
        /// </summary>
        internal OAEEvent(AFSSEvent sensorEvent)
        {
            InterpretClientEvent(sensorEvent);
        }
        /// <summary>
        /// Lets subclasses such as OAEAuthenticationEvent fill the fields themselves without
        /// interpreting a library event.
        /// </summary>
        protected internal OAEEvent()
        {
        }

        #endregion Constructor

        #region Methods
        /// <summary>
        /// Maps the domain feedback enum to the library enum case by case, matching names; it is
        /// the reverse of the overload below. The unqualified enum must be a type distinct from the
        /// library's, or the two overloads would have the same signature.
        /// </summary>
        protected internal AuthenTec.DotNetClientLib.eUsageFeedback GetUsageFeedBack(eUsageFeedback feedback)
        {
            switch (feedback)
            {
                case eUsageFeedback.UsageFeedback_None:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_None;

                case eUsageFeedback.UsageFeedback_SampleGood:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SampleGood;

                case eUsageFeedback.UsageFeedback_SensorDirty:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SensorDirty;

                case eUsageFeedback.UsageFeedback_SensorWet:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SensorWet;

                case eUsageFeedback.UsageFeedback_SwipeTooFast:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SwipeTooFast;

                case eUsageFeedback.UsageFeedback_SwipeTooShort:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SwipeTooShort;

                case eUsageFeedback.UsageFeedback_SwipeTooSlow:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SwipeTooSlow;

                case eUsageFeedback.UsageFeedback_Timeout:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_Timeout;

                case eUsageFeedback.UsageFeedback_TooFarLeft:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooFarLeft;

                case eUsageFeedback.UsageFeedback_TooFarRight:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooFarRight;

                case eUsageFeedback.UsageFeedback_TooHard:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooHard;

                case eUsageFeedback.UsageFeedback_TooHigh:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooHigh;

                case eUsageFeedback.UsageFeedback_TooLow:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooLow;

                case eUsageFeedback.UsageFeedback_TooSoft:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooSoft;

                case eUsageFeedback.UsageFeedback_SwipeTooSkewed:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SwipeTooSkewed;

                case eUsageFeedback.UsageFeedback_SpecialData:
                    return AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SpecialData;

                default:
                    // Any value without a named case, such as an integer cast to the enum, throws
                    // rather than being passed through.
                    throw (new ArgumentOutOfRangeException());

            }

        }

        /// <summary>
        /// Used by HandleBiometricEvent to store the feedback of a bad swipe in m_usageFeedback.
        /// </summary>
        protected internal eUsageFeedback GetUsageFeedBack(AuthenTec.DotNetClientLib.eUsageFeedback feedback)
        {
            switch (feedback)
            {
                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_None:
                    return eUsageFeedback.UsageFeedback_None;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SampleGood:
                    return eUsageFeedback.UsageFeedback_SampleGood;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SensorDirty:
                    return eUsageFeedback.UsageFeedback_SensorDirty;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SensorWet:
                    return eUsageFeedback.UsageFeedback_SensorWet;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SwipeTooFast:
                    return eUsageFeedback.UsageFeedback_SwipeTooFast;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SwipeTooShort:
                    return eUsageFeedback.UsageFeedback_SwipeTooShort;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SwipeTooSlow:
                    return eUsageFeedback.UsageFeedback_SwipeTooSlow;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_Timeout:
                    return eUsageFeedback.UsageFeedback_Timeout;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooFarLeft:
                    return eUsageFeedback.UsageFeedback_TooFarLeft;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooFarRight:
                    return eUsageFeedback.UsageFeedback_TooFarRight;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooHard:
                    return eUsageFeedback.UsageFeedback_TooHard;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooHigh:
                    return eUsageFeedback.UsageFeedback_TooHigh;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooLow:
                    return eUsageFeedback.UsageFeedback_TooLow;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_TooSoft:
                    return eUsageFeedback.UsageFeedback_TooSoft;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SwipeTooSkewed:
                    return eUsageFeedback.UsageFeedback_SwipeTooSkewed;

                case AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SpecialData:
                    return eUsageFeedback.UsageFeedback_SpecialData;

                default:
                    // A library value not listed here throws, and on a bad swipe that exception
                    // leaves HandleBiometricEvent.
                    throw (new ArgumentOutOfRangeException());

            }
        }

        /// <summary>
        /// Maps each known prompt to the matching event type. For OperationalPrompt_None or an
        /// unknown prompt, the event type is left unchanged.
        /// </summary>
        private void HandlePromptEvent(eOperationalPrompt promptEvent)
        {
            if(promptEvent == eOperationalPrompt.OperationalPrompt_OperationStarted)
            {
                m_eventType = eOAEEventType.OAE_Event_OperationStarted;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_OperationQueued)
            {
                m_eventType = eOAEEventType.OAE_Event_OperationQueued;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_OperationDelayed)
            {
                m_eventType = eOAEEventType.OAE_Event_OperationDelayed;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_OperationCancelled)
            {
                m_eventType = eOAEEventType.OAE_Event_OperationCancelled;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_OperationFailed)
            {
                m_eventType = eOAEEventType.OAE_Event_OperationFailed;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_OperationCompleted)
            {
                m_eventType = eOAEEventType.OAE_Event_OperationCompleted;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_BeginSample)
            {
                m_eventType = eOAEEventType.OAE_Event_BeginSample;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_RequestPreemption)
            {
                m_eventType = eOAEEventType.OAE_Event_RequestPreemption;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_OperationPreempted)
            {
                m_eventType = eOAEEventType.OAE_Event_OperationPreempted;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_PreemptionRejected)
            {
                m_eventType = eOAEEventType.OAE_Event_PreemptionRejected;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_FlashOperationCompleted)
            {
                m_eventType = eOAEEventType.OAE_Event_FlashOperationCompleted;
            }
            else if (promptEvent == eOperationalPrompt.OperationalPrompt_OperationNoMatch)
            {
                m_eventType = eOAEEventType.OAE_Event_OperationNoMatch;
            }
            else if (promptEvent != eOperationalPrompt.OperationalPrompt_None)
            {
                // Unknown prompts are only traced; OperationalPrompt_None is ignored without a
                // trace.
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Other Prompt Event Recieved; type=" + promptEvent.ToString());
                }
            }
            // Runs for every prompt, so the description is always the current event type's name,
            // even when the type was left unchanged.
            m_eventDescription = m_eventType.ToString();
        }


        /// <summary>
        /// The checks run in a fixed order and the first match returns: a duplicate-enroll result,
        /// any other non-success result, a good sample with a no-match prompt, a good sample, and
        /// then a bad-sample feedback. Only a successful event with UsageFeedback_None reaches the
        /// prompt mapping and the payload loop.
        /// </summary>
        private void HandleBiometricEvent(AFSSBiometricEvent biometricEvent)
        {
            // A duplicate template is reported as its own event type rather than as a generic
            // exception.
            if (biometricEvent.ResultCode == AT_RESULT.AT_RESULT_DUPLICATE_ENROLL_TEMPLATE)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("AT_RESULT_DUPLICATE_ENROLL_TEMPLATE");
                }
                m_eventType = eOAEEventType.OAE_Event_Duplicate_Enrollment;
                m_eventDescription = "Duplicate Enrollment";
                return;
            }
            else if (biometricEvent.ResultCode != AT_RESULT.AT_RESULT_SUCCESS)
            {
                // Any other non-success code becomes an exception event described by the code's
                // name; its feedback and payloads are not examined.
                m_eventType = eOAEEventType.OAE_Event_Exception;
                m_eventDescription = biometricEvent.ResultCode.ToString();
                return;
            }

            //Check for sample no match.  Good swipe and no match.
            if (biometricEvent.UsageFeedback == AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SampleGood && biometricEvent.Prompt == eOperationalPrompt.OperationalPrompt_OperationNoMatch)
            {
                // A good sample with a no-match prompt is reported as no match rather than as a
                // good swipe. The description is the type name, a period and a space, followed by
                // the feedback name.
                m_eventType = eOAEEventType.OAE_Event_OperationNoMatch;
                m_eventDescription = m_eventType.ToString() + ". ";
                if (biometricEvent.UsageFeedback != AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_None)
                {
                    m_eventDescription += biometricEvent.UsageFeedback.ToString();
                }
                return;
            }
            else
            {
                //is this a good swipe?
                if (biometricEvent.UsageFeedback == AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SampleGood)
                {
                    // The description here is just the type name followed by a period and a space.
                    m_eventType = eOAEEventType.OAE_Event_GoodSwipe;
                    m_eventDescription = m_eventType.ToString() + ". ";
                    return;
                }
                else
                {
                    //is it a bad swipe?
                    if (biometricEvent.UsageFeedback != AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_SampleGood && biometricEvent.UsageFeedback != AuthenTec.DotNetClientLib.eUsageFeedback.UsageFeedback_None)
                    {
                        //what is the reason?
                        m_eventType = eOAEEventType.OAE_Event_BadSwipe;
                        // Only bad swipes set m_usageFeedback; every other outcome in this method
                        // leaves it unchanged.
                        m_usageFeedback = GetUsageFeedBack(biometricEvent.UsageFeedback);
                        m_eventDescription = m_usageFeedback.ToString();
                        return;
                    }
                    else
                    {
                        // With UsageFeedback_None the prompt decides the event type, and execution
                        // then continues to the payloads.
                        if (biometricEvent.Prompt != eOperationalPrompt.OperationalPrompt_None)
                        {
                            HandlePromptEvent(biometricEvent.Prompt);
                        }

                    }

                }
            }

            // Reached only for a successful event whose feedback is UsageFeedback_None.
            AFSSPayloadList payloadList = biometricEvent.PayloadList;
            // A list with more than one node is traced for diagnosis, and every node is processed
            // either way.
            if (payloadList.Count > 1)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Payload list has {0} nodes.", payloadList.Count);
                }
            }
            // Payloads are handled in list order, so an index payload only affects the
            // PayloadType_UpdatedTemplate payloads that come after it.
            foreach (AFSSPayload payload in payloadList)
            {
                switch (payload.PayloadType)
                {   //We dont want to use ePayloadType_UpdatedTemplate since we are using the ePayloadType_UpdatedTemplateIndex so we put the template into the flash
                    case ePayloadType.PayloadType_UpdatedTemplate:
                        // Hands the current transaction the index read so far, or -1 if no index
                        // payload has come yet. The template bytes carried in this payload are not
                        // used.
                        COAE.GetInstance().SetCurrentTransactionUpdatedTemplateIndex(m_updatedTemplateIndex);
                        if (m_objlogger != null)
                        {
                            m_objlogger.Trace("PayloadType_UpdatedTemplate received.Save the index in the transaction data");
                        }
                        break;


                    case ePayloadType.PayloadType_UpdatedTemplateIndex:
                        // Reads the first four bytes as an Int32 in the machine's byte order; a
                        // payload shorter than four bytes throws. For example, bytes 02 00 00 00
                        // give 2 on a little-endian machine.
                        m_updatedTemplateIndex = BitConverter.ToInt32(payload.PayloadData, 0);
                        if (m_objlogger != null)
                        {
                            m_objlogger.Trace("PayloadType_UpdatedTemplateIndex received ({0}).", m_updatedTemplateIndex);
                        }
                        break;

                    // Any other payload type is ignored.
                    default:
                        break;
                }
            }

        }
        #endregion Methods
    }
}
