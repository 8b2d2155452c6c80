using Microsoft.Win32;
using NUnit.Framework;

/// <summary>
/// The install values that the suite's installer writes and the code reads (the UI language, the
/// install folder); outside any namespace, so that it runs before every fixture.
/// </summary>
[SetUpFixture]
public class Installation
{
    [OneTimeSetUp]
    public void WriteInstallValues()
    {
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\SyraRia"))
        {
            key.SetValue("LanguageID", "1033");
            key.SetValue("TBA_HOME", System.AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
