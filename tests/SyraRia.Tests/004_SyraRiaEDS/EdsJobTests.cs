/*
 * Tests the enrollment datastore: commit and read-back, cleanup and delete, the automatic logon
 * user, the serial number, and keeping a store file that fails to decrypt. The set-up fixture runs
 * once for the whole namespace. It sets the domain list variable, removes the custom id registry
 * value and saves an empty user collection, and its teardown clears the variable again. Each job
 * test then empties the store through DeleteAllUser, so no test sees another's users. Every test
 * uses the jobs domain, one of the listed domains.
 */
using System;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using NUnit.Framework;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace SyraRia.EDS
{
    /// <summary>
    /// The EDS tests (this namespace) expect exactly the users they commit, so they start from an
    /// empty store; and the store keeps only users of existing accounts, so the account check's
    /// stand-in is told the domains they use, as the first commit's tests assume. They read the store,
    /// not the sensor's flash (custom id 1).
    /// </summary>
    [SetUpFixture]
    public class EdsSetUp
    {
        [OneTimeSetUp]
        public void EmptyStoreOnTestDomains()
        {
            // A comma-separated list in a process environment variable. The fixture in this file
            // uses jobs.
            Environment.SetEnvironmentVariable("SYRARIA_DOMAINS", "ez,test,testserver,testdomain,domain,microsoft,server,av,jobs");
            // CreateSubKey opens the key if it already exists. Passing false lets DeleteValue
            // return quietly when the value is absent.
            Registry.LocalMachine.CreateSubKey(@"Software\RenviNia\SyraRia").DeleteValue("CustomId", false);
            // Writes an empty collection through the persistence manager, so the first test does
            // not depend on a file left by an earlier run.
            CEDSPersistenceManager.GetInstance().Save(new EDSUserCollection());
        }

        [OneTimeTearDown]
        public void NoDomain()
        {
            // Setting the variable to null removes it from the process environment.
            Environment.SetEnvironmentVariable("SYRARIA_DOMAINS", null);
        }
    }
}

namespace SyraRia.EDS.Jobs
{
    [TestFixture]
    public class EdsJobTests
    {
        private readonly CEnrollmentDatastore m_eds = CEnrollmentDatastore.GetInstance();

        [SetUp]
        public void Init()
        {
            // Each test starts with no users. Any result other than 1 fails the test before its
            // own steps run.
            Assert.AreEqual(1, m_eds.DeleteAllUser());
        }

        [Test]
        public void CommittedUserAndSettingReadBackByFreshSession()
        {
            EDSUser user;
            Assert.AreEqual(1, m_eds.GetUser("carol", "jobs", out user));
            user.Password = "secret";
            user.Theme = "Dark";
            Assert.AreEqual(1, m_eds.Commit());

            EDSUser loaded;
            // A separate session manager object reads the user back. The password check therefore
            // depends on what Commit stored, not on the object the datastore handed out.
            Assert.AreEqual(1, new TestableSessionMgr().GetUser("carol", "jobs", out loaded));
            Assert.AreEqual("secret", loaded.Password);
            Assert.AreEqual("Dark", m_eds.GetTheme("carol", "jobs"));
        }

        [Test]
        public void CleanUpAndDeleteRemove()
        {
            EDSUser user;
            m_eds.GetUser("dave", "jobs", out user);
            user.Password = "pw";
            user.AddFinger(new FingerTemplate(new byte[] { 1, 2, 3 }, @"jobs\dave", eFingerType.FINGER_RIGHT_INDEX, 1));
            m_eds.Commit();
            Assert.AreEqual(1, m_eds.IsUserEnrolled("dave", "jobs"));

            // CleanUpUser returns 1 and leaves the user not enrolled, yet DeleteUser still finds
            // the user once. A second DeleteUser returns 0 because the user is gone.
            Assert.AreEqual(1, m_eds.CleanUpUser("dave", "jobs"));
            Assert.AreEqual(0, m_eds.IsUserEnrolled("dave", "jobs"));
            Assert.AreEqual(1, m_eds.DeleteUser("dave", "jobs"));
            Assert.AreEqual(0, m_eds.DeleteUser("dave", "jobs"));

            m_eds.GetUser("erin", "jobs", out user);
            user.Password = "pw";
            m_eds.Commit();
            // After DeleteAllUser, a fresh read must list no users, so GetAllEDSUser returns 0.
            Assert.AreEqual(1, m_eds.DeleteAllUser());
            EDSUserCollection all;
            ArrayList list;
            bool needSave;
            m_eds.GetAllUsersInfo(out all);
            Assert.AreEqual(0, all.GetAllEDSUser(out list, out needSave));
        }

