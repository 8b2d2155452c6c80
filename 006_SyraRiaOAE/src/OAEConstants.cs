/*
 * Defines the integer codes used in the OAE domain for the kinds of OAE event, biometric sensor
 * usage feedback and supported SDK types. The event and feedback enums each number a first group
 * implicitly from zero and start a second group at 100, so the two groups occupy separate numeric
 * ranges. A member without an explicit value takes the previous value plus one, so the order
 * within each group fixes every number.
 */
namespace SyraRia.OAE
{
    namespace Domain
    {
        /// <summary>
        /// enumeration of possible events that can be returned in the OAE event
        /// </summary>
        public enum eOAEEventType
        {
            /// <summary>
            /// Implicit value 0. The members from here through OAE_Event_FlashOperationCompleted
            /// run from 0 to 25, so inserting or reordering one renumbers every member after it.
            /// </summary>
            OAE_Event_Other,
            OAE_Event_Exception,
            OAE_Event_SensorDetected,
            OAE_Event_SensorRemoved,
            OAE_Event_OperationStarted,
            OAE_Event_OperationCancelled,
            OAE_Event_OperationFailed,
            OAE_Event_OperationCompleted,
            OAE_Event_OperationNoMatch,
            OAE_Event_GoodSwipe,
            OAE_Event_BadSwipe,
            OAE_Event_BeginSample,
            OAE_Event_Duplicate_Enrollment,
            OAE_Event_EnrollmentSuccessful,
            OAE_Event_EnrollmentFailure,
            OAE_Event_AuthenticationFailure,
            OAE_Event_AuthenticationSuccessful,
            OAE_Event_EnrollmentSensorNotPresent,
            OAE_Event_SensorStatus,
            OAE_Event_SensorFlashCorrupt,
            OAE_Event_OperationQueued,
            OAE_Event_OperationDelayed,
            OAE_Event_RequestPreemption,
            OAE_Event_OperationPreempted,
            OAE_Event_PreemptionRejected,
            OAE_Event_FlashOperationCompleted,
            /// <summary>
            /// The explicit 100 restarts numbering and leaves 26 to 99 unassigned. The following
            /// members run from 101 to 118; for example, OAE_Event_WBFEvent_BioUnitIDChanged is
            /// 118.
            /// </summary>
            OAE_Event_WBFEvent_Other = 100,
            OAE_Event_WBFEvent_SessionSuccessfullyOpened,
            OAE_Event_WBFEvent_SessionSuccessfullyClosed,
            OAE_Event_WBFEvent_TemplateRemoved,
            OAE_Event_WBFEvent_TransactionInProgress,
            OAE_Event_WBFEvent_InvalidBioUnitID,
            OAE_Event_WBFEvent_TemplateAlreadyExist,
            OAE_Event_WBFEvent_RegisterEventMonitorSuccessful,
            OAE_Event_WBFEvent_RegisterEventMonitorFailure,
            OAE_Event_WBFEvent_EventMonitorAlreadyRegistered,
            OAE_Event_WBFEvent_UnregisterEventMonitorSuccessful,
            OAE_Event_WBFEvent_UnregisterEventMonitorFailure,
            OAE_Event_WBFEvent_BackgroundIdentificationFUSUser,
            OAE_Event_WBFEvent_BackgroundIdentificationCurrentUser,
            OAE_Event_WBFEvent_BackgroundIdentificationFailure,
            OAE_Event_WBFEvent_TriggerFUSSuccessful,
            OAE_Event_WBFEvent_TriggerFUSFailure,
            OAE_Event_WBFEvent_CannotStartEnrollment,
            OAE_Event_WBFEvent_BioUnitIDChanged,
            // Events of another sensor engine that enrollment (011) still names; this engine fires none of them.
            EVENT_SWIPE_FAILED_REMOVE_FINGER,
            EVENT_MAX_ATTENTPTS_REACHED,
            EVENT_LOCK_TIMER_RUNNING,
            EVENT_LOCK_TIMER_FINISHED,
            EVENT_TAMPER,
            EVENT_VERIFICATION_SWIPE,
            EVENT_ENROLLMENT_VERIFICATION_SWIPE,
            EVENT_PASSWORD_RECEIVED,
            /// <summary>
            /// Implicit numbering continues past 118, so the members from
            /// EVENT_SWIPE_FAILED_REMOVE_FINGER through this one run from 119 to 127. Inserting a
            /// member anywhere earlier in the enum shifts these values too.
            /// </summary>
            EVENT_LOCKED_FP_BLOB,
        };

        /// <summary>
        /// enumeration of biometric event sensor feedback 
        /// </summary>
        public enum eUsageFeedback
        {
            /// <summary>
            /// Implicit value 0. The values run to 16 at UsageFeedback_Duplicate, so the order here
            /// fixes each number.
            /// </summary>
            UsageFeedback_None,
            UsageFeedback_SampleGood,
            UsageFeedback_TooFarLeft,
            UsageFeedback_TooFarRight,
            UsageFeedback_SwipeTooFast,
            UsageFeedback_SwipeTooSlow,
            UsageFeedback_SwipeTooShort,
            UsageFeedback_Timeout,
            UsageFeedback_TooHigh,
            UsageFeedback_TooLow,
            UsageFeedback_TooHard,
            UsageFeedback_TooSoft,
            UsageFeedback_SensorDirty,
            UsageFeedback_SensorWet,
            UsageFeedback_SwipeTooSkewed,
            UsageFeedback_SpecialData,
            UsageFeedback_Duplicate,    // Fingerprint is duplicate during enroll.
            /// <summary>
            /// The explicit 100 separates this group from the first one; the next two members are
            /// 101 and 102.
            /// </summary>
            UsageFeedback_WBFFeedback_Other = 100,
            UsageFeedback_WBFFeedback_PoorQuality,
            UsageFeedback_WBFFeedback_MergeFailure,
        };

        /// <summary>
        /// Specific sensor types supported by the OAE
        /// </summary>
        public enum eSDKType
        {
            SDK_None,
            SDK_AT8,
            SDK_AT9,
            /// <summary>
            /// The explicit 11 leaves 3 to 10 unassigned, and ST_PAMSDK below takes 12 by implicit
            /// numbering.
            /// </summary>
            SDK_WBF = 11,
            ST_PAMSDK, // another engine's SDK that enrollment (011) names; never reported here
        }
    }
}
