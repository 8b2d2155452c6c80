/*
 * A Form whose window handle is registered for session-change notifications of its own session,
 * and which also listens for system power-mode changes. WndProc maps each WM_WTSSESSION_CHANGE
 * reason code in WParam to a WindowsSessionChangeMessages value and raises
 * WindowsSessionMessageRecieved with the raw code, then still runs the base window procedure.
 * Power events raise the same event only when the AC line status flips between online and offline,
 * tracked in m_PowerLineStatus, passing 0 as the code. The finalizer removes the power handler and
 * unregisters the window.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Timers;

namespace SyraRia.TBAUtilities
{
    public class WindowsSessionMessageHandler : Form
    {
        /// <summary>
        /// Flags for WTSRegisterSessionNotification: 0 limits notifications to the session that
        /// owns the window, 1 covers all sessions; only the first is used here.
        /// </summary>
        const int NOTIFY_FOR_THIS_SESSION = 0;
        const int NOTIFY_FOR_ALL_SESSIONS = 1;
        /// <summary>
        /// Window message that carries a session change, with the reason code in WParam.
        /// </summary>
        const int WM_WTSSESSION_CHANGE = 0x02B1;

        /// <summary>
        /// Reason codes as defined by the Windows API for WM_WTSSESSION_CHANGE; each one is
        /// compared against WParam in WndProc.
        /// </summary>
        const int WTS_CONSOLE_CONNECT = 0x1;
        const int WTS_CONSOLE_DISCONNECT = 0x2;
        const int WTS_REMOTE_CONNECT = 0x3;
        const int WTS_REMOTE_DISCONNECT = 0x4;
        const int WTS_SESSION_LOGON = 0x5;
        const int WTS_SESSION_LOGOFF = 0x6;
        const int WTS_SESSION_LOCK = 0x7;
        const int WTS_SESSION_UNLOCK = 0x8;
        const int WTS_SESSION_REMOTE_CONTROL = 0x9;

        /// <summary>
        /// Handlers receive the mapped message and either the raw reason code or 0 for power
        /// changes.
        /// </summary>
        public event WindowsSessionMessageDelegate WindowsSessionMessageRecieved = null;

        /// <summary>
        /// Last AC line status seen; seeded in the constructor so the first StatusChange reports
        /// only a real transition.
        /// </summary>
        System.Windows.Forms.PowerLineStatus m_PowerLineStatus = PowerLineStatus.Unknown;

        [DllImport("wtsapi32.dll", SetLastError = true)]
        protected static extern bool WTSRegisterSessionNotification(IntPtr hWnd, int dwFlags);
        
        [DllImport("wtsapi32.dll", SetLastError = true)]
        protected static extern bool WTSUnRegisterSessionNotification(IntPtr hWnd);
        /// <summary>
        /// Reading this.Handle creates the window handle, so registration happens before the form
        /// is ever shown.
        /// </summary>
        public WindowsSessionMessageHandler()
        {
            //Register for session notification.
            //This should be done once. 
            WTSRegisterSessionNotification(this.Handle,NOTIFY_FOR_THIS_SESSION);
            // Power changes arrive through SystemEvents rather than as window messages.
            Microsoft.Win32.SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(this.OnPowerModeChanged);

            m_PowerLineStatus = SystemInformation.PowerStatus.PowerLineStatus;
        }

        // Intercept for session notification messages.
        protected override void WndProc(ref Message m)
        {
            // Any other message goes straight to base.WndProc.
            if (m.Msg == WM_WTSSESSION_CHANGE)
            {
                //Session notifications forwarded to the listeners:
                
                //1: console session connected. 
                if (WTS_CONSOLE_CONNECT == m.WParam.ToInt32())
                {
                     // Each branch checks for subscribers first, because raising an event with
                     // none attached would throw a NullReferenceException.
                     if (WindowsSessionMessageRecieved != null)
                    WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_CONSOLE_CONNECT, (long)m.WParam);
                }
                
                //2: console session disconnected. 
                else if (WTS_CONSOLE_DISCONNECT == m.WParam.ToInt32())
                {
                    if (WindowsSessionMessageRecieved != null)
                    WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_CONSOLE_DISCONNECT, (long)m.WParam);
                }

                // 3: remote session connected
                else if (WTS_REMOTE_CONNECT == m.WParam.ToInt32())
                {
                    if (WindowsSessionMessageRecieved != null)
                    WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_REMOTE_CONNECT, (long) m.WParam);
                }

                //4 remote session disconnected
                else if (WTS_REMOTE_DISCONNECT == m.WParam.ToInt32())
                {
                    if (WindowsSessionMessageRecieved != null)
                    WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_REMOTE_DISCONNECT, (long) m.WParam);
                }
                else if (WTS_SESSION_LOGON == m.WParam.ToInt32())
                {
                    if (WindowsSessionMessageRecieved != null)
                        WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_SESSION_LOGON, (long)m.WParam);
                }
                else if (WTS_SESSION_LOGOFF == m.WParam.ToInt32())
                {
                    if (WindowsSessionMessageRecieved != null)
                        WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_SESSION_LOGOFF, (long)m.WParam);
                }
                else if (WTS_SESSION_LOCK == m.WParam.ToInt32())
                {
                    if (WindowsSessionMessageRecieved != null)
                        WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_SESSION_LOCK, (long)m.WParam);
                }
                else if (WTS_SESSION_UNLOCK == m.WParam.ToInt32())
                {
                    if (WindowsSessionMessageRecieved != null)
                        WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_SESSION_UNLOCK, (long)m.WParam);
                }
                else if (WTS_SESSION_REMOTE_CONTROL == m.WParam.ToInt32())
                {
                    if (WindowsSessionMessageRecieved != null)
                        WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_SESSION_REMOTE_CONTROL, (long)m.WParam);
                }
            }
            // Always called, so the form keeps its default handling for every message, session
            // messages included.
            base.WndProc(ref m);
        }
         protected void OnPowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            // Only StatusChange is acted on; Resume and Suspend are ignored, and any other mode
            // falls out of the switch.
            switch( e.Mode )
            {
                case Microsoft.Win32.PowerModes.Resume: break;
                case Microsoft.Win32.PowerModes.StatusChange: 
                    // Example: on battery, m_PowerLineStatus is Offline; after plugging in, the
                    // status reads Online, so MSG_WTS_POWER_DC_TO_AC is raised, and a repeated
                    // StatusChange while still Online raises nothing.
                    if (PowerLineStatus.Online == SystemInformation.PowerStatus.PowerLineStatus)
                    {
                        if (PowerLineStatus.Online != m_PowerLineStatus)
                        {
                            if (WindowsSessionMessageRecieved != null)
                            {
                                WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_POWER_DC_TO_AC, (long)0);
                            }
                        }
                    }
                    else if (PowerLineStatus.Offline == SystemInformation.PowerStatus.PowerLineStatus)
                    {
                        if (PowerLineStatus.Offline != m_PowerLineStatus)
                        {
                            if (WindowsSessionMessageRecieved != null)
                            {
                                 WindowsSessionMessageRecieved(WindowsSessionChangeMessages.MSG_WTS_POWER_AC_TO_DC, (long)0);
                            }
                        }
                    }
                    // Updated on every StatusChange, Unknown included, so the next comparison is
                    // made against the latest reading.
                    m_PowerLineStatus = SystemInformation.PowerStatus.PowerLineStatus;
                    break;
                case Microsoft.Win32.PowerModes.Suspend: break;
            }
        }
        // Unregister for session notification.
        ~WindowsSessionMessageHandler()
        {
            // Undoes both registrations made in the constructor.
            Microsoft.Win32.SystemEvents.PowerModeChanged -= new Microsoft.Win32.PowerModeChangedEventHandler(this.OnPowerModeChanged);
            WTSUnRegisterSessionNotification(this.Handle);
        }
    }
}
