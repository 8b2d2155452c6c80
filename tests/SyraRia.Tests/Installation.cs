using Microsoft.Win32;
using NUnit.Framework;

/// <summary>
/// The install values that the suite's installer writes and the code reads (the UI language, the
/// install folder); outside any namespace, so that it runs before every fixture. The sensor
/// stand-in keeps its internal data store in a folder of this run, so the run starts from an empty
/// sensor and leaves nothing on it.
/// </summary>
[SetUpFixture]
public class Installation
{
    private readonly string m_sensorDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());

    [OneTimeSetUp]
    public void WriteInstallValues()
    {
        System.Environment.SetEnvironmentVariable("SYRARIA_SENSOR_DIR", m_sensorDir);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\SyraRia"))
        {
            key.SetValue("LanguageID", "1033");
            key.SetValue("TBA_HOME", System.AppDomain.CurrentDomain.BaseDirectory);
        }
    }

    [OneTimeTearDown]
    public void RemoveSensorStore()
    {
        if (System.IO.Directory.Exists(m_sensorDir))
            System.IO.Directory.Delete(m_sensorDir, true);
    }
}
