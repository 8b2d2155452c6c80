using System;
using System.Collections.Generic;
using System.Threading;
using BioLayerAdapter;
using IEWebSiteLogon.UI;
using SHDocVw;

namespace IEWebSiteLogon.UserAction
{
    /// <summary>
    /// An account the service holds for the site, as the login bar lists it.
    /// </summary>
    public class LoginAccountInfo
    {
        public string userName;
        public bool isUsePassword;
    }

    /// <summary>
    /// Result of a logon check; Profile is the account to fill in when loginResult is true.
    /// </summary>
    public class LoginEventArgs : EventArgs
    {
        public bool loginResult { get; private set; }
        public WEBProfile Profile { get; private set; }

        public LoginEventArgs(bool result, WEBProfile profile)
        {
            loginResult = result;
            Profile = profile;
        }
    }

    /// <summary>
    /// Runs one logon check on its own thread: the service reports it through the BioLayer callbacks,
    /// the login bar shows it and takes the password, and Login hands on the profile to fill in.
    /// </summary>
    public class LoginAction : ActionBase
    {
        private Thread _loginThread = null;

        public List<LoginAccountInfo> Accounts { get; private set; }

        public LoginHtmlBar LoginBar { get; private set; }

        public event EventHandler<LoginEventArgs> Login;

        public LoginAction(InternetExplorer ie) : base(ie)
        {
            Accounts = new List<LoginAccountInfo>();
            LoginBar = new LoginHtmlBar(ie);
            LoginBar.Login += (sender, e) => BioAdapter.VerifyPassword(PtrId, e.Name, e.Password);
            LoginBar.Closed += (sender, e) => BioAdapter.Cancel(PtrId);
            LoginBar.Help += (sender, e) => Util.WLOHelp.ShowHelp(IEAdapter.IE);
        }

        public override bool IsReadyToShowUI { get; set; }

        public override void ShowUI()
        {
            lock (UILock)
            {
                if (IsReadyToShowUI && !LoginBar.IsShown)
                {
                    LoginBar.Show(IsBiometric, IsPassword, Accounts);
                }
            }
        }

        public override void Start()
        {
            if (_loginThread == null)
            {
                _loginThread = new Thread(LoginThread_Proc) { IsBackground = true };
                ThreadId = _loginThread.ManagedThreadId;
                _loginThread.Start();
            }
        }

        public override void Stop()
        {
            try
            {
                BioAdapter.Cancel(PtrId);
                _loginThread.Join(2000);
            }
            catch (Exception)
            {
            }
        }

        protected override void CB_Set_FeedBack(UIFeedbackType type)
        {
            LoginBar.CurUIFeedbackType = type;
        }

        public void SetLoginDescription(string description)
        {
            LoginBar.SetDescription(description);
        }

        public void SetLostFocusLogo()
        {
            LoginBar.SetLostFocusLogo();
        }

        public void SetGetFocusLogo()
        {
            LoginBar.SetGetFocusLogo();
        }

        private void LoginThread_Proc()
        {
            try
            {
                WEBProfile profile = null;
                bool result = BioAdapter.Logon(IEAdapter.Doc2.url, ref profile);
                LoginBar.Hide();
                EventHandler<LoginEventArgs> temp = Login;
                if (temp != null)
                {
                    temp(this, new LoginEventArgs(result, profile));
                }
            }
            catch (Exception) { }
        }
    }
}
