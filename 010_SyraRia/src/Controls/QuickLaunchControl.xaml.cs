/*
 * Hosts the quick launch list in a grid or dock view, with a category filter, a reveal-password
 * toggle and an add button. The View dependency property decides which panel is faded in and where
 * the scroll viewer sits, and each change re-checks the password toggle. Three things pass the
 * selected filter item's ShortcutKind tag out through OnFilterChanged, followed by a re-sort of
 * the grid: a choice in the filter combo, a delete in the grid, and the closing of the dock's edit
 * dialog. The tag is null for the all-categories entry. Adding an item opens either the website
 * dialog or an executable picker, depending on the selected category.
 */
using System;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using SyraRia.Controls.QuickLaunch;
using SyraRia.Data;
using SyraRia.Util;
using System.IO;

namespace SyraRia.Controls
{
    /// <summary>
    /// Interaction logic for QuickLaunchControl.xaml
    /// </summary>
    public partial class QuickLaunchControl : UserControl
    {
        /// <summary>
        /// Handlers receive the Tag of the chosen filter item, which is null for the all-categories
        /// entry.
        /// </summary>
        public delegate void FilterChangedEvent(ShortcutKind? newKind);

        /// <summary>
        /// Invalid is only the dependency property default; the constructor moves to Dock, so the
        /// change callback runs once at start.
        /// </summary>
        public enum ViewState
        {
            Invalid,
            Grid,
            Dock
        }

        /// <summary>
        /// Taken from the application's main window and used for the search text, the product type,
        /// the TrueAPI object and the shortcut list.
        /// </summary>
        MainWindow _MainWindow;

        public event FilterChangedEvent OnFilterChanged;

        public QuickLaunchControl()
        {
            InitializeComponent();

            _MainWindow = Application.Current.MainWindow as MainWindow;
            // Because the default is Invalid, setting View here runs OnViewChangedCallback, which
            // fades in the dock panel and hides the password toggle.
            View = ViewState.Dock;

            this.SizeChanged += new SizeChangedEventHandler(QuickLaunchControl_SizeChanged);
            _FilterCombo.SelectionChanged += new SelectionChangedEventHandler(_FilterCombo_SelectionChanged);

            // LoadFilterCombo detaches and reattaches the selection handler itself, so filling the
            // combo does not raise OnFilterChanged.
            LoadFilterCombo();

            _QuickLaunchGrid.OnSelectedItemChanged += new SyraRia.Controls.QuickLaunch.QuickLaunchGrid.SelectedItemChanged(_QuickLaunchGrid_OnSelectedItemChanged);
            // Deleting in the grid and closing the dock's edit dialog both re-apply the current
            // filter, so the list reflects the change.
            _QuickLaunchGrid.OnItemDeleted += new SyraRia.Controls.QuickLaunch.QuickLaunchGrid.ItemDeleted(_QuickLaunchGrid_RefreshFilter);
            _QuickLaunchDock.OnEditItemDialogClosed += new SyraRia.Controls.QuickLaunch.QuickLaunchDock.EditItemDialogClosed(_QuickLaunchGrid_RefreshFilter);
        }

        /// <summary>
        /// Re-raises OnFilterChanged with the current selection's tag and then re-sorts the grid;
        /// both steps are skipped when nobody listens.
        /// </summary>
        void _QuickLaunchGrid_RefreshFilter()
        {
            if (OnFilterChanged != null)
            {
                ComboBoxItem selectedCategory = _FilterCombo.SelectedItem as ComboBoxItem;
                OnFilterChanged(selectedCategory.Tag as ShortcutKind?);

                _QuickLaunchGrid.ReSortListView();
            }

        }
        void _QuickLaunchGrid_OnSelectedItemChanged(Object newItem)
        {
            _SetShowPasswordToggleVisibility();
        }

