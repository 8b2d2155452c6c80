using System.Windows;

namespace SyraRia.FPLGUI
{
    /// <summary>
    /// The modal, unseen window that CLockingManager shows to block while its worker runs, and
    /// closes when the worker stops.
    /// </summary>
    public class FPLDialog : Window
    {
        public FPLDialog()
        {
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            Width = Height = 0;
        }
    }
}
