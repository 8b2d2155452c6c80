/*
 * Shows shortcut items in a sortable ListView and lets the selected row's password be edited in
 * place. The ShowPassword dependency property drives the flow: each change saves any text typed in
 * the edited row's password cell, then refreshes the items so PasswordTemplateSelector picks new
 * cell templates. Once containers are regenerated, the selected row's text box is filled with the
 * stored password and focused. A selection change resets ShowPassword, which commits edits to the
 * row being left. Header clicks set a sort that ReSortListView can reapply, and row controls
 * launch, print or hide items and toggle an OTP message.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Json;
using SyraRia.Data;
using SyraRia.Dialogs;
using SyraRia.Properties;
using SyraRia.Util;
using ProfileManagement;
using BioLayerAdapter;

namespace SyraRia.Controls.QuickLaunch
{
    /// <summary>
    /// Interaction logic for QuickLaunchGrid.xaml
    /// </summary>
    public partial class QuickLaunchGrid : UserControl
    {
        /// <summary>
        /// Defaults to false. WPF calls OnShowPasswordChangedCallback only when the value actually
        /// changes, so setting false while it is already false saves nothing.
        /// </summary>
        public static readonly DependencyProperty ShowPasswordProperty = DependencyProperty.Register("ShowPassword", typeof(bool), typeof(QuickLaunchGrid), new UIPropertyMetadata(false, OnShowPasswordChangedCallback));

        /// <summary>
        /// Receives the ListView's SelectedItem after the change, which may be null when nothing is
        /// selected.
        /// </summary>
        public delegate void SelectedItemChanged(object newItem);
        public event SelectedItemChanged OnSelectedItemChanged;

        public delegate void ItemDeleted();
        public event ItemDeleted OnItemDeleted;

        /// <summary>
        /// Null when the application's main window is not a MainWindow; in that case the
        /// list-loaded subscription below is skipped.
        /// </summary>
        private MainWindow _MainWindow;
        /// <summary>
        /// Set only for the span of the ShowPassword reset in _ListView_SelectionChanged, so the
        /// change callback targets the row being left instead of the new selection.
        /// </summary>
        private object _EditedItem;

        private ListSortDirection _ListSortDirection;
        /// <summary>
        /// Stays empty until a recognised column header is clicked, which keeps ReSortListView a
        /// no-op until then.
        /// </summary>
        private string _TitleNameForSort = string.Empty;

        public QuickLaunchGrid()
        {
            InitializeComponent();

            _MainWindow = Application.Current.MainWindow as MainWindow;

            if (_MainWindow != null)
            {
                // The ListView gets its ItemsSource only through this event; until it fires the
                // grid is empty.
                _MainWindow.OnQuickLaunchListLoaded += _MainWindow_OnQuickLaunchListLoaded;
            }

            _ListView.SelectionChanged += _ListView_SelectionChanged;
            // Fires after the Items.Refresh in _SelectTemplates regenerates row containers, which
            // is when the new cell templates exist.
            _ListView.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Earlier generator states are ignored because the row's visual tree is not built yet.
            if (_ListView.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                ListViewItem myListViewItem = (ListViewItem)_ListView.ItemContainerGenerator.ContainerFromItem(_ListView.SelectedItem);
                if (myListViewItem != null)
                {
                    // Looks up the cell at index 3 of the row presenter. The text box is found
                    // only if the template chosen for that cell contains one.
                    GridViewRowPresenter myGridViewRowPresenter = FindVisualChild<GridViewRowPresenter>(myListViewItem);

                    // the 3rd child is always the PasswordTemplate
                    DependencyObject myDependencyObject = System.Windows.Media.VisualTreeHelper.GetChild(myGridViewRowPresenter, 3);
                    System.Windows.Controls.TextBox myTextBox = FindVisualChild<TextBox>(myDependencyObject);

                    if (myTextBox != null)
                    {
                        myTextBox.Text = (_ListView.SelectedItem as ShortcutItem).RealDefaultPassword;
                        myTextBox.Focus();
                        // Puts the caret after the last character so typing appends to the loaded
                        // password.
                        myTextBox.CaretIndex = myTextBox.Text.Length;
                    }
                }
            }
        }

        private void _ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first removed item is the row losing selection. Holding it here lets the
            // callback save that row's typed text before _EditedItem is cleared again.
            _EditedItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
            // Triggers the save and re-templating only if ShowPassword was true.
            ShowPassword = false;
            _EditedItem = null;

            if (OnSelectedItemChanged != null)
            {
                OnSelectedItemChanged(_ListView.SelectedItem);
            }
        }

        private void _MainWindow_OnQuickLaunchListLoaded(CollectionViewSource QuickLaunchList)
        {
            // Binds to the view rather than the source, so sorting and refreshing act on that
            // shared view.
            _ListView.ItemsSource = QuickLaunchList.View;
        }

        public void ReSortListView()
        {
            // Reapplies the last header-click sort, for example after items change. Clearing first
            // keeps exactly one sort description.
            if (!string.IsNullOrEmpty(_TitleNameForSort))
            {
                _ListView.Items.SortDescriptions.Clear();
                _ListView.Items.SortDescriptions.Add(new SortDescription(_TitleNameForSort, _ListSortDirection));
            }
        }
        private void Print_click(object sender, RoutedEventArgs e)
        {
            HandlePrintClicked(sender);
        }

        private static void HandlePrintClicked(object sender)
        {
            // The button's DataContext is the row's item; clicks on anything that is not a
            // ShortcutItem do nothing.
            ShortcutItem myShortcutItem = (sender as FrameworkElement).DataContext as ShortcutItem;

            if (myShortcutItem != null)
            {
                myShortcutItem.Print();
            }
        }

        private void Hide_click(object sender, RoutedEventArgs e)
        {
            HandleHideClicked(sender);
        }

        private void HideOrDelete_Loaded(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement).DataContext is ShortcutItem)
            {
                ShortcutItem myShortcutItem = (sender as FrameworkElement).DataContext as ShortcutItem;
                // Application, Action and Folder rows get no hide button. Hidden keeps the
                // button's layout space, so columns stay aligned.
                if (myShortcutItem.Kind == ShortcutKind.Application || myShortcutItem.Kind == ShortcutKind.Action || myShortcutItem.Kind == ShortcutKind.Folder)
                    (sender as Button).Visibility = Visibility.Hidden;
            }
        }

        private void HandleHideClicked(object sender)
        {
            ShortcutItem myShortcutItem = (sender as FrameworkElement).DataContext as ShortcutItem;

            if (myShortcutItem != null)
            {
                // Pop a msgbox confirm hide
                MessageBoxEx myMsgBoxEx = new MessageBoxEx();

                // Uses the main window's title as the dialog caption.
                myMsgBoxEx.SetTextAndIcon(Properties.Resources.txtConfirmHide, Application.Current.MainWindow.Title, MessageBoxButton.YesNo, MessageBoxImage.Question);

                // Deletes only when ShowDialog returns true; any other result leaves the item in
                // place.
                if (myMsgBoxEx.ShowDialog() == true)
                {
                    myShortcutItem.Delete();

                    if (OnItemDeleted != null)
                    {
                        // Lets the owner react after the item's Delete call.
                        OnItemDeleted();
                    }
                }
            }
        }

        public bool ShowPassword
        {
            get { return (bool)GetValue(ShowPasswordProperty); }
            set { SetValue(ShowPasswordProperty, value); }
        }

        /// <summary>
        /// Runs on both true and false; any non-empty text in the edited row's edit box is saved
        /// as the default user's password, then the rows are re-templated.
        /// </summary>
        private static void OnShowPasswordChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuickLaunchGrid myGrid = d as QuickLaunchGrid;

            if (myGrid != null)
            {
                // Get the SelectedItem TextBox LV Cell.

                // Get the ListViewItem and Selected Item.
                object myEditedItem = myGrid._EditedItem ?? myGrid._ListView.SelectedItem;
                // Null when the row has no generated container, for example when it is scrolled
                // out of view under virtualization; then nothing is saved but the items are still
                // refreshed.
                ListViewItem myListViewItem = (ListViewItem)myGrid._ListView.ItemContainerGenerator.ContainerFromItem(myEditedItem);
                if (myListViewItem != null)
                {
                    GridViewRowPresenter myGridViewRowPresenter = FindVisualChild<GridViewRowPresenter>(myListViewItem);
                    
                    // the 3rd child is always the PasswordTemplate
                    DependencyObject myDependencyObject = System.Windows.Media.VisualTreeHelper.GetChild(myGridViewRowPresenter, 3);
                    System.Windows.Controls.TextBox myTextBox = FindVisualChild<TextBox>(myDependencyObject);

                    if (myTextBox != null)
                    {
                        // Empty text leaves the stored identity untouched, so clearing the box
                        // never erases a password.
                        if (!string.IsNullOrEmpty(myTextBox.Text))
                        {
                            // Save new or updated password from Grid (textbox)
                            ShortcutItem myShortcutItem = myEditedItem as ShortcutItem;
                            // Stores the password against the item's default username.
                            myShortcutItem.CreateOrUpdateIdentity(myShortcutItem.DefaultUsername, myTextBox.Text);
                        }
                    }
                }

                // Runs on every change, including when no row was found, so template selection
                // always follows the new ShowPassword value.
                myGrid._SelectTemplates();
            }
        }

        private void _SelectTemplates()
        {
            // Rebuilds all row containers, which makes the template selectors run again and later
            // raises ContainersGenerated in ItemContainerGenerator_StatusChanged.
            _ListView.Items.Refresh();
        }

        /// <summary>
        /// Finds a specific visual node.
        /// </summary>
        /// <typeparam name="childItem">Item to look for.</typeparam>
        /// <param name="obj">Visual</param>
        /// <returns></returns>
        private static childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            // Depth-first, pre-order search. It returns the first match found in child order, so a
            // match deep in an early branch wins over a shallower one later on. It returns null
            // when nothing matches.
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);

                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            return null;
        }

        private void _ListViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            _HandleColumnClick(sender, e);
        }

        private void _HandleColumnClick(object sender, RoutedEventArgs e)
        {
            // Clicks from the header row reach the ListView as routed events; only a header that
            // has a column and a header value is handled.
            if (e.OriginalSource is GridViewColumnHeader)
            {
                GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

                if (headerClicked != null)
                {
                    if (headerClicked.Column != null)
                    {
                        if (headerClicked.Column.Header != null)
                        {
                            String headerString = headerClicked.Column.Header.ToString();
                            // Descending is only a starting value: with no current sort, the
                            // property name stays empty and the toggle below always yields
                            // Ascending.
                            ListSortDirection direction = ListSortDirection.Descending;
                            String currentPropertyNameToSort = string.Empty;

                            // Get the current sort direction and column name
                            foreach (SortDescription sd in (sender as ListView).Items.SortDescriptions)
                            {
                                // If several sort descriptions exist, the last one wins.
                                currentPropertyNameToSort = sd.PropertyName;
                                direction = sd.Direction;
                            }

                            String propertyName = string.Empty;

                            // Matches against the localized header texts. A header matching none
                            // of the four leaves the current sort unchanged.
                            if (headerString == Properties.Resources.txtName)
                            {
                                propertyName = "Title";
                            }
                            else if (headerString == Properties.Resources.txtCategory)
                            {
                                propertyName = "Kind";
                            }
                            else if (headerString == Properties.Resources.txtUsername)
                            {
                                propertyName = "Username";
                            }
                            else if (headerString == Properties.Resources.txtPassword)
                            {
                                propertyName = "Password";
                            }

                            if (!string.IsNullOrEmpty(propertyName))
                            {
                                (sender as ListView).Items.SortDescriptions.Clear();

                                // Check to see if the column header clicked is already being sorted and then toggle the sort direction
                                ListSortDirection newDirection = ListSortDirection.Ascending;

                                // For example, the first click on Name sorts Title ascending, a
                                // second click on Name sorts it descending, and a third goes back
                                // to ascending. A click on another column always starts at
                                // ascending.
                                if (propertyName == currentPropertyNameToSort && direction == ListSortDirection.Ascending)
                                    newDirection = ListSortDirection.Descending;

                                // Remembers the choice for ReSortListView.
                                _TitleNameForSort = propertyName;
                                _ListSortDirection = newDirection;
                                (sender as ListView).Items.SortDescriptions.Add(new SortDescription(propertyName, newDirection));
                            }
                        }
                    }
                }
            }
        }

        private void _ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // To distinguish between clicks on the Row vs. clicks on Scroll bars,
            var originalSource = e.OriginalSource as DependencyObject;

            // Only double-clicks on an Image start anything, so double-clicks on scroll bars or
            // other row parts are ignored.
            if (originalSource != null && originalSource is System.Windows.Controls.Image)
            {
                ShortcutItem myNode = _ListView.SelectedItem as ShortcutItem;

                if (myNode != null)
                {
                    try
                    {
                        // Application, Action and Folder items are not opened here.
                        if ((myNode.Kind != ShortcutKind.Action) &&
                            (myNode.Kind != ShortcutKind.Application) &&
                            (myNode.Kind != ShortcutKind.Folder))
                        {
                            // Items with an identity card open their login address; all others
                            // open their plain address.
                            if (myNode.HasIdentityCard)
                            {
                                // Starts the URI through the shell, which hands it to the default
                                // handler such as the browser.
                                Process.Start(myNode.LoginUriString);
                            }
                            else
                            {
                                Process.Start(myNode.UriString);
                            }
                        }
                    }
                    catch (Win32Exception exception)
                    {
                        // A Win32Exception here is treated as having no usable default browser: it
                        // is logged and the user is warned.
                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Error, String.Format("{0} in launching browser", exception.ToString()));

                        MessageBoxEx myBox = new MessageBoxEx();

                        myBox.SetTextAndIcon(Properties.Resources.txtSetDefaultBrowserWarning, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        myBox.ShowDialog();
                    }
                }                          
            }
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            if ((sender as FrameworkElement).DataContext is ShortcutItem)
            {
                ShortcutItem item = (sender as FrameworkElement).DataContext as ShortcutItem;

                // The OTP check applies only to items without an identity card, when an OTP type
                // is set and the product is premium.
                if (!item.HasIdentityCard && TrueAPI.OTPType != TrueAPIAdapter.TS_OTP_TYPE.TS_OTPTYPE_NONE)
                    if (_MainWindow.ProductType == BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_PREMIUM)
                    {
                        // The flag is a static on QuickLaunchDock, so the JSON file beside the
                        // entry assembly is read once for all grids and docks that share the flag.
                        if (QuickLaunchDock.firstTime)
                        {
                            BioLayConvert.OTPReadJsonFile(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "WhiteListExample.json"));
                            QuickLaunchDock.firstTime = false;
                        }

                        if (BioLayConvert.OTPSearchURL(item.LoginUriString))
                            _MainWindow._DetailViewer.ShowOTPMessage(true);

                    }
            }
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {   
            // Hides the message on every leave, whether or not MouseEnter showed it.
            _MainWindow._DetailViewer.ShowOTPMessage(false);
        }

    }
}
