using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using SyraRia.Data;

namespace SyraRia.Controls.QuickLaunch
{
    /// <summary>
    /// Chooses between read-only text, an edit box for the selected row in ShowPassword mode, or a
    /// dash for entries without passwords.
    /// </summary>
    public class PasswordTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            string templateName = "PasswordTextBoxTemplate";

            // The type test guards all three kind tests, which read the item as ShortcutItem.
            if (item is ShortcutItem && (((item as ShortcutItem).Kind == ShortcutKind.Application) ||
                ((item as ShortcutItem).Kind == ShortcutKind.Action) ||
                ((item as ShortcutItem).Kind == ShortcutKind.Folder)))
            {
                templateName = "NotApplicableTextTemplate";
            }
            else
            {
                // Goal here is to find QuickLaunchGrid, but along the way, if we find ListView to use in comparison.
                List<DependencyObject> traversedElements = new List<DependencyObject>();

                // Start with the parent of the object passed in and go up until we hit the qlgrid or no more visual parents
                DependencyObject visualparent = VisualTreeHelper.GetParent(container);
                ListView selectedItem = null;
                QuickLaunchGrid myQuickLaunchGrid = null;

                // Walks up until both the enclosing ListView and QuickLaunchGrid are found or the
                // root is reached.
                while (visualparent != null && (selectedItem == null || myQuickLaunchGrid == null))
                {
                    // save the dependency objects we traverse
                    traversedElements.Add(visualparent);

                    if (visualparent is ListView)
                    {
                        selectedItem = visualparent as ListView;
                    }
                    else if (visualparent is QuickLaunchGrid)
                    {
                        myQuickLaunchGrid = visualparent as QuickLaunchGrid;
                    }

                    // Get next parent
                    visualparent = VisualTreeHelper.GetParent(visualparent);
                }

                // The edit box is used only for the selected item while ShowPassword is true; all
                // other rows show text.
                if (myQuickLaunchGrid != null && selectedItem != null && myQuickLaunchGrid.ShowPassword && item == selectedItem.SelectedItem)
                {
                    templateName = "PasswordPasswordBoxTemplate";
                }
            }

            DataTemplate resultTemplate = null;

            // After all that, if a template was selected, get the resource.

            if (!string.IsNullOrEmpty(templateName))
            {
                resultTemplate = ((FrameworkElement)container).FindResource(templateName) as DataTemplate;
            }

            return resultTemplate;
        }
    }
}
