using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.Linq;
using System.Net;

using SHDocVw;
using mshtml;

using BioLayerAdapter;

using IEWebSiteLogon.UserAction;

namespace IEWebSiteLogon.UI
{
    /// <summary>
    /// Toolbar written into a frame document on each frame load. It offers fingerprint or password
    /// login over a list of accounts and turns clicks into Login, Help, Closed and WebcardChanged
    /// events.
    /// </summary>
    public class LoginHtmlBar : HtmlUIBase
    {
        #region IDS

        /// <summary>
        /// Dom id of login bar
        /// </summary>
        public const string HTML_ID_MAIN = "RenviniaLoginBar";

        /// <summary>
        /// Dom id to show fingerprint reader status,such as [please swipe your finger];[bad swipe speed,too fast];[swipe fingerprint]
        /// </summary>
        public const string HTML_ID_DESCRIPTION = "RenviniaLoginBar_DESCRIPTION";

        /// <summary>
        /// Dom id to type in password.
        /// </summary>
        public const string HTML_ID_PASSWORD = "RenviniaLoginBar_PASSWORD";

        /// <summary>
        /// Dom id to show webcard informations,only used when user enrolled more than one website account.
        /// </summary>
        public const string HTML_ID_SELECT_WEBCARD = "RenviniaLoginBar_WEBCARD";

        /// <summary>
        /// Dom id of login button.when it clicked,the Login event will be raised.
        /// </summary>
        public const string HTML_ID_BUTTON_LOGIN = "RenviniaLoginBar_LOGIN";

        /// <summary>
        /// Dom id of help button.
        /// </summary>
        public const string HTML_ID_BUTTON_HELP = "RenviniaRegisterBar_HELP";

        /// <summary>
        /// Dom id of close button.when it clicked,the Closed event will be raised.
        /// </summary>
        public const string HTML_ID_BUTTON_CLOSE = "RenviniaLoginBar_CLOSE";

        /// <summary>
        /// Dom id of logo image
        /// </summary>
        public const string HTML_ID_IMG_LOGO = "RenviNia_IMG_Logo";

        #endregion

        #region Events

        /// <summary>
        /// Close login bar event
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Closed;
        /// <summary>
        /// Do real closing
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnClosed(HtmlUIEventArgs e)
        {
            if (null != Closed)
            {
                Closed(this, e);
            }
        }
        /// <summary>
        /// Close login bar event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClosed(object sender, EventArgs e)
        {
            HtmlUIEventArgs args = new HtmlUIEventArgs(IEAdapter.IE);
            OnClosed(args);
        }

        /// <summary>
        /// Setup login information for a IE object's web page ,including matcher and user account information
        /// </summary>
        public event EventHandler<HtmlButtonLoginEventArgs> Login;
        /// <summary>
        /// Do real login
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnLogin(HtmlButtonLoginEventArgs e)
        {
            if (null != Login)
            {
                Login(this, e);
            }
        }
        /// <summary>
        /// Login event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLogin(object sender, EventArgs e)
        {
            // The select exists only when there is more than one account, so with one account
            // webcardName is empty.
            IHTMLSelectElement webcardCombox = (FrameDocument.getElementById(HTML_ID_SELECT_WEBCARD) as IHTMLSelectElement);
            string webcardName = (null != webcardCombox) ? webcardCombox.value : string.Empty;

            // The password input exists only in password mode, so in fingerprint mode password is
            // empty.
            IHTMLInputElement inputPassword = (FrameDocument.getElementById(HTML_ID_PASSWORD) as IHTMLInputElement);
            string password = (null != inputPassword) ? inputPassword.value : string.Empty;
            // The value read from the input may be null. It is turned into an empty string so
            // Login handlers never receive null.
            password = (password == null) ? string.Empty : password;

            HtmlButtonLoginEventArgs args = new HtmlButtonLoginEventArgs(IEAdapter.IE, webcardName, password);
            OnLogin(args);
        }

        /// <summary>
        /// Will jump to help information html
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Help;

        /// <summary>
        /// Do real help
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnHelp(HtmlUIEventArgs e)
        {
            if (null != Help)
            {
                Help(this, e);
            }
        }
        /// <summary>
        /// Help even handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnHelp(object sender, EventArgs e)
        {
            HtmlUIEventArgs args = new HtmlUIEventArgs(IEAdapter.IE);
            OnHelp(args);
        }

