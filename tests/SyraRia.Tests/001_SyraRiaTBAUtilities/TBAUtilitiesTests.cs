/*
 * NUnit tests of the TBAUtilities assembly: the factory's facade for INI values, AES byte
 * encryption, random strings, the data folder, the registry and licence keys; CAesEncrypt for
 * object files under catalogue keys; CSSSettingsManager for the screen saver; and two dialogs. The
 * tests share only the facade instance and the INI, registry and file locations they write to. The
 * dialog tests run on an STA thread, where each dialog is modal and is closed from an event
 * handler so that the blocking call returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;
using SyraRia.TBAUtilities;

namespace SyraRia.Tests.TBAUtilities
{
    [TestFixture]
    public class TBAUtilitiesFacadeTests
    {
        private readonly IDBTBAUtilities m_util = new CTBAUtilitiesFactory().GetInstance();

        [Test]
        public void IniValueIsWrittenAndReadBack()
        {
            // A fresh GUID on each run, so a value left in the INI by an earlier run cannot make
            // the read-back pass.
            string value = Guid.NewGuid().ToString();
            Assert.IsTrue(m_util.Write("TestSection", "TestKey", value));
            string read = "";
            Assert.IsTrue(m_util.Read("TestSection", "TestKey", ref read));
            Assert.AreEqual(value, read);
        }

        [Test]
        public void BytesRoundTripWithRandomKeyAndIV()
        {
            string key = m_util.GetRndStrOnlyFor(16, true, true);
            string iv = m_util.GetRndStrOnlyFor(8, true, true);
            byte[] original = { 1, 2, 3, 4, 5 }, encrypted, decrypted;
            Assert.IsTrue(m_util.EncryptByteToByte(original, key, iv, out encrypted));
            CollectionAssert.AreNotEqual(original, encrypted);
            Assert.IsTrue(m_util.DecryptByteFromByte(encrypted, key, iv, out decrypted));
            CollectionAssert.AreEqual(original, decrypted);
            // A wrong random key must not give back the original. The assertion passes both when
            // decryption reports failure and when it returns other bytes, so only a successful
            // decryption to the same five bytes fails it.
            Assert.IsFalse(m_util.DecryptByteFromByte(encrypted, m_util.GetRndStrOnlyFor(16, true, true), iv, out decrypted) && original.SequenceEqual(decrypted));
        }

        [Test]
        public void DataFolderExists()
        {
            string path = "";
            m_util.GetDataDirPath(ref path);
            StringAssert.EndsWith("\\", path);
            Assert.IsTrue(Directory.Exists(path));
        }

        [Test]
        public void RegistryValueIsWrittenAndReadBack()
        {
            m_util.WriteRegistry(@"HKEY_LOCAL_MACHINE\Software\SyraRia.Tests", "Value", "written");
            string value;
            // The read names the key without its hive, so the test passes only if ReadRegistry
            // looks under HKEY_LOCAL_MACHINE, where the write put the value.
            m_util.ReadRegistry(@"Software\SyraRia.Tests", "Value", out value);
            Assert.AreEqual("written", value);
        }

        [Test]
        public void LicenceKeyIsRefused()
        {
            Assert.IsFalse(new KeyContens().FromKey("ABCDE-FGHIJ-KLMNO-PQRST"));
        }
    }

    [TestFixture]
    public class CAesEncryptTests
    {
        [Test]
        public void ObjectRoundTripsThroughFileWithCatalogKey()
        {
            CAesEncrypt aes = new CAesEncrypt();
            string key = "", iv = "";
            Assert.IsTrue(aes.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_EDS, ref key, ref iv));
            string path = Path.GetTempFileName();
            Assert.IsTrue(aes.EncryptObjectToFile(new[] { "user", "domain" }, key, iv, path));
            object read;
            Assert.IsTrue(aes.DecryptObjectFromFile(key, iv, path, out read));
            CollectionAssert.AreEqual(new[] { "user", "domain" }, (string[])read);

            string otherKey = "", otherIV = "";
            Assert.IsTrue(aes.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_WDS, ref otherKey, ref otherIV));
            Assert.AreNotEqual(key, otherKey);
            // Unlike the facade test above, a wrong key must make DecryptObjectFromFile report
            // failure, not return some other object.
            Assert.IsFalse(aes.DecryptObjectFromFile(otherKey, otherIV, path, out read));
        }

        // A file that cannot be opened fails the write at once; the open is not retried for ever.
        [Test, NUnit.Framework.Timeout(10000)]
        public void ObjectWrittenIntoAMissingFolderFails()
        {
            CAesEncrypt aes = new CAesEncrypt();
            string key = "", iv = "";
            Assert.IsTrue(aes.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_EDS, ref key, ref iv));
            // The random folder is never created, so the folder of this path does not exist.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "store.dat");
            Assert.IsFalse(aes.EncryptObjectToFile(new[] { "user", "domain" }, key, iv, path));
        }
    }

    [TestFixture]
    public class CSSSettingsManagerTests
    {
        // The manager has read nothing yet; the saver that is on must still be turned off.
        [Test]
        public void SaverIsTurnedOffWithoutBeingReadFirst()
        {
            const string Desktop = @"HKEY_CURRENT_USER\Control Panel\Desktop\";
            Registry.SetValue(Desktop, "ScreenSaveActive", "1");
            CSSSettingsManager.GetInstance().SetScreenSaverActive(false, "");
            Assert.AreEqual("0", Registry.GetValue(Desktop, "ScreenSaveActive", null));
        }
    }

    [TestFixture, Apartment(ApartmentState.STA)]
    public class CGUIManagerTests
    {
        [Test]
        public void MessageBoxShowsTheLocalisedMessage()
        {
            string shown = null;
            // ShowMessageBox blocks this STA thread in a modal loop. This Windows Forms timer
            // ticks inside that loop every 200 ms until the dialog is open, then records the
            // caption followed by the controls' texts, joined with "|", and closes the dialog so
            // that ShowMessageBox returns.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                CMessageBoxDlg dialog = Application.OpenForms.OfType<CMessageBoxDlg>().FirstOrDefault();
                if (dialog == null) return;
                timer.Stop();
                shown = dialog.Text + "|" + string.Join("|", dialog.Controls.Cast<Control>().Select(c => c.Text));
                dialog.Close();
            };
            timer.Start();
            new CGUIManager().ShowMessageBox(3);
            StringAssert.Contains(CMultiLangTBAUtilitiesSloutionStrings.m_TSTBA_CIDLG_Help, shown);
            // The record starts with the caption, so the caption must begin with the type string.
            StringAssert.StartsWith(CMultiLangTBAUtilitiesSloutionStrings.m_TSTBA_CIDLG_Type_Help, shown);
        }

        // CGUIManager.DialogThread first asks CLoginUserUtilities for the user's tile, which reads
        // the Windows drive letter (there is none under Mono); the dialog is then opened as it does.
        [Test]
        public void IdentifyDialogShowsTheUser()
        {
            CIdentifyDialog dialog = new CIdentifyDialog();
            dialog.SetUserUI("user", "domain", "");
            string shown = null;
            dialog.Shown += delegate
            {
                // Only the texts of the first control's children, and of their own children, are
                // collected; the user's name is expected among them.
                shown = string.Join("|", dialog.Controls[0].Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).Select(c => c.Text));
                dialog.Close();
            };
            dialog.ShowDialog();
            StringAssert.Contains("domain\\user", shown);
        }
    }
}