        /// <summary>
        /// True only for a non-null item that has an identity card and a non-empty default username
        /// and whose kind is none of Action, Application or Folder. For example, a null selection
        /// or an Application item returns false.
        /// </summary>
        static bool _ShouldItemShowRevealPassword(ShortcutItem item)
        {
            bool shouldShowRevealPassword = (item != null &&
                item.Kind != ShortcutKind.Action &&
                item.Kind != ShortcutKind.Application &&
                item.Kind != ShortcutKind.Folder &&
                item.HasIdentityCard &&
                !string.IsNullOrEmpty(item.DefaultUsername));

            return shouldShowRevealPassword;
        }

        public ViewState View
        {
            get { return (ViewState)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }
        /// <summary>
        /// Defaults to Invalid; every change runs OnViewChangedCallback.
        /// </summary>
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(ViewState), typeof(QuickLaunchControl), new UIPropertyMetadata(ViewState.Invalid, new PropertyChangedCallback(OnViewChangedCallback)));

        /// <summary>
        /// Refreshes the password toggle and fades in the grid panel only for Grid and the dock
        /// panel only for Dock. It then animates the scroll viewer, keeping the horizontal offset,
        /// to ExtentHeight (the bottom) for Grid or to 0 (the top) for any other view.
        /// </summary>
        static void OnViewChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuickLaunchControl instance = d as QuickLaunchControl;
            if (instance != null)
            {
                ViewState newView = (ViewState)e.NewValue;
                DoubleAnimation anim = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(0.3), FillBehavior.Stop);

                instance._SetShowPasswordToggleVisibility();

                HelperFunctions.Control_AnimateFade(instance._GridGrid, newView == ViewState.Grid ? Visibility.Visible : Visibility.Collapsed);
                HelperFunctions.Control_AnimateFade(instance._DockGrid, newView == ViewState.Dock ?
                Visibility.Visible : Visibility.Collapsed);

                if ((ViewState)e.NewValue == ViewState.Grid)
                    instance._AnimatedScrollViewer.AnimateScroll(instance._AnimatedScrollViewer.HorizontalOffset, instance._AnimatedScrollViewer.ExtentHeight);

