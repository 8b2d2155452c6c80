/*
 * Shows the discovery dialog on Start and turns each of its four buttons, and Stop, into one call
 * of End, which hides the dialog, removes the action and raises EnrollEnd. Only getting started
 * reports true, after it hands the service a one-item profile list for the site's address.
 */
using System;
using System.Collections.Generic;
using BioLayerAdapter;
using IEWebSiteLogon.UI;
using SHDocVw;

namespace IEWebSiteLogon.UserAction
{
    /// <summary>
    /// Offers a user who is not enrolled to get started (DiscoveryHtmlDialog). Getting started keeps
    /// the credentials just typed and asks for the get-started window; "never" suppresses the offer.
    /// EnrollEnd reports whether the user got started.
    /// </summary>
    public class EnrollAction : ActionBase
    {
        public class EnrollEndEventArgs : EventArgs
        {
            public bool Result { get; private set; }

            public EnrollEndEventArgs(bool result)
            {
                Result = result;
            }
        }

        private readonly WEBProfile _profile;
        private readonly DiscoveryHtmlDialog _discoveryDialog;

        public event EventHandler<EnrollEndEventArgs> EnrollEnd;

        public EnrollAction(InternetExplorer ie, WEBProfile webProfile) : base(ie)
        {
            _profile = webProfile;
            // The dialog and its handlers are built once per action, so Start only has to show it
            // and every way out leads through End.
            _discoveryDialog = new DiscoveryHtmlDialog(ie);
            _discoveryDialog.GetStarted += (sender, e) =>
            {
                // The service gets a list holding just this profile, keyed by its FullAddr; the
                // flag set next asks for the get-started window.
                BioAdapter.SetProfileList(_profile.FullAddr, new List<WEBProfile> { _profile });
                BioAdapter.ShowGetStartWindow = true;
                End(true);
            };
            _discoveryDialog.DontShow += (sender, e) =>
            {
                // Not now and Closed report false as well, but only this handler sets
                // DiscoverySuppressed.
                BioAdapter.DiscoverySuppressed = true;
                End(false);
            };
            _discoveryDialog.NotNow += (sender, e) => End(false);
            _discoveryDialog.Closed += (sender, e) => End(false);
        }

        public override void Start()
        {
            _discoveryDialog.ShowDialog();
        }

        public override void Stop()
        {
            End(false);
        }

        private void End(bool result)
        {
            _discoveryDialog.Hide();
            RemoveAction(this);
            // The handler list is copied first, so a subscriber removed between the check and the
            // call cannot leave a null to invoke.
            EventHandler<EnrollEndEventArgs> temp = EnrollEnd;
            if (temp != null)
            {
                temp(this, new EnrollEndEventArgs(result));
            }
        }
    }
}
