/*
 * Runs a hidden, single-instance WinForms window that owns the website logon manager for as long
 * as the user's session is active. The constructor registers the window for terminal-services
 * session notifications and then creates the WebSiteLogonMgr. WndProc closes the form on a console
 * disconnect, a remote disconnect or a logoff. The FormClosed handler then unregisters the
 * notification and destroys the manager. Static helpers send trace text to LogFile and try to
 * bring the window to the foreground.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ProfileManagement;

namespace IEWebSiteLogon
{
    public class IEWLOForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Scope flag for WTSRegisterSessionNotification; only the current-session value is used,
        /// in the constructor.
        /// </summary>
        const int NOTIFY_FOR_THIS_SESSION = 0;
        const int NOTIFY_FOR_ALL_SESSIONS = 1;
        /// <summary>
        /// Session-change window message; WndProc reads its WParam to tell which session event
        /// occurred.
        /// </summary>
        const int WM_WTSSESSION_CHANGE = 0x2B1;
        [DllImport("wtsapi32.dll", SetLastError = true)]
        protected static extern Boolean WTSRegisterSessionNotification(IntPtr hWnd, Int32 dwFlags);
        [DllImport("wtsapi32.dll", SetLastError = true)]
        protected static extern Boolean WTSUnRegisterSessionNotification(IntPtr hWnd);
        [DllImport("EnumWindowsUsers.dll")]
        public static extern UInt32 SetForegroundWindowInternal(IntPtr hwnd);
        [DllImport("user32.dll")]
        private static extern int SetForegroundWindow(IntPtr hwnd);
        [DllImport("user32.dll")]
        private static extern int BringWindowToTop(IntPtr hwnd);

        private IContainer components;
        private SplitContainer splitContainer1;
        private ListBox listBoxLog;
        private Button bnClear;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listBoxLog = new System.Windows.Forms.ListBox();
            this.bnClear = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.listBoxLog);
            this.splitContainer1.Panel1MinSize = 1;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.bnClear);
            this.splitContainer1.Panel2MinSize = 1;
            this.splitContainer1.Size = new System.Drawing.Size(584, 362);
            this.splitContainer1.SplitterDistance = 320;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 0;
            // 
            // listBoxLog
            // 
            this.listBoxLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxLog.FormattingEnabled = true;
            this.listBoxLog.Location = new System.Drawing.Point(0, 0);
            this.listBoxLog.Name = "listBoxLog";
            this.listBoxLog.Size = new System.Drawing.Size(584, 320);
            this.listBoxLog.TabIndex = 2;
            // 
            // bnClear
            // 
            this.bnClear.Location = new System.Drawing.Point(12, 3);
            this.bnClear.Name = "bnClear";
            this.bnClear.Size = new System.Drawing.Size(75, 23);
            this.bnClear.TabIndex = 5;
            this.bnClear.Text = "Clear logs";
            this.bnClear.UseVisualStyleBackColor = true;
            this.bnClear.Click += new System.EventHandler(this.bnClear_Click);
            // 
            // IEWLOForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 362);
            this.Controls.Add(this.splitContainer1);
            this.Name = "IEWLOForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "IEWLOForm";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Assigned only by Instance, so MakeForeGround needs Instance to have been read first or
        /// it dereferences null.
        /// </summary>
        private static IEWLOForm _mainWin = null;
        /// <summary>
        /// The first access builds the form with opacity 0, hidden, with no icon or taskbar entry
        /// and a tool-window border; every later access returns that same object.
        /// </summary>
        public static IEWLOForm Instance
        {
            get
            {
                if (_mainWin == null)
                {
                    _mainWin = new IEWLOForm();
                    _mainWin.Opacity = 0;
                    _mainWin.Visible = false;
                    _mainWin.ShowIcon = false;
                    _mainWin.ShowInTaskbar = false;
                    _mainWin.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                }
                return _mainWin;
            }
        }

        private WebSiteLogonMgr _webSiteLogonMgr = null;
        /// <summary>
        /// The order matters: the controls exist before the handle is used, notifications are
        /// registered before the manager starts, and the close handler is attached last.
        /// </summary>
        private IEWLOForm()
        {
            this.InitializeComponent();
            LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, @"IEWLOForm Created.");

            // Reading Handle creates the native window even though the form is never shown, so it
            // can receive WM_WTSSESSION_CHANGE.
            WTSRegisterSessionNotification(this.Handle, NOTIFY_FOR_THIS_SESSION);
            LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, @"Register Session change message.");
            // This static setting turns off WinForms cross-thread access checks for every control
            // in the process, not just this form.
            Control.CheckForIllegalCrossThreadCalls = false;
            _webSiteLogonMgr = new WebSiteLogonMgr();
            LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, @"WebSite logon Manager created.");
            this.FormClosed += IEWLOForm_FormClosed;
        }

        /// <summary>
        /// Unregisters first so that no session message reaches the window while the manager is
        /// being destroyed.
        /// </summary>
        private void IEWLOForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, @"FormClosed");
            WTSUnRegisterSessionNotification(this.Handle);
            _webSiteLogonMgr.Destroy();
        }

        /// <summary>
        /// All three calls are made whatever their results; only the successes of the user32 calls
        /// are logged, and nothing is retried.
        /// </summary>
        public static void MakeForeGround()
        {
            SetForegroundWindowInternal(_mainWin.Handle);
            if (SetForegroundWindow(_mainWin.Handle) != 0)
            {
                Trace("SetForeGround return TRUE.");
            }
            if (BringWindowToTop(_mainWin.Handle) != 0)
            {
                Trace("BringWindowToTop return TRUE.");
            }
        }

        /// <summary>
        /// Trace logger.
        /// </summary>
        /// <param name="log">log info.</param>
        public static void Trace(string log)
        {
            Trace(log, LogFile.LogLevel.LogLevel_Trace);
        }

        /// <summary>
        /// Logger with the given level.
        /// </summary>
        /// <param name="log">log info.</param>
        public static void Trace(string log, LogFile.LogLevel level)
        {
            LogFile.LogLine(level, log);
        }

        private void bnClear_Click(object sender, EventArgs e)
        {
            listBoxLog.Items.Clear();
        }

        protected override void WndProc(ref Message m)
        {
            // Other session events, such as logon, lock or reconnect, fall through with no action;
            // base.WndProc runs for every message.
            if (m.Msg == WM_WTSSESSION_CHANGE)
            {
                if (m.WParam.ToInt32() == 0x2)
                {
                    LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, @"Received MSG_WTS_CONSOLE_DISCONNECT");
                    // Close raises FormClosed, which performs the unregister and manager cleanup.
                    this.Close();
                }
                else if (m.WParam.ToInt32() == 0x4)
                {
                    LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, @"Received MSG_WTS_REMOTE_DISCONNECT");
                    this.Close();
                }
                else if (m.WParam.ToInt32() == 0x6)
                {
                    LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, @"Received MSG_WTS_SESSION_LOGOFF");
                    this.Close();
                }
            }
            base.WndProc(ref m);
        }
    }
}
