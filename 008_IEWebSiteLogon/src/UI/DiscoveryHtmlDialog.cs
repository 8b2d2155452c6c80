using System;
using mshtml;
using System.Text;
namespace IEWebSiteLogon.UI
{
    /// <summary>
    /// The discovery dialog shows up when IE loads a webpage.
    /// This class creates, shows, and hides the DiscoveryDialog.
    /// </summary>
    public class DiscoveryHtmlDialog : HtmlUIBase
    {
        #region Consts
        /// <summary>
        /// This has the same value as EnrollFingerHtmlDialog.HTML_ID_OVERLAY.
        /// </summary>
        public const string HTML_ID_OVERLAY = "Renvinia_Overlay";
        public const string HTML_ID_BUTTON_GetStarted = "Renvinia_DiscoveryDialog_GetStarted";
        public const string HTML_ID_BUTTON_CLOSE = "Renvinia_DiscoveryDialog_CLOSE";
        public const string HTML_ID_BUTTON_NOTNOW = "Renvinia_DiscoveryDialog_NotNow";
        public const string HTML_ID_BUTTON_DONTSHOW = "Renvinia_DiscoveryDialog_DontShow";
        #endregion

        #region Events
        /// <summary>
        /// Occurs when DiscoveryHtmlDialog is closed.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Closed;

        /// <summary>
        /// Handles OnClosed.
        /// </summary>
        /// <param name="e"></param>
        protected void OnClosed(HtmlUIEventArgs e)
        {
            // Raising the event with no subscribers does nothing.
            if (null != Closed) Closed(this, e);
        }
                
        /// <summary>
        /// Handles webpage-Closed event.
        /// </summary>
        /// <param name="e"></param>
        private void OnClosed(object sender, EventArgs e)
        {
            HtmlUIEventArgs ev = new HtmlUIEventArgs(IEAdapter.IE);
            OnClosed(ev);
        }

        /// <summary>
        /// Handles webpage-Keyup event.
        /// </summary>
        /// <param name="e"></param>
        private void OnKeyUp(object sender, EventArgs e)
        {
            // Key code 0x1b is Escape. It raises Closed exactly as the × button does, and other
            // keys are ignored.
            if ((e as MyEventArgs).Event.keyCode == 0x1b)
            {
                HtmlUIEventArgs ev = new HtmlUIEventArgs(IEAdapter.IE);
                OnClosed(ev);
            }
        }

        /// <summary>
        /// Occurs when DiscoveryHtmlDialog's Getstarted button is clicked.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> GetStarted;

        /// <summary>
        /// Handles OnGetStarted.
        /// </summary>
        /// <param name="e"></param>
        protected void OnGetStarted(HtmlUIEventArgs e)
        {
            if (null != GetStarted) GetStarted(this, e);
        }

        /// <summary>
        /// Handles webpage Getstarted button click event.
        /// </summary>
        /// <param name="e"></param>
        private void OnGetStarted(object sender, EventArgs e)
        {
            HtmlUIEventArgs ev = new HtmlUIEventArgs(IEAdapter.IE);
            OnGetStarted(ev);
        }

        /// <summary>
        /// Occurs when DiscoveryHtmlDialog's NotNow button is clicked.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> NotNow;

        /// <summary>
        /// Handles OnNotnow.
        /// </summary>
        /// <param name="e"></param>
        protected void OnNotNow(HtmlUIEventArgs e)
        {
            if (null != NotNow) NotNow(this, e);
        }

        /// <summary>
        /// Handles webpage NotNow button click event.
        /// </summary>
        /// <param name="e"></param>
        private void OnNotNow(object sender, EventArgs e)
        {
            HtmlUIEventArgs ev = new HtmlUIEventArgs(IEAdapter.IE);
            OnNotNow(ev);
        }

        /// <summary>
        /// Occurs when DiscoveryHtmlDialog's DontShow button is clicked.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> DontShow;

