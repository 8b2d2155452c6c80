using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IEWebSiteLogon.UserAction;
using SHDocVw;

namespace IEWebSiteLogon
{
    /// <summary>
    /// Watches the browser windows on the form's thread: each open window gets an IEExplorerStack,
    /// which scans its page on every tick. The service's reports go to the user actions.
    /// </summary>
    public class WebSiteLogonMgr
    {
        /// <summary>
        /// The stacks of the open windows; a window that quits removes its own.
        /// </summary>
        internal static Dictionary<InternetExplorer, IEExplorerStack> _ieExplorerStatck = new Dictionary<InternetExplorer, IEExplorerStack>();
        private readonly Timer _timer = new Timer { Interval = 500 };

        public WebSiteLogonMgr()
        {
            BioAdapter.EventCallback += ActionBase.BioLayer_EventCallback;
            _timer.Tick += (sender, e) => ScanBrowsers();
            _timer.Start();
        }

        private void ScanBrowsers()
        {
            foreach (InternetExplorer ie in new ShellWindows())
            {
                if (!_ieExplorerStatck.ContainsKey(ie))
                {
                    _ieExplorerStatck.Add(ie, new IEExplorerStack(ie));
                }
            }
            foreach (IEExplorerStack stack in _ieExplorerStatck.Values.ToList())
            {
                stack.ScanIEDocument();
            }
        }

        public void Destroy()
        {
            _timer.Stop();
            foreach (IEExplorerStack stack in _ieExplorerStatck.Values.ToList())
            {
                stack.Destroy();
            }
            BioAdapter.EventCallback -= ActionBase.BioLayer_EventCallback;
        }
    }
}
