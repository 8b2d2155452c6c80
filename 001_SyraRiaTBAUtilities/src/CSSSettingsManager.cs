/*
 * Reads and writes the current user's screen saver settings under HKCU\Control Panel\Desktop and
 * tells Windows about each change through SystemParametersInfo. A single lazily created instance
 * holds a registry helper, an optional NLog logger and two cached values: the timeout in minutes
 * and whether the saver is active. The public getters refresh these caches, and the setters
 * consult them to skip redundant writes. Callers work in minutes while the registry and the system
 * call use seconds, so SetScreenSaveTimeOut and GetScreenSaveTimeOut do the conversion. The get
 * and set methods catch and log their own exceptions and return defaults instead of throwing.
 */
using System;
using System.Timers;
using System.Windows;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;


namespace SyraRia.TBAUtilities
{
    /// <summary>
    /// Only GetInstance can create an instance, because the constructor is private; all callers
    /// then share the same cached timeout and active state.
    /// </summary>
    public class CSSSettingsManager
    {
        #region Public Functions
        #region API

        /// <summary>
        /// The value being set travels in uiParam; pvParam is a ref int, so set calls pass a dummy
        /// local and the get call reads the result back through it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo")]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, ref int pvParam,
    uint fWinIni);

        /// <summary>
        /// The first call builds the instance and every later call returns that same object.
        /// </summary>
        public static CSSSettingsManager GetInstance()
        {
            if (m_objSSSettingsmgr == null)
            {
                m_objSSSettingsmgr = new CSSSettingsManager();
            }

            return m_objSSSettingsmgr;
        }

