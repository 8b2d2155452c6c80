using System;
using System.Linq;
using System.Text;
using mshtml;
using SHDocVw;
using IEWebSiteLogon.Properties;
using System.Windows.Forms;
using System.Threading;



namespace IEWebSiteLogon.UI
{
    /// <summary>
    /// VIP UI object 
    /// </summary>
    public class VipTimer : HtmlUIBase
    {
        /// <summary>
        /// HTML id for the close button on tilte of VIP dialog which is triggered by clicking.
        /// <see  cref="Closed"/>
        /// </summary>
        public const string HTML_ID_BUTTON_CLOSE = "Renvinia_VipTimer_CLOSE";
        /// <summary>
        /// HTML id for the cancel button on bottom of VIP dialog which is triggered by clicking.
        /// <see  cref="Cancel"/>
        /// </summary>
        public const string HTML_ID_BUTTON_CANCEL = "Renvinia_VipTimer_Cancel";
        /// <summary>
        /// HTML id for the progress bar on VIP dialog.
        /// <see  cref="Timeout"/>
        /// </summary>
        public const string HTML_ID_PROGRESS = "Renvinia_VipTimer_Progress";
        /// <summary>
        /// HTML id for the percent value of progress bar in the middle of progress on VIP dialog.
        /// </summary>
        public const string HTML_ID_PERCENT = "Renvinia_VipTimer_Percent";
        /// <summary>
        /// HTML id for the remaining seconds shown in the message of VIP dialog.
        /// </summary>
        public const string HTML_ID_PROGRESS_VALUE = "Renvinia_VipTimer_Progress_Value";
        /// <summary>
        /// The total countdown seconds for VIP dialog.
        /// </summary>
        public const int TOTAL_SECS = 30;

        /// <summary>
        /// The timer exists only while a countdown runs, and Hide and the timeout path reset it to
        /// null.
        /// </summary>
        private System.Windows.Forms.Timer timer;

        /// <summary>
        /// Close event handler when user trigger the close button.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Closed;
        /// <summary>
        /// The calling method when user trigger the close button.
        /// </summary>
        /// <param name="e">The HtmlUIEventArgs instance for passing custom event information</param>
        protected virtual void OnClosed(HtmlUIEventArgs e)
        {
            if (Closed != null)
            {
                Closed(this, e);
            }
        }
        private void OnClosed(object sender, EventArgs e)
        {
            HtmlUIEventArgs uiEvent = new HtmlUIEventArgs(IEAdapter.IE);
            OnClosed(uiEvent);
        }

        /// <summary>
        /// Cancel event handler when user trigger the cancel button.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Cancel;
        /// <summary>
        /// The calling method when user trigger the cancel button.
        /// </summary>
        /// <param name="e">The HtmlUIEventArgs instance for passing custom event information</param>
        protected virtual void OnCancel(HtmlUIEventArgs e)
        {
            if (Cancel != null)
            {
                Cancel(this, e);
            }
        }
        private void OnCancel(object sender, EventArgs e)
        {
            HtmlUIEventArgs uiEvent = new HtmlUIEventArgs(IEAdapter.IE);
            OnCancel(uiEvent);
        }

        /// <summary>
        /// Timeout event handler when timer is ending.
        /// </summary>
        public event EventHandler<HtmlUIEventArgs> Timeout;
        /// <summary>
        /// The calling method when timer is ending.
        /// </summary>
        /// <param name="e">The HtmlUIEventArgs instance for passing custom event information</param>
        protected virtual void OnTimeout(HtmlUIEventArgs e)
        {
            if (Timeout != null)
            {
                Timeout(this, e);
            }
        }

        /// <summary>
        /// Construct the VipTimer instance by passing context from the @InternetExplorer instance.
        /// </summary>
        /// <param name="ie">The InternetExplorer instance which is the context for VipTimer instance.</param>
        public VipTimer(InternetExplorer ie)
            : base(ie)
        {

        }

        /// <summary>
        /// This is a method of the Hook @HtmlUIBase class for providing the time to construct HTML for frame, when this UI object already loaded .
        /// </summary>
        /// <param name="doc2">The instance of the <A href="http://msdn.microsoft.com/en-us/library/aa752574.aspx">IHTMLDocument2</A> interface of frame.</param>
        protected override void OnFrameLoad(IHTMLDocument2 doc2)
        {
            doc2.body.style.margin = "0px";
            doc2.body.style.padding = "0px";
            // The frame body is rebuilt on every load, so the button handlers below must be
            // attached again afterwards.
            doc2.body.innerHTML = GetHtml();

            IHTMLDocument3 doc3 = (IHTMLDocument3)doc2;
            IHTMLElement btnClose = doc3.getElementById(HTML_ID_BUTTON_CLOSE);
            if (btnClose != null)
            {
                HtmlEventProxy.Create("onclick", btnClose, OnClosed, doc3);
            }

            IHTMLElement btnCancel = doc3.getElementById(HTML_ID_BUTTON_CANCEL);
            if (btnCancel != null)
            {
                HtmlEventProxy.Create("onclick", btnCancel, OnCancel, doc3);
            }

            // The timer is created only on the first load, so a reload of the frame does not
            // restart the countdown.
            if (timer == null)
            {
                timer = new System.Windows.Forms.Timer();
                // The timer ticks once a second on the IEWLOForm thread, where OnFrameLoad runs
                // through Invoke.
                timer.Interval = 1000;
                timer.Tick += new EventHandler(timer_Tick);
                startTime = DateTime.Now;
                timer.Start();
            }
        }


