using System;
using IEWebSiteLogon.UI;
using SHDocVw;

namespace IEWebSiteLogon
{
    /// <summary>
    /// Offers the VIP credential (VipDiscoveryHtmlDialog) once a password was saved for a site. Any of
    /// its buttons closes the offer, "never" for good; a new page drops it.
    /// </summary>
    public class OTPExtMgr
    {
        private static bool s_neverShow;
        private VipDiscoveryHtmlDialog _getStarted;

        public void StartToOTPProcess(InternetExplorer ie)
        {
            if (_getStarted != null)
            {
                _getStarted.Hide();
                _getStarted = null;
            }
        }

        public void ShowOTPGetStarted(InternetExplorer ie)
        {
            if (s_neverShow)
            {
                return;
            }
            _getStarted = new VipDiscoveryHtmlDialog(ie);
            EventHandler<HtmlUIEventArgs> close = (sender, e) => StartToOTPProcess(ie);
            _getStarted.Closed += close;
            _getStarted.NotNow += close;
            _getStarted.GetStarted += close;
            _getStarted.DontShow += (sender, e) => { s_neverShow = true; StartToOTPProcess(ie); };
            _getStarted.ShowDialog();
        }
    }
}
