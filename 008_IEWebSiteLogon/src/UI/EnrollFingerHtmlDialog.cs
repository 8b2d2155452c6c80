/*
 * Draws a dimmed full-page overlay inside an Internet Explorer frame with a panel telling the user
 * to swipe a finger over the sensor and a percentage progress bar. The base class calls
 * OnFrameLoad when the frame document loads; it writes the GetHtml markup into the body and hooks
 * the close (×) and Cancel clicks through HtmlEventProxy. Those clicks come back as the public
 * Closed and Canceled events, each carrying IEAdapter.IE. Progress can be set before or after
 * loading: GetHtml puts the stored value into the markup, and the setter updates the live elements
 * once they exist.
 */
using System.Windows.Forms;
using mshtml;
using System.Text;
using System;

namespace IEWebSiteLogon.UI
{
    /// <summary>
    /// 录入指纹窗口
    /// </summary>
    public class EnrollFingerHtmlDialog : HtmlUIBase
    {
        #region Const
        /// <summary>
        /// Same overlay id string as DiscoveryHtmlDialog uses for its dimmed background layer.
        /// </summary>
        public const string HTML_ID_OVERLAY = "Renvinia_Overlay";
        public const string HTML_ID_BUTTON_CLOSE = "Renvinia_EnrollFingerDialog_CLOSE";
        public const string HTML_ID_BUTTON_CANCEL = "Renvinia_EnrollFingerDialog_Cancel";
        /// <summary>
        /// These two ids tie the GetHtml markup to the lookups in the Progress setter, so a rename
        /// must change both places.
        /// </summary>
        public const string HTML_ID_PROGRESSBAR_PROGRESS = "Renvinia_ProgressBar_Progress";
        public const string HTML_ID_PROGRESSBAR_NUMBER = "Renvinia_ProgressBar_Number";
        #endregion

        #region Event
        /// <summary>
        /// Occurs when EnrollFingerHtmlDialog is closed.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Closed;

        /// <summary>
        /// Handles OnClosed.
        /// </summary>
        /// <param name="e"></param>
        protected void OnClosed(HtmlUIEventArgs e)
        {
            // Raised only when a handler is attached; otherwise the click is dropped.
            if (null != Closed) Closed(this, e);
        }

        /// <summary>
        /// Handles webpage-Closed event.
        /// </summary>
        /// <param name="e"></param>
        private void OnClosed(object sender, EventArgs e)
        {
            // Adapts the proxy's plain EventArgs callback into the typed event, passing the
            // current IE instance.
            HtmlUIEventArgs ev = new HtmlUIEventArgs(IEAdapter.IE);
            OnClosed(ev);
        }

        /// <summary>
        /// Occurs when EnrollFingerHtmlDialog is canceled.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Canceled;

        /// <summary>
        /// Handles OnCanceled.
        /// </summary>
        /// <param name="e"></param>
        protected void OnCanceled(HtmlUIEventArgs e)
        {
            if (null != Canceled) Canceled(this, e);
        }

        /// <summary>
        /// Handles webpage Cancel button click event.
        /// </summary>
        /// <param name="e"></param>
        private void OnCanceled(object sender, EventArgs e)
        {
            // Both the proxy callback and the typed event are named OnCanceled; the overload is
            // picked by signature.
            HtmlUIEventArgs ev = new HtmlUIEventArgs(IEAdapter.IE);
            OnCanceled(ev);
        }
        #endregion

        /// <summary>
        /// Starts at 0, so a dialog loaded before any update shows an empty bar labelled 0%.
        /// </summary>
        private int progress;
        public int Progress
        {
            get { return progress; }
            set 
            {
                // Accepts 0 through 100 inclusive; for example 101 or -1 throws before the stored
                // value changes.
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException("Progress");
                }
                // Setting the same value again skips all DOM work.
                if (progress != value)
                {
                    progress = value;
                    // FrameDocument is cast to DispHTMLDocument so getElementById can reach the
                    // progress elements.
                    IHTMLElement pb_progress = (IHTMLElement)(((DispHTMLDocument)FrameDocument).getElementById(HTML_ID_PROGRESSBAR_PROGRESS));
                    IHTMLElement pb_number = (IHTMLElement)(((DispHTMLDocument)FrameDocument).getElementById(HTML_ID_PROGRESSBAR_NUMBER));
                    // If either element is missing, for example before the frame has loaded, only
                    // the field is updated and GetHtml renders it later.
                    if (null != pb_progress && null != pb_number)
                    {
                        // A value of 45 sets the fill to "45%" of the 260px track and the label
                        // text to "45%".
                        pb_progress.style.width = string.Format("{0}%", progress);
                        pb_number.innerText = string.Format("{0}%", progress);
                    }
                }
            }
        }        

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ie">The Internet Explorer instance</param>
        public EnrollFingerHtmlDialog(SHDocVw.InternetExplorer ie)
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

