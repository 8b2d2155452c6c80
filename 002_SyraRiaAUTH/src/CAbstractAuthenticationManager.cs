using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Runtime.CompilerServices;
using SyraRia.OAE;
using SyraRia.OAE.Domain;

namespace SyraRia.AUTH
{
    /// <summary>
    /// Abstract Class for the Operational Stage.
    /// Provides all the generic information as base for the Devices
    /// </summary>
    public abstract class CAbstractAuthenticationManager
    {             
        #region EVENTS

        /// <summary>
        /// Event to Notify the controller about the status of Operation
        /// </summary>
        public event AuthenticationDelegate AuthenticationEvent;

        #endregion

        #region FIELDS

        protected uint m_ucPriority = 50u;
        protected string m_strKey = "Unused";
        protected string m_strIV = "Unused";

        /// <summary>
        /// Background Worker Thread for Reading the Sensor
        /// </summary>
        protected Thread m_thdworkerThread;

        /// <summary>
        /// Flag to indicate that the Earlier transaction is still in Process
        /// </summary>
        protected static bool m_bTransactionInProgress = false;

        #endregion

        #region DELEGATES

        /// <summary>
        /// StartOperationInBackGround builds replacement worker threads from this delegate, so a
        /// derived class must set it before a second transaction; if it is null the Thread
        /// constructor throws and the error is only logged.
        /// </summary>
        protected ThreadStart       m_ThreadStartDelegate;       
        protected ThreadSwitchDelegate    m_StopOperationDelegate;   
        protected GUIEventsDelegate       m_EventHandlerGUI;  

        #endregion
        
        #region NUMBERS

        protected int m_intMaxTrials;

        #endregion


        #region DISPATCHERS
        /// <summary>
        /// Transaction results are delivered on this dispatcher's thread; it must be set before
        /// NotifyUpdateToController runs, or that call fails at the thread check and only logs.
        /// </summary>
        protected System.Windows.Threading.Dispatcher m_primaryDispatcher;
        protected System.Windows.Threading.Dispatcher m_secondaryDispatcher;
        #endregion

        #region LOGGERS

        protected static NLog.Logger m_Logger;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Gets the flag to indicate that an earlier transaction is still in Progress
        /// </summary>
        public static bool InProgress
        {
            // The flag is static, so this reports a transaction running on any manager instance.
            get { return m_bTransactionInProgress; }
        }

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// The first worker runs the virtual StartOperation, so a derived override is used; later
        /// workers use m_ThreadStartDelegate instead.
        /// </summary>
        protected CAbstractAuthenticationManager()
        {
            try
            {
                m_EventHandlerGUI = new GUIEventsDelegate(EventHandler_GUI);
                m_thdworkerThread = new Thread(StartOperation);
                // The apartment state must be set before Start and cannot change afterwards, so
                // the worker is STA from its first instruction.
                m_thdworkerThread.SetApartmentState(ApartmentState.STA);
            }
            catch (Exception ) {
                m_Logger = null;
            }
        }

