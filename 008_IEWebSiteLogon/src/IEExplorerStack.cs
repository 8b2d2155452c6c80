/*
 * Watches one browser window for the logon helper. It hooks the window's download, document,
 * state-change and quit events, and a caller polls ScanIEDocument to notice URL changes, user
 * reloads and login forms. At most one user action is held in _currentAction at a time: the login,
 * OTP, register and enroll flows each create it and subscribe to its end event, and the handlers
 * for login, OTP, register and enroll set it back to null so a later scan or document load can
 * start another. A found form gets click and Enter-key proxies whose handler captures typed
 * credentials, and a successful login fills and submits the form. On quit, window placement is
 * written to the registry and the instance removes itself from the shared collection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SHDocVw;
using BioLayerAdapter;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics;
using IEWebSiteLogon.UserAction;
using mshtml;
using System.Drawing;
using IEWebSiteLogon.UI;



namespace IEWebSiteLogon
{
    /// <summary>
    /// Lives in WebSiteLogonMgr._ieExplorerStatck, keyed by its browser window; ie_OnQuit removes
    /// that entry.
    /// </summary>
    public class IEExplorerStack
    {
        #region External stuff

        /// <summary>
        /// Sequential layout matches the Win32 RECT that GetWindowRect fills, so the field order
        /// must stay left, top, right, bottom.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// Compared with the browser HWND in IEisForeGroundWindow, so scanning only proceeds while
        /// this window is in front.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Fills the window's outer rectangle in screen coordinates, which RecordIERect compares
        /// with the primary work area.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool GetWindowRect(IntPtr hwnd, ref RECT rect);
        #endregion

        InternetExplorer _ieWindow;
        HtmlEventProxy _htmlClickedProxy;
        HtmlEventProxy _htmlKeydowndProxy;
        /// <summary>
        /// Holds a not-yet-complete ready state seen at DownloadComplete; CheckReadyState compares
        /// it with the current state to catch a load finishing.
        /// </summary>
        SHDocVw.tagREADYSTATE _ieLastReadyState;
        /// <summary>
        /// Set by submit_click so the load caused by a form submit is not counted as a user reload;
        /// cleared by CheckReadyState after the next completed load and on URL change.
        /// </summary>
        bool _ignoreNextRefreshEnvet = false;
        /// <summary>
        /// True only while the login callback clicks or submits the form, letting submit_click tell
        /// an automatic submit from a user one.
        /// </summary>
        bool IsAutoSubmitting { get; set; }
        /// <summary>
        /// Set on URL change or user reload; ScanIEDocument consumes it so each load starts at most
        /// one login attempt.
        /// </summary>
        bool IsIERefreshed { get; set; }
        /// <summary>
        /// Top-level domain of the last scanned page; a change here is what counts as navigation.
        /// </summary>
        string LastUrl { get; set; }
        /// <summary>
        /// Full URL cache, so GetToplevelDomain only runs when the document URL actually changes.
        /// </summary>
        string LastFullUrl { get; set; }
        /// <summary>
        /// Last known foreground state, so focus acquire/release and prompt text change only on a
        /// transition.
        /// </summary>
        bool IsFocus { get; set; }
        /// <summary>
        /// The single running action; null means idle and is the condition for starting a new login
        /// or OTP action.
        /// </summary>
        IEWebSiteLogon.UserAction.ActionBase _currentAction = null;
        OTPMgr _otpMgr;
        OTPExtMgr _otpExtMgr;
        /// <summary>
        /// Filled by GetOTPElements on each main-frame load and reused by the OTP callback to write
        /// values into the same fields.
        /// </summary>
        OTPPageElements _otpPageElements;

        /// <summary>
        /// Only creates the OTP managers and subscribes to four window events; no page work happens
        /// until those fire or ScanIEDocument is called.
        /// </summary>
        public IEExplorerStack(InternetExplorer ie)
        {
            _ieWindow = ie;
            _otpMgr = new OTPMgr();
            _otpExtMgr = new OTPExtMgr();
            _ieWindow.DownloadComplete += _ieWindow_DownloadComplete;
            _ieWindow.DocumentComplete += _ieWindow_DocumentComplete;
            _ieWindow.WindowStateChanged += _ieWindow_WindowStateChanged;
            _ieWindow.OnQuit += ie_OnQuit;
        }

        /// <summary>
        /// Records only states other than complete, so a stored non-complete value tells
        /// CheckReadyState a load was in progress.
        /// </summary>
        void _ieWindow_DownloadComplete()
        {
            if (_ieWindow.ReadyState != tagREADYSTATE.READYSTATE_COMPLETE)
            {
                _ieLastReadyState = _ieWindow.ReadyState;
            }
        }

        /// <summary>
        /// Fires per frame; the ready-state and IsMainFrame checks make OTP detection run only
        /// after the top-level document is fully loaded.
        /// </summary>
        void _ieWindow_DocumentComplete(object pDisp, ref object URL)
        {

            if (_ieWindow.ReadyState == tagREADYSTATE.READYSTATE_COMPLETE && IsMainFrame(ref pDisp))
            {

                _otpExtMgr.StartToOTPProcess(_ieWindow);
                // A fresh holder on each load, so elements from the previous page are not reused.
                _otpPageElements = new OTPPageElements();
                // try to login by OTP.

                if (_otpMgr.GetOTPElements(_ieWindow, ref _otpPageElements))
                {
                    if (_otpPageElements.OTP1Element != null)
                    {
                        // Two OTP fields unless the second is missing; a page with only
                        // OTP1Element gives otpCount 1.
                        int otpCount = 2;
                        if (_otpPageElements.OTP2Element == null)
                            otpCount = 1;

                        StartOTPLogin(otpCount);
                    }
                }
            }
        }

        /// <summary>
        /// Detects a finished reload: e.g. stored state loading, current complete and no submit
        /// pending, so IsIERefreshed becomes true. After a submit the same transition only clears
        /// _ignoreNextRefreshEnvet. Either way the stored state becomes complete, so the transition
        /// is reported once.
        /// </summary>
        void CheckReadyState()
        {
            if (_ieLastReadyState != tagREADYSTATE.READYSTATE_COMPLETE && _ieWindow.ReadyState == tagREADYSTATE.READYSTATE_COMPLETE)
            {
                if (_ignoreNextRefreshEnvet == false)
                {

                    IsIERefreshed = true;
                    IEWLOForm.Trace("IE window was refreshed by user.");
                }

                _ignoreNextRefreshEnvet = false;
                _ieLastReadyState = _ieWindow.ReadyState;

            }
        }


        /// <summary>
        /// The event source is the main frame when its document equals the window's own document; a
        /// subframe event carries a different document.
        /// </summary>
        bool IsMainFrame(ref object pDisp)
        {
            InternetExplorer pDisp1 = (InternetExplorer)pDisp;
            mshtml.IHTMLDocument2 doc2 = pDisp1.Document as mshtml.IHTMLDocument2;
            mshtml.IHTMLDocument2 doc2_self = _ieWindow.Document as mshtml.IHTMLDocument2;
            if (doc2.Equals(doc2_self))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Flag value 0x2 is traced as inactive and 0x3 as active; focus is released or acquired
        /// for the current action's PtrId. Any exception here is swallowed by the empty catch.
        /// </summary>
        void _ieWindow_WindowStateChanged(uint dwWindowStateFlags, uint dwValidFlagsMask)
        {
            try
            {

                mshtml.IHTMLDocument2 doc = _ieWindow.Document as mshtml.IHTMLDocument2;
                string url = BioAdapter.GetToplevelDomain(doc.url);
                if (dwWindowStateFlags == 0x2)
                {
                    BioAdapter.ReleaseFocus(_currentAction.PtrId);
                    IEWLOForm.Trace("IE window is inactive. URL: " + url);

                }
                if (dwWindowStateFlags == 0x3)
                {
                    IEWLOForm.Trace("IE window is active. URL: " + url);
                    BioAdapter.AcquireFocus(_currentAction.PtrId);
                }
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Saves window placement first, then stops any running action, then removes this window's
        /// entry from the shared collection.
        /// </summary>
        void ie_OnQuit()
        {
            IEWLOForm.Trace("Receive MSG: IE QUIT.");
            RecordIERect();
            StopCurrentAction();
            WebSiteLogonMgr._ieExplorerStatck.Remove(_ieWindow);
        }

        /// <summary>
        /// Polled entry point that returns at once unless the window is in front. It detects
        /// navigation by top-level domain, stops the action and re-arms IsIERefreshed on change, or
        /// re-shows the current action's UI on the same domain. Parsing is skipped while an action
        /// runs and no reload happened. Exceptions are swallowed, so a page in transition just
        /// waits for the next scan.
        /// </summary>
        public void ScanIEDocument()
        {
            try
            {
                if (IEisForeGroundWindow() != true)
                {
                    return;
                }

                string url = LastUrl;

                // When the full URL is unchanged, url keeps LastUrl and the domain comparison
                // below finds no change.
                if (LastFullUrl != (_ieWindow.Document as mshtml.IHTMLDocument2).url)
                {
                    LastFullUrl = (_ieWindow.Document as mshtml.IHTMLDocument2).url;
                    url = BioAdapter.GetToplevelDomain(LastFullUrl);
                }

                // detect url changed action
                if (LastUrl != url)
                {
                    IEWLOForm.Trace("IE URL changed to : " + url);
                    LastUrl = url;
                    // stop current user action.
                    StopCurrentAction();
                    // mark document is a refreshed one.
                    IsIERefreshed = true;
                    // Cleared so the next scan recomputes the domain; the proxies are dropped
                    // because they refer to the old document.
                    LastFullUrl = "";
                    _htmlClickedProxy = null;
                    _htmlKeydowndProxy = null;
                    _ignoreNextRefreshEnvet = false;

                }
                else
                {
                    if (_currentAction != null)
                    {
                        _currentAction.ShowUI();
                    }
                }
                //detect page reload by user.
                CheckReadyState();

                // A running action on an unchanged page needs no re-parse.
                if (_currentAction != null && IsIERefreshed == false)
                {
                    return;
                }

                mshtml.IHTMLInputElement account = null;
                mshtml.IHTMLInputElement password = null;
                mshtml.IHTMLFormElement formElement = null;
                mshtml.IHTMLElement submitElement = null;

                // check if a transaction end-point is found.
                // if found, attach a event handler to it.
                if (PageRW.ParseHTML(TransactionType.TransactionType_Register, _ieWindow.Document as mshtml.IHTMLDocument2, ref account, ref password, ref formElement, ref submitElement) == true)
                {
                    // Sites with WLO disabled get neither auto-login nor submit capture.
                    if (BioAdapter.IsWLOEnalbed((_ieWindow.Document as mshtml.IHTMLDocument2).url) == false)
                    {
                        return;
                    }
                    // Consumes the refresh flag so each load starts at most one login attempt.
                    if (IsIERefreshed == true)
                    {
                        IsIERefreshed = false;
                        StartWebsiteLogin();
                    }
                    // If the proxies already hook the same submit element, or the form when there
                    // is no button, attaching again would add duplicate handlers, so return.
                    if (null != _htmlClickedProxy &&
                        _htmlClickedProxy.HTMLElement.Equals(submitElement != null ? (object)submitElement : formElement) == true)
                    {
                        return;
                    }
                    // The submit element is preferred; the form is the fallback target for both
                    // the click and keydown proxies.
                    if (submitElement != null)
                    {
                        IEWLOForm.Trace("Submit button event attached.");
                        _htmlClickedProxy = HtmlEventProxy.Create("onclick", submitElement, submit_click, _ieWindow.Document as mshtml.IHTMLDocument3);
                        _htmlKeydowndProxy = HtmlEventProxy.Create("onkeydown", submitElement, submit_keydown, _ieWindow.Document as mshtml.IHTMLDocument3);
                    }
                    else
                    {
                        IEWLOForm.Trace("Form event attached.");
                        _htmlClickedProxy = HtmlEventProxy.Create("onclick", formElement, submit_click, _ieWindow.Document as mshtml.IHTMLDocument3);
                        _htmlKeydowndProxy = HtmlEventProxy.Create("onkeydown", formElement, submit_keydown, _ieWindow.Document as mshtml.IHTMLDocument3);
                    }
                }
                else
                {
                    StopCurrentLoginAction();
                }
            }
            catch (System.Exception)
            {


            }
        }

        /// <summary>
        /// Returns true only when the browser HWND is the foreground window. On a transition it
        /// releases or acquires focus for the current action and, for a login action, swaps prompt
        /// text and logo by IsBiometric; password logins show the same notice in both directions.
        /// </summary>
        bool IEisForeGroundWindow()
        {
            if (((IntPtr)_ieWindow.HWND).Equals(GetForegroundWindow()) != true)
            {
                if (IsFocus == true)
                {
                    IsFocus = false;

                    if (_currentAction != null)
                    {
                        BioAdapter.ReleaseFocus(_currentAction.PtrId);
                        LoginAction act = _currentAction as LoginAction;
                        if (act != null)
                        {
                            if (act.IsBiometric)
                            {
                                act.SetLoginDescription(Properties.Resources.IDS_NO_FP_FOCUS);
                                act.SetLostFocusLogo();
                            }
                            else
                            {
                                act.SetLoginDescription(Properties.Resources.IDS_ENTER_PASSWORD_NOTICE);
                            }
                        }
                        return false;
                    }
                }
                return false;
            }
            else
            {
                if (IsFocus == false)
                {
                    IsFocus = true;

                    if (_currentAction != null)
                    {
                        BioAdapter.AcquireFocus(_currentAction.PtrId);
                        LoginAction act = _currentAction as LoginAction;
                        if (act != null)
                        {
                            if (act.IsBiometric)
                            {
                                act.SetLoginDescription(Properties.Resources.IDS_SWIPE_FINGER);
                                act.SetGetFocusLogo();
                            }
                            else
                            {
                                act.SetLoginDescription(Properties.Resources.IDS_ENTER_PASSWORD_NOTICE);
                            }
                        }
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Starts a login action only when idle, a profile exists for the URL and the get-started
        /// window is not due.
        /// </summary>
        void StartWebsiteLogin()
        {
            if (_currentAction == null)
            {
                mshtml.IHTMLDocument2 doc2 = (_ieWindow.Document) as mshtml.IHTMLDocument2;
                if (BioAdapter.IsProfileExist(doc2.url))
                {
                    if (BioAdapter.ShowGetStartWindow == false)
                    {
                        _currentAction = new IEWebSiteLogon.UserAction.LoginAction(_ieWindow);

                        (_currentAction as IEWebSiteLogon.UserAction.LoginAction).Login += IEExplorerStack_Login;

                        _currentAction.Start();
                    }
                }
            }
        }

        /// <summary>
        /// On success, filling and submitting is posted to the form's UI thread with BeginInvoke,
        /// so _currentAction is cleared before that work runs. The page is parsed as a logon page
        /// this time, and a parse failure leaves the form untouched.
        /// </summary>
        void IEExplorerStack_Login(object sender, IEWebSiteLogon.UserAction.LoginEventArgs e)
        {

            IEWLOForm.Trace("Login result: " + e.loginResult);
            if (e.loginResult == true)
            {
                IEWLOForm.Instance.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        mshtml.IHTMLInputElement account = null, password = null;
                        mshtml.IHTMLFormElement formElement = null;
                        mshtml.IHTMLElement submitElement = null;
                        IEWLOForm.Trace("Try to find password related fields.");
                        if (PageRW.ParseHTML(TransactionType.TransactionType_Logon,
                            _ieWindow.Document as mshtml.IHTMLDocument2, ref account, ref password,
                            ref formElement, ref submitElement))
                        {
                            IEWLOForm.Trace("Password and username fields found. try to fill them and submit.");
                            account.value = e.Profile.Account;
                            password.value = e.Profile.Password;
                            // Set around the click or submit so submit_click, if triggered by it,
                            // stops the action instead of capturing credentials again.
                            IsAutoSubmitting = true;
                            if (submitElement != null)
                            {
                                submitElement.click();
                            }
                            else if (formElement != null)
                            {
                                formElement.submit();
                            }
                            IsAutoSubmitting = false;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        IEWLOForm.Trace("IEExplorerStack_Login exception:  " + ex.Message);

                    }
                }));
            }

            // Reset whether or not login succeeded, so a later scan can start another action.
            _currentAction = null;
        }

        /// <summary>
        /// Requires idle state, a saved profile for the URL, an enrolled user and a connected
        /// sensor; otherwise the OTP fields are left to the user.
        /// </summary>
        void StartOTPLogin(int otpCount)
        {

            // cheeck conditions.
            if (_currentAction == null)
            {
                mshtml.IHTMLDocument2 doc2 = (_ieWindow.Document) as mshtml.IHTMLDocument2;
                if (BioAdapter.IsProfileExist(doc2.url) &&
                    BioAdapter.CurrentUserEnrolled &&
                    BioAdapter.SensorConnected)
                {
                    _currentAction = new IEWebSiteLogon.UserAction.OTPAction(_ieWindow, otpCount);

                    (_currentAction as IEWebSiteLogon.UserAction.OTPAction).OTPLogin += IEExplorerStack_OTPLogin;

                    _currentAction.Start();
                }
            }
        }
        /// <summary>
        /// On success, OTP values are written through the elements captured at document load, not
        /// from a fresh parse.
        /// </summary>
        void IEExplorerStack_OTPLogin(object sender, IEWebSiteLogon.UserAction.OTPEventArgs e)
        {
            if (e.OTPResult == false)
            {
                IEWLOForm.Trace("OTP Login Cancelled or failed.");
            }
            else
            {
                _otpMgr.ProcessOTPPage(_otpPageElements, e.OTP1, e.OTP2);
            }
            _currentAction = null;
        }

        /// <summary>
        /// A successful register moves on to the OTP get-started flow for this window.
        /// </summary>
        void IEExplorerStack_Register(object sender, IEWebSiteLogon.UserAction.RegisterEventArgs e)
        {
            if (e.RegisterResult == false)
            {
                IEWLOForm.Trace("Register Cancelled or failed.");
            }
            else
            {
                _otpExtMgr.ShowOTPGetStarted(_ieWindow);
            }
            _currentAction = null;
        }

        /// <summary>
        /// Replaces any running action with an enroll action; its end handler sets _currentAction
        /// back to null.
        /// </summary>
        void ShowDiscoveryBar(WEBProfile webProfile)
        {
            StopCurrentAction();

            _currentAction = new IEWebSiteLogon.UserAction.EnrollAction(_ieWindow, webProfile);

            _currentAction.Start();

            (_currentAction as IEWebSiteLogon.UserAction.EnrollAction).EnrollEnd += IEExplorerStack_EnrollEnd;
        }

        void IEExplorerStack_EnrollEnd(object sender, IEWebSiteLogon.UserAction.EnrollAction.EnrollEndEventArgs e)
        {
            if (e.Result == false)
            {
                IEWLOForm.Trace("Enrollment Cancelled or failed.");
            }
            // reset _currentAction.
            _currentAction = null;
        }

        /// <summary>
        /// With AlwaysRemberWLOPassword set, the profile is saved at once as a one-item list for
        /// its address and no bar is shown; otherwise a register action replaces the current one.
        /// </summary>
        void ShowRegisterBar(WEBProfile webProfile)
        {
            if (BioAdapter.AlwaysRemberWLOPassword == true)
            {
                List<WEBProfile> profiles = new List<WEBProfile>();
                profiles.Add(webProfile);
                BioAdapter.SetProfileList(webProfile.FullAddr, profiles);
                IEWLOForm.Trace(webProfile.FullAddr);
                IEWLOForm.Trace("UserName: " + webProfile.Account);

                return;

            }
            StopCurrentAction();

            (_currentAction) = new IEWebSiteLogon.UserAction.RegisterAction(_ieWindow, webProfile);

            _currentAction.Start();

            (_currentAction as IEWebSiteLogon.UserAction.RegisterAction).Register += IEExplorerStack_Register;
        }

        /// <summary>
        /// Key code 13 is Enter, which is treated the same as clicking the submit target.
        /// </summary>
        void submit_keydown(object sender, System.EventArgs e)
        {
            IEWLOForm.Trace("submit_keydown called.");
            if ((e as MyEventArgs).Event.keyCode == 13)
            {
                submit_click(sender, e);
            }

        }

        /// <summary>
        /// Runs on a user submit. It marks the coming reload as expected and stops the action when
        /// the submit came from auto-login. Otherwise it re-parses the page and, if account and
        /// password are both non-empty, builds a profile from them and the document URL, then shows
        /// the register or discovery bar. Exceptions are only traced.
        /// </summary>
        void submit_click(object sender, System.EventArgs e)
        {
            try
            {
                IEWLOForm.Trace("submit_click called.");
                _ignoreNextRefreshEnvet = true;
                if (IsAutoSubmitting)
                {
                    StopCurrentAction();
                    return;
                }

                mshtml.IHTMLInputElement account = null;
                mshtml.IHTMLInputElement password = null;
                mshtml.IHTMLFormElement formElement = null;
                mshtml.IHTMLElement submitElement = null;
                if (PageRW.ParseHTML(
                    TransactionType.TransactionType_Register,
                    _ieWindow.Document as mshtml.IHTMLDocument2,
                    ref account,
                    ref password,
                    ref formElement,
                    ref submitElement))
                {
                    IEWLOForm.Trace("Password Field found.");

                    // Empty fields mean nothing to save, so no bar appears.
                    if (!string.IsNullOrEmpty(account.value) && !string.IsNullOrEmpty(password.value))
                    {
                        // The URL is taken from the document the proxy was attached to, via the
                        // sender.
                        mshtml.IHTMLDocument2 doc2 = (sender as HtmlEventProxy).HTMLDocuemnt as mshtml.IHTMLDocument2;


                        WEBProfile webProfile = new WEBProfile(account.value,
                            password.value, "", doc2.url, OTPSTATUSType.OTPSTATUSType_Error, "");

                        IsAutoSubmitting = false;
                        StopCurrentAction();

                        // && binds tighter than ||, so this reads (sensor connected and user
                        // enrolled) or (no sensor and identity enrolled).
                        if (BioAdapter.SensorConnected == true &&
                            BioAdapter.CurrentUserEnrolled == true ||
                            BioAdapter.SensorConnected == false &&
                            BioAdapter.IdentityEnrolled == true)
                        {
                            IEWLOForm.Trace("Begin Register Action.");
                            ShowRegisterBar(webProfile);
                        }
                        else
                        {
                            // With neither enrollment case met, discovery is offered unless it was
                            // suppressed.
                            if (BioAdapter.DiscoverySuppressed == false)
                            {
                                IEWLOForm.Trace("Begin Dicscovery Action.");
                                ShowDiscoveryBar(webProfile);
                            }
                        }
                    }

                }
                else
                {

                    IEWLOForm.Trace("Password Field not found.");
                }

            }
            catch (System.Exception ex)
            {
                IEWLOForm.Trace("Submit exception: " + ex.Message);
            }


        }

        /// <summary>
        /// Stops any running action; event subscriptions on the window are left as they are.
        /// </summary>
        public void Destroy()
        {
            StopCurrentAction();

        }

        /// <summary>
        /// Counts the window as full size when left and top are at or below 0 and its width reaches
        /// the primary work area: e.g. rect (-8,-8,1928,1048) on a 1920-wide area gives width 1936
        /// ≥ 1920. Bytes 4 and 8 of Window_Placement are then set to 2 and 3, otherwise 0 and 1.
        /// Any failure, such as a missing key or value, is only traced.
        /// </summary>
        void RecordIERect()
        {
            try
            {
                IEWLOForm.Trace("Start RecordIERect");

                RECT IErect = new RECT();
                IntPtr hwnd = new IntPtr(_ieWindow.HWND);
                GetWindowRect(hwnd, ref IErect);

                Rectangle rectangleWorkArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                int hight = rectangleWorkArea.Height;
                int width = rectangleWorkArea.Width;

                IEWLOForm.Trace("The rectangleWorkArea.Height is " + hight.ToString());
                IEWLOForm.Trace("The rectangleWorkArea.Width is" + width.ToString());


                // Opened writable (true) because the value is written back below.
                Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Internet Explorer\\Main", true);
                byte[] value = (byte[])registryKey.GetValue("Window_Placement");


                if (IErect.left <= 0 && IErect.top <= 0 && IErect.right - IErect.left >= width)
                {
                    IEWLOForm.Trace("The IE is full size");

                    value[4] = 2;//把之前是隐藏的状态改为最大化
                    value[8] = 3;//把窗口显示状态改为最大化
                    registryKey.SetValue("Window_Placement", value, Microsoft.Win32.RegistryValueKind.Binary);
                }
                else
                {

                    value[4] = 0;//把之前是隐藏的状态还原为正常形式
                    value[8] = 1;//把窗口显示状态还原为正常形式
                    registryKey.SetValue("Window_Placement", value, Microsoft.Win32.RegistryValueKind.Binary);
                }
                IEWLOForm.Trace("Finish RecordIERect");

            }
            catch (Exception ex)
            {
                IEWLOForm.Trace("RecordIERect Exception: " + ex.Message);
            }

        }

        /// <summary>
        /// Does not itself set _currentAction to null; the end-event handlers do that.
        /// </summary>
        void StopCurrentAction()
        {
            try
            {
                if (_currentAction != null)
                {
                    _currentAction.Stop();
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Stops only a login action, leaving register, enroll or OTP actions running when the page
        /// has no login form.
        /// </summary>
        void StopCurrentLoginAction()
        {
            try
            {
                if (_currentAction is IEWebSiteLogon.UserAction.LoginAction)
                {

                    _currentAction.Stop();

                }
            }
            catch (System.Exception) { }
        }
    }
}
