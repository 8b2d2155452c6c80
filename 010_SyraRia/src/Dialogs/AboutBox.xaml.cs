/*
 * Sets the about dialog's product name, then a version line: the resource prefix, a space,
 * Version, a dot and Build.
 */
using SyraRia.Properties;

namespace SyraRia.Dialogs
{
    /// <summary>
    /// The program's name, version and copyright.
    /// </summary>
    public partial class AboutBox : DialogBase
    {
        public AboutBox()
        {
            InitializeComponent();
            _Product.Text = Settings.Default.AppliacationName;
            _Version.Text = Properties.Resources.txtVersion + " " + Settings.Default.Version + "." + Settings.Default.Build;
        }
    }
}
