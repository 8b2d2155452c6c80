using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

namespace SyraRia.OAE.Transactions
{
    /// <summary>
    /// Definition of the abstract transaction class.It has all member variables and member
    /// functions required by the transaction classes like Verification,Enrollment.
    /// Each transaction class can derive from this class and can override the virtual methods
    /// like Init,StartOperation etc of this class to have transaction specific implementation.
    /// </summary>
    internal abstract class CAbstractTransaction
    {
        #region Public Methods

        /// <summary>
        /// Trigger the event delegate of this transaction. This event should be registered with valid function
        /// otherwise the result or notification messages from sensor might not reach the caller application.
        /// </summary>
        public event TransactionDelegate TransactionEvent;

        /// <summary>
        /// Returns the status of transaction, whether it is in progress or completed or Stopped.
        /// </summary>
        public static bool InProgress
        {
            get
            {
                return m_bTransactionInProgress;
            }
        }

        /// <summary>
        /// Returns the status of transaction, whether it is in progress or completed or Stopped.
        /// </summary>
        public static bool InAuthenticationProgress
        {
            get
            {
                return m_bAuthenticationInProgress;
            }
        }

        /// <summary>
        /// Returns the status of transaction, whether it is in progress or completed or Stopped.
        /// </summary>
        public static bool InEnrollmentProgress
        {
            get
            {
                return m_bEnrollmentInProgress;
            }
        }

        /// <summary>
        /// Static constructor of the class which will be called before invoking any member function of this
        /// class. It initializes the member variables.
        /// </summary>
        static CAbstractTransaction()
        {
            try
            {
                // Initialize the static fields.
                m_bTransactionInProgress = false;
                m_bAuthenticationInProgress = false;
                m_bEnrollmentInProgress = false;

                m_objLogger = NLog.LogManager.GetLogger("SyraRia.OAE.Log");
            }
            catch (System.Exception ex)
            {
                // Avoid throwing exception because no logger is intialized and control cannot be forwarded to exception handlers.
                // We cannot log this exception since none of the logger has been initialized. Hence
                // The objLogger will be assigned NULL and all subsequent check for null will avoid
                // any exception.
                m_objLogger = null;
            }
        }

        /// <summary>
        /// Virtual function called by derived transaction class to start a transaction.This will be overridden
        /// by derived transcation classes like Verficiation,Enrollment to have transaction specific implementation.
        /// </summary>
        public virtual void StartTransaction(CTransactionData data, UInt32 ucPriority, bool bIsNeedAcquireMutex, string strKey, string strIV)
        {
        }

        /// <summary>
        /// Virtual function called by derived transaction class to stop a transaction which are in progress or
        /// to be queued.This will be overridden by derived transcation classes like Verficiation, Enrollment
        /// to have transaction specific implementation.
        /// </summary>
        public virtual void StopTransaction()
        {
        }

