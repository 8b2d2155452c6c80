/*
 * Handles drops of shortcut items onto finger controls. It reads each dropped item from an XML
 * string and decides whether the drop adds, moves, removes or enrolls it. Each override first
 * reads the payload through ExtractElement, then climbs the visual tree from the dragged element
 * to find the control the item came from. MainWindow._sensorConnected chooses the control type:
 * FingerControl, with enrollment rules, when true, and HotFingerControl otherwise. A target whose
 * parent is a Grid (or, with the sensor, a Canvas) removes the item from its source, while a
 * target inside a finger control receives the item. Successful adds and moves raise the static
 * OnShortcutItemDropped event.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using SyraRia.Util.DragDrop;
using SyraRia.Data;
using System.Windows.Controls;
using System.Xml.Serialization;
using SyraRia.Properties;

namespace SyraRia.Controls.Hand
{
    public class FingerDragTargetAdvisor : DropTargetBase
    {
        /// <summary>
        /// Static, so one handler hears drops from every instance. It is raised only after an add
        /// or move, never on removal, enrollment or a refused drop.
        /// </summary>
        static public event ShortcutItemDropped OnShortcutItemDropped;

        public delegate void ShortcutItemDropped(ShortcutItem item);

        public FingerDragTargetAdvisor()
            : base()
        {
            // Format key under which ExtractElement reads the payload from the data object.
            SupportedFormat = "ShortcutItem";
        }

        public override object ExtractElement(System.Windows.IDataObject obj)
        {
            // The payload must be a string of XML. Any other type leaves data null, and the
            // StringReader below then throws.
            string data = obj.GetData(SupportedFormat) as string;

            XmlSerializer xmlser = new XmlSerializer(typeof(ShortcutItem));
            // DTDs are ignored and no resolver is set, so the payload cannot pull in external
            // entities while it is read.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            ShortcutItem element = xmlser.Deserialize(XmlReader.Create(new StringReader(data), settings)) as ShortcutItem;
            return element;
        }

        public override void OnDropCompleted(System.Windows.IDataObject obj, System.Windows.Point dropPoint)
        {
            object element = ExtractElement(obj);

            // The walk starts at the parent, so only ancestors of the dragged element are
            // searched, not the element itself.
            DependencyObject parent = VisualTreeHelper.GetParent(DragDropManager._draggedElt);

            if (MainWindow._sensorConnected) {
                FingerControl fingerControl = null;
                // Stops at the nearest FingerControl ancestor. fingerControl stays null when the
                // drag began outside any FingerControl.
                while (parent != null && fingerControl == null)
                {
                    if (parent is FingerControl)
                    {
                        fingerControl = parent as FingerControl;
                    }
                    parent = VisualTreeHelper.GetParent(parent);
                }

                if (element is ShortcutItem)
                {
                    ShortcutItem item = element as ShortcutItem;
                    if (item != null)
                    {
                        // A target sitting directly in a Grid or Canvas means the item was dragged
                        // off the fingers. The stored item matching it is removed from the source
                        // list, and nothing happens if there is no source finger.
                        if (((TargetUI as FrameworkElement).Parent is Grid) || (TargetUI as FrameworkElement).Parent is Canvas)
                        {
                            if (fingerControl != null)
                                fingerControl._FingerIconList.Remove(FingerControl.GetActualShortcutItem(item));
                        }
                        else
                            if (TargetUI is FrameworkElement && (TargetUI as FrameworkElement).Parent is FingerControl)
                            {
                                FingerControl targetParentFingerControl = (TargetUI as FrameworkElement).Parent as FingerControl;
                                // An unenrolled finger does not take the icon directly. The icon
                                // is kept for after enrollment, the finger switches to
                                // FingerEnrolling, and no dropped event is raised.
                                if (targetParentFingerControl.FingerStatus == FingerStatus.FingerUnenrolled)
                                {
                                    // If dragging Action only on unenrolled finger, show error message
                                    if (item.Kind == ShortcutKind.Action && targetParentFingerControl._FingerIconList.Count != 0 || targetParentFingerControl._FingerIconList.Count > 0 && targetParentFingerControl._FingerIconList[0].Kind == ShortcutKind.Action)
                                    {
                                        // Show Action item can come solo error message in the central message panel
                                        targetParentFingerControl.ShowActionItemsSoloError();
                                        // And in finger control statement
                                        targetParentFingerControl.UpdateFingerDescription(false, Resources.txtActionItemsSolo);
                                        // Returning here skips enrollment, so the finger stays
                                        // unenrolled.
                                        return;
                                    }

                                    // Else, set the icon as post-enroll icon.
                                    targetParentFingerControl.SetPostEnrollShortcutItem(item, fingerControl);

                                    // And put the finger into enroll mode.
                                    targetParentFingerControl.FingerStatus = FingerStatus.FingerEnrolling;
                                }
                                else
                                {
                                    // If this finger has been initialized, add it.
                                    if (targetParentFingerControl.CanAddIcon(item))
                                    {
                                        // With a source finger the icon is moved out of it;
                                        // without one it is added as new. This happens before the
                                        // event, so handlers see the updated list.
                                        if (fingerControl != null)
                                            targetParentFingerControl.MoveIcon(fingerControl, item);
                                        else
                                            targetParentFingerControl.AddIcon(item);

                                        // Raise item dropped event.
                                        if (OnShortcutItemDropped != null)
                                            OnShortcutItemDropped(item);
                                    }
                                }
                            }
                    }
                }
            } else {
                // Same ancestor walk as the sensor branch, but looking for a HotFingerControl.
                // This mode has no enrollment step.
                HotFingerControl fingerControl = null;
                while (parent != null && fingerControl == null)
                {
                    if (parent is HotFingerControl)
                        fingerControl = parent as HotFingerControl;
                    parent = VisualTreeHelper.GetParent(parent);
                }

                if (element is ShortcutItem) {
                    ShortcutItem item = element as ShortcutItem;
                    if (item != null) {
                        // In this mode only a Grid parent counts as dragging off; a Canvas parent
                        // does not.
                        if (((TargetUI as FrameworkElement).Parent is Grid)) {
                            if (fingerControl != null)
                                fingerControl._FingerIconList.Remove(HotFingerControl.GetActualShortcutItem(item));
                        } else  
                            if (TargetUI is FrameworkElement && (TargetUI as FrameworkElement).Parent is HotFingerControl) {
                                HotFingerControl targetParentFingerControl = (TargetUI as FrameworkElement).Parent as HotFingerControl;

                                // If this finger has been initialized, add it.
                                if (targetParentFingerControl.CanAddIcon(item)) {
                                    if (fingerControl != null)
                                        targetParentFingerControl.MoveIcon(fingerControl, item);
                                    else
                                        targetParentFingerControl.AddIcon(item);

                                    // Raise item dropped event.
                                    if (OnShortcutItemDropped != null)
                                        OnShortcutItemDropped(item);
                                }
                            }
                    }
                }
            }
        }

        public override bool IsValidDataObject(System.Windows.IDataObject obj)
        {
            // Starts as accepted; only a target inside a finger control can turn it false.
            bool validDrop = true;

            object element = ExtractElement(obj);

            DependencyObject parent = VisualTreeHelper.GetParent(DragDropManager._draggedElt);
            if (MainWindow._sensorConnected) {
                // A Grid-parented target is accepted whether or not a source finger is found.
                if ((TargetUI as FrameworkElement).Parent is Grid)
                {
                    FingerControl fingerControl = null;
                    while (parent != null && fingerControl == null) {
                        if (parent is FingerControl)
                            fingerControl = parent as FingerControl;
                        parent = VisualTreeHelper.GetParent(parent);
                    }
                    if (fingerControl != null)
                        validDrop = true;
                } else
                    if (element is ShortcutItem && TargetUI is FrameworkElement && (TargetUI as FrameworkElement).Parent is FingerControl)
                    {
                        ShortcutItem item = element as ShortcutItem;
                        if (item != null) {
                            FingerControl targetParentFingerControl = (TargetUI as FrameworkElement).Parent as FingerControl;
                            // Unenrolled fingers are accepted even when CanAddIcon refuses,
                            // because OnDropCompleted sends them to enrollment and applies the
                            // Action solo check there.
                            validDrop = (targetParentFingerControl.CanAddIcon(item) || targetParentFingerControl.FingerStatus == FingerStatus.FingerUnenrolled);
                        }
                    }
            } else {
                if ((TargetUI as FrameworkElement).Parent is Grid) {
                    HotFingerControl fingerControl = null;
                    while (parent != null && fingerControl == null) {
                        if (parent is HotFingerControl)
                            fingerControl = parent as HotFingerControl;
                        parent = VisualTreeHelper.GetParent(parent);
                    }
                    if (fingerControl != null)
                        validDrop = true;
                } else
                    if (element is ShortcutItem && TargetUI is FrameworkElement && (TargetUI as FrameworkElement).Parent is HotFingerControl) {
                        ShortcutItem item = element as ShortcutItem;
                        if (item != null) {
                            HotFingerControl targetParentFingerControl = (TargetUI as FrameworkElement).Parent as HotFingerControl;
                            // Without the sensor, CanAddIcon alone decides; there is no enrollment
                            // fallback.
                            validDrop = (targetParentFingerControl.CanAddIcon(item));
                        }
                    }
            }

            // A target that matches none of the cases above, or a payload that is not a
            // ShortcutItem, leaves the drop accepted.
            return validDrop;
        }

        public override UIElement GetVisualFeedback(System.Windows.IDataObject obj)
        {
            // Stays null when the payload is not a ShortcutItem, so no drag image is shown.
            UIElement uie = null;

            ShortcutItem item = ExtractElement(obj) as ShortcutItem;
            if (item != null)
            {
                // FingerControl.GetActualShortcutItem is used in both sensor modes to find the
                // stored item whose thumbnail is shown.
                ShortcutItem actualItem = FingerControl.GetActualShortcutItem(item);

                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                // The clone gives the drag image its own ImageSource instance instead of the
                // item's thumbnail object.
                System.Windows.Media.ImageSource src = actualItem.Thumbnail.Clone();
                image.Source = src;
                
                // The feedback image is always 30 by 30, whatever the thumbnail's own size.
                image.Height = 30;
                image.Width = 30;
                uie = image;
            }

            return uie;
        }
    }
}