        /// <summary>
        /// Get the HTML instance for current UI object.
        /// </summary>
        /// <returns>A string of HTML code</returns>
        public string GetHtml()
        {
            StringBuilder sb = new StringBuilder();
            // This is a half-opaque black mask over the whole frame, placed just under the dialog
            // box's z-index.
            sb.AppendFormat("<div style=\"z-index:2147483646;position:absolute;left:0px;top:0px;display:block;filter:alpha(opacity=50);-moz-opacity:0.5;opacity:0.5;width:100%;height:100%;background-color:#000;\"></div>");
            // The box is centred horizontally: left 50% with a -200px margin is half of the 400px
            // width.
            sb.AppendFormat("<div style=\"z-index:2147483647;position:absolute;width:400px;border:2px solid #666;margin:0px;padding:0px;left:50%;margin-left:-200px;margin-top:100px;background-color:#000;\">");
            sb.AppendFormat("    <div style=\"height:30px;line-height:30px;padding:0px 10px;border-bottom:2px solid #666;color:#FFF;font-family:Arial;font-size:16px;font-weight:bold;\"><span style=\"float:left;width:360px;\">IXVEVO SimplePass</span><span id=\"{0}\" style=\"font-size:22px;float:right;cursor:pointer;margin-top:1px;\">×</span></div>", HTML_ID_BUTTON_CLOSE);
            sb.AppendFormat("    <div style=\"padding:20px;\">");
            sb.AppendFormat("        <p style=\"color:#FFF;font-family:Arial;font-size:15px;margin:0px;padding:0px;margin-bottom:15px;\">{0}</p>", Resources.IDS_STRING_SIPSETUP);
            // The "%d" in the resource text becomes a span holding the remaining seconds, starting
            // at 30, which timer_Tick rewrites.
            sb.AppendFormat("        <p style=\"color:#DDD;font-family:Arial;font-size:12px;margin:0px;padding:0px;line-height:16px;\">{0}</p>", Resources.IDS_STRING_SIPSETUP_CONTENT.Replace("%d", string.Format("<span id=\"{0}\">{1}</span>", HTML_ID_PROGRESS_VALUE, TOTAL_SECS)));
            sb.AppendFormat("        <div style=\"width:360px;height:25px;line-height:25px;margin:40px auto 20px auto;background-color:#999;text-align:left;position:relative;\">");
            // The bar starts at 0% width, and timer_Tick widens it each second.
            sb.AppendFormat("            <div id=\"{0}\" style=\"width:0%;height:25px;line-height:25px;background-color:#5781EE;position:absolute;\"></div>", HTML_ID_PROGRESS);
            sb.AppendFormat("            <div id=\"{0}\" style=\"font-size:14px;font-family:Arial;color:#FFF;position:absolute;width:100%;text-align:center;\">0%</div>", HTML_ID_PERCENT);
            sb.AppendFormat("        </div>");
            sb.AppendFormat("        <input id=\"{0}\" type=\"button\" value=\"{1}\" style=\"float:right;\" />", HTML_ID_BUTTON_CANCEL, Resources.IDS_CANCEL);
            sb.AppendFormat("        <div style=\"clear:both;\"></div>");
            sb.AppendFormat("    </div>");
            sb.AppendFormat("</div>");
            return sb.ToString();
        }

        private DateTime startTime = DateTime.MinValue;
        void timer_Tick(object sender, EventArgs e)
        {
            // Elapsed whole seconds are measured from startTime and not by counting ticks, so late
            // ticks do not slow the countdown.
            int diff = (DateTime.Now - this.startTime).Seconds;
            int left = TOTAL_SECS - diff;
            IHTMLElement progress = ((DispHTMLDocument)FrameDocument).getElementById(HTML_ID_PROGRESS);
            IHTMLElement percent = ((DispHTMLDocument)FrameDocument).getElementById(HTML_ID_PERCENT);
            IHTMLElement progressValue = ((DispHTMLDocument)FrameDocument).getElementById(HTML_ID_PROGRESS_VALUE);
            if (progress != null)
            {
                // Integer percent of the 30 seconds, for example 12 s gives 12*100/30 = 40% and 18
                // s left.
                progress.style.width = (diff * 100 / TOTAL_SECS).ToString() + "%";
            }
            if (percent != null)
            {
                percent.innerText = (diff * 100 / TOTAL_SECS).ToString() + "%";
            }
            if (progressValue != null)
            {
                progressValue.innerText = left.ToString();
            }
            // Timeout fires on the first tick where the elapsed time reaches 30 s, and the bar
            // then reads 100%.
            if (left <= 0)
            {
                HtmlUIEventArgs uiEvent = new HtmlUIEventArgs(IEAdapter.IE);
                OnTimeout(uiEvent);
                // A Timeout handler may already have called Hide, which sets timer to null, so the
                // timer is stopped only if it still exists.
                if (timer != null)
                {
                    timer.Stop();
                    timer = null;
                    this.startTime = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Ovverride the hook method of @HtmlUIBase for hiding VIP HTML object.
        /// </summary>
        public override void Hide()
        {
            // The timer is stopped before the frame is removed, so no tick looks up elements in a
            // frame that is gone. A later ShowDialog then starts a new countdown.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
                this.startTime = DateTime.MinValue;
            }
            base.Hide();
        }

    }
}