        /// <summary>
        /// Abort the transaction if it is in progress
        /// </summary>
        public void m_messageHandler_WindowMessageRecieved(OAEWindowsMessages msg, IntPtr data)
        {
            // Only MSG_SYSTEM_MESSAGE is handled. The transaction is stopped only when one is in
            // progress and this instance was started with the mutex requirement set.
            if (msg == OAEWindowsMessages.MSG_SYSTEM_MESSAGE)
            {
                try
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Entering Global Abort handler()");
                    }

                    if ((InProgress) &&
                        (m_bIsNeedAcquireMutex))
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("Abort Current Transaction");
                            m_objLogger.Trace("Current Thread ID in StartOperation(): " + Thread.CurrentThread.ManagedThreadId);
                            m_objLogger.Trace("Current Thread Aprtment State in StartOperation(): " + Thread.CurrentThread.GetApartmentState().ToString());
                        }
                        // StopTransaction is virtual, so the derived class decides what stopping
                        // actually does.
                        StopTransaction();
                    }
                }
                catch (System.Exception ex)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Error("Exception Occured in Global Abort handler(): " + ex.Message);
                    }
                }
                finally
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Exiting Global Abort handler()");
                    }
                }
            }
        }
        #endregion

        #region Protected Variables
        /// <summary>
        /// Indicates the field priority given by its caller.
        /// </summary>
        protected UInt32 m_ucPriority = 50;

        /// <summary>
        /// Indicates whether the caller requires acquire Mutex or Quene wait for completing the current transaction.
        /// </summary>
        protected bool m_bIsNeedAcquireMutex = true;

        /// <summary>
        /// Variable of type Thread which is used in worker thread to run the transaction within it.
        /// </summary>
        protected Thread m_thdworkerThread;

        /// <summary>
        /// Strong type Delegate is used for backward compatibility.
        /// Must be replaced once existing GUI change/govern this
        /// </summary>
        protected delegate void ThreadSwitchDelegate();

        /// <summary>
        /// Logger variable used throughout the Transaction Layer to do necessary logging.
        /// This is a static field and must be shared among all the transaction objects.
        /// </summary>
        protected static NLog.Logger m_objLogger;

        /// <summary>
        /// Indicates whether the transaction is in progress or not.This is a static field and must
        /// be shared among all the transaction objects.
        /// </summary>
        protected static bool m_bTransactionInProgress;

        /// <summary>
        /// Indicates whether the transaction is in progress or not.This is a static field and must
        /// be shared among all the transaction objects.
        /// </summary>
        protected static bool m_bAuthenticationInProgress;

        /// <summary>
        /// Indicates whether the transaction is in progress or not.This is a static field and must
        /// be shared among all the transaction objects.
        /// </summary>
        protected static bool m_bEnrollmentInProgress;

        /// <summary>
        /// Reference to the primary or main dispatcher.
        /// </summary>
        protected Dispatcher m_primaryDispatcher;

        /// <summary>
        /// Reference to the secondary dispatcher
        /// </summary>
        protected Dispatcher m_secondaryDispatcher;

        /// <summary>
        /// Transaction Helper Variable.
        /// </summary>
        protected WindowsMessageHandler m_objmessageHandler;

        /// <summary>
        /// Transaction Helper Variable.
        /// </summary>    
        protected TransactionHelper m_objtransactionHelper;

        /// <summary>
        /// KeY string. 
        /// </summary>
        protected string m_strKey = "Unused";
        /// <summary>
        /// IV string.
        /// </summary>
        protected string m_strIV = "Unused";
        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Default constructor of merthod that intializes default values.
        /// </summary>
        protected CAbstractTransaction()
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering CAbstractTransaction()");
                }

                // The worker thread is created here but not started. StartOperationInBackGround
                // starts it, or replaces it once it has finished.
                m_thdworkerThread = new Thread(StartOperationThreadProc);

                // Create windows message handler for listening to window messages generated by driver.
                m_objmessageHandler = new WindowsMessageHandler();

                // Create the TransactionHelper object to accerss the services of Transaction controller
                m_objtransactionHelper = new TransactionHelper(m_objmessageHandler);
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in CAbstractTransaction(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting CAbstractTransaction()");
                }
            }
        }

        /// <summary>
        /// Virtual function to know when to start worker thread which will be overridden by derived
        /// transaction class.
        /// </summary>
        protected virtual void StartOperationThreadProc()
        {
        }

        /// <summary>
        /// Virtual function called to know what will be the exact instance of CTransactionData
        /// which need to return then overridden by derived transaction class.
        /// </summary>
        /// <returns></returns>
        protected virtual CTransactionData GetTransactionData()
        {
            return null;
        }

        /// <summary>
        /// If the callers application set the Secondary Dispatcher as their WPF application's Dispatcher.
        /// all the notify events can be delievered on the same thread.
        /// </summary>
        protected void NotifyUpdateToController()
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Enter NotifyUpdateToController()");
                }
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Current Thread ID in NotifyUpdateToController(): " + Thread.CurrentThread.ManagedThreadId);
                    m_objLogger.Trace("Current Thread Aprtment State in NotifyUpdateToController(): " + Thread.CurrentThread.GetApartmentState().ToString());
                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_objLogger.Trace("Primary Dispatcher Thread ID in NotifyUpdateToController(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                            m_objLogger.Trace("Primary Dispatcher Thread Aprtment State in NotifyUpdateToController(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                        {
                            m_objLogger.Trace("Primary Dispatcher Thread in NotifyUpdateToController() is Dead");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        m_objLogger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }
                    try
                    {
                        if (m_secondaryDispatcher != null)
                        {
                            m_objLogger.Trace("Secondry Dispatcher Thread ID in NotifyUpdateToController(): " + m_secondaryDispatcher.Thread.ManagedThreadId);
                            m_objLogger.Trace("Secondry Dispatcher Thread Aprtment State in NotifyUpdateToController(): " + m_secondaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                        {
                            m_objLogger.Trace("Secondry Dispatcher Thread in NotifyUpdateToController() is Dead");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        m_objLogger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }
                }
                // m_secondaryDispatcher is dereferenced without a null check. A
                // NullReferenceException here is caught and logged, and then no event is raised.
                if (m_secondaryDispatcher.Thread != Thread.CurrentThread)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Invoke Required");
                    }
                    // When called from another thread, the event is queued asynchronously onto the
                    // secondary dispatcher's thread, so handlers run there. The worker thread does
                    // not wait for it.
                    m_secondaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadSwitchDelegate(OnBGProgressChanged));
                }
                else
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Invoke not Required");
                    }
                    // There exists an event handler. Invoke the event handler.
                    if (TransactionEvent != null)
                    {
                        TransactionEvent(GetTransactionData());
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in NotifyUpdateToController(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exit NotifyUpdateToController()");
                }
            }
        }

        /// <summary>
        /// The finalizer only logs. It does not stop the worker thread or release the message
        /// handler.
        /// </summary>
        ~CAbstractTransaction()
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Enter ~CAbstractTransaction() Destructor");
                }
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in ~CAbstractTransaction() Destructor(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting ~CAbstractTransaction() Destructor");
                }
            }
        }

        /// <summary>
        /// Raises the transaction event on the secondary dispatcher's thread.
        /// </summary>
        private void OnBGProgressChanged()
        {
            // Runs on the secondary dispatcher's thread. Exceptions thrown by handlers are logged
            // and never reach the caller.
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Enter OnBGProgressChanged()");
                }
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Current Thread ID in OnBGProgressChanged(): " + Thread.CurrentThread.ManagedThreadId);
                    m_objLogger.Trace("Current Thread Aprtment State in OnBGProgressChanged(): " + Thread.CurrentThread.GetApartmentState().ToString());
                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_objLogger.Trace("Primary Dispatcher Thread ID in OnBGProgressChanged(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                            m_objLogger.Trace("Primary Dispatcher Thread Aprtment State in OnBGProgressChanged(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                        {
                            m_objLogger.Trace("Primary Dispatcher Thread in OnBGProgressChanged() is Dead");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        m_objLogger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }
                    try
                    {
                        if (m_secondaryDispatcher != null)
                        {
                            m_objLogger.Trace("Secondry Dispatcher Thread ID in OnBGProgressChanged(): " + m_secondaryDispatcher.Thread.ManagedThreadId);
                            m_objLogger.Trace("Secondry Dispatcher Thread Aprtment State in OnBGProgressChanged(): " + m_secondaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                        {
                            m_objLogger.Trace("Secondry Dispatcher Thread in OnBGProgressChanged() is Dead");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        m_objLogger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                    }
                }
                if (TransactionEvent != null)
                {
                    // GetTransactionData is read when the dispatcher runs this, not when the
                    // update was queued, so handlers see the data as it is at that moment.
                    TransactionEvent(GetTransactionData());
                }
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in OnBGProgressChanged(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exit OnBGProgressChanged()");
                }
            }
        }

        protected void StartOperationInBackGround()
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Enter StartOperationInBackGround()");
                }
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Current Thread ID in StartOperationInBackGround(): " + Thread.CurrentThread.ManagedThreadId);
                    m_objLogger.Trace("Current Thread Aprtment State in StartOperationInBackGround(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }
                // Worker thread will be running whenever an transaction to be serviced. Whenever the current transaction is
                // completed the worker thread will return and the after completing the current transaction, if next transaction
                // exists in the Queue, then worker thread will be reinvoked to service the next transaction in queue.
                ThreadState state = m_thdworkerThread.ThreadState;
                // A Thread object can only be started once, so a finished or aborted thread is
                // replaced with a new one below.
                if ((state & ThreadState.Unstarted) != 0)
                {
                    m_thdworkerThread.Start();
                }
                else if ((state & (ThreadState.Stopped | ThreadState.Aborted)) == 0)
                {
                    // This exception will be raised whenever the transaction controller fails to queue the current transaction
                    // procuredure as part of processing non-forcibly(for lower priority) returning transaction start.
                    throw new InvalidOperationException("Background worker thread is already running");
                }
                else
                {
                    m_thdworkerThread = new Thread(StartOperationThreadProc);
                    m_thdworkerThread.Start();
                }
            }
            catch (System.Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in StartOperationInBackGround(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exit StartOperationInBackGround()");
                }
            }
        }

        #endregion
    }
}
