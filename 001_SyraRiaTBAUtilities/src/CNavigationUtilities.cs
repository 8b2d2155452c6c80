/*
 * Reads and writes per-user navigation settings (mode, motion sensitivity, key repeat delay,
 * rotation) through CRegistryServices under one registry key, and can broadcast a registered
 * window message announcing that they changed. Two of the values are scaled between caller units
 * and stored units: motion sensitivity by 10 and repeat delay by 100. Every method catches its own
 * exceptions, traces them when a logger exists, and falls back to a default value, so callers
 * never see a failure. The setters do not send the change notification; only PostNavUpdateMessage
 * does.
 */
using System;
using System.Runtime.InteropServices; //Interop Services
using Microsoft.Win32;

namespace SyraRia.TBAUtilities
{
    public class CNavigationUtilities
    {
        /// <summary>
        /// Static, so all instances share one logger; each constructor reassigns it, and every
        /// method checks it for null before tracing.
        /// </summary>
        static private NLog.Logger m_objLogger = null;
        /// <summary>
        /// RegisterWindowMessage returns the same id for the same string in every process of the
        /// session, so any window that registers the same string can recognise this message.
        /// </summary>
        private int REG_NAV_PARAMS_UPDATED_MSG;

        [DllImport("User32.DLL", SetLastError = true)]
        protected static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("User32.DLL", SetLastError=true)]
        protected static extern uint RegisterWindowMessage(string message);

        [DllImport("User32.DLL", SetLastError = true)]
        protected static extern long BroadcastSystemMessage(uint type, ref uint sendTo, uint message, UIntPtr wparam, UIntPtr lparam);

        CRegistryServices objRegistryServices = null;
        private readonly string m_eventString = "ATNavParamsUpdatedMsg";

        /// <summary>
        /// Steps run in order: registry services, message registration, then logger. If an earlier
        /// step throws, the later ones are skipped and the logger stays null, so later failures in
        /// the methods go unlogged.
        /// </summary>
        public CNavigationUtilities()
        {
            try
            {
                objRegistryServices = new CRegistryServices();
                REG_NAV_PARAMS_UPDATED_MSG = (int)RegisterWindowMessage(m_eventString);
                m_objLogger = NLog.LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch(Exception )
            {
                m_objLogger = null;
            }
        }

        public void SetNavMode(NavigationModes objNavModes)
        {
            try
            {
                // The enum is stored as its underlying integer value.
                objRegistryServices.SetValue(1, @"Software\RenviNia\Navigation", "Navigation Mode", (int)objNavModes);
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exception Occured in SetNavMode(): " + e.Message);
                }
            }
        }

        public int GetNavMotionSensitivityValue()
        {
            // Returned unchanged if the read throws.
            int iNavAccel = 1;
            try
            {
                iNavAccel = objRegistryServices.GetValue(1, @"Software\RenviNia\Navigation", "Motion Sensitivity", RegistryValueKind.DWord);
                // Integer division truncates: a stored 25 reads back as 2, and a stored 9 reads
                // back as 0.
                iNavAccel = iNavAccel / 10;
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exception Occured in GetNavMotionSensitivityValue(): " + e.Message);
                }
            }
            return iNavAccel;
        }

        public void SetNavMotionSensitivityValue(int iValue)
        {
            try
            {
                // Inverse of the getter's scaling: 3 is stored as 30 and reads back as 3.
                iValue = iValue * 10;
                objRegistryServices.SetValue(1, @"Software\RenviNia\Navigation", "Motion Sensitivity", iValue);
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exception Occured in SetNavMotionSensitivityValue(): " + e.Message);
                }
            }
        }

        public int GetNavRepeatDelayValue()
        {
            // Returned unchanged if the read throws.
            int iNavRepeatDelay = 1;
            try
            {
                iNavRepeatDelay = objRegistryServices.GetValue(1, @"Software\RenviNia\Navigation", "Key Repeat Delay", RegistryValueKind.DWord);
                // Integer division truncates: a stored 250 reads back as 2.
                iNavRepeatDelay = iNavRepeatDelay / 100;
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exception Occured in GetNavRepeatDelayValue(): " + e.Message);
                }
            }
            return iNavRepeatDelay;
        }

        public void SetNavRepeatDelayValue(int iValue)
        {
            try
            {
                // Inverse of the getter's scaling: 5 is stored as 500 and reads back as 5.
                iValue = iValue * 100;
                objRegistryServices.SetValue(1, @"Software\RenviNia\Navigation", "Key Repeat Delay", iValue);
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exception Occured in SetNavRepeatDelayValue(): " + e.Message);
                }
            }
        }

        public int GetNavDegreesValue()
        {
            // Rotation is stored unscaled; 0 is returned if the read throws.
            int iNavDegreesValue = 0;
            try
            {
                iNavDegreesValue = objRegistryServices.GetValue(1, @"Software\RenviNia\Navigation", "Navigation Rotation", RegistryValueKind.DWord);
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exception Occured in GetNavDegreesValue(): " + e.Message);
                }
            }
            return iNavDegreesValue;
        }

        public void SetNavDegreesValue(int iValue)
        {
            try
            {
                objRegistryServices.SetValue(1, @"Software\RenviNia\Navigation", "Navigation Rotation", iValue);
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exception Occured in SetNavDegreesValue(): " + e.Message);
                }
            }
        }

        public void PostNavUpdateMessage()
        {
            try
            {
                // 0xFFFF is the Win32 HWND_BROADCAST handle, so the message goes to every
                // top-level window. PostMessage queues it and returns without waiting for it to be
                // handled, and it reports failure through its return value rather than by
                // throwing.
                PostMessage((IntPtr)0xFFFF, (uint)REG_NAV_PARAMS_UPDATED_MSG, 0, 0);
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exception Occured in PostNavUpdateMessage(): " + e.Message);
                }
            }
        }

    }
}
