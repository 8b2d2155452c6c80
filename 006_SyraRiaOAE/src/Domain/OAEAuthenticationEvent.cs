/*
 * Turns the result of a finished authentication transaction into an event for callers. On success
 * it records the identified finger and copies the domain, user name and password bytes from the
 * transaction data. On any other result code it becomes a failure event described by that code's
 * name. An updated template is handled one of two ways: for two particular sensor product IDs with
 * custom ID 1 it is written to flash through the COAE singleton, and otherwise it is kept on the
 * event. Exceptions are logged through the shared base-class logger and never rethrown.
 */
using System;

using AuthenTec.DotNetClientLib;
using SyraRia.OAE.Transactions;


namespace SyraRia.OAE.Domain
{
    /// <summary>
    /// This class indicates the events that the authentication transaction generated.
    /// </summary>
    public class OAEAuthenticationEvent : OAEEvent
    {
        #region Variables
        /// <summary>
        /// Set only on success, from the authenticated user's finger index; otherwise it keeps the
        /// enum's default value.
        /// </summary>
        protected eFingerType m_fingerTypeIdentified;
        /// <summary>
        /// Stays null on failure, in the flash path, and when the transaction data reports no
        /// usable updated template index.
        /// </summary>
        protected FingerTemplate m_updatedTemplate;

        #endregion Variables
        #region Properties
        /// <summary>
        /// Returns the finger that authenticated the user
        /// </summary>
        public eFingerType AuthenticatedUserFinger
        {
            get { return m_fingerTypeIdentified; }
        }


        /// <summary>
        /// Gets the updated template. If all biometric interactions were done in the hardware, null will be returned.
        /// </summary>
        public FingerTemplate UpdatedFingerTemplate
        {
            get { return m_updatedTemplate; }
        }

        #endregion Properties
        #region Constructor

        /// <summary>
        /// Never throws: an exception is logged and the event keeps whatever fields were set before
        /// it, so a null data argument yields an event with the default type and an empty
        /// description.
        /// </summary>
        internal OAEAuthenticationEvent(CAuthenticationTransactionData data)
        {
            try
            {

                if (OAEEvent.m_objlogger != null)
                {
                    m_objlogger.Trace("Entering OAEAuthenticationEvent()");
                }

                if (data.ResultCode == AT_RESULT.AT_RESULT_SUCCESS)
                {
                    // Only these two product IDs combined with custom ID 1 send the template to
                    // flash; every other case takes the else-if branch that keeps the template on
                    // the event.
                    if ((COAE.m_SensorProductID == 0x2550 || COAE.m_SensorProductID == 0x1600)
                        && TBAUtilities.InstallationUtilities.GetCustomID() == 1)
                    {
                            //Not a touch strip sensor, we can store the template in flash
                            if (m_objlogger != null)
                            {
                                m_objlogger.Trace("OAEAuthenticationEvent() Not Security Sensor: Use Flash to store");
                            }

                            try
                            {
                                if (m_objlogger != null)
                                { m_objlogger.Trace("data.UpdatedTemplateIndex = " + data.UpdatedTemplateIndex.ToString()); }
                                // The index is reset to -1 on the shared transaction data even
                                // when the range check fails, so later events for the same
                                // transaction do not write it again. For example, index 2 with 3
                                // templates writes the third template, while index 2 with 2
                                // templates writes nothing but still clears the index.
                                if (data.UpdatedTemplateIndex != -1 && TBAUtilities.InstallationUtilities.GetEnableUpdateTemplate() == 1)
                                {
                                    if (m_objlogger != null)
                                    {
                                        m_objlogger.Trace("Identify updated template, we need save the updated template (index)to flash: " + data.UpdatedTemplateIndex.ToString());
                                    }
                                    if (data.TemplatesOfAlreadyEnrolledUsers.Count > data.UpdatedTemplateIndex)
                                    {
                                        COAE.GetInstance().UpdateFingerTemplateInFlash(data.TemplatesOfAlreadyEnrolledUsers[data.UpdatedTemplateIndex]);
                                    }
                                    //Only update once since we are going to use the updated template
                                    data.UpdatedTemplateIndex = -1;
                                }
                            }
                            catch (Exception eUpdate)
                            {
                                if (m_objlogger != null)
                                {
                                    // A failed flash write is logged and swallowed, so the event
                                    // still goes on to report success.
                                    m_objlogger.Trace(eUpdate.Message + eUpdate.StackTrace);
                                }
                            }

                    }
                    else if (data.UpdatedTemplateIndex != -1 && data.TemplatesOfAlreadyEnrolledUsers.Count > data.UpdatedTemplateIndex)
                    {
                        // Both bounds are checked in the condition above: -1 means no update, and
                        // an index at or past the template count is ignored, leaving
                        // UpdatedFingerTemplate null.
                        m_updatedTemplateIndex = data.UpdatedTemplateIndex;
                        m_updatedTemplate = FingerTemplate.GetFingerTemplate(data.TemplatesOfAlreadyEnrolledUsers[data.UpdatedTemplateIndex]);
                    }

                    m_eventType = eOAEEventType.OAE_Event_AuthenticationSuccessful;
                    m_eventDescription = "Authentication Successfull";
                    m_fingerTypeIdentified = FingerTemplate.GetFingerType(data.AuthenticatedUser.FingerIndex);
                    m_byDomainName = data.DomainName;
                    m_byUserName = data.UserName;
                    m_byPassword = data.Password;
                }
                else
                {
                    // Credentials stay null on failure, and the description is the result code's
                    // enum name.
                    m_eventType = eOAEEventType.OAE_Event_AuthenticationFailure;
                    m_eventDescription = data.ResultCode.ToString();
                }

            }
            catch (Exception ex)
            {
                if (OAEEvent.m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in OAEAuthenticationEvent(): " + ex.Message);
                }
            }
            finally
            {
                if (OAEEvent.m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting OAEAuthenticationEvent()");
                }
            }
        }
        #endregion Constructors
    }
}
