/*
 * Builds a fixed black bar across the top of a page frame that offers to save a password, with
 * Save, Never, Help and Close buttons, and turns clicks on those buttons into four public events.
 * OnFrameLoad writes the markup from GetHtml into the frame body, finds each button by its id and
 * attaches a click proxy to a private handler. Each private handler wraps the adapter's browser in
 * HtmlUIEventArgs and raises the matching event through its protected virtual method, so
 * subscribers decide what saving, declining, help and closing do. The logo and notice text depend
 * on whether a fingerprint sensor is connected when the markup is built.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;
using System.Resources;

namespace IEWebSiteLogon.UI
{
    public class RegisterHtmlBar : HtmlUIBase
    {
        /// <summary>
        /// Button ids are built from this id, for example "RenviniaRegisterBar" + "_Save" gives
        /// "RenviniaRegisterBar_Save". GetHtml and OnFrameLoad must use the same constants or the
        /// click lookup finds nothing.
        /// </summary>
        public const string HTML_ID_MAIN     = "RenviniaRegisterBar"            ;
        /// <summary>
        /// The four button ids each appear once in GetHtml and once in OnFrameLoad, so renaming one
        /// constant updates both places.
        /// </summary>
        public const string HTML_ID_BUTTON_SAVE     = HTML_ID_MAIN + "_Save"     ;
        public const string HTML_ID_BUTTON_NEVER   = HTML_ID_MAIN + "_NEVER"   ;
        public const string HTML_ID_BUTTON_HELP = HTML_ID_MAIN + "_HELP" ;
        public const string HTML_ID_BUTTON_CLOSE    = HTML_ID_MAIN + "_CLOSE"    ;

        #region Event

        /// <summary>
        /// Raised when the Save span is clicked; the arguments carry the browser taken from
        /// IEAdapter at click time.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Saved;
        protected virtual void OnSaved(HtmlUIEventArgs e)
        {
            // Copies the delegate to a local before the null check, so a handler removed between
            // the check and the call cannot leave a null to invoke.
            EventHandler<HtmlUIEventArgs> handler = Saved;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Matches the (object, EventArgs) shape given to HtmlEventProxy.Create; the click's own
        /// sender and arguments are dropped and fresh HtmlUIEventArgs are raised instead.
        /// </summary>
        void OnSaved(object sender, EventArgs e)
        {
            var me = new HtmlUIEventArgs(this.IEAdapter.IE);
            this.OnSaved(me);
        }
        
        /// <summary>
        /// Raised by the span labelled with IDS_NEVER_FOR_THIS_SITE.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Nevered ;
        protected virtual void OnNevered(HtmlUIEventArgs e)
        {
            EventHandler<HtmlUIEventArgs> handler = Nevered;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        void OnNevered(object sender, EventArgs e)
        {
            var me = new HtmlUIEventArgs(this.IEAdapter.IE);
            this.OnNevered(me);
        }

        /// <summary>
        /// Raised by the help image; this class opens nothing itself and leaves that to
        /// subscribers.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Help ;
        protected virtual void OnHelp(HtmlUIEventArgs e)
        {
            EventHandler<HtmlUIEventArgs> handler = Help;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        void OnHelp(object sender, EventArgs e)
        {
            var me = new HtmlUIEventArgs(this.IEAdapter.IE);
            this.OnHelp(me);
        }
        
        /// <summary>
        /// Raised by the × span; this method only raises the event and does not remove the bar.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Closed;
        protected virtual void OnClosed(HtmlUIEventArgs e)
        {
            EventHandler<HtmlUIEventArgs> handler = Closed;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        void OnClosed(object sender, EventArgs e)
        {
            var me = new HtmlUIEventArgs(this.IEAdapter.IE);
            this.OnClosed(me);
        }
        #endregion

        /// <summary>
        /// Passes the browser to HtmlUIBase; no markup exists until OnFrameLoad runs.
        /// </summary>
        public RegisterHtmlBar(SHDocVw.InternetExplorer ie) 
            : base(ie)
        {
        }

        public override string HtmlId { get { return HTML_ID_MAIN; } }

        /// <summary>
        /// The root div is fixed at the top left, 36px high, with z-index 2147483647
        /// (Int32.MaxValue) to sit above page content; the list has a min-width of 800px and the
        /// div hides overflow, so in a narrower frame items are clipped instead of wrapping.
        /// </summary>
        string GetHtml()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<div id=\"{0}\" style=\"position:fixed;left:0px;top:0px;border:none;width:100%;height:36px;line-height:36px;font-family:Arial;font-size:13px;background-color:#000;color:#FFF;overflow:hidden;margin:0px;padding:0px;text-align:left;z-index:2147483647;\">", HTML_ID_MAIN);
            sb.AppendFormat("    <ul style=\"list-style:none;margin:0px;padding:0px;min-width:800px;\">");

            // With a sensor the bar shows Logo and puts ApplicationName into the notice; without
            // one it shows LogoPV and "Password Vault". Both fill the same
            // IDS_SAVE_PASSWORD_NOTICE format.
            string strNotice = "";
            if (BioAdapter.SensorConnected)
            {
                sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\"><img src=\"{0}\" alt=\"logo\" style=\"margin:2px 0px 0px 0px;\" width=\"32\" height=\"32\"/></li>", UIResource.FromDataToSrc(uiRes.Logo));
                strNotice = string.Format(Properties.Resources.IDS_SAVE_PASSWORD_NOTICE, ApplicationName);
            }
            else
            {
                sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\"><img src=\"{0}\" alt=\"logo\" style=\"margin:2px 0px 0px 0px;\" width=\"32\" height=\"32\"/></li>", UIResource.FromDataToSrc(uiRes.LogoPV));
                strNotice = string.Format(Properties.Resources.IDS_SAVE_PASSWORD_NOTICE, "Password Vault");
            }            
            sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\"><div style=\"text-overflow:ellipsis;white-space:nowrap;overflow:hidden;\">{0}</div></li>", strNotice);
            // Save and Never are spans, not form buttons, so they react only through the onclick
            // proxies attached in OnFrameLoad.
            sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\">&nbsp;<span id=\"{0}\" style=\"background-color:#ADABAB;color:#000;border:1px solid #F0EFEF;height:30px;line-height:30px;display:inline;outline:0;margin:2px 0px;padding:0px 8px;font-size:14px;font-family:Arial;cursor:default;white-space:nowrap;\" >{1}</span></li>", HTML_ID_BUTTON_SAVE, Properties.Resources.IDS_SAVE_PASSWORD);
            sb.AppendFormat("        <li style=\"float:left;margin:0px 2px;padding:0px;\">&nbsp;<span id=\"{0}\" style=\"background-color:#ADABAB;color:#000;border:1px solid #F0EFEF;height:30px;line-height:30px;display:inline;outline:0;margin:2px 0px;padding:0px 8px;font-size:14px;font-family:Arial;cursor:default;white-space:nowrap;\" >{1}</span></li>", HTML_ID_BUTTON_NEVER, Properties.Resources.IDS_NEVER_FOR_THIS_SITE);
           
            // Right floats stack from the right edge in source order, so Close, written first,
            // ends up outermost and Help sits to its left.
            sb.AppendFormat("        <li style=\"float:right;margin:0px 2px;padding:0px;\"><span id=\"{0}\" style=\"font-size:22px;color:#FFF;float:right;cursor:pointer;margin-top:1px;margin-right:3px;\">×</span></li>", HTML_ID_BUTTON_CLOSE);
            sb.AppendFormat("        <li style=\"float:right;margin:0px 2px;padding:0px;\"><img id=\"{0}\" src=\"{1}\" title=\"{2}\" alt=\"help\" style=\"cursor:pointer;margin-top:7px;\" /></li>", HTML_ID_BUTTON_HELP, UIResource.FromDataToSrc(uiRes.Help),Properties.Resources.IDS_LEARN_MORE);
            sb.AppendFormat("    </ul>");
            sb.AppendFormat("</div>");
            return sb.ToString();
        }

        protected override void OnFrameLoad(mshtml.IHTMLDocument2 doc2)
        {
            // Clearing body margin and padding lets the bar start at the frame's corner.
            doc2.body.style.margin = "0px";
            doc2.body.style.padding = "0px";
            // Setting innerHTML replaces any earlier content, so the element lookups below must
            // come after it.
            doc2.body.innerHTML = this.GetHtml();

            // getElementById is on IHTMLDocument3, hence the cast; the same document is passed to
            // every proxy.
            var doc3 = (mshtml.IHTMLDocument3)doc2;
            var btnSave = doc3.getElementById(HTML_ID_BUTTON_SAVE);
            HtmlEventProxy.Create("onclick", btnSave, this.OnSaved, doc3);
            
            var btnNever = doc3.getElementById(HTML_ID_BUTTON_NEVER);
            HtmlEventProxy.Create("onclick", btnNever, this.OnNevered, doc3);

            var btnHelp = doc3.getElementById(HTML_ID_BUTTON_HELP);
            HtmlEventProxy.Create("onclick", btnHelp, this.OnHelp, doc3);

            var btnClose = doc3.getElementById(HTML_ID_BUTTON_CLOSE);
            HtmlEventProxy.Create("onclick", btnClose, this.OnClosed, doc3);
        }
    }
}
