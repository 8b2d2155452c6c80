using System.Windows;

namespace SyraRia.FPL
{
    /// <summary>The base window of the FPL dialogs.</summary>
    public class WindowBase : Window
    {
    }
}
