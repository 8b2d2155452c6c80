/*
 * Runs a WPF dialog that edits one quick-launch shortcut's thumbnail image, its stored username
 * and password cards, its default card, and its logon, VIP and bypass options. The Loaded handler
 * takes the ShortcutItem from DataContext, lays out the controls and seeds them from the item. The
 * card selection, reveal, delete-card and image handlers then keep edits in dialog fields: a
 * per-card password map, a pending delete list, the chosen default card id and the picked image
 * path. Only the Save handler applies those fields to the item, and Cancel drops them. When the
 * chosen default card is also held by other website shortcuts on the same top-level domain, Save
 * repeats several of its changes on those shortcuts; Delete instead removes the whole shortcut
 * after a confirmation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using System.Reflection;
using System.Linq;

using SyraRia.Data;
using SyraRia.Util;
using ProfileManagement;
using SyraRia.Controls;
using SyraRia.Controls.Hand;

using System.Windows.Controls.Primitives;
using SyraRia.Properties;
using SyraRia.Controls.QuickLaunch;

namespace SyraRia.Dialogs
{
    /// <summary>
    /// Interaction logic for ShortcutItemDetail.xaml
    /// </summary>
    public partial class ShortcutItemDetail : DialogBase
    {
        /// <summary>
        /// The application's main window, captured once at construction and used for its product
        /// type, its quick-launch list and its TrueAPI calls.
        /// </summary>
        private MainWindow _MainWindow;
        /// <summary>
        /// Card ids the user removed from the combo. DeleteCard runs on them only in Save, so
        /// closing without saving leaves every card in place.
        /// </summary>
        private List<int> _cardToDeleteList = new List<int>();
        /// <summary>
        /// Set when a revealed password is hidden again after being changed from
        /// RealDefaultPassword. Save reads it to decide whether the PasswordBox text is passed on
        /// or null is passed instead.
        /// </summary>
        private bool _PasswordTextBoxUpdated = false;
        /// <summary>
        /// Passwords edited in the plain text box for multi-card shortcuts, keyed by card id.
        /// Entries are replaced by remove-then-add because Dictionary.Add throws on a duplicate
        /// key, and each entry is written with UpdatePassword on Save.
        /// </summary>
        private IDictionary<int, string> _cardPasswordMap = new Dictionary<int, string>();
        /// <summary>
        /// Card id to make the default on Save. -1 means none, which skips ChangeDefaultCard and
        /// leaves isContinue false, so nothing is propagated to other shortcuts.
        /// </summary>
        private int _defaultCardId = -1;
        /// <summary>
        /// Stays -1 until deleting cards leaves exactly one. From then on the reveal handler uses
        /// this id instead of the combo's selection.
        /// </summary>
        private int _lastCardId = -1;
        /// <summary>
        /// Full path of an image picked through Import. It is null unless an image was picked and
        /// loaded for the preview.
        /// </summary>
        private string _thumbnailImage;
        private bool _isOTPUri = true;
        private bool _AllDeleted = false;
        public ShortcutItemDetail()
        {
            InitializeComponent();
            _MainWindow = Application.Current.MainWindow as MainWindow;
            // Setup waits for Loaded, where DataContext is read and the controls already have
            // their laid-out sizes.
            this.Loaded += ShortcutItemDetail_Loaded;
        }
        /// <summary>
        /// The shortcut being edited, taken from DataContext on Loaded. Every other handler
        /// dereferences it without a check.
        /// </summary>
        private ShortcutItem _selectedItem = null;
        void ShortcutItemDetail_Loaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is null or is not a ShortcutItem, nothing is set up and _selectedItem
            // stays null.
            if (DataContext != null && (DataContext as ShortcutItem) != null)
            {
                _selectedItem = DataContext as ShortcutItem;
                Title = _selectedItem.Title;
                SetupUI();
                bool websiteLogonChecked = false;
                bool enalvipTarChecked = false;
                bool notrequiredLoginChecked = false;
                // The link text is appended to the Inlines, so it is added once for each Loaded
                // event.
                _VIPHyperlink.Inlines.Add(Properties.Resources.txtVIPLink);
                // The VIP option stays available only when OTPType is non-zero, the product is
                // premium and OTPSearchURL finds the login URI. Every other path hides the
                // checkbox, collapses its text and disables the link.
                if (TrueAPI.OTPType != 0 && _MainWindow.ProductType == BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_PREMIUM)
                {
                    // The JSON file next to the entry assembly is read only while
                    // QuickLaunchDock.firstTime is set. Clearing the flag makes later dialogs skip
                    // the read.
                    if (QuickLaunchDock.firstTime)
                    {
                        BioLayConvert.OTPReadJsonFile(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "WhiteListExample.json"));
                        QuickLaunchDock.firstTime = false;
                    }
                    if (!BioLayConvert.OTPSearchURL(_selectedItem.LoginUriString))
                    {
                        _EnaleVIPProtection.IsEnabled = false;
                        _EnaleVIPProtection.Visibility = Visibility.Hidden;

                        _VIPTextBlock.IsEnabled = false;
                        _VIPTextBlock.Visibility = Visibility.Collapsed;
                        _VIPHyperlink.IsEnabled = false;
                        _isOTPUri = false;
                    }
                }
                else
                {
                    _EnaleVIPProtection.IsEnabled = false;
                    _EnaleVIPProtection.Visibility = Visibility.Hidden;

                    _VIPTextBlock.IsEnabled = false;
                    _VIPTextBlock.Visibility = Visibility.Collapsed;
                    _VIPHyperlink.IsEnabled = false;
                    _isOTPUri = false;
                }

                // The bypass checkbox is shown only when Settings.Default.IsDTInstaller is true.
                if (!Settings.Default.IsDTInstaller)
                {
                    _NotRequireAuthenticationLogin.Visibility = Visibility.Collapsed;
                }
                
                // Any exception while reading or assigning the item's thumbnail is swallowed,
                // which leaves the preview image empty.
                try
                {
                    
                    _Thumbnail.Source = _selectedItem.Thumbnail;
                    
                }
                catch (Exception) { }
                
                Size currentSize = new Size(ActualWidth, ActualHeight);
                // Rows of options that are not visible are removed from the _Property grid. A
                // Hidden element still reserves its layout space, so the VIP row has to be removed
                // as well as the collapsed bypass row.
                if (_NotRequireAuthenticationLogin.Visibility != Visibility.Visible)
                {
                    currentSize.Height = currentSize.Height - row_NotRequireAuthenticationLogin.ActualHeight;
                    _Property.RowDefinitions.Remove(row_NotRequireAuthenticationLogin);
                }
                if (_EnaleVIPProtection.Visibility != Visibility.Visible)
                {
                    currentSize.Height = currentSize.Height - row_EnaleVIPProtection.ActualHeight;
                    _Property.RowDefinitions.Remove(row_EnaleVIPProtection);
                }

                // The checkbox states invert the stored suppression flags: the logon box is
                // checked when authentication is not suppressed. The VIP box follows the same
                // rule, while the bypass box maps directly.
                websiteLogonChecked = !_selectedItem.IsAuthenticationSuppressed();

                _WebsiteLogon.IsChecked = websiteLogonChecked;

                // The VIP and bypass boxes are seeded only when they are shown, matching the Save
                // handler, which also reads them only when visible.
                if (_EnaleVIPProtection.Visibility == Visibility.Visible)
                {
                    enalvipTarChecked = !_selectedItem.IsVIPSuppressed();

                    _EnaleVIPProtection.IsChecked = enalvipTarChecked;
                }
                if (_NotRequireAuthenticationLogin.Visibility == Visibility.Visible)
                {
                    notrequiredLoginChecked = _selectedItem.IsAuthenticationBypassed();

                    _NotRequireAuthenticationLogin.IsChecked = notrequiredLoginChecked;
                }
                // Settings.Default.WebsiteLogon controls only whether the user may change the
                // logon and bypass boxes. Their checked states are shown either way.
                if (Settings.Default.WebsiteLogon)
                {
                    _WebsiteLogon.IsEnabled = true;
                    _NotRequireAuthenticationLogin.IsEnabled = true;
                }
                else
                {
                    _WebsiteLogon.IsEnabled = false;
                    _NotRequireAuthenticationLogin.IsEnabled = false;
                }
            }

        }
        /// <summary>
        /// Picks the credential controls. With no identity card, an editable PasswordBox and
        /// username box take a new logon. With one card, the username box shows the default
        /// username. With several, a combo lists the usernames tagged with card ids and adds the
        /// delete and default-account controls.
        /// </summary>
        void SetupUI()
        {
            if (!_selectedItem.HasIdentityCard)
            {
                _PasswordTextBox.Visibility = Visibility.Hidden;
                _PasswordBox.Visibility = Visibility.Visible;
                _PasswordBox.IsEnabled = true;
                _DeleteCard.Visibility = Visibility.Hidden;
                _CheckDefaultAccount.Visibility = Visibility.Hidden;
                // Reveal is hidden on this path because there is no stored password to show.
                _RevealPassword.Visibility = Visibility.Hidden;
                HelperFunctions.FocusElement(_UserNameTextBox);
            }
            else
            {
                HelperFunctions.FocusElement(_RevealPassword);
                _DeleteCard.Visibility = Visibility.Hidden;
                _CheckDefaultAccount.Visibility = Visibility.Hidden;
                _UserNameTextBox.Visibility = Visibility.Visible;
                _UserNameTextBox.Text = _selectedItem.DefaultUsername;
                _UserNameCombo.Visibility = Visibility.Hidden;
                if (_selectedItem.HasMultipleCards())
                {
                    _UserNameTextBox.Visibility = Visibility.Hidden;
                    _UserNameCombo.Visibility = Visibility.Visible;
                    _DeleteCard.Visibility = Visibility.Visible;
                    _CheckDefaultAccount.Visibility = Visibility.Visible;
                    _UserNameCombo.Items.Clear();
                    // Each card becomes a ComboBoxItem whose Tag holds the card id, and later
                    // handlers cast it back to int. If no card matches DefaultCardRefNum,
                    // _defaultCardId stays -1 and the combo has no selection.
                    foreach (int id in _selectedItem.CardIDs)
                    {
                        ComboBoxItem cbi = new ComboBoxItem();
                        cbi.Tag = id;
                        cbi.Content = _selectedItem.Username(id);
                        // _defaultCardId is set before the item is added and selected. The
                        // SelectionChanged handler, raised by setting SelectedIndex, then sees it
                        // and ticks the default-account box.
                        if (_selectedItem.DefaultCardRefNum == id)
                        {
                            _defaultCardId = _selectedItem.DefaultCardRefNum;
                        }
                        int index = _UserNameCombo.Items.Add(cbi);
                        if (_selectedItem.DefaultCardRefNum == id)
                        {
                            _UserNameCombo.SelectedIndex = index;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Closes without applying anything. The pending deletions, edited passwords, default card
        /// and picked image held in the fields are discarded.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            Close();
        }

        /// <summary>
        /// Toggles between the masked PasswordBox and the plain _PasswordTextBox. Showing the
        /// password requires GetAuthentication to return true; hiding it asks nothing. For a single
        /// card, the plain text is RealDefaultPassword. For several cards it comes from the
        /// password map or the card's stored password, and hiding stores it back in the map.
        /// </summary>
        private void RevealPassword_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedItem.HasMultipleCards() == false)
            {
                if (_PasswordTextBox.Visibility == Visibility.Visible)
                {
                    _PasswordTextBox.Visibility = Visibility.Hidden;
                    _PasswordBox.Visibility = Visibility.Visible;
                    // Hiding copies the plain text into the PasswordBox and flags a change when it
                    // differs from RealDefaultPassword. For example, revealing "abc", typing
                    // "abcd" and hiding sets the flag, so Save writes "abcd". Hiding again does
                    // not clear the flag.
                    _PasswordBox.Password = _PasswordTextBox.Text;
                    if (_PasswordTextBox.Text != _selectedItem.RealDefaultPassword)
                        _PasswordTextBoxUpdated = true;
                    _RevealPassword.ToolTip = Properties.Resources.txtRevealPassword;
                }
                else
                {
                    // If GetAuthentication does not return true, the password stays masked and no
                    // control changes.
                    if (_MainWindow.TrueAPI.GetAuthentication() == true)
                    {
                        _PasswordTextBox.Text = _selectedItem.RealDefaultPassword;
                        _PasswordTextBox.Visibility = Visibility.Visible;
                        _PasswordBox.Visibility = Visibility.Hidden;
                        HelperFunctions.FocusElement(_PasswordTextBox);
                        // Puts the caret after the last character of the revealed text.
                        _PasswordTextBox.SelectionStart = _PasswordTextBox.Text.Length;
                        _RevealPassword.ToolTip = Properties.Resources.txtHidePassword;
                    }
                }
            }
            else
            {
                if (_PasswordTextBox.Visibility == Visibility.Visible)
                {
                    _PasswordTextBox.Visibility = Visibility.Hidden;
                    _PasswordBox.Visibility = Visibility.Visible;
                    _RevealPassword.ToolTip = Properties.Resources.txtRevealPassword;
                    // Any exception while saving the text to the map is swallowed, for example
                    // when the combo has no selected item. The edit is then dropped with no
                    // message.
                    try
                    {
                        // After deletion leaves one card, the removed entry took the combo's
                        // selection with it, so the stored _lastCardId names the remaining card
                        // instead.
                        if (_lastCardId == -1)
                        {
                            if (_cardPasswordMap.ContainsKey((int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag))
    							_cardPasswordMap.Remove((int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag);

                            _cardPasswordMap.Add((int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag,_PasswordTextBox.Text);
                        }
                        else
                        {
                            if (_cardPasswordMap.ContainsKey(_lastCardId))
                                _cardPasswordMap.Remove(_lastCardId);
                            _cardPasswordMap.Add(_lastCardId, _PasswordTextBox.Text);
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    if (_MainWindow.TrueAPI.GetAuthentication() == true)
                    {
                        try
                        {
                            // A password already edited in this dialog takes precedence over the
                            // stored one, so switching to another card and back keeps an unsaved
                            // edit.
                            if (_lastCardId == -1)
                            {
                                if (_cardPasswordMap.ContainsKey((int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag))
                                    _PasswordTextBox.Text = _cardPasswordMap[(int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag];
                                else
                                    _PasswordTextBox.Text = _selectedItem.Password((int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag);
                            }
                            else
                            {
                                if (_cardPasswordMap.ContainsKey(_lastCardId))
                                    _PasswordTextBox.Text = _cardPasswordMap[_lastCardId];
                                else
                                    _PasswordTextBox.Text = _selectedItem.Password(_lastCardId);
                            }
                        }
                        catch
                        {
                        }
                        // These lines run even when the lookup above threw, so the box then shows
                        // whatever text it held before.
                        _PasswordTextBox.Visibility = Visibility.Visible;
                        _PasswordBox.Visibility = Visibility.Hidden;
                        HelperFunctions.FocusElement(_PasswordTextBox);
                        _PasswordTextBox.SelectionStart = _PasswordTextBox.Text.Length;
                        _RevealPassword.ToolTip = Properties.Resources.txtHidePassword;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the plain text without copying it into the PasswordBox or the password map, unlike
        /// the reveal toggle.
        /// </summary>
        private void HidePassword_Click(object sender, RoutedEventArgs e)
        {
            _PasswordTextBox.Visibility = Visibility.Hidden;
            _PasswordBox.Visibility = Visibility.Visible;
        }

        private void _PasswordBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Seeds the masked box with the item's DefaultPassword when the control loads.
            _PasswordBox.Password = _selectedItem.DefaultPassword;
        }

        /// <summary>
        /// Applies the pending edits in a fixed order: thumbnail, default card and its macros,
        /// per-card passwords, card deletions, then the single-card identity or the selected card's
        /// password, then the logon, VIP, display and bypass flags, and finally it closes.
        /// isContinue is set while the default card is changed, and it decides whether each later
        /// step is repeated on the same-domain website shortcuts other than this one.
        /// </summary>
        private void _SaveButton_Click(object sender, RoutedEventArgs e)
        {
            bool websiteLogonChecked = true;

            bool enalvipTarChecked = true;
            bool notrequiredLoginChecked = false;

            // With no image picked, _thumbnailImage is null and both Path calls return null.
            // UpdateShortCut still runs with those values, and the null check below skips
            // rebuilding the thumbnail.
            _selectedItem.ThumbnailPath = System.IO.Path.GetDirectoryName(_thumbnailImage);
            _selectedItem.ThumbnailFileName = System.IO.Path.GetFileName(_thumbnailImage);
            _selectedItem.UpdateShortCut();
            if (_selectedItem.ThumbnailPath != null && _selectedItem.ThumbnailFileName != null)
            {
                _selectedItem.Thumbnail = _selectedItem.GetThumbSource(_selectedItem.ThumbnailPath, _selectedItem.ThumbnailFileName);
            }
            // For two specific titles, compared in lower case, the new image also goes to the
            // first other shortcut with the same title and a different Kind.
            if(_selectedItem.Title.ToLower() == "ebay" || _selectedItem.Title.ToLower() == "paypal")
            {
                foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                {
                    if (item.Title.ToLower() == _selectedItem.Title.ToLower() && item.Kind != _selectedItem.Kind)
                    {
                        item.ThumbnailPath = System.IO.Path.GetDirectoryName(_thumbnailImage);
                        item.ThumbnailFileName = System.IO.Path.GetFileName(_thumbnailImage);
                        item.UpdateShortCut();
                        item.Thumbnail = _selectedItem.Thumbnail;
                        break;
                    }
                }
            }
            // The top-level domain of the login URI keys the search for sibling shortcuts. An
            // empty result skips that search, so isContinue stays false.
            string _TopLevelDomain = _MainWindow.TrueAPI.GetTopLevelDomain(_selectedItem.LoginUriString);
            bool isContinue = false;
            if (_defaultCardId != -1)
            {
                _selectedItem.ChangeDefaultCard(_defaultCardId);
                // A macro keyed by this shortcut's URI string is moved to the new default card.
                // Only the first match is updated.
                foreach (KeyValuePair<string,FingerType> macroItem in _MainWindow.TrueAPI.Macros)
                {
                    if (_selectedItem.Uri.ToString() == macroItem.Key)
                    {
                        _MainWindow.TrueAPI.UpdateMacro(_selectedItem.Uri, _defaultCardId);
                        break;
                    }
                }
                
                if (string.IsNullOrEmpty(_TopLevelDomain) == false)
                {
                    foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                    {
                        // A sibling is not an Action, Application or Folder, is the same website
                        // per CheckIsSameWebsite, has a different URI, and already holds the
                        // chosen card. For example, two shortcuts on one domain that both hold
                        // card 7: both get card 7 as default, and isContinue becomes true.
                        if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString() && item.CardIDs.Contains(_defaultCardId))
                        {
                            isContinue = true;

                            item.ChangeDefaultCard(_defaultCardId);

                            foreach (KeyValuePair<string, FingerType> macroItem in _MainWindow.TrueAPI.Macros)
                            {
                                if (item.Uri.ToString() == macroItem.Key)
                                {
                                    _MainWindow.TrueAPI.UpdateMacro(item.Uri, _defaultCardId);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Edited passwords from the map are written only to this item, never to its siblings.
            foreach (KeyValuePair<int, string> entry in _cardPasswordMap)
            {
                _selectedItem.UpdatePassword(entry.Key, entry.Value);
            }

            // Deletions run after the password updates, so a card that was both edited and deleted
            // is written first and then removed. They also run before the HasMultipleCards test
            // below, so an item reduced to one card takes the single-card path.
            foreach (int cardId in _cardToDeleteList)
            {
                _selectedItem.DeleteCard(cardId);
            }
            if (isContinue)
            {
                foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                {
                    // Siblings here need not hold the default card. Any deleted card id they
                    // contain is removed from them too.
                    if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                    {
                        foreach (int cardId in _cardToDeleteList)
                        {
                            if (item.CardIDs.Contains(cardId))
                            {
                                item.DeleteCard(cardId);
                            }
                        }
                    }
                }
            }
            if (_selectedItem.HasMultipleCards() == false)
            {
                // An empty username deletes the whole identity, on this item and on its siblings,
                // even if a password was typed.
                if (string.IsNullOrEmpty(_UserNameTextBox.Text))
                {
                    _selectedItem.DeleteIdentity();
                    if (isContinue)
                    {
                        foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                        {
                            if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                            {
                                item.DeleteIdentity();
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(_PasswordTextBox.Text) && _PasswordTextBox.Visibility == Visibility.Visible)
                {

                    // With the plain box shown, the identity is rewritten only when the password
                    // or username differs from the values loaded for the item.
                    if (_selectedItem.RealDefaultPassword != _PasswordTextBox.Text || _selectedItem.DefaultUsername != _UserNameTextBox.Text)
                    {
                        _selectedItem.CreateOrUpdateIdentity(_UserNameTextBox.Text, _PasswordTextBox.Text);
                        if (isContinue)
                        {
                            foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                            {
                                if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                                {
                                    item.CreateOrUpdateIdentity(_UserNameTextBox.Text, _PasswordTextBox.Text);
                                }
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(_PasswordBox.Password) && _PasswordBox.Visibility == Visibility.Visible)
                {
                    // The PasswordBox is enabled only for a shortcut that had no card, so its text
                    // is a newly typed password. Otherwise it holds the loaded default, passed as
                    // null, unless a revealed edit was copied into it on hiding.
                    if (_PasswordBox.IsEnabled == true)
                    {
                        _selectedItem.CreateOrUpdateIdentity(_UserNameTextBox.Text, _PasswordBox.Password);
                        if (isContinue)
                        {
                            foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                            {
                                if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                                {
                                    item.CreateOrUpdateIdentity(_UserNameTextBox.Text, _PasswordBox.Password);
                                }
                            }
                        }
                    }
                    else
                    {
                        _selectedItem.CreateOrUpdateIdentity(_UserNameTextBox.Text, _PasswordTextBoxUpdated ? _PasswordBox.Password : null);
                        if (isContinue)
                        {
                            foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                            {
                                if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                                {
                                    item.CreateOrUpdateIdentity(_UserNameTextBox.Text, _PasswordTextBoxUpdated ? _PasswordBox.Password : null);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without usable password text, this item is rewritten only if the username
                    // changed. Siblings get the username with null whenever isContinue is set.
                    if (_selectedItem.DefaultUsername != _UserNameTextBox.Text)
                    {
                        _selectedItem.CreateOrUpdateIdentity(_UserNameTextBox.Text, null);

                    }
                    if (isContinue)
                    {
                        foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                        {
                            if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                            {
                                item.CreateOrUpdateIdentity(_UserNameTextBox.Text, null);
                            }
                        }
                    }
                }
            }
            else if (_PasswordTextBox.Visibility == Visibility.Visible)
            {
                // For several cards with the plain box shown, the visible text is saved to the
                // selected combo card. This runs after the map loop, so it wins over any map entry
                // for that card.
                _PasswordTextBox.Visibility = Visibility.Hidden;
                _PasswordBox.Visibility = Visibility.Visible;
                _RevealPassword.ToolTip = Properties.Resources.txtRevealPassword;
                _selectedItem.UpdatePassword((int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag, _PasswordTextBox.Text);
                if (isContinue)
                {
                    foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                    {
                        if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                        {
                            item.UpdatePassword((int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag, _PasswordTextBox.Text);
                        }
                    }
                }
            }
            // As on load, the stored suppression flag is the inverse of the logon box.
            websiteLogonChecked = _WebsiteLogon.IsChecked.Value;
            _selectedItem.SetAuthenticationSuppressed(!websiteLogonChecked);
            if (isContinue)
            {
                foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                {
                    if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                    {
                        item.SetAuthenticationSuppressed(!websiteLogonChecked);
                    }
                }
            }
            // When the VIP box is shown, its inverted state is stored and the display type is set
            // to MAIN. When it is hidden, only the display type is set, to DLG, and the VIP flag
            // keeps its old value.
            if (_EnaleVIPProtection.Visibility == Visibility.Visible)
            {
                enalvipTarChecked = _EnaleVIPProtection.IsChecked.Value;
                _selectedItem.SetVIPSuppressed(!enalvipTarChecked);
                _selectedItem.SetAuthenticationDisplay(BioLayerAdapter.AuthenticationDisplayType.AuthenticationDisplay_MAIN);
                if (isContinue)
                {
                    foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                    {
                        if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                        {
                            item.SetVIPSuppressed(!enalvipTarChecked);
                            item.SetAuthenticationDisplay(BioLayerAdapter.AuthenticationDisplayType.AuthenticationDisplay_MAIN);
                        }
                    }
                }
            }
            else
            {
                _selectedItem.SetAuthenticationDisplay(BioLayerAdapter.AuthenticationDisplayType.AuthenticationDisplay_DLG);
                if (isContinue)
                {
                    foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                    {
                        if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                        {
                            item.SetAuthenticationDisplay(BioLayerAdapter.AuthenticationDisplayType.AuthenticationDisplay_DLG);
                        }
                    }
                }
            }
            // The bypass flag is written only while its checkbox is visible, which happens only
            // when IsDTInstaller is set.
            if (_NotRequireAuthenticationLogin.Visibility == Visibility.Visible)
            {
                notrequiredLoginChecked = (bool)_NotRequireAuthenticationLogin.IsChecked;
                _selectedItem.SetAuthenticationBypassed(notrequiredLoginChecked);
                if (isContinue)
                {
                    foreach (ShortcutItem item in _MainWindow.QuickLaunchList)
                    {
                        if (item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Folder && _MainWindow.TrueAPI.CheckIsSameWebsite(item.LoginUriString, _TopLevelDomain) == true && item.Uri.ToString() != _selectedItem.Uri.ToString())
                        {
                            item.SetAuthenticationBypassed(notrequiredLoginChecked);
                        }
                    }
                }
            }
            Close();
        }

        /// <summary>
        /// On a Yes answer, removes the shortcut. Whether it leaves QuickLaunchList depends on the
        /// item's Delete result, but the list is refreshed either way. The dock's macros are
        /// refreshed only if a macro was keyed by this URI, and a ModifyShortcuts database event is
        /// fired with argument 0.
        /// </summary>
        private void _Delete_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxEx m = new MessageBoxEx();
            m.SetTextAndIcon(Properties.Resources.txtConfirmHide, Application.Current.MainWindow.Title,
                MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (m.ShowDialog() == true)
            {
                bool macroused = false;

                // The macro lookup runs before the item is deleted.
                foreach (KeyValuePair<string, FingerType> macroItem in _MainWindow.TrueAPI.Macros)
                {
                    if (_selectedItem.Uri.ToString() == macroItem.Key)
                    {
                        macroused = true;
                        break;
                    }
                }
                if (_selectedItem.Delete())
                {
                    _MainWindow.QuickLaunchList.Remove(_selectedItem);
                }
                _MainWindow.UpdateQuickLaunchList();

                if (macroused)
                {
                    _MainWindow._QuickLaunch._QuickLaunchDock.UpdatedMacro();
                }

                BioLayConvert.FireDataBaseEvent((UInt32)SyraRia.Util.BioLayConvert.Event_Setting.Event_ModifyShortcuts, 0);

                Close();
            }
        }

        /// <summary>
        /// Queues the selected card for deletion on Save and removes it from the combo. Deleting is
        /// offered only with several cards, so at least one entry remains. For example, with cards
        /// 3, 5 and 9 and default 5, deleting 5 makes 3 the default and selects it.
        /// </summary>
        private void _DeleteCard_Click(object sender, RoutedEventArgs e)
        {
            int cardId = (int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag;
            _cardToDeleteList.Add(cardId);
            // Removing the selected entry leaves the combo with no selection, so the branches
            // below read Items rather than SelectedItem.
            _UserNameCombo.Items.RemoveAt(_UserNameCombo.SelectedIndex);
            if (_UserNameCombo.Items.Count == 1)
            {
                // With one card left, it becomes both the default and _lastCardId, and the dialog
                // switches to the single-card layout with the name shown in the username box.
                _defaultCardId = (int)(_UserNameCombo.Items[0] as ComboBoxItem).Tag;
                _lastCardId = (int)(_UserNameCombo.Items[0] as ComboBoxItem).Tag;
                _UserNameTextBox.Visibility = Visibility.Visible;
                _UserNameTextBox.Text = (string)(_UserNameCombo.Items[0] as ComboBoxItem).Content;
                _PasswordTextBox.Visibility = Visibility.Hidden;
                _PasswordBox.Visibility = Visibility.Visible;
                _DeleteCard.Visibility = Visibility.Hidden;
                _RevealPassword.Visibility = Visibility.Visible;
                HelperFunctions.FocusElement(_UserNameTextBox);
                _DeleteCard.Visibility = Visibility.Hidden;
                _CheckDefaultAccount.Visibility = Visibility.Hidden;
                _UserNameCombo.Visibility = Visibility.Hidden;

            }
            else if (_UserNameCombo.Items.Count > 1)
            {
                // A deleted default is replaced by the first remaining card. Selecting index 0
                // then raises SelectionChanged, which ticks or clears the default-account box to
                // match.
                if (_defaultCardId == cardId)
                {
                    ComboBoxItem cbi = (ComboBoxItem)_UserNameCombo.Items[0];
                    _defaultCardId = (int)cbi.Tag;
                }
                _UserNameCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// When the user leaves a card while its password is revealed, the plain text is stored in
        /// the map under the old card id. The new card then starts masked, and the default-account
        /// box is ticked only if that card is _defaultCardId.
        /// </summary>
        private void _UserNameCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 1)
            {
                if (_PasswordTextBox.Visibility == Visibility.Visible)
                {
                    if (_cardPasswordMap.ContainsKey((int)(e.RemovedItems[0] as ComboBoxItem).Tag))
                        _cardPasswordMap.Remove((int)(e.RemovedItems[0] as ComboBoxItem).Tag);
                    _cardPasswordMap.Add((int)(e.RemovedItems[0] as ComboBoxItem).Tag, _PasswordTextBox.Text);
                }
            }
            if (_UserNameCombo.SelectedItem != null)
            {
                if (_PasswordTextBox.Visibility == Visibility.Visible)
                {
                    _PasswordTextBox.Visibility = Visibility.Hidden;
                    _PasswordBox.Visibility = Visibility.Visible;
                    _RevealPassword.ToolTip = Properties.Resources.txtRevealPassword;
                }
                if ((int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag == _defaultCardId)
                {
                    // Setting IsChecked to true can raise _CheckDefaultAccount_Checked, which
                    // reassigns the same id.
                    _CheckDefaultAccount.IsChecked = true;
                }
                else
                {
                    _CheckDefaultAccount.IsChecked = false;
                }
            }
        }

        private void _CheckDefaultAccount_Checked(object sender, RoutedEventArgs e)
        {
            // Ticking the box makes the selected card the default used on Save. The id is read
            // from the combo's selected item.
            _defaultCardId = (int)(_UserNameCombo.SelectedItem as ComboBoxItem).Tag;
        }
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The VIP link opens help through MainMenu.LaunchHelp.
            MainMenu.LaunchHelp();
        }

        /// <summary>
        /// Lets the user pick one image. The dialog starts in My Pictures, or in the Personal
        /// folder when My Pictures is empty or missing. The path is kept only if a BitmapImage can
        /// be built from it for the preview.
        /// </summary>
        private void Import_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog diag = new System.Windows.Forms.OpenFileDialog();
            diag.Title = Properties.Resources.txtChooseImage;
            diag.Filter = Properties.Resources.txtImageFilter;
            diag.Multiselect = false;
            string startupPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            if (string.IsNullOrEmpty(startupPath) || !System.IO.Directory.Exists(startupPath))
                startupPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            diag.InitialDirectory = startupPath;
            if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(diag.FileName))
                {
                    try
                    {
                        _thumbnailImage = diag.FileName;
                        // A Uri built from a local path is a file URI, which BitmapImage loads for
                        // the preview.
                        _Thumbnail.Source = new BitmapImage(new Uri(_thumbnailImage));
                    }
                    catch (Exception ex)
                    {
                        // On failure the path is cleared and the error logged, so Save treats it
                        // as if no image had been picked, even if an earlier pick had succeeded.
                        _thumbnailImage = null;
                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Error, "Import_Click", "Error loading image", ex);
                    }
                }
            }
            // Focus returns to the main window whether or not a file was chosen.
            Application.Current.MainWindow.Focus();

        }
    }
}
