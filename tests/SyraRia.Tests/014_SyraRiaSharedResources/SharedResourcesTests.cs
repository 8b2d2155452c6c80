/*
 * Checks that the default theme is compiled into the assembly's WPF resources. Also checks that
 * the system info sent with update requests is encrypted and decrypts to text that starts with the
 * OS version.
 */
using System.Collections;
using System.Linq;
using System.Resources;
using NUnit.Framework;
using SyraRia.SharedResources;
using SyraRia.SysInfo;
using SyraRia.URLupdater;

namespace SyraRia.Tests.SharedResources
{
    [TestFixture]
    public class SharedResourcesTests
    {
        [Test]
        public void DefaultThemeIsAResourceAtItsPackPath()
        {
            // "/SyraRia.SharedResources;component/Themes/RenviNia.xaml" resolves to this entry.
            using (var reader = new ResourceReader(typeof(MuiKey).Assembly.GetManifestResourceStream("SyraRia.SharedResources.g.resources")))
                CollectionAssert.Contains(reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList(), "themes/renvinia.baml");
        }

        [Test]
        public void UpdateRequestCarriesSystemInfoEncrypted()
        {
            string info = new CSystemInfo().GetEncryptedInfo();
            // The version must not appear in plain text in the encrypted string, yet must lead the
            // decrypted one, followed by ";".
            StringAssert.DoesNotContain(System.Environment.OSVersion.VersionString, info);
            StringAssert.StartsWith(System.Environment.OSVersion.VersionString + ";", RijndaelSimple.Decrypt(info));
        }
    }
}