        public event EventHandler CurUIFeedbackTypeChanged;
        /// <summary>
        /// Current WebSite fingerprint Adapter's Ui State
        /// When receive UI event from BioLayerAdapter,it will raise this event
        /// You can do something to change html description,you can also do nothing
        /// </summary>
        public UIFeedbackType CurUIFeedbackType
        {
            get
            {
                return uiFeedbackType;
            }
            set
            {
                // Assigning the current value again does nothing: no text update, no new reset
                // timer, no event. UpdateDescription runs before the event, so handlers see the
                // page already updated.
                if (value != uiFeedbackType)
                {
                    uiFeedbackType = value;
                    UpdateDescription(uiFeedbackType);

                    OnCurUIFeedbackTypeChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// None is the resting state. SetDescription and the logo setters act only while the state
        /// is None.
        /// </summary>
        private UIFeedbackType uiFeedbackType = UIFeedbackType.None;

        /// <summary>
        /// Combox's value changed
        /// </summary>
        public event EventHandler<HtmlSelectEventArgs> WebcardChanged;
        /// <summary>
        /// Do real select change
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnWebcardChanged(HtmlSelectEventArgs e)
        {
            if (null != WebcardChanged)
            {
                WebcardChanged(this, e);
            }
        }
        /// <summary>
        /// Combox's value changed event handler
        /// It will raise when selection changes
        /// And then fire SelectChange event if there are any user events handlers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWebcardChanged(object sender, EventArgs e)
        {
            HtmlEventProxy proxy = sender as HtmlEventProxy;
            if (null == sender)
            {
                return;
            }
            IHTMLSelectElement combox = (proxy.HTMLElement as IHTMLSelectElement);
            if (null == combox)
            {
                return;
            }
            OnWebcardChanged(new HtmlSelectEventArgs(IEAdapter.IE, combox.selectedIndex, combox.value));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Fingerprint messages refered to UIFeedbackType enumerate
        /// </summary>
        static Dictionary<UIFeedbackType, string> uiFeedbackDict;
        /// <summary>
        /// Fingerprint messages refered to UIFeedbackType enumerate
        /// </summary>
        public Dictionary<UIFeedbackType, string> UIFeedbackDict
        {
            get
            {
                // Built on the first read and shared by every bar through the static field. The
                // resource strings are read once and kept.
                if (null == uiFeedbackDict)
                {
                    uiFeedbackDict = new Dictionary<UIFeedbackType, string>();
                    uiFeedbackDict.Add(UIFeedbackType.BadSwipe_TooHigh, Properties.Resources.IDS_BADSWIPE_TOO_HIGH);
                    uiFeedbackDict.Add(UIFeedbackType.BadSwipe_TooLow, Properties.Resources.IDS_BADSWIPE_TOO_LOW);
                    uiFeedbackDict.Add(UIFeedbackType.BadSwipe_TooLeft, Properties.Resources.IDS_BADSWIPE_TOO_LEFT);
                    uiFeedbackDict.Add(UIFeedbackType.BadSwipe_TooRight, Properties.Resources.IDS_BADSWIPE_TOO_RIGHT);
                    uiFeedbackDict.Add(UIFeedbackType.BadSwipe_TooFast, Properties.Resources.IDS_BADSWIPE_TOO_FAST);
                    uiFeedbackDict.Add(UIFeedbackType.BadSwipe_TooSlow, Properties.Resources.IDS_BADSWIPE_TOO_SLOW);
                    uiFeedbackDict.Add(UIFeedbackType.BadSwipe_LowQuality, Properties.Resources.IDS_BADSWIPE_LOW_QUALITY);
                    uiFeedbackDict.Add(UIFeedbackType.BadSwipe_TooSkewed, Properties.Resources.IDS_BADSWIPE_TOO_SKEWED);
                    uiFeedbackDict.Add(UIFeedbackType.BadSwipe_TooShort, Properties.Resources.IDS_BADSWIPE_TOO_SHORT);
                    uiFeedbackDict.Add(UIFeedbackType.BadSwipe_NoMatch, Properties.Resources.IDS_BADSWIPE_NO_MATCH);
                    uiFeedbackDict.Add(UIFeedbackType.PasswordNoMatch, Properties.Resources.IDS_INCORRECT_PASSWORD);
                }
                return uiFeedbackDict;
            }
        }

        /// <summary>
        /// Do something when current ui type changed
        /// </summary>
        protected virtual void OnCurUIFeedbackTypeChanged(EventArgs e)
        {
            if (null != CurUIFeedbackTypeChanged)
            {
                CurUIFeedbackTypeChanged(this, e);
            }
        }
        /// <summary>
        /// Biometric or password
        /// </summary>
        private bool isBiometric;
        /// <summary>
        /// true:shown password bar when Biometric
        /// </summary>
        private bool isShowPassword;

        /// <summary>
        /// user account information
        /// </summary>
        private List<LoginAccountInfo> accounts = new List<LoginAccountInfo>();

        /// <summary>
        /// Dom id of the login bar
        /// </summary>
        public override string HtmlId
        {
            get
            {
                return HTML_ID_MAIN;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create a LoginHtmlBar with a specific InternetExplorer
        /// </summary>
        /// <param name="ie"></param>
        public LoginHtmlBar(InternetExplorer ie)
            : base(ie)
        {
        }

        /// <summary>
        /// Set position and size
        /// Hook events
        /// Generate html and insert to dom
        /// </summary>
        /// <param name="doc2"></param>
        protected override void OnFrameLoad(IHTMLDocument2 doc2)
        {
            //set position and size
            doc2.body.style.margin = "0px";
            // Zero body margin and padding keep the bar flush with the frame's top-left corner.
            doc2.body.style.padding = "0px";
            //set html
            doc2.body.innerHTML = GetBarHtml(isBiometric, isShowPassword, accounts);

            // Setting innerHTML replaces every element, so the hooks below are attached after it
            // and again on each frame load. Each hook is created only if its element exists in the
            // current mode.
            IHTMLDocument3 doc3 = doc2 as IHTMLDocument3;

            //hook events
            IHTMLElement btnClose = doc3.getElementById(HTML_ID_BUTTON_CLOSE);
            if (btnClose != null)
            {
                HtmlEventProxy.Create("onclick", btnClose, OnClosed, doc3);
            }
            IHTMLElement btnOK = doc3.getElementById(HTML_ID_BUTTON_LOGIN);
            if (btnOK != null)
            {
                HtmlEventProxy.Create("onclick", btnOK, OnLogin, doc3);
            }
            IHTMLElement btnHelp = doc3.getElementById(HTML_ID_BUTTON_HELP);
            if (btnHelp != null)
            {
                HtmlEventProxy.Create("onclick", btnHelp, OnHelp, doc3);
            }

            IHTMLElement selectWebcard = doc3.getElementById(HTML_ID_SELECT_WEBCARD);
            if (selectWebcard != null)
            {
                HtmlEventProxy.Create("onchange", selectWebcard, OnWebcardChanged, doc3);
            }

            IHTMLElement passwordInput = doc3.getElementById(HTML_ID_PASSWORD);
            if (null != passwordInput)
            {
                // Enter (keyCode 13) in the password box clicks the Login button. Both ways of
                // logging in then go through the same OnLogin handler.
                HtmlEventProxy.CreateWithArgs("onkeydown", passwordInput, OnKeyDown, doc3);
            }
        }

        public void OnKeyDown(object sender, MyEventArgs e)
        {
            if (e.Event.keyCode == 13)
            {
                HTMLDocument doc = FrameDocument;
                if (doc == null)
                {
                    return;
                }
                IHTMLElement LOGIN = doc.getElementById(HTML_ID_BUTTON_LOGIN);
                if (null != LOGIN)
                {
                    LOGIN.click();
                }
            }
        }


        /// <summary>
        /// Shown login bar
        /// </summary>
        /// <param name="isBiometric">GrLogin or VerifyPassword</param>
        /// <param name="isShowPassword">Show password bar when using fingerprint</param>
        /// <param name="accounts">account information list</param>
        public void Show(bool isBiometric, bool isShowPassword, List<LoginAccountInfo> accounts)
        {
            this.isBiometric = isBiometric;
            this.isShowPassword = isShowPassword;
            // The accounts are copied so that later changes to the caller's list do not alter the
            // bar. A null list makes AddRange throw.
            this.accounts = new List<LoginAccountInfo>();
            this.accounts.AddRange(accounts);

            ShowBar();
        }
        /// <summary>
        /// Set normal description such as [Please swipe your finger] when in normal ui state
        /// </summary>
        /// <param name="desc">description</param>
        public void SetDescription(string desc)
        {
            // Ignored while a feedback message is showing, so a normal prompt cannot overwrite it
            // during its one-second window.
            if (uiFeedbackType != UIFeedbackType.None)
            {
                return;
            }
            HTMLDocument doc = FrameDocument;
            if (doc == null)
            {
                return;
            }
            IHTMLElement DESCRIPTION = doc.getElementById(HTML_ID_DESCRIPTION);
            if (DESCRIPTION == null)
            {
                return;
            }
            // innerText sets plain text, so desc is not parsed as markup.
            DESCRIPTION.innerText = desc;
        }
        /// <summary>
        /// Set logo image to the active logo
        /// </summary>
        public void SetGetFocusLogo()
        {
            // Like SetDescription, this leaves the error logo alone while feedback is showing.
            if (uiFeedbackType != UIFeedbackType.None)
            {
                return;
            }
            HTMLDocument doc = FrameDocument;
            if (doc == null)
            {
                return;
            }
            IHTMLElement LOGO = doc.getElementById(HTML_ID_IMG_LOGO);
            if (LOGO == null)
            {
                return;
            }
            LOGO.setAttribute("src", UIResource.FromDataToSrc(uiRes.Logo), 1);
        }
        /// <summary>
        /// Set logo image to the pause logo
        /// </summary>
        public void SetLostFocusLogo()
        {
            if (uiFeedbackType != UIFeedbackType.None)
            {
                return;
            }
            HTMLDocument doc = FrameDocument;
            if (doc == null)
            {
                return;
            }
            IHTMLElement LOGO = doc.getElementById(HTML_ID_IMG_LOGO);
            if (LOGO == null)
            {
                return;
            }
            LOGO.setAttribute("src", UIResource.FromDataToSrc(uiRes.Pause), 1);
        }

        /// <summary>
        /// Generate html string for login bar
        /// There are 2 versions Renvinia fingerprint sensor or password
        /// </summary>
        /// <param name="isBiometric">GrLogin or VerifyPassword</param>
        /// <param name="isShowPassword">Show password bar when using fingerprint</param>
        /// <param name="accounts">User Account Countinformation</param>
        /// <returns>html string</returns>
        private string GetBarHtml(bool isBiometric, bool isShowPassword, List<LoginAccountInfo> accounts)
        {
            StringBuilder sb = new StringBuilder();
            // Fixed at the top-left, 36px high. The line-height of 36px centres the text
            // vertically, and z-index int.MaxValue (2147483647) keeps the bar above page content.
            sb.AppendFormat("<div id=\"{0}\" style=\"position:fixed;left:0px;top:0px;border:none;width:100%;height:36px;line-height:36px;font-family:Arial;font-size:13px;background-color:#000;color:#FFF;overflow:hidden;margin:0px;padding:0px;text-align:left;z-index:{1};\">", HTML_ID_MAIN, int.MaxValue);
            // A min-width of 1100px keeps the floated items on one line. The outer div hides
            // anything that overflows.
            sb.AppendFormat("    <ul style=\"list-style:none;margin:0px;padding:0px;min-width:1100px;\">", new object[0]);
            sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\"><img id=\"{0}\" src=\"{1}\" alt=\"logo\" style=\"margin:2px 0px 0px 0px;\" width=\"32\" height=\"32\"/></li>", HTML_ID_IMG_LOGO, isBiometric ? UIResource.FromDataToSrc(uiRes.Logo) : UIResource.FromDataToSrc(uiRes.LogoPV));
            // The nested conditional groups from the right. In fingerprint mode it shows the
            // current feedback message if one exists, otherwise the swipe prompt. In password mode
            // it always shows the password notice.
            sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\"><div id=\"{0}\" style=\"text-overflow:ellipsis;white-space:nowrap;overflow:hidden;\">{1}</div></li>", HTML_ID_DESCRIPTION, isBiometric ? UIFeedbackDict.Keys.Contains(uiFeedbackType) ? UIFeedbackDict[uiFeedbackType] : Properties.Resources.IDS_SWIPE_FINGER : Properties.Resources.IDS_ENTER_PASSWORD_NOTICE);
            if (null != accounts)
            {
                // The account picker appears only for two or more accounts. Zero or one account
                // gives no select element at all.
                if (accounts.Count > 1)
                {
                    sb.Append("<li style=\"float:left;margin:0px 2px;padding:0px;\">");
                    sb.AppendFormat("&nbsp;<select id=\"{0}\" style=\"width:150px;color:#333;border:1px solid #8A8A8A;height:22px;line-height:22px;outline:0;font-size:14px;margin:7px 0px;padding:0px;\">", HTML_ID_SELECT_WEBCARD);
                    foreach (var account in accounts)
                    {
                        // The user name is HTML-encoded for both the value and the text. The
                        // browser decodes the attribute, so select.value reads back the plain
                        // name.
                        sb.AppendFormat("<option value=\"{0}\">{0}</option>", WebUtility.HtmlEncode(account.userName));
                    }
                    sb.Append("</select>");
                    sb.Append("</li>");
                }
            }
            // The password box and Login button are generated only in password mode. In
            // fingerprint mode Login is never raised from this bar.
            if (!isBiometric)
            {
                sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\">&nbsp;<input id=\"{0}\" type=\"password\" style=\"width:150px;height:23px;color:#333;border:1px solid #8A8A8A;font-family:Arial;font-size:14px;margin:6px 0px;padding:3px;\"/></li>", HTML_ID_PASSWORD);
                sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\">&nbsp;<input id=\"{0}\" type=\"button\" value=\"{1}\" style=\"background-color:#ADABAB;color:#000;border:1px solid #F0EFEF;height:30px;line-height:30px;display:inline;outline:0;margin:2px 0px;padding:0px 8px;font-size:14px;font-family:Arial;cursor:default;white-space:nowrap;\" ></li>", HTML_ID_BUTTON_LOGIN, Properties.Resources.IDS_LOGIN_IN);
            }

            // The help and close buttons are absolutely positioned at right:30px and right:10px,
            // outside the float flow, so they stay at the right edge whatever the other items are.
            sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\"><img id=\"{0}\" src=\"{1}\" alt=\"help\" title=\"{2}\" style=\"position:absolute;cursor:pointer;right:30px;top:7px;\" /></li>", HTML_ID_BUTTON_HELP, UIResource.FromDataToSrc(uiRes.Help), Properties.Resources.IDS_LEARN_MORE);
            sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\"><span id=\"{0}\" style=\"position:absolute;right:10px;font-size:22px;color:#FFF;float:right;cursor:pointer;margin-top:1px;\">×</span></li>", HTML_ID_BUTTON_CLOSE);
            sb.AppendFormat("    </ul>", new object[0]);
            sb.AppendFormat("</div>", new object[0]);

            return sb.ToString();
        }

