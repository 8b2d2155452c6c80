/*
 * An invisible Windows Forms form that uses a native hot key to bring a window to the front and
 * then close it. On WM_CREATE it stores the first created handle in static m_hWndMain and
 * registers the hot key through RegHotkeyEx. A nonzero result makes it post itself WM_CLOSE and
 * signal the close event. When WM_HOTKEY arrives, it calls SetForegroundWindow on the stored
 * handle and posts WM_CLOSE, so one hot key ends the form. WM_DESTROY unregisters the key, signals
 * the event and clears the handle. The handle and the event are static, so all instances share
 * them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

namespace SyraRia.AUTH.GUIClasses.DotNet3
{
    public class Control : System.Windows.Forms.Form
    {
        public const int WM_HOTKEY = 0x0312;
        public const int WM_CREATE = 0x0001;
        public const int WM_DESTROY = 0x0002;
        public const int WM_CLOSE = 16;

        private System.ComponentModel.IContainer components;
        uint hotKeyId = 0x3E9;
        uint hotKey = 0x77;
        /// <summary>
        /// Static, so the event passed to the most recently built instance is the one every
        /// instance signals.
        /// </summary>
        static System.Threading.ManualResetEvent m_WinClosedEvent;

        [DllImport("kernel32.dll")]
        public static extern uint GetLastError(); 
        [DllImport("kernel32.dll")]
        public static extern uint SetLastError(UInt32 errcode); 
        [DllImport("SyraRia.EnumWindowsUsers.dll")]
        public static extern uint RegHotkeyEx(IntPtr hwnd, uint Key, uint HotKeyId);
        [DllImport("SyraRia.EnumWindowsUsers.dll")]
        public static extern uint TriggerHotKeyEx(uint Key);
        [DllImport("SyraRia.EnumWindowsUsers.dll")]
        public static extern uint UnregHotkeyEx(IntPtr hwnd, uint HotKeyId);
        [DllImport("User32.dll")]
        private static extern bool PostMessage(
            IntPtr hwnd,
            int msg,
            uint wParam,
            uint lParam
        );
        [DllImport("User32.dll")]
        public static extern int SetForegroundWindow(IntPtr hwnd);       

        protected override void Dispose( bool disposing )
		{
            if ( disposing && components != null ) 
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

		/// <summary>
		/// Places the form at x -100 with a 10 by 1 client area, zero opacity and no taskbar entry,
		/// so it has a window handle to receive messages but shows nothing.
		/// </summary>
		private void InitializeComponent()
		{
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Location = new System.Drawing.Point(-100, 10);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(10, 1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.TopMost = true;
            this.Name = "Control";
            this.Opacity = 0;
            this.Visible = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;            
            this.ResumeLayout(false);
            this.PerformLayout();
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_KeyDown);            
        }

        /// <summary>
        /// Clears the shared handle before creating the window, so the WM_CREATE check below stores
        /// this form's handle rather than keeping an older one.
        /// </summary>
        public  Control(ManualResetEvent closeEvent)
		{
            m_hWndMain = IntPtr.Zero;
			InitializeComponent();

            m_WinClosedEvent = closeEvent;
		}

		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
		}
        
        /// <summary>
        /// Passes the hot key code to TriggerHotKeyEx. The form itself only reacts once WM_HOTKEY
        /// arrives in WndProc.
        /// </summary>
        public void MakeForeground()
        {
            TriggerHotKeyEx(hotKey);
        }
        static IntPtr m_hWndMain = IntPtr.Zero;
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_HOTKEY:
					Int32 iRes = 0;
					
					iRes = SetForegroundWindow(m_hWndMain);
                    if (iRes == 0)
                    {
                        UInt32 errCode = GetLastError();
                    }
                	
                    // Posting WM_CLOSE after the foreground call means each hot key press closes
                    // this form. That leads to WM_DESTROY, which signals the close event.
                    PostMessage(m_hWndMain, WM_CLOSE, 0, 0);
                    break;
                case WM_CREATE:
                    // Only a zero handle is replaced, so a handle already stored by this instance
                    // stays in place.
                    if (m_hWndMain == IntPtr.Zero)
                    {
                        m_hWndMain = m.HWnd;
                    }
                    UInt32 errorCode = RegHotkeyEx(m_hWndMain, hotKey, hotKeyId);
                    // Any nonzero result from RegHotkeyEx is treated as failure. The form closes
                    // itself and signals the event at once, so a waiter is not left blocked.
                    if (errorCode != 0)
                    {
                        PostMessage(m_hWndMain, WM_CLOSE, 0, 0);
                        m_WinClosedEvent.Set();
                    }
                    break;
                case WM_DESTROY:
                    UnregHotkeyEx(m_hWndMain, hotKeyId);
                    // set the event for telling the out side world that I am gone.
                    m_WinClosedEvent.Set();
                    m_hWndMain = IntPtr.Zero;
                    break;                
            }

            // Runs for every message, including the three handled above.
            base.WndProc(ref m);
        }
	}
}
