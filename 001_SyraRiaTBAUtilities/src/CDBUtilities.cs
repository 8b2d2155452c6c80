/*
 * Exposes one COM-visible object that gathers ini, path, registry, dialog, login, random string
 * and AES helpers behind the IDBTBAUtilities interface. Each call is forwarded to a helper built
 * once in the private constructor. Callers get the object through GetInstance, which creates it on
 * first use and returns the same instance afterwards, so all callers share the helpers and the
 * logger. The ini, dialog and message box wrappers catch every exception and log its message when
 * a logger exists. They report failure only by a false result or by returning quietly, while the
 * remaining wrappers add no exception handling of their own.
 */
using NLog;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SyraRia.TBAUtilities
{
    /// <summary>
    /// Provides Database Utility Functions
    /// </summary>
    [Guid("BE177FE3-2E1D-4e64-A2A0-0BCFB1AFE862")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CDBUtilities : IDBTBAUtilities
    {
        /// <summary>
        /// Shared instance handed out by GetInstance; it stays null until the first call.
        /// </summary>
        private static IDBTBAUtilities m_IDBUtilities = null;

        private CIniManager m_objIniManager = null;
        private Logger m_objlogger = null;
        private CLoginUserUtilities m_objloginuserutil = null;
        private CGUIManager m_objgui = null;
        private CRouteServices m_objrouteservices = null;
        private CAesEncrypt m_objencrypt = null;
        private RandomStr m_objRandomStr = null;
        private CRegistryServices m_objregservice = null;

        /// <summary>
        /// Private, so .NET callers get an instance only from GetInstance; every helper is created
        /// here once and reused by every call on the shared instance.
        /// </summary>
        private CDBUtilities()
        {
            m_objIniManager = new CIniManager();
            m_objloginuserutil = new CLoginUserUtilities();
            m_objgui = new CGUIManager();
            m_objrouteservices = new CRouteServices();
            m_objregservice = new CRegistryServices();
            m_objencrypt = new CAesEncrypt();
            m_objRandomStr = new RandomStr();

            // A failed logger lookup is swallowed and leaves m_objlogger null, which is why every
            // method below checks it before logging.
            try
            {
                m_objlogger = LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        }

        #region Ini Handling

        /// <summary>
        /// writes to ini file.
        /// </summary>
        /// <param name="strSectionName">Section Name.</param>
        /// <param name="strKeyName">Key name.</param>
        /// <param name="strKeyValue">Value to write</param>
        public bool Write(string strSectionName, string strKeyName, string strKeyValue)
        {
            bool bSuccess = false;

            // Only the exact empty string falls back to the EnrollSetup section; a null section
            // name is passed on unchanged.
            if (strSectionName == "")
            {
                strSectionName = "EnrollSetup";
            }
            try
            {
                bSuccess = m_objIniManager.Write(strSectionName, strKeyName, strKeyValue);
            }
            catch (Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(ex.Message);
                }

                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Reads the ini file.
        /// </summary>
        /// <param name="strSectionName">Section Name.</param>
        /// <param name="strKeyName">Key name.</param>
        /// <param name="strKeyValue">Output Parameter Contains the read value.</param>
        public bool Read(string strSectionName, string strKeyName, ref string strKeyValue)
        {
            bool bSuccess = false;

            // Same EnrollSetup default as Write, so a value written with an empty section name can
            // be read back with an empty section name.
            if (strSectionName == "")
            {
                strSectionName = "EnrollSetup";
            }

            try
            {
                // The value read comes back through the ref argument, and the bool says whether
                // the read succeeded.
                bSuccess = m_objIniManager.Read(strSectionName, strKeyName, ref strKeyValue);
            }
            catch (Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(ex.Message);
                }

                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// This function will make a dummy file 
        /// </summary>
        /// <param name="strFilePath">File Path</param>
        /// <returns>Status</returns>
        public bool MakeIniFile(string strFilePath)
        {
            bool bSuccess = false;

            try
            {
                bSuccess = m_objIniManager.MakeIniFile(strFilePath);
            }
            catch (Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(ex.Message);
                }

                bSuccess = false;
            }

            return bSuccess;
        }

        #endregion

        #region Paths
        /// <summary>
        /// The path methods hand the ref argument straight to the route services with no exception
        /// handling, so any failure reaches the caller.
        /// </summary>
        public void GetDataDirPath(ref string strPath)
        {
            m_objrouteservices.GetDataDirPath(ref strPath);
        }

        public void GetInstallDirPath(ref string strPath)
        {
            m_objrouteservices.GetInstallDirPath(ref strPath);
        }

        public void GetShortcutDirPath(ref string strPath)
        {
            m_objrouteservices.GetShortcutDirPath(ref strPath);
        }

        #endregion

        #region Registry Services

        /// <summary>
        /// Keyname must be a full path that starts with the hive name, for example
        /// HKEY_CURRENT_USER\Software\App, because Registry.SetValue takes the hive from that
        /// prefix; errors are logged inside CRegistryServices.
        /// </summary>
        public void WriteRegistry(string Keyname, string Valuename, string value)
        {
            m_objregservice.WriteRegistry(Keyname, Valuename, value);
        }

        /// <summary>
        /// Unlike WriteRegistry, keyname here is relative to HKEY_LOCAL_MACHINE, so the two methods
        /// take differently shaped paths; on any failure value comes back as an empty string.
        /// </summary>
        public void ReadRegistry(string keyname, string valuename, out string value)
        {
            m_objregservice.ReadRegistry((int)RegistryRootKeys.HKLM, keyname, valuename, out value);
        }
        #endregion

        #region UI Handling

        /// <summary>
        /// Any exception from the dialog is logged and swallowed, so a COM caller never sees it;
        /// the Entering and Exiting trace lines bracket the call whether or not it failed.
        /// </summary>
        public void LaunchIdentifyDialog(string strusername, string strdomainname)
        {

            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }

            try
            {
                m_objgui.LaunchDialog(strusername, strdomainname);

            }
            catch (Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(ex.Message);
                }
            }

            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }

        }

        /// <summary>
        /// Uses the same logging pattern as LaunchIdentifyDialog and passes iMessageid unchanged to
        /// the GUI manager.
        /// </summary>
        public void ShowMessageBox(int iMessageid)
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }

            try
            {
                m_objgui.ShowMessageBox(iMessageid);

            }
            catch (Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(ex.Message);
                }

            }

            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }

        }

        #endregion

        #region Login Process Handling
        public string GetMachineName()
        {
            return m_objloginuserutil.GetMachineName();
        }

        /// <summary>
        /// The result and the domain come straight from the login utilities, with no exception
        /// handling added here.
        /// </summary>
        public bool GetDomain(ref string domain)
        {
            bool bRet = false;

            bRet = m_objloginuserutil.GetDomain(ref domain);

            return bRet;
        }
        #endregion

        #region Random String Generation

        public string GetRndStrOnlyFor(int LenOf, bool bUseUpper, bool bUseNumber)
        {
            return m_objRandomStr.GetRndStrOnlyFor(LenOf, bUseUpper, bUseNumber);
        }

        #endregion

        #region Encryption / Decryption
        /// <summary>
        /// Key and IV arrive as strings and go unchanged to CAesEncrypt; the bool result and the
        /// out array come from it.
        /// </summary>
        public bool EncryptByteToByte(byte[] byteOriginal, string strKey, string strIV, out byte[] byteEncrypted)
        {
            return m_objencrypt.EncryptByteToByte(byteOriginal, strKey, strIV, out byteEncrypted);
        }

        public bool DecryptByteFromByte(byte[] byteEncrypted, string strKey, string strIV, out byte[] byteDecrypted)
        {
            return m_objencrypt.DecryptByteFromByte(byteEncrypted, strKey, strIV, out byteDecrypted);
        }

        /// <summary>
        /// Decodes as UTF-16 little-endian, two bytes per character, so it pairs with
        /// StringToByteArray: "AB" becomes the bytes 41 00 42 00 and decodes back to "AB".
        /// </summary>
        public string ByteArrayToString(byte[] bytes)
        {
            return System.Text.Encoding.Unicode.GetString(bytes);
        }
        public byte[] StringToByteArray(string str)
        {
            return System.Text.Encoding.Unicode.GetBytes(str);
        }




        #endregion

        #region Instance Creation
        /// <summary>
        /// The first call builds the object and later calls return that same object, so every
        /// caller shares one logger and one set of helpers.
        /// </summary>
        public static IDBTBAUtilities GetInstance()
        {
            if (m_IDBUtilities == null)
            {
                m_IDBUtilities = new CDBUtilities();
            }
            return m_IDBUtilities;
        }

        #endregion






    }
}
