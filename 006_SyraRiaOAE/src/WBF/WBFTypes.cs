/*
 * Defines the result codes, swipe reject details and update message kinds used by the WBF layer,
 * plus an event type that turns a raw pair of integers into them. The WBFEvent constructor takes
 * an event code and a detail code and looks the code up in eWBFUpdateMessages. Only for a bad
 * swipe does it also look the detail up in eWBFRejectDetail. Codes outside the known ranges fall
 * back to the None members. One NLog logger is looked up once, when the type is first used, and
 * every instance shares it to record exceptions caught in the constructors.
 */
using System;

namespace SyraRia.OAE.WBF
{
    /// <summary>
    /// Function outcome codes: zero is success and every other member is negative, running from
    /// -1000 to -996. The background identification members use different numbers from the update
    /// messages with similar names (33 to 35), so a value of one enum can't be cast to the other by
    /// number.
    /// </summary>
    public enum WBF_RESULT : int
    {
        WBF_RESULT_FUNCTION_FAILED = -1000,
        WBF_RESULT_DUPLICATE_ENROLL_TEMPLATE = -999,
        WBF_RESULT_BACKGROUND_IDENTIFICATION_FUSUSER = -998,
        WBF_RESULT_BACKGROUND_IDENTIFICATION_CURRENTUSER = -997,
        WBF_RESULT_BACKGROUND_IDENTIFICATION_FAILURE = -996,
        WBF_RESULT_OK = 0
    }

    /// <summary>
    /// Reasons a swipe was rejected. The values 0 to 10 equal the detail codes the WBFEvent
    /// constructor accepts, and each case there maps a number to the member of the same value. None
    /// is also the result for any unknown detail.
    /// </summary>
    public enum eWBFRejectDetail : int
    {
        WBFRejectDetail_None		    = 0,
	    WBFRejectDetail_TooHigh		    = 1,
        WBFRejectDetail_TooLow		    = 2,
        WBFRejectDetail_TooLeft		    = 3,
        WBFRejectDetail_TooRight	    = 4,
        WBFRejectDetail_TooFast		    = 5,
        WBFRejectDetail_TooSlow		    = 6,
        WBFRejectDetail_PoorQuality	    = 7,
        WBFRejectDetail_TooSKewed     	= 8,
        WBFRejectDetail_TooShort	    = 9,
        WBFRejectDetail_MergeFailure	= 10
    };

    /// <summary>
    /// Kinds of update an event can carry. The members are numbered without gaps from 0 to 39, and
    /// the WBFEvent constructor maps raw code N to the member whose value is N. A member added here
    /// needs a matching case there, or its code will map to None.
    /// </summary>
    public enum eWBFUpdateMessages : int
    {
        WBFUpdateMessage_None = 0,				        // No current events
	    WBFUpdateMessage_SessionSuccessfullyOpened = 1,	// Successfully Opened Session
	    WBFUpdateMessage_SessionSuccessfullyClosed = 2,	// Successfully Closed Session
        WBFUpdateMessage_OperationSuccessfullyStarted = 3,
	    WBFUpdateMessage_GoodSwipe = 4,
        WBFUpdateMessage_BadSwipe = 5,
        WBFUpdateMessage_SwipeYourFinger=6,
	    WBFUpdateMessage_PlaceYourFinger=7,
	    WBFUpdateMessage_EnrollSuccessful=8,
	    WBFUpdateMessage_SwipeFailure=9,

	    WBFUpdateMessage_EnrollFailure=10,
        WBFUpdateMessage_EnrollInProgress=11,
        WBFUpdateMessage_VerifySuccessful=12,
	    WBFUpdateMessage_IdentificationSuccessful=13,
	    WBFUpdateMessage_VerifyFailure=14,
	    WBFUpdateMessage_FingerNotIdentified=15,
	    WBFUpdateMessage_OperationAborted=16,
	    WBFUpdateMessage_OperationNotStarted=17,
	    WBFUpdateMessage_IdentificationFailure=18,

	    WBFUpdateMessage_TemplateRemoved=19,
	    WBFUpdateMessage_SystemNotInitialized=20,
        WBFUpdateMessage_TransactionAlreadyInProgress = 21,
	    WBFUpdateMessage_UnknownError = 22,
	    WBFUpdateMessage_InvalidSessionHandle= 23,
	    WBFUpdateMessage_ExceptionOccured=24,

