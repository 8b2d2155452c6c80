using System;
using System.Windows;
using System.Windows.Controls;
using SyraRia.Data;

namespace SyraRia.Controls.QuickLaunch
{
    /// <summary>
    /// Shows a dash for applications, actions and folders and the username for everything else.
    /// </summary>
    public class UsernameTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            string templateName = "UsernameTextTemplate";

            // The kind tests apply only once the item is known to be a shortcut item.
            if (item is ShortcutItem &&
                (((item as ShortcutItem).Kind == ShortcutKind.Application) ||
                ((item as ShortcutItem).Kind == ShortcutKind.Action) ||
                ((item as ShortcutItem).Kind == ShortcutKind.Folder)))
            {
                templateName = "NotApplicableTextTemplate";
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
