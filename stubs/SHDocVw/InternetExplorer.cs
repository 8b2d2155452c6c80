// Stand-in for the browser's COM interop assembly SHDocVw (a host program outside this tree):
// only the members the suite calls. The browser is not rebuilt; see README.
namespace SHDocVw
{
    public partial interface IWebBrowser2
    {
        void Quit();
    }

    public partial interface InternetExplorer : IWebBrowser2
    {
    }

    public partial class InternetExplorerClass : InternetExplorer
    {
        public bool Quitted { get; private set; }

        public virtual void Quit() { Quitted = true; }
    }
}