        WBFUpdateMessage_InvalidUnitId=25,
        WBFUpdateMessage_TemplateAlreadyExist = 26,
        WBFUpdateMessage_DuplicateTemplate=27,
        WBFUpdateMessage_Register_Event_Monitor_Successful=28,
        WBFUpdateMessage_Register_Event_Monitor_Failure = 29,

        WBFUpdateMessage_Event_Monitor_Already_Registered=30,
        WBFUpdateMessage_Unregister_Event_Monitor_Successful=31,
        WBFUpdateMessage_Unregister_Event_Monitor_Failure=32,
        WBFUpdateMessage_Background_Identification_FUS_User=33,
        WBFUpdateMessage_Background_Identification_Current_User = 34,

        WBFUpdateMessage_Background_Identification_Failure=35,
        WBFUpdateMessage_Trigger_FUS_Successful = 36,
        WBFUpdateMessage_Trigger_FUS_Failure=37,
	    WBFUpdateMessage_Event_Sensor_Status = 38,
	    WBFUpdateMessage_UnitID_Changed = 39

};

	/// <summary>
	/// Holds one decoded update: what happened and, for a bad swipe, why. Both values start as
	/// None, are set by the constructors and can be overwritten later through the public setters.
	/// </summary>
	internal class WBFEvent
    {
        /// <summary>
        /// Protected so derived types can set the kind directly; it is None until a constructor
        /// decodes a code.
        /// </summary>
        protected eWBFUpdateMessages m_EventType = eWBFUpdateMessages.WBFUpdateMessage_None;
        /// <summary>
        /// When built from codes, this stays None unless the event is a bad swipe with a known
        /// detail code.
        /// </summary>
        protected eWBFRejectDetail m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_None;
        public eWBFUpdateMessages EventType { get { return m_EventType; } set { m_EventType = value; } }
        public eWBFRejectDetail UsageFeedback { get { return m_UsageFeedback;} set { m_UsageFeedback = value;} }
        /// <summary>
        /// Shared by every instance and by derived types; it may be null, so each use is guarded by
        /// a null check.
        /// </summary>
        protected static NLog.Logger m_objlogger;

        /// <summary>
        /// Runs once, before the type is first used, so the logger lookup happens a single time
        /// rather than once per event.
        /// </summary>
        static WBFEvent()
        {
            try
            {
                // Let's Open up the default logging target...
                m_objlogger = NLog.LogManager.GetLogger("SyraRia.WBF.OAE.Log");
            }
            catch (System.Exception)
            {
                // A failed lookup turns logging off instead of letting the exception escape the
                // static constructor, which would make the type unusable and throw a
                // TypeInitializationException on every later access.
                m_objlogger = null;
            }
        }
        //--------------------------------------------------------------------------------------------------
	    internal WBFEvent(int iCode, int iDetail) 