        /// <summary>
        /// strPath is the program to run as the saver and is only used when enabling. Exceptions
        /// are logged and swallowed, so if a registry call throws partway through, m_bSSActive
        /// keeps its old value even though some keys may already have been written.
        /// </summary>
        public void SetScreenSaverActive(bool bActive, string strPath)
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering SetScreenSaverActive()");
            }

            string strPath1 = strPath;
            try
            {
                // Enabling acts only when the request differs from the cached state. A call to
                // turn the saver off is always carried out.
                if (m_bSSActive != bActive || !bActive)
                {
                    if (bActive)
                    {
                        // ScreenSaveActive is written through WriteRegistry with a full
                        // HKEY_CURRENT_USER path, while SCRNSAVE.EXE goes through SetValue with a
                        // root key and a relative path.
                        m_objregservices.WriteRegistry(@"HKEY_CURRENT_USER\Control Panel\Desktop\", "ScreenSaveActive", "1");
                        m_objregservices.SetValue((int)RegistryRootKeys.HKCU, @"Control Panel\Desktop\", "SCRNSAVE.EXE", strPath1);
                        BroadcastInformation((uint)ScreenSaverSystemMessages.SPI_SETSCREENSAVEACTIVE, 1);
                        // The stored registry string is compared with the system's own timeout
                        // converted back to seconds. For example, if the system reports 90
                        // seconds, GetScreenSaveTimeOut rounds this up to 2 minutes, the expected
                        // string is "120", and the mismatch with "90" rewrites the timeout as 120
                        // seconds and broadcasts it. GetScreenSaveTimeOut also refreshes
                        // m_itimeout as a side effect.
                        string strTimeOut = m_objregservices.GetValue((int)RegistryRootKeys.HKCU, @"Control Panel\Desktop", "ScreenSaveTimeOut");
                        int itimeout = GetScreenSaveTimeOut();
                        if (strTimeOut != (itimeout * 60).ToString())
                        {
                            if (m_objlogger != null)
                            {
                                m_objlogger.Error(@"Registry key [HCU\Control Panel\Desktop\ScreenSaveTimeOut] need to be updated");
                            }
                            SetScreenSaveTimeOut(itimeout);
                        }
                        m_bSSActive = true;
                    }
                    else
                    {
                        m_objregservices.WriteRegistry(@"HKEY_CURRENT_USER\Control Panel\Desktop\", "ScreenSaveActive", "0");
                        // SCRNSAVE.EXE is deleted only when a value is present.
                        // GetScreenSaverActive treats a missing path as inactive even if
                        // ScreenSaveActive were "1".
                        if (m_objregservices.GetValue((int)RegistryRootKeys.HKCU, @"Control Panel\Desktop\", "SCRNSAVE.EXE") != null)
                        {
                            m_objregservices.DeleteRegistryKey((int)RegistryRootKeys.HKCU, @"Control Panel\Desktop\", "SCRNSAVE.EXE");
                        }
                        // The cache is cleared before the broadcast. If the broadcast fails,
                        // BroadcastInformation only logs it, so the cache still reads off.
                        m_bSSActive = false;
                        BroadcastInformation((uint)ScreenSaverSystemMessages.SPI_SETSCREENSAVEACTIVE, 0);
                    }
                }
            }
            catch (Exception excapModInfo)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in SetScreenSaverActive(): " + excapModInfo.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting SetScreenSaverActive()");
                }
            }

        }

        /// <summary>
        /// itimeout is in minutes. The timeout is written only when it differs from m_itimeout.
        /// Before any read has refreshed the cache, that value is 10, so a request for 10 writes
        /// nothing. The secure flag is written on every call.
        /// </summary>
        public void SetSSTimeOutandIsSecure(int itimeout, bool bissecure)
        {
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering SetSSTimeOutandIsSecure()");
                }

                if (m_itimeout != itimeout)
                {
                    SetScreenSaveTimeOut(itimeout);
                    // The cache is updated even if SetScreenSaveTimeOut failed, because that
                    // method swallows its own exceptions.
                    m_itimeout = itimeout;
                }

                SetScreenSaverIsSecure(bissecure);
            }
            catch (Exception excapModInfo)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in SetSSTimeOutandIsSecure(): " + excapModInfo.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting SetSSTimeOutandIsSecure()");
                }
            }
        }

        /// <summary>
        /// The out values are set to 10 minutes and not secure before the try, so the caller always
        /// receives defined values, even when a read throws.
        /// </summary>
        public void GetSSTimeOutandIsSecure(out int itimeout, out bool bissecure)
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering GetSSTimeOutandIsSecure()");
            }
            itimeout = 10;
            bissecure = false;
            try
            {
                itimeout = GetScreenSaveTimeOut();

                bissecure = GetScreenSaverIsSecure();

            }
            catch (Exception excapModInfo)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetSSTimeOutandIsSecure(): " + excapModInfo.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetSSTimeOutandIsSecure()");
                }
            }
        }

        /// <summary>
        /// Returns false whenever the read fails. In that case m_bSSActive is left unchanged,
        /// because the exception skips the cache assignment.
        /// </summary>
        public bool GetScreenSaverActive()
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering GetScreenSaverActive()");
            }

            bool bActive = false;
            try
            {

                string strActive = m_objregservices.GetValue((int)RegistryRootKeys.HKCU, @"Control Panel\Desktop", "ScreenSaveActive");
                // A missing or empty ScreenSaveActive value is created as "0" and treated as off,
                // so a later read finds an explicit value.
                if (string.IsNullOrEmpty(strActive))
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Error(@"Registry key [HCU\Control Panel\Desktop\ScreenSaveActive] isn't existent");
                    }
                    m_objregservices.WriteRegistry(@"HKEY_CURRENT_USER\Control Panel\Desktop\", "ScreenSaveActive", "0");
                    strActive = "0";
                }

                // The saver counts as active only when ScreenSaveActive is "1" and SCRNSAVE.EXE
                // names a file. The cache is set here to the state that was read.
                if (strActive.ToLower().Equals("1"))
                {
                    string strScrnSavePath = m_objregservices.GetValue((int)RegistryRootKeys.HKCU, @"Control Panel\Desktop\", "SCRNSAVE.EXE");
                    if (!string.IsNullOrEmpty(strScrnSavePath))
                    {
                        bActive = true;
                    }
                }
                m_bSSActive = bActive;
            }
            catch (Exception excapModInfo)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetScreenSaverActive(): " + excapModInfo.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetScreenSaverActive()");
                }
            }
            return bActive;
        }

        #endregion API

        #endregion Public Functions

        #region Constructor
        /// <summary>
        /// If NLog cannot supply the logger, m_objlogger stays null, which is why every log call in
        /// the class is guarded by a null check. A failure while creating the registry helper is
        /// not caught here and reaches GetInstance's caller.
        /// </summary>
        private CSSSettingsManager()
        {
            m_objregservices = new CRegistryServices();
            try
            {
                m_objlogger = NLog.LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        } //CSSSettingsManager()
        #endregion Constructor

        #region Private Functions

        /// <summary>
        /// Writes "1" or "0" to ScreenSaverIsSecure. Unlike the timeout and active settings, no
        /// SystemParametersInfo broadcast follows.
        /// </summary>
        private void SetScreenSaverIsSecure(bool bissecure)
        {
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering SetScreenSaverIsSecure()");
                }

                if (bissecure)
                {
                    m_objregservices.WriteRegistry(@"HKEY_CURRENT_USER\Control Panel\Desktop\", "ScreenSaverIsSecure", "1");
                }
                else
                {
                    m_objregservices.WriteRegistry(@"HKEY_CURRENT_USER\Control Panel\Desktop\", "ScreenSaverIsSecure", "0");
                }
            }
            catch (Exception excapModInfo)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in SetScreenSaverIsSecure(): " + excapModInfo.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting SetScreenSaverIsSecure()");
                }
            }
        }

        /// <summary>
        /// Takes minutes. The registry value is written first, then the same seconds value is
        /// passed as uiParam to SPI_SETSCREENSAVETIMEOUT. For example, 5 minutes becomes "300" in
        /// the registry and 300 in the broadcast.
        /// </summary>
        private void SetScreenSaveTimeOut(int itimeout)
        {
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering SetScreenSaveTimeOut()");
                }

                //need to convert minutes into seconds because the registry value for the screen save time out
                //is in seconds
                itimeout = itimeout * 60;
                m_objregservices.WriteRegistry(@"HKEY_CURRENT_USER\Control Panel\Desktop\", "ScreenSaveTimeOut", itimeout.ToString());
                BroadcastInformation((uint)ScreenSaverSystemMessages.SPI_SETSCREENSAVETIMEOUT, (uint)itimeout);
            }
            catch (Exception excapModInfo)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in SetScreenSaveTimeOut(): " + excapModInfo.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting SetScreenSaveTimeOut()");
                }
            }
        }

        /// <summary>
        /// Works like GetScreenSaverActive: a missing or empty value is written back as "0" and
        /// read as not secure, and only "1" counts as secure. Nothing is cached for this flag.
        /// </summary>
        private bool GetScreenSaverIsSecure()
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering GetScreenSaverIsSecure()");
            }

            bool bissecure = false;
            try
            {

                string strIsSecure = m_objregservices.GetValue((int)RegistryRootKeys.HKCU, @"Control Panel\Desktop", "ScreenSaverIsSecure");
                if (string.IsNullOrEmpty(strIsSecure))
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Error(@"Registry key [HCU\Control Panel\Desktop\ScreenSaverIsSecure] isn't existent");
                    }
                    m_objregservices.WriteRegistry(@"HKEY_CURRENT_USER\Control Panel\Desktop\", "ScreenSaverIsSecure", "0");
                    strIsSecure = "0";
                }
                if (strIsSecure.ToLower().Equals("1"))
                {
                    bissecure = true;
                }
            }
            catch (Exception excapModInfo)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetScreenSaverIsSecure(): " + excapModInfo.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetScreenSaverIsSecure()");
                }
            }
            return bissecure;
        }

        /// <summary>
        /// The result comes from the live system setting, not the registry. It is cached in
        /// m_itimeout whenever no exception occurs, including the 10-minute default after a failed
        /// query.
        /// </summary>
        private int GetScreenSaveTimeOut()
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering GetScreenSaveTimeOut()");
            }

            int itimeout = 10; // default timeout is 10 minutes
            try
            {
                //Buffer to receive screen saver timeout in seconds.
                int iTimeoutSec = 0;

                //Query screen saver timeout. 
                if (QueryScreenSaveTimeOut(out iTimeoutSec))
                {
                    if (iTimeoutSec > 0)
                    {
                        //the timeout is kept in minutes, so the timeout in seconds is converted to minutes and rounded up.
                        if (iTimeoutSec % 60 == 0)
                        {
                            itimeout = iTimeoutSec / 60;
                        }
                        else
                        {
                            itimeout = iTimeoutSec / 60 + 1;
                        }
                    }
                    else
                    {
                        // A system timeout of zero or less is reported as 1 minute, so callers
                        // never see a zero timeout when the query succeeds.
                        itimeout = 1;
                    }
                }
                m_itimeout = itimeout;
            }
            catch (Exception excapModInfo)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetScreenSaveTimeOut(): " + excapModInfo.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetScreenSaveTimeOut()");
                }
            }
            return itimeout;
        }

        /// <summary>
        /// Applies a system parameter and broadcasts the change. A false return is only logged, and
        /// the caller continues as if the change succeeded.
        /// </summary>
        private void BroadcastInformation(uint uiSystemmsg, uint uivalue)
        {
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering BroadcastInformation()");
                }

                // SPIF_SENDCHANGE asks Windows to notify running programs that the setting
                // changed. Without it, the new value is applied but other programs are not told.
                const uint SPIF_SENDCHANGE = 0x00000002;

                // This placeholder only satisfies the ref parameter of the import; the value being
                // set is carried in uivalue.
                int pvParam = 0;

                bool bRet = SystemParametersInfo(uiSystemmsg, uivalue, ref pvParam, SPIF_SENDCHANGE);
                if (!bRet)
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Error("BroadcastInformation failed, uiSystemmsg = " + uiSystemmsg + ", uivalue = " + uivalue);
                    }
                }
            }
            catch (Exception excapModInfo)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in BroadcastInformation(): " + excapModInfo.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting BroadcastInformation()");
                }
            }
        }

        /// <summary>
        /// Returns the timeout in seconds through iTimeout and true on success. On a false return
        /// or an exception, iTimeout stays 0 and the method returns false, so GetScreenSaveTimeOut
        /// keeps its 10-minute default.
        /// </summary>
        private bool QueryScreenSaveTimeOut(out int iTimeout)
        {
            iTimeout = 0;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering QueryScreenSaveTimeOut()");
                }
                int pvParam = 0;
                const uint SPI_GETSCREENSAVETIMEOUT = 0x000E;
                // fWinIni is 0 because this call only reads the setting, so there is nothing to
                // save or broadcast. The finally block still logs the exit after the return.
                bool bRet = SystemParametersInfo(SPI_GETSCREENSAVETIMEOUT, 0, ref pvParam, 0);
                if (bRet)
                {
                    iTimeout = pvParam;
                }
                else
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Error("SystemParametersInfo return false");
                    }
                }
                return bRet;
            }
            catch (Exception excapModInfo)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in QueryScreenSaveTimeOut(): " + excapModInfo.Message);
                }
                return false;
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting QueryScreenSaveTimeOut()");
                }
            }
        }
        #endregion Private Functions

        #region Member Variables
        /// <summary>
        /// Null when logger creation failed in the constructor.
        /// </summary>
        private NLog.Logger m_objlogger;
        /// <summary>
        /// Holds the shared instance created by GetInstance.
        /// </summary>
        private static CSSSettingsManager m_objSSSettingsmgr = null;
        private CRegistryServices m_objregservices = null;
        /// <summary>
        /// Cached timeout in minutes. It is refreshed by GetScreenSaveTimeOut and by
        /// SetSSTimeOutandIsSecure, and only the latter reads it to decide whether a write is
        /// needed.
        /// </summary>
        private int m_itimeout = 10; // in minutes
        /// <summary>
        /// Indicates if the screen saver is active or not
        /// </summary>
        private bool m_bSSActive = false;
        #endregion Member Variables
    }//class CSSSettingsManager
}//namespace SyraRia.TBAUtilities
