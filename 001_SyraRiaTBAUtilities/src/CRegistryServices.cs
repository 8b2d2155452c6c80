/*
 * Wraps Microsoft.Win32 registry access for reading, writing, enumerating and deleting values.
 * Apart from WriteRegistry, which takes a full key path, each method maps a RegistryRootKeys code
 * to a hive, opens keyname under it and acts on the opened key. A code with no matching case, or a
 * key that does not open, leaves the default result in place. Read methods accept HKLM, HKCU and
 * HKCR, while the methods that open keys for writing accept only HKLM and HKCU. Every method
 * catches exceptions and logs them when a logger exists, so a failure shows up only as a default
 * result or as no change.
 */
using System;
using Microsoft.Win32;
using NLog;

namespace SyraRia.TBAUtilities
{
    public class CRegistryServices
    {
        /// <summary>
        /// Null when the logger lookup in the constructor failed; every method checks it before
        /// logging.
        /// </summary>
        private Logger m_objlogger = null;

        public CRegistryServices()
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

        public void WriteRegistry(string Keyname, string Valuename, string value)
        {

            try
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering WriteRegistry()");
                }

                // Registry.SetValue takes the hive from the start of Keyname and creates the key
                // if it is missing, storing the string as REG_SZ; an unrecognised hive or a denied
                // write is logged and swallowed.
                Microsoft.Win32.Registry.SetValue(Keyname, Valuename, value);

            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in WriteRegistry(): " + ex.Message);
                }
            }
            finally
            {
         
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting WriteRegistry()");
                }
            }
        }

        public void ReadRegistry(int iRootKey, string keyname, string valuename, out string value)
        {

            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering ReadRegistry()");
            }

            // Set before anything can throw, so the out argument has a value even when the root
            // code, the key or the value name is missing.
            value = "";
            try
            {
                RegistryKey rootkey = null; RegistryKey subkey = null;

                // An iRootKey with no matching case leaves subkey null, so value stays empty.
                switch (iRootKey)
                {
                    case (int)RegistryRootKeys.HKLM:

                        rootkey = Microsoft.Win32.Registry.LocalMachine;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;

                    case (int)RegistryRootKeys.HKCU:
                        rootkey = Microsoft.Win32.Registry.CurrentUser;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;

                    case (int)RegistryRootKeys.HKCR:
                        rootkey = Microsoft.Win32.Registry.ClassesRoot;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;
                }


                if (subkey != null)
                {
                    // GetValue returns null for a missing value name, so ToString throws there;
                    // the catch logs it and value stays empty. Non-string values come back in
                    // ToString form, for example a DWORD 5 as "5".
                    value = subkey.GetValue(valuename).ToString();
                }

            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in ReadRegistry(): " + ex.Message);
                }

            }
            finally
            {
              
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting ReadRegistry()");
                }
            }
        }

        /// <summary>
        /// Adds subkeyname beneath keyname. The parent must already exist and open for writing, and
        /// an HKCR code does nothing. If the subkey already exists, CreateSubKey opens it instead,
        /// so repeating the call changes nothing.
        /// </summary>
        public void CreatRegistrySubKey(int iRootKey, string keyname, string subkeyname)
        {

            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering CreatRegistrySubKey()");
                }
                RegistryKey rootkey = null; RegistryKey subkey = null;

                switch (iRootKey)
                {
                    case (int)RegistryRootKeys.HKLM:

                        rootkey = Microsoft.Win32.Registry.LocalMachine;
                        // Opened writable because CreateSubKey needs write access to the parent;
                        // without rights under HKLM the open throws and the catch logs it.
                        subkey = rootkey.OpenSubKey(keyname, true);
                        break;

                    case (int)RegistryRootKeys.HKCU:
                        rootkey = Microsoft.Win32.Registry.CurrentUser;
                        subkey = rootkey.OpenSubKey(keyname, true);
                        break;

                }

                if (subkey != null)
                {
                    subkey.CreateSubKey(subkeyname);
                }

            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in CreatRegistrySubKey(): " + ex.Message);
                }

            }
            finally
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting CreatRegistrySubKey()");
                }
            }

        }

        /// <summary>
        /// Returns true only when keyname opens and has at least one subkey; the names come back
        /// through subkeynames, which stays null when the key does not open.
        /// </summary>
        public bool GetSubKeyNames(int iRootKey, string keyname, out string[] subkeynames)
        {

            bool bSubkeyExists = false;

            subkeynames = null;
            try
            {

                RegistryKey rootkey = null; RegistryKey subkey = null;

                switch (iRootKey)
                {
                    case (int)RegistryRootKeys.HKLM:

                        rootkey = Microsoft.Win32.Registry.LocalMachine;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;

                    case (int)RegistryRootKeys.HKCU:
                        rootkey = Microsoft.Win32.Registry.CurrentUser;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;

                    case (int)RegistryRootKeys.HKCR:
                        rootkey = Microsoft.Win32.Registry.ClassesRoot;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;

                }

                if (subkey != null)
                {
                    subkeynames = subkey.GetSubKeyNames();
                }
                // When the key did not open, subkeynames is still null here, so this check throws;
                // the catch logs it and false is returned. An existing key with no subkeys gives
                // an empty array and also false.
                if (0 != subkeynames.Length)
                {
                    bSubkeyExists = true;
                }

            }
            catch (Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetSubKeyNames(): " + ex.Message);
                }

            }

            return bSubkeyExists;
        }


        /// <summary>
        /// Removes only the value named valuename inside keyname; the key itself stays, and an HKCR
        /// code does nothing.
        /// </summary>
        public void DeleteRegistryKey(int iRootKey, string keyname, string valuename)
        {

            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering DeleteRegistryKey()");
                }
                RegistryKey rootkey = null; RegistryKey subkey = null;
               
                switch (iRootKey)
                {
                    case (int)RegistryRootKeys.HKLM:

                        rootkey = Microsoft.Win32.Registry.LocalMachine;
                        subkey = rootkey.OpenSubKey(keyname, true);
                        break;

                    case (int)RegistryRootKeys.HKCU:
                        rootkey = Microsoft.Win32.Registry.CurrentUser;
                        subkey = rootkey.OpenSubKey(keyname, true);
                        break;

                }

                if (subkey != null)
                {
                    // DeleteValue throws when the value does not exist, so deleting a missing
                    // value ends in a logged error and no change.
                    subkey.DeleteValue(valuename);
                }

            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in DeleteRegistryKey(): " + ex.Message);
                }

            }
            finally
            {
               
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting DeleteRegistryKey()");
                }
            }

        }

        /// <summary>
        /// Reads a string value. A stored value that is not a string makes the cast throw, which is
        /// logged and gives an empty string. A missing value name makes GetValue return null, and
        /// that null is returned as is.
        /// </summary>
        public string GetValue(int iRootKey, string keyname, string valuename)
        {

            string strValue;

            strValue = "";
            try
            {
                RegistryKey rootkey = null; RegistryKey subkey = null;

                switch (iRootKey)
                {
                    case (int)RegistryRootKeys.HKLM:

                        rootkey = Microsoft.Win32.Registry.LocalMachine;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;

                    case (int)RegistryRootKeys.HKCU:
                        rootkey = Microsoft.Win32.Registry.CurrentUser;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;

                    case (int)RegistryRootKeys.HKCR:
                        rootkey = Microsoft.Win32.Registry.ClassesRoot;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;

                }


                if (subkey != null)
                {
                    strValue = (string)subkey.GetValue(valuename);
                }

            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetValue(): " + ex.Message);
                }

            }
            return strValue;
        }


        /// <summary>
        /// Writes keyvalue as REG_SZ into an existing key; the key is not created, so a keyname
        /// that does not open leaves the registry unchanged.
        /// </summary>
        public void SetValue(int iRootKey, string keyname, string keyvaluename, string keyvalue)
        {

            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering SetValue()");
                }

                RegistryKey rootkey = null; RegistryKey subkey = null;

                switch (iRootKey)
                {
                    case (int)RegistryRootKeys.HKLM:

                        rootkey = Microsoft.Win32.Registry.LocalMachine;
                        subkey = rootkey.OpenSubKey(keyname, true);
                        break;

                    case (int)RegistryRootKeys.HKCU:
                        rootkey = Microsoft.Win32.Registry.CurrentUser;
                        subkey = rootkey.OpenSubKey(keyname, true);
                        break;

                }

                if (subkey != null)
                {
                    subkey.SetValue(keyvaluename, keyvalue, RegistryValueKind.String);
                }

            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in SetValue(): " + ex.Message);
                }

            }
            finally
            {
              
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting SetValue()");
                }
            }

        }

        /// <summary>
        /// Reads a DWORD and returns -1 when the root code, key or value is missing. A stored value
        /// that is not an int makes the cast throw, which is logged and also yields -1.
        /// </summary>
        public int GetValue(int iRootKey, string keyname, string valuename, RegistryValueKind valueKind)
        {

            int keyvalue;

            keyvalue = -1;

            try
            {
                RegistryKey rootkey = null; RegistryKey subkey = null;

                switch (iRootKey)
                {
                    case (int)RegistryRootKeys.HKLM:

                        rootkey = Microsoft.Win32.Registry.LocalMachine;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;

                    case (int)RegistryRootKeys.HKCU:
                        rootkey = Microsoft.Win32.Registry.CurrentUser;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;

                    case (int)RegistryRootKeys.HKCR:
                        rootkey = Microsoft.Win32.Registry.ClassesRoot;
                        subkey = rootkey.OpenSubKey(keyname);
                        break;
                }


                if (subkey != null)
                {
                    // Passing keyvalue as the default makes a missing value name return a boxed -1
                    // instead of null, so the int cast still succeeds.
                    keyvalue = (int)subkey.GetValue(valuename, keyvalue);
                }

            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetValue(): " + ex.Message);
                }

            }

            return keyvalue;
        }

        /// <summary>
        /// Writes keyvalue as REG_DWORD. Like the string overload, it needs an existing key and
        /// handles only HKLM and HKCU.
        /// </summary>
        public void SetValue(int iRootKey, string keyname, string keyvaluename, int keyvalue)
        {

            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering SetValue()");
                }

                RegistryKey rootkey = null; RegistryKey subkey = null;

                switch (iRootKey)
                {
                    case (int)RegistryRootKeys.HKLM:

                        rootkey = Microsoft.Win32.Registry.LocalMachine;
                        subkey = rootkey.OpenSubKey(keyname, true);
                        break;

                    case (int)RegistryRootKeys.HKCU:
                        rootkey = Microsoft.Win32.Registry.CurrentUser;
                        subkey = rootkey.OpenSubKey(keyname, true);
                        break;

                }

                if (subkey != null)
                {
                    subkey.SetValue(keyvaluename, keyvalue, RegistryValueKind.DWord);
                }

            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in SetValue(): " + ex.Message);
                }

            }
            finally
            {
             
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting SetValue()");
                }
            }

        }


    }
}
