/*
 * Builds a discovery dialog as HTML inside a frame supplied by HtmlUIBase. When the frame loads,
 * OnFrameLoad clears body margin and padding, injects GetHtml's markup and looks up four controls
 * by id, wiring each click through HtmlEventProxy to a private handler. Each handler wraps
 * IEAdapter.IE in HtmlUIEventArgs and raises the matching public event: Closed, GetStarted, NotNow
 * or DontShow. A control missing from the markup is skipped rather than causing an error.
 */
using System;
using System.Text;
using mshtml;
using SHDocVw;

namespace IEWebSiteLogon.UI
{
    public class VipDiscoveryHtmlDialog : HtmlUIBase
    {

        /// <summary>
        /// These ids are shared by GetHtml and OnFrameLoad; renaming one in only one place leaves
        /// that control unwired.
        /// </summary>
        public const string HTML_ID_BUTTON_GetStarted = "Renvinia_VipDiscoveryDialog_GetStarted";
        public const string HTML_ID_BUTTON_CLOSE = "Renvinia_VipDiscoveryDialog_CLOSE";
        public const string HTML_ID_BUTTON_NOTNOW = "Renvinia_VipDiscoveryDialog_NotNow";
        public const string HTML_ID_BUTTON_DONTSHOW = "Renvinia_VipDiscoveryDialog_DontShow";

        public event EventHandler<HtmlUIEventArgs> Closed;
        /// <summary>
        /// Raises Closed only when a subscriber is attached; with none the call does nothing.
        /// </summary>
        protected void OnClosed(HtmlUIEventArgs e)
        {
            if (Closed != null)
            {
                Closed(this, e);
            }
        }
        /// <summary>
        /// Overload matching the proxy handler signature; the args carry IEAdapter.IE, not the
        /// sender.
        /// </summary>
        void OnClosed(object sender, EventArgs e)
        {
            HtmlUIEventArgs ea = new HtmlUIEventArgs(IEAdapter.IE);
            OnClosed(ea);
        }

