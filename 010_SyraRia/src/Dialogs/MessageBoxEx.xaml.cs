/*
 * Shows a modal WPF message dialog with the given text and title, OK or Yes/No buttons and a
 * system icon. Callers set the content through SetTextAndIcon before showing it, and each button's
 * click handler sets DialogResult, which closes the window.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Drawing;

namespace SyraRia.Dialogs
{
    /// <summary>
    /// Interaction logic for MessageBoxEx.xaml
    /// </summary>
    public partial class MessageBoxEx : DialogBase
    {
        public MessageBoxEx()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only OK and YesNo make buttons visible; any other button set leaves the buttons as the
        /// markup declares them.
        /// </summary>
        public void SetTextAndIcon(string text, string title, MessageBoxButton msgBtns, MessageBoxImage msgBoxIcon)
        {
            Title                   = title;
            _MsgText.Text           = text;

            if (msgBtns == MessageBoxButton.OK)
            {
                _OK.Visibility      = Visibility.Visible;
            }
            else if (msgBtns == MessageBoxButton.YesNo)
            {
                _Yes.Visibility     = Visibility.Visible;
                _No.Visibility      = Visibility.Visible;
            }

            BitmapSource icon       = null;
            // Warning stays the icon for any image value the switch does not list, such as None.
            Icon         defaultIcon= SystemIcons.Warning;            
            switch (msgBoxIcon)
            {
                case MessageBoxImage.Warning:       
                    defaultIcon     = SystemIcons.Exclamation;
                    break;

                case MessageBoxImage.Information:   
                    defaultIcon     = SystemIcons.Information;
                    break;

                case MessageBoxImage.Question:      
                    defaultIcon     = SystemIcons.Question;
                    break;

                case MessageBoxImage.Error:         
                    defaultIcon     = SystemIcons.Error;
                    break;
            }

            // An empty rectangle converts the whole icon, at its native size, into a WPF image.
            icon                    = Imaging.CreateBitmapSourceFromHIcon(defaultIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            if (icon != null)
            {
                _Image.Source       = icon;
            }
        }

        /// <summary>
        /// Yes and OK both report true; No reports false.
        /// </summary>
        private void _Yes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult            = true;
        }

        private void _OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult            = true;
        }

        private void _No_Click(object sender, RoutedEventArgs e)
        {
            DialogResult            = false;
        }
    }
}
