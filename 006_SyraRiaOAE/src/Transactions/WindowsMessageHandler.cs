using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NLog;

namespace SyraRia.OAE.Transactions
{
    /// <summary>
    /// This class sets up a windows message handler to allow one instance of OAE to send an message to
    /// another instance running on the system.  This is especially useful to allow multiple instances
    /// of OAE to recognize Abort type messages.
    /// </summary>
    class WindowsMessageHandler : Form
    {
        /// <summary>
        /// WM_USER marks the start of the private message range, so codes from here up do not clash
        /// with system messages.
        /// </summary>
        private const int WM_USER = 0x0400;
        private const uint BSM_APPLICATIONS = 0x00000008;
        private const uint BSM_ALLDESKTOPS = 0x00000010;
        private const uint BSF_POSTMESSAGE = 0x00000010;

        private WindowMessageDelegate m_messageReceivedHandler;

        readonly string m_eventString = "COAE Abort Message";
        /// <summary>
        /// Private code posted only to this window's own queue. It is handled in WndProc as
        /// MSG_TEST.
        /// </summary>
        readonly int MESSAGE_CODE_TEST = WM_USER + 1;
        readonly int MESSAGE_CODE_SYSTEM_MESSAGE;

        static Logger m_objLogger;

        [DllImport("User32.DLL", SetLastError = true)]
        protected static extern bool PostMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("User32.DLL", SetLastError = true)]
        protected static extern IntPtr RegisterWindowMessage(string message);

        [DllImport("User32.DLL", SetLastError = true)]
        protected static extern int BroadcastSystemMessage(uint type, ref uint sendTo, uint message, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// This event handler is called whenever a message is received.  This
        /// function should feed the registered event.
        /// </summary>
        public event WindowMessageDelegate WindowMessageRecieved
        {
            // Synchronized locks on this instance, so add and remove from different threads cannot
            // lose a subscriber.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_messageReceivedHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_messageReceivedHandler -= value;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public WindowsMessageHandler()
        {
            try
            {
                // RegisterWindowMessage returns the same id for the same string in every process.
                // This is how all instances agree on the abort message code.
                MESSAGE_CODE_SYSTEM_MESSAGE = (int)RegisterWindowMessage(m_eventString);
                // Reading this.Handle inside FireTestMessage creates the window handle. The logger
                // is not yet assigned here, so a failure in the test post is not logged.
                FireTestMessage();
                m_objLogger = LogManager.GetLogger("SyraRia.OAE.Log");
            }
            catch (Exception exp)
            {
                // A null logger turns off all logging in this instance. Every log call checks for
                // null first.
                m_objLogger = null;
            }
        }

        /// <summary>
        /// Overriden constructor
        /// </summary>
        /// <param name="eventCodeString">Event Code String</param>
        public WindowsMessageHandler(String eventCodeString)
        {
            try
            {
                // Instances only hear each other if they register the same string.
                m_eventString = eventCodeString;
                MESSAGE_CODE_SYSTEM_MESSAGE = (int)RegisterWindowMessage(m_eventString);
                FireTestMessage();
                m_objLogger = LogManager.GetLogger("SyraRia.OAE.Log");
            }
            catch (Exception exp)
            {
                m_objLogger = null;
            }
        }

        /// <summary>
        /// This function will fire the user-defined message across the entire
        /// system.  It will not recieve its own message on the first pass.
        /// </summary>
        public void FireSystemWideMessage()
        {
            try
            {
                if (m_objLogger != null)
                {
                    // Reading Handle here also forces the window handle to exist before it is
                    // broadcast.
                    m_objLogger.Trace("Handle = {0}", this.Handle.ToString());
                }
                // The message goes to applications on all desktops, not only the current one.
                uint dwRecipients = BSM_ALLDESKTOPS | BSM_APPLICATIONS;
                // The sender's handle is passed as wParam. Receivers compare it with their own
                // handle to ignore their own broadcast.
                if (BroadcastSystemMessage(BSF_POSTMESSAGE, ref dwRecipients,
                    (uint)MESSAGE_CODE_SYSTEM_MESSAGE, this.Handle, this.Handle) <= 0)
                {
                    // All desktops need the SE_TCB_NAME privilege; without it the call fails, so the
                    // message goes to applications on the current desktop.
                    dwRecipients = BSM_APPLICATIONS;
                    BroadcastSystemMessage(BSF_POSTMESSAGE, ref dwRecipients,
                        (uint)MESSAGE_CODE_SYSTEM_MESSAGE, this.Handle, this.Handle);
                }
            }
            catch (Exception exp)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in FireSystemWideMessage(): " + exp.Message);
                }
            }
        }

        /// <summary>
        /// This function sets up the event message to fire.  It sets up both
        /// the base message as well as a custom message.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                if (m.Msg == MESSAGE_CODE_TEST)
                {
                    if (m_messageReceivedHandler != null)
                    {
                        m_messageReceivedHandler(OAEWindowsMessages.MSG_TEST, m.WParam);
                    }
                }
                else if (m.Msg == MESSAGE_CODE_SYSTEM_MESSAGE)
                {
                    // The message is dropped when there is no subscriber, when wParam is zero, or
                    // when wParam equals this window's handle, so the sender never aborts itself.
                    if ((m_messageReceivedHandler != null) && (this.Handle != IntPtr.Zero) && (m.WParam != IntPtr.Zero) && (this.Handle != m.WParam))
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("Handle = {0}; WParam = {1}", this.Handle.ToString(), m.WParam.ToString());
                        }
                        m_messageReceivedHandler(OAEWindowsMessages.MSG_SYSTEM_MESSAGE, m.WParam);
                    }
                }
            }
            catch (Exception exp)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in WndProc(): " + exp.Message);
                }
            }
            // Called on every path, including after an exception, so the form still gets default
            // handling for all messages.
            base.WndProc(ref m);
        }

        /// <summary>
        /// This function fires the test message.  Normally, this function is
        /// called to test and see if the message relay is working.
        /// </summary>
        private void FireTestMessage()
        {
            try
            {
                // Posted to its own queue with wParam 1, so it arrives later through WndProc
                // rather than during construction.
                PostMessage(this.Handle, (uint)MESSAGE_CODE_TEST, (IntPtr)1, (IntPtr)0);
            }
            catch (Exception exp)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in FireTestMessage(): " + exp.Message);
                }
            }
        }
    }
}
