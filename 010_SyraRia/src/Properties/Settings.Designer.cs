namespace SyraRia.Properties {
    using System;
    using SyraRia.Util;
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private string _UserDataPath;
        private const string REG_LOCATION = @"HKEY_LOCAL_MACHINE\Software\Renvinia\SyraRia\";
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        public string CurrentTheme {
            get {
                return ((string)(this["CurrentTheme"]));
            }
            set {
                this["CurrentTheme"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Fingerprint Reader ")]
        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        public string AppliacationName {
            get {
                return ((string)(this["AppliacationName"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        public string Build {
            get {
                return ((string)(this["Build"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5.0")]
        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        public string Version {
            get {
                return ((string)(this["Version"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RenviNia")]
        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        public string DefaultTheme {
            get {
                return ((string)(this["DefaultTheme"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        public global::System.DateTime LastAppScan {
            get {
                return ((global::System.DateTime)(this["LastAppScan"]));
            }
            set {
                this["LastAppScan"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Registered {
            get {
                return ((bool)(this["Registered"]));
            }
            set {
                this["Registered"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public long WebItemsLoadedFromDisk {
            get {
                return ((long)(this["WebItemsLoadedFromDisk"]));
            }
            set {
                this["WebItemsLoadedFromDisk"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection WebItemsUserIgnored {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["WebItemsUserIgnored"]));
            }
            set {
                this["WebItemsUserIgnored"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpdateRequired {
            get {
                return ((bool)(this["UpdateRequired"]));
            }
            set {
                this["UpdateRequired"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Evritra")]
        public string DefaultThemeForEvritra
        {
            get
            {
                return ((string)(this["DefaultThemeForEvritra"]));
            }
            set
            {
                this["DefaultThemeForEvritra"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsUserDragedIcon
        {
            get
            {
                return ((bool)(this["IsUserDragedIcon"]));
            }
            set
            {
                this["IsUserDragedIcon"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Password Vault")]
        public string AppPEName
        {
            get
            {
                return ((string)(this["AppPEName"]));
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FirstName
        {
            get
            {
                return ((string)(this["FirstName"]));
            }
            set
            {
                this["FirstName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastName
        {
            get
            {
                return ((string)(this["LastName"]));
            }
            set
            {
                this["LastName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FullName
        {
            get
            {
                return ((string)(this["FullName"]));
            }
            set
            {
                this["FullName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Email
        {
            get
            {
                return ((string)(this["Email"]));
            }
            set
            {
                this["Email"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Country
        {
            get
            {
                return ((string)(this["Country"]));
            }
            set
            {
                this["Country"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Zip
        {
            get
            {
                return ((string)(this["Zip"]));
            }
            set
            {
                this["Zip"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool subscribed
        {
            get
            {
                return ((bool)(this["subscribed"]));
            }
            set
            {
                this["subscribed"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustomerID
        {
            get
            {
                return ((string)(this["CustomerID"]));
            }
            set
            {
                this["CustomerID"] = value;
            }
        }
        #region Variables

        private int _FingerIconLimit = -1;

        #endregion

        #region Initialization

        public Settings()
        {
            _UserDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"RenviNia\SyraRia");
            System.IO.Directory.CreateDirectory(_UserDataPath);
        }

        #endregion

        #region Complex Properties

        public string ShortcutPath
        {
            get
            {
                string exeDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
                return System.IO.Path.Combine(exeDirectory, "Shortcuts");
            }
        }
        
        public string UserAppDataPath
        {
            get
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"RenviNia\SyraRia");
            }
        }

        public int FingerShortcutLimit
        {
            get
            {
                if (_FingerIconLimit == -1)
                {
                    try
                    {
                        _FingerIconLimit = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(REG_LOCATION, "FingerShortcutLimit", int.MaxValue));
                        if (_FingerIconLimit == 0 || _FingerIconLimit == int.MaxValue)
                        {
                            _FingerIconLimit = 3;
                        }                        
                    }
                    catch (Exception)
                    {
                        _FingerIconLimit = int.MaxValue;
                    }
                }
                return _FingerIconLimit;
            }
        }

        public bool IsBiometriclessVersion
        {
            get
            {
                bool retVal = false;

                try
                {   
                    Microsoft.Win32.RegistryKey key;
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\RenviNia\\SyraRia");
                    if (key != null)
                    {
                        int regVal = (int)key.GetValue("Biometricless");

                        if (regVal == 1)
                        {
                            retVal = true;
                        }
                    }
                }
                catch
                {                    
                }

                return retVal;
            }
        }

        public bool IsDTInstaller
        {
            get
            {
                bool retVal = false;

                try
                {
                    Microsoft.Win32.RegistryKey key;
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\RenviNia\\SyraRia");
                    if (key != null)
                    {
                        int regVal = (int)key.GetValue("IsDTInstaller");

                        if (regVal == 1)
                        {
                            retVal = true;
                        }
                    }
                }
                catch
                {
                }

                return retVal;
            }
        }

        public bool FastUserSwitch
        {
            get
            {
                SyraRia.Util.BioLayConvert.TS_SETTING settings = new SyraRia.Util.BioLayConvert.TS_SETTING();
                SyraRia.Util.BioLayConvert.GetSetting((int)BioLayConvert.TS_SETTINGS_TYPE.TS_SETTING_TYPE_TOUCH_CONTROL, ref settings);
                return settings.m_Setting.m_TouchControl.bIsFusEnabled;
            }
            set
            {
                SyraRia.Util.BioLayConvert.TS_SETTING settings = new SyraRia.Util.BioLayConvert.TS_SETTING();
                settings.m_Setting.m_TouchControl.bIsFusEnabled = value;
                settings.m_Setting.m_TouchControl.bIsQLEnabled = this.QuickLaunch;
                SyraRia.Util.BioLayConvert.SetSetting((int)BioLayConvert.TS_SETTINGS_TYPE.TS_SETTING_TYPE_TOUCH_CONTROL, ref settings);
            }
        }

        public bool QuickLaunch
        {
            get
            {
                SyraRia.Util.BioLayConvert.TS_SETTING settings = new SyraRia.Util.BioLayConvert.TS_SETTING();
                SyraRia.Util.BioLayConvert.GetSetting((int)BioLayConvert.TS_SETTINGS_TYPE.TS_SETTING_TYPE_TOUCH_CONTROL, ref settings);
                return settings.m_Setting.m_TouchControl.bIsQLEnabled;
            }
            set
            {
                SyraRia.Util.BioLayConvert.TS_SETTING settings = new SyraRia.Util.BioLayConvert.TS_SETTING();
                settings.m_Setting.m_TouchControl.bIsQLEnabled = value;
                settings.m_Setting.m_TouchControl.bIsFusEnabled = this.FastUserSwitch;
                SyraRia.Util.BioLayConvert.SetSetting((int)BioLayConvert.TS_SETTINGS_TYPE.TS_SETTING_TYPE_TOUCH_CONTROL, ref settings);
            }
        }

        public bool LED
        {
            get
            {
                SyraRia.Util.BioLayConvert.TS_SETTING settings = new SyraRia.Util.BioLayConvert.TS_SETTING();
                SyraRia.Util.BioLayConvert.GetSetting((int)BioLayConvert.TS_SETTINGS_TYPE.TS_SETTING_TYPE_APPLICATION_CONTROL, ref settings);
                return settings.m_Setting.m_AppControl.bIsLEDEnabled;
            }
            set
            {
                SyraRia.Util.BioLayConvert.TS_SETTING settings = new SyraRia.Util.BioLayConvert.TS_SETTING();
                settings.m_Setting.m_AppControl.bIsLEDEnabled = value;
                settings.m_Setting.m_AppControl.bIsWLOEnabled = this.WebsiteLogon;
                SyraRia.Util.BioLayConvert.SetSetting((int)BioLayConvert.TS_SETTINGS_TYPE.TS_SETTING_TYPE_APPLICATION_CONTROL, ref settings);
            }
        }

        public bool WebsiteLogon
        {
            get
            {
                SyraRia.Util.BioLayConvert.TS_SETTING settings = new SyraRia.Util.BioLayConvert.TS_SETTING();
                SyraRia.Util.BioLayConvert.GetSetting((int)BioLayConvert.TS_SETTINGS_TYPE.TS_SETTING_TYPE_APPLICATION_CONTROL, ref settings);
                return settings.m_Setting.m_AppControl.bIsWLOEnabled;
            }
            set
            {
                SyraRia.Util.BioLayConvert.TS_SETTING settings = new SyraRia.Util.BioLayConvert.TS_SETTING();
                settings.m_Setting.m_AppControl.bIsWLOEnabled = value;
                settings.m_Setting.m_AppControl.bIsLEDEnabled = this.LED;
                SyraRia.Util.BioLayConvert.SetSetting((int)BioLayConvert.TS_SETTINGS_TYPE.TS_SETTING_TYPE_APPLICATION_CONTROL, ref settings);
            }
        }

        #endregion
    }
}
