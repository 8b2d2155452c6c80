using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Threading;
using System.Diagnostics;
using System.Windows.Threading;

using NLog;

using SyraRia.SysInfo;
using SyraRia.EDS;
using SyraRia.ENRL;
using SyraRia.TBAUtilities;

namespace SyraRia.SharedResources
{
    public partial class UpgradeSyraria : Window
    {
        private const string checkboxNamePrefix = "FeatureCheckBox";
        private static Dispatcher m_primaryDispatcher;
        private static UpgradeSyraria m_pThisWindow;
        private static Logger m_objLogger = null;
        private ManualResetEvent m_UpdateEvent;
        private bool m_IsNewUpdateExist;
        private DelegateNotifyCallBack m_CallBack = new DelegateNotifyCallBack(UpdateCallBack);
        private List<string> m_strSelectedUpdateList = new List<string>();

#pragma warning disable 0067
        public delegate void DelegateNotifyCallBack(int iStauts, String data);
#pragma warning restore 0067

        private enum ErrorUpdate
        {
            ERROR_RETURNUPDATE = 0,
            ERROR_NOUPDATE = 1,
            ERROR_NOCONNECTION = 2,
            ERROR_SERVER = 3,
            ERROR_FILENOTFOUND = 4,
            ERROR_COPYFILE = 5,
            ERROR_DOWNLOADFILE = 6,
            ERROR_DELETEFILE = 7,
            ERROR_RUNFILE = 8,
            ERROR_CLOSEAPP = 9,
            ERROR_FILECORRUPT = 10,
            ERROR_NONEWVERSION = 11,
            ERROR_WRITEFILE = 12,
            ERROR_UNZIPFILE = 13,
            ERROR_PROTECTION = 14,
            ERROR_POSTCONFIGURATION = 15,
            ERROR_NODISKSPACE = 16,
            ERROR_UNKNOWN = 17,
            INFO_DOWNLOADSTART = 1000,
            INFO_DOWNLOADCOMPLETE = 1001,
            INFO_DOWNLOADPROGRESS = 1002,
            INFO_DOWLOADTOTALPROGRESS = 1003,
            INFO_INSTALLER_LAUNCHED = 1004,
        };

        public ManualResetEvent UpdateEvent
        {
            get { return m_UpdateEvent; }
        }

        public bool IsNewUpdateExist
        {
            set { m_IsNewUpdateExist = value; }
            get { return m_IsNewUpdateExist; }
        }

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
#if AMD64
        [DllImport("SyraRia.AutoSoftwareUpdate.dll")]
#else
        [DllImport("SyraRia.AutoSoftwareUpdate.dll")]
#endif
        internal static extern int ASU_Initialize(DelegateNotifyCallBack delCallBack, Object context);

#if AMD64
        [DllImport("SyraRia.AutoSoftwareUpdate.dll")]
#else
        [DllImport("SyraRia.AutoSoftwareUpdate.dll")]
#endif
        internal static extern void ASU_CheckForUpdate(string param);

#if AMD64
        [DllImport("SyraRia.AutoSoftwareUpdate.dll")]
#else
        [DllImport("SyraRia.AutoSoftwareUpdate.dll")]
#endif
        internal static extern void ASU_DownloadUpdate(string param);

#if AMD64
        [DllImport("SyraRia.AutoSoftwareUpdate.dll")]
#else
        [DllImport("SyraRia.AutoSoftwareUpdate.dll")]
#endif
        internal static extern void ASU_Uninitialize();

