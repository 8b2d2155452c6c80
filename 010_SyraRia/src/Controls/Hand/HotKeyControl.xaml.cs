using System.Windows;
using SyraRia.Util.DragDrop;

namespace SyraRia.Controls.Hand
{
    /// <summary>
    /// The ten hot-key fingers of the version without a sensor: a shortcut put on one is launched by
    /// its hot key.
    /// </summary>
    public partial class HotKeyControl : System.Windows.Controls.UserControl
    {
        public HotKeyControl()
        {
            InitializeComponent();
            DragDropManager.SetDropTargetAdvisor(_Background, new FingerDragTargetAdvisor());
            foreach (HotFingerControl finger in _Fingers.Children)
                DragDropManager.SetDropTargetAdvisor((UIElement)finger.Content, new FingerDragTargetAdvisor());
        }

        /// <summary>
        /// Puts the fingers' default tooltips back once a message about them has timed out.
        /// </summary>
        public void updateHotKeyControlDescription()
        {
            foreach (HotFingerControl finger in _Fingers.Children)
                finger.UpdateFingerDescription(true, string.Empty);
        }
    }
}
