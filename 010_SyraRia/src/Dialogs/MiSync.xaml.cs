/*
 * Runs a sync through BioLayer on a background thread that the constructor starts, and shows its
 * progress in the dialog. The worker gets a sync ID, then opens, analyzes and synchronizes, and
 * runs each step only if the one before returned SyncNone. It closes the session at the end.
 * Callback events and the final result are posted through the captured dispatcher, so every
 * control change happens on the UI thread. A static helper separately checks whether the first
 * queried sync ID is logged on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using System.Windows.Threading;
using BioLayerAdapter;

namespace SyraRia.Dialogs
{
    /// <summary>
    /// Interaction logic for MiSync.xaml
    /// </summary>
    public partial class MiSync : DialogBase
    {
        /// <summary>
        /// Static, so every instance shares it. The constructor sets it to null, and the worker
        /// sets it to true on SyncNone or false on any other result.
        /// </summary>
        private static Nullable<bool> _syncFinished = null;
        private MainWindow _MainWindow = null;
        private Thread _syncThread = null;
        /// <summary>
        /// Static, so the newest dialog's dispatcher replaces any earlier one. The worker thread
        /// must post through it because WPF controls may only be touched on their own dispatcher
        /// thread.
        /// </summary>
        static Dispatcher _mainDispather = null;
        BioLayer objBioLayer = new BioLayer();
        List<BioLayerAdapter.SyncID> lstSyncID = new List<SyncID>();
        /// <summary>
        /// Starts as SyncClientError. If GetSyncID fails and no step runs, the end handler shows
        /// the generic failure text.
        /// </summary>
        SyncErrorType eSyncErrorResult = SyncErrorType.SyncClientError;
        /// <summary>
        /// Label for the current operation. Start and end events set it, and progress events put it
        /// in front of the percentage.
        /// </summary>
        String strMessage = "";
        
        public MiSync()
        {
            // The controls must exist and the dispatcher must be captured before the thread
            // starts, because the worker posts UI updates that use both.
            InitializeComponent();
            _syncFinished = null;
            _mainDispather = this.Dispatcher;

            _MainWindow = Application.Current.MainWindow as MainWindow;

            _syncThread = new Thread(new ThreadStart(MiSyncThread));
            _syncThread.Start();
        }

        private void MiSyncThread()
        {
            // Subscribed before the open call so that events from all three steps reach the
            // handler.
            objBioLayer.SyncCallback += new SyncCallbackEventHandler(MiSyncDataThread);
            
            if (objBioLayer.GetSyncID(ref lstSyncID))
            {
                // Only the first sync ID returned is used.
                eSyncErrorResult = objBioLayer.OpenSyncServerWithCallback(lstSyncID[0]);
                
                if (eSyncErrorResult == SyncErrorType.SyncNone)
                {
                    eSyncErrorResult = objBioLayer.AnalyzeSyncServerWithCallback(SyncClassType.SyncClassNone);
                }
                
                if (eSyncErrorResult == SyncErrorType.SyncNone)
                {
                    eSyncErrorResult = objBioLayer.SynchronizeSyncServerWithCallback();
                }
                
                // Runs whenever GetSyncID succeeded, even after a failed step. Its return value is
                // not kept, so the reported result comes from the last step that ran.
                objBioLayer.CloseSyncServerWithCallback();
            }

            // Example: Open returns SyncNone and Analyze returns SyncServerBusy. Synchronize is
            // skipped and the session is closed, so _syncFinished becomes false and the end
            // handler shows the busy message.
            if (eSyncErrorResult == SyncErrorType.SyncNone)
            {
                _syncFinished = true;
            }
            else
            {
                _syncFinished = false;
            }

            // BeginInvoke returns at once, so the worker does not wait. This post is queued after
            // the progress posts at the same priority, so the dispatcher runs it after them.
            _mainDispather.BeginInvoke(new SyncEndDelegate(MiSyncUIEnd), eSyncErrorResult);
        }

        void MiSyncDataThread(object sender, SyncEventArgs e)
        {
            // Only forwards the event, because BioLayer raises it on a thread other than the UI
            // thread.
            _mainDispather.BeginInvoke(new SyncDelegate(MiSyncUI), e);
        }

        delegate void SyncDelegate(SyncEventArgs e);

        /// <summary>
        /// Start and end events set only the bar and the label; the message text changes only on
        /// progress events. Example: a start event for Analyze gives bar 0 and label "Analyze",
        /// then progress 25 gives the text "Analyze 25%" and bar 25. Any other operation type
        /// leaves the label as it was.
        /// </summary>
        private void MiSyncUI(SyncEventArgs e)
        {
            if (e.EventType == SyncEventType.SyncEventStart)
            {
                _syncProgressbar.Value = 0;

                if (e.OperationType == SyncOperationType.SyncOperationInit)
                {
                    strMessage = "Initialize";
                }
                else if (e.OperationType == SyncOperationType.SyncOperationAnalyze)
                {
                    strMessage = "Analyze";
                }
                else if (e.OperationType == SyncOperationType.SyncOperationSync)
                {
                    strMessage = "Synchronize";
                }
            }
            else if (e.EventType == SyncEventType.SyncEventEnd)
            {
                _syncProgressbar.Value = 100;

                if (e.OperationType == SyncOperationType.SyncOperationInit)
                {
                    strMessage = "Initialize Successfully!";
                }
                else if (e.OperationType == SyncOperationType.SyncOperationAnalyze)
                {
                    strMessage = "Analyze Successfully!";
                }
                else if (e.OperationType == SyncOperationType.SyncOperationSync)
                {
                    strMessage = "Synchronize Successfully!";
                }
            }
            else if (e.EventType == SyncEventType.SyncEventProgress)
            {
                _syncMessage.Text = strMessage + " " + e.Progress + "%";
                // Adds to the bar rather than setting it. Progress 25 followed by 40 leaves the
                // bar at 65.
                _syncProgressbar.Value += e.Progress;
            }
        }

        delegate void SyncEndDelegate(SyncErrorType e);

        /// <summary>
        /// Turns the final result into a message. On success the progress bar stays visible; each
        /// listed failure hides it. A code not listed here leaves the message and the bar as they
        /// were.
        /// </summary>
        private void MiSyncUIEnd(SyncErrorType e)
        {
            if (e == SyncErrorType.SyncNone)
            {
                _syncMessage.Text = "Congratulations. All your data has been successfully synced!";
            }
            else if (e == SyncErrorType.SyncSvrIsInUse)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Another Process Is Synchronizing SyncServer!";
            }
            else if (e == SyncErrorType.SyncSvrNotReachable)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncSvrNotReachable!";
            }
            else if (e == SyncErrorType.SyncResponseFormat)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncResponseFormat!";
            }
            else if (e == SyncErrorType.SyncServerError)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncServerError!";
            }
            else if (e == SyncErrorType.SyncPartialFailure)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncPartialFailure!";
            }
            else if (e == SyncErrorType.SyncServerBusy)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Another Process Is Synchronizing SyncServer!";
            }
            else if (e == SyncErrorType.SyncMaintenance)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncMaintenance!";
            }
            else if (e == SyncErrorType.SyncQuotaDevices)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncQuotaDevices!";
            }
            else if (e == SyncErrorType.SyncQuotaUsers)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncQuotaUsers!";
            }
            else if (e == SyncErrorType.SyncDeviceDisabled)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncDeviceDisabled!";
            }
            else if (e == SyncErrorType.SyncDevicePurged)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncDevicePurged!";
            }
            else if (e == SyncErrorType.SyncNoSubscription)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncNoSubscribtion!";
            }
            else if (e == SyncErrorType.SyncNoUser)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncNoUser!";
            }
            else if ((int)e == (int)SyncErrorType.SyncTooManyRequests)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncTooManyRequests!";
            }
            else if ((int)e == (int)SyncErrorType.SyncAlreadyExists)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because of SyncAlreadyExists!";
            }
            else if ((int)e == (int)SyncErrorType.SyncPasswordNotMatch)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed because that username or password is not correct!";
            }
            else if ((int)e == (int)SyncErrorType.SyncClientError)
            {
                _syncProgressbar.Visibility = System.Windows.Visibility.Hidden;
                _syncMessage.Text = "Sorry, your last sync failed!";
            }

            // Runs for every result, including codes not listed above.
            _bnClose.Content = "Ok";
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
         
        /// <summary>
        /// Uses its own BioLayer instance, independent of any dialog, and calls QuerySyncID rather
        /// than GetSyncID. Returns true only if the query succeeds and the first ID has IsLogoned
        /// equal to 1; any other value gives false.
        /// </summary>
        public static bool RegisteredMysyncAccount()
        {
            BioLayer objBioLayer = new BioLayer();
            List<BioLayerAdapter.SyncID> lstSyncID = new List<SyncID>();

            if (objBioLayer.QuerySyncID(ref lstSyncID))
            {
                if (lstSyncID[0].IsLogoned == 1)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