        private static void UpdateCallBack(int iStatus, string context)
        {
            try
            {
                switch ((ErrorUpdate)iStatus)
                {
                    case ErrorUpdate.ERROR_RETURNUPDATE:
                        if (m_objLogger != null) m_objLogger.Trace("There is update.");
                        m_pThisWindow.IsNewUpdateExist = true;
                        SetUpdateTime();
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDQUERYSERVER, iStatus, context);
                        break;
                    case ErrorUpdate.ERROR_NOUPDATE:
                        if (m_objLogger != null) m_objLogger.Trace("There is no update.");
                        m_pThisWindow.IsNewUpdateExist = false;
                        SetUpdateTime();
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDUPDATE_NOUPDATE, iStatus, "");
                        break;
                    case ErrorUpdate.ERROR_NOCONNECTION:
                        if (m_objLogger != null) m_objLogger.Trace(context);
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDUPDATE_FAIL, iStatus, Mui.GetString(MuiKey.ERROR_COULDNOTVERIFY));
                        break;
                    case ErrorUpdate.ERROR_SERVER:
                        if (m_objLogger != null) m_objLogger.Trace("Failed to connect with the update server");
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDUPDATE_FAIL, iStatus, Mui.GetString(MuiKey.ERROR_COULDNOTVERIFY));
                        break;
                    case ErrorUpdate.ERROR_FILENOTFOUND:
                        if (m_objLogger != null) m_objLogger.Trace("cannot find file.");
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDUPDATE_FAIL, iStatus, Mui.GetString(MuiKey.UPDATE_DOWNLOADfAILS));
                        break;
                    case ErrorUpdate.ERROR_DOWNLOADFILE:
                        if (m_objLogger != null) m_objLogger.Trace("Fail to Download File");
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDUPDATE_FAIL, iStatus, Mui.GetString(MuiKey.UPDATE_DOWNLOADfAILS));
                        break;
                    case ErrorUpdate.ERROR_DELETEFILE:
                        if (m_objLogger != null) m_objLogger.Trace("Fail to Delete File");
                        break;
                    case ErrorUpdate.ERROR_RUNFILE:
                        if (m_objLogger != null) m_objLogger.Trace("Fail to Run File");
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDUPDATE_FAIL, iStatus, Mui.GetString(MuiKey.UPDATE_runuFILEFAILS));    
                        break;
                    case ErrorUpdate.ERROR_CLOSEAPP:
                        if (m_objLogger != null) m_objLogger.Trace("Fail to Close Application");
                        break;
                    case ErrorUpdate.ERROR_FILECORRUPT:
                        if (m_objLogger != null) m_objLogger.Trace("File downloaded success, but the file is not a valid update file");
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDUPDATE_FAIL, iStatus, Mui.GetString(MuiKey.UPDATE_runuFILEFAILS));
                        break;
                    case ErrorUpdate.ERROR_NODISKSPACE:
                        if (m_objLogger != null) m_objLogger.Trace("Not enough free disk space to install update components");
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDUPDATE_FAIL, iStatus, Mui.GetString(MuiKey.UPDATE_INSTALLfAILSNOSPACE));
                        break;
                    case ErrorUpdate.ERROR_WRITEFILE:
                        if (m_objLogger != null) m_objLogger.Trace("Fail to Write File");
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDUPDATE_FAIL, iStatus, Mui.GetString(MuiKey.UPDATE_DOWNLOADfAILS));    
                        break;
                    case ErrorUpdate.INFO_DOWNLOADSTART:
                        if (m_objLogger != null) m_objLogger.Trace("Download start.");
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_STARTDOWNLOAD, iStatus, "");
                        break;
                    case ErrorUpdate.INFO_DOWNLOADCOMPLETE:
                        if (m_objLogger != null) m_objLogger.Trace("Download end.");
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_ENDDOWNLOAD, iStatus, "");
                        break;
                    case ErrorUpdate.INFO_DOWNLOADPROGRESS:
                        if (m_objLogger != null) m_objLogger.Trace("INFO_DOWNLOADPROGRESS." + context);
                        m_pThisWindow.UpdateUI(UPDATEUICAUSE.CAUSE_DOWNLOADPROGRESS, Convert.ToInt32(context), "");
                        break;
                    case ErrorUpdate.INFO_DOWLOADTOTALPROGRESS:
                        if (m_objLogger != null) m_objLogger.Trace("INFO_DOWLOADTOTALPROGRESS.");
                        break;
                    case ErrorUpdate.INFO_INSTALLER_LAUNCHED:
                        if (m_objLogger != null) m_objLogger.Trace("INFO_INSTALLER_LAUNCHED. Close the window");
                        m_pThisWindow.ExitASUWindow();
                        break;
                    default:
                        if (m_objLogger != null) m_objLogger.Trace("unknown update info");
                        break;
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null) m_objLogger.Error("Exception: " + e.Message);
            }
            finally
            {
                m_pThisWindow.UpdateEvent.Set();
            }
        }

        public UpgradeSyraria()
        {
            try
            {
                m_objLogger = LogManager.GetLogger("SyraRia.SharedResources.log");
            }
            catch
            {
                m_objLogger = null;
            }

            m_pThisWindow = this;

            // Init manual reset event for update method
            m_UpdateEvent = new ManualResetEvent(false);

            InitializeComponent();

            m_btnUpdateText.IsEnabled = false;

            // Hint text
            Mui.SetString(m_SWupdateHint, MuiKey.UPDATE_DIALOGSHOW);
            m_SWupdateHint.Visibility = Visibility.Visible;

            // Hint text
            Mui.SetString(m_SWUpdate, MuiKey.EAVI_AUTOCHECKROOT);
            Mui.SetString(m_SWUpdater, MuiKey.UPDATE_SyraRiaFeatures);
            Mui.SetString(btnCancel, MuiKey.CANCEL_BUTTON);
            Mui.SetString(m_btnUpdateText, MuiKey.UPDATE_TOTRUSUITEbUTTON);
            m_primaryDispatcher = Dispatcher.CurrentDispatcher;

            try
            {
                string UserName = System.Environment.UserName;
                string DomainName = System.Environment.UserDomainName;
                string theme = CEnrollmentDatastore.GetInstance().GetTheme(UserName, DomainName);

                if (theme == "")
                    theme = "RenviNia";

                Uri resourceLocater = new Uri("/SyraRia.SharedResources;component/Themes/" + theme + ".xaml", UriKind.Relative);
                this.Resources.MergedDictionaries.Add(Application.LoadComponent(resourceLocater) as ResourceDictionary);

                Thread StartCheckForUpdateThread = new Thread(StartCheckForUpdate);
                StartCheckForUpdateThread.Start();
            }
            catch (Exception)
            {
                return;
            }
        }

        private void StartCheckForUpdate()
        {
            try
            {
                if (m_objLogger != null) m_objLogger.Trace("before ASU_Initialize");
                if (ASU_Initialize(m_CallBack, null) == 0)
                {
                    if (m_objLogger != null) m_objLogger.Trace("after ASU_Initialize");

                    CSystemInfo sysinfo = new CSystemInfo();
                    if (m_objLogger != null) m_objLogger.Trace("after new SyraRia.SysInfo.CSystemInfo()");

                    string infostr = sysinfo.GetEncryptedInfo();
                    if (m_objLogger != null) m_objLogger.Trace("after GetEncryptedInfo()");

                    ASU_CheckForUpdate(infostr);
                    if (m_objLogger != null) m_objLogger.Trace("after ASU_CheckForUpdate()");
                }
                else
                {
                    if (m_objLogger != null) m_objLogger.Trace("ASU_Initialize failed, the upgrade will not start.");
                    m_pThisWindow.UpdateEvent.Set();
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null) m_objLogger.Error("ASU Exception: " + e.Message);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _ExitASUWindow();
        }

        private void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            string strFeatureTobeSend = null;
            for (int i = 0; i < m_strSelectedUpdateList.Count; i++)
            {
                strFeatureTobeSend += m_strSelectedUpdateList[i];
            }

            if (strFeatureTobeSend == null)
            {
                if (m_objLogger != null) m_objLogger.Error("No feature selected for update");
                return;
            }

            m_btnUpdateText.IsEnabled  = false;
            m_pUpdateProgressText.Visibility = Visibility.Visible;

            if (m_objLogger != null) m_objLogger.Trace("calll ASU_DownloadUpdate({0})", strFeatureTobeSend);
            ASU_DownloadUpdate(strFeatureTobeSend);

        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.WindowState != WindowState.Minimized)
            {
                this.DragMove();
            }
        }

        public void ExitASUWindow()
        {
            if (m_primaryDispatcher.Thread != Thread.CurrentThread)
            {
                m_primaryDispatcher.BeginInvoke(new DelegateExitWindow(_ExitASUWindow), new object[] { });
            }
            else
            {
                _ExitASUWindow();
            }
        }

        private void _ExitASUWindow()
        {
            ASU_Uninitialize();

            GC.KeepAlive(this.m_CallBack);

            this.Close();
        }

        public void UpdateUI(UPDATEUICAUSE iCause, int iStatus, String strStatus)
        {
            // NOTE: For thread-safe access to UI elements, work delegated to the main
            // thread
            if (m_primaryDispatcher.Thread != Thread.CurrentThread)
            {
                m_primaryDispatcher.BeginInvoke(new DelegateUpdateUI(_UpdateUI), new object[] { iCause, iStatus, strStatus });
            }
            else
            {
                _UpdateUI(iCause, iStatus, strStatus);
            }
        }
        private string[] SplitFeatures(string words)
        {
            // Split this paragraph into a string array of words
            string[] separatingStrings = { "%%" };
            string[] result;
            result = null;
            result = words.Split(separatingStrings, StringSplitOptions.RemoveEmptyEntries);
            return result;
        }

        private void _UpdateUI(UPDATEUICAUSE iCause, int iStatus, string status)
        {
            try
            {
                switch (iCause)
                {
                    case UPDATEUICAUSE.CAUSE_STARTGETSYSINFO:
                        m_btnUpdateText.Visibility = Visibility.Hidden;
                        break;
                    case UPDATEUICAUSE.CAUSE_STARTDOWNLOAD:
                        m_pUpdateProgress.Value = 0;
                        Mui.SetString(m_pUpdateProgressText, MuiKey.UPDATE_DOWNLOADING);
                        break;
                    case UPDATEUICAUSE.CAUSE_DOWNLOADPROGRESS:
                        if (iStatus <= m_pUpdateProgress.Maximum && iStatus >= m_pUpdateProgress.Minimum)
                        {
                            m_pUpdateProgress.Value = iStatus;
                            string strDownLoad = Mui.GetString(MuiKey.UPDATE_DOWNLOADING);
                            m_pUpdateProgressText.Text = strDownLoad.Replace("0", iStatus.ToString());
                        }
                        break;
                    case UPDATEUICAUSE.CAUSE_ENDDOWNLOAD:
                        m_pUpdateProgress.Value = 100;
                        m_pUpdateProgressText.Text = status;
                        break;

                    case UPDATEUICAUSE.CAUSE_ENDQUERYSERVER:
                        if (iStatus == 0)
                        {
                            if (m_objLogger != null) m_objLogger.Trace("Server return Features: {0}", status);

                            Mui.SetString(m_SWupdateHint, MuiKey.UPDATE_SHOWTEXT);

                            string[] FeatureList = SplitFeatures(status);
                            if (m_objLogger != null) m_objLogger.Trace("Feature[0] parsed {0} ", FeatureList[0]);

                            if (FeatureList.Length != 0)
                            {
                                UpgradeCheckBox[] upgradecheckBoxes = new UpgradeCheckBox[FeatureList.Length];
                                for (int iFeature = 0; iFeature < FeatureList.Length; iFeature++)
                                {
                                    upgradecheckBoxes[iFeature] = new UpgradeCheckBox();
                                    if (m_objLogger != null) m_objLogger.Trace("Add control to UI, iFeature={0}", iFeature);
                                    upgradecheckBoxes[iFeature].m_CheckBoxText.Text = FeatureList[iFeature];
                                    upgradecheckBoxes[iFeature].Name = checkboxNamePrefix + iFeature.ToString();

                                    // Tag will be used to track this checkbox
                                    upgradecheckBoxes[iFeature].m_CheckBox.Tag = checkboxNamePrefix + iFeature.ToString();
                                    upgradecheckBoxes[iFeature].m_CheckBox.Checked += new RoutedEventHandler(UpgradeSyrariaFeatures_Checked);
                                    upgradecheckBoxes[iFeature].m_CheckBox.Unchecked += new RoutedEventHandler(UpgradeSyrariaFeatures_Unchecked);

                                    m_ListBox.Items.Add(upgradecheckBoxes[iFeature]);
                                }

                                m_btnUpdateText.Visibility = Visibility.Visible;
                                m_pUpdateProgressText.Text = "";
                                this.ShowDialog();
                            }
                        }
                        break;
                    case UPDATEUICAUSE.CAUSE_ENDUPDATE_FAIL:

                        if (iStatus == (int)ErrorUpdate.ERROR_NOCONNECTION ||
                            iStatus == (int)ErrorUpdate.ERROR_SERVER)
                        {
                            m_pUpdateProgress.Value = 0;
                            m_pUpdateProgressText.Text = "";
                            Mui.SetString(m_SWupdateHint, MuiKey.ERROR_COULDNOTVERIFY);
                            m_SWupdateHint.Visibility = Visibility.Visible;
                            m_btnUpdateText.Visibility = Visibility.Hidden;
                            m_ScrollViewer.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            m_pUpdateProgress.Value = 0;
                            m_pUpdateProgressText.Text = status;
                            m_btnUpdateText.Visibility = Visibility.Hidden;
                        }
                        break;
                    case UPDATEUICAUSE.CAUSE_ENDUPDATE_NOUPDATE:
                        m_pUpdateProgress.Value = 0;
                        m_pUpdateProgressText.Text = "";
                        Mui.SetString(m_SWupdateHint, MuiKey.UPDATE_DIALOGSAY_CURRENT);
                        m_SWupdateHint.Visibility = Visibility.Visible;
                        m_btnUpdateText.Visibility = Visibility.Hidden;
                        m_ScrollViewer.Visibility = Visibility.Hidden;
                        break;
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null) m_objLogger.Error(e.Message + e.Source + e.StackTrace);
            }
        }

    
        private void UpgradeSyrariaFeatures_Checked(object sender, RoutedEventArgs e)
        {
            string strTag = ((CheckBox)sender).Tag.ToString();
            string strFeature = strTag.Remove(0, checkboxNamePrefix.Length);
            m_strSelectedUpdateList.Add(strFeature + ";");
            UpdateButtonStatus();

            if (m_objLogger != null)
            {
                m_objLogger.Trace("checkbox {0} Checked, iFeature={1}", strTag, strFeature);
                string strFeatureTobeSend = null;
                for (int i = 0; i < m_strSelectedUpdateList.Count; i++)
                {
                    strFeatureTobeSend += m_strSelectedUpdateList[i];
                }
                m_objLogger.Trace("update string became:" + strFeatureTobeSend);
            }
        }

        private void UpgradeSyrariaFeatures_Unchecked(object sender, RoutedEventArgs e)
        {
            string strTag = ((CheckBox)sender).Tag.ToString();
            string strFeature = strTag.Remove(0, checkboxNamePrefix.Length);
            m_strSelectedUpdateList.Remove(strFeature + ";");
            UpdateButtonStatus();

            if (m_objLogger != null)
            {
                m_objLogger.Trace("checkbox {0} Remove, iFeature={1}", strTag, strFeature);
                string strFeatureTobeSend = null;
                for (int i = 0; i < m_strSelectedUpdateList.Count; i++)
                {
                    strFeatureTobeSend += m_strSelectedUpdateList[i];
                }
                m_objLogger.Trace("update string became:" + strFeatureTobeSend);
            }
        }
        private void UpdateButtonStatus()
        {
            if (m_strSelectedUpdateList.Count > 0)
            {
                m_btnUpdateText.IsEnabled = true;
            }
            else
            {
                m_btnUpdateText.IsEnabled = false;
            }
        }

        private static void SetUpdateTime()
        {
            try
            {
                if (false == IsEnrolledUser())
                    return;

                if (CEnrollmentDatastore.GetInstance().SetUpdateTime(DateTime.Now) && m_objLogger != null)
                    m_objLogger.Trace("EDS SetUpdateTime successful");
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception: " + e.Message);
            }
        }

        private static bool IsEnrolledUser()
        {
            if (m_objLogger != null) m_objLogger.Trace("Entering...");	
            int[] FingerIDs;
            int FingerCounts = CEnrollmentModule.GetInstance().GetEnrolledFingerIDs(System.Environment.UserName, System.Environment.UserDomainName, out FingerIDs);
            if (FingerCounts > 0)
            {
                if (m_objLogger != null) m_objLogger.Trace("GetEnrolledFingerIDs return " + FingerCounts);
                return true;
            }
            else
            {
                if (m_objLogger != null) m_objLogger.Trace("Not enrolled user");
                return false;
            }
        }

        public static bool IsUpdateWindowExist()
        {
            if (m_objLogger != null) m_objLogger.Trace("Entering...");
            try
            {
                string strUpdateWindowTitleSrc = "Syraria Software Update";
                IntPtr foundWindow = FindWindow(null, strUpdateWindowTitleSrc);
                if (foundWindow != IntPtr.Zero)
                {
                    SetForegroundWindow(foundWindow);
                    return true;
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error("Exception in IsUpdateWindowExist(): " + e.ToString());
                return false;
            }
            return false;
        }
    }
}
