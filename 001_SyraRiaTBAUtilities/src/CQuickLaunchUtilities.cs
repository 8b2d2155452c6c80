/*
 * Launches a list of websites in a browser chosen from the registry, and manages .lnk shortcuts to
 * files and folders in a shortcut directory supplied by CDBUtilities. LaunchWebsite probes whether
 * the IE COM server can be created and reads the user's default http handler through
 * GetDefaultWebBrowser. When needed it falls back to GetWebBrowser, then hands the URL list and an
 * executable path to one of three launcher methods. Shortcuts are handled in two steps:
 * GetFileShortcutName or GetFolderShortcutName either finds an existing link whose target matches
 * or proposes a free name, and CreateFileShortcut or CreateFolderShortcut then passes that name to
 * the native CreateLink export. ResolveShortcut later checks a link through ResolveLink and either
 * refreshes its icon or deletes it. Every logging call goes through one static NLog logger and is
 * null-checked, and the WSH shell object built in the constructor is used by all three
 * shortcut-reading methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using IWshRuntimeLibrary;
using SHDocVw;
using NLog;

namespace SyraRia.TBAUtilities
{
    #region Public class CQuickLaunchUtilities
    /// <summary>
    /// An instance must be built through the constructor before any shortcut method is called,
    /// because those methods read links through m_objWshShell.
    /// </summary>
    public class CQuickLaunchUtilities
    {
        #region DLLImports
        /// <summary>
        /// CreateLink is exported by SyraRia.EnumWindowsUsers.dll
        /// </summary>
        /// <param name="lpszPathObj">The path of a file or folder.</param>
        /// <param name="lpszPathLink">The link to the file or folder</param>
        /// <param name="lpszDesc">description</param>
        /// <returns>return integer value 0 means succcess</returns>        
        [DllImport("SyraRia.EnumWindowsUsers.dll", CharSet = CharSet.Auto)]
        public static extern int CreateLink(string lpszPathObj, string lpszPathLink, string lpszDesc);

        /// <summary>
        /// ResolveLink is exported by SyraRia.EnumWindowsUsers.dll
        /// </summary>
        /// <param name="lpszShortcutPath">The path of shortcut</param>
        /// <param name="lpszFilePath">link target path</param>
        /// <returns>return integer value 0 means succcess</returns>        
        [DllImport("SyraRia.EnumWindowsUsers.dll", CharSet = CharSet.Auto)]
        public static extern int ResolveLink(string lpszShortcutPath, StringBuilder lpszFilePath);
        #endregion

        #region Variables and Types
        /// <summary>
        /// Browser Type
        /// </summary>
        enum BrowserType
        {
            /// <summary>
            /// GetDefaultWebBrowser only uses this as its starting value. Every branch there
            /// assigns one of the three named types instead, mapping any unrecognised handler to
            /// IE.
            /// </summary>
            UnSupported = 0,
            IE = 1,
            FireFox = 2,
            Chrome = 3
        }
        private InternetExplorer m_objIE = null;
        private CShortcut m_objCShortcut = null;
        /// <summary>
        /// Used only to open existing .lnk files so their TargetPath and IconLocation can be read
        /// or updated. If the constructor failed it stays null, and reading a link then throws
        /// inside the caller's try block, which counts as failure.
        /// </summary>
        private WshShell m_objWshShell = null;
        /// <summary>
        /// Overwritten on every link read, so it only reflects the most recent link opened by
        /// whichever method ran last and carries no meaning between calls.
        /// </summary>
        private IWshShortcut m_objIWshShortcut = null;
        /// <summary>
        /// Static, so all instances share it and each constructor call reassigns it. A constructor
        /// that fails sets it to null for every instance, which turns logging off without stopping
        /// any other work.
        /// </summary>
        private static Logger m_objlogger = null;
        #endregion

        #region Public Functions

        /// <summary>
        /// Initialize the m_objCShortcut, m_objWshShell
        /// </summary>
        public CQuickLaunchUtilities()
        {
            // The order matters: if the shortcut helper or the WSH shell cannot be created, the
            // logger assignment is skipped and the catch nulls the logger. The object is still
            // constructed, with logging off, instead of the exception escaping to the caller.
            try
            {
                m_objCShortcut = new CShortcut();
                m_objWshShell = new WshShellClass();
                m_objlogger = LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        }

        /// <summary>
        /// Launch websites in new-window of default browser
        /// </summary>
        /// <param name="lstWebsiteNames">the list of websites which need be launch</param>
        public void LaunchWebsite(List<string> lstWebsiteNames)
        {
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering LaunchWebsite()");
                }
                // An empty list does nothing beyond trace logging. A null list throws here, and
                // the catch below logs it.
                if (lstWebsiteNames.Count > 0)
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Trace("Website Count: " + lstWebsiteNames.Count);
                    }

                    // Runs before any launch because it actually creates and then quits an IE COM
                    // instance. Failure to create that object is the only signal used to treat IE
                    // as disabled.
                    bool IsIEDisabled = this.IsIEDisabled();

                    string Command = "";
                    // Command receives the executable path for the detected type and is later
                    // passed to Process.Start by the FireFox and Chrome launchers. Because
                    // unrecognised handlers are reported as IE, the checks below only ever see IE,
                    // FireFox or Chrome.
                    BrowserType browserType = GetDefaultWebBrowser(ref Command);

                    //if is win7 or win8 and IE is disabled, start FireFox or Chrome
                    //prior to check default browser, check the existence of FirFox and Chorme
                    if (browserType == BrowserType.IE && IsIEDisabled)
                    {
                        //if FF is existed, start browsers using FF;else if Chrome is installed, start browser using Chrome
                        if (GetWebBrowser(BrowserType.FireFox, ref Command))
                        {
                            // GetWebBrowser overwrites Command with the fallback browser's own
                            // path, so the launcher receives that executable rather than the value
                            // found for IE.
                            LaunchWebsiteUsingFF(lstWebsiteNames, Command);
                        }
                        else if (GetWebBrowser(BrowserType.Chrome, ref Command))
                        {
                            LaunchWebsiteUsingChrome(lstWebsiteNames, Command);
                        }
                        // Returns even when neither fallback browser is found. In that case
                        // nothing is launched and nothing is logged as an error.
                        return;
                    }

                    //if IE is not disable, check default browser
                    if (browserType == BrowserType.IE && !IsIEDisabled)
                    {
                        // Reached only when IE could be created. LaunchWebsiteUsingIE then uses
                        // the IE version to choose between one helper process and one process per
                        // URL.
                        LaunchWebsiteUsingIE(lstWebsiteNames, Command);
                    }
                    else if (browserType == BrowserType.FireFox)
                    {
                        LaunchWebsiteUsingFF(lstWebsiteNames, Command);
                    }
                    else if (browserType == BrowserType.Chrome)
                    {
                        LaunchWebsiteUsingChrome(lstWebsiteNames, Command);
                    }
                    else if (GetWebBrowser(BrowserType.IE, ref Command))//for other browsers such as opera, start IE
                    {
                        LaunchWebsiteUsingIE(lstWebsiteNames, Command);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Failures in the probe, the registry reads or a process start all end up here.
                // The caller gets no signal because the method returns void.
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in LaunchWebsite(): " + ex.Message);
                }

            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting LaunchWebsite()");
                }

            }
        }

        /// <summary>
        /// Retrieve shortcut name by file path
        /// </summary>
        /// <param name="strPath"> The file path </param>
        /// <param name="strShortcutName">upon return, shortcut name</param>
        /// <returns>bool(true: success; false: failure)</returns>
        public bool GetFileShortcutName(string strPath, ref string strShortcutName)
        {
            // bRet is true only when an existing link in the shortcut directory already targets
            // strPath. False means strShortcutName now holds a proposed new name, or, after an
            // exception, was left unchanged.
            bool bRet = false;
            FileInfo objFileInfo;
            string strShortcutDirPath;
            string strSearchName;
            string strShortcutFileName;
            string[] lstShortcuts;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering GetFileShortcutName()");
                }
                // Only the Name part is used, so strPath need not exist on disk. A malformed path
                // makes the constructor throw, and the method then returns false.
                objFileInfo = new FileInfo(strPath);

                strShortcutDirPath = "";
                //Get shortcut directory path
                CDBUtilities.GetInstance().GetShortcutDirPath(ref strShortcutDirPath);

                strSearchName = "Shortcut";
                strShortcutFileName = "";

                // The directory path is concatenated directly, so the value from
                // GetShortcutDirPath must end with a separator for the link to land inside that
                // directory. For example, C:\Docs\a.txt gives the directory followed by Shortcut
                // to a.txt.lnk.
                strShortcutFileName = strShortcutDirPath + strSearchName + " to " + objFileInfo.Name + ".lnk";

                //check if the file has been added to the shortcut directory earlier
                lstShortcuts = Directory.GetFiles(strShortcutDirPath, "*.lnk");
                // Each .lnk is opened through WSH and its TargetPath compared with strPath,
                // ignoring case. The first match wins, so if several links point at the same file,
                // the one Directory.GetFiles lists first is returned.
                foreach (string strShortcut in lstShortcuts)
                {
                    // Every link in the directory may be opened, so the cost grows with the number
                    // of links. Links with a null or empty TargetPath are skipped by the check
                    // below.
                    m_objIWshShortcut = (IWshRuntimeLibrary.IWshShortcut)m_objWshShell.CreateShortcut(strShortcut);

                    if (m_objIWshShortcut != null && m_objIWshShortcut.TargetPath != null && m_objIWshShortcut.TargetPath != "")
                    {
                        if (strPath.ToLower().CompareTo(m_objIWshShortcut.TargetPath.ToLower()) == 0)
                        {
                            if (m_objlogger != null)
                            {
                                m_objlogger.Trace("Shortcut Exists before");
                            }

                            // Directory.GetFiles returns paths that include the searched
                            // directory, so the caller receives the existing link's full path.
                            strShortcutName = strShortcut;
                            bRet = true;
                            break;
                        }
                    }
                }

                if (!bRet)
                {
                    //locate the file name which doesn't exit
                    if (File.Exists(strShortcutFileName))
                    {
                        // Tries Shortcut (2) to a.txt.lnk through Shortcut (99) to a.txt.lnk and
                        // stops at the first name that does not exist. If all 98 candidates exist,
                        // the (99) name is kept anyway.
                        for (int i = 2; i < 100; i++)
                        {
                            strShortcutFileName = strShortcutDirPath + strSearchName + " (" + i + ") to " + objFileInfo.Name + ".lnk";
                            if (!File.Exists(strShortcutFileName))
                            {
                                break;
                            }
                        }
                    }
                    // The proposed name comes back with false, so the caller knows the link still
                    // has to be created, for instance through CreateFileShortcut.
                    strShortcutName = strShortcutFileName;
                    bRet = false;
                }
            }
            catch (System.Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetFileShortcutName(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetFileShortcutName() With bRet = " + bRet);
                }
            }

            return bRet;
        }

        /// <summary>
        ///  Retrieve shortcut name by folder path
        /// </summary>
        /// <param name="strPath"> The folder path </param>
        /// <param name="strShortcutName">upon return, shortcut name</param>
        /// <returns> bool(true: success; false: failure) </returns>
        public bool GetFolderShortcutName(string strPath, ref string strShortcutName)
        {
            // Same return contract as GetFileShortcutName: true means an existing link targets the
            // folder. False means strShortcutName holds a proposed name, or an exception occurred.
            bool bRet = false;
            string strShortcutDirPath;
            string strSearchName;
            string[] lstShortcuts;
            string strShortcutFileName;
            string strDrive;
            string strDirName;
            int nSearchPos;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering GetFolderShortcutName()");
                }

                strShortcutDirPath = "";
                //Get shortcut directory path
                CDBUtilities.GetInstance().GetShortcutDirPath(ref strShortcutDirPath);

                strSearchName = "Shortcut";
                strShortcutFileName = "";

                lstShortcuts = Directory.GetFiles(strShortcutDirPath, "*.lnk");
                // Apart from case the comparison is exact, so C:\Data and C:\Data\ are treated as
                // different targets.
                foreach (string strShortcut in lstShortcuts)
                {
                    m_objIWshShortcut = (IWshRuntimeLibrary.IWshShortcut)m_objWshShell.CreateShortcut(strShortcut);

                    if (m_objIWshShortcut != null && m_objIWshShortcut.TargetPath != null && m_objIWshShortcut.TargetPath != "")
                    {
                        //Check if the folder has shortcut by comparing target path of the shortcut
                        if (strPath.ToLower().CompareTo(m_objIWshShortcut.TargetPath.ToLower()) == 0)
                        {
                            if (m_objlogger != null)
                            {
                                m_objlogger.Trace("Shortcut Exists before");
                            }

                            strShortcutName = strShortcut;
                            bRet = true;
                            break;
                        }
                    }
                }

                if (!bRet)
                {
                    //Calculate shortcut file name;
                    strDrive = Path.GetPathRoot(strPath).ToLower();
                    // A path equal to its own root is a drive. For C:\ the root is c:\ after
                    // lowering, and the name becomes the directory followed by Shortcut to
                    // (C).lnk, using the first character as typed. This branch does no free-name
                    // search.
                    if (strPath.ToLower().CompareTo(strDrive) == 0)
                    {
                        if (m_objlogger != null)
                        {
                            m_objlogger.Trace("Root");
                        }

                        strDirName = "";
                        strDirName = strPath.Substring(0, 1);
                        strShortcutFileName = strShortcutDirPath + strSearchName + " to (" + strDirName + ").lnk";
                        strShortcutName = strShortcutFileName;
                        bRet = false;
                    }
                    else
                    {
                        if (m_objlogger != null)
                        {
                            m_objlogger.Trace("Directory");
                        }

                        strDirName = "";
                        // Takes the last path segment. For C:\Data\Work the last backslash is at
                        // index 7, which is before the final character, so the segment Work is
                        // used.
                        nSearchPos = strPath.LastIndexOf('\\');
                        if (nSearchPos > 0 && nSearchPos < strPath.Length - 1)
                        {
                            strDirName = strPath.Substring(nSearchPos + 1);
                        }
                        else
                        {
                            // Reached when the last backslash is at index 0 or is the final
                            // character; the text before it is used, so C:\Data\ gives C:\Data.
                            // With no backslash at all the index is -1, Substring throws, and the
                            // method returns false through the catch.
                            strDirName = strPath.Substring(0, nSearchPos);
                        }

                        strShortcutFileName = strShortcutDirPath + strSearchName + " to " + strDirName + ".lnk";
                        //locate the file name which doesn't exit
                        if (File.Exists(strShortcutFileName))
                        {
                            // Same free-name search as for files: candidates (2) through (99),
                            // keeping (99) if every candidate already exists.
                            for (int i = 2; i < 100; i++)
                            {
                                strShortcutFileName = strShortcutDirPath + strSearchName + " (" + i + ") to " + strDirName + ".lnk";
                                if (!File.Exists(strShortcutFileName))
                                {
                                    break;
                                }
                            }
                        }

                        strShortcutName = strShortcutFileName;
                        bRet = false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetFolderShortcutName(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetFolderShortcutName() With bRet = " + bRet);
                }
            }

            return bRet;
        }

        /// <summary>
        /// create shortcut for specified file
        /// </summary>
        /// <param name="strPath">the file path</param>
        /// <param name="strShortcutName">shortcut name</param>
        /// <returns>bool(true: success; false: failure)</returns>
        public bool CreateFileShortcut(string strPath, string strShortcutName)
        {
            bool bRet = false;
            FileInfo objFileInfo;
            string strDirName;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering CreateFileShortcut()");
                }

                objFileInfo = new FileInfo(strPath);
                strDirName = objFileInfo.DirectoryName;

                // The file's directory goes in as the third argument, which CreateLink declares as
                // the description. A return of 0 is the only value treated as success.
                if (CQuickLaunchUtilities.CreateLink(strPath, strShortcutName, strDirName) == 0)
                    bRet = true;
                else
                    bRet = false;
            }
            catch (System.Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in CreateFileShortcut(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting CreateFileShortcut()");
                }
            }
            return bRet;
        }

        /// <summary>
        /// create shortcut for specified folder
        /// </summary>
        /// <param name="strPath">the folder path</param>
        /// <param name="strShortcutName">shortcut name</param>
        /// <returns>bool(true: success; false: failure)</returns>
        public bool CreateFolderShortcut(string strPath, string strShortcutName)
        {
            bool bRet = false;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering CreateFolderShortcut()");
                }

                // Folder links get an empty description. A missing DLL or entry point makes the
                // P/Invoke call throw, the catch logs it, and the method returns false.
                if (CQuickLaunchUtilities.CreateLink(strPath, strShortcutName, "") == 0)
                    bRet = true;
                else
                    bRet = false;

            }
            catch (System.Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in CreateFolderShortcut(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting CreateFolderShortcut()");
                }
            }
            return bRet;
        }

        /// <summary>
        /// Resolve shortcut - get target path of shortcut
        /// If the shortcut cannot be resolved, delete it;
        /// if the icon is changed, update icon location
        /// </summary>
        /// <param name="strShortcutName">shortcut name</param>
        /// <param name="strTargetPath">Upon return, target path</param>
        /// <param name="bIsShortcutDeleted">Upon return, shortcut whether is deleted</param>
        /// <returns>bool(true: success; false: failure)</returns>
        public bool ResolveShortcut(string strShortcutName, out string strTargetPath, out bool bIsShortcutDeleted)
        {
            // bRet is true whenever the link file existed and no exception occurred, whether the
            // link was kept or deleted. A missing file returns false with strTargetPath null.
            bool bRet = false;
            strTargetPath = null;
            bIsShortcutDeleted = false;
            StringBuilder lpszFilePath;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering ResolveShortcut()");
                }

                // A path that does not exist skips all work, so bIsShortcutDeleted stays false.
                if (File.Exists(strShortcutName))
                {
                    // The native call writes the resolved target into this buffer, and 1024
                    // characters is the capacity offered to it.
                    lpszFilePath = new StringBuilder(1024);
                    // For a moment bIsShortcutDeleted means the opposite: whether ResolveLink
                    // returned 0. It is reset before its real meaning is reported.
                    bIsShortcutDeleted = (CQuickLaunchUtilities.ResolveLink(strShortcutName, lpszFilePath) == 0);

                    // Read before the success check, so on failure strTargetPath still carries
                    // whatever the native call left in the buffer.
                    strTargetPath = lpszFilePath.ToString();

                    if (bIsShortcutDeleted)
                    {
                        bIsShortcutDeleted = false;

                        if (strTargetPath != null && strTargetPath != "")
                        {
                            // The link is reopened through WSH only to compare its IconLocation
                            // with the resolved target. On a case-insensitive mismatch the icon
                            // location is set to the target and the link is saved.
                            m_objIWshShortcut = (IWshRuntimeLibrary.IWshShortcut)m_objWshShell.CreateShortcut(strShortcutName);
                            //check whether shortcut icon has been changed
                            if (strTargetPath.ToLower().CompareTo(m_objIWshShortcut.IconLocation.ToLower()) != 0)
                            {
                                m_objIWshShortcut.IconLocation = strTargetPath;

                                m_objIWshShortcut.Save();
                            }

                        }
                    }
                    else
                    {
                        if (m_objlogger != null)
                        {
                            m_objlogger.Trace(strShortcutName + " Need Deleted");
                        }

                        // Reported as deleted before the delete runs. If Delete throws, this out
                        // value stays true while bRet stays false.
                        bIsShortcutDeleted = true;
                        //Delete the shortcut if needed
                        FileInfo objFileInfo = new FileInfo(strShortcutName);
                        // Attributes are reset to Normal first so that a read-only link can still
                        // be deleted.
                        objFileInfo.Attributes = FileAttributes.Normal;
                        objFileInfo.Delete();
                    }


                    bRet = true;

                }
            }
            catch (System.Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in ResolveShortcut(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting ResolveShortcut() With bRet = " + bRet + ";bIsShortcutDeleted = " + bIsShortcutDeleted);
                }
            }
            return bRet;
        }


        #endregion

        #region Private Functions

        /// <summary>
        /// Is IE version above 6
        /// </summary>
        /// <returns>bool(true: success; false: failure)</returns>
        private bool IsIEVersionAbove6()
        {
            // Starts true, so an exception, for example from a non-numeric major version, makes
            // the method return true.
            bool bReturn = true;
            CRegistryServices objReg;
            string strIEVersion;
            int nIndex;
            UInt32 nMajorVersion;
            string strTemp;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering IsIEVersionAbove6()");
                }

                //if OS is Windows 7 or Windows Vista, IE version is above 6 by default
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    // Windows Vista and later skip the registry read entirely; the finally block
                    // still logs the result.
                    return bReturn;//IE Version is above 6
                }

                //if OS is Windows XP, query IE version through registry
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("OS Version is Windows XP");
                }

                objReg = new CRegistryServices();
                // Reads the Version value under HKLM and keeps the text before the first dot.
                // 8.0.6001 gives 8, which is above 6; 6.0.2900 gives 6, which is not.
                strIEVersion =
                     objReg.GetValue(Convert.ToInt32(RegistryRootKeys.HKLM),
                     "Software\\Microsoft\\Internet Explorer", "Version");
                if (strIEVersion != null)
                {
                    nIndex = 0;

                    //ie version format, xx.xx.xx.xx(like 7.0, 8.0...)
                    nIndex = strIEVersion.IndexOf('.');
                    // A leading dot counts as unreadable. A string with no dot gives -1, which
                    // passes this test, makes Substring throw, and ends in the catch with true.
                    if (nIndex == 0 || nIndex > strIEVersion.Length - 1)
                    {
                        bReturn = false;//Cannot get IE version
                        return bReturn;
                    }

                    strTemp = strIEVersion.Substring(0, nIndex);


                    if (Convert.ToInt32(strTemp) > 6) 
                    {
                        if (m_objlogger != null)
                        {
                            m_objlogger.Trace("IE Version is above 6");
                        }

                        bReturn = true;
                    }
                    else
                    {
                        bReturn = false;//IE Version is lower than 6
                    }
                }
                else
                {
                    // A missing Version value counts as not above 6, which sends
                    // LaunchWebsiteUsingIE to its one-process-per-URL path.
                    bReturn = false;//Cannot get IE version
                }
            }
            catch (System.Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in IsIEVersionAbove6(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting IsIEVersionAbove6() with bRet= " + bReturn);
                }
            }

            return bReturn;
        }

        /// <summary>
        /// IE has been disable/removed from Win7
        /// </summary>
        /// <returns> bRet: true:IE is disabled; false: IE is not disabled</returns>
        private bool IsIEDisabled()
        {
            // Any exception while creating the IE COM object is taken to mean that IE is disabled
            // or removed.
            bool bRet = false;

            InternetExplorer IE = null;

            try
            {
                // A successful probe starts a real IE instance, which is closed through
                // IWebBrowser2.Quit before returning. An exception from Quit is not caught here
                // and propagates to LaunchWebsite's handler.
                IE = new InternetExplorerClass();
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("IE Is Disabled In Win7: " + e.Message);
                }

                bRet = true;
            }

            //clear
            if (!bRet)
            {
                (IE as SHDocVw.IWebBrowser2).Quit();
            }

            return bRet;
        }

        /// <summary>
        /// Decides the default browser from the registry and returns, through BrowserCommand, the
        /// executable path to start it with. On major version above 5 it reads the per-user
        /// UserChoice ProgId for http; on older systems it reads the default http open command.
        /// Matching is a case-insensitive substring test in the order IE, FireFox, Chrome, and
        /// anything unmatched is reported as IE.
        /// </summary>
        private BrowserType GetDefaultWebBrowser(ref string BrowserCommand)
        {
            BrowserType browserType = BrowserType.UnSupported;

            CRegistryServices objReg = new CRegistryServices();

            const string IE = "IE";
            const string FireFox = "FIREFOX";
            const string Chrome = "CHROME";

            const string IEExe = "IEXPLORE.EXE";
            const string FFExe = "FIREFOX.EXE";
            const string ChromeExe = "CHROME.EXE";

            // A major version above 5 means Windows Vista or later.
            if (Environment.OSVersion.Version.Major > 5)
            {
                string IE_UserChoice = objReg.GetValue((int)RegistryRootKeys.HKCU,
                    "Software\\\\Microsoft\\\\Windows\\\\Shell\\\\Associations\\\\UrlAssociations\\\\http\\\\UserChoice",
                    "Progid");
                // A missing value becomes an empty string, which matches none of the names and so
                // falls through to IE.
                IE_UserChoice = (IE_UserChoice ?? "").ToUpper();

                //Firefox------Progid:FirefoxURL
                if (IE_UserChoice.Contains(IE))
                {
                    // IE is tested first, so a ProgId containing both IE and another name is
                    // treated as IE.
                    browserType = BrowserType.IE;
                }
                else if (IE_UserChoice.Contains(FireFox))
                {
                    browserType = BrowserType.FireFox;
                }
                else if (IE_UserChoice.Contains(Chrome))
                {
                    browserType = BrowserType.Chrome;
                }
                //for other browsers such as opera, return BrowserType.IE
                else
                {
                    browserType = BrowserType.IE;
                }

                // Holds the ProgId only for now. For IE on every path, and for FireFox and Chrome
                // on this path, it is replaced below by an App Paths lookup.
                BrowserCommand = IE_UserChoice;
            }
            else
            {
                // The default value of the command, for example "C:\b\browser.exe" -url "%1". A
                // null result makes the ToUpper below throw to the caller.
                string IE_Command = objReg.GetValue((int)RegistryRootKeys.HKCR, "http\\shell\\open\\command", "");
                //change all letters to upper case before searching
                IE_Command = IE_Command.ToUpper();

                if (IE_Command.Contains(IEExe))
                {
                    browserType = BrowserType.IE;
                }
                else if (IE_Command.Contains(FFExe))
                {
                    browserType = BrowserType.FireFox;
                }
                else if (IE_Command.Contains(ChromeExe))
                {
                    browserType = BrowserType.Chrome;
                }
                //for other browsers such as opera, return BrowserType.IE
                else
                {
                    browserType = BrowserType.IE;
                }

                BrowserCommand = IE_Command;
            }

            //get BrowserCommand value of IE, FF, Chrome
            if (browserType == BrowserType.IE)
            {
                //Get main path of IE from the registry entry
                BrowserCommand = objReg.GetValue(
                    (int)RegistryRootKeys.HKLM,
                    "SOFTWARE\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\App Paths\\\\IEXPLORE.EXE",
                    "");
            }
            else if (browserType == BrowserType.FireFox)
            {
                if (Environment.OSVersion.Version.Major < 6)
                {
                    char[] charSplit = { '"' };
                    string[] strCommands = BrowserCommand.Split(charSplit);

                    // Splits the quoted command on double quotes. For "C:\B\BROWSER.EXE" -URL "%1"
                    // the pieces are: empty, C:\B\BROWSER.EXE, -URL with its spaces, %1, and
                    // empty. Index 1 is therefore the executable path, which requires the command
                    // to start with a quoted path.
                    BrowserCommand = strCommands[1];
                }
                else
                {
                    //Get main path of FireFox from the registry entry
                    BrowserCommand = objReg.GetValue(
                        (int)RegistryRootKeys.HKLM,
                        "SOFTWARE\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\App Paths\\\\firefox.exe",
                        "");
                }
            }
            else if (browserType == BrowserType.Chrome)
            {
                if (Environment.OSVersion.Version.Major < 6)
                {
                    char[] charSplit = { '"' };
                    string[] strCommands = BrowserCommand.Split(charSplit);

                    BrowserCommand = strCommands[1];
                }
                else
                {
                    //Get main path of Chrome from the registry entry
                    BrowserCommand = objReg.GetValue(
                        (int)RegistryRootKeys.HKLM,
                        "SOFTWARE\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\App Paths\\\\chrome.exe",
                        "");
                }
            }

            // Never UnSupported, since every branch above assigns one of the three named types.
            return browserType;
        }

        /// <summary>
        /// Looks up the executable path of one specific browser and reports whether it was found.
        /// BrowserCommand is cleared first, so a false result always leaves it null or empty. For
        /// IE on every version, and for FireFox and Chrome on version 6 and later, it reads the
        /// default value of that browser's App Paths key under HKLM, whichever browser is the
        /// user's default.
        /// </summary>
        private bool GetWebBrowser(BrowserType browserType, ref string BrowserCommand)
        {
            BrowserCommand = null;

            CRegistryServices objReg = new CRegistryServices();

            //get BrowserCommand value of IE, FF, Chrome
            if (browserType == BrowserType.IE)
            {
                //Get main path of IE from the registry entry
                BrowserCommand = objReg.GetValue(
                    (int)RegistryRootKeys.HKLM,
                    "SOFTWARE\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\App Paths\\\\IEXPLORE.EXE",
                    "");
            }
            else if (browserType == BrowserType.FireFox)
            {
                string IE_UserChoice = objReg.GetValue((int)RegistryRootKeys.HKCU,
                    "Software\\\\Microsoft\\\\Windows\\\\Shell\\\\Associations\\\\UrlAssociations\\\\http\\\\UserChoice",
                    "Progid");

                if (Environment.OSVersion.Version.Major < 6)
                {
                    char[] charSplit = { '"' };
                    string[] strCommands = BrowserCommand.Split(charSplit);

                    BrowserCommand = strCommands[1];
                }
                else
                {
                    //Get main path of FireFox from the registry entry
                    BrowserCommand = objReg.GetValue(
                        (int)RegistryRootKeys.HKLM,
                        "SOFTWARE\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\App Paths\\\\firefox.exe",
                        "");
                }
            }
            else if (browserType == BrowserType.Chrome)
            {
                string IE_UserChoice = objReg.GetValue((int)RegistryRootKeys.HKCU,
                    "Software\\\\Microsoft\\\\Windows\\\\Shell\\\\Associations\\\\UrlAssociations\\\\http\\\\UserChoice",
                    "Progid");

                if (Environment.OSVersion.Version.Major < 6)
                {
                    char[] charSplit = { '"' };
                    string[] strCommands = BrowserCommand.Split(charSplit);

                    BrowserCommand = strCommands[1];
                }
                else
                {
                    //Get main path of Chrome from the registry entry
                    BrowserCommand = objReg.GetValue(
                        (int)RegistryRootKeys.HKLM,
                        "SOFTWARE\\\\Microsoft\\\\Windows\\\\CurrentVersion\\\\App Paths\\\\chrome.exe",
                        "");
                }
            }

            // Only a non-empty path counts as found; the file itself is not checked for existence.
            if ((BrowserCommand == null) || (BrowserCommand == ""))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Chooses between a single helper process and one IEXPLORE.EXE process per URL, depending
        /// on IsIEVersionAbove6. A process start failure throws to LaunchWebsite's handler.
        /// </summary>
        private void LaunchWebsiteUsingIE(List<string> lstWebsiteNames, string browserCommand)
        {
            if (lstWebsiteNames.Count == 0)
                return;

            if (IsIEVersionAbove6())
            {
                // On IE 7 and later, all URLs go in one call to SyraRia.IELaunch.exe in the
                // application's startup folder.
                string strAppPath = Application.StartupPath + "\\SyraRia.IELaunch.exe";
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Execute SyraRia.IELaunch.exe to quick launch a website");
                }

                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = strAppPath;

                string strPara = "";
                // For the list [a.com, b.com] this builds a.com b.com with a trailing space. URLs
                // are not quoted, so one containing a space arrives as two arguments.
                foreach (string strWebsiteName in lstWebsiteNames)
                {
                    strPara += strWebsiteName;
                    strPara += " ";
                }

                process.StartInfo.Arguments = strPara;
                process.Start();

            }
            else
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("IE Version is less than 6");
                }

                foreach (string strWebsiteName in lstWebsiteNames)
                {
                    // The bare executable name is passed, so Process.Start must be able to resolve
                    // it from the current environment.
                    System.Diagnostics.Process.Start("IEXPLORE.EXE", strWebsiteName);
                }
            }
        }


        /// <summary>
        /// Starts the browser at browserCommand with the URLs. A null or empty browserCommand makes
        /// Process.Start throw, which LaunchWebsite catches. Before a URL is passed on, if its
        /// lowercase form contains the text http:\ its first seven characters are removed.
        /// </summary>
        private void LaunchWebsiteUsingFF(List<string> lstWebsiteNames, string browserCommand)
        {
            if (lstWebsiteNames.Count == 0)
                return;

            if (m_objlogger != null)
            {
                m_objlogger.Trace("Default Internet Browser is FireFox");
            }


            // Only the single-URL branch adds -new-window. With two or more URLs the list goes out
            // without it, for example a.com b.com followed by a space.
            if (lstWebsiteNames.Count > 1)
            {
                string strParams = "";
                string strWebsiteName = "";
                foreach (string strWebsite in lstWebsiteNames)
                {
                    if (strWebsite.ToLower().Contains(@"http:\"))
                    {
                        strWebsiteName = strWebsite.Remove(0, 7);
                    }
                    else
                    {
                        strWebsiteName = strWebsite;
                    }

                    strParams += strWebsiteName + " ";
                }

                System.Diagnostics.Process.Start(browserCommand, strParams);
            }
            else
            {
                string strParams = "";
                // Single-URL path: for example, a.com is passed as -new-window a.com.
                if (lstWebsiteNames[0].ToLower().Contains(@"http:\"))
                {
                    strParams = lstWebsiteNames[0].Remove(0, 7);
                }
                else
                {
                    strParams = lstWebsiteNames[0];
                }

                System.Diagnostics.Process.Start(browserCommand, "-new-window " + strParams);
            }


        }

        /// <summary>
        /// Starts the browser at browserCommand exactly once with -new-window followed by every
        /// URL, for one URL or many. URLs containing http:\ get the same seven-character trim as in
        /// the FireFox launcher.
        /// </summary>
        private void LaunchWebsiteUsingChrome(List<string> lstWebsiteNames, string browserCommand)
        {
            if (lstWebsiteNames.Count == 0)
                return;
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Default Internet Browser is Chrome");
            }

            string strParams = "";
            string strWebsiteName = "";
            foreach (string strWebsite in lstWebsiteNames)
            {
                if (strWebsite.ToLower().Contains(@"http:\"))
                {
                    strWebsiteName = strWebsite.Remove(0, 7);
                }
                else
                {
                    strWebsiteName = strWebsite;
                }

                strParams += strWebsiteName + " ";
            }

            // For [a.com, b.com] the arguments are -new-window a.com b.com plus a trailing space.
            System.Diagnostics.Process.Start(browserCommand, "-new-window " + strParams);
        }
        #endregion

    }
    #endregion
}
