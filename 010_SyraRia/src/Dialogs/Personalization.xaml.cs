using System.Windows;
using System.Windows.Controls;
using SyraRia.Properties;
using SyraRia.Util;

namespace SyraRia.Dialogs
{
    /// <summary>
    /// The user's settings that the service keeps (quick launch, fast user switching, sensor LEDs,
    /// website logon); each box writes its setting when it is changed.
    /// </summary>
    public partial class Personalization : DialogBase
    {
        public Personalization()
        {
            InitializeComponent();
            DataContext = Settings.Default;
        }

        // As enrollment and the main menu do: no quick launch for an unactivated product or an
        // expired trial, no website logon with no product or an expired trial (a setting already
        // on, shown when the dialog opens, stays as it is).
        private void Premium_Checked(object sender, RoutedEventArgs e)
        {
            BioLayConvert.TS_PRODUCT_TYPE type = (Application.Current.MainWindow as MainWindow).ProductType;
            if (IsLoaded && (type == BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL_EXPIRED || type == (sender == _QuickLaunchBox
                ? BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_UNACTIVATED : BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_NONE)))
                ((CheckBox)sender).IsChecked = false;
        }
    }
}
