/*
 * Shows the progress of a file locking operation. The constructor fills captions from Mui and
 * records the dispatcher of the thread that creates the window. Callers on any thread pass
 * percentages to OnLockingOperationHandler, which hops onto that recorded thread before touching
 * the progress bar and label. Show sets the current file name before displaying the window, and
 * the Cancel button only reports back to evGUIEvent subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Runtime.Hosting;
using SyraRia.FPLGUI;
using SyraRia.TBAUtilities;
namespace SyraRia.FPL
{
    /// <summary>
    /// Locking Progress Display Dialog will display Locking progress
    /// </summary>
    public partial class LockingProgressDisplayDialog : WindowBase
    {
        /// <summary>
        /// Dispatcher of the thread that built the window; every control update must run on it.
        /// </summary>
        protected System.Windows.Threading.Dispatcher m_dpPrimaryDispatcher;
        #region Events, Delegates
        /// <summary>
        /// Raised with an integer code; the Cancel button passes 2.
        /// </summary>
        public event CodeSenderDelegate evGUIEvent;
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        public LockingProgressDisplayDialog(enumOperationType type)
        {
            InitializeComponent();
            this.m_btnCancel.Content = Mui.GetString(101);
            this.m_lblHeader.Text = Mui.GetString(106);
            this.m_lblCurrentFile.Content = Mui.GetString(107);
            this.m_lblCurrentProgress.Content = Mui.GetString(108);
            this.m_lblProgressLocking.Content = Mui.GetString(109);
            this.m_lblLockingFile.Text = Mui.GetString(110);
            // Captured in the constructor because it runs on the UI thread that owns these
            // controls.
            m_dpPrimaryDispatcher = Dispatcher.CurrentDispatcher;
            Loaded += (e, r) => LockingProgressDisplayDialogLoaded();
            Unloaded += (e, r) => LockingProgressDisplayDialogUnloaded();
            Closed += (e, r) => LockingProgressDisplayDialogClosed();

        }
        #region Event Handlers
        void LockingProgressDisplayDialogLoaded()
        {

        }
        void LockingProgressDisplayDialogUnloaded()
        {

        }
        void LockingProgressDisplayDialogClosed()
        {
            try
            {
                // Clears each control's resources and then the merged dictionaries, forcing
                // collections in between. Exceptions are swallowed, so closing cannot throw from
                // here.
                this.m_lblProgressLocking.Resources.Clear();
                this.m_lblFileName.Resources.Clear();
                this.m_btnCancel.Resources.Clear();
                this.m_lblHeader.Resources.Clear();
                this.m_lblCurrentFile.Resources.Clear();
                this.m_lblCurrentProgress.Resources.Clear();
                this.m_lblLockingFile.Resources.Clear();
                System.GC.Collect();
                if (this.Resources.MergedDictionaries.Count > 0)
                {
                    this.Resources.MergedDictionaries.Clear();
                }
                System.GC.Collect();
            }
            catch(Exception ex)
            {

            }
        }
        public void OnLockingOperationHandler(long lPercentageProgress)
        {
            try
            { 
            // Values above 100 are dropped without any update.
            if (lPercentageProgress <= 100)
            {
                // Off the UI thread, the call re-queues itself through BeginInvoke without
                // waiting. For example, a value of 45 sent from a worker thread returns at once.
                // Later, on the UI thread, the same call sets the bar to 45 and the label to "45"
                // followed by Mui string 109.
                if (System.Threading.Thread.CurrentThread.ManagedThreadId != m_dpPrimaryDispatcher.Thread.ManagedThreadId)
                {
                    m_dpPrimaryDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        (LockingProgressDelegate)OnLockingOperationHandler, lPercentageProgress);
                }
                else
                {
                    if (lPercentageProgress != 200)
                    {
                        if (this.m_pbLockingProgress != null)
                        {
                            this.m_pbLockingProgress.Value = lPercentageProgress;
                        }
                        this.m_lblProgressLocking.Content = lPercentageProgress.ToString() + Mui.GetString(109);
                    }
                }
            }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The dialog does not close itself here.
            evGUIEvent(2);
        }
        public void Show(string strFileName)
        {
            // Sets the file name label, then displays the window through the base class.
            this.m_lblFileName.Content = strFileName.ToString();
            base.Show();
        }
    }
}