        /// <summary>
        /// Update description and logo when ui type changed
        /// change to origin ui state 1 second later
        /// </summary>
        /// <param name="type">change to this ui type</param>
        private void UpdateDescription(UIFeedbackType type)
        {
            string text = string.Empty;
            if (isBiometric)
            {
                text = Properties.Resources.IDS_SWIPE_FINGER;
            }
            else
            {
                text = Properties.Resources.IDS_ENTER_PASSWORD_NOTICE;
            }

            HTMLDocument doc = FrameDocument;
            if (doc == null)
            {
                return;
            }
            IHTMLElement logo = null;
            // Only types listed in UIFeedbackDict show a message and the error logo. None, and any
            // type not in the dictionary, fall back to the default prompt for the current mode.
            if (UIFeedbackDict.Keys.Contains(type))
            {
                text = UIFeedbackDict[type];
                logo = doc.getElementById(HTML_ID_IMG_LOGO);
                if (logo == null)
                {
                    // A missing logo ends the update here: the description text stays as it was
                    // and no reset is scheduled.
                    return;
                }
                logo.setAttribute("src", UIResource.FromDataToSrc(uiRes.Error), 1);
            }
            IHTMLElement lblDescription = doc.getElementById(HTML_ID_DESCRIPTION);
            if (lblDescription == null)
            {
                return;
            }
            lblDescription.innerText = text;

            //thread to recover
            if (type != UIFeedbackType.None)
            {
                BackgroundWorker feedbackThread = new BackgroundWorker();
                feedbackThread.DoWork += new DoWorkEventHandler(feedbackThread_DoWork);
                feedbackThread.RunWorkerAsync();
            }
        }
        #endregion
        /// <summary>
        /// Runs on a BackgroundWorker thread, 1000 ms after a feedback message was shown. It
        /// restores the default prompt before clearing uiFeedbackType. It writes the field directly
        /// rather than through CurUIFeedbackType, so CurUIFeedbackTypeChanged is not raised for
        /// this return to None.
        /// </summary>
        void feedbackThread_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(1000);
            UpdateDescription(UIFeedbackType.None);
            uiFeedbackType = UIFeedbackType.None;

            HTMLDocument doc = FrameDocument;
            if (doc == null)
            {
                return;
            }
            IHTMLElement logo = doc.getElementById(HTML_ID_IMG_LOGO);
            if (null != logo)
            {
                logo.setAttribute("src", UIResource.FromDataToSrc(uiRes.Logo), 1);
            }

            // After a reset the password box is emptied and focused, so the user can retype at
            // once after a wrong password.
            IHTMLInputElement inputPassword = (doc.getElementById(HTML_ID_PASSWORD) as IHTMLInputElement);
            if (null != inputPassword)
            {
                inputPassword.value = string.Empty;
            }

            IHTMLElement2 passwordInput = (doc.getElementById(HTML_ID_PASSWORD) as IHTMLElement2);
            if (null != passwordInput)
            {
                passwordInput.focus();
            }
        }
    }
}
