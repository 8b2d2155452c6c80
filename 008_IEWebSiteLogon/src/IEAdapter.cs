/*
 * Wraps one browser window and turns its load progress into a single OnDocumentComplete call per
 * page load for subclasses. DownloadComplete events record a not-yet-complete ready state, and an
 * external caller polls Tick, which fires OnDocumentComplete once it sees the state reach
 * complete. The Document properties expose the current page through different HTML document
 * interfaces, each null when there is no browser or the document lacks that interface.
 */
using mshtml;
using SHDocVw;
using BioLayerAdapter;

namespace IEWebSiteLogon
{
    public class IEAdapter : ITickable
    {
        private InternetExplorer ieInstance;
        public InternetExplorer IE
        {
            get { return ieInstance; }
            // Moves the DownloadComplete handler to the new instance, so only the wrapped window
            // updates readyState.
            protected set
            {
                if (ieInstance != null)
                    ieInstance.DownloadComplete -= ie_DownloadComplete;
                ieInstance = value;
                if (ieInstance != null)
                    ieInstance.DownloadComplete += ie_DownloadComplete;
            }
        }

        public HTMLDocument Document { get { return IE == null ? null : IE.Document as HTMLDocument; } }
        public IHTMLDocument Doc { get { return IE == null ? null : IE.Document as IHTMLDocument; } }
        public IHTMLDocument2 Doc2 { get { return IE == null ? null : IE.Document as IHTMLDocument2; } }
        public IHTMLDocument3 Doc3 { get { return IE == null ? null : IE.Document as IHTMLDocument3; } }

        public IEAdapter(InternetExplorer ie)
        {
            IE = ie;
        }
        
        /// <summary>
        /// Last state seen by this adapter; its default is not COMPLETE, so the first Tick on a
        /// loaded page fires the callback.
        /// </summary>
        SHDocVw.tagREADYSTATE readyState;

        private void ie_DownloadComplete()
        {
            // Recording only a non-complete state re-arms Tick for the next page load.
            if (IE.ReadyState != SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE)
            {
                readyState = IE.ReadyState;
            }

        }

        protected virtual void OnDocumentComplete(SHDocVw.InternetExplorer ie, string url)
        {
        }

        #region ITickable

        /// <summary>
        /// Fires at most once per load, because readyState is set to COMPLETE before the callback
        /// and only ie_DownloadComplete moves it away again.
        /// </summary>
        public void Tick()
        {
            if (readyState != SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE)
            {
                if (IE.ReadyState == SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE)
                {
                    readyState = IE.ReadyState;
                    OnDocumentComplete(IE, IE.LocationURL);
                }
            }
        }

        #endregion
    }
}
