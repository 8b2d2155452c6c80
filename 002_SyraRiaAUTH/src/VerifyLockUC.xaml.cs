/*
 * WPF control for password entry on the lock screen. It shows Mui-localized text, merges a theme
 * dictionary chosen for the session user, and reports user actions to GUIUpdate subscribers as
 * GUIEvent values: GUI_COMPLETED with the typed password, GUI_CLOSED and GUI_GETFOCUS. A
 * reveal-password toggle, shown only when the registry allows password recovery, swaps the prompt
 * and panel. When bRevealPWDSuccessStatus is true, unchecking the toggle fills the box with
 * strPassword. DisplayRevealPWDMessage(int) starts a 1.5-second timer whose thread-pool callback
 * marshals back to the Dispatcher to restore the swipe prompt.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SyraRia.TBAUtilities;
using SyraRia.EDS;
using System.Windows.Threading;
using System.Threading;
using System.Timers;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace SyraRia.AUTH
{
    public partial class VerifyLockUC : UserControl
    {
        /// <summary>
        /// This is the backing delegate for GUIUpdate. It is invoked without a null check, so a
        /// handler must be subscribed before a button is clicked or GetFocus raises an event, or a
        /// NullReferenceException follows.
        /// </summary>
        private GUIEventsDelegate m_handlGuiThreadCallMainThread = null;
 
        public event GUIEventsDelegate GUIUpdate
        {
            // Synchronized locks on the instance, so add and remove calls from different threads
            // cannot lose a subscription.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_handlGuiThreadCallMainThread += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove 
            {
                m_handlGuiThreadCallMainThread -= value;
            }
        }

        /// <summary>
        /// The toggle handlers set bRevealPWDStatus; the other three fields are read by those
        /// handlers, by GetFocus and by the timer's UI update.
        /// </summary>
        public bool bRevealPWDStatus = false;
        public bool bRevealPWDSuccessStatus = false;
        public string strPassword = "";
        public bool bTransactionDForLockCancelled = false;

        private delegate void OnUpdateUIDelegate();
        private System.Timers.Timer m_Timer = null;
        private string m_strSwipe = string.Empty;

        public VerifyLockUC()
        {
            InitializeComponent();
            m_txtPassword.Focus();
            m_lblCorrectPassword.Visibility = Visibility.Hidden;
            
            try
            {
                // If string loading fails, the controls keep their XAML defaults and construction
                // continues.
                ProjectGlobal.LoadStrings(LayoutRoot);

                Mui.SetString(lblMessageInLock, 407);
                Mui.SetString(btnRevealPWD, 342);
                Mui.SetString(m_btnOK, 301);
                Mui.SetString(m_lblPassword, 309);
                Mui.SetString(m_lblCorrectPassword, 313);
                Mui.SetString(lblRevealPWDMessage, 492);
                Mui.SetString(m_btnCancel, 158);
                togglePrefs.ToolTip = Mui.GetString(643);

                // The swipe prompt is cached so that the timer callback can restore it without
                // another Mui lookup.
                m_strSwipe = Mui.GetString(407);
            }
            catch (Exception)
            {
            }

            try
            {
                string szName = "";
                string szDomain = "";
                CLoginUserUtilities loginUser = new CLoginUserUtilities();
                loginUser.GetSessionUser(ref szName, ref szDomain);
                // The theme is stored per user, and an empty name falls back to "RenviNia". The
                // name is placed into a relative URI for a XAML dictionary in the SyraRia.AUTH
                // assembly; if loading fails, the catch leaves the control without a merged theme.
                string themeName = CEnrollmentDatastore.GetInstance().GetTheme(szName, szDomain);
                if (themeName == "")
                {
                    themeName = "RenviNia";
                }
                Uri uriComp = new Uri("/SyraRia.AUTH;component/Themes/" + themeName + ".xaml",
                           UriKind.Relative);
                Resources.MergedDictionaries.Add(Application.LoadComponent(uriComp) as ResourceDictionary);
            }
            catch (Exception)
            {
            }

            // Handlers are attached on Loaded and detached on Unloaded, so repeated load cycles
            // don't stack duplicate reveal handlers.
            this.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                VerifyLockUCLoaded();
            };
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                VerifyLockUCUnloaded();
            };
        }

        ~VerifyLockUC()
        {
            // This clears the resources of every localized element and the merged theme
            // dictionaries, and ignores any exception.
            try
            {
                lblMessageInLock.Resources.Clear();
                btnRevealPWD.Resources.Clear();
                m_btnOK.Resources.Clear();
                m_lblPassword.Resources.Clear();
                m_lblCorrectPassword.Resources.Clear();
                lblRevealPWDMessage.Resources.Clear();
                m_btnCancel.Resources.Clear();
                togglePrefs.Resources.Clear();
                GC.Collect();
                if (Resources.MergedDictionaries.Count > 0)
                {
                    Resources.MergedDictionaries.Clear();
                }
                GC.Collect();
            }
            catch (Exception)
            {
            }
        }

        private void VerifyLockUCLoaded()
        {
            CRegistryServices reg = new CRegistryServices();
            bool bAllowPWDRecovery = false;
            // Reads the DWORD AllowPWDRecovery from the key given as Software\SyraRia; only a
            // result of 1 shows the button, while 0 or 2, for example, hide it.
            int iResult = reg.GetValue(0, "Software\\SyraRia", "AllowPWDRecovery", RegistryValueKind.DWord);

            if (1 == iResult)
            {
                bAllowPWDRecovery = true;
            }

            if (bAllowPWDRecovery)
                btnRevealPWD.Visibility = Visibility.Visible;
            else
                btnRevealPWD.Visibility = Visibility.Hidden;

            btnRevealPWD.Checked += new RoutedEventHandler(btnRevealPWD_Checked);
            btnRevealPWD.Unchecked += new RoutedEventHandler(btnRevealPWD_UnChecked);
        }

        private void VerifyLockUCUnloaded()
        {
            try
            {
                // A new delegate instance removes the earlier one because delegates compare equal
                // by target and method.
                btnRevealPWD.Checked -= new RoutedEventHandler(btnRevealPWD_Checked);
                btnRevealPWD.Unchecked -= new RoutedEventHandler(btnRevealPWD_UnChecked);
            }
            catch (Exception)
            {
            }
        }

        private void btnRevealPWD_Checked(object sender, RoutedEventArgs e)
        {
            int strMsgID = 408;
            bRevealPWDStatus = true;
            DisplayMessage(strMsgID);
            pnlRevealPWD.Visibility = Visibility.Visible;
            // Checking again after a successful reveal clears the flag, empties the box and resets
            // the reveal message to 492.
            if (bRevealPWDSuccessStatus)
            {
                bRevealPWDSuccessStatus = false;
                m_txtPassword.Password = "";
                Mui.SetString(lblRevealPWDMessage, 492);
            }
        }

        private void btnRevealPWD_UnChecked(object sender, RoutedEventArgs e)
        {
            int strMsgID = 407;
            bRevealPWDStatus = false;
            DisplayMessage(strMsgID);
            pnlRevealPWD.Visibility = Visibility.Hidden;
            // After a successful reveal, unchecking puts the recovered password into the box. The
            // flag stays true until the next check.
            if (bRevealPWDSuccessStatus)
            {
                m_txtPassword.Password = strPassword;
                Mui.SetString(btnRevealPWD, 342);
            }
        }

        private void togglePrefs_Checked(object sender, RoutedEventArgs e)
        {
            ArrowClose.Visibility = Visibility.Visible;
            ArrowOpen.Visibility = Visibility.Hidden;
            m_txtPassword.IsEnabled = true;
            m_txtPassword.Focusable = true;
            m_txtPassword.Focus();
            // Making OK the default button lets Enter submit the password while the panel is open.
            m_btnOK.IsDefault = true;
        }

        private void togglePrefs_Unchecked(object sender, RoutedEventArgs e)
        {
            ArrowClose.Visibility = Visibility.Hidden;
            ArrowOpen.Visibility = Visibility.Visible;
            // Collapsing the panel discards any typed text and hides the error label, so a
            // reopened panel starts blank.
            m_txtPassword.Clear();
            m_txtPassword.Focusable = false;
            m_txtPassword.IsEnabled = false;
            m_lblCorrectPassword.Visibility = Visibility.Hidden;
            m_btnOK.IsDefault = false;
        }

        public void GetFocus()
        {
            // GUI_GETFOCUS is raised only when bTransactionDForLockCancelled is true.
            if (bTransactionDForLockCancelled)
            {
                m_handlGuiThreadCallMainThread(GUIEvent.GUI_GETFOCUS, "GetFocus");
            }
        }

        public void LoseFocus()
        {

        }

        public void SetFocusOnPass()
        {
            m_txtPassword.Focus();
        }
        protected void OnPassButtonClick(object sender, RoutedEventArgs e)
        {
            string szPassword = "";
            // An empty box sends an empty string with GUI_COMPLETED.
            if (m_txtPassword.Password != "")
            {
                szPassword = m_txtPassword.Password;
            }

            m_handlGuiThreadCallMainThread(GUIEvent.GUI_COMPLETED, szPassword);
        }
        protected void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            m_handlGuiThreadCallMainThread(GUIEvent.GUI_CLOSED, "Close");
        }

        public void ShowVerifyCircle()
        {
        }

        public void HideVerifyCircle()
        {
        }

        public void ShowMessage(int strMessage)
        {
            // The error label stays visible until the next keystroke in the box hides it.
            Mui.SetString(m_lblCorrectPassword, strMessage);
            m_lblCorrectPassword.Visibility = Visibility.Visible;
            m_txtPassword.Clear();
        }

        public void DisplayMessage(int strMessage)
        {
            Mui.SetString(lblMessageInLock, strMessage);
        }

        public void DisplayMessage(string strMessage, bool bTime)
        {
            // Builds the text as string 432, then strMessage, then string 356, separated by single
            // spaces.
            lblMessageInLock.Text = Mui.GetString(432) + " " + strMessage + " " + Mui.GetString(356);
        }

        public void DisplayRevealPWDMessage(int strMessage)
        {
            Mui.SetString(lblRevealPWDMessage, strMessage);

            // start the timer
            if (m_Timer != null)
            {
                // The previous timer is detached and closed, so only the most recent message's
                // timer restores the prompt.
                m_Timer.Elapsed -= m_Timer_Elapsed;
                m_Timer.Close();
            }
            m_Timer = new System.Timers.Timer();
            // AutoReset defaults to true, but the callback closes the timer on its first tick, so
            // it fires once after 1500 ms.
            m_Timer.Interval = 1500;
            m_Timer.Elapsed += new ElapsedEventHandler(m_Timer_Elapsed);
            m_Timer.Start();
        }

        private void m_Timer_Elapsed(Object obj, EventArgs ev)
        {
            // obj is the firing timer, which need not be m_Timer if a newer one replaced it.
            // Elapsed runs off the UI thread, so the label is changed only through BeginInvoke.
            System.Timers.Timer objTimer = (System.Timers.Timer)obj;
            objTimer.Elapsed -= m_Timer_Elapsed;
            objTimer.Close();

            // invoke into the main thread to change the gui. 
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new OnUpdateUIDelegate(OnUpdateUIDelegateThread));
        }

        private void OnUpdateUIDelegateThread()
        {
            // display the "swipe your finger " message..
            if (!bTransactionDForLockCancelled)
            {
                this.lblRevealPWDMessage.Text = m_strSwipe;
            }
        }

        public void DisplayRevealPWDMessage(string strMessage, bool bPWD)
        {
            // Shows string 528 followed by strMessage in double quotes.
            lblRevealPWDMessage.Text = Mui.GetString(528) + " \"" + strMessage + "\"";
        }

        private void m_txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The first keystroke after an error message hides that message.
            if (m_txtPassword.Password.Length >= 1 && m_lblCorrectPassword.Visibility == Visibility.Visible)
            {
                m_lblCorrectPassword.Visibility = Visibility.Hidden;
            }
        }
    }
}
