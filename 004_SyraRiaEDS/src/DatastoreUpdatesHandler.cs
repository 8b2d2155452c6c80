using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NLog;

namespace SyraRia.EDS
{
    /// <summary>
    /// Hidden form that serves only as a window handle: it posts a private test message to itself
    /// and broadcasts, and receives, a registered system-wide "store changed" message.
    /// </summary>
    internal class DatastoreUpdatesHandler : Form
    {
        #region Win32 constants
        private const int WM_USER = 0x0400;
        private const int BSM_APPLICATIONS = 0x00000008;
        private const int BSM_ALLDESKTOPS = 0x00000010;
        //	BROADCAST-ONLY
        private const int BSF_POSTMESSAGE = 0x00000010;
        #endregion
        #region Win32 functions
        [DllImport("User32.DLL", SetLastError = true)]
        protected static extern bool PostMessage(System.IntPtr hWnd, uint Msg, System.IntPtr wParam, System.IntPtr lParam);

        [DllImport("User32.DLL", SetLastError = true)]
        protected static extern System.IntPtr RegisterWindowMessage(string message);

        [DllImport("User32.DLL", SetLastError = true)]
        protected static extern int BroadcastSystemMessage(uint type, ref uint sendTo, uint message, System.IntPtr wparam, System.IntPtr lparam);
        #endregion

        /// <summary>
        /// delegate for an event that will be fired when a motification is received from the EDS
        /// </summary>
        public event WindowMessageDelegate WindowMessageRecieved;

        // Logger Obj
        private static Logger m_objLogger;

        private readonly string m_eventString = "EDSUpdated Message";
        /// <summary>
        /// Private message id that has meaning only inside this window, used for the start-up self
        /// test.
        /// </summary>
        private readonly int MESSAGE_CODE_TEST = WM_USER + 1;
        /// <summary>
        /// Assigned only in the constructors, from RegisterWindowMessage, so every process that
        /// registers the same string gets the same id.
        /// </summary>
        private readonly int MESSAGE_CODE_SYSTEM_MESSAGE;

        public DatastoreUpdatesHandler()
        {
            try
            {
                // Reading Handle inside FireTestMessage creates the window handle, so the handle
                // exists from construction on.
                MESSAGE_CODE_SYSTEM_MESSAGE = (int)(System.IntPtr)RegisterWindowMessage(m_eventString);
                // Test message to see if listner is connected or not
                this.FireTestMessage();
                m_objLogger = LogManager.GetLogger("SyraRia.EDS.log");
            }
            catch (Exception)
            {
                m_objLogger = null;
            }
        }
    
        public DatastoreUpdatesHandler(string eventCodeString)
        {
            try
            {
				this.m_eventString = eventCodeString;
				MESSAGE_CODE_SYSTEM_MESSAGE = (int)(System.IntPtr)RegisterWindowMessage(m_eventString);
				// Test message to see if listner is connected or not
				this.FireTestMessage();
                m_objLogger = LogManager.GetLogger("SyraRia.EDS.log");
			}
			catch (Exception)
			{
                m_objLogger = null;
			}
        }
    
        /// <summary>
        /// Fires an event notifier to let client code know that datastore must be reloaded for updation
        /// </summary>
        public void FireSystemWideMessage()
        {
			try
			{
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Handle = {0}", Handle.ToString());
                }
				// Sends to applications on every desktop.
				uint targetApp = BSM_APPLICATIONS + BSM_ALLDESKTOPS;
				// code sending a message that all applications can receive
				if (BroadcastSystemMessage(BSF_POSTMESSAGE, ref targetApp, (uint)MESSAGE_CODE_SYSTEM_MESSAGE, this.Handle, this.Handle) <= 0)
				{
					// All desktops need the SE_TCB_NAME privilege; without it the call fails, so the
					// message goes to applications on the current desktop.
					targetApp = BSM_APPLICATIONS;
					BroadcastSystemMessage(BSF_POSTMESSAGE, ref targetApp, (uint)MESSAGE_CODE_SYSTEM_MESSAGE, this.Handle, this.Handle);
				}
			}
			catch (Exception exc)
			{
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in FireSystemWideMessage(): " + exc.Message);
                }
			}
        }

        /// <summary>
        /// Message handler of the form
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            try
            {
                if (m.Msg == MESSAGE_CODE_TEST)
                {
                    // fire the event
                    if (WindowMessageRecieved != null)
                    {
                        WindowMessageRecieved(enumEDSUpdateMessages.MSG_TEST, m.WParam);
                    }
			    }
                else if (m.Msg == MESSAGE_CODE_SYSTEM_MESSAGE)
                {
                    if (WindowMessageRecieved != null)
                    {
                        // Ignores the broadcast this window sent itself (wParam equals its own
                        // handle) and messages without a sender handle.
                        if ((Handle != System.IntPtr.Zero) && (m.WParam != System.IntPtr.Zero) && (Handle != m.WParam))
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("Handle = {0}; WParam = {1}", Handle.ToString(), m.WParam.ToString());
                            }
                            // fire the event
                            WindowMessageRecieved(enumEDSUpdateMessages.MSG_SYSTEM_MESSAGE, m.WParam);
                        }
                    }
                }
			}
			catch (Exception exc)
			{
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in WndProc(): " + exc.Message);
                }
			}
			// Always called, even after a handler throws, so the form still gets default
			// processing.
			base.WndProc (ref m);
        }

        /// <summary>
        /// Sends a system-wide message to test if listner has started listening
        /// </summary>
        private void FireTestMessage()
        {
            try
            {
                // wParam 1 is handed on to subscribers unchanged with MSG_TEST.
                PostMessage(Handle, (uint)MESSAGE_CODE_TEST, (System.IntPtr)1, (System.IntPtr)(0));
            }
            catch (Exception exc)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in FireTestMessage(): " + exc.Message);
                }
            }
        }
    }
}
