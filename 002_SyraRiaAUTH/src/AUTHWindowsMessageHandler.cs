/*
 * Registers two named window messages, broadcasts them to other applications, and turns incoming
 * messages into WindowMessageRecieved events. The constructor registers both strings. Every
 * process that registers the same text gets the same message numbers, so separate processes
 * running this class understand each other's broadcasts. Each Fire…SystemWideMessage call puts
 * this window's handle in both parameters. WndProc raises the start and end events only when
 * wParam is a nonzero handle other than this window's own, so an instance ignores its own
 * broadcast. The fixed test message is raised as MSG_TEST whatever its parameters.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NLog;

namespace SyraRia.AUTH
{
    class AUTHWindowsMessageHandler : System.Windows.Forms.Form
    {
        private const int WM_USER = 0x0400;
        private const int BSM_APPLICATIONS = 0x00000008;
        private const int BSM_ALLDESKTOPS = 0x00000010;
        private const int BSF_POSTMESSAGE = 0x00000010;

        [DllImport("User32.DLL", SetLastError = true,
        PreserveSig = true,
        EntryPoint = "PostMessage")]
        protected static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("User32.DLL", SetLastError = true,
        PreserveSig = true,
        EntryPoint = "RegisterWindowMessage")]
        protected static extern IntPtr RegisterWindowMessage(string message);
        [DllImport("User32.DLL", SetLastError = true,
        PreserveSig = true,
        EntryPoint = "BroadcastSystemMessage")]
        protected static extern int BroadcastSystemMessage(uint type, ref uint sendTo, uint message, IntPtr wparam, IntPtr lparam);      
        public event AUTHWindowMessageDelegate WindowMessageRecieved;
        /// <summary>
        /// Static, so all instances share it. A constructor that throws sets it to null for all of
        /// them, which is why every use checks for null first.
        /// </summary>
        private static Logger m_objLogger;
        private readonly int MESSAGE_AUTHStart_SYSTEM_MESSAGE;
        private readonly int MESSAGE_AUTHEnd_SYSTEM_MESSAGE;
        private readonly string m_AUTHStarteventString = "AUTH Start Message";
        private readonly string m_AUTHEndeventString = "AUTH End Message";
        /// <summary>
        /// A fixed, unregistered message code that this window posts to itself, unlike the two
        /// registered ones.
        /// </summary>
        private readonly int MESSAGE_CODE_TEST = 0x465;
        
        public AUTHWindowsMessageHandler()
        {
            try
            {
                // RegisterWindowMessage returns a number in the 0xC000 to 0xFFFF range that is the
                // same in every process for this string, or zero if it fails.
                MESSAGE_AUTHStart_SYSTEM_MESSAGE = (int)RegisterWindowMessage(m_AUTHStarteventString);
                MESSAGE_AUTHEnd_SYSTEM_MESSAGE = (int)RegisterWindowMessage(m_AUTHEndeventString);
                // Reading this.Handle inside FireTestMessage creates the window handle, so the
                // posted test message waits in this form's queue until a message loop runs.
                FireTestMessage();
                m_objLogger = LogManager.GetLogger("SyraRia.AUTH.Log");
            }
            catch (Exception)
            {
                m_objLogger = null;
            }
        }
        public void FireAUTHStartSystemWideMessage()
        {
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Handle = {0}", this.Handle.ToString());
                // The recipient mask starts as applications on all desktops.
                // BroadcastSystemMessage treats it as in/out and may rewrite it, so the retry
                // below sets it again.
                uint ret = BSM_APPLICATIONS | BSM_ALLDESKTOPS;
                // BSF_POSTMESSAGE posts rather than sends, so the call returns without waiting for
                // receivers. A result of zero or below counts as failure and triggers the narrower
                // retry.
                if (BroadcastSystemMessage(BSF_POSTMESSAGE, ref ret, (uint)MESSAGE_AUTHStart_SYSTEM_MESSAGE,
                    this.Handle, this.Handle) <= 0)
                {
                    // All desktops need the SE_TCB_NAME privilege; without it the call fails, so the
                    // message goes to applications on the current desktop.
                    ret = BSM_APPLICATIONS;
                    // The retry's return value is not checked, so a second failure passes
                    // silently.
                    BroadcastSystemMessage(BSF_POSTMESSAGE, ref ret, (uint)MESSAGE_AUTHStart_SYSTEM_MESSAGE,
                        this.Handle, this.Handle);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) m_objLogger.Error("Exception Occured in FireAUTHStartSystemWideMessage(): " + ex.Message);
            }
        }
        public void FireAUTHEndSystemWideMessage()
        {
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Handle = {0}", this.Handle.ToString());
                uint ret = BSM_APPLICATIONS | BSM_ALLDESKTOPS;
                if (BroadcastSystemMessage(BSF_POSTMESSAGE, ref ret, (uint)MESSAGE_AUTHEnd_SYSTEM_MESSAGE,
                    this.Handle, this.Handle) <= 0)
                {
                    // All desktops need the SE_TCB_NAME privilege; without it the call fails, so the
                    // message goes to applications on the current desktop.
                    ret = BSM_APPLICATIONS;
                    // Same fallback as the start broadcast: the retry targets only the current
                    // desktop and its result is ignored.
                    BroadcastSystemMessage(BSF_POSTMESSAGE, ref ret, (uint)MESSAGE_AUTHEnd_SYSTEM_MESSAGE,
                        this.Handle, this.Handle);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) m_objLogger.Error("Exception Occured in FireAUTHEndSystemWideMessage(): " + ex.Message);
            }
        }
        /// <summary>
        /// Every message reaches base.WndProc, whether it matched, was ignored or made a handler
        /// throw, because the catch only logs.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                if (m.Msg == MESSAGE_CODE_TEST)
                {
                    //if we get the test message - the process should be running
                    if (this.WindowMessageRecieved != null)
                        this.WindowMessageRecieved(AUTHWindowsMessages.MSG_TEST, m.WParam);
                }
                else if (m.Msg == MESSAGE_AUTHStart_SYSTEM_MESSAGE)
                {
                    // A zero wParam, or one equal to this window's own handle, comes from no other
                    // instance. Such a message is dropped with no event and no log.
                    if (this.WindowMessageRecieved != null && this.Handle != IntPtr.Zero &&
                        m.WParam != IntPtr.Zero && this.Handle != m.WParam)
                    {
                        if (m_objLogger != null) m_objLogger.Trace("Handle = {0}; WParam = {1}", this.Handle.ToString(), m.WParam.ToString());
                        this.WindowMessageRecieved(AUTHWindowsMessages.MSG_AUTHSTART_SYSTEM_MESSAGE, m.WParam);
                    }
                }
                else if (m.Msg == MESSAGE_AUTHEnd_SYSTEM_MESSAGE)
                {
                    // Same filter as the start message: the event fires only for a nonzero wParam
                    // from another window.
                    if (this.WindowMessageRecieved != null && this.Handle != IntPtr.Zero && 
                        m.WParam != IntPtr.Zero && this.Handle != m.WParam)
                    {
                        if (m_objLogger != null) m_objLogger.Trace("Handle = {0}; WParam = {1}", this.Handle.ToString(), m.WParam.ToString());
                        this.WindowMessageRecieved(AUTHWindowsMessages.MSG_AUTHEND_SYSTEM_MESSAGE, m.WParam);
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) m_objLogger.Error("Exception Occured in WndProc(): " + ex.Message);
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Posts the test code to this window with wParam 1. WndProc later raises MSG_TEST carrying
        /// that 1. PostMessage's false return is not checked.
        /// </summary>
        private void FireTestMessage()
        {
            try
            {
                //Send the test message to check if the App is running.
                PostMessage(this.Handle, (uint)MESSAGE_CODE_TEST,
                    (IntPtr)1, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) m_objLogger.Error("Exception Occured in FireTestMessage(): " + ex.Message);
            }
        }
    }

}
