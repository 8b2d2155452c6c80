using System;
using System.Windows.Forms;
using System.Windows.Threading;

namespace SyraRia.AUTH
{
    /// <summary>
    /// An invisible Windows Forms form whose ShowDialog holds the calling thread in a modal loop
    /// until Close. While it waits, the thread's dispatcher keeps running the operations queued on
    /// it (StopOperation, notifications to the controller).
    /// </summary>
    public class HiddenForm : Form
    {
        private Timer m_tmrDispatcher = new Timer();

        public HiddenForm()
        {
            m_tmrDispatcher.Interval = 50;
            m_tmrDispatcher.Tick += new EventHandler(OnDispatcherTick);
            m_tmrDispatcher.Start();
        }

        /// <summary>
        /// Runs what is queued on this thread's dispatcher above background priority, then returns.
        /// A nested dialog that ends by hiding can leave this form disabled, and a disabled form
        /// ignores Close, so it is enabled again first.
        /// </summary>
        private void OnDispatcherTick(object sender, EventArgs e)
        {
            Enabled = true;
            DispatcherFrame objFrame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate(object f) { ((DispatcherFrame)f).Continue = false; return null; }), objFrame);
            Dispatcher.PushFrame(objFrame);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_tmrDispatcher.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
