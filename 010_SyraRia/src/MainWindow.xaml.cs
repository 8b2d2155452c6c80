using System;
using System.Windows;
using System.Windows.Data;
using SyraRia.Controls;
using SyraRia.Controls.Hand;
using SyraRia.Data;
using SyraRia.Properties;
using SyraRia.SharedResources;
using SyraRia.Util;

namespace SyraRia
{
    /// <summary>
    /// The main window: the menu, the message area, the hand (with a sensor) or the hot-key fingers
    /// (without), and the quick-launch list. It reads the product type and the sensor, loads the
    /// shortcuts, filters them by search and category, and enrolls a finger set to FingerEnrolling
    /// (a click on an unenrolled finger, or a shortcut dropped on it).
    /// </summary>
    public partial class MainWindow : Window
    {
        public enum ViewState
        {
            PreLaunch,
            Launch,
            Enrollment,
            SencondEnrollment
        }

        public delegate void ViewStateChanged(ViewState newState, ViewState oldState);
        public static event ViewStateChanged OnViewStateChanged;

        /// <summary>
        /// status: the sensor is connected, so the hand (true) or the hot-key fingers (false) reload
        /// their shortcuts.
        /// </summary>
        public delegate void UpdatedUIControl(bool status);
        public static event UpdatedUIControl OnUpdatedUIControl;

        public delegate void QuickLaunchListLoaded(CollectionViewSource quickLaunchList);
        public event QuickLaunchListLoaded OnQuickLaunchListLoaded;

        public static bool _sensorConnected;
        public string _SearchBoxText = string.Empty;
        /// <summary>
        /// Set when an enrollment failed, so that a shortcut dropped on the finger waits for the next try.
        /// </summary>
        public bool _enrollAgain;

        private ViewState _View = ViewState.Launch;
        private ShortcutKind? _FilterKind;
        private CollectionViewSource _QuickLaunchView;
        private FingerControl _EnrollingFinger;

        public MainWindow()
        {
            Application.Current.MainWindow = this;
            byte[] productInfo = new byte[32];
            int length = productInfo.Length;
            ProductType = (BioLayConvert.TS_PRODUCT_TYPE)BioLayConvert.GetProductType(productInfo, ref length);
            int sensorCount;
            _sensorConnected = Enrollment.CheckIsSensorConnected(out sensorCount);
            QuickLaunchList = new ShortcutItemList();

            InitializeComponent();

            Title = Settings.Default.AppliacationName;
            _HandControl.Visibility = _sensorConnected ? Visibility.Visible : Visibility.Collapsed;
            _HotKeyControl.Visibility = _sensorConnected ? Visibility.Collapsed : Visibility.Visible;
            _QuickLaunch._DockNoMatchText.Text = _QuickLaunch._GridNoMatchText.Text = Properties.Resources.txtNoMatch;
            _MainMenu.ResetMenuItems();

            _QuickLaunch.OnFilterChanged += kind => { _FilterKind = kind; RefreshQuickLaunchView(); };
            _QuickLaunch._SearchTextBox.OnSearchModeChanged += mode =>
            {
                _SearchBoxText = (mode == TextBoxMode.SearchMode) ? _QuickLaunch._SearchTextBox.Text : string.Empty;
                RefreshQuickLaunchView();
            };
            FingerControl.OnFingerButtonClicked += finger =>
            {
                if (finger.FingerStatus == FingerStatus.FingerUnenrolled)
                    finger.FingerStatus = FingerStatus.FingerEnrolling;
            };
            // Started once the change is done: a drop sets the status from inside the drag. An
            // unenrolled finger has the enrolled fingers read again from the service.
            FingerControl.OnFingerStatusChanged += (finger, oldStatus, newStatus) =>
            {
                if (newStatus == FingerStatus.FingerEnrolling)
                    Dispatcher.BeginInvoke(new Action(() => StartEnrollment(finger)));
                else if (oldStatus == FingerStatus.FingerEnrolled)
                    Enrollment.setReloadEnrollmentFlag(true);
            };
            _DetailViewer.OnButtonClickedEvent += button =>
            {
                if (button == _DetailViewer._CancelButton)
                    Enrollment.CancelEnrollment();
            };
            // The service calls back on its own thread.
            Enrollment.OnEnrollmentProgress += (percent, status) => Dispatcher.BeginInvoke(new Action(() =>
            {
                _DetailViewer.ShowMessage(status, DetailViewer.MessageFlags.Progress | DetailViewer.MessageFlags.Cancel);
                _DetailViewer.SetProgress(percent);
            }));
            Enrollment.OnEnrollmentCompleted += result => Dispatcher.BeginInvoke(new Action(() => EndEnrollment(result)));
            Enrollment.OnShortcutListChanged += () => Dispatcher.BeginInvoke(new Action(() =>
            {
                QuickLaunchList = new ShortcutItemList();
                UpdateQuickLaunchList();
            }));

            UpdateQuickLaunchList();
            _DetailViewer.HideMessage();
        }

        public BioLayConvert.TS_PRODUCT_TYPE ProductType { get; set; }

