/*
 * Shows a WPF reading panel whose label text comes from the string table and whose look comes from
 * the session user's theme, then raises TimerCompleted about one second after StartTimer. The
 * constructor loads strings and merges the theme dictionary, swallowing any failure from either
 * step. The timer's Elapsed callback runs on a pool thread, disables the timer and posts close to
 * the dispatcher, which unhooks the handler and raises the event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Threading;
using System.Windows.Threading;
using System.Timers;
using SyraRia.TBAUtilities;

namespace SyraRia.AUTH
{
    public partial class ReadingUC : UserControl
    {
        private System.Timers.Timer m_tTimer;
        public event GUIDelayDelegate TimerCompleted;

        public ReadingUC()
        {
            InitializeComponent();

            // load the strings
            try
            {
                // Any exception from loading strings is swallowed, so construction still goes on
                // to the theme step.
                ProjectGlobal.LoadStrings(this.LayoutRoot);
                Mui.SetString(this.m_TSAUTHUC_RUC_lblReading, 547);
            }
            catch (Exception)
            {
                // do nothing
            }

            // Locate the current user and theme
            try
            {
                string sUser = "";
                string sGroup = "";
                CLoginUserUtilities oCLoginUserUtilities = new CLoginUserUtilities();
                // Both names start empty, so if GetSessionUser sets neither, GetTheme receives
                // empty strings.
                oCLoginUserUtilities.GetSessionUser(ref sUser, ref sGroup);
                string strTheme = SyraRia.EDS.CEnrollmentDatastore.GetInstance().GetTheme(sUser, sGroup);

                if (strTheme == "")
                {
                    strTheme = "RenviNia"; //User has no theme associated
                }

                // A user with no stored theme gets RenviNia; a theme named Blue loads
                // /SyraRia.AUTH;component/Themes/Blue.xaml. Any failure leaves no theme merged.
                Uri resourceLocator = new Uri("/SyraRia.AUTH;component/Themes/" + strTheme + ".xaml", UriKind.Relative);
                this.Resources.MergedDictionaries.Add(Application.LoadComponent(resourceLocator) as ResourceDictionary);
            }
            catch (Exception)
            {
            }
            // The timer is created stopped with a 1000 ms interval and runs only once StartTimer
            // is called.
            m_tTimer = new System.Timers.Timer(1000.0f);
            this.Loaded += (d, e) => this.ReadingUCLoaded();
            this.Unloaded += (d, e) => this.ReadingUCUnloaded();
        }

        ~ReadingUC()
        {
            try
            {
                m_TSAUTHUC_RUC_lblReading.Resources.Clear();
                GC.Collect();
                if (Resources.MergedDictionaries.Count > 0) Resources.MergedDictionaries.Clear();
                GC.Collect();
            }
            catch (Exception)
            {
            }
        }

        private void ReadingUCLoaded()
        {
        }

        private void ReadingUCUnloaded()
        {
        }

        public void StartTimer()
        {
            // Each call subscribes OnTimerEvent once more, and close removes one subscription.
            m_tTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimerEvent);
            m_tTimer.Enabled = true;
            m_tTimer.Start();
        }

        public void OnTimerEvent(Object source, EventArgs e)
        {
            this.m_tTimer.Enabled = false; // turn off
            // If the callback is already on the UI thread, it returns without posting close, so
            // TimerCompleted is not raised.
            if (this.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                return;
            }
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new GUIDelayDelegate(close));
        }

        public void close()
        {
            // A new delegate removes the earlier one because delegates with the same target and
            // method compare equal.
            m_tTimer.Elapsed -= new System.Timers.ElapsedEventHandler(this.OnTimerEvent);
            if (TimerCompleted != null) TimerCompleted();
        }
    }
}
