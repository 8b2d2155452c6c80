/*
 * Code-behind for a WPF window; the constructor loads its XAML-defined content.
 */
using System.Windows;

namespace SyraRia.AUTH
{
    public partial class HiddenWindow : Window
    {
        public HiddenWindow()
        {
            InitializeComponent();
        }
    }
}
