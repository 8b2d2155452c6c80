/*
 * Shows the register bar on Start. Saved, Nevered, Closed and Stop each end the action through
 * End, which hides the bar, removes the action and raises Register. Only Saved reports true, after
 * handing the service a one-item profile list for the site's address; Nevered marks that address
 * as never instead.
 */
using System;
using System.Collections.Generic;
using BioLayerAdapter;
using IEWebSiteLogon.UI;
using SHDocVw;

namespace IEWebSiteLogon.UserAction
{
    /// <summary>
    /// Carries whether the credentials were saved; RegisterResult is set once by the constructor
    /// and cannot be changed from outside.
    /// </summary>
    public class RegisterEventArgs : EventArgs
    {
        public bool RegisterResult { get; private set; }

        public RegisterEventArgs(bool result)
        {
            RegisterResult = result;
        }
    }

    /// <summary>
    /// Offers to save the credentials just typed (RegisterHtmlBar): saved, they go to the service; the
    /// site can be set to never. Register reports whether they were saved.
    /// </summary>
    public class RegisterAction : ActionBase
    {
        private readonly WEBProfile _profile;
        private readonly RegisterHtmlBar _registerBar;

        public event EventHandler<RegisterEventArgs> Register;

        public RegisterAction(InternetExplorer ie, WEBProfile webProfile) : base(ie)
        {
            _profile = webProfile;
            _registerBar = new RegisterHtmlBar(ie);
            _registerBar.Saved += (sender, e) =>
            {
                BioAdapter.SetProfileList(_profile.FullAddr, new List<WEBProfile> { _profile });
                End(true);
            };
            _registerBar.Nevered += (sender, e) =>
            {
                BioAdapter.SetNeverForSite(_profile.FullAddr);
                End(false);
            };
            _registerBar.Closed += (sender, e) => End(false);
            // Help opens help for the browser and leaves the bar and the action running.
            _registerBar.Help += (sender, e) => Util.WLOHelp.ShowHelp(IEAdapter.IE);
        }

        public override void Start()
        {
            _registerBar.ShowBar();
        }

        public override void Stop()
        {
            // Stopping counts as not saved, so Register subscribers see false, as they do after
            // Closed.
            End(false);
        }

        private void End(bool result)
        {
            _registerBar.Hide();
            RemoveAction(this);
            // Copied before the null check, so the handler list that was checked is the one
            // invoked.
            EventHandler<RegisterEventArgs> temp = Register;
            if (temp != null)
            {
                temp(this, new RegisterEventArgs(result));
            }
        }
    }
}
