using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using SyraRia.TBAUtilities;
using TrueAPIAdapter;

namespace SyraRia.Data
{
    /// <summary>
    /// The quick-launch list: the user's shortcuts as the service keeps them. Adding to or removing
    /// from the list changes the list only; the items and TrueAPI write to the service. A deleted
    /// item leaves the list.
    /// </summary>
    public class ShortcutItemList : ObservableCollection<ShortcutItem>
    {
        public delegate void UpdatedMacroIconList();

        /// <summary>Raised on every change of the list, so that the fingers rebuild their icons.</summary>
        public static event UpdatedMacroIconList OnUpdatedMacroIconList;

        public ShortcutItemList()
        {
            foreach (TA_Shortcut data in TrueAPIService.GetShortcuts())
                Add(new ShortcutItem(data));
            ShortcutItem.OnItemDeleted += item => Remove(item);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            if (OnUpdatedMacroIconList != null)
                OnUpdatedMacroIconList();
        }

        /// <summary>
        /// Adds a website, with its account when a user name is given; false when the list holds
        /// the address already.
        /// </summary>
        public bool AddUserWebShortcut(Uri uri, string title, ShortcutKind kind, string username, string password, string thumbnailImage)
        {
            if (this.Any(item => item.UriString == uri.ToString()))
                return false;
            ShortcutItem shortcut = new ShortcutItem { Uri = uri, Title = title, Kind = kind, UniqueID = Guid.NewGuid().ToString(), ThumbnailPath = Path.GetDirectoryName(thumbnailImage), ThumbnailFileName = Path.GetFileName(thumbnailImage) };
            shortcut.MacroFinger = ShortcutItem.TrueAPI.MacroFinger(shortcut.UriString);
            ShortcutItem.TrueAPI.AddShortcut(shortcut);
            if (!string.IsNullOrEmpty(username))
                shortcut.CreateOrUpdateIdentity(username, password);
            Add(shortcut);
            return true;
        }

        /// <summary>
        /// The suite's shortcut to the program, in its shortcut folder, made when there is none;
        /// null when it cannot be made.
        /// </summary>
        public static string CreateShortcutLnk(string target)
        {
            CQuickLaunchUtilities utilities = new CQuickLaunchUtilities();
            string shortcut = string.Empty;
            if (utilities.GetFileShortcutName(target, ref shortcut) || utilities.CreateFileShortcut(target, shortcut))
                return shortcut;
            return null;
        }
    }
}
