using System;
using System.Globalization;
using SyraRia.URLupdater;

namespace SyraRia.SysInfo
{
    /// <summary>
    /// What an update request carries: "<OS version>;<product version>;<UI culture>", encrypted as
    /// the suite's web links encrypt their data.
    /// </summary>
    public class CSystemInfo
    {
        public string GetEncryptedInfo()
        {
            return RijndaelSimple.Encrypt(Environment.OSVersion.VersionString + ";" + typeof(CSystemInfo).Assembly.GetName().Version + ";" + CultureInfo.CurrentUICulture);
        }
    }
}
