using mshtml;

namespace IEWebSiteLogon
{
    /// <summary>
    /// Reaches the document inside a frame.
    /// </summary>
    public static class CrossFrameIE
    {
        public static IHTMLDocument2 GetDocumentFromWindow(IHTMLWindow2 window)
        {
            return window.document;
        }
    }
}
