// Stand-in for System.Windows.Window of WPF's PresentationFramework (see PresentationFramework.csproj).
namespace System.Windows
{
    public class Window
    {
    }
}
