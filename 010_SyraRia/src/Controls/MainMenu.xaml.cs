/*
 * Runs the application's main menu. It shows or hides entries according to the main window's
 * product type and sensor state, and it handles each menu command: opening dialogs, playing
 * tutorial videos in the main window's detail viewer, opening the web store and local help in a
 * browser, checking for updates and printing. ResetMenuItems stores the application's main window
 * in _MainWindow, and most handlers use that field, so it must run before them. After a license
 * activation that yields premium, the product type is read again and the menu is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

using SyraRia.Dialogs;
using SyraRia.Util;
using ProfileManagement;
using SyraRia.URLupdater;

namespace SyraRia.Controls
{
    /// <summary>
    /// Interaction logic for MainMenu.xaml
    /// </summary>
    public partial class MainMenu : UserControl
    {
        /// <summary>
        /// Set only by ResetMenuItems, not by the constructor, so it stays null until that call and
        /// any handler that uses it will throw before then.
        /// </summary>
        MainWindow _MainWindow = null;

        public MainMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Applies three rules: no product or an expired trial hides add-website, launch and print;
        /// the activation entry shows only for a trial or an expired trial; more help is hidden
        /// only when there is no product. For example, an expired trial hides add-website, launch
        /// and print, and shows both activation and more help.
        /// </summary>
        public void ResetMenuItems()
        {
            // The as cast gives null when the main window is not a MainWindow, and the next line
            // would then throw.
            this._MainWindow = Application.Current.MainWindow as MainWindow;
            if ((this._MainWindow.ProductType == BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_NONE) || (BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL_EXPIRED == this._MainWindow.ProductType))
            {
                this._AddWebsiteMenu.Visibility = System.Windows.Visibility.Collapsed;
                this._LaunchMenu.Visibility = System.Windows.Visibility.Collapsed;
                this._PrintMenu.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this._AddWebsiteMenu.Visibility = System.Windows.Visibility.Visible;
                this._LaunchMenu.Visibility = System.Windows.Visibility.Visible;
                this._PrintMenu.Visibility = System.Windows.Visibility.Visible;
            }


            if ((BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL != this._MainWindow.ProductType) && (BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL_EXPIRED != this._MainWindow.ProductType))
            {
                this._MenuItemActivateLicense.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // The header joins the purchase and activate-license resource texts with " / ".
                StringBuilder caption = new StringBuilder();
                caption.AppendFormat("{0} / {1}", SyraRia.Properties.Resources.txtPurchase, SyraRia.Properties.Resources.txtActivateLicense);
                this._MenuItemActivateLicense.Header = caption.ToString();
                this._MenuItemActivateLicense.Visibility = System.Windows.Visibility.Visible;
            }

            if (this._MainWindow.ProductType == BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_NONE)
            {
                this._MenuItemMoreHelp.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this._MenuItemMoreHelp.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void Personalization_Click(Object sender, RoutedEventArgs e)
        {
            Personalization personDialog = new Personalization();

            personDialog.ShowDialog();
        }

        private void HowToLaunch_Click(Object sender, RoutedEventArgs e)
        {
            // The static sensor flag chooses between the biometric and the sensorless version of
            // the tutorial video.
            if (MainWindow._sensorConnected)
                this._MainWindow._DetailViewer.PlayMedia("Resources\\Video\\QuickLaunch.wmv");
            else
                this._MainWindow._DetailViewer.PlayMedia("Resources\\Video\\QuickLaunchBioLess.wmv");
        }

        private void HowToAdd_Click(Object sender, RoutedEventArgs e)
        {
            if (MainWindow._sensorConnected)
                this._MainWindow._DetailViewer.PlayMedia("Resources\\Video\\AddWebsite.wmv");
            else
                this._MainWindow._DetailViewer.PlayMedia("Resources\\Video\\AddWebsiteBioLess.wmv");
        }

        private void HowToEnroll_Click(Object sender, RoutedEventArgs e)
        {
            // GetDeviceInfo fills info from the device, and a description that contains "Mini"
            // (case-sensitive) selects the mini enrollment video.
            BioLayConvert.sBIO_DEVICE_UNIT_INORMATION info;
            BioLayConvert.GetDeviceInfo(out info);
            if (info.deviceDescription.Contains("Mini"))
                this._MainWindow._DetailViewer.PlayMedia("Resources\\Video\\mini.wmv");
            else
                this._MainWindow._DetailViewer.PlayMedia("Resources\\Video\\Enrollment.wmv");
        }

        private void About_Click(Object sender, RoutedEventArgs e)
        {
            AboutBox abox = new AboutBox();

            abox.ShowDialog();
        }

        private void ActivateLicense_Click(Object sender, RoutedEventArgs e)
        {
            var dialog = new ActivateLicense();
            var dialogResult = dialog.ShowDialog();
            // Only a true dialog result goes on; false or no result (for example, the dialog is
            // closed) does nothing.
            if (dialogResult.GetValueOrDefault() && dialogResult.HasValue)
            {
                // go to premium privilege mode
                this._MainWindow.View = MainWindow.ViewState.PreLaunch;
                // The view passes through PreLaunch before it is set to Launch, not set to Launch
                // directly.
                this._MainWindow.View = MainWindow.ViewState.Launch;

                // update product type dependent
                byte[]  tmp = new byte[32];
                int length = 32;
                // A 32-byte buffer and its length are passed by reference, but only the call's
                // return value is used, cast to the product-type enum.
                this._MainWindow.ProductType = (BioLayConvert.TS_PRODUCT_TYPE)(BioLayConvert.GetProductType(tmp, ref length));
                // Only a premium result shows the success message, applies the default premium
                // settings, refreshes the VIP category and rebuilds the menu; any other result
                // changes nothing beyond the layout update.
                if (BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_PREMIUM == this._MainWindow.ProductType)
                {
                    MessageBoxEx msgBoxEx = new MessageBoxEx();

                    msgBoxEx.SetTextAndIcon(SyraRia.Properties.Resources.txtActivationSuccessful, Application.Current.MainWindow.Title
                        , System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    msgBoxEx.ShowDialog();

                    //Set default premium feature settings if needed.
                    this._MainWindow.defaultPremiumSetting();

                    this._MainWindow.UpdateVIPCatagory();

                    // The rebuild now sees premium, which is not a trial, so the activation entry
                    // is hidden and add-website, launch and print are shown.
                    this.ResetMenuItems();


                }

                this.UpdateLayout();
            }
        }

        private void WebStore_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                string encString = "tsEvritraStore";   // selling site's code

                // The payload has the form "s;<code>;<UI culture>". For a de-DE UI it becomes
                // "s;tsEvritraStore;de-DE", which is then encrypted and appended as the data query
                // parameter.
                encString = "s;" + encString + ";" + Thread.CurrentThread.CurrentUICulture.ToString();
                ProcessStartInfo pInfo1 = new ProcessStartInfo("http://redirect.renvinia.example/gather.aspx?data=" + RijndaelSimple.Encrypt(encString));

                pInfo1.CreateNoWindow = false;
                pInfo1.WindowStyle = ProcessWindowStyle.Maximized;
                Process.Start(pInfo1);
            }
            catch (Win32Exception win32ex)
            {
                // Process.Start throws Win32Exception when no program can open the URL; that is
                // logged and a default-browser warning is shown. Other exception types are not
                // caught here.
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Error, string.Format("{0} in launching web store", win32ex.ToString()));
                MessageBoxEx msgBoxEx = new MessageBoxEx();

                msgBoxEx.SetTextAndIcon(SyraRia.Properties.Resources.txtSetDefaultBrowserWarning, Application.Current.MainWindow.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                msgBoxEx.ShowDialog();
            }
        }

        private void Updates_Click(Object sender, RoutedEventArgs e)
        {
            this._MainWindow.CheckSoftwareUpdate(false);
        }

        private delegate void PrintDelegate();

        private void PrintAll_Click(Object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues printing on the dispatcher, so the click handler returns before
            // printing begins.
            this.Dispatcher.BeginInvoke(new PrintDelegate(this.PrintWebsites));
        }

        /// <summary>
        /// Prints out the synchronized passwords and user identity cards
        /// </summary>
        private void PrintWebsites()
        {
            this._MainWindow.PrintWebShortcutItems();
        }

        /// <summary>
        /// Make file path appropriate for the current UI culture:
        /// tries the culture, then its parent, then a fallback language
        /// (es for the regional languages of Spain).
        /// </summary>
        private static string GetFilePathForCurrentCulture(string strFormat)
        {
            //current culture
            string strFilepath = string.Format(strFormat, CultureInfo.CurrentUICulture.Name);

            //current parent
            if (!File.Exists(strFilepath))
            {
                // strFormat must contain a {0} placeholder. For de-AT, the de-AT path is tried
                // first and then the de path.
                strFilepath = string.Format(strFormat, CultureInfo.CurrentUICulture.Parent.Name);
            }

            if (!File.Exists(strFilepath))
            {
                //take system neutral child or culture's parent
                string strLang = (CultureInfo.CurrentUICulture.IsNeutralCulture) ? CultureInfo.CurrentUICulture.Name : CultureInfo.CurrentUICulture.Parent.Name;
                if (strLang.ToLower() == "gl" || strLang.ToLower() == "gl-ES" || strLang.ToLower() == "eu" || strLang.ToLower() == "eu-ES" || strLang.ToLower() == "ca" || strLang.ToLower() == "ca-ES")
                {
                    // Example: for ca-ES, when neither the ca-ES nor the ca file exists, the
                    // parent ca is mapped to es and the es path is returned.
                    strLang = "es";
                }
                else if (strLang.ToLower() == "pt")
                {
                    // Portuguese returns to the full culture name, so pt-BR and pt-PT keep
                    // distinct paths.
                    strLang = CultureInfo.CurrentUICulture.Name;
                }

                strFilepath = string.Format(strFormat, strLang);
            }
            // The returned path may not exist; callers check it and fall back further.
            return strFilepath;
        }

        private void MoreHelp_Click(Object sender, RoutedEventArgs e)
        {
            LaunchHelp();
        }
        /// <summary>
        /// Static so that it can also be called without a menu instance. It finds the install
        /// directory, picks a help index page by sensor state and culture, and opens it with the
        /// associated program.
        /// </summary>
        public static void LaunchHelp()
        {
            try
            {
                // open default browser for help
                RegistryKey AppRegKey = Registry.LocalMachine.OpenSubKey("Software\\RenviNia\\SyraRia");
                if (AppRegKey != null)
                {
                    // The home value is joined directly with "Help\...", so it must end with a
                    // path separator.
                    string home = Convert.ToString(AppRegKey.GetValue("TBA_HOME"));
                    // When the registry key or the TBA_HOME value is missing or empty, the method
                    // does nothing and shows no message.
                    if (((home != null) && (home != "")))
                    {
                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Software\\RenviNia\\SyraRia\\TBA_HOME found");

                        string helphtmlfile;
                        // With a sensor, the order is culture help and then en-US help. Without a
                        // sensor, it is the sensorless culture help, then the regular culture
                        // help, then sensorless en-US, then regular en-US.
                        if (MainWindow._sensorConnected)
                        {
                            helphtmlfile = GetFilePathForCurrentCulture(home + @"Help\{0}_help\index.html");
                            if (!File.Exists(helphtmlfile))
                            {
                                helphtmlfile = home + @"Help\en-US_help\index.html";
                            }
                        }
                        else
                        {
                            helphtmlfile = GetFilePathForCurrentCulture(home + @"Help_NoBio\{0}_help\index.html");
                            if (!File.Exists(helphtmlfile))
                            {
                                // later versions of help directory might not have a separate NoBio dir
                                helphtmlfile = GetFilePathForCurrentCulture(home + @"Help\{0}_help\index.html");
                            }

                            if (!File.Exists(helphtmlfile))
                            {
                                helphtmlfile = home + @"Help_NoBio\en-US_help\index.html";
                                if (!File.Exists(helphtmlfile))
                                {
                                    helphtmlfile = home + @"Help\en-US_help\index.html";
                                }
                            }
                        }

                        // When no candidate exists, nothing is opened and no message is shown.
                        if (File.Exists(helphtmlfile))
                        {
                            // If the current user has no Progid under the .html UserChoice key,
                            // one is written before launching. If access is denied, that is logged
                            // and the launch still goes ahead.
                            RegistryKey UserChoiceKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.html\\UserChoice");
                            if (UserChoiceKey == null)
                                UserChoiceKey = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.html\\UserChoice");
                            if (UserChoiceKey != null)
                            {
                                if (UserChoiceKey.GetValue("Progid") == null)
                                {
                                    try
                                    {
                                        UserChoiceKey.SetValue("Progid", "IE.AssocFile.HTM");
                                    }
                                    catch (UnauthorizedAccessException uaex)
                                    {
                                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Error, "MainMenu.LaunchHelp", "threw", uaex);
                                    }
                                }
                                // The key is closed before launching in both branches. When the
                                // key can be neither opened nor created, the file is still opened.
                                UserChoiceKey.Close();

                                // Process.Start on a file path opens it with its associated
                                // program. A Win32Exception from this call is caught below and
                                // shows the default-browser warning.
                                Process.Start(helphtmlfile);
                            }
                            else
                            {
                                Process.Start(helphtmlfile);
                            }
                        }
                    }
                }
            }
            catch (Win32Exception win32ex)
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Error, "MainMenu.MoreHelp_Click", "threw", win32ex);

                MessageBoxEx msgBoxEx = new MessageBoxEx();

                msgBoxEx.SetTextAndIcon(SyraRia.Properties.Resources.txtSetDefaultBrowserWarning, Application.Current.MainWindow.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                msgBoxEx.ShowDialog();
            }
        }

        private void MenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            bool haveitems = false;

            // The loop stops at the first quick-launch item that is not an application, action or
            // folder and has an identity card. An empty list or no such item disables print.
            foreach (Data.ShortcutItem sItem in this._MainWindow.QuickLaunchList)
            {
                if (sItem.Kind != Data.ShortcutKind.Application && sItem.Kind != Data.ShortcutKind.Action && sItem.Kind != Data.ShortcutKind.Folder)
                {
                    if (sItem.HasIdentityCard)
                    {
                        haveitems = true;
                        break;
                    }
                }
            }

            if (haveitems)
                this._PrintMenu.IsEnabled = true;
            else
                this._PrintMenu.IsEnabled = false;
        }

        private void MenuItem_SubmenuOpened_1(object sender, RoutedEventArgs e)
        {
            // This runs each time the submenu opens, so the enrollment video entry follows the
            // current sensor state.
            if (!MainWindow._sensorConnected)
            {
                this._EnrollVedio.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this._EnrollVedio.Visibility = System.Windows.Visibility.Visible;
            }
        }

    }
}
