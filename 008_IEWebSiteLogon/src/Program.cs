using System;
using System.Windows.Forms;

namespace IEWebSiteLogon
{
    static class Program
    {
        /// <summary>
        /// Runs the hidden window, which owns the WebSiteLogonMgr, until it is closed.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(IEWLOForm.Instance);
        }
    }
}
