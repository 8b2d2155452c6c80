/*
 * Hosts one authentication user control at a time inside a WPF window and manages how that window
 * behaves around focus and session changes. ShowAuthenticationDialogs(int) swaps the element in
 * mainContent and records the chosen dialog in m_dlgAuth. The other overloads and the small public
 * methods pass messages and indicator requests to the matching control. When the reading control's
 * timer finishes, the window re-enters that method with the stored dialog. Session connect and
 * unlock messages stamp a time, and an activation within one second of it hands the foreground to
 * the desktop window; for custom ID 11, deactivation shrinks the verify dialog to a 90 by 90
 * borderless box once _HideWinClosedEvent is set, and activation restores it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Threading;
using SyraRia.TBAUtilities;
using NLog;

namespace SyraRia.AUTH
{
    /// <summary>
    /// Simple container for all the dialogs we will show to the user .
    /// </summary>
    public partial class Container : Window
    {

        // Enable BRIVERIA Hidewin Functionalities
        const int _custonBRIVERIA = 11;
        // End of BRIVERIA Hidewin Functionalities

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(IntPtr hwnd);
        [DllImport("user32.dll")]
        internal static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// Handle passed to SetForegroundWindow when activation follows a session connect or
        /// unlock; both constructors set it to the desktop window.
        /// </summary>
        private IntPtr m_objWindowHandle = IntPtr.Zero;

        /// <summary>
        /// Static, so shared by every Container; each constructor reassigns it and a throwing
        /// constructor sets it to null, which is why every log call checks for null first.
        /// </summary>
        public static NLog.Logger m_Logger;

        /// <summary>
        /// Gates window_Activated so its body runs once until a deactivation resets the flag. With
        /// the _custonBRIVERIA ID, the reset only happens after _HideWinClosedEvent is set.
        /// </summary>
        private bool m_bIsWindowFocus;

        /// <summary>
        /// Time of the last session connect or unlock message; it stays DateTime.MinValue until one
        /// arrives, so the one-second test in window_Activated cannot pass before then.
        /// </summary>
        private DateTime m_dtTimeStamp;

        private WindowsSessionMessageHandler m_objSessionmessageHandler;

        /// <summary>
        /// Dialog last chosen through ShowAuthenticationDialogs; Reading does not change it, so
        /// during the reading screen it still names the dialog to return to.
        /// </summary>
        private AuthDialogs m_dlgAuth;

        private VerifyUC m_dlgVerifyUC = new VerifyUC();
        public VerifyUC VerifyUC
        {
            set { m_dlgVerifyUC = value; }
            get { return m_dlgVerifyUC; }
        }

        private VerifyLockUC m_dlgVerifyLockUC = new VerifyLockUC();
        public VerifyLockUC VerifyLockUC
        {
            set { m_dlgVerifyLockUC = value; }
            get { return m_dlgVerifyLockUC; }
        }

        private ReadingUC m_dlgReadingUC = new ReadingUC();
        public ReadingUC m_ReadingUC
        {
            set { m_dlgReadingUC = value; }
            get { return m_dlgReadingUC; }
        }

        private SwipeWebLogonControl m_dlgSwipeWebLogonUC = new SwipeWebLogonControl();
        public SwipeWebLogonControl SwipeWebLogonUC
        {
            set { m_dlgSwipeWebLogonUC = value; }
            get { return m_dlgSwipeWebLogonUC; }
        }

        /// <summary>
        /// Element to place in mainContent; reset to a new empty UIElement on each call, so a value
        /// with no matching case shows a blank area.
        /// </summary>
        System.Windows.UIElement m_tempUIElement;

        // Enable BRIVERIA Hidewin Functionalities
        double _winWidth;
        /// <summary>
        /// With _winWidth, these hold the verify dialog's full bounds, saved on the first shrink;
        /// while _winWidth is still 0, window_Activated restores nothing and the next shrink
        /// captures the bounds.
        /// </summary>
        double _winHeight;
        double _winLeft;
        double _winTop;
        /// <summary>
        /// Read once per instance when the field initialises; matching _custonBRIVERIA turns on the
        /// shrink handling in both window event handlers.
        /// </summary>
        int _customID = InstallationUtilities.GetCustomID();

        /// <summary>
        /// Created on the first VerifyDialog request and never set back to null, so only one exists
        /// per Container.
        /// </summary>
        GUIClasses.DotNet3.Control _HideWin;

        /// <summary>
        /// Starts unsignalled; window_Deactivated polls it and does nothing for custom ID 11 until
        /// it is set.
        /// </summary>
        ManualResetEvent _HideWinClosedEvent = new ManualResetEvent(false);
        // End of BRIVERIA Hidewin Functionalities

        /// <summary>
        /// Constructor
        /// </summary>
        public Container()
        {
            // Wires the reading timer, session messages and window events before fetching the
            // logger; if any step throws, m_Logger becomes null and the rest of the block is
            // skipped.
            try
            {
            InitializeComponent();

            m_dlgReadingUC.TimerCompleted += OnUserControl_TimerCompleted;
            m_objSessionmessageHandler = new WindowsSessionMessageHandler();
            m_objSessionmessageHandler.WindowsSessionMessageRecieved += m_SessionmessageHandler_WindowsSessionMessageRecieved;

            this.Activated += new EventHandler(window_Activated);
            this.Deactivated += new EventHandler(window_Deactivated);
            this.KeyDown += new System.Windows.Input.KeyEventHandler(window_KeyDown);
            this.Closing += OnClosingContainer;
            m_objWindowHandle = GetDesktopWindow();

            m_Logger = NLog.LogManager.GetLogger("SyraRia.AUTH.Log");

    }
            catch (Exception)
            {
                m_Logger = null;
            }
}
        
        /// <summary>
        /// Constructor
        /// </summary>
        public Container(Window wndParentWindow)
        {
            // Same wiring as the parameterless constructor, but the window is not topmost and is
            // owned by wndParentWindow.
            try
            {
            InitializeComponent();

            this.Topmost = false;
            this.Owner = wndParentWindow;

            m_dlgReadingUC.TimerCompleted += OnUserControl_TimerCompleted;
            m_objSessionmessageHandler = new WindowsSessionMessageHandler();
            m_objSessionmessageHandler.WindowsSessionMessageRecieved += m_SessionmessageHandler_WindowsSessionMessageRecieved;
            
            this.Activated += new EventHandler(window_Activated);
            this.Deactivated += new EventHandler(window_Deactivated);
            this.KeyDown += new System.Windows.Input.KeyEventHandler(window_KeyDown);
            this.Closing += OnClosingContainer;
            m_objWindowHandle = GetDesktopWindow();

                m_Logger = NLog.LogManager.GetLogger("SyraRia.AUTH.Log");

            }
            catch(Exception) {
                m_Logger = null;
            }
        }

        // When the windows has focus
        void window_Activated(object sender, EventArgs e)
        {
            if (m_Logger != null)
                m_Logger.Trace("Got Focus");
            // Runs only on the first activation since the flag was last cleared, so repeated
            // Activated events do nothing.
            if (m_bIsWindowFocus == false)
            {
                // set to true so we don't get awared in this function 
                m_bIsWindowFocus = true;

                // Only the two verify dialogs get focus handling; any other dialog goes straight
                // to the timestamp check.
                if (m_dlgAuth == AuthDialogs.VerifyDialog)
                {
                    // Enable BRIVERIA Hidewin Functionalities
                    if (_customID== _custonBRIVERIA && _winWidth > 1)
                    {
                        // _winWidth > 1 means a shrink saved the full bounds, so they are put back
                        // before the border returns.
                        this.Width = _winWidth;
                        this.Height = _winHeight;
                        this.Top = _winTop;
                        this.Left = _winLeft;
                    }
                    this.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                    // End of BRIVERIA Hidewin Functionalities

                    m_dlgVerifyUC.GetFocus();

                    // WindowStartupLocation affects only the first show, so setting it here does
                    // not move a window that is already visible.
                    this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                else if (m_dlgAuth == AuthDialogs.VerifyLockDialog)
                {
                    m_dlgVerifyLockUC.GetFocus();
                }


                DateTime tsNow = DateTime.Now;
                // Example: an unlock at 10:00:00.2 and an activation at 10:00:00.9 are 0.7 s
                // apart, so the desktop window is brought to the foreground instead of this one.
                if ((tsNow - m_dtTimeStamp).TotalSeconds < 1)
                {
                    // transfer focus
                    if (m_Logger != null)
                        m_Logger.Trace("Let Desktop As Foreground Window");
                    bool bSet = SetForegroundWindow(m_objWindowHandle);
                }
            }
        }

        // When the windows loses focus
        void window_Deactivated(object sender, EventArgs e)
        {
            if (m_Logger != null)
                m_Logger.Trace("Lost Focus");
            if (_customID == _custonBRIVERIA)
            {
                // WaitOne(0) checks the event without blocking; while it is unsignalled
                // m_bIsWindowFocus stays true, so later activations skip their body.
                if (_HideWinClosedEvent.WaitOne(0))
                {
                    m_bIsWindowFocus = false;

                    if (m_dlgAuth == AuthDialogs.VerifyDialog)
                    {
                        // Captures the full bounds only once; later shrinks reuse the stored
                        // values, so the 90 by 90 size is never saved as the full size.
                        if (_winWidth < 1)
                        {
                            _winWidth = this.ActualWidth;
                            _winHeight = this.ActualHeight;
                            _winTop = this.Top;
                            _winLeft = this.Left;
                        }
                        this.SizeToContent = SizeToContent.Manual;
                        m_dlgVerifyUC.LostFocus();
                        this.WindowStyle = System.Windows.WindowStyle.None;
                        this.Width = 90;
                        this.Height = 90;
                        // Keeps the box centred on the old area: a 400 by 300 window moves
                        // (400-90)/2 = 155 right and (300-90)/2 = 105 down.
                        this.Top += ((_winHeight - 90) / 2);
                        this.Left += ((_winWidth - 90) / 2);
                    }
                }
            }
            else
            {
                // reset
                m_bIsWindowFocus = false;
            }
        }

        void window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // SystemKey carries the key pressed with Alt, so this swallows Alt+Space and keeps the
            // system menu from opening.
            if (e.SystemKey.ToString().Equals("Space"))
            {
                e.Handled = true;
            }
        }
        
        public void ShowAuthenticationDialogs(int intUserControl)
        {
            try
            {
                m_tempUIElement = new UIElement();

                if (m_Logger != null)
                    m_Logger.Trace("After setting style");

            // The int is cast directly; a value with no case leaves m_tempUIElement as the empty
            // element and m_dlgAuth unchanged.
            switch ((AuthDialogs)intUserControl)
            {
                case AuthDialogs.Reading:
                        m_tempUIElement = m_dlgReadingUC;
                        // m_dlgAuth is left as it was, so the timer callback knows which dialog to
                        // show after reading.
                        m_dlgReadingUC.StartTimer();
                    break;

                case AuthDialogs.VerifyDialog:
                        if (m_Logger != null)
                            m_Logger.Trace("Inside case");

                        m_tempUIElement = m_dlgVerifyUC;
                        m_dlgAuth = AuthDialogs.VerifyDialog;

                        // Enable BRIVERIA Hidewin Functionalities
                        if (_HideWin == null)
                        {
                            // Built and brought to the front whatever the custom ID; it receives
                            // the same event that window_Deactivated polls.
                            _HideWin = new GUIClasses.DotNet3.Control(_HideWinClosedEvent);
                            _HideWin.Show();
                            _HideWin.MakeForeground();
                        }
                        // End of BRIVERIA Hidewin Functionalities
                    break;

                case AuthDialogs.FingerSwipeDialog:
                        m_tempUIElement = m_dlgSwipeWebLogonUC;
                        m_dlgAuth = AuthDialogs.FingerSwipeDialog;
                    break;

                case AuthDialogs.VerifyLockDialog:
                        if (m_Logger != null)
                            m_Logger.Trace("Inside case");

                        m_tempUIElement = m_dlgVerifyLockUC;
                        m_dlgAuth = AuthDialogs.VerifyLockDialog;
                    break;
                    
            }

                // Only a Hidden window is made visible; a Collapsed one is left as it is.
                if (this.Visibility == System.Windows.Visibility.Hidden)
                {
                    this.Visibility = System.Windows.Visibility.Visible;
                }

                if (m_Logger != null)
                    m_Logger.Trace("Clear child");
            // Clearing first keeps exactly one control hosted and detaches the reused control,
            // which WPF requires before the same element can be added again.
            this.mainContent.Children.Clear();

                if (m_Logger != null)
                    m_Logger.Trace("Adding child");
            this.mainContent.Children.Add(m_tempUIElement);

                if (m_Logger != null)
                    m_Logger.Trace("Adding child done");
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in ShowAuthenticationDialogs(): " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards a message ID to the control for the given dialog; only VerifyDialog receives
        /// m_Auth, and other dialog values are ignored.
        /// </summary>
        public void ShowAuthenticationDialogs(AuthDialogs dialog, int strMessage, AuthManager m_Auth)
        {
            if (dialog == AuthDialogs.FingerSwipeDialog)
            {
                m_dlgSwipeWebLogonUC.DisplayMessage(strMessage);
            }
            else if (dialog == AuthDialogs.VerifyDialog)
            {
                m_dlgVerifyUC.DisplayMessage(strMessage, m_Auth);
            }
            else if (dialog == AuthDialogs.VerifyLockDialog)
            {
                m_dlgVerifyLockUC.DisplayMessage(strMessage);
            }
            
        }
        /// <summary>
        /// Same dispatch with bPermanent, except VerifyLockDialog, which gets the message without
        /// it.
        /// </summary>
        public void ShowAuthenticationDialogs(AuthDialogs dialog, int strMessage, AuthManager m_Auth, bool bPermanent)
        {
            if (dialog == AuthDialogs.FingerSwipeDialog)
            {
                m_dlgSwipeWebLogonUC.DisplayMessage(strMessage, bPermanent);
            }
            else if (dialog == AuthDialogs.VerifyDialog)
            {
                m_dlgVerifyUC.DisplayMessage(strMessage, m_Auth, bPermanent);
            }
            else if (dialog == AuthDialogs.VerifyLockDialog)
            {
                m_dlgVerifyLockUC.DisplayMessage(strMessage);
            }
        }

        /// <summary>
        /// Only VerifyDialog plays media; any other value does nothing.
        /// </summary>
        public void PlaySwipeVedio(AuthDialogs dialog)
        {
            if (dialog == AuthDialogs.VerifyDialog)
            {
                  m_dlgVerifyUC.PlayMedia();
            }
        }

        public void EnableDisableCheckBoxForSwipe(bool bIsEnable)
        {
            m_dlgSwipeWebLogonUC.EnableDisableCheckBox(bIsEnable);
        }

        private void SetAuthenticationWindowsStyle(AuthDialogs dialog)
        {
            // Reading gets no border and enum value 0 gets a tool window; any other value leaves
            // the style unchanged.
            if (dialog == AuthDialogs.Reading)
            {
                this.WindowStyle = System.Windows.WindowStyle.None;
            }
            else if (dialog == 0)
            {
                this.WindowStyle = System.Windows.WindowStyle.ToolWindow;
            }
        }

        // Once the timer within the reading user control runs down we want to show the next dialog
        public void OnUserControl_TimerCompleted()
        {
            try
            {
                if (m_Logger != null)
                    m_Logger.Trace("Enter OnUserControl_TimerCompleted()");
                
                // Acts only while the reading control is visible and re-selects the dialog stored
                // in m_dlgAuth, which replaces the reading control; if none of the listed dialogs
                // is stored, the reading control stays.
                if (m_dlgReadingUC.IsVisible == true)
                {
                    if (m_Logger != null)
                        m_Logger.Trace("Show Dialog.....");

                    if (m_dlgAuth == AuthDialogs.VerifyDialog)
                    {
                        ShowAuthenticationDialogs((int)AuthDialogs.VerifyDialog);
                    }
                    else if (m_dlgAuth == AuthDialogs.VerifyLockDialog)
                    {
                        ShowAuthenticationDialogs((int)AuthDialogs.VerifyLockDialog);
                    }
                    else if (m_dlgAuth == AuthDialogs.VerifyProfileDialog)
                    {
                        ShowAuthenticationDialogs((int)AuthDialogs.VerifyProfileDialog);
                    }
                    else if (m_dlgAuth == AuthDialogs.FingerSwipeDialog)
                    {
                        ShowAuthenticationDialogs((int)AuthDialogs.FingerSwipeDialog);
                    }
                    
                }
            
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in OnUserControl_TimerCompleted(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exit OnUserControl_TimerCompleted()");
            }

        }

        /// <summary>
        /// Removes every handler wired in the constructors and empties mainContent; removing with a
        /// new delegate works because delegates compare by target and method.
        /// </summary>
        public void OnClosingContainer(object sender, EventArgs e)
        {
            try
            {
            m_objSessionmessageHandler.WindowsSessionMessageRecieved -= m_SessionmessageHandler_WindowsSessionMessageRecieved;

            m_dlgReadingUC.TimerCompleted -= OnUserControl_TimerCompleted;
            this.Activated -= new EventHandler(window_Activated);
            this.Deactivated -= new EventHandler(window_Deactivated);
            this.KeyDown -= new System.Windows.Input.KeyEventHandler(window_KeyDown);
            this.mainContent.Children.Clear();
        }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error(ex.ToString());

                GC.Collect();
            }

            // Runs on both paths, so after an exception the catch block's collection is followed
            // by a second one.
            GC.Collect();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts focus on the password box of the verify dialog chosen before load; other
            // dialogs get no focus call.
            if (m_dlgAuth == AuthDialogs.VerifyDialog)
            {
                m_dlgVerifyUC.SetFocusOnPass();
            }
            else if (m_dlgAuth == AuthDialogs.VerifyLockDialog)
            {
                m_dlgVerifyLockUC.SetFocusOnPass();
            }
        }


        void m_SessionmessageHandler_WindowsSessionMessageRecieved(WindowsSessionChangeMessages msg, long data)
        {
            try
            {
                if (m_Logger != null)
                    m_Logger.Trace("Entering m_SessionmessageHandler_WindowsSessionMessageRecieved(): " + msg.ToString());

                // Disconnect and lock are ignored; connect and unlock stamp the time that
                // window_Activated checks for the one-second handover.
                switch (msg)
                {
                    case WindowsSessionChangeMessages.MSG_WTS_CONSOLE_DISCONNECT:
                        break;
                    case WindowsSessionChangeMessages.MSG_WTS_REMOTE_DISCONNECT:
                        break;
                    case WindowsSessionChangeMessages.MSG_WTS_SESSION_LOCK:
                        break;
                    case WindowsSessionChangeMessages.MSG_WTS_CONSOLE_CONNECT:
                    case WindowsSessionChangeMessages.MSG_WTS_REMOTE_CONNECT:
                    case WindowsSessionChangeMessages.MSG_WTS_SESSION_UNLOCK:
                        m_dtTimeStamp = DateTime.Now;
                        break;
                }
            }
            catch (Exception ex)
            {
                if (m_Logger != null)
                    m_Logger.Error("Exception Occured in m_SessionmessageHandler_WindowsSessionMessageRecieved(): " + ex.Message);
            }
            finally
            {
                if (m_Logger != null)
                    m_Logger.Trace("Exiting m_SessionmessageHandler_WindowsSessionMessageRecieved()");
            }
        }

        public void SetHeader(string strMessage)
        {
            // Sets header text on the swipe control only.
            m_dlgSwipeWebLogonUC.SetHeaderText(strMessage);
        }

        public void ShowVerifyCircle()
        {
            m_dlgVerifyUC.ShowVerifyCircle();
        }

        public void ShowVerifyLockCircle()
        {
            m_dlgVerifyLockUC.ShowVerifyCircle();
        }

        public void HideVerifyCircle()
        {
            m_dlgVerifyUC.HideVerifyCircle();
        }

        public void HideVerifyLockCircle()
        {
            m_dlgVerifyLockUC.HideVerifyCircle();
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            
        }

    }
}
