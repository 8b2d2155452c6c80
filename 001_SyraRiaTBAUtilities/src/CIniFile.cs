using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using NLog;

namespace SyraRia.TBAUtilities
{
    public class CIniFile
    {
        private Logger m_objlogger;

        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section,
                string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section,
                 string key, string def, StringBuilder retVal,
             int size, string filePath);

        public CIniFile()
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
         * INPUT: ConfigFile Path, section, key, Value
         * DESCRIPTION: It writes the Key:Value into the given section of Ini File. 
         * OUTPUT : throws exception when something went wrong
         */
        public void IniWriteValue(string Section, string Key, string Value, string filePath)
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            // An empty section, key or value is rejected with ArgumentException before anything is
            // written to the file.
            if (Section != "" && Key != "" && Value != "")
            {
                long OpStation = WritePrivateProfileString(Section, Key,
                    Value, filePath);
                // A zero return from the write is treated as failure and raised as a general
                // Exception.
                if (OpStation == 0)
                {
                    throw new Exception("Un-able to Update the Field");
                }
            }
            else
            {
                throw new ArgumentException("Argument are not in Correct format");
            }

            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
        }
        /*
         * INPUT: ConfigFile Path, section, key
         * DESCRIPTION: It Reads the value from the given section of Ini file against the corresponding key
         * OUTPUT : returns the the value from the given section of Ini file against the corresponding key
         */
        public string IniReadValue(string Section, string Key, string filePath)
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            // The buffer holds 255 characters, so longer stored values come back cut short.
            StringBuilder temp = new StringBuilder(255);
            // The file must exist; a missing file throws FileNotFoundException before the section
            // and key are checked.
            if (File.Exists(filePath))
            {
                if (Section != "" && Key != "")
                {
                    int i = GetPrivateProfileString(Section, Key, "", temp, 255, filePath);
                    // The default is empty and the return is the character count, so a key that
                    // exists with an empty value also throws here.
                    if (i == 0)
                    {
                        throw new Exception("Un-able to Find the Field");
                    }
                }
                else
                {
                    throw new ArgumentException("Argument are not in Correct format");
                }
            }
            else
            {
              throw new FileNotFoundException();
            }
            if (m_objlogger != null)
            {
              m_objlogger.Trace("Exiting");
            }
            return temp.ToString();
        }
    }
}
