/*
 * Reads and classifies licence key records, stores launcher flags in INI files, starts helper
 * processes, and maps Windows accounts to their SIDs. KeyUtitilies reads the first line of a key
 * file in the install folder named in the registry, decrypts it and passes it to KeyContens, whose
 * fields are encoded and decoded by native calls. CIniManager wraps CIniFile around one file path,
 * and CApplicationLauncher uses it for a one-shot launch flag. The launcher's other flag methods
 * use a per-user section of a shared INI file instead. CAccountProfileUtilities rebuilds a list of
 * AccountProfile objects from the machine's profile registry key on every lookup and matches
 * entries by user and domain name.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Principal;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SyraRia.URLupdater;
using System.Management;
using System.Diagnostics;
using Microsoft.Win32;
using NLog;


namespace SyraRia.TBAUtilities
{
    /// <summary>
    /// Static helpers that find the trial key file and turn its first line into a KeyContens; they
    /// return false rather than throw when the registry key or the file is absent.
    /// </summary>
    public class KeyUtitilies
    {
        /// <summary>
        /// Looks up the install folder under HKLM Software\SyraRia, opened read-only, and reads the
        /// key file named SyraRia.Trial inside it. When the registry key is missing, key is null
        /// and false is returned; otherwise GetKeyFromFile decides both the result and the key
        /// object.
        /// </summary>
        public static bool GetCurrentTrialKey(out KeyContens key)
        {
            key = null;
            RegistryKey HKLM = Registry.LocalMachine;
            HKLM = HKLM.OpenSubKey("Software\\SyraRia", false);
            if (HKLM == null)
                return false;

            string SyraRiaHome = (string)HKLM.GetValue("TBA_HOME");
            // TBA_HOME is joined with no separator, so it must end in a backslash. If the value is
            // missing, null + "SyraRia.Trial" yields just "SyraRia.Trial", which is resolved
            // against the current directory.
            SyraRiaHome += "SyraRia.Trial";
            if (GetKeyFromFile(SyraRiaHome, out key))
                return true;

            return false;
        }

        /// <summary>
        /// Only the first line of the file is read; it is decrypted with RijndaelSimple and parsed
        /// by KeyContens.FromKey. When the file is missing, key stays null. When parsing fails, key
        /// is still a new KeyContens but false is returned, so callers should test the result
        /// rather than key for null.
        /// </summary>
        public static bool GetKeyFromFile(string strFile, out KeyContens key)
        {
            key = null;
            if (!File.Exists(strFile))
            {
                return false;
            }
            // The reader is closed before decryption, so the file handle is released as soon as
            // the single line has been read.
            StreamReader hFile = new StreamReader(strFile);
            string encString = hFile.ReadLine();
            hFile.Close();

            string line = RijndaelSimple.Decrypt(encString);
            key = new KeyContens();
            if (key.FromKey(line))
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Holds the seven fields of a licence key and converts them to and from the key string through
    /// SyraRia.Update.dll; the layout of that string is defined by the native code.
    /// </summary>
    public class KeyContens
    {
        public byte keyVersion;
        public short productID;
        public byte distributionChannel;
        /// <summary>
        /// featuresPurchased and featuresTrial together decide the key kind used by IsStarterKey,
        /// IsTrialKey and IsPurchaseKey.
        /// </summary>
        public byte featuresPurchased;
        public byte featuresTrial;
        public byte featuresTrialExpiration;
        public int serialNumber;

        [DllImport("SyraRia.Update.dll", CharSet = CharSet.Ansi)]
        public static extern int TestFun();
        /// <summary>
        /// Encodes the given field values into the caller's buffer; a nonzero return means success.
        /// </summary>
        [DllImport("SyraRia.Update.dll", CharSet = CharSet.Ansi)]
        public static extern int GetKeyString(StringBuilder name, byte keyVersion, short productID, byte distributionChannel, byte featuresPurchased, byte featuresTrial, byte featuresTrialExpiration, int serialNumber);
        /// <summary>
        /// Decodes the string in name and writes the field values back through the ref arguments; a
        /// nonzero return means success.
        /// </summary>
        [DllImport("SyraRia.Update.dll", CharSet = CharSet.Ansi)]
        public static extern int GetKeyStruct(StringBuilder name, ref byte keyVersion, ref short productID, ref byte distributionChannel, ref byte featuresPurchased, ref byte featuresTrial, ref byte featuresTrialExpiration, ref int serialNumber);

        /// <summary>
        /// The three Is...Key checks put every combination into exactly one kind. A nonzero
        /// purchased byte makes a purchase key whatever the trial byte holds. A zero purchased byte
        /// with a nonzero trial byte makes a trial key, and both zero make a starter key. For
        /// example purchased 0x77 with trial 0xAA is a purchase key, not a trial key.
        /// </summary>
        public bool IsStarterKey()
        {
            return ((featuresTrial == 0) && (featuresPurchased == 0));
        }

        public bool IsTrialKey()
        {
            return ((featuresTrial != 0) && (featuresPurchased == 0));
        }

        public bool IsPurchaseKey()
        {
            return (featuresPurchased != 0);
        }
        /// <summary>
        /// Encodes the current fields into a string through GetKeyString; strKey stays empty unless
        /// the native call returns nonzero.
        /// </summary>
        public bool ToKey(out string strKey)
        {
            strKey = "";
            // The builder's capacity of 31 characters is the buffer space the native function gets
            // for writing the key.
            StringBuilder outputLine = new StringBuilder(31);
            if (GetKeyString(outputLine, keyVersion, productID, distributionChannel, featuresPurchased, featuresTrial, featuresTrialExpiration, serialNumber) != 0)
            {
                strKey = outputLine.ToString();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Parses strKey into this object's own fields through the ref arguments; the result is
        /// true only when the native decoder returns nonzero.
        /// </summary>
        public bool FromKey(string strKey)
        {
            // The key is passed in a StringBuilder because the native signature takes a writable
            // character buffer.
            StringBuilder keystr = new StringBuilder(strKey);
            if (GetKeyStruct(keystr, ref keyVersion, ref productID, ref distributionChannel, ref featuresPurchased, ref featuresTrial, ref featuresTrialExpiration, ref serialNumber) != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets fixed values that differ from MakeTrialKey() only in featuresTrialExpiration (2
        /// here, 1 there). Because featuresPurchased is 0x77, IsPurchaseKey returns true for both,
        /// whatever the trial byte holds.
        /// </summary>
        public void MakeSample()
        {
            keyVersion = 4;
            productID = (short)0x5453;
            distributionChannel = 0xDD;
            featuresPurchased = 0x77;
            featuresTrial = 0xAA;
            featuresTrialExpiration = 0x02;
            serialNumber = 0x2468ACE;
        }

        public void MakeTrialKey()
        {
            keyVersion = 4;
            productID = (short)0x5453;
            distributionChannel = 0xDD;
            featuresPurchased = 0x77;
            featuresTrial = 0xAA;
            featuresTrialExpiration = 0x01;
            serialNumber = 0x2468ACE;
        }
        /// <summary>
        /// Same fixed values as MakeTrialKey(), but featuresTrialExpiration takes the caller's
        /// byte.
        /// </summary>
        public void MakeTrialKey( byte trialExpiration)
        {
            keyVersion = 4;
            productID = (short)0x5453;
            distributionChannel = 0xDD;
            featuresPurchased = 0x77;
            featuresTrial = 0xAA;
            featuresTrialExpiration = trialExpiration;
            serialNumber = 0x2468ACE;
        }

        /// <summary>
        /// Writes the fields to the console as one comma-separated line. productID is printed as
        /// two characters, low byte first: 0x1234 prints the character for 0x34 and then the one
        /// for 0x12. distributionChannel, both feature bytes and serialNumber appear in lowercase
        /// hex; keyVersion and featuresTrialExpiration appear in decimal.
        /// </summary>
        public void Print()
        {
            string outputLine = "{0}, {1}{2}, {3}, {4}, {5}, {6}, {7}";

            Console.WriteLine(outputLine,
                keyVersion,
                (char)(productID & 0xFF),
                (char)((productID >> 8) & 0xFF),
                distributionChannel.ToString("x"),
                featuresPurchased.ToString("x"),
                featuresTrial.ToString("x"),
                featuresTrialExpiration,
                serialNumber.ToString("x"));
        }

        /// <summary>
        /// Formats the fields the same way as Print, but puts each labelled field on its own
        /// CRLF-separated line and returns the text instead of writing it.
        /// </summary>
        public override string ToString()
        {
            string outputLine = "keyVersion: {0}\r\nproductID: {1}{2}\r\ndistributionChannel: {3}\r\nfeaturesPurchased: {4}\r\nfeaturesTrial: {5} \r\nfeaturesTrialExpiration: {6}\r\nserialNumber: {7}";

            string strOut = string.Format(outputLine, 
                keyVersion,
                (char)(productID & 0xFF),
                (char)((productID >> 8) & 0xFF),
                distributionChannel.ToString("x"),
                featuresPurchased.ToString("x"),
                featuresTrial.ToString("x"),
                featuresTrialExpiration,
                serialNumber.ToString("x")
                );

            return strOut;
        }


    }

    #region INI Manager..
    /// <summary>
    /// Reads and writes single values in one INI file through CIniFile. Empty section names default
    /// to EnrollSetup, and failures come back as false with the message logged.
    /// </summary>
    public class CIniManager
    {
        private const string m_defaultFileName = "TBACommonData.ini";
        private CIniFile m_ObjIniFile;
        private Logger m_objlogger;
        /// <summary>
        /// Starts as the default file in the folder from GetFolderPath and is replaced only by a
        /// successful MakeIniFile call.
        /// </summary>
        private string m_filePath = "";
        public CIniManager()
        {
            try
            {
                // The path, the INI helper and the logger are set in that order. If an earlier
                // step throws, the later ones are skipped and the logger stays null. A null
                // m_ObjIniFile then makes Read and Write fail inside their try blocks and return
                // false.
                m_filePath = GetFolderPath() + m_defaultFileName;
                m_ObjIniFile = new CIniFile();
                m_objlogger = LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        }

        /// <summary>
        ///  WriteString sections to an ini file
        /// </summary>
        /// <param name="strSectionName"></param>
        /// <param name="strKeyName"></param>
        /// <param name="strKeyValue"></param>
        /// <returns></returns>
        public bool Write(string strSectionName, string strKeyName, string strKeyValue)
        {
            // An empty section name is replaced by EnrollSetup, but a null one is passed on
            // unchanged. Any exception from CIniFile is logged and turned into false, so true only
            // means the write call returned.
            bool bRet = false;
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            if (strSectionName == "")
            {
                strSectionName = "EnrollSetup";
            }
            try
            {
                 m_ObjIniFile.IniWriteValue(strSectionName, strKeyName, strKeyValue, m_filePath);
                bRet = true;
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e.Message);
                }
                bRet = false;
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
            return bRet;
        }

        /// <summary>
        /// Read ini file contents
        /// </summary>
        /// <param name="strSectionName"></param>
        /// <param name="strKeyName"></param>
        /// <param name="strKeyValue"></param>
        /// <returns></returns>
        public bool Read(string strSectionName, string strKeyName, ref string strKeyValue)
        {
            // strKeyValue is assigned only after IniReadValue returns. On failure the caller's
            // value is left as it was and false is returned. Empty section names default to
            // EnrollSetup, as in Write.
            bool bRet = false;
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            if (strSectionName == "")
            {
                strSectionName = "EnrollSetup";
            }
            try
            {
                string strValue = "";
                strValue = m_ObjIniFile.IniReadValue(strSectionName, strKeyName, m_filePath);
                strKeyValue = strValue;
                bRet = true;
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e.Message);
                }
                bRet = false;
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
            return bRet;
        }
        
        /// <summary>
        ///  Make Ini file to utility named TBACommonData.ini
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <returns></returns>
        public bool MakeIniFile(string strFilePath)
        {
            // Creates an empty file at strFilePath when none exists and points this instance at
            // it, so later Read and Write calls on this instance use that file.
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            bool bRet = false;
            try
            {
                if (!File.Exists(strFilePath))
                {
                    // The stream from File.Create is closed at once so that the INI helper can
                    // open the file itself.
                    File.Create(strFilePath).Close();
                }
                m_filePath = strFilePath;
                bRet = true;
            }
            catch (Exception e)
            {
                // On failure m_filePath keeps its previous value, and the inner exception's
                // message is logged when there is one.
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e.InnerException != null ? e.InnerException.Message : e.Message);
                }
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
            return bRet;
        }

        /// <summary>
        /// Get the folder path.
        /// </summary>
        /// <returns></returns>
        private string GetFolderPath()
        {
            // Joins the system directory with two fixed folder names and ends with a backslash, so
            // the constructor can append the file name directly.
            string strFolderPath = "";
            string strSystemPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
            strFolderPath = (strSystemPath + "\\" + "wocaffe" + "\\" + "dmjadafq" + "\\");
            return strFolderPath;
        }
    }
    #endregion

    /// <summary>
    /// Single shared instance that checks and clears launch flags in INI files and starts
    /// processes. On OS major versions above 5 the flag is kept in TBACommonData.ini. The XP-era
    /// flags live in a per-user section of the shared UserUtility file.
    /// </summary>
    public class CApplicationLauncher
    {
        private Logger m_objlogger;
        /// <summary>
        /// Holds the single instance created by the first GetInstance call.
        /// </summary>
        private static CApplicationLauncher m_objappservices = null;
        private CIniManager m_objINIManager = null;

        /// <summary>
        /// Native helper that starts a process in the given session; LaunchFPR passes session 0, an
        /// empty file name, and the executable name as path.
        /// </summary>
        [DllImport("SyraRia.LaunchUserModeProcess.dll")]
        public static extern void CreateProcessAsSessionUser(uint sessionID, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.LPWStr)] string path);

        /// <summary>
        /// Get an instance of CApplicationservices
        /// This Api is maintained to ensure that only one instance of CApplicationServices is running
        /// </summary>
        /// <param></param>
        /// <returns></returns>
        public static CApplicationLauncher GetInstance()
        {
            ///Singleton Class
            if (m_objappservices == null)
            {
                // The constructor is private, so this is the only place an instance is created.
                m_objappservices = new CApplicationLauncher();
            }
            return m_objappservices;
        }

        /// <summary>
        /// Launch FPR from Login screen.
        /// Api is invoked when OS is Windows Vista/ Windows 7.
        /// </summary>
        public void LaunchFPR()
        {
            // Launches SyraRiaApplication.exe once each time the flag is raised. When Setup in
            // EnrollSetup reads 1, the process is started and the flag is written back as 0, so
            // later calls do nothing until it is set again. Nothing happens on OS major version 5
            // or below, or when the value is empty or anything else.
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            string strFPRLaunchStatus = "";
            try
            {
                if (Environment.OSVersion.Version.Major > 5)
                {
                    // A new CIniManager is made on each call, so it always reads the default
                    // TBACommonData.ini path, never a path set earlier by MakeIniFile on the
                    // manager from the constructor.
                    m_objINIManager = new CIniManager();
                    m_objINIManager.Read("EnrollSetup", "Setup", ref strFPRLaunchStatus);

                    if (strFPRLaunchStatus != "")
                    {
                        if (strFPRLaunchStatus.ToLower() == "1")
                        {
                            // The flag is reset only after the launch call returns; if the call
                            // throws, the catch below skips the reset and the flag stays 1.
                            CreateProcessAsSessionUser(0, "", "SyraRiaApplication.exe");
                            m_objINIManager.Write("EnrollSetup", "Setup", "0");
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e.Message);
                }
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
        }

        /// <summary>
        /// Launch ScreenSaver Setting dialog box.
        /// This api will be invoked when lock message/ lock Ctrl-Alt-Delete notification balloon is clicked. 
        /// Helps the user to cahnge the settings to support FPR.
        /// </summary>
        public bool LaunchSSSettingsDialog()
        {
            // Opens the screen saver page of the display control panel through control.exe and
            // returns what Process.Start reports; a start failure is logged and returns false.
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            string cmdStr = "desk.cpl,screensaver,@screensaver";
            bool bRet = false;
            ProcessStartInfo startInfo = new ProcessStartInfo("control.exe ", cmdStr);
            Process proc = new Process();
            try
            {
                proc.StartInfo = startInfo;
                bRet = proc.Start();
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e.Message);
                }
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
            return bRet;
        }

        /// <summary>
        /// The api verifies wheter the request is from UserUtility triggered from XPService.
        /// </summary>
        /// <returns></returns>
        public bool IsTriggeredFromXPService()
        {
            // Reads and consumes a one-shot flag, only on OS major version 5 or below. When
            // TriggeredFPRFromXPService in the current user's section is 1, it is reset to 0 and
            // true is returned, so a second call returns false. Newer systems always get false.
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            bool bRet = false;
            if (Environment.OSVersion.Version.Major <= 5)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("OS is WINXP");
                }
                // The file name is appended straight to the data directory path with no separator
                // added, so that path must end with one.
                string strApplicationName = "UserUtility";
                CRouteServices objCServices = new CRouteServices();
                string strTBASharedIniPath = "";
                try
                {
                    objCServices.GetDataDirPath(ref strTBASharedIniPath);
                    CIniFile m_objIniFile_TBA = new CIniFile();
                    String strMachineName = "";
                    String strDomainName = "";
                    string strStatus = "";
                    GetSessionUserNameInService(out strMachineName, out strDomainName);
                    strStatus = m_objIniFile_TBA.IniReadValue(strDomainName + "\\" + strMachineName, "TriggeredFPRFromXPService", strTBASharedIniPath + strApplicationName);
                    if (strStatus.Equals("1"))
                    {
                        m_objIniFile_TBA.IniWriteValue(strDomainName + "\\" + strMachineName, "TriggeredFPRFromXPService", "0", strTBASharedIniPath + strApplicationName);
                        bRet = true;
                    }
                }
                catch (System.Exception e)
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Error(e.Message);
                    }
                }
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
            return bRet;
        }

        /// <summary>
        /// The api enable/ disables the Launching of fingerprint related dialog in UserUtility
        /// FALSE - disable
        /// TRUE - enable
        /// </summary>
        /// <param name="bStatus"></param>
        public void EnableDisableLaunchFPR(bool bStatus)
        {
            // Writes 1 for true and 0 for false to EnableDisableFPRLaunch in the current user's
            // section of the shared UserUtility file, on every OS version. Failures while reading
            // the user name or writing the value are only logged.
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            string strSet = "0";
            string strTBASharedIniPath = "";
            string strApplicationName = "UserUtility";
            CRouteServices objCServices = new CRouteServices();
            CIniFile m_objIniFile_TBA = new CIniFile();

            if (bStatus == true)
            {
                strSet = "1";
            }
            try
            {
                objCServices.GetDataDirPath(ref strTBASharedIniPath);
                String strMachineName = "";
                String strDomainName = "";
                GetSessionUserNameInService(out strMachineName, out strDomainName);
                m_objIniFile_TBA.IniWriteValue(strDomainName + "\\" + strMachineName, "EnableDisableFPRLaunch", strSet, strTBASharedIniPath + strApplicationName);
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e.Message);
                }
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
        }

        /// <summary>
        /// Check the availability of fingerprint related dialog.
        /// </summary>
        /// <returns></returns>
        public bool IsShowFPRDialog()
        {
            // Returns true only when EnableDisableFPRLaunch in the current user's section reads
            // exactly 1. A missing value, any other text, or an exception all give false. The
            // value read is logged either way.
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            string strRetrivedVal = "";
            string strTBASharedIniPath = "";
            string strApplicationName = "UserUtility";
            bool bStatus = false;
            CRouteServices objCServices = new CRouteServices();
            CIniFile m_objIniFile_TBA = new CIniFile();
            try
            {
                objCServices.GetDataDirPath(ref strTBASharedIniPath);
                String strMachineName = "";
                String strDomainName = "";
                GetSessionUserNameInService(out strMachineName, out strDomainName);
                strRetrivedVal = m_objIniFile_TBA.IniReadValue(strDomainName + "\\" + strMachineName, "EnableDisableFPRLaunch", strTBASharedIniPath + strApplicationName);
                if (strRetrivedVal.Equals("1"))
                {
                    bStatus = true;
                }
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e.Message);
                }
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("The readed value is :" + strRetrivedVal);
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
            return bStatus;
        }

        /// <summary>
        /// To avoid Singleton default constructor.
        /// </summary>
        private CApplicationLauncher()
        {
            // The INI manager is created outside the try, so an exception there propagates out of
            // GetInstance; only the logger lookup is guarded.
            m_objINIManager = new CIniManager();
            try
            {
                m_objlogger = LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        }

        /// <summary>
        /// Get the user name and domain name. Helps WMI querying system in XP service and enrollmentmanager.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        public void GetSessionUserNameInService(out string strUserName, out string strDomainName)
        {
            string strRetrievedUsrName = "";
            strUserName = "";
            strDomainName = "";
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT UserName FROM Win32_ComputerSystem");
            // Every returned object and property is visited, and the last value seen is the one
            // kept.
            foreach (ManagementObject envVar in query.Get())
            {
                PropertyDataCollection properties = envVar.Properties;
                foreach (PropertyData property in properties)
                {
                    strRetrievedUsrName = (string)property.Value;
                }
            }
            // These lines throw when the value is null, as it can be when no user is at the
            // console, or when it has no backslash; the launcher methods that call this one catch
            // and log the exception.
            strUserName = strRetrievedUsrName.Split(new[] { '\\' })[1];
            strDomainName = strRetrievedUsrName.Split(new[] { '\\' })[0];
        }


    }

    /// <summary>
    /// Resolves one account from its SID string into the SID, the NT account, user and domain
    /// names, and whether the domain equals this machine's name. Construction errors are logged,
    /// not thrown, so a failed profile keeps whatever fields were set before the failure.
    /// </summary>
    public class AccountProfile
    {
        #region Privates
        /// <summary>
        /// Shared logger set by the static constructor; it stays null if the lookup throws.
        /// </summary>
        private static Logger m_objlogger = null;
        #endregion

        #region Default Constructor and Destructor
        /// <summary>
        /// Default constructor of AccountProfile 
        /// Initializes all the values as NULL
        /// </summary>
        static AccountProfile()
        {
            m_objlogger = null;
            try
            {
                m_objlogger = LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        }
        #endregion

        #region Privates
        private SecurityIdentifier m_objAccountSID = null;
        private NTAccount m_objAccountNTAccount = null;
        private string m_strAccountUserName = null;
        private string m_strAccountDomainName = null;
        /// <summary>
        /// Starts true, so a profile built by the parameterless constructor, or one whose
        /// constructor fails before the comparison, reports itself as local.
        /// </summary>
        private bool m_bIsLocalAccount = true;
        #endregion

        #region Public Properties
        public SecurityIdentifier AccountSID
        {
            get { return m_objAccountSID; }
        }
        public NTAccount AccountNTAccount
        {
            get { return m_objAccountNTAccount; }
        }
        public string AccountUserName
        {
            get { return m_strAccountUserName; }
        }
        public string AccountDomainName
        {
            get { return m_strAccountDomainName; }
        }
        public bool IsLocalAccount
        {
            get { return m_bIsLocalAccount; }
        }
        #endregion

        #region Public Constructor
        /// <summary>
        /// Constructor of AccountProfile takes SDDL form of an account as it's argument.
        /// </summary>
        /// <param name="sddlForm"></param>
        internal AccountProfile(string sddlForm)
        {
            // The steps run in order: parse the SID, translate it, split the name at the
            // backslash, then compare the domain with the machine name ignoring case. An account
            // whose domain is NT AUTHORITY is therefore marked not local, while one whose domain
            // matches the machine name is local.
            try
            {
                if (m_objlogger != null)
                {
                }
                // Initialize SecurityIdentifier object with the SDDL pattern as the argument.
                m_objAccountSID = new SecurityIdentifier(sddlForm);

                // Initializing the AccountProfile properties from the SID Object.
                //		AccountSID
                //		AccountNTAccount
                //		AccountUserName
                //		AccountDomainName and IsLocalAccount
                m_objAccountNTAccount = (NTAccount)m_objAccountSID.Translate(typeof(NTAccount));
                // The [0] part is assigned before [1] is read. A name without a backslash
                // therefore leaves the whole name in AccountDomainName and AccountUserName null,
                // and the index error is logged.
                m_strAccountDomainName = m_objAccountNTAccount.Value.Split(new char[] { '\\' })[0];
                m_strAccountUserName = m_objAccountNTAccount.Value.Split(new char[] { '\\' })[1];
                if (m_strAccountDomainName.ToLower() == GetMachineName().ToLower())
                    m_bIsLocalAccount = true;
                else
                    m_bIsLocalAccount = false;
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in AccountProfile(): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                }
            }
        }
        /// <summary>
        /// Leaves every field at its default: null SID, account and names, and IsLocalAccount true.
        /// GetAccountProfile returns such an object when no account matches.
        /// </summary>
        protected internal AccountProfile()
        {

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Method to get specified account's SDDL form using the domain SID
        /// </summary>
        /// <returns></returns>
        private string GetDomainSID()
        {
            // Returns the account domain SID of the identity running the process, as a string, not
            // that of the account held by this object. If that identity has no account domain SID,
            // the exception is logged and an empty string is returned.
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering GetDomainSID()");
            }
            string sResultSID = "";
            try
            {
                WindowsIdentity objCurrentWinIdenttity = WindowsIdentity.GetCurrent();
                sResultSID = objCurrentWinIdenttity.User.AccountDomainSid.ToString();
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetDomainSID(): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetDomainSID()");
                }
            }
            return sResultSID;
        }

        /// <summary>
        /// Method to return the local Machine name
        /// </summary>
        /// <returns></returns>
        private string GetMachineName()
        {
            // Returns the NetBIOS machine name, or an empty string if reading it throws; the empty
            // string then matches no non-empty domain name in the constructor.
            string strReturn = "";
            try
            {
                strReturn = Environment.MachineName;
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetMachineName(): " + e.Message);
                }
            }
            return strReturn;
        }
        #endregion
    }

    /// <summary>
    /// Looks up SIDs and account names for accounts that have profiles on this machine. Each lookup
    /// by user and domain rebuilds the profile list from the registry. It then takes the first
    /// profile whose user and domain names match exactly, case included.
    /// </summary>
    public class CAccountProfileUtilities
    {
        /// <summary>
        /// Static, yet assigned in every instance constructor, so creating an instance resets the
        /// logger shared by all instances, and a failed construction sets it to null for all of
        /// them.
        /// </summary>
        private static Logger m_objlogger = null;

        #region Privates
        /// <summary>
        /// Replaced by a newly built list on each lookup; nothing is cached between calls.
        /// </summary>
        private List<AccountProfile> m_lstobjAcctProfiles = null;
        private CRegistryServices m_objregservice = null;
        #endregion

        #region Constructor..
        /// <summary>
        /// Default Constructor
        /// </summary>
        public CAccountProfileUtilities()
        {
            try
            {
                // If creating the list or the registry helper throws, the logger lookup is skipped
                // too. A null m_objregservice then makes GetAccountProfileList log an error and
                // return an empty list.
                m_lstobjAcctProfiles = new List<AccountProfile>();
                m_objregservice = new CRegistryServices();
                m_objlogger = LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// To get SecurityIdentifier object from UserName and DomainName pair.
        /// </summary>
        /// <param name="strUserName">
        /// User Name.
        /// </param>
        /// <param name="strDomainName">
        /// Domain Name.
        /// </param>
        /// <param name="objSID">
        /// SecurityIdentifier for the specified User Name and Domain Name.
        /// </param>
        /// <returns></returns>
        public bool GetAccountSID(string strUserName, string strDomainName, out SecurityIdentifier objSID)
        {
            // Returns the SID object of the first matching profile; objSID stays null and false is
            // returned when nothing matches or the list cannot be built.
            bool bRet = false;
            objSID = null;
            try
            {
                if (m_objlogger != null)
                {
                }
                GetAccountProfileList(out m_lstobjAcctProfiles);
                foreach (AccountProfile accProfile in m_lstobjAcctProfiles)
                {
                    if ((strUserName == accProfile.AccountUserName) && (strDomainName == accProfile.AccountDomainName))
                    {
                        objSID = accProfile.AccountSID;
                        bRet = true;
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetAccountSID(string,string,out SecurityIdentifier): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                }
            }
            return bRet;
        }

        /// <summary>
        /// To get byte array sid and size of the sid from UserName and DomainName pair.
        /// </summary>
        /// <param name="strUserName">
        /// User Name.
        /// </param>
        /// <param name="strDomainName">
        /// Domain Name.
        /// </param>
        /// <param name="bySID">
        /// byte array of sid for the specified User Name and Domain Name.
        /// </param>
        /// <param name="iSIDSize">
        /// Size of returned byte array.
        /// </param>
        /// <returns></returns>
        public bool GetAccountSID(string strUserName, string strDomainName, out byte[] bySID, out int iSIDSize)
        {
            // Copies the matching SID into a buffer of SecurityIdentifier.MaxBinaryLength (68)
            // bytes, and only the first iSIDSize bytes hold the SID. A SID of the form
            // S-1-5-21-x-y-z-1001 has five subauthorities, so its binary length is 8 + 4 × 5 = 28,
            // and bytes 28 to 67 stay zero.
            bool bRet = false;
            Byte[] bySIDArray = new Byte[SecurityIdentifier.MaxBinaryLength];
            bySID = null;
            iSIDSize = 0;
            try
            {
                if (m_objlogger != null)
                {
                }
                GetAccountProfileList(out m_lstobjAcctProfiles);
                foreach (AccountProfile accProfile in m_lstobjAcctProfiles)
                {
                    if ((strUserName == accProfile.AccountUserName) && (strDomainName == accProfile.AccountDomainName))
                    {
                        accProfile.AccountSID.GetBinaryForm(bySIDArray, 0);
                        bySID = bySIDArray;
                        iSIDSize = (int)accProfile.AccountSID.BinaryLength;
                        bRet = true;
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetAccountSID(string,string,out byte[],out int): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                }
            }
            return bRet;
        }

        /// <summary>
        /// To get SDDL form of SID from UserName and DomainName pair.
        /// </summary>
        /// <param name="strUserName">
        /// User Name.
        /// </param>
        /// <param name="strDomainName">
        /// Domain Name.
        /// </param>
        /// <param name="strSDDLForm">
        /// SDDL form of sid for the specified User Name and Domain Name.
        /// </param>
        /// <returns></returns>
        public bool GetAccountSID(string strUserName, string strDomainName, out string strSDDLForm)
        {
            // Returns the SDDL text (S-1-...) of the first match; strSDDLForm stays empty when
            // nothing matches.
            bool bRet = false;
            strSDDLForm = "";
            try
            {
                if (m_objlogger != null)
                {
                }
                GetAccountProfileList(out m_lstobjAcctProfiles);
                foreach (AccountProfile accProfile in m_lstobjAcctProfiles)
                {
                    if ((strUserName == accProfile.AccountUserName) && (strDomainName == accProfile.AccountDomainName))
                    {
                        strSDDLForm = accProfile.AccountSID.ToString();
                        bRet = true;
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetAccountSID(string,string,out string): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                }
            }
            return bRet;
        }

        /// <summary>
        /// To get UserName and DomainName pair from the SDDL form of an account.
        /// </summary>
        /// <param name="strSDDLForm">
        /// sccount SDDL form.
        /// </param>
        /// <param name="strUserName">
        /// User Name.
        /// </param>
        /// <param name="strDomainName">
        /// Domain Name
        /// </param>
        /// <returns></returns>
        public bool GetAccount(string strSDDLForm, out string strUserName, out string strDomainName)
        {
            // Works in the other direction without the registry list: it parses the SID string and
            // translates it directly, so it also resolves accounts with no profile on this
            // machine. A string that is not a SID is logged as an error, and an untranslatable SID
            // only at trace level. Both cases return false with empty names.
            bool bRet = false;
            strUserName = "";
            strDomainName = "";

            SecurityIdentifier objSID;
            NTAccount objNTAcct;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering GetAccount(string,out string,out string)");
                }
                objSID = new SecurityIdentifier(strSDDLForm);
                objNTAcct = null;
                if (objSID.IsValidTargetType(typeof(NTAccount)))
                {
                    try
                    {
                        objNTAcct = (NTAccount)objSID.Translate(typeof(NTAccount));
                        // The translated name is split at the backslash, domain first and user
                        // second.
                        strDomainName = objNTAcct.Value.Split(new char[] { '\\' })[0];
                        strUserName = objNTAcct.Value.Split(new char[] { '\\' })[1];
                        bRet = true;
                    }
                    catch (System.Exception)
                    {
                        if (m_objlogger != null)
                        {
                            m_objlogger.Trace("Account SID: " + strSDDLForm + ": Translate NTAccount Failed");
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetAccount(string,out string,out string): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetAccount(string,out string,out string) With bRet = " + bRet.ToString());
                }
            }
            return bRet;
        }

        /// <summary>
        /// To get AccountProfile object for the UserName and DomainName pair.
        /// </summary>
        /// <param name="strUserName">
        /// User Name.
        /// </param>
        /// <param name="strDomainName">
        /// Domain Name.
        /// </param>
        /// <param name="objAcctProfile">
        /// AccountProfile object for the specified User Name and Domain Name.
        /// </param>
        /// <returns></returns>
        public bool GetAccountProfile(string strUserName, string strDomainName, out AccountProfile objAcctProfile)
        {
            // objAcctProfile is never null on return. When no profile matches, it is an empty
            // object from the parameterless constructor, so callers should check the result, not
            // the object.
            bool bRet = false;
            objAcctProfile = new AccountProfile();
            try
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering GetAccountProfile()");
                }
                GetAccountProfileList(out m_lstobjAcctProfiles);
                foreach (AccountProfile accProfile in m_lstobjAcctProfiles)
                {
                    if ((strUserName == accProfile.AccountUserName) && (strDomainName == accProfile.AccountDomainName))
                    {
                        objAcctProfile = accProfile;
                        bRet = true;
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetAccountProfile(): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetAccountProfile() With bRet = " + bRet.ToString());
                }
            }
            return bRet;
        }
        #endregion
        #region Internal Methods
        /// <summary>
        /// To get the List of AccountProfiles of all the registered users on the local machine
        /// </summary>
        /// <param name="lstobjAcctProfiles">
        /// List of AccountProfiles of all the registered users on the local machine
        /// </param>
        private void GetAccountProfileList(out List<AccountProfile> lstobjAcctProfiles)
        {
            // Builds a new list from the subkey names of the ProfileList key under HKLM, treating
            // each name as a SID string. Names that do not parse as SIDs, and SIDs that cannot be
            // translated to an NT account, are logged at trace level and skipped. If the subkey
            // names cannot be read, the list is empty.
            AccountProfile objAccountProfile;
            SecurityIdentifier objSID;
            NTAccount objNTAccount;
            string[] strSubKeyNames;
            if (m_objlogger != null)
            {
            }
            // The out list is assigned before the try, so callers always get a list, possibly
            // empty, even when a later step throws.
            lstobjAcctProfiles = new List<AccountProfile>();
            try
            {
                objAccountProfile = null;
                objSID = null;
                objNTAccount = null;
                strSubKeyNames = null;
                if (m_objregservice.GetSubKeyNames((int)RegistryRootKeys.HKLM, "Software\\Microsoft\\Windows NT\\CurrentVersion\\ProfileList", out strSubKeyNames))
                {
                    foreach (string strSID in strSubKeyNames)
                    {
                        try
                        {
                            objSID = new SecurityIdentifier(strSID);
                            if (objSID.IsValidTargetType(typeof(NTAccount)))
                            {
                                try
                                {
                                    // This translation only tests that the SID resolves;
                                    // AccountProfile translates it again itself and swallows its
                                    // own errors, so an entry can still be added with some fields
                                    // null.
                                    objNTAccount = (NTAccount)objSID.Translate(typeof(NTAccount));
                                    objAccountProfile = new AccountProfile(strSID);
                                    lstobjAcctProfiles.Add(objAccountProfile);
                                }
                                catch (System.Exception)
                                {
                                    if (m_objlogger != null)
                                    {
                                        m_objlogger.Trace("Account SID: " + strSID + ": Translate NTAccount Failed");
                                    }
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            if (m_objlogger != null)
                            {
                                m_objlogger.Trace("Account SID: " + strSID + ": Is not a valid NTAccount");
                            }
                        }
                    }
                    if (m_objlogger != null)
                    {
                    }
                }
            }
            catch (System.Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetAccountProfileList(): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                }
            }

        }
        #endregion
    }

}
