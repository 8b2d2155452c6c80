/*
 * Drives a one-time-password login in Internet Explorer. ShowUI puts up a LoginHtmlBar, and Start
 * launches a worker thread that polls BioAdapter.GetVIPOTP until it has one or two fresh codes.
 * The worker then raises OTPLogin with the result and the codes, and hides the bar. After a poll
 * that yields no usable code, the worker shows a VipTimer dialog and blocks on a ManualResetEvent.
 * A timeout makes it poll again, while a close, a cancel or Stop ends the attempt. A static
 * _lastOTP, shared by all instances, keeps a code from being accepted again by the next login.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SHDocVw;
using BioLayerAdapter;
using IEWebSiteLogon.UI;
using ProfileManagement;

namespace IEWebSiteLogon.UserAction
{
    /// <summary>
    /// Carries the outcome of GetOTP; in two-code mode OTP2 holds the second code, otherwise it
    /// stays empty.
    /// </summary>
    public class OTPEventArgs : EventArgs
    {
        public string OTP1 { get; set; }
        public string OTP2 { get; set; }
        public bool OTPResult { get; set; }

        public OTPEventArgs(bool otpResult,string otp1,string otp2)
        {
            OTP1 = otp1;
            OTP2 = otp2;
            OTPResult = otpResult;
        }
    }

    public class OTPAction : ActionBase
    {
        /// <summary>
        /// Static, so it is shared by every OTPAction in the process. GetOTP overwrites it at the
        /// end of each run unless the timer dialog cancelled that run.
        /// </summary>
        private static string _lastOTP = "";
        private Thread _otpThread = null;
        private VipTimer _vipTimerDlg = null;
        /// <summary>
        /// Replaced by a new event on each ShowVIPTimerDlg call; the dialog handlers and Stop set
        /// it to release the waiting worker.
        /// </summary>
        private ManualResetEvent _timerEvent = null;
        /// <summary>
        /// True (timeout) tells GetOTP to poll again; false (close, cancel or Stop) makes it return
        /// false.
        /// </summary>
        private bool _timerResult = false;
        /// <summary>
        /// Only 1 or 2 are accepted; any other count makes GetOTP return false at once.
        /// </summary>
        private int _otpCount = 0;

        public LoginHtmlBar LoginBar
        {
            get;
            private set;
        }

        public OTPAction(InternetExplorer ie, int otpCount) : base(ie)
        {
            _otpCount = otpCount;
        }

        public event EventHandler<OTPEventArgs> OTPLogin;

        /// <summary>
        /// Copying the delegate to a local first means an unsubscribe between the null check and
        /// the call cannot cause a null invoke. Handlers run on the worker thread.
        /// </summary>
        protected virtual void OnOTPLogin(OTPEventArgs e)
        {
            var temp = OTPLogin;
            if (temp != null)
            {
                temp(this, e);
            }
        }

        public override bool IsReadyToShowUI
        {
            get;
            set;
        }

        /// <summary>
        /// Runs under UILock and does nothing unless IsReadyToShowUI is true. Each call creates a
        /// new bar, shows it with an empty account list, and attaches the Closed and Help handlers
        /// even when the bar was already shown.
        /// </summary>
        public override void ShowUI()
        {
            lock (UILock)
            {
                if (!this.IsReadyToShowUI)
                {
                    return;
                }
                LoginBar = new LoginHtmlBar(this.IEAdapter.IE);
                if (!LoginBar.IsShown)
                {
                    List<LoginAccountInfo> userList = new List<LoginAccountInfo>();
                    LoginBar.Show(IsBiometric, IsPassword, userList);
                }
                LoginBar.Closed += new EventHandler<HtmlUIEventArgs>(Loginbar_Closed);
                LoginBar.Help += new EventHandler<HtmlUIEventArgs>(this.LoginBar_Help);
            }
        }

        /// <summary>
        /// Only the first call creates a thread; ThreadId is recorded before Start, and the action
        /// itself is passed as the thread argument.
        /// </summary>
        public override void Start()
        {
            if (_otpThread == null)
            {
                _otpThread = new Thread(LoginThread_Proc);
                ThreadId = _otpThread.ManagedThreadId;
                _otpThread.Start(this);
            }
        }
      
        /// <summary>
        /// Any exception is swallowed, including one thrown when Stop runs before Start has created
        /// the thread.
        /// </summary>
        public override void Stop()
        {
            try
            {
                BioAdapter.Cancel(PtrId);
                // Releases a worker blocked in ShowVIPTimerDlg with a false result, so GetOTP
                // returns false.
                if(_timerEvent != null){
                    _timerResult = false;
                    _timerEvent.Set();
                }
                // Waits at most 2000 ms; the worker may still be running after Stop returns.
                _otpThread.Join(2000);
            }
            catch (Exception)
            {
            }
        }

        protected override void CB_Set_FeedBack(UIFeedbackType type)
        {
            // Relies on ShowUI having set LoginBar.
            LoginBar.CurUIFeedbackType = type;
        }

        private void LoginThread_Proc(Object arg)
        {
            OTPAction otpA = arg as OTPAction;
            // Exits quietly without raising OTPLogin when the adapter, the browser or its document
            // is missing.
            if (otpA == null || otpA.IEAdapter == null || 
                otpA.IEAdapter.IE == null || otpA.IEAdapter.Doc2 == null)
            {
                return;
            }
            try
            {
                String otp1 = String.Empty;
                String otp2 = String.Empty;
                bool otpResult = GetOTP(_otpCount, ref otp1, ref otp2);
                // The event is raised before the bar is hidden, and it is raised on failure too,
                // with OTPResult false. Any exception from GetOTP, the handlers or Hide is
                // swallowed.
                OnOTPLogin(new OTPEventArgs(otpResult,otp1,otp2));
                otpA.LoginBar.Hide();
            }
            catch (Exception) { }
        }

        public void Loginbar_Closed(object sender, HtmlUIEventArgs e)
        {
            try
            {
                // cancel operation
                IEWLOForm.Trace(@"Close button Clicked.");
                // Cancels the pending biometric operation before hiding the bar that raised the
                // event.
                BioAdapter.Cancel(this.PtrId);
                // make Login bar hide
                LoginHtmlBar ob = sender as LoginHtmlBar;
                ob.Hide();
            }
            catch (Exception) { }
        }

        private void LoginBar_Help(object sender, HtmlUIEventArgs e)
        {
            Util.WLOHelp.ShowHelp(IEAdapter.IE);
        }

        /// <summary>
        /// Get OTP. 
        /// </summary>
        /// <param name="otpCount">OTP count. 1: just 1 otp. 2: need 2 otp.</param>
        /// <param name="otp1">get otp</param>
        /// <param name="otp2">2nd otp, used as password if otpCount is 2, only return when get 2 valid otps.</param>
        /// <returns>true if get OTP successfully, false did not get OTP.</returns>
        private bool GetOTP(int otpCount, ref String otp1, ref String otp2)
        {
            if (otpCount != 1 && otpCount != 2)
            {
                return false;
            }
            bool ret = false;
            String otp = String.Empty;
            String sot = String.Empty;
            if (otpCount == 1)
            {
                // The loop also ends when GetVIPOTP returns false. In that case ret stays false,
                // yet _lastOTP is still overwritten with otp1, which may be empty.
                while (BioAdapter.GetVIPOTP(ref otp, ref sot))
                {
                    IEWLOForm.Trace("OTP received, second OTP present: " + !String.IsNullOrEmpty(sot));
                    // When the device supplies a second code, that second code is used as the
                    // single OTP and is compared against _lastOTP.
                    if (String.IsNullOrEmpty(sot))
                    {
                        if (_lastOTP != otp)
                        {
                            otp1 = otp;
                            ret = true;
                            break;
                        }
                    }
                    else
                    {
                        if (_lastOTP != sot)
                        {
                            otp1 = sot;
                            otp2 = String.Empty;
                            ret = true;
                            break;
                        }
                    }
                    // The code was already used, so the worker waits on the timer dialog; a false
                    // result means the user cancelled.
                    if (!ShowVIPTimerDlg(this.IEAdapter.IE))
                    {
                        return false; // login is cancelled.
                    }
                }
                _lastOTP = otp1;
            }
            else
            {
                while (BioAdapter.GetVIPOTP(ref otp, ref sot))
                {
                    IEWLOForm.Trace("OTP received, second OTP present: " + !String.IsNullOrEmpty(sot));
                    if (String.IsNullOrEmpty(sot))
                    {
                        // The code must differ from the previous run's code and from the one
                        // already collected, so two distinct consecutive codes are needed.
                        if (_lastOTP != otp && otp1 != otp)
                        {
                            if (String.IsNullOrEmpty(otp1))
                            {
                                otp1 = otp;
                            }
                            else
                            {
                                otp2 = otp;
                                ret = true;
                                break;
                            }
                        }
                    }
                    else if (_lastOTP != otp && _lastOTP != sot)
                    {
                        otp1 = otp;
                        otp2 = sot;
                        ret = true;
                        break;
                    }
                    if (!ShowVIPTimerDlg(this.IEAdapter.IE))
                    {
                        return false; // login is cancelled.
                    }
                }
                // Only the second code is remembered for the next run's freshness checks.
                _lastOTP = otp2;
            }
            return ret;
        }

        /// <summary>
        /// The dialog and its handlers are created only once. Each call makes a new event and then
        /// blocks the calling thread until a dialog handler or Stop sets that event.
        /// </summary>
        private bool ShowVIPTimerDlg(SHDocVw.InternetExplorer ie){
            if (_vipTimerDlg == null)
            {
                _vipTimerDlg = new VipTimer(ie);
                _vipTimerDlg.Closed += this.vipTimerDlg_Closed;
                _vipTimerDlg.Cancel += this.vipTimerDlg_Closed;
                _vipTimerDlg.Timeout += this.vipTimerDlg_Timeout;
            }
            _timerEvent = new ManualResetEvent(false);
            _vipTimerDlg.ShowDialog();
            _timerEvent.WaitOne();
            return _timerResult;
        }

        /// <summary>
        /// Shared by the Closed and Cancel events; it reports false, which ends GetOTP with a
        /// cancelled result.
        /// </summary>
        private void vipTimerDlg_Closed(object sender, HtmlUIEventArgs e)
        {
            VipTimer vipTimer = sender as VipTimer;
            if (vipTimer == null)
            {
                return;
            }
            vipTimer.Hide();
            _timerResult = false;
            _timerEvent.Set();
        }

        /// <summary>
        /// Reports true, so GetOTP's loop polls GetVIPOTP again.
        /// </summary>
        private void vipTimerDlg_Timeout(object sender, HtmlUIEventArgs e)
        {
            VipTimer vipTimer = sender as VipTimer;
            if (vipTimer == null)
            {
                return;
            }
            vipTimer.Hide();
            _timerResult = true;
            _timerEvent.Set();
        }

    }
}
