// Stand-in for the browser's COM interop assembly SHDocVw (a host program outside this tree):
// only the members the suite calls. The browser is not rebuilt: a window shows the page its caller
// gives it (an mshtml stand-in document, see stubs/mshtml), raises the page-load events and comes to
// the front when it shows a page. ShellWindows lists the open windows; its first use opens one on the
// page file named by SYRARIA_BROWSER_PAGE, at the address SYRARIA_BROWSER_URL (default: the file's).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace SHDocVw
{
    public enum tagREADYSTATE
    {
        READYSTATE_UNINITIALIZED = 0,
        READYSTATE_LOADING = 1,
        READYSTATE_COMPLETE = 4
    }

    public delegate void DWebBrowserEvents2_DownloadCompleteEventHandler();
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);
    public delegate void DWebBrowserEvents2_WindowStateChangedEventHandler(uint dwWindowStateFlags, uint dwValidFlagsMask);
    public delegate void DWebBrowserEvents2_OnQuitEventHandler();

    public partial interface IWebBrowser2
    {
        void Quit();
        object Document { get; }
        tagREADYSTATE ReadyState { get; }
        string LocationURL { get; }
        int HWND { get; }
        void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
    }

    public partial interface InternetExplorer : IWebBrowser2
    {
        event DWebBrowserEvents2_DownloadCompleteEventHandler DownloadComplete;
        event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        event DWebBrowserEvents2_WindowStateChangedEventHandler WindowStateChanged;
        event DWebBrowserEvents2_OnQuitEventHandler OnQuit;
    }

    public partial class InternetExplorerClass : InternetExplorer
    {
        [DllImport("user32.dll")]
        private static extern int SetForegroundWindow(IntPtr hWnd);
        private static int s_lastHwnd = 0x10000;

        public bool Quitted { get; private set; }
        public object Document { get; private set; }
        public tagREADYSTATE ReadyState { get; private set; }
        public string LocationURL { get; private set; }
        public int HWND { get; private set; }
        public event DWebBrowserEvents2_DownloadCompleteEventHandler DownloadComplete;
        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        public event DWebBrowserEvents2_WindowStateChangedEventHandler WindowStateChanged;
        public event DWebBrowserEvents2_OnQuitEventHandler OnQuit;

        public InternetExplorerClass()
        {
            HWND = Interlocked.Increment(ref s_lastHwnd);
            lock (ShellWindows.Open) ShellWindows.Open.Add(this);
        }

        /// <summary>Loads the page (HTML text) at the address and brings the window to the front.</summary>
        public void Show(string url, string html)
        {
            ReadyState = tagREADYSTATE.READYSTATE_LOADING;
            if (DownloadComplete != null) DownloadComplete();
            Document = new mshtml.HTMLDocumentClass(url, html);
            LocationURL = url;
            ReadyState = tagREADYSTATE.READYSTATE_COMPLETE;
            SetForegroundWindow(new IntPtr(HWND));
            object pDisp = this, address = url;
            if (DocumentComplete != null) DocumentComplete(pDisp, ref address);
        }

        /// <summary>Only local files load: the page is the file the address names.</summary>
        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            Show(URL.ToString(), File.ReadAllText(URL.ToString()));
        }

        public virtual void Quit()
        {
            Quitted = true;
            lock (ShellWindows.Open) ShellWindows.Open.Remove(this);
            if (OnQuit != null) OnQuit();
        }
    }

    /// <summary>The open browser windows.</summary>
    public class ShellWindows : IEnumerable
    {
        internal static readonly List<InternetExplorerClass> Open = new List<InternetExplorerClass>();

        static ShellWindows()
        {
            string page = Environment.GetEnvironmentVariable("SYRARIA_BROWSER_PAGE");
            if (!string.IsNullOrEmpty(page))
                new InternetExplorerClass().Show(Environment.GetEnvironmentVariable("SYRARIA_BROWSER_URL") ?? new Uri(Path.GetFullPath(page)).AbsoluteUri, File.ReadAllText(page));
        }

        public IEnumerator GetEnumerator()
        {
            lock (Open) return Open.ToArray().GetEnumerator();
        }
    }
}