            // The overlay sits one z-index below the dialog container (2147483646 vs 2147483647),
            // so the panel stays above the dimmed layer.
            sb.AppendFormat("<div id=\"{0}\" style=\"z-index:2147483646;position:absolute;left:0px;top:0px;display:block;filter:alpha(opacity=50);-moz-opacity:0.5;opacity:0.5;width:100%;height:100%;background-color:#000;\"></div>", HTML_ID_OVERLAY);
            sb.AppendFormat("<div style=\"z-index:2147483647;position:absolute;top:0px;left:0px;width:100%;height:100%;text-align:center;\">");
            sb.AppendFormat("   <div style=\"position:static;width:680px;border:2px solid #666;margin:100px auto 0px auto;padding:0px;background-color:#000;text-align:left;\">");
            sb.AppendFormat("       <div style=\"height:30px;line-height:30px;color:#777;font-family:Arial;font-size:16px;font-weight:bold;\">");
            sb.AppendFormat("           <div style=\"height:30px;line-height:30px;padding:0px 10px;border-bottom:2px solid #666;color:#FFF;font-family:Arial;font-size:16px;font-weight:bold;text-align:left;\"><span style=\"float:left;width:600px;\"></span><span id=\"{0}\" style=\"font-size:22px;float:right;cursor:pointer;margin-top:1px;width:12px;\">×</span></div>", HTML_ID_BUTTON_CLOSE);
            sb.AppendFormat("           </div>");
            sb.AppendFormat("           <div style=\"height:50px;line-height:50px;border-bottom:2px solid #666;\">");
            sb.AppendFormat("           </div>");
            sb.AppendFormat("       <div style=\"padding:20px;\">");
            sb.AppendFormat("           <div style=\"float:left;width:300px;height:236px;border:2px solid #666;\">");
            sb.AppendFormat("               <div style=\"padding:20px 15px;font-size:14px;line-height:16px;color:#FFF;\">Swipe your finger over the sensor, It might take a few swipes to set up.</div>");
            sb.AppendFormat("               <div style=\"width:260px;height:25px;line-height:25px;margin:40px 18px;background-color:#999;text-align:center;position:relative;\">");
            // Width and label both read Progress, so a value set before load appears in the first
            // render.
            sb.AppendFormat("                   <div id=\"{0}\" style=\"width:{1}%;height:25px;line-height:25px;background-color:#5781EE;position:absolute;left:0px;top:0px;\"></div>", HTML_ID_PROGRESSBAR_PROGRESS, Progress);
            sb.AppendFormat("                   <div id=\"{0}\" style=\"font-size:14px;font-family:Arial;color:#FFF;position:absolute;width:100%;text-align:center;left:0px;top:0px;\">{1}%</div>", HTML_ID_PROGRESSBAR_NUMBER, Progress);
            sb.AppendFormat("               </div>");
            // This button gets its click handler in OnFrameLoad through HTML_ID_BUTTON_CANCEL.
            sb.AppendFormat("               <div style=\"text-align:right;\"><input id=\"{0}\" type=\"button\" value=\"Cancel\" style=\"width:80px;height:25px;margin-right:20px;\" /></div>", HTML_ID_BUTTON_CANCEL);                                
            sb.AppendFormat("           </div>");
            sb.AppendFormat("           <div style=\"float:right;width:320px;height:240px;color:#FFF;\">");
            sb.AppendFormat("                <img width=\"320\" height=\"240\" src=\"{0}\" alt=\"discovery\">", UIResource.FromDataToSrc(uiRes.Enrollment));
            sb.AppendFormat("           </div>");
            sb.AppendFormat("           <div style=\"clear:both;\"></div>");
            sb.AppendFormat("       </div>");
             sb.AppendFormat("   </div>");
            sb.AppendFormat("</div>");

            return sb.ToString();
        }

        /// <summary>
        /// Gets the HTMLElement ID.
        /// This property is abstract in the base class, so must be implemented here.
        /// </summary>
        public override string HtmlId
        {
            // Returned to the base class as this dialog's element id.
            get { return "Renvinia_EnrollFingerDialog"; }
        }

        /// <summary>
        /// Add HTML to Frame document and attached events
        /// </summary>
        /// <param name="doc2">Document</param>
        protected override void OnFrameLoad(IHTMLDocument2 doc2)
        {
            doc2.body.style.margin = "0px";
            doc2.body.style.padding = "0px";
            // Replaces the whole body, so element lookups and handler wiring must come after this
            // line.
            doc2.body.innerHTML = GetHtml();
            IHTMLDocument3 doc3 = (IHTMLDocument3)doc2;
            // The null checks skip wiring when an id is not found in the markup, rather than
            // failing.
            object objClose = doc3.getElementById(HTML_ID_BUTTON_CLOSE);
            if (null != objClose)
            {
                // The document is passed along with the element and handler to
                // HtmlEventProxy.Create.
                HtmlEventProxy.Create("onclick", objClose, OnClosed, doc3);
            }

            object objCancel = doc3.getElementById(HTML_ID_BUTTON_CANCEL);
            if (null != objCancel)
            {
                HtmlEventProxy.Create("onclick", objCancel, OnCanceled, doc3);
            }
        }
    }
}