        [Test]
        public void AutoLogonUserSetReadAndCleared()
        {
            EDSUser user;
            m_eds.GetUser("frank", "jobs", out user);
            user.Password = "old";
            m_eds.Commit();
            EDSUserCollection all;
            m_eds.GetAllUsersInfo(out all);
            // The collection is passed by ref along with a new password. The getter must then
            // return the name, the domain and that new password, not the committed old one.
            Assert.IsTrue(m_eds.SetAutoLogonUsers(ref all, "frank", "jobs", "new"));

            string name, domain, password;
            Assert.IsTrue(m_eds.GetAutoLogonUser(out name, out domain, out password));
            Assert.AreEqual(@"jobs\frank:new", domain + @"\" + name + ":" + password);
            // After clearing, the getter must return false.
            Assert.IsTrue(m_eds.ClearAutoLogonUser());
            Assert.IsFalse(m_eds.GetAutoLogonUser(out name, out domain, out password));
        }

        [Test]
        public void AutoLogonUserNotYetStoredIsFound()
        {
            EDSUserCollection all;
            m_eds.GetAllUsersInfo(out all);
            // This user was never committed, yet setting succeeds and the getter still finds the
            // user.
            Assert.IsTrue(m_eds.SetAutoLogonUsers(ref all, "gail", "jobs", "pw"));

            string name, domain, password;
            Assert.IsTrue(m_eds.GetAutoLogonUser(out name, out domain, out password));
            Assert.AreEqual(@"jobs\gail:pw", domain + @"\" + name + ":" + password);
        }

        [Test]
        public void EditKeptWhenListLoadedBeforeCommit()
        {
            EDSUser user;
            m_eds.GetUser("hank", "jobs", out user);
            user.Password = "pw";
            user.Theme = "Dark";
            ArrayList list;
            // Reading the list between the edit and Commit must not discard the unsaved theme.
            m_eds.GetAllUser(out list);
            Assert.AreEqual(1, m_eds.Commit());
            Assert.AreEqual("Dark", m_eds.GetTheme("hank", "jobs"));
        }

        [Test]
        public void SerialNumberStored()
        {
            string number;
            Assert.AreEqual(1, m_eds.SetSerialNumber("AAAAA-BBBBB"));
            Assert.AreEqual(1, m_eds.GetSerialNumber(out number));
            Assert.AreEqual("AAAAA-BBBBB", number);
        }

        [Test]
        public void FileThatDoesNotDecryptIsNotReplaced()
        {
            string path = "";
            CDBUtilities.GetInstance().GetDataDirPath(ref path);
            // Eight arbitrary bytes written as the store file. They do not decrypt, so the read
            // returns 0.
            byte[] data = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            File.WriteAllBytes(path + "Syraria.eds", data);
            EDSUserCollection all;
            int iRead = m_eds.GetAllUsersInfo(out all);
            m_eds.SetSerialNumber("AAAAA-BBBBB");
            EDSUser user;
            m_eds.GetUser("ivan", "jobs", out user);
            user.Password = "pw";
            m_eds.Commit();
            // Read after the serial number write and the commit. The file must be byte-for-byte
            // unchanged by both.
            byte[] kept = File.ReadAllBytes(path + "Syraria.eds");
            // The later tests start from an empty store again.
            CEDSPersistenceManager.GetInstance().Save(new EDSUserCollection());

            // The assertions come after the reset, so a failure still leaves an empty store for
            // the next test.
            Assert.AreEqual(0, iRead);
            CollectionAssert.AreEqual(data, kept);
        }
    }
}