        /// <summary>
        /// The logger is looked up once for all managers; when that fails it stays null, which is
        /// why every log call checks m_Logger first.
        /// </summary>
        static CAbstractAuthenticationManager()
        {
            try
            {
                // The logger name is fixed, so the NLog configuration must target this name to
                // receive these messages.
                m_Logger = NLog.LogManager.GetLogger("SyraRia.AUTH.Log");
            }
            catch (Exception) {
                m_Logger = null;
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Converts the Byte[] to a String using Unicode Encoding 
        /// </summary>
        /// <param name="bArray">Byte[] string to be converted</param>
        /// <returns>The Unicode String representation. Empty String
        /// in case no string is supplied</returns>
        public string GetStringSafe(byte[] bArray)
        {
            // Null gives an empty string rather than an exception.
            if (bArray == null)
            {
                return "";
            }

            // Bytes are read as UTF-16 little-endian, two per character: 6 bytes give 3
            // characters, and an odd last byte becomes a replacement character.
            return Encoding.Unicode.GetString(bArray);
        }
 
        /// <summary>
        /// Begins with the Transaction initiated by the adaptor. First Stage of the 
        /// Authentication Process
        /// </summary>
        /// <param name="objTransactionData">Transaction Data Set containing the 
        /// Reference Templates and the flags to describe the Authentication Stage</param>
		public virtual void StartTransaction(CTransactionData objTransactionData)
        {            
        }
        
        /// <summary>
        /// Asynchronous Delegate to start the Sensor Based Authentication It sets the Default Authentication 
        /// Device settings according to the Configuration and sets the Thread State to start the Background 
        /// worker thread to run StartOperation() Thread Function
        /// </summary>  
        protected virtual void StartOperation()
		{
        }

        /// <summary>
        /// Asynchronous Delegate continue the Sensor Based Authentication It sets the Default Authentication 
        /// Device settings according to the Configuration and sets the Thread State to start the Background 
        /// worker thread to run StartOperation() Thread Function. This is typically called when the
        /// user selects the Tryagain option chosen without firing a close event.
        /// </summary>  
        protected virtual void ReStartOperation()
        {
        }
                
        /// <summary>
        /// External Call to terminate the Processing for the Background worker thread 
        /// </summary>
		public virtual void StopTransaction()
		{
        }


        /// <summary>
        /// Internal handler called by the Abstractions to terminate the Background Worker Thread.
        /// This methods also ensures that releases happen from the ActiveX interface
        /// </summary>
        protected virtual void StopOperation()
        {
        }

        /// <summary>
        /// Subscribers receive null unless a derived class overrides this.
        /// </summary>
        protected virtual CTransactionData GetTransactionData()
        {
            return null;
        }



        #region HANDLERS
              
        /// <summary>
        /// Invoked when the User Performs some action on the GUI, (called through Asynchronous Delegate)
        /// </summary>
        /// <param name="intEventCode">Event Code response, fired in response by user action</param>
        /// <param name="strPasswordEntered">Password Entered by the User for Password Authentication,
        /// Null for Fingerprint 
        /// </param>
        protected virtual void EventHandler_GUI(int intEventCode, string strPasswordEntered)
		{
        }

        /// <summary>
        /// Invokes the Event to Communicate with the Controlling Application
        /// </summary>
        protected void NotifyUpdateToController()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Enter NotifyUpdateToController()");
                }
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in NotifyUpdateToController(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in NotifyUpdateToController(): " + Thread.CurrentThread.GetApartmentState());
                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_Logger.Trace("Primary Dispatcher Thread ID in NotifyUpdateToController(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Primary Dispatcher Thread Aprtment State in NotifyUpdateToController(): " + (m_primaryDispatcher.Thread.GetApartmentState()));
                        }
                        else
                        {
                            m_Logger.Trace("Primary Dispatcher Thread in NotifyUpdateToController() is Dead");
                        }
                    }
                    catch (Exception objexception) {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + objexception.Message);
                    }
                }
                // Off the dispatcher thread the event is queued with BeginInvoke and this method
                // returns at once; GetTransactionData is then read when the queued call runs, not
                // now.
                if (m_primaryDispatcher.Thread != System.Threading.Thread.CurrentThread)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Invoke Required");
                    }
                    m_primaryDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                new ThreadSwitchDelegate(OnBGProgressChanged));
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Trace("Invoke not Required");
                    }
                    // Already on the dispatcher thread, subscribers run synchronously; an
                    // exception they throw is caught below and only logged.
                    if (AuthenticationEvent != null)
                    {
                        AuthenticationEvent(GetTransactionData());
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in NotifyUpdateToController(): " + ex.Message);
                }
            }
            finally {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exit NotifyUpdateToController()");                
                }
            }
        }

        /// <summary>
        /// Runs on the primary dispatcher thread through BeginInvoke; its own catch keeps
        /// subscriber exceptions from reaching the dispatcher.
        /// </summary>
        private void OnBGProgressChanged()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Enter OnBGProgressChanged()");
                }
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in OnBGProgressChanged(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in OnBGProgressChanged(): " + Thread.CurrentThread.GetApartmentState());
                    try
                    {
                        if (m_primaryDispatcher != null)
                        {
                            m_Logger.Trace("Primary Dispatcher Thread ID in OnBGProgressChanged(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                            m_Logger.Trace("Primary Dispatcher Thread Aprtment State in OnBGProgressChanged(): " + (m_primaryDispatcher.Thread.GetApartmentState()));
                        }
                        else
                        {
                            m_Logger.Trace("Primary Dispatcher Thread in OnBGProgressChanged() is Dead");
                        }
                    }
                    catch (Exception objexception) {
                        m_Logger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + objexception.Message);
                    }
                }
                if (AuthenticationEvent != null)
                {
                    AuthenticationEvent(GetTransactionData());
                }
            }
            catch(Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in OnBGProgressChanged(): " + ex.Message);
                }
            }

            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exit OnBGProgressChanged()");
                }
            }
        }
        
        /// <summary>
        /// Creates a new Thread and Starts it. The thread start immediately and the 
        /// control is returned from the call. This functions creates the Thread
        /// when the Thread is dead or Terminated
        /// </summary>
        protected void StartOperationInBackGround()
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Enter StartOperationInBackGround()");
                }
                if (m_Logger != null)
                {
                    m_Logger.Trace("Current Thread ID in StartOperationInBackGround(): " + Thread.CurrentThread.ManagedThreadId);
                    m_Logger.Trace("Current Thread Aprtment State in StartOperationInBackGround(): " + Thread.CurrentThread.GetApartmentState());
                }
                // A Thread can be started only once, so the state decides between starting the
                // existing worker and building a new one.
                ThreadState State = m_thdworkerThread.ThreadState;
                if (State == System.Threading.ThreadState.Unstarted)
                {
                    m_thdworkerThread.Start();
                }
                else if (m_thdworkerThread.IsAlive)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Background worker thread is already running");
                    }
                    // Caught by the handler below, so the caller gets no exception, only an error
                    // log entry, and the running worker continues.
                    throw new System.InvalidOperationException("Background worker thread is already running");
                }
                else
                {
                    // Create a new worker when the earlier one is
                    // no longer alive (Aborted or Stopped)
                    m_thdworkerThread = new Thread(m_ThreadStartDelegate);
                    // A new Thread does not inherit STA, so it is set again before Start.
                    m_thdworkerThread.SetApartmentState(ApartmentState.STA);
                    m_thdworkerThread.Start();
                }
                
            }
            catch(Exception ex)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("Exception Occured in StartOperationInBackGround(): " + ex.Message);
                }
            }
            finally
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exit StartOperationInBackGround()");
                }
            }
        }
        #endregion

        #region "SENSOR HANDLERS"

        /// <summary>
        /// Implements the Events received from the Sensor during the Operational Stage.
        /// Event Handling may involved eating them if they dont qualify for the success of
        /// the Reading
        /// </summary>
        /// <param name="objsensorEvent">Sensory Notifications received from the Sensor</param>
        protected virtual void EventsHandlerSensor(OAEEvent objsensorEvent)
        {
        }

        #endregion

        #region Events
        protected virtual void OnAuthenticationEvent()
        {
        }
        protected virtual void OnSuccessEvent()
        {

        }
        protected virtual void OnFailureEvent()
        {

        }
        protected virtual void OnAbortEvent()
        {

        }
        protected virtual void OnClosing()
        {
        }
        #endregion

        #endregion

    }   //End of Class

}   //End of Namespace