                else
                    instance._AnimatedScrollViewer.AnimateScroll(instance._AnimatedScrollViewer.HorizontalOffset, 0);
            }
        }

        /// <summary>
        /// The toggle is shown only in Grid view and only when the grid's selected item passes
        /// _ShouldItemShowRevealPassword.
        /// </summary>
        void _SetShowPasswordToggleVisibility()
        {
            //CTL-179 Need to auto hide show password button if word is not password match to the item
            Visibility newVisibility = ((View == ViewState.Grid) &&
            _ShouldItemShowRevealPassword(_QuickLaunchGrid._ListView.SelectedItem as ShortcutItem))
                ? Visibility.Visible : Visibility.Collapsed;
            // Unchecking on every call fires _ShowPasswordToggle_Unchecked when the toggle was
            // checked, so a revealed password is hidden again after any selection or view change.
            _ShowPasswordToggle.IsChecked = false;

            // Fades only on an actual change, so repeated calls do not restart the animation.
            if (_ShowPasswordToggle.Visibility != newVisibility)
            {
                HelperFunctions.Control_AnimateFade(_ShowPasswordToggle, newVisibility);
            }
        }

        /// <summary>
        /// Forwards the chosen category and adjusts the add button; nothing happens when there is
        /// no OnFilterChanged subscriber.
        /// </summary>
        void _FilterCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (OnFilterChanged != null)
            {
                // Since && binds tighter than ||, the search box is cleared in two cases. One is
                // when the no-match text has this control's visibility. The other is when the main
                // window has search text and an entry other than the first (all categories) is
                // chosen.
                if (_DockNoMatchText.Visibility == this.Visibility || !String.IsNullOrEmpty(_MainWindow._SearchBoxText) && _FilterCombo.SelectedIndex != 0)
                    _SearchTextBox.Text = "";
                ComboBoxItem selectedCategory = _FilterCombo.SelectedItem as ComboBoxItem;
                OnFilterChanged(selectedCategory.Tag as ShortcutKind?);
                // The all-categories entry has a null Tag and falls to default, which shows the
                // generic add tool tip; Action and Folder hide the add button.
                switch (selectedCategory.Tag as ShortcutKind?)
                {
                    case ShortcutKind.Application:
                        _AddItems.ToolTip = Properties.Resources.txtPlusApplicationToolTip;
                        _AddItems.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case ShortcutKind.Action:
                    case ShortcutKind.Folder:
                        _AddItems.Visibility = System.Windows.Visibility.Collapsed; 
                        break;
                    default:
                        _AddItems.ToolTip = Properties.Resources.txtPlusToolTip;
                        _AddItems.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
                _QuickLaunchGrid.ReSortListView();
            }
        }

        /// <summary>
        /// Rebuilds the filter combo: first a selected all-categories entry with no Tag, then one
        /// entry per ShortcutKind with the kind as its Tag.
        /// </summary>
        public void LoadFilterCombo()
        {
            // Detached so that clearing the items and selecting index 0 do not run the handler; it
            // is reattached at the end.
            _FilterCombo.SelectionChanged -= new SelectionChangedEventHandler(_FilterCombo_SelectionChanged);
            _FilterCombo.Items.Clear();

            string categoryLabel = SyraRia.Properties.Resources.ResourceManager.GetString("EnumCategoryAll");
            ComboBoxItem catAllItem = new ComboBoxItem();
            catAllItem.Content = categoryLabel;
            _FilterCombo.Items.Add(catAllItem);
            _FilterCombo.SelectedIndex = 0;

            foreach (ShortcutKind kind in Enum.GetValues(typeof(ShortcutKind)))
            {
                // This kind is listed only when TrueAPI.OTPType is nonzero and the product type is
                // premium.
                if (kind == ShortcutKind.VeriSignVIP)
                {
                    if (TrueAPI.OTPType != 0 && _MainWindow.ProductType == BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_PREMIUM)
                    {
                        // The label is looked up as "EnumCategory" plus the kind name, for example
                        // "EnumCategoryFolder"; the kind name itself is used when no resource is
                        // found.
                        categoryLabel = Properties.Resources.ResourceManager.GetString("EnumCategory" + kind);
                        catAllItem = new ComboBoxItem();
                        if (String.IsNullOrEmpty(categoryLabel)) catAllItem.Content = kind.ToString();
                        else catAllItem.Content = categoryLabel;
                        catAllItem.Tag = kind;
                        _FilterCombo.Items.Add(catAllItem);
                    }
                }
                else
                {
                    categoryLabel = Properties.Resources.ResourceManager.GetString("EnumCategory" + kind);
                    catAllItem = new ComboBoxItem();
                    if (String.IsNullOrEmpty(categoryLabel)) catAllItem.Content = kind.ToString();
                    else catAllItem.Content = categoryLabel;
                    catAllItem.Tag = kind;
                    _FilterCombo.Items.Add(catAllItem);
                }
            }
            _FilterCombo.SelectionChanged += new SelectionChangedEventHandler(_FilterCombo_SelectionChanged);
        }

        /// <summary>
        /// After a resize, keeps the scroll position at the top for Dock and at the bottom for
        /// Grid, matching OnViewChangedCallback.
        /// </summary>
        void QuickLaunchControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (View == QuickLaunchControl.ViewState.Dock)
                _AnimatedScrollViewer.ScrollToTop();
            else _AnimatedScrollViewer.ScrollToBottom();
        }

        /// <summary>
        /// Restores the reveal label and stops the grid from showing passwords.
        /// </summary>
        void _ShowPasswordToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            _RevealPasswordText.Visibility = System.Windows.Visibility.Visible;
            _HidePasswordText.Visibility = System.Windows.Visibility.Collapsed;
            _QuickLaunchGrid.ShowPassword = false;
        }

        /// <summary>
        /// Passwords are revealed only after TrueAPI.GetAuthentication returns true; otherwise the
        /// labels and the grid's ShowPassword stay as they were.
        /// </summary>
        void _ShowPasswordToggle_Checked(object sender, RoutedEventArgs e)
        {
            if (_MainWindow.TrueAPI.GetAuthentication())
            {

                _RevealPasswordText.Visibility = System.Windows.Visibility.Collapsed;
                _HidePasswordText.Visibility = System.Windows.Visibility.Visible;
                _QuickLaunchGrid.ShowPassword = true;
            }
        }

        /// <summary>
        /// Switches to Grid and shows the dock image and tool tip, which offer the way back to the
        /// dock view.
        /// </summary>
        void _ShowViewToggle_Checked(object sender, RoutedEventArgs e)
        {
            View = ViewState.Grid;
            HelperFunctions.FocusElement(_DockImage);
            _GridImage.Visibility = System.Windows.Visibility.Collapsed;
            _DockImage.Visibility = System.Windows.Visibility.Visible;
            _ShowViewToggle.ToolTip = Properties.Resources.txtDockToolTip;
        }

        /// <summary>
        /// Reverse of _ShowViewToggle_Checked: returns to Dock and offers the grid image and tool
        /// tip.
        /// </summary>
        void _ShowViewToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            View = ViewState.Dock;
            HelperFunctions.FocusElement(_GridImage);
            _GridImage.Visibility = System.Windows.Visibility.Visible;
            _DockImage.Visibility = System.Windows.Visibility.Collapsed;
            _ShowViewToggle.ToolTip = Properties.Resources.txtGridToolTip;
        }

        /// <summary>
        /// Adds an item according to the selected category. Application opens an executable picker;
        /// any other value, including null for all categories, opens the website dialog.
        /// </summary>
        void AddWebsite_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem selectedCategory = _FilterCombo.SelectedItem as ComboBoxItem;
            switch (selectedCategory.Tag as ShortcutKind?)
            {
                default:
                    {
                        Dialogs.AddWebsite addSiteDialog = new Dialogs.AddWebsite();
                        Nullable<bool> result = addSiteDialog.ShowDialog();
                        // Only a null result returns here; both true and false go on to refresh
                        // and re-sort the list and re-run an active search.
                        if (!result.HasValue) return;
                        _MainWindow.UpdateQuickLaunchList();
                        _QuickLaunchGrid.ReSortListView();
                        if (!String.IsNullOrEmpty(_SearchTextBox.Text))
                            _SearchTextBox.RaiseSearchEvent();
                    }
                    break;
                case ShortcutKind.Application:
                    {
                        System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
                        dialog.Multiselect = false;
                        dialog.Filter = "Executable Files(*.exe)|*.exe";
                        dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

                        if (dialog.ShowDialog(new SyraRia.Util.WindowWrapper(Application.Current.MainWindow))
                            == System.Windows.Forms.DialogResult.OK)
                        {
                            // The item points at the created shortcut file rather than at the
                            // chosen executable; an empty path stops the add.
                            string shortcutFullyQualifiedName = ShortcutItemList.CreateShortcutLnk(dialog.FileName);
                            if (String.IsNullOrEmpty(shortcutFullyQualifiedName)) return;
                            var fileName = System.IO.Path.GetFileNameWithoutExtension(dialog.FileName);
                            ShortcutItem item = new ShortcutItem();
                            item.Title = fileName;
                            item.Uri = new Uri(shortcutFullyQualifiedName);
                            item.Kind = ShortcutKind.Application;
                            // The flags from TrueAPI.MacroFinger are ORed into the item's existing
                            // MacroFinger value.
                            item.MacroFinger |= _MainWindow.TrueAPI.MacroFinger(item.UriString);
                            item.ThumbnailPath = System.IO.Path.GetFileName(shortcutFullyQualifiedName);
                            item.ThumbnailFileName = shortcutFullyQualifiedName;
                            item.UniqueID = Guid.NewGuid().ToString();
                            // The item is stored through TrueAPI and added to the main window's
                            // list before UpdateQuickLaunchList runs. The list is then re-sorted,
                            // and the search is re-run when the box has text, so the new item is
                            // filtered like the rest.
                            _MainWindow.TrueAPI.AddShortcut(item);
                            _MainWindow.QuickLaunchList.Add(item);
                            _MainWindow.UpdateQuickLaunchList();
                            _QuickLaunchGrid.ReSortListView();
                            if (!String.IsNullOrEmpty(_SearchTextBox.Text))
                                _SearchTextBox.RaiseSearchEvent();
                        }
                    }
                    break;
            }

        }

    }
}
