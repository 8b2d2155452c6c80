/*
 * Fetches shell icons through SHGetFileInfo. GetFileIcon asks for the icon of a real path,
 * optionally with the shortcut overlay. GetFolderIcon asks for a generic open or closed folder
 * icon, presenting the Windows directory as a directory attribute. Both build a flag mask for
 * GetIcon, which calls the shell, copies the returned handle into a managed Icon and destroys the
 * native one.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SyraRia.Icons
{
    /// <summary>
    /// Gets the shell icon of a file, drive or folder through SHGetFileInfo and returns it as a
    /// managed copy.
    /// </summary>
    public static class ExtractIconUtilities
    {
        public enum IconSize
        {
            Large = 0,
            Small = 1
        }

        public enum FolderType
        {
            Open = 0,
            Closed = 1
        }

        /// <summary>
        /// Must match the native structure exactly; CharSet.Auto here matches the Auto import, so
        /// both string buffers use the same character width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_OPENICON = 0x2;
        private const uint SHGFI_LINKOVERLAY = 0x8000;
        /// <summary>
        /// With this flag the shell does not access the path and derives the icon from
        /// dwFileAttributes alone.
        /// </summary>
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public static Icon GetFileIcon(string strPath, IconSize size, bool bLinkOverlay)
        {
            // A small icon with overlay gives 0x100 | 0x1 | 0x8000 = 0x8101.
            uint uFlags = SHGFI_ICON | (size == IconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON);
            if (bLinkOverlay)
            {
                uFlags |= SHGFI_LINKOVERLAY;
            }
            return GetIcon(strPath, 0, uFlags);
        }

        public static Icon GetFolderIcon(IconSize size, FolderType folderType)
        {
            uint uFlags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (size == IconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON);
            if (folderType == FolderType.Open)
            {
                uFlags |= SHGFI_OPENICON;
            }
            return GetIcon(Environment.GetFolderPath(Environment.SpecialFolder.Windows), FILE_ATTRIBUTE_DIRECTORY, uFlags);
        }

        private static Icon GetIcon(string strPath, uint dwAttributes, uint uFlags)
        {
            SHFILEINFO objInfo = new SHFILEINFO();
            // The struct size passed tells the shell how much of objInfo it may fill.
            SHGetFileInfo(strPath, dwAttributes, ref objInfo, (uint)Marshal.SizeOf(objInfo), uFlags);
            // The handle belongs to the shell; the clone survives DestroyIcon.
            Icon objIcon = (Icon)Icon.FromHandle(objInfo.hIcon).Clone();
            DestroyIcon(objInfo.hIcon);
            return objIcon;
        }
    }
}
