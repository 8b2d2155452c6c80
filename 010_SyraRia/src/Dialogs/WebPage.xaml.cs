using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;

using SyraRia.Util;
using SyraRia.URLupdater;



namespace SyraRia.Dialogs
{    
    /// <summary>
    /// Interaction logic for WebPage.xaml
    /// </summary>
    public partial class WebPage : DialogBase
    {
        private System.Windows.Forms.WebBrowser _webBrowser;
        
        public WebPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(WebPage_Loaded);
        }

        private void WebPage_Loaded(object sender, RoutedEventArgs e)
        {
            _webBrowser = new System.Windows.Forms.WebBrowser();
            _webBrowser.AllowWebBrowserDrop = false;
            _webBrowser.IsWebBrowserContextMenuEnabled = false;
            _webBrowser.ScriptErrorsSuppressed = true;
            _webBrowser.WebBrowserShortcutsEnabled = false;

            _webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(_webBrowser_DocumentCompleted);
            _webBrowser.ProgressChanged += new WebBrowserProgressChangedEventHandler(_webBrowser_ProgressChanged);

            string campaignID = "TSRenviniaStore";
                        
            // The plain text is "s;" followed by the campaign id and the UI culture name, joined
            // with semicolons, for example "s;TSRenviniaStore;en-US". It is encrypted before it goes
            // into the query string.
            string redirect = "s;" + campaignID + ";" + System.Globalization.CultureInfo.CurrentUICulture.ToString();

            _webBrowser.Url = new Uri("http://redirect.vendor.example/gather.aspx?data=" + RijndaelSimple.Encrypt(redirect));
                       
            // The browser is created and hosted only once the dialog has loaded, which puts it in
            // the WindowsFormsHost declared last in the grid, on top of the progress panel and the
            // overlay.
            _Host.Child = _webBrowser;
        }

        /// <summary>
        /// Web progress, update Progress bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _webBrowser_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            // Maximum is set before Value so the progress bar keeps the new value within the new
            // range.
            _Progress.Maximum = e.MaximumProgress;
            _Progress.Value = e.CurrentProgress;
        }

        /// <summary>
        /// Page loaded, show the overlay
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // This runs for every completed document, including frames, so the overlay can appear
            // before the whole page has finished.
            _Overlay.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
