using System.Windows;

namespace SyraRia.Dialogs
{
    /// <summary>
    /// The window that every dialog of the program derives from: owned by the main window once that
    /// is shown, so it opens centred over it and stays out of the taskbar.
    /// </summary>
    public class DialogBase : Window
    {
        public DialogBase()
        {
            Window mainWindow = Application.Current.MainWindow;
            if (mainWindow != null && mainWindow != this && mainWindow.IsLoaded)
                Owner = mainWindow;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
