/*
 * Runs two static System.Timers timers from one shared Settings instance: a repeating lock timer
 * whose interval comes from Duration in minutes, and a one-second swipe lockout timer that also
 * resets elapsed and remaining counters. The Enable methods set a flag and attach the matching
 * static event's handlers to the timer's Elapsed event, and the Disable methods undo both steps.
 * The Restart methods set the interval and run the timer. The Stop methods halt the timer.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Timers;

namespace SyraRia.TBAUtilities
{
    public class AutoLock
    {
        #region Delegates

        public delegate void LockEventHandler(object source, System.Timers.ElapsedEventArgs e);
        public static event LockEventHandler LockUpdates;
        public static event LockEventHandler SwipLockUpdates;

        #endregion Delegates

        #region Members

        public static Settings m_settings = new Settings();
        public static Timer m_lockOffTimer = new Timer();
        public static Timer m_swipeLockOutTimer = new Timer();

        public static int m_swipeElapsedTime = 0;
        public static int m_swipeRemainTime = 0;
        #endregion Members

        #region Methods

        public static void EnableLock()
        {
            m_settings.IsEnableDuration = true;
            if (LockUpdates != null)
            {
                // The wrapper captures the handlers LockUpdates holds at this moment, so handlers
                // added to the event later are not raised by the timer; with no subscribers
                // nothing is attached.
                m_lockOffTimer.Elapsed += new ElapsedEventHandler(LockUpdates);
            }
        }

        public static void DisableLock()
        {
            if (LockUpdates != null)
            {
                m_lockOffTimer.Elapsed -= new ElapsedEventHandler(LockUpdates);
            }
            m_settings.IsEnableDuration = false;
        }

        public static void RestartTimer()
        {
            // While IsLockAppStatus is true nothing is rescheduled, and the timer keeps its
            // current state.
            if (!m_settings.IsLockAppStatus)
            {
                m_lockOffTimer.Stop();
                // Duration is in minutes and Interval is in milliseconds, so a Duration of 5 gives
                // 5 * 1000 * 60 = 300000. A Duration of 0 is replaced by 1 because Interval must
                // be positive.
                m_lockOffTimer.Interval = (m_settings.Duration == 0 ? 1 : m_settings.Duration) * 1000 * 60;

                // Start sets Enabled to true, so the final state is decided by the assignment that
                // follows, not by this call.
                if (m_settings.IsEnableDuration)
                    m_lockOffTimer.Start();
                // the timer is disabled when the duration value is 0
                m_lockOffTimer.Enabled = m_settings.Duration != 0 && m_settings.IsEnableDuration; 
            }
        }

        public static void StopTimer()
        {
            m_lockOffTimer.Stop();
            m_lockOffTimer.Enabled = false;
        }

        public static void EnableSwipLock()
        {
            m_settings.IsEnableNumber = true;
            if (SwipLockUpdates != null)
            {
                m_swipeLockOutTimer.Elapsed += new ElapsedEventHandler(SwipLockUpdates);
            }
        }

        public static void DisableSwipLock()
        {
            if (SwipLockUpdates != null)
            {
                m_swipeLockOutTimer.Elapsed -= new ElapsedEventHandler(SwipLockUpdates);
            }
            m_settings.IsEnableNumber = false;
        }

        public static void RestartSwipTimer()
        {
            m_swipeLockOutTimer.Stop();
            // 1 second
            m_swipeLockOutTimer.Interval = 1000;
            m_swipeLockOutTimer.Start();
            m_swipeLockOutTimer.Enabled = true;
            m_swipeElapsedTime = 0;
            // The full LockOut value is left as the remaining time. No SynchronizingObject is set
            // here, so Elapsed fires every second on a thread-pool thread.
            m_swipeRemainTime = m_settings.LockOut;
        }

        public static void StopSwipTimer()
        {
            m_swipeLockOutTimer.Stop();
            m_swipeLockOutTimer.Enabled = false;
            m_swipeElapsedTime = 0;
            m_swipeRemainTime = 0;
        }

        #endregion Methods
    }
}
