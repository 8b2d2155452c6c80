using System.Windows;
using SyraRia.Util.DragDrop;

namespace SyraRia.Controls.Hand
{
    /// <summary>
    /// The ten fingers of the sensor version. Shortcuts are dragged onto a finger, between fingers
    /// or off the hand (FingerDragTargetAdvisor).
    /// </summary>
    public partial class HandControl : System.Windows.Controls.UserControl
    {
        public HandControl()
        {
            InitializeComponent();
            DragDropManager.SetDropTargetAdvisor(_Background, new FingerDragTargetAdvisor());
            foreach (FingerControl finger in _Fingers.Children)
                DragDropManager.SetDropTargetAdvisor((UIElement)finger.Content, new FingerDragTargetAdvisor());
        }

        public FingerControl GetFingerControl(FingerType fingerType)
        {
            foreach (FingerControl finger in _Fingers.Children)
                if (finger.FingerType == fingerType)
                    return finger;
            return null;
        }

        /// <summary>
        /// Puts the fingers' default tooltips back once a message about them has timed out.
        /// </summary>
        public void updateFingerControlDescription()
        {
            foreach (FingerControl finger in _Fingers.Children)
                finger.UpdateFingerDescription(true, string.Empty);
        }
    }
}
