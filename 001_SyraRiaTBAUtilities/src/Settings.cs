/*
 * Holds two groups of options that AutoLock reads and writes: one group for the swipe lockout and
 * one for the duration lock. Each option is a plain field behind a property with no validation, so
 * new instances start at false and 0.
 */
using System.Timers;

namespace SyraRia.TBAUtilities
{
    public class Settings
    {
        #region Fields

        bool m_EnableNumber;
        int m_Number;
        /// <summary>
        /// This value is copied into AutoLock's remaining-time counter each time the one-second
        /// swipe timer restarts.
        /// </summary>
        int m_LockOut;
        bool m_SwipLockStatus;

        bool m_EnableDuration;
        /// <summary>
        /// AutoLock.RestartTimer treats this value as minutes, and a value of 0 keeps the lock
        /// timer off.
        /// </summary>
        int m_Duration;
        bool m_LockAppStatus;

        #endregion Fields

         #region Properties

        public bool IsEnableNumber
        {
            get { return m_EnableNumber; }
            set { m_EnableNumber = value; }
        }

        public int Number
        {
            get { return m_Number; }
            set { m_Number = value; }
        }

        public int LockOut
        {
            get { return m_LockOut; }
            set { m_LockOut = value; }
        }

        public bool IsSwipLockStatus
        {
            get { return m_SwipLockStatus; }
            set { m_SwipLockStatus = value; }
        }

        public bool IsEnableDuration
        {
            get { return m_EnableDuration; }
            set { m_EnableDuration = value; }
        }

        public int Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        public bool IsLockAppStatus
        {
            get { return m_LockAppStatus; }
            set { m_LockAppStatus = value; }
        }

        #endregion Properties
    }
}