        public TrueAPI TrueAPI
        {
            get { return ShortcutItem.TrueAPI; }
        }

        public ShortcutItemList QuickLaunchList { get; private set; }

        public ViewState View
        {
            get { return _View; }
            set
            {
                ViewState oldState = _View;
                _View = value;
                if (oldState != value && OnViewStateChanged != null)
                    OnViewStateChanged(value, oldState);
            }
        }

        /// <summary>
        /// Hands a new view of the list to the dock and the grid, and has the fingers reload their
        /// shortcuts.
        /// </summary>
        public void UpdateQuickLaunchList()
        {
            _QuickLaunchView = new CollectionViewSource { Source = QuickLaunchList };
            _QuickLaunchView.Filter += (sender, e) =>
            {
                ShortcutItem item = (ShortcutItem)e.Item;
                e.Accepted = (_FilterKind == null || item.Kind == _FilterKind) &&
                    (item.Title ?? string.Empty).IndexOf(_SearchBoxText, StringComparison.CurrentCultureIgnoreCase) >= 0;
            };
            if (OnQuickLaunchListLoaded != null)
                OnQuickLaunchListLoaded(_QuickLaunchView);
            RefreshQuickLaunchView();
            if (OnUpdatedUIControl != null)
                OnUpdatedUIControl(_sensorConnected);
        }

        private void RefreshQuickLaunchView()
        {
            _QuickLaunchView.View.Refresh();
            _QuickLaunch._DockNoMatchText.Visibility = _QuickLaunch._GridNoMatchText.Visibility =
                _QuickLaunchView.View.IsEmpty ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Turns on the premium features that are settings, once the product has become premium.
        /// </summary>
        public void defaultPremiumSetting()
        {
            if (!Settings.Default.WebsiteLogon)
                Settings.Default.WebsiteLogon = true;
        }

        /// <summary>
        /// Premium lists the VIP category: the category list is loaded again, back on All.
        /// </summary>
        public void UpdateVIPCatagory()
        {
            _QuickLaunch.LoadFilterCombo();
            _FilterKind = null;
            RefreshQuickLaunchView();
        }

        /// <summary>
        /// The suite's update window asks the update server. Unless silent, it is shown at once;
        /// silent, it shows itself only when there is an update.
        /// </summary>
        public void CheckSoftwareUpdate(bool silent)
        {
            if (UpgradeSyraria.IsUpdateWindowExist())
                return;
            UpgradeSyraria updateWindow = new UpgradeSyraria();
            if (!silent)
                updateWindow.ShowDialog();
        }

        /// <summary>
        /// Prints the websites that hold an account.
        /// </summary>
        public void PrintWebShortcutItems()
        {
            foreach (ShortcutItem item in QuickLaunchList)
                if (item.Kind != ShortcutKind.Application && item.Kind != ShortcutKind.Action && item.Kind != ShortcutKind.Folder && item.HasIdentityCard)
                    item.Print();
        }

        private void StartEnrollment(FingerControl finger)
        {
            // One finger at a time.
            if (_EnrollingFinger != null)
            {
                finger.FingerStatus = FingerStatus.FingerUnenrolled;
                return;
            }
            _EnrollingFinger = finger;
            View = ViewState.Enrollment;
            _DetailViewer.ShowMessage(Properties.Resources.txtSlideTheSelectedFinger, DetailViewer.MessageFlags.Progress | DetailViewer.MessageFlags.Cancel);
            Enrollment.EnrollReslt result = Enrollment.DoEnrolment(finger.FingerType);
            if (result != Enrollment.EnrollReslt.Success)
                EndEnrollment(result);
        }

        /// <summary>
        /// Ends the enrollment once, whether the service's answer or its completion comes first.
        /// </summary>
        private void EndEnrollment(Enrollment.EnrollReslt result)
        {
            FingerControl finger = _EnrollingFinger;
            if (finger == null)
                return;
            _EnrollingFinger = null;

            Enrollment.setReloadEnrollmentFlag(true);
            _enrollAgain = (result != Enrollment.EnrollReslt.Success && result != Enrollment.EnrollReslt.Cancelled);
            finger.FingerStatus = (result == Enrollment.EnrollReslt.Success) ? FingerStatus.FingerEnrolled : FingerStatus.FingerUnenrolled;
            View = ViewState.Launch;

            // Indexed by EnrollReslt; a cancel shows the default hint.
            string[] messages = { Properties.Resources.txtEnrollSuccess, null, Properties.Resources.txtEnrollFingerProblemDuplicate,
                Properties.Resources.txtEnrollFingerProblem, Properties.Resources.txtEnrollFingerProblem, Properties.Resources.txtErrorBiometricNotAllowed,
                Properties.Resources.txtFullFlash, Properties.Resources.txtMultiSensorNotSupported };
            if (messages[(int)result] == null)
                _DetailViewer.HideMessage();
            else
                _DetailViewer.ShowMessage(messages[(int)result], DetailViewer.MessageFlags.None, TimeSpan.FromSeconds(5));
        }
    }
}
