/*
 * Fills the About window's title and texts from Mui strings when it is built; the Close button's
 * handler closes it.
 */
using System.Windows;
using SyraRia.TBAUtilities;

namespace SyraRia.SharedResources
{
    /// <summary>
    /// The About window that the Help and About menu opens.
    /// </summary>
    public partial class AboutYourReaderPanel : Window
    {
        public AboutYourReaderPanel()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates the named elements these calls fill.
            Title = Mui.GetString(StringId.AboutRenviniaSyraRia);
            Mui.SetString(m_AboutYourReaderPanelBringYourWorldTogether, StringId.AboutYourReaderPanelBringYourWorldTogether);
            Mui.SetString(m_AboutYourReaderPanelClose, StringId.TS_CloseText);
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
