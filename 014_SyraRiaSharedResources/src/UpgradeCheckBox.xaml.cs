using System.Windows.Controls;

namespace SyraRia.SharedResources
{
    /// <summary>
    /// One feature the update server offers, as a check box in the update window's list.
    /// </summary>
    public partial class UpgradeCheckBox : UserControl
    {
        public UpgradeCheckBox()
        {
            InitializeComponent();
        }
    }
}
