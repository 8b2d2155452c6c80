/*
 * Runs a dialog that collects a user's name, email, country and zip, sends them through the main
 * window's TrueAPI adapter, and stores them in application settings. The constructor preloads the
 * fields from settings and picks a first-registration or update-profile layout from the Registered
 * flag. The register and save buttons both end in RegisterApp, which sets every adapter property,
 * submits, and then either saves settings or puts the adapter back to the saved values. Cancelling
 * or closing reloads settings, which drops any values that were not saved.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using SyraRia.Dialogs;
using SyraRia.Util;
using SyraRia.URLupdater;
using SyraRia.Properties;

using Microsoft.Win32;
namespace SyraRia.Dialogs
{
    /// <summary>
    /// Interaction logic for UserRegistration.xaml
    /// </summary>
    public partial class UserRegistration : DialogBase
    {

        #region Private Members

        private MainWindow _MainWindow;
        /// <summary>
        /// Starts as true and is overwritten with the stored choice in update mode; the two radio
        /// button handlers change it, and RegisterApp sends and saves it.
        /// </summary>
        private bool _IsSubscribe = true;
        #endregion

        #region Public Members

        public UserRegistration()
        {
            InitializeComponent();

             _MainWindow = Application.Current.MainWindow as MainWindow;

            txtFirstName.Text = Settings.Default.FirstName;
            txtLastName.Text = Settings.Default.LastName;
            txtEmail.Text = Settings.Default.Email;
            txtCountry.Text = Settings.Default.Country;
            txtZip.Text = Settings.Default.Zip;
            _Hyperlink.Inlines.Add(Properties.Resources.txtPrivacyPolicyText);
            // A user who is not yet registered gets the registration layout; otherwise the hint,
            // privacy link and register buttons are hidden and Save and Cancel are shown, turning
            // the dialog into a profile editor.
            if (!Settings.Default.Registered)
            {
              
                this.IsRegistering = true;
            }
            else
            {
                txtRegisterTitle.Text = Properties.Resources.txtUpdateProfile;
                _IsSubscribe = Settings.Default.subscribed;
                txtRegisterHint.Visibility = Visibility.Hidden;

                _TextBlock.IsEnabled = false;
                _TextBlock.Visibility = Visibility.Collapsed;
                _Hyperlink.IsEnabled = false;
                txtRegisterMsg1.Visibility = Visibility.Hidden;
                _DockPanel.Visibility = Visibility.Hidden;

                _RegisterNow.Visibility = Visibility.Collapsed;
                _RegisterLater.Visibility = Visibility.Collapsed;

                _Save.Visibility = Visibility.Visible;
                _Canel.Visibility = Visibility.Visible;
            }
        }
        #endregion
        #region Private Routines


        private void Save_Click(object sender, RoutedEventArgs e)
        {
            _RegisterNow.Focus();
            RegisterApp();
           	// Save runs RegisterApp without validating, so a successful submit can store five
           	// empty fields; in that case the Registered flag is cleared again and saved.
           	if ((string.IsNullOrEmpty(Settings.Default.FirstName) && string.IsNullOrEmpty(Settings.Default.LastName) && string.IsNullOrEmpty(Settings.Default.Email) && string.IsNullOrEmpty(Settings.Default.Zip) && string.IsNullOrEmpty(Settings.Default.Country)))
			{
				Settings.Default.Registered = false;
				Settings.Default.Save();
			}
        }
        private Boolean _ValidateEmail()
        {
            bool retVal = true;
            // Only emptiness and the presence of an at sign are checked, so "a@" passes and
            // "name.example" fails.
            if (String.IsNullOrEmpty(txtEmail.Text) || !txtEmail.Text.Contains("@"))
            {
                MessageBoxEx msgbox = new MessageBoxEx();
                msgbox.SetTextAndIcon(Properties.Resources.txtEmailError, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                msgbox.ShowDialog();

                retVal = false;
            }
            return retVal;
        }
        private Boolean _ValidateName()
        {
            bool retVal = true;
            // Only trailing spaces are removed and the trimmed text is written back, so "Ann  "
            // becomes "Ann", and a name of only spaces becomes empty and fails.
            txtFirstName.Text = txtFirstName.Text.TrimEnd(' ');	// remove tail space
            txtLastName.Text = txtLastName.Text.TrimEnd(' ');	// remove tail space
            if (String.IsNullOrEmpty(txtFirstName.Text) || String.IsNullOrEmpty(txtLastName.Text))
            {
                MessageBoxEx msgbox = new MessageBoxEx();
                msgbox.SetTextAndIcon(Properties.Resources.txtUserNameError, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                msgbox.ShowDialog();
                retVal = false;
            }
            return retVal;
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Reload discards any settings changes that were not saved, so the stored profile
            // stays as it was last saved.
            Settings.Default.Reload();
            this.Close();
        }
        private void Register_Click(object sender, RoutedEventArgs e)
        {
            _RegisterNow.Focus();

            // The && short-circuits, so the email is checked first, the name boxes are trimmed and
            // checked only when the email passes, and at most one error box appears per click.
            if (_ValidateEmail() && _ValidateName())
            {
				RegisterApp();
            }
        }
        /// <summary>
        /// Assign a guid per machine. Once a guid is assigned it will never change again.
        /// </summary>
        /// <returns>GUID</returns>
        private string GetGUID()
        {
            // Check for existing guid
            string guid = string.Empty;
            // Any failure while reading the registry leaves guid empty, which falls through to
            // generating a new one below.
            try
            {
                RegistryKey tgkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\TGUID");

                if (tgkey != null)
                {
                    guid = (string)tgkey.GetValue("GUID");
                }
            }
            catch (Exception)
            {
                guid = string.Empty;
            }
            try
            {
                //If we don't have a guid, we need to get one!
                if (string.IsNullOrEmpty(guid))
                {
                    // The default Guid format is 36 characters, so ASU_setGuid receives the string
                    // and 36; exceptions from that call are swallowed and the new guid is still
                    // returned.
                    guid = Guid.NewGuid().ToString();
                    BioLayConvert.ASU_setGuid(guid, guid.Length);
                }
            }
            catch (Exception)
            {
            }
            return guid;
        }

        private void RegisterApp()
        {
        	// First and last name are joined with a comma, for example "Ann,Lee";
        	// txtName_TextChanged strips commas from both boxes, so this is the only comma in the
        	// value.
        	_MainWindow.TrueAPI.SetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_USERNAME, txtFirstName.Text + ',' + txtLastName.Text);
        	_MainWindow.TrueAPI.SetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_EMAILID, txtEmail.Text);
        	_MainWindow.TrueAPI.SetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_COUNTRY, txtCountry.Text);
        	_MainWindow.TrueAPI.SetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_ZIP, txtZip.Text);
        	_MainWindow.TrueAPI.SetSubscriptionProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_NOTIFY, _IsSubscribe);
        	_MainWindow.TrueAPI.SetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_MACHINEID, GetGUID());
        	_MainWindow.TrueAPI.SetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_CUSTOMERID, Settings.Default.CustomerID.ToString());
        	// On success the settings are saved from the text boxes, with FullName joined by a
        	// space, for example "Ann Lee".
        	if (_MainWindow.TrueAPI.SubmitRegistration())
        	{
		        Settings.Default.Registered = true;
		        Settings.Default.FirstName = txtFirstName.Text;
		        Settings.Default.LastName = txtLastName.Text;
		        Settings.Default.FullName = txtFirstName.Text + " " + txtLastName.Text;
		        Settings.Default.Email = txtEmail.Text;
		        Settings.Default.Country = txtCountry.Text;
		        Settings.Default.Zip = txtZip.Text;
		        Settings.Default.subscribed = _IsSubscribe;
		        Settings.Default.Save();
        	}
        	else
        	{
        		// On failure the name, email, country, zip and subscription are set back from the
        		// stored settings, so the adapter again holds the last saved profile; the machine
        		// and customer ids are not reset.
        		_MainWindow.TrueAPI.SetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_USERNAME, Settings.Default.FirstName + ',' + Settings.Default.LastName);
        		_MainWindow.TrueAPI.SetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_EMAILID, Settings.Default.Email);
        		_MainWindow.TrueAPI.SetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_COUNTRY, Settings.Default.Country);
        		_MainWindow.TrueAPI.SetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_ZIP, Settings.Default.Zip);
        		_MainWindow.TrueAPI.SetSubscriptionProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_NOTIFY, Settings.Default.subscribed);
        		
        		MessageBoxEx msgbox = new MessageBoxEx();
                msgbox.SetTextAndIcon(Properties.Resources.txtRegistrationFailed, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                msgbox.ShowDialog();
        	}

            // In update mode Registered is already true, so the dialog closes after a failed
            // submit as well as after a successful one.
            if (Settings.Default.Registered)
            {
                this.Close();
            }
        }
        #endregion

        /// <summary>
        /// Set to true by the constructor for users who are not registered; nothing else in this
        /// class reads it.
        /// </summary>
        public bool IsRegistering
        {
            get { return (bool)GetValue(IsRegisteringProperty); }
            set { SetValue(IsRegisteringProperty, value); }
        }
        public static readonly DependencyProperty IsRegisteringProperty =
            DependencyProperty.Register("IsRegistering", typeof(bool), typeof(UserRegistration),
                                        new UIPropertyMetadata(false, OnIsRegisteringChangedCallback));

        private static void OnIsRegisteringChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UserRegistration window = d as UserRegistration;
        }

        private void DialogBase_Closed(object sender, EventArgs e)
        {
            // Reloading on close throws away edits that RegisterApp did not save; after a
            // successful save it reloads the values that were just written.
            Settings.Default.Reload();
        }

        /// <summary>
        /// Clean up Entered Name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
            {
                // Commas and semicolons are removed as the user types, so "Lee, Jr" becomes "Lee
                // Jr".
                txt.Text = txt.Text.Replace(",", "");
                txt.Text = txt.Text.Replace(";", "");

                // Set Cursor position to end of the text
                txt.SelectionStart = txt.Text.Length;
            }
        }

        private void _Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            string sub = "Privacy";
            // The payload is "s;Privacy;" plus the UI culture name, for example "s;Privacy;en-US",
            // and it is encrypted before being added to the query string that the default handler
            // opens.
            string data = "s" + ";" + sub + ";" + System.Globalization.CultureInfo.CurrentUICulture.ToString();
            System.Diagnostics.Process.Start("http://redirect.example/gather.aspx?data=" + RijndaelSimple.Encrypt(data));
        }

        private void rbtnSubscription_Checked(object sender, RoutedEventArgs e)
        {
            // This radio handler and the next set the flag that RegisterApp sends to the adapter
            // and saves to settings.
            _IsSubscribe = true;
        }

        private void rbtnNoSubscription_Checked(object sender, RoutedEventArgs e)
        {
            _IsSubscribe = false;
        }

    }
}
