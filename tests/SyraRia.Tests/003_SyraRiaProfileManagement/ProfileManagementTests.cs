/*
 * Tests the profile export and import round trip. Each test fills the enrollment store and related
 * stores for the account running the tests, exports a password-protected profile to a temporary
 * file, and empties those stores. It then imports the file and checks that the data came back.
 * SetUp initializes the sensor engine and empties the enrollment store before each test. The
 * stores are shared singletons, so state is removed through their delete calls and by deleting
 * their data files directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NUnit.Framework;
using SyraRia.EDS;
using SyraRia.FPLDS;
using SyraRia.Icons;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.ProfileManagement;
using SyraRia.TBAUtilities;
using SyraRia.WDS;

namespace SyraRia.Tests.ProfileManagement
{
    [TestFixture]
    public class CProfileManagementTests
    {
        /// <summary>
        /// Account name and domain of the running process, used as the profile owner in every
        /// store. The fingerprint's user id is built from them as domain, backslash, name.
        /// </summary>
        private static readonly string User = Environment.UserName, Domain = Environment.UserDomainName;
        private readonly CEnrollmentDatastore m_eds = CEnrollmentDatastore.GetInstance();
        private readonly QuickLaunchModule m_ql = QuickLaunchModule.GetInstance();
        private string m_strFile;

        [SetUp]
        public void SetUp()
        {
            COAE.GetInstance().Initialize();
            m_eds.DeleteAllUser();
            // GetTempFileName creates an empty file and returns its path. Each test gets a new
            // path, and the export and import both use it.
            m_strFile = Path.GetTempFileName();
        }

        /// <summary>
        /// Deletes store files by name so the next read of each store starts from nothing. The name
        /// is appended straight to the path that GetDataDirPath fills, so that path must end with a
        /// separator. File.Delete does not throw when a file is already missing.
        /// </summary>
        private static void DeleteDataFiles(params string[] names)
        {
            string strDir = "";
            CDBUtilities.GetInstance().GetDataDirPath(ref strDir);
            foreach (string strName in names)
            {
                File.Delete(strDir + strName);
            }
        }

        [Test]
        public void SessionUserProfileExportsAndImportsIntoClearedStores()
        {
            EDSUser user;
            // Edits made on the returned user object are saved by Commit, which must report 1
            // here.
            m_eds.GetUser(User, Domain, out user);
            user.Theme = "Dark";
            user.AddFinger(new FingerTemplate(new byte[] { 7, 7, 7 }, Domain + "\\" + User, eFingerType.FINGER_RIGHT_INDEX, 1));
            Assert.AreEqual(1, m_eds.Commit());
            CWebsiteLogOnDatastore.GetInstance().ImportProfile(new WDSUser { Name = User, Domain = Domain, IsWebLogOnActive = 1 });
            string guid = Guid.NewGuid().ToString();
            // One GUID is stored under the name@domain key and also as the image address, so the
            // import can be checked in both stores by a single value.
            CFPLDataStore.GetInstance().ImportUserGuid(User + "@" + Domain, new List<string> { guid });
            m_ql.SetQLImageList(new List<QLImage> { new QLImage { QLImageUri = guid } });

            // Export must succeed while all four stores hold data. The enrollment store is then
            // emptied and the other three files deleted, so anything found after import came from
            // the exported file.
            Assert.IsTrue(CProfileManagement.GetInstance().ExportUserProfile("pass", m_strFile));
            m_eds.DeleteAllUser();
            DeleteDataFiles("SyraRia.wds", "SyraRia.fplds", "SyraRia.Image.qlds");

            // A wrong password must give 0 and leave the user unenrolled. A failed import
            // therefore writes nothing to the enrollment store.
            Assert.AreEqual(0, CProfileManagement.GetInstance().ImportUserProfile("wrong", m_strFile));
            Assert.AreEqual(0, m_eds.IsUserEnrolled(User, Domain));
            // With the right password, the theme, the web logon flag, the GUID under the
            // name@domain key and the image entry must all be back.
            Assert.AreEqual(1, CProfileManagement.GetInstance().ImportUserProfile("pass", m_strFile));
            Assert.AreEqual("Dark", m_eds.GetTheme(User, Domain));
            WDSUser wds = null;
            Assert.AreEqual(1, CWebsiteLogOnDatastore.GetInstance().GetUser(User, Domain, ref wds));
            Assert.AreEqual(1, wds.IsWebLogOnActive);
            FPLUsersCollection fpl;
            CFPLDataStore.GetInstance().GetAllUsersInfo(out fpl);
            CollectionAssert.Contains(fpl.lstobjUser.Find(u => u.strUserName == User + "@" + Domain).strListUserGuid, guid);
            Assert.IsTrue(m_ql.IsQLImageExist(guid));
        }

        [Test]
        public void AllProfilesExportAndImportWithFingerBoundShortcuts()
        {
            EDSUser user;
            m_eds.GetUser(User, Domain, out user);
            user.AddFinger(new FingerTemplate(new byte[] { 8, 8, 8 }, Domain + "\\" + User, eFingerType.FINGER_LEFT_INDEX, 1));
            m_eds.Commit();
            // The shortcut file is deleted so the user's list starts empty. The result of the read
            // before the add is not checked.
            DeleteDataFiles("SyraRia.qlds");
            List<QLData> data;
            m_ql.GetQLDataForUser(User, Domain, out data);
            // The shortcut is bound to the left index finger, the same finger enrolled above.
            m_ql.AddQLDataForUser(User, Domain, m_ql.ConvertQLIcon2QLData(new QLIcon { QLIconUri = "http://example.org" }, eFingerType.FINGER_LEFT_INDEX, eQLIconDataBaseType.QLIcon_DataBase_Website));

            Assert.IsTrue(CProfileManagement.GetInstance().ExportAllUserProfile("pass", m_strFile));
            m_eds.DeleteAllUser();
            DeleteDataFiles("SyraRia.qlds");

            Assert.AreEqual(1, CProfileManagement.GetInstance().ImportAllUserProfile("pass", m_strFile));
            Assert.AreEqual(1, m_eds.IsUserEnrolled(User, Domain));
            // After import the shortcut is looked up by finger, so both its binding and its
            // address must survive the round trip.
            m_ql.GetQLDataForUser(User, Domain, eFingerType.FINGER_LEFT_INDEX, out data);
            Assert.AreEqual("http://example.org", data[0].QLIconUri);
        }
    }
}