        public event EventHandler<HtmlUIEventArgs> GetStarted;
        /// <summary>
        /// Same null-checked raise pattern as OnClosed, for the get-started button.
        /// </summary>
        protected void OnGetStarted(HtmlUIEventArgs e)
        {
            if (GetStarted != null)
            {
                GetStarted(this, e);
            }
        }
        void OnGetStarted(object sender, EventArgs e)
        {
            HtmlUIEventArgs ea = new HtmlUIEventArgs(IEAdapter.IE);
            OnGetStarted(ea);
        }
        public event EventHandler<HtmlUIEventArgs> NotNow;
        /// <summary>
        /// Raised when the not-now control is clicked; no handler means no effect.
        /// </summary>
        protected void OnNotNow(HtmlUIEventArgs e)
        {
            if (NotNow != null)
            {
                NotNow(this, e);
            }
        }
        void OnNotNow(object sender, EventArgs e)
        {
            HtmlUIEventArgs ea = new HtmlUIEventArgs(IEAdapter.IE);
            OnNotNow(ea);
        }
        public event EventHandler<HtmlUIEventArgs> DontShow;
        /// <summary>
        /// Raised when the never-again control is clicked; no handler means no effect.
        /// </summary>
        protected void OnDontShow(HtmlUIEventArgs e)
        {
            if (DontShow != null)
            {
                DontShow(this, e);
            }
        }
        void OnDontShow(object sender, EventArgs e)
        {
            HtmlUIEventArgs ea = new HtmlUIEventArgs(IEAdapter.IE);
            OnDontShow(ea);
        }
        /// <summary>
        /// The markup must be in the body before getElementById runs, so the order inject then look
        /// up is required. The proxies returned by Create are not kept.
        /// </summary>
        protected override void OnFrameLoad(IHTMLDocument2 doc2)
        {
            doc2.body.style.margin = "0px";
            doc2.body.style.padding = "0px";
            doc2.body.innerHTML = GetHtml();

            IHTMLDocument3 doc3 = (IHTMLDocument3)doc2;
            IHTMLElement ele;
            ele = doc3.getElementById(HTML_ID_BUTTON_CLOSE);
            if (ele != null)
            {
                HtmlEventProxy.Create("onclick", ele, OnClosed, doc3);
            }
            ele = doc3.getElementById(HTML_ID_BUTTON_GetStarted);
            if (ele != null)
            {
                HtmlEventProxy.Create("onclick", ele, OnGetStarted, doc3);
            }
            ele = doc3.getElementById(HTML_ID_BUTTON_NOTNOW);
            if (ele != null)
            {
                HtmlEventProxy.Create("onclick", ele, OnNotNow, doc3);
            }
            ele = doc3.getElementById(HTML_ID_BUTTON_DONTSHOW);
            if (ele != null)
            {
                HtmlEventProxy.Create("onclick", ele, OnDontShow, doc3);
            }
        }
        public VipDiscoveryHtmlDialog(InternetExplorer ie)
            : base(ie)
        {
        }
        /// <summary>
        /// Returns two absolute layers: a half-opaque black overlay over the whole page and a 700px
        /// dialog box, shifted from the middle by left:50% and margin-left:-330px. Their z-index
        /// values sit at the top of the signed 32-bit range, putting both above page content.
        /// </summary>
        public string GetHtml()
        {
            StringBuilder sb = new StringBuilder();
            // AppendFormat still parses braces even with no arguments, so a literal { or } in any
            // of these strings would throw; the CSS here uses none.
            sb.AppendFormat("<div style=\""
                + "z-index:2147483646;position:absolute;left:0px;top:0px;display:block;filter:alpha(opacity=50);"
                + "-moz-opacity:0.5;opacity:0.5;width:100%;height:100%;background-color:#000;\"></div>");

            sb.AppendFormat("<div style=\"z-index:2147483647;position:absolute;width:700px;border:2px solid #666;"
                + "margin:0px;padding:0px;left:50%;margin-left:-330px;margin-top:100px;background-color:#000;\">");

            // The × span carries the close id and is the only close control in the header.
            sb.AppendFormat("    <div style=\""
                + "height:30px;line-height:30px;padding:0px 10px;border-bottom:2px solid #666;color:#FFF;"
                + "font-family:Arial;font-size:16px;font-weight:bold;text-align:left;\"><span style=\""
                + "float:left;width:640px;\">IXVEVO SimplePass</span><span id=\"{0}\" "
                + "style=\"font-size:22px;float:right;cursor:pointer;margin-top:1px;\">×</span></div>", HTML_ID_BUTTON_CLOSE);
            sb.AppendFormat("    <div style=\"padding:20px;\">");
            //BEGIN leftbox
            sb.AppendFormat("        <div style=\""
                + "float:left;width:320px;height:240px;background-color:#000;position:relative;\">");
            // The image source comes from UIResource.FromDataToSrc applied to the resource data.
            sb.AppendFormat("            <img src=\"{0}\" width=\"320\" height=\"240\" />", UIResource.FromDataToSrc(uiRes.DiscoCompNobioVIP));
            sb.AppendFormat("        </div>");
            //END leftbox
            //BEGIN rightbox
            sb.AppendFormat("        <div style=\""
                + "float:right;width:320px;height:240px;color:#FFF;position:relative;\">");
            sb.AppendFormat("            <div style=\""
                + "font-family:Arial;font-size:15px;text-align:center;\">{0}</div>", Properties.Resources.IDS_DISCO_VIP_TITLE);
            sb.AppendFormat("            <div style=\""
                            + "font-family:Arial;font-size:12px;margin-top:20px;line-height:16px;"
                            + "text-align:left;\">{0}</div>", Properties.Resources.IDS_DISCO_VIP_TXT1);
            sb.AppendFormat("            <div style=\""
                            + "font-family:Arial;font-size:12px;margin-top:20px;line-height:16px;"
                            + "text-align:left;\">{0}</div>", Properties.Resources.IDS_DISCO_VIP_TXT2.Replace("%s", IEWebSiteLogon.UI.HtmlUIBase.ApplicationName));
            // Resource strings are inserted unescaped, so any markup in them is rendered as HTML.
            sb.AppendFormat("            <input id=\"{0}\" type=\"button\" value=\"{1}\" style=\""
                            + "position:absolute;bottom:0px;height:40px;width:300px;vertical-align:bottom;\"/>",
                            HTML_ID_BUTTON_GetStarted, Properties.Resources.IDS_DISCO_BTN_GETSTARTED_FREE);
            sb.AppendFormat("        </div>");
            //END rightbox
            sb.AppendFormat("        <div style=\"clear:both;\"></div>");
            sb.AppendFormat("        <div style=\"height:30px;line-height:30px;\">");
            sb.AppendFormat("            <div style=\""
                            + "float:left;width:320px;margin:8px 0px 0px 0px;\">");
            // Not-now and never-again are spans styled as buttons; only their ids let OnFrameLoad
            // attach click handlers.
            sb.AppendFormat("                <span id=\"{0}\" style=\""
                + "float:left;background-color:#FFF;color:#000;border:1px solid #F0EFEF;height:22px;"
                + "line-height:22px;display:inline;outline:0;margin:2px 0px;padding:0px 4px;font-size:12px;"
                + "font-family:Arial;cursor:pointer;white-space:nowrap;\" >{1}</span>", HTML_ID_BUTTON_NOTNOW, Properties.Resources.IDS_NOT_NOW_REMIND);
            sb.AppendFormat("                <span id=\"{0}\" style=\""
                + "float:right;background-color:#FFF;color:#000;border:1px solid #F0EFEF;height:22px;"
                + "line-height:22px;display:inline;outline:0;margin:2px 0px;padding:0px 4px;font-size:12px;"
                + "font-family:Arial;cursor:pointer;white-space:nowrap;\" >{1}</span>", HTML_ID_BUTTON_DONTSHOW, Properties.Resources.IDS_NEVER_AGAIN);
            sb.AppendFormat("            </div>");
            sb.AppendFormat("            <div style=\""
            + "color:#FFF;font-size:12px;font-weight:bold;float:right;margin-top:10px;\">powered by RENVINIA</div>");
            sb.AppendFormat("            <div style=\"clear:both;\"></div>");
            sb.AppendFormat("        </div>");
            sb.AppendFormat("    </div>");
            sb.AppendFormat("</div>");
            return sb.ToString();
        }
    }
}
