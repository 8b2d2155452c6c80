/*
 * Finds the local help page for the current UI language and opens it in Internet Explorer.
 * GetHelpPath reads the install folder from TBA_HOME under an HKLM key, then tries
 * culture-specific index.html files through GetFilePathForCurrentCulture, in Help or Help_Desktop
 * depending on whether a fingerprint sensor is connected, and falls back to en-US. ShowHelp checks
 * that the result exists and navigates the given browser to it.
 */
using System;
using System.IO;
using Microsoft.Win32;
using ProfileManagement;
using System.Globalization;

namespace IEWebSiteLogon.Util
{
    public class WLOHelp
    {
        public static string GetHelpPath()
        {
            // Stays empty when the key or value is missing or a Win32Exception is caught; callers
            // treat empty as no help.
            string filePath = string.Empty;
            try
            {
                using (RegistryKey oReg = Registry.LocalMachine.OpenSubKey("Software\\RenviNia\\SyraRia"))
                {
                    if (oReg == null)
                    {
                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Warn, @"Software\RenviNia\SyraRia\ register key not found!");
                        return string.Empty;
                    }

                    // Convert.ToString turns a missing value (null) into an empty string, so one
                    // IsNullOrEmpty check covers both cases.
                    string strTBAHome = Convert.ToString(oReg.GetValue("TBA_HOME"));
                    if (string.IsNullOrEmpty(strTBAHome))
                    {
                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Warn, @"Software\RenviNia\SyraRia\TBA_HOME register value not found!");
                        return string.Empty;
                    }
                    // the help folder differs with and without a fingerprint sensor
                    // finger is using "TBA_HOME\Help\..."
                    // others using "TBA_HOME\Help_Desktop\..."
                    if (BioAdapter.SensorConnected)
                    {
                        // TBA_HOME is joined without a separator, so it must end in a backslash;
                        // for example "D:\App\" with fr-FR gives
                        // "D:\App\Help\fr-FR_help\index.html".
                        filePath = GetFilePathForCurrentCulture(strTBAHome + @"Help\{0}_help\index.html");
                        if (!File.Exists(filePath))
                        {
                             // This en-US path is returned even if it does not exist; ShowHelp
                             // checks again.
                             filePath = strTBAHome + @"Help\en-US_help\index.html";
                        }
                    }
                    else
                    {
                        // Order without a sensor: Help_Desktop in the UI culture, Help in the UI
                        // culture, Help_Desktop en-US, then Help en-US, which is returned
                        // unchecked.
                        filePath = GetFilePathForCurrentCulture(strTBAHome + @"Help_Desktop\{0}_help\index.html");
                        if (!File.Exists(filePath))
                        {
                            filePath = GetFilePathForCurrentCulture(strTBAHome + @"Help\{0}_help\index.html");
                        }
                        if (!File.Exists(filePath))
                            {
                                filePath = strTBAHome + @"Help_Desktop\en-US_help\index.html";
                                if(!File.Exists(filePath))
                                {
                                    filePath = strTBAHome + @"Help\en-US_help\index.html";
                                }
                            }
                        }
                    }
                }
            
            
            catch (System.ComponentModel.Win32Exception e)
            {
                filePath = string.Empty;
                // Only a Win32Exception is handled here; the path is reset to empty and the error
                // is logged.
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Error, "MainMenu.MoreHelp_Click", "threw", e);
            }
            return filePath;

        }

        /// <summary>
        /// Opens local help in the browser, as a bar's help button asks; an empty path is ignored and
        /// a missing file is only logged.
        /// </summary>
        public static void ShowHelp(SHDocVw.InternetExplorer ie)
        {
            // GetHelpPath can return an en-US fallback that was never checked, hence the existence
            // test below.
            String mainUser32Path = GetHelpPath();
            if (String.IsNullOrEmpty(mainUser32Path))
            {
                return;
            }
            if (!System.IO.File.Exists(mainUser32Path))
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Warn,
                    String.Format("[Path:{0}] help file path cannot be found!", mainUser32Path));

                return;
            }

            // Navigate2 takes every argument as a ref object, so each value is boxed into a local;
            // Type.Missing leaves target frame, post data and headers unset.
            object url = mainUser32Path;
            object flags = 2048;
            object targetFrameName = Type.Missing;
            object postData = Type.Missing;
            object headers = Type.Missing;
            ie.Navigate2(ref url, ref flags, ref targetFrameName, ref postData,
                   ref headers);
        }

        private static string GetFilePathForCurrentCulture(string strFormat)
        {
            // Tries the full UI culture name first, then its parent; for example "fr-CA", then
            // "fr".
            string sKey = string.Format(strFormat, CultureInfo.CurrentUICulture.Name);
            if (!File.Exists(sKey))
            {
                sKey = string.Format(strFormat, CultureInfo.CurrentUICulture.Parent.Name);
            }
            if (!File.Exists(sKey))
            {
                // If neither file exists, it uses the culture itself when neutral, otherwise its
                // parent. "gl", "eu" and "ca" map to Spanish help. "pt" is replaced by the full
                // name, so pt-BR with no pt-BR or pt file yields the pt-BR path again.
                string neutralName = CultureInfo.CurrentUICulture.IsNeutralCulture ? CultureInfo.CurrentUICulture.Name :
                                               CultureInfo.CurrentUICulture.Parent.Name;
                if (neutralName.ToLower() == "gl" || neutralName.ToLower() == "gl-ES" || neutralName.ToLower() == "eu" || 
                    neutralName.ToLower() == "eu-ES" || neutralName.ToLower() == "ca" || neutralName.ToLower() == "ca-ES")
                {
                    neutralName = "es";
                }
                else if (neutralName.ToLower() == "pt")
                {
                    neutralName = CultureInfo.CurrentUICulture.Name;
                }
                // The returned path is not checked for existence; callers test it.
                sKey = string.Format(strFormat, neutralName);
            }
            return sKey;
        }
    }
}
