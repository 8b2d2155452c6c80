using System.Windows.Controls;

namespace SyraRia.Controls
{
    /// <summary>
    /// Content laid over a page (WebPage shows it once the document has loaded); plain content
    /// control.
    /// </summary>
    public class OverlayWindow : ContentControl
    {
    }
}
