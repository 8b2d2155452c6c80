/*
 * Confirmation dialog whose OK and Cancel buttons set DialogResult to true or false, and which
 * hides two message elements when the main window reports no product type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyraRia.Dialogs
{
    public partial class WarningDeleteLast : DialogBase
    {
        private MainWindow _MainWindow;

        public WarningDeleteLast()
        {
            InitializeComponent();
            _MainWindow = Application.Current.MainWindow as MainWindow;

            // Only TS_PRODUCT_NONE collapses these elements; every other product type leaves them
            // as the markup defines.
            if (_MainWindow.ProductType == Util.BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_NONE)
            {
                _WarningMsg3.Visibility = System.Windows.Visibility.Collapsed;
                _Msg1.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        private void _Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The caller sees false here, and true from OK.
            DialogResult = false;
        }
        private void _OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

    }
}
