using Microsoft.Win32;

namespace SyraRia.TBAUtilities
{
    /// <summary>
    /// The install's DWORD values, kept under HKLM\Software\RenviNia\SyraRia (as 009 reads CustomId).
    /// A missing key or value reads as 0.
    /// </summary>
    public static class InstallationUtilities
    {
        private const string m_strInstallKey = @"Software\RenviNia\SyraRia";

        public static int GetCustomID()
        {
            return new CRegistryServices().GetValue((int)RegistryRootKeys.HKLM, m_strInstallKey, "CustomId", RegistryValueKind.DWord);
        }

        public static int GetEnableUpdateTemplate()
        {
            return new CRegistryServices().GetValue((int)RegistryRootKeys.HKLM, m_strInstallKey, "EnableUpdateTemplate", RegistryValueKind.DWord);
        }
    }
}
