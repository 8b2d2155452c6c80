/*
 * Shows identity values read from the main window's TrueAPI adapter: the constructor fills the CID
 * box once, and each button click fills the OTP box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using SyraRia.Util;
using SyraRia.Properties;


namespace SyraRia.Dialogs
{
    /// <summary>
    /// Interaction logic for VIP.xaml
    /// </summary>
    public partial class VIP : DialogBase
    {
        #region Private Members

        private MainWindow _MainWindow;

        #endregion

        #region Public Members

        public VIP()
        {
            InitializeComponent();

            _MainWindow = Application.Current.MainWindow as MainWindow;
            _CID.Text = _MainWindow.TrueAPI.GetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_CID);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _OTP.Text = _MainWindow.TrueAPI.GetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_OTP);
            // An empty or null OTP falls back to the VP_IDENTITY property, so the box shows
            // whichever of the two has a value.
            if (String.IsNullOrEmpty(_OTP.Text))
                _OTP.Text = _MainWindow.TrueAPI.GetIdentityProperty(TrueAPIAdapter.TA_Identity_Property.PROPERTY_TYPE_VP_IDENTITY);
        }
        #endregion
    }
}
