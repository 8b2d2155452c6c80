using System;
using System.Collections.Generic;
using System.IO;

namespace SyraRia.FPL
{
    /// <summary>
    /// Names and attributes of locked items: a locked file is the original's path plus the
    /// locked-file extension.
    /// </summary>
    class CItemManager
    {
        public static string GetFileExtension()
        {
            return ".fpl";
        }

        /// <summary>The original item's path: the locked one without its last extension (.fpl/.fld).</summary>
        public static string GetOriginalFilePath(string strLockedFileName)
        {
            return strLockedFileName.Remove(Math.Max(0, strLockedFileName.LastIndexOf('.')));
        }

        /// <summary>Clears the file's read-only and hidden attributes, so it can be shredded.</summary>
        public static void SetAtrributesForFile(string strFileName)
        {
            File.SetAttributes(strFileName, FileAttributes.Normal);
        }

        public static List<string> GetAllRecursiveFileNames(string strFolderName)
        {
            return new List<string>(Directory.GetFiles(strFolderName, "*", SearchOption.AllDirectories));
        }

        /// <summary>Keeps only the locked files of the list.</summary>
        public static void GetLockedFilesNames(ref List<string> lststrFileNames)
        {
            lststrFileNames.RemoveAll(strFileName => !strFileName.ToLower().EndsWith(GetFileExtension()));
        }
    }
}
