/*
 * Lets any element marked DragSource start a drag of the ShortcutItem under the mouse, serialized
 * to XML, and passes drags over any element with a DropTargetAdvisor to that advisor. The static
 * fields are shared by all sources and targets: _draggedElt marks a drag begun here, which
 * IsValidDrop requires, and _feedback is the one popup shown at a time. A drag runs inside
 * DoDragDrop, and its finally block resets that shared state.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.Serialization;
using SyraRia.Data;

namespace SyraRia.Util.DragDrop
{
    /// <summary>
    /// Drags the shortcut under the mouse out of an element marked DragSource (the dock, the hands),
    /// as the XML of its ShortcutItem in the "ShortcutItem" format, and hands the drags over an element
    /// that has a DropTargetAdvisor to that advisor.
    /// </summary>
    public static class DragDropManager
    {
        /// <summary>
        /// The element the current drag started from; null while no shortcut is dragged.
        /// </summary>
        public static UIElement _draggedElt;
        /// <summary>
        /// Window-relative point of the last left-button press on a source, from which the move
        /// handler measures how far the mouse has gone.
        /// </summary>
        private static Point _dragStartPoint;
        /// <summary>
        /// The single feedback popup open over a target; null when none is shown.
        /// </summary>
        private static Popup _feedback;

        public static readonly DependencyProperty DragSourceProperty = DependencyProperty.RegisterAttached("DragSource", typeof(bool), typeof(DragDropManager), new UIPropertyMetadata(false, OnDragSourceChanged));
        public static readonly DependencyProperty DropTargetAdvisorProperty = DependencyProperty.RegisterAttached("DropTargetAdvisor", typeof(DropTargetBase), typeof(DragDropManager), new UIPropertyMetadata(null, OnDropTargetAdvisorChanged));

        public static bool GetDragSource(DependencyObject element) { return (bool)element.GetValue(DragSourceProperty); }
        public static void SetDragSource(DependencyObject element, bool value) { element.SetValue(DragSourceProperty, value); }
        public static DropTargetBase GetDropTargetAdvisor(DependencyObject element) { return (DropTargetBase)element.GetValue(DropTargetAdvisorProperty); }
        public static void SetDropTargetAdvisor(DependencyObject element, DropTargetBase value) { element.SetValue(DropTargetAdvisorProperty, value); }

        private static void OnDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement source = (UIElement)d;
            source.PreviewMouseLeftButtonDown += (sender, args) => _dragStartPoint = args.GetPosition(null);
            source.PreviewMouseMove += Source_PreviewMouseMove;
        }

        private static void Source_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            ShortcutItem item = (element == null) ? null : element.DataContext as ShortcutItem;
            Vector moved = e.GetPosition(null) - _dragStartPoint;
            // Goes on only when the item under the mouse is a ShortcutItem, the button is held, no
            // drag is under way and the mouse moved at least the system minimum on either axis; if
            // both minimums were 4, a move of (3,3) returns while (5,0) starts the drag.
            if (item == null || e.LeftButton != MouseButtonState.Pressed || _draggedElt != null ||
                (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance))
                return;

            StringWriter xml = new StringWriter();
            new XmlSerializer(typeof(ShortcutItem)).Serialize(xml, item);
            // Set before DoDragDrop, which blocks until the drop ends, so that IsValidDrop on the
            // targets sees a drag started here.
            _draggedElt = element;
            try
            {
                System.Windows.DragDrop.DoDragDrop(element, new DataObject("ShortcutItem", xml.ToString()), DragDropEffects.Move);
            }
            finally
            {
                // Reset even if the drag throws, since otherwise every later drag would be refused
                // at the _draggedElt check.
                _draggedElt = null;
                HideFeedback();
            }
        }

        private static void OnDropTargetAdvisorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement target = (UIElement)d;
            DropTargetBase advisor = (DropTargetBase)e.NewValue;
            advisor.TargetUI = target;
            target.AllowDrop = true;
            target.DragEnter += (sender, args) =>
            {
                // Closes a popup left from another target before deciding on this one.
                HideFeedback();
                if (IsValidDrop(advisor, args.Data))
                    _feedback = new Popup { Child = advisor.GetVisualFeedback(args.Data), PlacementTarget = target, Placement = PlacementMode.Relative, AllowsTransparency = true, IsOpen = true };
            };
            target.DragOver += (sender, args) =>
            {
                // Move only for valid data, so the cursor shows a refusal otherwise; setting
                // Handled stops the event from routing on to parent elements.
                args.Effects = IsValidDrop(advisor, args.Data) ? DragDropEffects.Move : DragDropEffects.None;
                if (_feedback != null)
                {
                    Point position = args.GetPosition(target);
                    // Keeps the popup 10 px right of and below the mouse, in the target's
                    // coordinates since Placement is Relative.
                    _feedback.HorizontalOffset = position.X + 10;
                    _feedback.VerticalOffset = position.Y + 10;
                }
                args.Handled = true;
            };
            target.DragLeave += (sender, args) => HideFeedback();
            target.Drop += (sender, args) =>
            {
                HideFeedback();
                if (IsValidDrop(advisor, args.Data))
                    advisor.OnDropCompleted(args.Data, args.GetPosition(target));
                args.Handled = true;
            };
        }

        private static bool IsValidDrop(DropTargetBase advisor, IDataObject data)
        {
            // Checked in order: a drag begun here, data in the advisor's format, then the
            // advisor's own test.
            return _draggedElt != null && data.GetDataPresent(advisor.SupportedFormat) && advisor.IsValidDataObject(data);
        }

        private static void HideFeedback()
        {
            if (_feedback != null)
                _feedback.IsOpen = false;
            _feedback = null;
        }
    }
}
