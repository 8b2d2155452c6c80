using System.Windows;

namespace SyraRia.Util.DragDrop
{
    /// <summary>
    /// What a drop target accepts and does. DragDropManager hands the drags over TargetUI to it:
    /// data in SupportedFormat that IsValidDataObject accepts shows GetVisualFeedback under the mouse
    /// and, when dropped, goes to OnDropCompleted.
    /// </summary>
    public abstract class DropTargetBase
    {
        public string SupportedFormat { get; set; }

        public UIElement TargetUI { get; set; }

        public abstract object ExtractElement(IDataObject obj);

        public abstract void OnDropCompleted(IDataObject obj, Point dropPoint);

        public abstract bool IsValidDataObject(IDataObject obj);

        public abstract UIElement GetVisualFeedback(IDataObject obj);
    }
}
