/*
 * Builds a WPF password-verification panel that shows a localized prompt, accepts a typed password
 * and reports outcomes to its owner through GUIUpdate: completed with the password, closed, or a
 * focus request. The constructor loads localized strings through Mui, reads the session user's
 * theme name from the enrollment datastore and merges the matching theme dictionary, falling back
 * to a default name when the stored name is empty. DisplayMessage messages are temporary: each
 * call restarts a 1.5-second one-shot timer whose handler dispatches back to the UI thread and
 * restores a default prompt. Loaded and Unloaded attach and detach the reveal-toggle handlers, and
 * unloading also clears resources.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Windows.Automation.Peers;
using System.Xml.Serialization;
using SyraRia.EDS;
using SyraRia.OAE;
using SyraRia.TBAUtilities;
namespace SyraRia.AUTH
{
    public partial class VerifyUC : System.Windows.Controls.UserControl
    {
        public event GUIEventsDelegate GUIUpdate;

        private delegate void OnUpdateUIDelegate();

        /// <summary>
        /// Set by the reveal toggle and true while reveal mode is checked.
        /// </summary>
        public bool bRevealPWDStatus;
        /// <summary>
        /// When true, unchecking reveal puts strPassword back into the password box, and checking
        /// it again clears the box and resets this flag.
        /// </summary>
        public bool bRevealPWDSuccessStatus;
        public string strPassword = "";
        /// <summary>
        /// When true, GetFocus raises GUI_GETFOCUS and the revert timer leaves the current prompt
        /// in place for non-web logons.
        /// </summary>
        public bool bTransactionDForFPRCancelled;

        /// <summary>
        /// The current one-shot revert timer; it is replaced on every two-argument DisplayMessage
        /// call.
        /// </summary>
        private System.Timers.Timer m_Timer;
        /// <summary>
        /// Prompts restored after a temporary message. Both start from string id 407, and
        /// m_strForWebsite can be replaced during web logons.
        /// </summary>
        private string m_strSwipe = string.Empty;
        private string m_strForWebsite = string.Empty;
        private AuthManager m_objAuth;

        public VerifyUC()
        {

            InitializeComponent();
            m_txtPassword.Focus();
            m_lblCorrectPassword.Visibility = Visibility.Hidden;
            try
            {
                ProjectGlobal.LoadStrings(LayoutRoot);
                Mui.SetString(lblMessageInVerifyUC, 407);
                Mui.SetString(btnRevealPWD, 342);
                Mui.SetString(m_btnOK, 301);
                Mui.SetString(m_lblPassword, 309);
                Mui.SetString(m_lblCorrectPassword, 313);
                Mui.SetString(lblRevealPWDMessage, 492);
                Mui.SetString(m_btnCancel, 158);
                togglePrefs.ToolTip = Mui.GetString(643);

                m_strSwipe = Mui.GetString(407);
                m_strForWebsite = Mui.GetString(407);

                m_Border.Visibility = Visibility.Visible;
                SwipeMedia.Visibility = Visibility.Hidden;
                
                // Default auth mode until DisplayMessage supplies one.
                m_objAuth = AuthManager.All;
            }
            catch (Exception ex)
            {
            }

            try
            {
                string Domain = "";
                string Login = "";
                CLoginUserUtilities ObjLoginUser = new CLoginUserUtilities();
                ObjLoginUser.GetSessionUser(ref Domain, ref Login);

                string strTheme = CEnrollmentDatastore.GetInstance().GetTheme(Domain, Login);

                // An empty theme name falls back to the default theme file. The name then forms a
                // relative pack URI into this assembly's Themes folder.
                if (strTheme == "")
                {
                    strTheme = "RenviNia";
                }

                Uri uri = new Uri("/SyraRia.AUTH;component/Themes/" + strTheme + ".xaml", UriKind.Relative);

                // Any failure while resolving the user or loading the dictionary is swallowed, and
                // the control is left without a merged theme.
                this.Resources.MergedDictionaries.Add(Application.LoadComponent(uri) as ResourceDictionary);
            }
            catch (Exception ex)
            {
            }
            this.Loaded += delegate(object d, RoutedEventArgs e) { VerifyUCLoaded(); };
            this.Unloaded += delegate(object d, RoutedEventArgs e) { VerifyUCUnloaded(); };
        }
        ~VerifyUC()
        {
        }

        void VerifyUCLoaded()
        {
            CRegistryServices oRegS = new CRegistryServices();

            bool bStatus = false;

            // Reads AllowPWDRecovery as a DWORD. Only the value 1 shows the reveal button; any
            // other returned value hides it.
            int iGetValue = oRegS.GetValue(0, "Software\\SyraRia", "AllowPWDRecovery", RegistryValueKind.DWord);
            if (iGetValue == 1) { bStatus = true; }
            if (bStatus)
            {
                btnRevealPWD.Visibility = Visibility.Visible;
            }
            else
            {
                btnRevealPWD.Visibility = Visibility.Hidden;
            }
            // Handlers are attached on each Loaded and removed in VerifyUCUnloaded, so each load
            // and unload pair adds and removes one subscription.
            btnRevealPWD.Checked += new RoutedEventHandler(btnRevealPWD_Checked);
            btnRevealPWD.Unchecked += new RoutedEventHandler(btnRevealPWD_UnChecked);
        }


        void VerifyUCUnloaded()
        {
            // Releases the media, per-control resources, triggers and theme dictionaries when the
            // control leaves the tree; exceptions are swallowed.
            try
            {
                btnRevealPWD.Checked -= new RoutedEventHandler(btnRevealPWD_Checked);
                btnRevealPWD.Unchecked -= new RoutedEventHandler(btnRevealPWD_UnChecked);
                
                SwipeMedia.Stop();
                SwipeMedia.Resources.Clear();
                SwipeMedia.Visibility = Visibility.Hidden;
                
                m_lblPassword.Resources.Clear();
                lblMessageInVerifyUC.Resources.Clear();
                btnRevealPWD.Resources.Clear();
                m_btnOK.Resources.Clear();
                m_lblCorrectPassword.Resources.Clear();
                lblRevealPWDMessage.Resources.Clear();
                m_btnCancel.Resources.Clear();
                togglePrefs.Resources.Clear();
                mainBorder.Triggers.Clear();

                GC.Collect();

                if (this.Resources.MergedDictionaries.Count > 0)
                {
                    this.Resources.MergedDictionaries.Clear();
                }

                GC.Collect();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// btnRevealPWD_Checked
        /// This will show Reveal Stored Password Message.
        /// </summary>
        void btnRevealPWD_Checked(object sender, RoutedEventArgs e)
        {
            int strMessage = 408;
            bRevealPWDStatus = true;
            DisplayMessage(strMessage, m_objAuth);//Please place your finger on sensor/Please Swipe your finger on sensor... Message Display
            pnlRevealPWD.Visibility = Visibility.Visible;
            // After a successful reveal, checking again clears the shown password and resets the
            // reveal message to its default string id.
            if (bRevealPWDSuccessStatus)
            {
                bRevealPWDSuccessStatus = false;
                m_txtPassword.Password = "";
                Mui.SetString(lblRevealPWDMessage, 492);// Chekc Reveal Stored password
            }
        }

        /// <summary>
        /// btnRevealPWD_UnChecked
        /// This will hide Reveal Stored Password Message.
        /// </summary>
        void btnRevealPWD_UnChecked(object sender, RoutedEventArgs e)
        {
            int strMessage = 407;
            bRevealPWDStatus = false;
            DisplayMessage(strMessage, m_objAuth); //Please place your finger on... Message Display
            pnlRevealPWD.Visibility = Visibility.Hidden;
            // After a success, unchecking puts the stored password back into the box.
            if (bRevealPWDSuccessStatus)
            {
                m_txtPassword.Password = strPassword;
                Mui.SetString(btnRevealPWD, 342);
            }
        }

        public void GetFocus()
        {
            if (bTransactionDForFPRCancelled)
            {
                GUIUpdate((GUIEvent.GUI_GETFOCUS), "GetFocus");
            }
            // The expanded size is 300x200 with the main body shown; LostFocus shrinks the control
            // to 90x90 and shows the compact body.
            this.Width = 300;
            this.Height = 200;
            _LostFocusBody.Visibility = Visibility.Hidden;
            _MainBody.Visibility = Visibility.Visible;
        }

        public void Close()
        {
            GUIUpdate(GUIEvent.GUI_CLOSED, "Close");
        }

        public void LostFocus()
        {
            this.Width = 90;
            this.Height = 90;
            _LostFocusBody.Visibility = Visibility.Visible;
            _MainBody.Visibility = Visibility.Hidden;
        }

        public void SetFocusOnPass()
        {
            m_txtPassword.Focus();
        }

        protected void OnPassButtonClick(Object sender, RoutedEventArgs e)
        {
            // Reports the typed password, or an empty string when the box is empty, with
            // GUI_COMPLETED.
            string strPassword = "";

            if (m_txtPassword.Password != "")
            {
                strPassword = m_txtPassword.Password;
            }
            GUIUpdate(GUIEvent.GUI_COMPLETED, strPassword); 
        }

        protected void OnCancelButtonClick(Object sender, RoutedEventArgs e)
        {
            GUIUpdate(GUIEvent.GUI_CLOSED, "Close");
        }

        public void ShowVerifyCircle()
        {
        }

        public void HideVerifyCircle()
        {
        }

        /// <summary>
        /// Shows a localized result under the box and clears the typed password; the next keystroke
        /// hides it again through m_txtPassword_PasswordChanged.
        /// </summary>
        public void ShowMessage(int strMessage)
        {
            Mui.SetString(m_lblCorrectPassword, strMessage);
            m_lblCorrectPassword.Visibility = Visibility.Visible;
            m_txtPassword.Clear();
        }

        public void DisplayMessage(int strMessage, AuthManager m_Auth, bool bPermanent)
        {
            // Permanent messages only set the label and start no revert timer, so they stay until
            // the next change.
            if (bPermanent)
            {
                lblMessageInVerifyUC.Text = Mui.GetString(strMessage);
            }
            else
            {
                DisplayMessage(strMessage, m_Auth);
            }
        }

        public void DisplayMessage(int strMessage, AuthManager m_Auth)
        {
            lblMessageInVerifyUC.Text = Mui.GetString(strMessage);
            m_objAuth = m_Auth;

            // For web logons, ids 401, 399, 400 and 606 become the prompt the timer restores, so
            // they persist; other ids revert to the previous prompt.
            if (m_objAuth == AuthManager.AuthWebLogon)
            {
                if (strMessage == 401 || strMessage == 399 || strMessage == 400 || strMessage == 606)
                {
                    m_strForWebsite = lblMessageInVerifyUC.Text;
                }
            }

            // Detaches and closes the previous timer so that only the latest message schedules a
            // revert.
            if (m_Timer != null)
            {
                m_Timer.Elapsed -= new System.Timers.ElapsedEventHandler(m_Timer_Elapsed);
                m_Timer.Close();
            }
            m_Timer = new System.Timers.Timer();
            // One-shot: the timer fires once, 1500 ms after Start.
            m_Timer.AutoReset = false;
            m_Timer.Interval = 1500d;
            m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(m_Timer_Elapsed);
            m_Timer.Start();
        }

        private void m_Timer_Elapsed(object obj, EventArgs ev)
        {
            // Runs on a thread-pool thread. The sender is the timer that fired; it is detached and
            // closed before the UI work is dispatched, because WPF elements may only be touched on
            // their Dispatcher's thread.
            System.Timers.Timer objTimer = (System.Timers.Timer)obj;
            objTimer.Elapsed -= new System.Timers.ElapsedEventHandler(m_Timer_Elapsed);
            objTimer.Close();

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new OnUpdateUIDelegate(OnUpdateUIDelegateThread));
        }

        private void OnUpdateUIDelegateThread()
        {
            
            if(m_objAuth == AuthManager.AuthWebLogon)
            {
                lblMessageInVerifyUC.Text = m_strForWebsite;
            }
            else
            {
                // For other modes the swipe prompt is restored unless the transaction was
                // cancelled, in which case the last message stays.
                if (!bTransactionDForFPRCancelled)
                {
                    lblMessageInVerifyUC.Text = m_strSwipe;
                }
            }
        }

        public void PlayMedia()
        {
            try
            {
                // Swaps the static border for the swipe video only when CheckMediaPlay10 returns
                // true; Stop before Play restarts the video from the beginning, and exceptions are
                // ignored.
                if (CheckMediaPlay10())
                {
                    SwipeMedia.Visibility = Visibility.Visible;
                    m_Border.Visibility = Visibility.Hidden;
                    SwipeMedia.Stop();
                    SwipeMedia.Play();
                }
            }
            catch
            {
            }
        }

        public void DisplayMessage(string strMessage, bool bTime)
        {
            // Wraps the caller's text between two localized strings separated by spaces.
            lblMessageInVerifyUC.Text = Mui.GetString(432) + " " + strMessage + " " + Mui.GetString(356);
            return;
        }

        public void DisplayRevealPWDMessage(int strMessage)
        {
            Mui.SetString(lblRevealPWDMessage, strMessage);
        }

        public void DisplayRevealPWDMessage(string strMessage, bool bPWD)
        {
            // Appends the given text in double quotes after string id 528.
            lblRevealPWDMessage.Text = Mui.GetString(528) + " \"" + strMessage + "\"";
        }

        void m_txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
             // Hides the result label as soon as the user types into the box.
             if (m_txtPassword.Password.Length >= 1 &&  m_lblCorrectPassword.Visibility == Visibility.Visible)
            {
                m_lblCorrectPassword.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Brings the static border back when the video finishes.
        /// </summary>
        private void SwipeMedia_MediaEnded(object sender, RoutedEventArgs e)
        {
            m_Border.Visibility = Visibility.Visible;
            SwipeMedia.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Checking enables and focuses the password box and makes OK the default button, so Enter
        /// submits.
        /// </summary>
        private void togglePrefs_Checked(object sender, RoutedEventArgs e)
        {
            ArrowClose.Visibility = Visibility.Visible;
            ArrowOpen.Visibility = Visibility.Hidden;
            m_txtPassword.IsEnabled=true;
            m_txtPassword.Focusable = true;
            m_txtPassword.Focus();
            m_btnOK.IsDefault = true;
        }

        /// <summary>
        /// Unchecking clears and disables the box, hides the result label and stops OK from being
        /// the default button.
        /// </summary>
        private void togglePrefs_Unchecked(object sender, RoutedEventArgs e)
        {
            ArrowClose.Visibility = Visibility.Hidden;
            ArrowOpen.Visibility = Visibility.Visible;
            m_txtPassword.Clear();
            m_txtPassword.Focusable = false;
            m_txtPassword.IsEnabled= false;
            m_lblCorrectPassword.Visibility = Visibility.Hidden;
            m_btnOK.IsDefault = false;
        }

        public bool CheckMediaPlay10()
        {
            // Only OS major versions below 6 go through the registry check; other versions return
            // true directly, as does any exception caught below.
            if (Environment.OSVersion.Version.Major < 6)
            {
                try
                {
                    RegistryKey rsoftKey = Registry.LocalMachine.OpenSubKey("Software");
                    RegistryKey rmKey = rsoftKey.OpenSubKey("Microsoft\\MediaPlayer\\PlayerUpgrade");
                    // When the subkey is absent, OpenSubKey returns null and the GetValue call
                    // throws; the exception is caught and the method ends with true.
                    string sVersion = (string)rmKey.GetValue("PlayerVersion");
                    if (sVersion != null)
                    {
                        int iPos = 0;
                        // Takes the text before the first comma, or failing that before the first
                        // dot, as the major version and requires it to exceed 9. For example,
                        // "10,0,0,1" yields 10 and returns true, while "9.00.1" has no comma, so
                        // the dot gives 9 and returns false; a missing separator, or one at index
                        // 0, returns false.
                        iPos = sVersion.IndexOf((char)',');
                        if (iPos <= 0 || (iPos > sVersion.Length - 1))
                        {
                            iPos = sVersion.IndexOf((char)'.');
                            if (iPos <= 0 || (iPos > sVersion.Length - 1))
                            {
                                return false;
                            }
                            string sV = sVersion.Substring(0, iPos);
                            if (System.Convert.ToInt32(sV) > 9) { return true; }
                            else { return false; }
                        }
                        string sMainV = sVersion.Substring(0, iPos);
                        if (System.Convert.ToInt32(sMainV) > 9) { return true; }
                        else { return false; }
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                }
            }
            return true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
