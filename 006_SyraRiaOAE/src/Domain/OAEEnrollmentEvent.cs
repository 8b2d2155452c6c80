/*
 * Turns a finished enrollment's result code into an event: success carries the enrolled template,
 * a duplicate finger and an unlinked or non-hardware-mode device each get their own event type,
 * and any other code becomes a failure whose description is the code's name.
 */
using System;
using SyraRia.OAE.Domain;
using SyraRia.OAE.Transactions;
using AuthenTec.DotNetClientLib;
using System.Windows;
namespace SyraRia.OAE.Domain
{
    public class OAEEnrollmentEvent : OAEEvent
    {
        /// <summary>
        /// Set only on the success path of the constructor; stays null for every other outcome.
        /// </summary>
        protected FingerTemplate m_template;

        public FingerTemplate FingerTemplate
        {
            // Throws instead of returning null, so read it only after checking that the event type
            // is OAE_Event_EnrollmentSuccessful.
            get
            {
                if (null != m_template)
                {
                    return m_template;
                }
                else
                {
                    throw new NullReferenceException("Template; object reference not set to an instance");
                }
            }
        }

        internal OAEEnrollmentEvent(CEnrollmentTransactionData data)
        {
            if (AT_RESULT.AT_RESULT_SUCCESS == data.ResultCode)
            {
                this.m_eventType = SyraRia.OAE.Domain.eOAEEventType.OAE_Event_EnrollmentSuccessful;
                this.m_eventDescription = "Enrollment Successfull";
                this.m_template = FingerTemplate.GetFingerTemplate(data.EnrolledTemplate);
            }
            else if ((AT_RESULT)AX01_RETURN_CODE.AT_RESULT_E_DUPLICATE_ENROLLMENT == data.ResultCode)
            {
                this.m_eventType = SyraRia.OAE.Domain.eOAEEventType.OAE_Event_Duplicate_Enrollment;
                this.m_eventDescription = "Finger Already Enrolled";
            }
            else if ((AT_RESULT)AX01_RETURN_CODE.AT_RESULT_E_DEVICE_UNLINKED == data.ResultCode  || (AT_RESULT)AX01_RETURN_CODE.AT_RESULT_E_FPRINT_NOT_IN_HW_MODE == data.ResultCode )
            {
                this.m_eventType = SyraRia.OAE.Domain.eOAEEventType.OAE_Event_EnrollmentSensorNotPresent;
                this.m_eventDescription = "Sensor not present";
            }
            else
            {
                this.m_eventType = SyraRia.OAE.Domain.eOAEEventType.OAE_Event_EnrollmentFailure;
                // ToString on the enum gives the member name, or the number when the code has no
                // named member.
                this.m_eventDescription = data.ResultCode.ToString();
            }           
        }
    }
}
