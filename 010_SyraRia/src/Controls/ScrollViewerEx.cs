using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SyraRia.Controls
{
    /// <summary>
    /// Keyboard scrolling is off; mouse and scrollbar scrolling still work.
    /// </summary>
    public class ScrollViewerEx : ScrollViewer
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Skips the inherited OnKeyDown so that header text will not scroll up/right on object drag, drop, and delete
        }
    }
}
