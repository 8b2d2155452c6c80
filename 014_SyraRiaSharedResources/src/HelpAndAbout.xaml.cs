/*
 * Provides a help-and-about control: a button opens a context menu whose items show an about
 * window, open localized HTML help, open an update window or start a purchase. Construction
 * applies localized strings and the user's stored theme, and UpdateTheme later swaps that theme
 * dictionary. The about and update windows are kept one at a time. Each is stored in a field and
 * reactivated on a repeated click, and its Closing handler unsubscribes and clears the field so
 * the next click builds a fresh one. Purchase clicks go to the PurchaseClicked callback when a
 * host has set it, and otherwise to a URL handler under the TBA_HOME install path.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using SyraRia.TBAUtilities;
using SyraRia.EDS;
using SyraRia.ENRL;

namespace SyraRia.SharedResources
{
    /// <summary>
    /// Interaction logic for HelpAndAbout.xaml
    /// </summary>
    public partial class HelpAndAbout : System.Windows.Controls.UserControl
    {
        private string m_strHelpSection;
        private Process m_psHelp;
        private AboutYourReaderPanel m_objAboutReaderPanel = null;
        private UpgradeSyraria m_UpgradeTS = null;

        public delegate void PurchaseClickedCallback(string productname);
        /// <summary>
        /// When a host sets this, purchase clicks pass it the product name "TSpremium" instead of
        /// launching the URL handler.
        /// </summary>
        public PurchaseClickedCallback PurchaseClicked = null;
        public bool MainWindowExist = false;

        /// <summary>
        /// Returns the user's UI language ID, which m_helpMenu_Click maps to a help folder name.
        /// </summary>
        [DllImport("Kernel32.dll")]
        internal static extern Int32 GetUserDefaultUILanguage();


        public HelpAndAbout()
        {
            InitializeComponent();
            
            m_strHelpSection = "SyraRia.Help.chm";
            m_HelpAndAboutButton.ToolTip = Mui.GetString(644);
            Mui.SetString(m_AboutText, 130);
            Mui.SetString(m_HelpText, 603);
            Mui.SetString(m_UpdateText, 708);
            m_PurchaseUpgrade.ToolTip = Mui.GetString(714);



            // An empty theme from the datastore falls back to "RenviNia", so a theme file name is
            // always formed.
            String theme = CEnrollmentDatastore.GetInstance().GetTheme(Environment.UserName, Environment.UserDomainName);
            if (theme == "")
                theme = "RenviNia";
            Uri resourceLocater = new Uri("/SyraRia.SharedResources;component/Themes/" + theme + ".xaml", UriKind.Relative);
            // Clearing first leaves only the theme dictionary just loaded in the merged list.
            if (Resources.MergedDictionaries.Count > 0)
                Resources.MergedDictionaries.Clear();

            // A theme name with no matching compiled resource makes LoadComponent throw, and the
            // constructor does not catch it.
            Resources.MergedDictionaries.Add(Application.LoadComponent(resourceLocater) as ResourceDictionary);
            GC.Collect();

            // With custom ID 6 or 7 the Updates item is collapsed, and m_Updates_Click repeats the
            // same check before opening anything.
            if (InstallationUtilities.GetCustomID() == 6 || InstallationUtilities.GetCustomID() == 7)
                m_Updates.Visibility = Visibility.Collapsed;
        }

        private void m_HelpAndAboutButton_Click(object sender, RoutedEventArgs e)
        {
            // Anchoring the menu to the whole control rather than the button decides where it pops
            // up.
            m_HelpAndAboutButton.ContextMenu.PlacementTarget = this as UIElement;
            m_HelpAndAboutButton.ContextMenu.IsOpen = true;
        }


        private void BtnClickAbout(object sender, RoutedEventArgs ev)
        {
            // Only one about window exists at a time, so a second click brings the existing one
            // forward.
            if (m_objAboutReaderPanel == null)
            {
                m_objAboutReaderPanel = new AboutYourReaderPanel();
                m_objAboutReaderPanel.Closing += new System.ComponentModel.CancelEventHandler(m_objAboutReaderPanel_Closing);
                m_objAboutReaderPanel.Show();
            }
            else
            {
                m_objAboutReaderPanel.Activate();
            }
        }

        void m_objAboutReaderPanel_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaching and nulling the field lets the next About click build a new window instead
            // of activating a closed one.
            m_objAboutReaderPanel.Closing -= new System.ComponentModel.CancelEventHandler(m_objAboutReaderPanel_Closing);
            m_objAboutReaderPanel = null;
        }

        public void m_helpMenu_Click(Object sender, RoutedEventArgs e)
        {
            Int32 UserUILanguage = GetUserDefaultUILanguage();
            String locale = "en-us";
            Int32 lang = 0;
            // Exact IDs are matched first, and any other ID falls back to a match on its low byte.
            switch (UserUILanguage)
            {
                case 1028: locale = "zh_TW"; break;
                case 1029: locale = "cs_CZ"; break;
                case 1030: locale = "da_DK"; break;
                case 1031: locale = "de_DE"; break;
                case 1033: locale = "en-us"; break;
                case 1035: locale = "fi_FI"; break;
                case 1036: locale = "fr_FR"; break;
                case 1040: locale = "it_IT"; break;
                case 1041: locale = "ja_JP"; break;
                case 1042: locale = "ko_KR"; break;
                case 1043: locale = "nl_NL"; break;
                case 1044: locale = "no_NO"; break;
                case 1049: locale = "ru_RU"; break;
                case 1053: locale = "sv_SE"; break;
                case 2052: locale = "zh_CN"; break;
                case 2070: locale = "pt_PT"; break;
                case 1046: locale = "pt_PT"; break;
                case 3082: locale = "es_ES"; break;
                // For example, 0x0C07 & 0xFF = 0x07 gives "de_DE", and a low byte matching no case
                // gives "en-us".
                default: lang = UserUILanguage & 0xFF;
                    switch (lang)
                    {
                        case 0x04:
                            locale = "zh_TW";
                            break;
                        case 0x05:
                            locale = "cs_CZ";
                            break;
                        case 0x06:
                            locale = "da_DK";
                            break;
                        case 0x07:
                            locale = "de_DE";
                            break;
                        case 0x09:
                            locale = "en-us";
                            break;
                        case 0x0A:
                            locale = "es_ES";
                            break;
                        case 0x0B:
                            locale = "fi_FI";
                            break;
                        case 0x0C:
                            locale = "fr_FR";
                            break;
                        case 0x10:
                            locale = "it_IT";
                            break;
                        case 0x11:
                            locale = "ja_JP";
                            break;
                        case 0x12:
                            locale = "ko_KR";
                            break;
                        case 0x13:
                            locale = "nl_NL";
                            break;
                        case 0x14:
                            locale = "no_NO";
                            break;
                        case 0x19:
                            locale = "ru_RU";
                            break;
                        case 0x1D:
                            locale = "sv_SE";
                            break;
                        case 0x16:
                            locale = "pt_PT";
                            break;
                        default: locale = "en-us";
                            break;
                    }
                    break;
            }
            CRegistryServices cRegistryServices = new CRegistryServices();
            // TBA_HOME is joined to "help\\" with no separator added, so a value of <home>\ with
            // locale fr_FR gives <home>\help\fr_FR\index.html.
            string TBA_HOME_Path = cRegistryServices.GetValue(0, "Software\\SyraRia", "TBA_HOME");
            // A missing or empty TBA_HOME, or a missing index.html, makes the click do nothing.
            if (TBA_HOME_Path != null && TBA_HOME_Path != "")
            {
                TBA_HOME_Path = TBA_HOME_Path + "help\\" + locale + "\\index.html";
                if (File.Exists(TBA_HOME_Path))
                {
                    // Process.Start on an .html path opens it with the shell's associated program.
                    Process.Start(TBA_HOME_Path);
                }
            }

        }

        private void m_Updates_Click(object sender, RoutedEventArgs e)
        {
            if (m_UpgradeTS == null)
            {
                // Besides this control's own field, the static IsUpdateWindowExist check declines
                // to open a window while it reports true, and custom IDs 6 and 7 block it as in
                // the constructor.
                if (!UpgradeSyraria.IsUpdateWindowExist() && InstallationUtilities.GetCustomID() != 6 && InstallationUtilities.GetCustomID() != 7)
                {
                        m_UpgradeTS = new UpgradeSyraria();
                        m_UpgradeTS.Closing += new System.ComponentModel.CancelEventHandler(m_UpgradeTS_Closing);
                        m_UpgradeTS.Show();
                }
            }
            else
            {
                m_UpgradeTS.Activate();
            }
        }

        void m_UpgradeTS_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Same cleanup as for the about window, so the next Updates click creates a new
            // window.
            m_UpgradeTS.Closing -= new System.ComponentModel.CancelEventHandler(m_UpgradeTS_Closing);
            m_UpgradeTS = null;
        }

        private void m_PurchaseUpgrade_Click(object sender, RoutedEventArgs e)
        {
            if (PurchaseClicked != null)
            {
                PurchaseClicked("TSpremium");
            }
            else
            {
 
                try{
                    // Any exception in this lookup is swallowed, including a missing SyraRia
                    // key, so the click then does nothing.
                    RegistryKey m_Keyroot = Registry.LocalMachine.OpenSubKey("Software").OpenSubKey("SyraRia");
                    // A missing TBA_HOME value returns null and skips the launch without raising
                    // an exception.
                    string Path = (string)m_Keyroot.GetValue("TBA_HOME");

                    if (Path != null)
                    {
                        // Here the path is joined with an explicit backslash, unlike the help
                        // path.
                        Process m_Process = new Process();
                        m_Process.StartInfo = new ProcessStartInfo(
                            Path + "\\SyraRiaURLHandler.exe");
                        m_Process.StartInfo.Arguments = "\"ts://storepurchase TSpremium\"/";
                        m_Process.Start();
                    }
                }catch(Exception){
 

                }
            }
        }


        public bool IsMenuOpening()
        {
            // Lets callers check whether the help menu is open at this moment.
            return m_HelpAndAboutButton.ContextMenu.IsOpen;
        }

        public void SetPurchseUpgradeToHide()
        {
            m_PurchaseUpgrade.Visibility = Visibility.Collapsed;
        }

        public void SetPurchseUpgradeToVisible()
        {
            m_PurchaseUpgrade.Visibility = Visibility.Visible;
        }

        public void SetPurchaseUpgradeToAppStore()
        {
            // The AppStore and Purchase variants both set tooltip string 714 and show the button,
            // while SetPurchseUpgradeToVisible leaves the tooltip unchanged.
            m_PurchaseUpgrade.ToolTip = Mui.GetString(714);
            m_PurchaseUpgrade.Visibility = Visibility.Visible;
        }

        public void SetPurchaseUpgradeToPurchase()
        {
            m_PurchaseUpgrade.ToolTip = Mui.GetString(714);
            m_PurchaseUpgrade.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// An empty argument reloads the user's stored theme, with the same "RenviNia" fallback as
        /// the constructor.
        /// </summary>
        public void UpdateTheme(string m_theme)
        {
            // Only String.Empty triggers the lookup, and any other value is used as given for the
            // theme file name.
            if(m_theme == String.Empty)
            {
                m_theme = CEnrollmentDatastore.GetInstance().GetTheme(Environment.UserName, Environment.UserDomainName);
                if (m_theme == "")
                    m_theme = "RenviNia";
            }

            Uri resourceLocater = new Uri("/SyraRia.SharedResources;component/Themes/" + m_theme + ".xaml", UriKind.Relative);
            
            if (Resources.MergedDictionaries.Count > 0)
                Resources.MergedDictionaries.Clear();

            Resources.MergedDictionaries.Add(Application.LoadComponent(resourceLocater) as ResourceDictionary);
            GC.Collect();
        }
    }
}