        {
            // Decodes a raw event code and detail code. Both fields are reset to None first, so
            // any path that assigns only the event kind leaves the feedback at None. Exceptions
            // thrown inside the try block are logged, not rethrown, and any field not yet assigned
            // keeps the value None.
            try
            {
                m_EventType = eWBFUpdateMessages.WBFUpdateMessage_None;
                m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_None;

                // A switch is used instead of a cast so that a code outside 0 to 39 becomes None,
                // not an enum value that no member names. For example, code 13 gives
                // IdentificationSuccessful, while 40 or -1 gives None.
                switch (iCode)
	            {
		            case 0:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_None;
                            m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_None;
                            break;
                    case 1:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_SessionSuccessfullyOpened;
                            break;
                    case 2:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_SessionSuccessfullyClosed;
                            break;
                    case 3:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_OperationSuccessfullyStarted;
                            break;
                    case 4:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_GoodSwipe;
			                        break;
		            case 5:
			                        // Only a bad swipe reads iDetail; every other code ignores the
			                        // detail argument. For example, (5, 3) yields BadSwipe with
			                        // TooLeft, while (4, 3) yields GoodSwipe with None.
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_BadSwipe;

                                    // Maps detail codes 0 to 10 to the reject reason of equal
                                    // value.
                                    switch ( iDetail)
			                        {
				                        case 0:
                                            m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_None;
					                        break;
				                        case 1:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_TooHigh;
					                        break;
                                        case 2:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_TooLow;
					                        break;
				                        case 3:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_TooLeft;
					                        break;
				                        case 4:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_TooRight;
					                        break;
				                        case 5:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_TooFast;
					                        break;
                                        case 6:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_TooSlow;
					                        break;
				                        case 7:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_PoorQuality;
					                        break;
				                        case 8:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_TooSKewed;
					                        break;
				                        case 9:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_TooShort;
					                        break;
				                        case 10:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_MergeFailure;
					                        break;
				                        // An unknown detail, such as 11 or a negative number,
				                        // still produces a BadSwipe event, only without a reason.
				                        default:
					                        m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_None;
					                        break;
			                        }

			                        break;
		            case 6:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_SwipeYourFinger;
			                        break;

		            case 7:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_PlaceYourFinger;
			                        break;

		            case 8:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_EnrollSuccessful;
			                        break;

		            case 9:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_SwipeFailure;
			                        break;

		            case 10:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_EnrollFailure;
			                        break;

                    case 11:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_EnrollInProgress;
			                        break;

                    case 12:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_VerifySuccessful;
			                        break;

		            case 13:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_IdentificationSuccessful;
			                        break;

		            case 14:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_VerifyFailure;
			                        break;

		            case 15:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_FingerNotIdentified;
			                        break;

		            case 16:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_OperationAborted;
			                        break;

		            case 17:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_OperationNotStarted;
			                        break;

		            case 18:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_IdentificationFailure;
			                        break;

		            case 19:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_TemplateRemoved;
			                        break;

		            case 20:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_SystemNotInitialized;
			                        break;

		            case 21:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_TransactionAlreadyInProgress;
			                        break;

		            case 22:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_UnknownError;
			                        break;

		            case 23:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_InvalidSessionHandle;
			                        break;

		            case 24:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_ExceptionOccured;
			                        break;

		            case 25:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_InvalidUnitId;
			                        break;

		            case 26:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_TemplateAlreadyExist;
			                        break;

		            case 27:
			                        m_EventType = eWBFUpdateMessages.WBFUpdateMessage_DuplicateTemplate;
			                        break;

                    case 28:
                                    m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Register_Event_Monitor_Successful;
                            break;

                    case 29:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Register_Event_Monitor_Failure;
                            break;

                    case 30:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Event_Monitor_Already_Registered;
                            break;

                    case 31:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Unregister_Event_Monitor_Successful;
                            break;

                    case 32:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Unregister_Event_Monitor_Failure;
                            break;

                    case 33:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Background_Identification_FUS_User;
                            break;

                    case 34:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Background_Identification_Current_User;
                            break;

                    case 35:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Background_Identification_Failure;
                            break;

                    case 36:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Trigger_FUS_Successful;
                            break;

                    case 37:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Trigger_FUS_Failure;
                            break;

                    case 38:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_Event_Sensor_Status;
                            break;

                    case 39:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_UnitID_Changed;
                            break;
                    // Clears both fields again for an unknown code, so the event looks the same as
                    // one built from code 0.
                    default:
                            m_EventType = eWBFUpdateMessages.WBFUpdateMessage_None;
                            m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_None;
                            break;
                } 

            }
            catch (System.Exception ex)
            {
                // The logger is null if its lookup failed in the static constructor, and in that
                // case the exception is dropped without a record.
                if (m_objlogger != null)
                    m_objlogger.Error("Exception Occured in WBFEvent(): " + ex.Message);

            }

        }

        /// <summary>
        /// Builds an empty event with both values None. Derived types and code in the same assembly
        /// can then assign the values through the setters or the protected fields.
        /// </summary>
        protected internal WBFEvent()
        {
            try
            {
                m_EventType = eWBFUpdateMessages.WBFUpdateMessage_None;
                m_UsageFeedback = eWBFRejectDetail.WBFRejectDetail_None;
            }
            catch (System.Exception ex)
            {
                if (m_objlogger != null)
                    m_objlogger.Error("Exception Occured in WBFEvent(): " + ex.Message);
            }
        }
    }
}
