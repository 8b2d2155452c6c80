/*
 * Wraps Windows registry reads and writes for the rest of the program, logging entry, exit and
 * exceptions through LogFile at Trace level. Most methods take an integer root selector: 0 for
 * LocalMachine, 1 for CurrentUser, and 2 for ClassesRoot on read paths only. Each method opens the
 * named subkey under that root and acts only if the open succeeded. Each method catches exceptions
 * from its registry work and logs them, so the caller sees a default result such as an empty
 * string, -1, false or no change. Creating an instance runs LogFile.Setup, so the log is
 * configured before any method logs.
 */
using System;
using Microsoft.Win32;

namespace ProfileManagement
{
    public class CRegistryServices
    {
        /// <summary>
        /// Setup failures are swallowed so the helper can still be created when logging can't be
        /// configured. Each new instance re-reads the log settings and, when logging is enabled,
        /// recreates the log file empty.
        /// </summary>
        public CRegistryServices()
        {
           try
           {
               LogFile.Setup();
           }
           catch (Exception)
           {
           }
        }

        /// <summary>
        /// Keyname must be a full path starting with a root name such as HKEY_CURRENT_USER, because
        /// Registry.SetValue picks the root from it. The key is created if missing and the value is
        /// stored as a string. An unknown root name or denied access ends in the catch block with
        /// nothing written.
        /// </summary>
        public void WriteRegistry(string Keyname, string Valuename, string value)
        {
            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CRegistryServices::WriteRegistry()");
                Registry.SetValue(Keyname, Valuename, value);
            }
            catch (Exception ex)
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CRegistryServices::WriteRegistry():", ex.Message);
            }
            finally
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CRegistryServices::WriteRegistry()");
            }
        }

        /// <summary>
        /// Value starts empty, so callers get an empty string when the selector is unknown, the key
        /// is missing or reading fails. If the key opens but valuename is absent, GetValue returns
        /// null and ToString throws; the catch logs it and value stays empty. Non-string values
        /// come back in ToString form, so a DWORD 5 reads as "5".
        /// </summary>
        public void ReadRegistry(int iRootKey, string keyname, string valuename, out string value)
        {
            value = "";
            
            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CRegistryServices::ReadRegistry()");
                RegistryKey localkey = null;
                RegistryKey linkkey = null;
                // Selectors 0, 1 and 2 pick the three roots; any other number leaves linkkey null,
                // so nothing is read.
                switch (iRootKey)
                {
                    case 0:
                        localkey = Registry.LocalMachine;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    case 1:
                        localkey = Registry.CurrentUser;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    case 2:
                        localkey = Registry.ClassesRoot;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    default:
                        break;
                }
                if (linkkey != null)
                    value = linkkey.GetValue(valuename).ToString();
            }
            catch (Exception ex)
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CRegistryServices::ReadRegistry():", ex.Message);
            }
            finally
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CRegistryServices::ReadRegistry()");
            }
        }
        /// <summary>
        /// The parent keyname must already exist and is opened writable. CreateSubKey then creates
        /// subkeyname beneath it, or just opens it if present, so repeated calls leave a single
        /// key. ClassesRoot and other selectors do nothing.
        /// </summary>
        public void CreatRegistrySubKey(int iRootKey, string keyname, string subkeyname)
        {
            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CRegistryServices::CreatRegistrySubKey()");
                RegistryKey localkey = null;
                RegistryKey linkkey = null;
                switch (iRootKey)
                {
                    case 0:
                        localkey = Registry.LocalMachine;
                        linkkey = localkey.OpenSubKey(keyname, true);
                        break;
                    case 1:
                        localkey = Registry.CurrentUser;
                        linkkey = localkey.OpenSubKey(keyname, true);
                        break;
                    default:
                        break;
                }
                if (linkkey != null)
                    linkkey.CreateSubKey(subkeyname);
            }
            catch (Exception ex)
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CRegistryServices::CreatRegistrySubKey():", ex.Message);
            }
            finally
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CRegistryServices::CreatRegistrySubKey()");
            }
        }
        
        /// <summary>
        /// Returns true only when the key opened and has at least one subkey; an empty key gives an
        /// empty array and false. If the key can't be opened, subkeynames stays null and the Length
        /// check throws, so the catch logs and returns false with the array still null. Like the
        /// GetValue overloads, it logs no entry or exit lines.
        /// </summary>
        public bool GetSubKeyNames(int iRootKey, string keyname, out string[]  subkeynames)
        {
             bool retVal = false;
             subkeynames = null;
            try
            {
                RegistryKey localkey = null;
                RegistryKey linkkey = null;
                switch (iRootKey)
                {
                    case 0:
                        localkey = Registry.LocalMachine;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    case 1:
                        localkey = Registry.CurrentUser;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    case 2:
                        localkey = Registry.ClassesRoot;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    default:
                        break;
                }
                if (linkkey != null)
                    subkeynames = linkkey.GetSubKeyNames();
                if(subkeynames.Length != 0)
                    retVal = true;
            }
            catch (Exception ex)
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CRegistryServices::GetSubKeyNames():", ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Removes the value named valuename from a writable key, not the key itself. If the value
        /// doesn't exist, DeleteValue throws, the exception is logged and nothing changes.
        /// </summary>
        public void DeleteRegistryKey(int iRootKey, string keyname, string valuename)
        {
            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CRegistryServices::DeleteRegistryKey()");
                RegistryKey localkey = null;
                RegistryKey linkkey = null;
                switch (iRootKey)
                {
                    case 0:
                        localkey = Registry.LocalMachine;
                        linkkey = localkey.OpenSubKey(keyname, true);
                        break;
                    case 1:
                        localkey = Registry.CurrentUser;
                        linkkey = localkey.OpenSubKey(keyname, true);
                        break;
                    default:
                        break;
                }
                if (linkkey != null)
                    linkkey.DeleteValue(valuename);
            }
            catch (Exception ex)
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CRegistryServices::DeleteRegistryKey():", ex.Message);
            }
            finally
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CRegistryServices::DeleteRegistryKey()");
            }
        }

        /// <summary>
        /// Returns an empty string for an unknown selector, a missing key or a failed read. It
        /// returns null when the key exists without the value, because casting a null object to
        /// string gives null. A non-string value such as a DWORD fails the cast and yields the
        /// empty string.
        /// </summary>
        public string GetValue(int iRootKey, string keyname, string valuename)
        {
            string strValueName = "";

            try
            {
                RegistryKey localkey = null;
                RegistryKey linkkey = null;
                switch (iRootKey)
                {
                    case 0:
                        localkey = Registry.LocalMachine;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    case 1:
                        localkey = Registry.CurrentUser;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    case 2:
                        localkey = Registry.ClassesRoot;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    default:
                        break;
                }
                if (linkkey != null)
                    strValueName = (string)linkkey.GetValue(valuename);
            }
            catch (Exception ex)
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CRegistryServices::GetValue():", ex.Message);
            }
            return strValueName;
        }
        /// <summary>
        /// Writes keyvalue as REG_SZ into a key that must already exist; unlike WriteRegistry, a
        /// missing key means nothing is written. Only selectors 0 and 1 are accepted.
        /// </summary>
        public void SetValue(int iRootKey, string keyname, string keyvaluename,string keyvalue)
        {
            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CRegistryServices::SetValue()");
                RegistryKey localkey = null;
                RegistryKey linkkey = null;
                switch (iRootKey)
                {
                    case 0:
                        localkey = Registry.LocalMachine;
                        linkkey = localkey.OpenSubKey(keyname, true);
                        break;
                    case 1:
                        localkey = Registry.CurrentUser;
                        linkkey = localkey.OpenSubKey(keyname, true);
                        break;
                    default:
                        break;
                }
                if (linkkey != null)
                    linkkey.SetValue(keyvaluename, keyvalue, RegistryValueKind.String);
            }
            catch (Exception ex)
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CRegistryServices::SetValue():", ex.Message);
            }
            finally
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CRegistryServices::SetValue()");
            }
        }
        /// <summary>
        /// -1 is both the GetValue default for a missing value and the result for an unknown
        /// selector, a missing key or a failure. A value stored as a string makes the int cast
        /// throw, so the method logs and returns -1. Callers can't tell a stored -1 from these
        /// cases.
        /// </summary>
        public int GetValue(int iRootKey, string keyname, string valuename, RegistryValueKind valueKind)
        {
            int  ValueName = -1;

            try
            {
                RegistryKey localkey = null;
                RegistryKey linkkey = null;
                switch (iRootKey)
                {
                    case 0:
                        localkey = Registry.LocalMachine;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    case 1:
                        localkey = Registry.CurrentUser;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    case 2:
                        localkey = Registry.ClassesRoot;
                        linkkey = localkey.OpenSubKey(keyname);
                        break;
                    default:
                        break;
                }
                if (linkkey != null)
                    ValueName = (int)linkkey.GetValue(valuename, -1);
            }
            catch (Exception ex)
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CRegistryServices::GetValue():", ex.Message);
            }
            return ValueName;
        }
        /// <summary>
        /// Stores keyvalue as a 32-bit REG_DWORD, the kind the int overload of GetValue reads back.
        /// The key must already exist, and only selectors 0 and 1 write anything.
        /// </summary>
        public void SetValue(int iRootKey, string keyname, string keyvaluename, int  keyvalue)
        {
            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CRegistryServices::SetValue()");
                RegistryKey localkey = null;
                RegistryKey linkkey = null;
                switch (iRootKey)
                {
                    case 0:
                        localkey = Registry.LocalMachine;
                        linkkey = localkey.OpenSubKey(keyname, true);
                        break;
                    case 1:
                        localkey = Registry.CurrentUser;
                        linkkey = localkey.OpenSubKey(keyname, true);
                        break;
                    default:
                        break;
                }
                if (linkkey != null)
                     linkkey.SetValue(keyvaluename, keyvalue, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CRegistryServices::SetValue():", ex.Message);
            }
            finally
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CRegistryServices::SetValue()");
            }
        }
    }
}
