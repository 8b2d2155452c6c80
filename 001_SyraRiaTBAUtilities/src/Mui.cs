using System;
using System.Collections;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Win32;
using System.Windows;
using System.Resources;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace SyraRia.TBAUtilities 
{     
    /// <summary>
    /// Multilingual UI Class
    /// All text used in C# will extract from the resource dll or the default language (ENU)
    /// All text used in Xaml will extract from the resource dll
    /// </summary>    
    public sealed class Mui
    {
        // Buffer size 
        const int BufferSize = 1024; 
        
        // A structure contains all tables of strings use in Xaml files and it's corresponding id.  
        private static  XmalStrings xmalText;
        /// <summary>
        /// Built only by Load(), and only when the resource dll loaded. Until then it stays null.
        /// </summary>
        private static Hashtable xmalTextHash;

        // Resource dll of multilingual UI
        private static IntPtr resourceDll = new IntPtr(0);       

        // A structure contains all tables of strings in default language 
        private static DefaultStrings defaultText = new DefaultStrings();
        
        // A structure contains all tables of default string/id corresponding
        private static Hashtable defaultTextHash = new Hashtable();

        // LanguageId in C# for indicating current system language         
        private static String strLanguageID = "0409";
        
        // A flag indicating if the system language is determined
        private static bool bIsGetLanguage = false;

        // A flag indicating whether we need to set font
        private static bool bNeedSetFont = false;

        // Increased to 1024 to avoid overflow (TP selected is huge)
        private static System.Text.StringBuilder stringBuffer = new System.Text.StringBuilder(BufferSize);

        // A function for get installtation directory of Tru Suite
        public static void GetInstallDirPath(ref string strPath)
        {
            // get installation directory path from registry
            RegistryKey currentRegistry = Registry.LocalMachine;

            // The value is read under HKLM. If the key is absent, strPath is left as the caller
            // passed it. Callers pass "", so the dll is then probed as
            // "\SyraRia.MuiResource.dll".
            string subKeyPathForSchemaName = "SOFTWARE\\SyraRia";    
			string schemaName = "TBA_HOME";
			string strTBAHome = "";

			RegistryKey keySchemaName = currentRegistry.OpenSubKey(subKeyPathForSchemaName);
			if(null != keySchemaName)
			{
				strTBAHome = keySchemaName.GetValue(schemaName).ToString();
				strPath = strTBAHome;
			} 
        }
        #region for C# part
        // A function for get system language setting and 
        // translate the language id into the format that we can cognize 
        public static void GetSysLanguage()
        {     
            // Get User language Value
            int nlanguageid = Win32Api.GetUserDefaultUILanguage();

            // Finding the language and determine the strLanguageID
            switch(nlanguageid)
            {
                // TChinese
                case 1028:
                    // 1028 is LANGID 0x0404, and strLanguageID keeps those four hex digits. Each
                    // East Asian case also sets bNeedSetFont and m_Font, which the WPF SetString
                    // overloads then apply.
                    strLanguageID = "0404";
                    bNeedSetFont = true;
                    // Major version 6 and above is Vista or later, which ship the newer UI fonts.
                    // Version 5.x and earlier get the older font.
                    if(System.Environment.OSVersion.Version.Major > 5)
                    {
                        m_Font = new System.Windows.Media.FontFamily("Microsoft JhengHei");
                    }
                    else
                    {
                        m_Font = new System.Windows.Media.FontFamily("PMingLiu"); 
                    }
                    break;
                        
                // Japanese
                case 1041:
                    strLanguageID = "0411";
                    bNeedSetFont = true;
                    if(System.Environment.OSVersion.Version.Major > 5)
                    {
                        m_Font = new System.Windows.Media.FontFamily("Meiryo");
                    }
                    else
                        m_Font = new System.Windows.Media.FontFamily("MS UI gothic"); 
                    break;
                        
                // Korean
                case 1042:
                    strLanguageID = "0412";
                    bNeedSetFont = true;
                    if(System.Environment.OSVersion.Version.Major > 5)
                    {
                        m_Font = new System.Windows.Media.FontFamily("Malgum Gothic");
                    }
                    else
                    {
                        m_Font = new System.Windows.Media.FontFamily("BatangChe"); 
                    }
                    break;

                // Simplified Chinese
                case 2052:
                    strLanguageID = "0804";
                    bNeedSetFont = true;
                    if(System.Environment.OSVersion.Version.Major > 5)
                    {
                        m_Font = new System.Windows.Media.FontFamily("Microsoft YaHei");
                    }
                    else
                    {
                        m_Font = new System.Windows.Media.FontFamily("SimSun"); 
                    }
                    break;

                default:
                    // The returned value might be one byte only, this is the case for example on a French
                    // Windows XP SP2 x64 system:
                    int thelanguageId = nlanguageid & 0xFF;
                    // The low byte of a LANGID is the primary language, so sublanguage variants
                    // land here. For example 0x0C04 & 0xFF = 0x04, and 0x0411 & 0xFF = 0x11.
                    // Simplified Chinese 2052 (0x0804) was matched above, so every other Chinese
                    // variant gets the Traditional font. Any other value leaves strLanguageID,
                    // bNeedSetFont and m_Font as they were (initially "0409", false, null).
                    switch(thelanguageId)
                    {
                        // TChinese
                        case 0x04:
                            strLanguageID = "0404";
                            bNeedSetFont = true;
                            if(System.Environment.OSVersion.Version.Major > 5)
                            {
                                m_Font = new System.Windows.Media.FontFamily("Microsoft JhengHei");
                            }
                            else
                            {
                                m_Font = new System.Windows.Media.FontFamily("PMingLiu"); 
                            }
                            break;

                        // Japanese
                        case 0x11:
                            strLanguageID = "0411";
                            bNeedSetFont = true;
                            if(System.Environment.OSVersion.Version.Major > 5)
                            {
                                m_Font = new System.Windows.Media.FontFamily("Meiryo");
                            }
                            else
                            {
                                m_Font = new System.Windows.Media.FontFamily("MS UI gothic");
                            } 
                            break;

                        // Korean
                        case 0x12:
                            strLanguageID = "0412";
                            bNeedSetFont = true;
                            if(System.Environment.OSVersion.Version.Major > 5)
                            {
                                m_Font = new System.Windows.Media.FontFamily("Malgum Gothic");
                            }
                            else
                            {
                                m_Font = new System.Windows.Media.FontFamily("BatangChe");
                            }
                            break;
                    }                            
                    break;
            }
            // Once this is set, GetString skips detection. Load() still runs GetSysLanguage on
            // every call.
            bIsGetLanguage = true;                        
        }

        // A function for loading the resource dll file and default tables.
        public static bool Load()
        {
            // Returns true only when the resource dll loaded. The default table is filled either
            // way, so a false return still leaves the English fallback for GetString(int).
            bool status = false;                       

            // Get the system language and set the specified language id accordingly
            GetSysLanguage();
                       
            // The defaults are filled before the dll is tried, so the fallback exists even when
            // the dll is missing. A repeated id keeps the last text, and calling Load() again only
            // overwrites entries.
            foreach(DefaultStrings.StringPair stringPair in defaultText.stringPairs)
            {
                if(defaultTextHash.Contains(stringPair.stringId))
                {
                    defaultTextHash[stringPair.stringId] = stringPair.stringText;
                }
                else
                {
                    defaultTextHash.Add(stringPair.stringId, stringPair.stringText);
                }                
            }

            // The resource dll file is located under the installation directory
            string strPath = "";
            GetInstallDirPath(ref strPath);

            // Loading the resouce dll                   
            resourceDll = Win32Api.LoadLibrary(strPath +"\\SyraRia.MuiResource.dll");
                       
            // A zero handle means the load failed. xmalTextHash is then left as it was, which is
            // null on the first call.
            if(resourceDll == new IntPtr(0))
            {
                status = false;
            }            
            else
            {          
                 // A fresh XmalStrings is created and the hashtable is rebuilt from scratch, not
                 // merged with earlier contents.
                 xmalText = new XmalStrings();
                 xmalTextHash = new Hashtable(xmalText.stringPairs.Length);

                foreach(XmalStrings.StringPair stringPair in xmalText.stringPairs)
                {
                    if(xmalTextHash.Contains(stringPair.stringName))
                    {
                        xmalTextHash[stringPair.stringName] = stringPair.stringId;
                    }
                    else
                    {
                        xmalTextHash.Add(stringPair.stringName, stringPair.stringId);
                    }
                }
                
                status = true;
            }
            
            return status;
        }

        // A function for free resource dll
        public static void Free()
        {
            Win32Api.FreeLibrary(resourceDll);
        }                

        // A function for get the string of corresponding id in current language.
        public static string GetString(int stringId, bool isDynamic)
        {
            string strString ="";

            // Determine language if needed
            if (!bIsGetLanguage)
                GetSysLanguage();

            strString = "";

           // Loading lazily lets GetString work without Load(). While the dll is missing, every
           // call repeats the registry read and the LoadLibrary attempt.
           if(resourceDll == new IntPtr(0))
            {
                // Get the installation directory.
                string strPath = "";
                GetInstallDirPath(ref strPath);

                // Make sure resource dll is loaded
                resourceDll = Win32Api.LoadLibrary(strPath + "\\SyraRia.MuiResource.dll");
            }


            if(resourceDll != new IntPtr(0))
            {
                try
                {
                    // The native call fills the shared stringBuffer up to its '\0'. Any exception
                    // here leaves strString empty, so the English table is used instead.
                    int copiedString = Win32Api.SysDefLoadString(resourceDll, stringId, stringBuffer, BufferSize);
                    if (copiedString != 0)
                        strString = stringBuffer.ToString();
                }
                catch (Exception)
                {
                    // catch exception here 
                }
            }

            // use built-in default language
            if (strString.Length == 0)
            {
                // Load strings
                if(defaultTextHash.Count == 0)
                {
                    Load();
                }

                // An id missing from DefaultStrings as well yields "".
                if(defaultTextHash.Contains(stringId))
                {
                    strString = (string)defaultTextHash[stringId];
                }
            }
            
            // Trimming turns whitespace-only text into "", and SetString then leaves the control
            // unchanged.
            strString = strString.Trim();
            return strString;
        }

        // Simplified version of writing text
        public static string GetString(int stringId)
        {
            return GetString(stringId, true);
        }

        // A function for get the string of corresponding id in current language.
        public static String GetString(string stringName)
        {

            string strString ="";

            // Determine language if needed
            if (!bIsGetLanguage)
                GetSysLanguage();

            strString = "";
            if(resourceDll == new IntPtr(0))
            {
                // Get the installation directory.
                string strPath = "";
                GetInstallDirPath(ref strPath);

                // Make sure resource dll is loaded
                resourceDll = Win32Api.LoadLibrary(strPath + "\\SyraRia.MuiResource.dll");
            }

            // Name lookups have no English fallback, so without the dll the result is "".
            if(resourceDll == new IntPtr(0))
                return strString;

            // Names resolve only after a successful Load() has built xmalTextHash.
            if(xmalTextHash != null && xmalTextHash.Contains(stringName))
            {
                int stringId = (int)xmalTextHash[stringName];
                int copiedString =  Win32Api.SysDefLoadString(resourceDll, stringId, stringBuffer, BufferSize);       
                if (copiedString != 0)
                    strString = stringBuffer.ToString(); 
            }

            // No default language here
            strString = strString.Trim();

            return strString;
        }
        #endregion

        #region for WPF part        

        /// <summary>
        /// Set only by GetSysLanguage for the four East Asian languages. It is read only while
        /// bNeedSetFont is true.
        /// </summary>
        private static System.Windows.Media.FontFamily m_Font;

        public static void SetString(TextBlock textBlock, int stringId)
        {
            String strString = GetString(stringId, false);
            // Empty text leaves the control's XAML text and font untouched, so a missing string
            // shows the designer text rather than a blank. The same rule holds for every overload
            // below.
            if (strString.Length != 0)
            {
                textBlock.Text = strString;
                if(bNeedSetFont)
                {
                    textBlock.FontFamily = m_Font;
                }
            }
        }
		
		        // A function for set text of CheckBox
        public static void SetString(CheckBox checkBox, int stringId)
        {
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                checkBox.Content = strString;
                if(bNeedSetFont)
                {
                    checkBox.FontFamily = m_Font;
                }
            }
        }

        // A function for set text of RadioButton
        public static void SetString(RadioButton radioButton, int stringId)
        {
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                radioButton.Content = strString;
                if(bNeedSetFont)
                {
                    radioButton.FontFamily = m_Font;
                }
            }
        }

        // A function for set text of ComboBoxItem
        public static void SetString(ComboBoxItem comoboBoxItem, int stringId)
        {
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                comoboBoxItem.Content = strString;
                if(bNeedSetFont)
                {
                    comoboBoxItem.FontFamily = m_Font;
                }
            }
        }

        // A function for set text of ComoboBox
        public static void SetString(ComboBox comoboBox, int stringId)
        {
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                comoboBox.Text = strString;
                if(bNeedSetFont)
                {
                    comoboBox.FontFamily = m_Font;
                }
            }
        }

        // A function for set text of ContentPresenter
        public static void SetString(ContentPresenter contentPresenter, int stringId)
        {
            // A ContentPresenter gets the text only. Its font is not changed.
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                contentPresenter.Content = strString;                
            }
        }

        // A function for set text of Button
        public static void SetString(Button button, int stringId)
        {
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                button.Content = strString;
                if(bNeedSetFont)
                {
                    button.FontFamily = m_Font;
                }
            }
        }

        // A function for set text of ToggleButton
        public static void SetString(ToggleButton button, int stringId)
        {
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                button.Content = strString;
                if(bNeedSetFont)
                {
                    button.FontFamily = m_Font;
                }
            }
        }

        // A function for set text of Label
        public static void SetString(Label label, int stringId)
        {
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                label.Content = strString;
                if(bNeedSetFont)
                {
                    label.FontFamily = m_Font;
                }
            }
        }

        // A function for set text of MenuItem
        public static void SetString(MenuItem menuItem, int stringId)
        {
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                menuItem.Header = strString;
                if(bNeedSetFont)
                {
                    menuItem.FontFamily = m_Font;
                }
            }
        }

        // A fucntin for set text of TabItem
        public static void SetString(TabItem tabItem, int stringId)
        {
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                tabItem.Header = strString;
                if(bNeedSetFont)
                {
                    tabItem.FontFamily = m_Font;
                }
            }
        }

        // A function for set text of GridViewColumn
        public static void SetString(GridViewColumn gridViewColumn, int stringId)
        {
            // A GridViewColumn header gets the text only, with no font change.
            String strString = GetString(stringId, false);
            if (strString.Length != 0)
            {
                gridViewColumn.Header = strString;
            }
        }
        #endregion
    }
}
