/*
 * Asks the user to enter a serial key across five text boxes and ends the dialog in one of three
 * ways: Cancel, Next with an empty key, or Next with a key that validates. Typing five characters
 * in a box moves focus to the next box and finally to the Next button. A valid key is stored
 * through the enrollment datastore. In modal mode the outcome is reported through DialogResult,
 * otherwise the window closes itself. In non-modal mode, an empty key also launches the store
 * handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyraRia.EDS;
using SyraRia.TBAUtilities;

namespace SyraRia.SharedResources
{
    /// <summary>
    /// Interaction logic for TrialNotification.xaml
    /// </summary>
    public partial class TrialNotification : Window
    {
        private bool m_bModalDlg = true;
        /// <summary>
        /// Must be called after construction, because the constructor resets the flag to true.
        /// </summary>
        public void SetModalDlg(bool bModal)
        {
            m_bModalDlg = bModal;
        }

        public TrialNotification(int nDay)
        {
            InitializeComponent();
            m_bModalDlg = true;
            // All setup, including hooking the key boxes, shares one catch. A theme load failure
            // therefore also skips the KeyUp wiring below.
            try
            {
                this.Title = Mui.GetString(458);
                Mui.SetString(m_Notification, 722);
                Mui.SetString(m_TextEnterSerialNumber, 723);
                Mui.SetString(m_ButtonNext, 732);
                // Theme Support
                string _user = System.Environment.UserName;
                string _domain = System.Environment.UserDomainName;
                string _theme = SyraRia.EDS.CEnrollmentDatastore.GetInstance().GetTheme(_user, _domain);
                if (_theme == "")
                {
                    _theme = "RenviNia";
                }

                System.Uri rd;
                rd = new System.Uri("/SyraRia.SharedResources;component/Themes/" + _theme + ".xaml", UriKind.Relative);
                this.Resources.MergedDictionaries.Add(Application.LoadComponent(rd) as ResourceDictionary);

                m_Key1.KeyUp += new KeyEventHandler(m_Key1_KeyUp);
                m_Key2.KeyUp += new KeyEventHandler(m_Key2_KeyUp);
                m_Key3.KeyUp += new KeyEventHandler(m_Key3_KeyUp);
                m_Key4.KeyUp += new KeyEventHandler(m_Key4_KeyUp);
                m_Key5.KeyUp += new KeyEventHandler(m_Key5_KeyUp);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// KeyUp fires after the text has changed, so a fifth character moves focus straight on.
        /// </summary>
        private void m_Key1_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_Key1.Text.Length == 5)
            {
                m_Key2.Focus();
            }
        }
        private void m_Key2_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_Key2.Text.Length == 5)
            {
                m_Key3.Focus();
            }
        }
        private void m_Key3_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_Key3.Text.Length == 5)
            {
                m_Key4.Focus();
            }
        }
        private void m_Key4_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_Key4.Text.Length == 5)
            {
                m_Key5.Focus();
            }
        }
        /// <summary>
        /// The last box hands focus to Next, letting Enter submit the key.
        /// </summary>
        private void m_Key5_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_Key5.Text.Length == 5)
            {
                m_ButtonNext.Focus();
            }
        }

        private void chkDontShow_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void OnCancelHandler(object sender, RoutedEventArgs e)
        {
            // In modal mode, Cancel reports true, the same value as the empty-key path of
            // OnNextHandler.
            if (m_bModalDlg)
            {
                DialogResult = true;
            }
            else
            {
                Close();
            }
        }

        private void OnNextHandler(object sender, RoutedEventArgs e)
        {
            // Five parts joined by four underscores: 5×5 characters plus 4 separators gives 29 for
            // a complete key.
            string Key = m_Key1.Text + "_" + m_Key2.Text + "_" + m_Key3.Text + "_" + m_Key4.Text + "_" + m_Key5.Text;
            // A length of 4 means only the separators are present, so all five boxes were empty.
            if (Key.Length == 4)
            {
                if (m_bModalDlg)
                {
                    DialogResult = true;
                }
                else
                {
                    LaunchSyraRiaAppStore();
                    Close();
                }
                return;
            }

            try
            {

                SyraRia.TBAUtilities.KeyContens Contens = new SyraRia.TBAUtilities.KeyContens();
                // Any length other than 29 is treated as invalid without calling FromKey.
                bool bIsValid = (Key.Length == 29) ? Contens.FromKey(Key) : false;

                if (bIsValid)
                {
                    SyraRia.EDS.CEnrollmentDatastore.GetInstance().SetSerialNumber(Key);
                    if (m_bModalDlg)
                    {
                        // In modal mode, false signals that a serial number was accepted and
                        // saved.
                        DialogResult = false;
                    }
                    else
                    {
                        this.Close();
                    }
                }
                else
                {
                    // Throwing routes invalid keys to the same catch that handles exceptions from
                    // FromKey or SetSerialNumber.
                    throw new Exception("Invalid Serial Number");
                }

            }
            catch (Exception)
            {
                // The message is shown and every box is cleared, so the user must retype the whole
                // key.
                m_TextResult.Visibility = Visibility.Visible;
                Mui.SetString(m_TextResult, 724);
                //Show invalid message
                m_Key1.Text = "";
                m_Key2.Text = "";
                m_Key3.Text = "";
                m_Key4.Text = "";
                m_Key5.Text = "";
            }
        }

        private void m_Key_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typing again hides the invalid-key message.
            if (m_TextResult.Visibility != Visibility.Hidden)
            m_TextResult.Visibility = Visibility.Hidden;
        }

        private void LaunchSyraRiaAppStore()
        {
            try
            {
                string path;

                {
                    // If either subkey is missing, OpenSubKey returns null and the next call
                    // throws. The catch then ends the method without launching anything.
                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("SyraRia");
                    path = (string)rk.GetValue("TBA_HOME");
                }
                if (path != null)
                {
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    // The handler executable is expected directly under the TBA_HOME folder, and
                    // it is given a store-purchase URI argument.
                    process.StartInfo = new System.Diagnostics.ProcessStartInfo(path + "\\SyraRiaURLHandler.exe");
                    process.StartInfo.Arguments = "\"ts://storepurchase TSpremium\"/";
                    process.Start();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
