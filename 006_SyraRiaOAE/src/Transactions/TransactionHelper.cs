using System;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using NLog;

namespace SyraRia.OAE.Transactions
{
    /// <summary>
    /// Helper class for transaction message and mutex
    /// </summary>
    class TransactionHelper
    {
        const string m_mutexString = "COAE Mutex";
        /// <summary>
        /// Milliseconds for the second wait, after the abort broadcast.
        /// </summary>
        const int m_mutexTimeOut = 2000;

        WindowsMessageHandler m_messageHandler;
        Mutex m_transactionMutex;
        int m_mutexCounter;
        Logger m_Logger;

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="messageHandler">WindowsMessageHandler object</param>
        public TransactionHelper(WindowsMessageHandler messageHandler)
        {
            try
            {
                this.m_messageHandler = messageHandler;
                m_Logger = LogManager.GetLogger("SyraRia.OAE.Log");
            }
            catch (Exception exp)
            {
                this.m_Logger = null;
            }
        }

        /// <summary>
        /// Create a Mutex
        /// </summary>
        protected void CreateMutex()
        {
            bool mutexCreated = false;
            try
            {
                if (m_Logger != null)
                {
                    this.m_Logger.Trace("Mutex Doesnot Exist. Trying to create a new Mutex");
                }
                // Opens an existing mutex first. A new one is created only when the name does not
                // exist yet.
                m_transactionMutex = Mutex.OpenExisting(m_mutexString);
                if (m_Logger != null)
                {
                    this.m_Logger.Trace("Successfully opened existing mutex");
                }
            }
            catch (WaitHandleCannotBeOpenedException exp)
            {
                if (m_Logger != null)
                {
                    this.m_Logger.Error("WaitHandleCannotBeOpenedException: " + exp.Message);
                }
                MutexSecurity mtxSec = new MutexSecurity();
                //Set the access to be readable and writeable by anyone to Com Fingerprint Sensor Mutex object										
                SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                // Grants Modify and Synchronize to everyone, so instances running under other
                // accounts can wait on and release the same named mutex.
                MutexAccessRule mutexRule = new MutexAccessRule(sid,
                                                                 MutexRights.Modify | MutexRights.Synchronize,
                                                                 AccessControlType.Allow);
                mtxSec.AddAccessRule(mutexRule);
                // Not initially owned; ownership is taken only through WaitOne. If another
                // instance creates the name first, mutexCreated is false but a usable handle is
                // still returned.
                m_transactionMutex = new Mutex(false, m_mutexString, out mutexCreated, mtxSec);

                if (mutexCreated)
                {
                    if (m_Logger != null)
                    {
                        this.m_Logger.Trace("Mutex Created Successfully");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        this.m_Logger.Trace("Mutex Cannot be Created.");
                    }
                }
            }
            // The nesting count resets every time the handle is (re)opened, so it tracks only
            // acquisitions made since then.
            this.m_mutexCounter = 0;
        }

        /// <summary>
        /// AcquireMutex() attempts to acquire the mutex to start the transaction.
        /// If the mutex is not available at once, an Abort message is broadcast to
        /// the other instances and the wait is repeated with a longer timeout.
        /// </summary>
        /// <returns>Boolean indicator that is TRUE (success) or FALSE (failure)</returns>
        public bool AcquireMutex()
        {
            if (m_Logger != null)
            {
                this.m_Logger.Trace("Enter AcquireMutex()");
            }
            bool result = false;
            try
            {
                if (m_transactionMutex == null)
                {
                    CreateMutex();
                }
                //Wait for the mutex to be available.
                result = m_transactionMutex.WaitOne(100, false);
                if (result == false)
                {
                    if (m_Logger != null)
                    {
                        this.m_Logger.Trace("Broadcast Abort message to all the instances of OAE when Acquire Mutex");
                    }
                    //AcquireMutex failed so broadcast an Abort message to all the instances of OAE having mutex
                    m_messageHandler.FireSystemWideMessage();
                    //Wait for mutex again with longer timeout
                    result = m_transactionMutex.WaitOne(m_mutexTimeOut, false);
                }                
                if (result == true)
                {
                    if (m_Logger != null)
                    {
                        this.m_Logger.Trace("Acquire Mutex success");
                    }
                    // Counted only on success, so ReleaseMutex never releases a mutex this
                    // instance does not own.
                    this.m_mutexCounter++;
                }
                else
                {
                    if (m_Logger != null)
                    {
                        this.m_Logger.Error("Acquire Mutex fail");
                    }
                }
            }
            catch (AbandonedMutexException exp)
            {
                // The wait still grants ownership when the previous owner exited without releasing.
                if (m_Logger != null)
                {
                    this.m_Logger.Trace("Acquired abandoned mutex: " + exp.Message);
                }
                result = true;
                this.m_mutexCounter++;
            }
            catch (Exception exp)
            {
                if (m_Logger != null)
                {
                    this.m_Logger.Error("Exception Occured in AcquireMutex(): " + exp.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    this.m_Logger.Trace("Exiting AcquireMutex()");
                }
            }
            return result;
        }

        /// <summary>
        /// This method releases the mutex.
        /// </summary>
        public void ReleaseMutex()
        {
            try
            {
                if (m_Logger != null)
                {
                    this.m_Logger.Trace("Enter ReleaseMutex()");
                }
                if (m_transactionMutex != null)
                {
                    if (this.m_mutexCounter > 0)
                    {
                        // We allow the same application to take the mutex multiple times 
                        // (in the case of a nested attempt to take the mutex.)  We must only
                        // release the mutex if it was taken as many times as it was released.
                        this.m_mutexCounter--;
                        // Skipped when the count is zero, because releasing an unowned mutex
                        // throws.
                        m_transactionMutex.ReleaseMutex();
                    }
                    // The handle is closed once the count reaches zero, even when nothing was released,
                    // so the next AcquireMutex reopens it through CreateMutex.
                    if (this.m_mutexCounter == 0)
                    {
                        m_transactionMutex.Close();
                        m_transactionMutex = null;
                    }
                    if (m_Logger != null)
                    {
                        this.m_Logger.Trace("Release Mutex success");
                    }
                }
            }
            catch (Exception exp)
            {
                if (m_Logger != null)
                {
                    this.m_Logger.Error("Exception Occured in ReleaseMutex(): " + exp.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    this.m_Logger.Trace("Exiting ReleaseMutex()");
                }
            }
        }
    }
}
