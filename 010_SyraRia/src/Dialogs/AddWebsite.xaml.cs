/*
 * Runs a dialog that collects a name, a URL, a category and an optional thumbnail image, then adds
 * a web shortcut to the main window's QuickLaunchList. The constructor fills the category combo
 * and puts focus in the URL box. Import_Click stores the chosen image path in _thumbnailImage, and
 * Save_Clicked later passes that path along with the other values. Save_Clicked checks the name,
 * adds a scheme to the URL when none is given, and checks that the URL is absolute. It reads the
 * category from the selected item's Tag and closes the dialog only when the add succeeds.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Threading;

using System.Windows.Forms;
using System.IO;

using SyraRia.Data;
using SyraRia.Properties;
using SyraRia.Controls;
using SyraRia.Util;
using ProfileManagement;

using Application = System.Windows.Application;

namespace SyraRia.Dialogs
{   
    /// <summary>
    /// Interaction logic for AddWebsite.xaml
    /// </summary>
    public partial class AddWebsite : DialogBase
    {
        #region Variables
        /// <summary>
        /// Stays null unless an image file is picked, and Save_Clicked passes it unchanged to
        /// AddUserWebShortcut.
        /// </summary>
        private string _thumbnailImage = null;

        #endregion

        #region Initialization/Closing

        /// <summary>
        /// Default constructor
        /// </summary>
        public AddWebsite()
        {
            InitializeComponent();
            
            // The combo must be filled before Save_Clicked runs, because Save_Clicked reads the
            // Tag of the selected item, and LoadFilterCombo selects index 0.
            LoadFilterCombo();

            _Uri.Focus();
        }
        #endregion

        #region Event Handlers
        private void Import_Click(object sender, RoutedEventArgs e)
        {            
            OpenFileDialog camera = new OpenFileDialog();
            camera.Title = Properties.Resources.txtChooseImage;
            camera.Filter = Properties.Resources.txtImageFilter;
            camera.Multiselect = false;
            string initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            // Starts the picker in the Personal folder when MyPictures is empty or does not exist.
            if (string.IsNullOrEmpty(initialDirectory) || !Directory.Exists(initialDirectory))
            {
                initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            camera.InitialDirectory = initialDirectory;                        
            
            DialogResult result = camera.ShowDialog(new WindowWrapper(Application.Current.MainWindow));

            // A cancelled picker or an empty file name leaves any earlier thumbnail as it was.
            if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(camera.FileName))
            {                
                try
                {
                    _thumbnailImage = camera.FileName;
                    // A file that cannot be decoded is logged rather than shown to the user, and
                    // the dialog stays open.
                    _Thumbnail.Source = new BitmapImage(new Uri(_thumbnailImage));
                }
                catch (Exception ex)
                {
                    LogFile.LogLine(LogFile.LogLevel.LogLevel_Error, "Import_Click", @"Error loading image", ex);
                }
            }
           
            (Application.Current.MainWindow).Focus();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fills the category combo with every ShortcutKind except Folder, Application and Action.
        /// VeriSignVIP is added only when an OTP type is present and the product is Premium.
        /// The first category is selected once the combo is filled.
        /// </summary>
        public void LoadFilterCombo()
        {
            ShortcutKind [] shortcutArray = (ShortcutKind [])Enum.GetValues(typeof(ShortcutKind));

            foreach (ShortcutKind item in shortcutArray)
            {
                if (item != ShortcutKind.Folder && item != ShortcutKind.Application && item != ShortcutKind.Action)
                {
                    if (item == ShortcutKind.VeriSignVIP)
                    {
                        if (TrueAPI.OTPType != TrueAPIAdapter.TS_OTP_TYPE.TS_OTPTYPE_NONE)
                        {
                            if ((Application.Current.MainWindow as MainWindow).ProductType == BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_PREMIUM)
                            {                                
                                // The resource key is "EnumCategory" followed by the enum name,
                                // for example "EnumCategoryVeriSignVIP". A missing or empty string
                                // falls back to the bare enum name.
                                string localizedString = Properties.Resources.ResourceManager.GetString("EnumCategory" + item);
                                
                                ComboBoxItem newItem = new ComboBoxItem();
                                if (string.IsNullOrEmpty(localizedString))
                                    newItem.Content = item.ToString();
                                else
                                    newItem.Content = localizedString;

                                // Save_Clicked reads this Tag back and casts it to ShortcutKind.
                                newItem.Tag = item;
                                _FilterCombo.Items.Add(newItem);
                            }
                        }
                    }
                    else
                    {
                        string localizedString = Properties.Resources.ResourceManager.GetString("EnumCategory" + item);

                        ComboBoxItem newItem = new ComboBoxItem();
                        if (string.IsNullOrEmpty(localizedString))
                            newItem.Content = item.ToString();
                        else
                            newItem.Content = localizedString;

                        newItem.Tag = item;
                        _FilterCombo.Items.Add(newItem);
                    }
                }
            }                        
            _FilterCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Closes without adding anything, so a chosen thumbnail is discarded.
        /// </summary>
        private void Cancel_Clicked(object sender, RoutedEventArgs e)
        {            
            Close();
        }

        private void Save_Clicked(object sender, RoutedEventArgs e)
        {            
            string name = _Name.Text.Trim();

            // The name is trimmed first, so a name made only of spaces is rejected here.
            if (string.IsNullOrEmpty(name))
            {
                MessageBoxEx message = new MessageBoxEx();
                message.SetTextAndIcon(Properties.Resources.txtWebNameError, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                message.ShowDialog();               
                _Name.Focus();
                return;
            }

            if (!_Uri.Text.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase)
                && !_Uri.Text.StartsWith("https://", StringComparison.CurrentCultureIgnoreCase))
            {
                _Uri.Text = _Uri.Text.Insert(0, "http://");
            }

            Uri tmpUri;

            if (!Uri.TryCreate(_Uri.Text, UriKind.Absolute, out tmpUri))
            {   
                MessageBoxEx message = new MessageBoxEx();
                message.SetTextAndIcon(Properties.Resources.txtInvalidWebFormat, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                message.ShowDialog();                              
                _Uri.Focus();
                return;
            }

            MainWindow window = Application.Current.MainWindow as MainWindow;
            ShortcutKind kind = (ShortcutKind)((_FilterCombo.SelectedItem as ComboBoxItem).Tag);

            if (string.IsNullOrEmpty(_Name.Text))
            {
                _Name.Text = _Uri.Text;
            }
            // The trimmed name is passed. A false result shows the duplicate-shortcut message and
            // leaves the dialog open, so the user can edit and save again.
            if (!window.QuickLaunchList.AddUserWebShortcut(new Uri(_Uri.Text), name, kind, "", "", _thumbnailImage))
            {
                MessageBoxEx message = new MessageBoxEx();
                message.SetTextAndIcon(Properties.Resources.txtDuplicateShortcut, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                message.ShowDialog();
                return;
            }

            // The dialog closes only after the shortcut was added.
            this.Close();
        }
        #endregion

    }
   
}
