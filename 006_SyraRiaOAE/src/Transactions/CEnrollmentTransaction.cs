/*
 * Runs one fingerprint enrollment on a worker thread and reports it to the controller.
 * StartTransaction checks that none is running, stores the data, the caller's dispatcher and the
 * options, then hands off to StartOperationInBackGround. On the worker, StartOperationThreadProc
 * optionally takes the shared mutex and repeats Enroll while the result is a duplicate enrollment,
 * notifying after each one. It notifies once more with the final result. StopTransaction cancels
 * the pending client request. Errors in all three are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using AuthenTec.DotNetClientLib;
using SyraRia.OAE.Domain;

namespace SyraRia.OAE.Transactions
{
    /// <summary>
    /// Enrolls the finger named in the CEnrollmentTransactionData on the worker thread, checked against
    /// the templates it is constructed with. The controller is notified of each duplicate finger (the
    /// enrollment goes on for another finger) and of the final result.
    /// </summary>
    internal class CEnrollmentTransaction : CAbstractTransaction
    {
        /// <summary>
        /// Replaced on each StartTransaction; Enroll writes the result code and enrolled template
        /// back into it.
        /// </summary>
        private CEnrollmentTransactionData m_objTransactionData;
        /// <summary>
        /// Converted once in the constructor, so every Enroll call checks duplicates against the
        /// list as it was at construction.
        /// </summary>
        private readonly AFSSTemplateList m_templatesToCheck;

        public CEnrollmentTransaction(List<FingerTemplate> templateList) : base()
        {
            m_templatesToCheck = FingerTemplate.GetAFSSTemplateList(templateList);
        }

        public override void StartTransaction(CTransactionData objTransactionData, uint ucPriority, bool bIsNeedAcquireMutex, string strKey, string strIV)
        {
            try
            {
                // The exception is caught below, so a second start during an enrollment is only
                // logged and ignored.
                if (InEnrollmentProgress)
                {
                    throw new InvalidOperationException("A Transaction is already in progress");
                }
                m_objTransactionData = objTransactionData as CEnrollmentTransactionData;
                if (null == m_objTransactionData)
                {
                    throw new InvalidCastException("Cannot Convert CTransactionData into CEnrollmentTransactionData");
                }
                // Captured on the calling thread; the worker records its own dispatcher as
                // m_secondaryDispatcher.
                m_primaryDispatcher = Dispatcher.CurrentDispatcher;
                m_ucPriority = ucPriority;
                m_bIsNeedAcquireMutex = bIsNeedAcquireMutex;
                StartOperationInBackGround();
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in StartTransaction(): " + e.Message);
                }
            }
        }

        public override void StopTransaction()
        {
            try
            {
                if (!InEnrollmentProgress)
                {
                    throw new InvalidOperationException("Cannot Stop transaction as no Transaction in progress");
                }
                m_objTransactionData.ClientInterface.CancelCurrentRequest();
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in StopTransaction(): " + e.Message);
                }
            }
        }

        protected override void StartOperationThreadProc()
        {
            bool bIsMutexAquired = false;
            try
            {
                // Subscribed before the mutex check and removed in finally, so every exit,
                // including the early return, unsubscribes.
                m_objmessageHandler.WindowMessageRecieved += new WindowMessageDelegate(m_messageHandler_WindowMessageRecieved);

                // The assignment in the condition records whether the mutex was actually taken, so
                // finally releases it only then; without m_bIsNeedAcquireMutex it stays false.
                if (m_bIsNeedAcquireMutex && !(bIsMutexAquired = m_objtransactionHelper.AcquireMutex()))
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Error("Cannot Start the Enrollment transaction. Mutex Cannot be Acquired");
                    }
                    return;
                }
                // The progress flags are set only once the mutex is held; a failed acquire returns
                // with them still false.
                m_bTransactionInProgress = true;
                m_bEnrollmentInProgress = true;
                m_secondaryDispatcher = Dispatcher.CurrentDispatcher;

                // After a duplicate the controller is notified and ReqEnroll runs again; any other
                // result, OK or an error, ends the loop.
                while (Enroll() == (AT_RESULT)AX01_RETURN_CODE.AT_RESULT_E_DUPLICATE_ENROLLMENT)
                {
                    NotifyUpdateToController();
                }
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("StartOperationThreadProc() Enrollment result :" + m_objTransactionData.ResultCode);
                }
                NotifyUpdateToController();
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in StartOperationThreadProc(): " + e.Message);
                }
            }
            finally
            {
                if (bIsMutexAquired)
                {
                    m_objtransactionHelper.ReleaseMutex();
                }
                m_bEnrollmentInProgress = false;
                m_bTransactionInProgress = false;
                m_objmessageHandler.WindowMessageRecieved -= m_messageHandler_WindowMessageRecieved;
            }
        }

        private AT_RESULT Enroll()
        {
            AFSSTemplate enrolledTemplate;
            // The out template is stored even when the result is not OK.
            m_objTransactionData.ResultCode = m_objTransactionData.ClientInterface.ReqEnroll(m_objTransactionData.UserID, m_objTransactionData.FingerIndex, m_templatesToCheck, out enrolledTemplate);
            m_objTransactionData.EnrolledTemplate = enrolledTemplate;
            // These sensors with custom id 1 keep the template with the user's credentials in their
            // flash (the authentication transaction reads them back from there; 011 leaves its
            // datastore alone).
            if (m_objTransactionData.ResultCode == AT_RESULT.OK && (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                && TBAUtilities.InstallationUtilities.GetCustomID() == 1)
                COAE.GetInstance().ImportFingerprintDataToFlash(new List<FingerTemplate> { FingerTemplate.GetFingerTemplate(enrolledTemplate) }, Encoding.Unicode.GetString(m_objTransactionData.UserName),
                    Encoding.Unicode.GetString(m_objTransactionData.DomainName), Encoding.Unicode.GetString(m_objTransactionData.Password));
            return m_objTransactionData.ResultCode;
        }

        protected override CTransactionData GetTransactionData()
        {
            // Returns the live data object, so the controller reads ResultCode and
            // EnrolledTemplate as Enroll last set them.
            return m_objTransactionData;
        }
    }
}