        /// <summary>
        /// Handles OnDontShow.
        /// </summary>
        /// <param name="e"></param>
        protected void OnDontShow(HtmlUIEventArgs e)
        {
            if (null != DontShow) DontShow(this, e);
        }

        /// <summary>
        /// Handles webpage DontShow button click event.
        /// </summary>
        /// <param name="e"></param>
        private void OnDontShow(object sender, EventArgs e)
        {
            HtmlUIEventArgs ev = new HtmlUIEventArgs(IEAdapter.IE);
            OnDontShow(ev);
        }
        #endregion

        /// <summary>
        /// Gets the HTMLElement ID, as defined in the webpage.
        /// This property is abstract in the base class, so must be implemented here.
        /// </summary>
        public override string HtmlId
        {
            get { return "Renvinia_DiscoveryDialog"; }
        }

        /// <summary>
        /// When page is loaded, Read the HTML Page into the browser.
        /// </summary>
        protected override void OnFrameLoad(IHTMLDocument2 doc2)
        {
            doc2.body.style.margin = "0px";
            doc2.body.style.padding = "0px";
            // The body must be replaced before the lookups below, because they find elements in
            // this markup.
            doc2.body.innerHTML = GetHtml();
            IHTMLDocument3 doc3 = (IHTMLDocument3)doc2;
            IHTMLElement objClose = doc3.getElementById(HTML_ID_BUTTON_CLOSE);
            if (null != objClose)
            {
                HtmlEventProxy.Create("onclick", objClose, OnClosed, doc3);
                // The keyup handler sits on the document element so Escape works wherever focus is
                // in the frame. It is attached only when the close button exists.
                HtmlEventProxy.Create("onkeyup", doc3.documentElement, OnKeyUp, doc3);
            }

            IHTMLElement objGetStarted = doc3.getElementById(HTML_ID_BUTTON_GetStarted);
            // Get Started receives focus after its click handler is attached, which puts keyboard
            // focus in this document so the Escape handler and Enter on the button respond.
            if (null != objGetStarted)
            {
                HtmlEventProxy.Create("onclick", objGetStarted, OnGetStarted, doc3);
                ((IHTMLElement2)objGetStarted).focus();
            }

            IHTMLElement objNotNow = doc3.getElementById(HTML_ID_BUTTON_NOTNOW);
            if (null != objNotNow)
            {
                HtmlEventProxy.Create("onclick", objNotNow, OnNotNow, doc3);
            }

            IHTMLElement objDontShow = doc3.getElementById(HTML_ID_BUTTON_DONTSHOW);
            if (null != objDontShow)
            {
                HtmlEventProxy.Create("onclick", objDontShow, OnDontShow, doc3);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ie">The Internet Explorer instance.</param>
        public DiscoveryHtmlDialog(SHDocVw.InternetExplorer ie)
            : base(ie)
        {
        }

        /// <summary>
        /// Creates the HTML that will be placed on the webpage.
        /// </summary>
        /// <returns>Html</returns>
        private string GetHtml()
        {
            StringBuilder sb = new StringBuilder();

            // The overlay sits one below the largest 32-bit z-index and the dialog container uses
            // the largest, so the dialog stays above both the overlay and page content.
            sb.AppendFormat("<div id=\"{0}\" style=\"z-index:2147483646;position:absolute;left:0px;top:0px;display:block;filter:alpha(opacity=50);-moz-opacity:0.5;opacity:0.5;width:100%;height:100%;background-color:#000;\"></div>", HTML_ID_OVERLAY);
            sb.AppendFormat("<div style=\"z-index:2147483647;position:absolute;top:0px;left:0px;width:100%;height:100%;text-align:center;\">");
            sb.AppendFormat("    <div style=\"position:static;width:680px;border:2px solid #666;margin:100px auto 0px auto;padding:0px;background-color:#000;text-align:left;\">");
            sb.AppendFormat("        <div style=\"height:30px;line-height:30px;padding:0px 10px;border-bottom:2px solid #666;color:#FFF;font-family:Arial;font-size:16px;font-weight:bold;text-align:left;\"><span style=\"float:left;width:640px;\"></span><span id=\"{0}\" style=\"font-size:22px;float:right;cursor:pointer;margin-top:1px;width:12px;\">×</span></div>", HTML_ID_BUTTON_CLOSE);
            sb.AppendFormat("        <div style=\"padding:0px 20px 20px 20px;\">");
            sb.AppendFormat("            <div style=\"float:left;width:320px;background-color:#000;position:relative;\">");
            sb.AppendFormat("                <img src=\"{0}\" alt=\"logo\" height=\"68\">", UIResource.FromDataToSrc(uiRes.DiscoLogo));
            // if sensor is NOT connected, use display picture 
            sb.AppendFormat("                <img src=\"{0}\" alt=\"discovery\">", BioAdapter.SensorConnected ? UIResource.FromDataToSrc(uiRes.StartVideo) : UIResource.FromDataToSrc(uiRes.DiscoCompNobio));
            // The resource text is written into the value attribute unescaped, so it must not
            // contain a double quote.
            sb.AppendFormat("                <input type=\"button\" id=\"{0}\" value=\"{1}\" style=\"font-size:12px;width:160px;float:left;margin-top:10px;\"/>", HTML_ID_BUTTON_NOTNOW, Properties.Resources.IDS_NOT_NOW_REMIND);
            sb.AppendFormat("                <input type=\"button\" id=\"{0}\" value=\"{1}\" style=\"font-size:12px;width:160px;float:right;margin-top:10px;\"/>", HTML_ID_BUTTON_DONTSHOW, Properties.Resources.IDS_NEVER_AGAIN);
            sb.AppendFormat("                <div style=\"clear:both;\"></div>");
            sb.AppendFormat("            </div>");
            // This column is positioned relative so the absolutely placed Get Started button
            // sticks to its bottom edge. The fixed 278px height sets how far down that edge is.
            sb.AppendFormat("            <div style=\"float:right;width:300px;height:278px;color:#FFF;position:relative;margin-top:30px;\">");
            sb.AppendFormat("                <div style=\"font-family:Arial;font-size:15px;text-align:center;\">{0}</div>", Properties.Resources.IDS_DISCO_TITLE);
            // if sensor is Not connected, change the sentence to Password Vault
            string discotxt1 = "";
            // The same SensorConnected check also chooses the image above, so the text and picture
            // match whenever the flag does not change between the two reads.
            if (BioAdapter.SensorConnected)
            {
                // Replace swaps every "%s" literally rather than using string.Format. For example,
                // "Sign in with %s" becomes the application name in place of %s.
                discotxt1 = Properties.Resources.IDS_DISCO_TXT1.Replace("%s", HtmlUIBase.ApplicationName);
            }
            else
            {
                discotxt1 = Properties.Resources.IDS_DISCO_TXT1.Replace("%s", "Password Vault");
            }
            // The text is inserted as raw HTML, so markup in the resource or in the substituted
            // name is rendered rather than shown.
            sb.AppendFormat("                <div style=\"font-family:Arial;font-size:12px;margin-top:20px;line-height:18px;text-align:left;\">{0}</div>", discotxt1);
            sb.AppendFormat("                <input id=\"{0}\" type=\"button\" value=\"{1}\" style=\"position:absolute;bottom:0px;height:50px;width:300px;vertical-align:bottom;\"/>", HTML_ID_BUTTON_GetStarted, Properties.Resources.IDS_DISCO_BTN_GETSTARTED_EASY);
            sb.AppendFormat("            </div>");
            sb.AppendFormat("            <div style=\"clear:both;\"></div>");
            sb.AppendFormat("        </div>");
            sb.AppendFormat("    </div>");
            sb.AppendFormat("</div>");
            sb.AppendFormat("</div>");

            return sb.ToString();
        }
    }
}
