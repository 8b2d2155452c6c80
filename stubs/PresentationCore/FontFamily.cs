// Stand-in for System.Windows.Media.FontFamily of WPF's PresentationCore (see PresentationCore.csproj).
namespace System.Windows.Media
{
    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; private set; }
    }
}
