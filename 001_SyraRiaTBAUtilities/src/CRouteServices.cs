using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using NLog;
namespace SyraRia.TBAUtilities
{
    public class CRouteServices
        {
        Logger m_objlogger;
       
        public CRouteServices()
        {
            try
            {
                m_objlogger = LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        }
        
        /*
         * INPUT: None
         * DESCRIPTION: It returns the path of the data directory, creating it when missing  
         * OUTPUT: returns the path of the data directory
         */
        public void GetDataDirPath(ref string strPath)
        {
            // Result lies under the System folder and ends with a backslash, so a file name can be
            // appended directly. CreateDirectory throws if the process cannot write there.
            string strDSum;
            strDSum = "";
            // Despite the name, this holds the full System folder path, not just a drive.
            String sWindowsDrive = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
                       
            strDSum = sWindowsDrive + @"\wocaffe";
            if (!Directory.Exists(strDSum))
            {
                Directory.CreateDirectory(strDSum);
            }
            strDSum = strDSum + @"\dmjadafq\";
            strPath = strDSum;
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }
        }
        /*
         * INPUT: None
         * DESCRIPTION: It returns the path of the installtion directory (where the EXEs and Dlls of the application resides)  
         * OUTPUT: returns the path of the app directory
         */
        public void GetInstallDirPath(ref string strPath)
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering GetInstallDirPath()");
            }
            //Read registry value from local machine
            RegistryKey LocalmachineTBARegkey = Registry.LocalMachine;
            string strKeyPath = "SOFTWARE\\SyraRia";
            string strKeyName = "TBA_HOME";
            string strKeyValue = "";
            // OpenSubKey opens read-only. When the key is absent, strPath keeps whatever value the
            // caller passed in.
            RegistryKey subKeyReadKey = LocalmachineTBARegkey.OpenSubKey(strKeyPath);
            if (subKeyReadKey != null)
            {
                strKeyValue = subKeyReadKey.GetValue(strKeyName).ToString();
                strPath =strKeyValue ;
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting GetInstallDirPath()");
            }
            
        }
        /*
         * INPUT: None
         * DESCRIPTION: It returns the path of the shortcut directory 
         * OUTPUT: returns the path of the shortcut
         */
        public void GetShortcutDirPath(ref string strPath)
        {
            if (m_objlogger != null)
            {
               m_objlogger.Trace("Entering GetShortcutDirPath()");
            }
            string strDSum;
            strDSum = "";
            // Under CommonApplicationData, shared by all users, giving for example
            // C:\ProgramData\SyraRia\Shortcut\ with a trailing backslash.
            string sWindowsDrive = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

            strDSum = sWindowsDrive + @"\SyraRia";
            if (!Directory.Exists(strDSum))
            {
                Directory.CreateDirectory(strDSum);
            }

            strDSum = strDSum + @"\Shortcut\";
            strPath = strDSum;
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }

            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting GetShortcutDirPath()");
            }
        }
        /*
         * DESCRIPTION: It returns the drive on which the windows system folder resides  
         * OUTPUT: returns the drive letter
         */
        private string GetWinDrive()
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering GetWinDrive()");
            }
            String sWindowsFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            // First character only, for example "C" from C:\Windows\system32, with no colon.
            string sWindowsDrive = sWindowsFolderPath.Substring(0,1);
            if (m_objlogger != null)
            {
               m_objlogger.Trace("Exiting GetWinDrive()");
            }
            return sWindowsDrive;
        }
    }
}
