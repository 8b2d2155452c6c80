using System.Windows;
using System.Windows.Controls;
using SyraRia.Data;
using SyraRia.Dialogs;

namespace SyraRia.Controls.QuickLaunch
{
    /// <summary>
    /// The quick-launch list as icons (the dock view of QuickLaunchControl). Shortcuts are dragged
    /// from here onto the fingers; a click on one, here or on a finger, opens its details.
    /// </summary>
    public partial class QuickLaunchDock : UserControl
    {
        /// <summary>
        /// True until the OTP whitelist file has been read, which happens once a session.
        /// </summary>
        public static bool firstTime = true;

        public delegate void RemovedMacroIcon();
        public static event RemovedMacroIcon OnRemovedMacroIcon;

        public delegate void EditItemDialogClosed();
        public event EditItemDialogClosed OnEditItemDialogClosed;

        public QuickLaunchDock()
        {
            InitializeComponent();

            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
                mainWindow.OnQuickLaunchListLoaded += quickLaunchList => _ItemsControl.ItemsSource = quickLaunchList.View;
        }

        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            HandleImageButtonClicked(sender);
        }

        public void HandleImageButtonClicked(object sender)
        {
            ShortcutItem item = (sender as FrameworkElement).DataContext as ShortcutItem;
            if (item == null)
                return;

            ShortcutItemDetail dialog = new ShortcutItemDetail();
            dialog.DataContext = item;
            dialog.ShowDialog();

            if (OnEditItemDialogClosed != null)
                OnEditItemDialogClosed();
        }

        /// <summary>
        /// Has every finger reload its shortcuts from the macros after a shortcut on one was removed.
        /// </summary>
        public void UpdatedMacro()
        {
            if (OnRemovedMacroIcon != null)
                OnRemovedMacroIcon();
        }
    }
}
