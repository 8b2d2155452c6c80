/*
 * Tests the quick launch module for the local system account. It covers default website icons,
 * adding, rejecting and removing icons, moving and unbinding finger-bound shortcuts, merging the
 * image list, and leaving unreadable store files untouched. The one-time setup creates the
 * account's ProfileList key so the module accepts that user. Most tests delete the store file they
 * use before starting, so results do not depend on test order. DataFile builds each path by
 * appending the file name to the data directory.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NUnit.Framework;
using SyraRia.Icons;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace SyraRia.Tests.Icons
{
    [TestFixture]
    public class QuickLaunchModuleTests
    {
        // The icon store keeps only users whose account resolves to a SID. Under Mono only the
        // well-known accounts do; the local system account is listed in ProfileList as on Windows.
        private const string User = "SYSTEM", Domain = "NT AUTHORITY", Site = "http://example.org";
        private readonly QuickLaunchModule m_ql = QuickLaunchModule.GetInstance();

        [OneTimeSetUp]
        public void ListSystemAccount()
        {
            // The key named by the well-known SID of the local system account. CreateSubKey leaves
            // an existing key as it is, and Close releases the handle at once.
            Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\ProfileList\S-1-5-18").Close();
        }

        private static string DataFile(string strName)
        {
            string strDir = "";
            CDBUtilities.GetInstance().GetDataDirPath(ref strDir);
            return strDir + strName;
        }

        [Test]
        public void NewUserGetsDefaultsAndIconsAreAddedAndRemoved()
        {
            // With the web store deleted the account counts as new and gets 24 default website
            // icons.
            File.Delete(DataFile("SyraRia.Web.qlds"));
            List<QLIcon> icons;
            Assert.IsTrue(m_ql.GetQLIconForUser(User, Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, out icons));
            Assert.AreEqual(24, icons.Count);

            // The icon is added with a trailing slash. The next add differs only in case and the
            // missing slash and is rejected, so addresses match ignoring case and a trailing
            // slash.
            Assert.IsTrue(m_ql.AddQLIconForUser(User, Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, new List<QLIcon> { new QLIcon { QLIconUri = Site + "/", QLIconTip = "Example" } }));
            Assert.IsFalse(m_ql.AddQLIconForUser(User, Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, new List<QLIcon> { new QLIcon { QLIconUri = Site.ToUpper() } }));
            // The address must not appear as plain text in the store file.
            StringAssert.DoesNotContain("example.org", File.ReadAllText(DataFile("SyraRia.Web.qlds")));
            m_ql.GetQLIconForUser(User, Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, out icons);
            // The new icon comes first and is stored without its trailing slash. The count rises
            // from 24 to 25 because the duplicate was not added.
            Assert.AreEqual(Site, icons[0].QLIconUri);
            Assert.AreEqual(25, icons.Count);

            QLIcon removed;
            // Removal by address hands back the removed icon, so its tip can be checked.
            Assert.IsTrue(m_ql.RemoveQLIconForUser(User, Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, Site, out removed));
            Assert.AreEqual("Example", removed.QLIconTip);
            Assert.IsFalse(m_ql.IsQLIconExistForUser(User, Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, Site));
        }

        [Test]
        public void FingerBoundShortcutIsMovedAndUnboundIntoItsStore()
        {
            File.Delete(DataFile("SyraRia.qlds"));
            List<QLData> data;
            Assert.IsTrue(m_ql.GetQLDataForUser(User, Domain, out data));
            // Converts an icon into a shortcut bound to the right index finger, marked for the
            // action store.
            QLData bound = m_ql.ConvertQLIcon2QLData(new QLIcon { QLIconUri = Site + "/finger" }, eFingerType.FINGER_RIGHT_INDEX, eQLIconDataBaseType.QLIcon_DataBase_Action);
            Assert.IsTrue(m_ql.AddQLDataForUser(User, Domain, bound));
            // Moves the binding from the right index finger to the left index finger. A lookup by
            // the left index must then find exactly one shortcut.
            Assert.IsTrue(m_ql.UpdateQLDataForUser(User, Domain, Site + "/finger", eFingerType.FINGER_RIGHT_INDEX, eFingerType.FINGER_LEFT_INDEX));
            Assert.IsTrue(m_ql.GetQLDataForUser(User, Domain, eFingerType.FINGER_LEFT_INDEX, out data));
            Assert.AreEqual(1, data.Count);

            // Unbinding the left index finger empties the user's shortcut list and puts the
            // address back as an icon in the action store.
            Assert.IsTrue(m_ql.RemoveQLData2QLIcon(User, Domain, new List<eFingerType> { eFingerType.FINGER_LEFT_INDEX }));
            m_ql.GetQLDataForUser(User, Domain, out data);
            Assert.AreEqual(0, data.Count);
            Assert.IsTrue(m_ql.IsQLIconExistForUser(User, Domain, eQLIconDataBaseType.QLIcon_DataBase_Action, Site + "/finger"));
        }

        [Test]
        public void ImageListMergesByAddress()
        {
            File.Delete(DataFile("SyraRia.Image.qlds"));
            // The second list repeats the first address in upper case with new data. The merge
            // keeps the existing entry and its byte 1, and appends only the new address.
            Assert.IsTrue(m_ql.SetQLImageList(new List<QLImage> { new QLImage { QLImageUri = "a.png", QLImageData = new byte[] { 1 } } }));
            Assert.IsTrue(m_ql.SetQLImageList(new List<QLImage> { new QLImage { QLImageUri = "A.PNG", QLImageData = new byte[] { 2 } }, new QLImage { QLImageUri = "b.png" } }));
            List<QLImage> images;
            Assert.IsTrue(m_ql.GetQLImageList(out images));
            CollectionAssert.AreEqual(new[] { "a.png", "b.png" }, images.Select(i => i.QLImageUri));
            CollectionAssert.AreEqual(new byte[] { 1 }, images[0].QLImageData);
        }

        [Test]
        public void StoresThatCannotBeReadAreNotOverwritten()
        {
            string[] names = { "SyraRia.qlds", "SyraRia.Web.qlds", "SyraRia.Image.qlds" };
            // Bytes the module cannot decrypt as any store.
            byte[] unreadable = System.Text.Encoding.ASCII.GetBytes("written under another key");
            try
            {
                foreach (string strName in names)
                    File.WriteAllBytes(DataFile(strName), unreadable);
                List<QLData> data;
                List<QLIcon> icons;
                List<QLImage> images;
                // The reads and the add each touch one of the three stores. None of them may
                // rewrite a file it could not read.
                m_ql.GetQLDataForUser(User, Domain, out data);
                m_ql.AddQLIconForUser(User, Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, new List<QLIcon> { new QLIcon { QLIconUri = Site + "/kept" } });
                m_ql.GetQLIconForUser(User, Domain, eQLIconDataBaseType.QLIcon_DataBase_Website, out icons);
                m_ql.GetQLImageList(out images);
                foreach (string strName in names)
                    CollectionAssert.AreEqual(unreadable, File.ReadAllBytes(DataFile(strName)), strName);
            }
            finally
            {
                // Deleting in finally gives later tests empty stores even when an assertion fails.
                foreach (string strName in names)
                    File.Delete(DataFile(strName));
            }
        }
    }
}
