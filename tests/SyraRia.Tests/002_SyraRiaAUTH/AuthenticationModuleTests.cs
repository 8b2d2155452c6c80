/*
 * NUnit tests that drive CAuthenticationModule through its public calls and events and check what
 * it reports back. SetUp writes the accounts file, sets the custom id, creates the module,
 * subscribes to its two identification events and initialises the engine; TearDown undoes each of
 * these and removes the enrolled finger and the lock settings. A blocking identify call runs on
 * the test thread while a second thread, started by AbortWhen, watches the transaction and aborts
 * it once the test's condition holds. Each event is recorded as one text line of the code and the
 * decrypted credentials, and the tests compare these lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using AuthenTec.DotNetClientLib;
using Microsoft.Win32;
using NUnit.Framework;
using SyraRia.AUTH;
using SyraRia.EDS;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace SyraRia.Tests.AUTH
{
    /// <summary>
    /// The authentication module as its native host calls it, on the sensor stand-in (the finger on
    /// it is set here) and the account check's stand-in (the accounts file set here). The finger is
    /// enrolled into the sensor's store with the user's password, as enrollment does for this sensor
    /// (custom id 1).
    /// </summary>
    [TestFixture]
    public class AuthenticationModuleTests
    {
        /// <summary>
        /// A fixed 16-character key and 8-character IV are handed to the identify calls. Plain
        /// decrypts the returned credentials with the same pair, and the last test uses Key as the
        /// wrong key.
        /// </summary>
        private const string Key = "0123456789abcdef", IV = "01234567";
        private static readonly string User = Environment.UserName, Domain = Environment.UserDomainName;
        /// <summary>
        /// The account check reads this file through the SYRARIA_ACCOUNTS variable set in SetUp. It
        /// has one name=password line per account, and the second line carries a domain prefix.
        /// </summary>
        private readonly string m_accounts = Path.GetTempFileName();
        private readonly List<string> m_updates = new List<string>();
        private CAuthenticationModule m_module;
        /// <summary>
        /// Written by TearDown on the test thread and polled by the host thread, hence volatile.
        /// </summary>
        private volatile bool m_finished;
        private Thread m_host;

        [SetUp]
        public void SetUp()
        {
            File.WriteAllText(m_accounts, User + "=secret\n" + "corp\\" + User + "=domainsecret\n");
            Environment.SetEnvironmentVariable("SYRARIA_ACCOUNTS", m_accounts);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\RenviNia\SyraRia"))
                key.SetValue("CustomId", 1, RegistryValueKind.DWord);
            m_module = (CAuthenticationModule)new CAuthenticationFactory().GetInstance();
            m_module.IdentificationUpdate += OnIdentification;
            m_module.IdentificationUpdateForTouchControl += OnTouchControl;
            COAE.GetInstance().Initialize();
            m_finished = false;
            // A thread that ends at once, so that TearDown can always Join m_host, also in tests
            // that never call AbortWhen.
            m_host = new Thread(() => { });
            m_host.Start();
        }

        [TearDown]
        public void TearDown()
        {
            m_finished = true;
            m_host.Join();
            m_module.IdentificationUpdate -= OnIdentification;
            m_module.IdentificationUpdateForTouchControl -= OnTouchControl;
            // Removes the finger Enroll stored, so the next test does not find it enrolled.
            COAE.GetInstance().DeleteFingerprint(User, Domain, 0, false, null);
            IAFSSClient.PlaceFinger(null, eFingerIndex.EFI_NONE);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\RenviNia\SyraRia"))
                key.DeleteValue("CustomId", false);
            // Deleted so that lockout settings written by one test do not carry into the next.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\SyraRia"))
                foreach (string name in new[] { "EnableLockAuth", "MaxTrialTimes", "LockTime", "IsLockedNow", "TrialTimes" })
                    key.DeleteValue(name, false);
            Environment.SetEnvironmentVariable("SYRARIA_ACCOUNTS", null);
            File.Delete(m_accounts);
            m_updates.Clear();
        }

        private void OnIdentification(int code, byte[] user, byte[] domain, byte[] password)
        {
            m_updates.Add(code + " " + Plain(domain) + "\\" + Plain(user) + " " + Plain(password));
        }

        private void OnTouchControl(int code, int finger, byte[] user, byte[] domain, byte[] password)
        {
            m_updates.Add(code + " " + finger + " " + Plain(domain) + "\\" + Plain(user) + " " + Plain(password));
        }

        /// <summary>What the module hands back is encrypted with the caller's key and IV.</summary>
        private static string Plain(byte[] data)
        {
            byte[] plain;
            // Decrypts with the fixture's Key and IV and reads the bytes as UTF-16; a null array
            // or a failed decryption gives "-".
            return data != null && new CAesEncrypt().DecryptByteFromByte(data, Key, IV, out plain) ? Encoding.Unicode.GetString(plain) : "-";
        }

        /// <summary>Enrolls PERSON's finger; with custom id 1 the engine keeps it in the sensor's store with the user's password.</summary>
        private static void Enroll(string person, eFingerType finger)
        {
            COAE oae = COAE.GetInstance();
            FingerTemplate template = null;
            OAEEventHandler handler = e => { if (e.EventType == eOAEEventType.OAE_Event_EnrollmentSuccessful) template = ((OAEEnrollmentEvent)e).FingerTemplate; };
            oae.OAEUpdates += handler;
            IAFSSClient.PlaceFinger(person, (eFingerIndex)finger);
            // Enrolls with the password "secret" and no earlier templates, while the finger placed
            // just before is on the sensor.
            oae.StartEnrollTransaction(finger, User, Domain, "secret", new List<FingerTemplate>());
            Stopwatch watch = Stopwatch.StartNew();
            // Waits up to 10 s for both the template and the end of the transaction. Each pass
            // pushes a dispatcher frame that a background-priority callback ends, so work queued
            // on this thread's dispatcher, such as the engine's events, runs before the next
            // check.
            while ((template == null || oae.IsTransactionInProgress()) && watch.ElapsedMilliseconds < 10000)
            {
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f => ((DispatcherFrame)f).Continue = false), frame);
                Dispatcher.PushFrame(frame);
                Thread.Sleep(20);
            }
            oae.OAEUpdates -= handler;
            Assert.IsNotNull(template);
        }

        /// <summary>
        /// The host gives up once done() holds during the transaction (or after 15 s), unless the
        /// transaction has finished; before that, the module refuses every other request.
        /// </summary>
        private void AbortWhen(Func<bool> done, List<int> refused = null)
        {
            m_host = new Thread(() =>
            {
                Stopwatch watch = Stopwatch.StartNew();
                // Keeps waiting while the test runs and either no transaction is in progress or
                // done() is false, for at most 15 s. With done() always false, the abort is only a
                // fallback after 15 s.
                while (!m_finished && (!CAbstractAuthenticationManager.InProgress || !done()) && watch.ElapsedMilliseconds < 15000)
                    Thread.Sleep(50);
                // If TearDown has already set m_finished, the test is over and the thread ends
                // without aborting.
                if (m_finished)
                    return;
                if (refused != null)
                    refused.AddRange(new[] { m_module.IdentifyUserForWinLogon(Key, IV), m_module.VerifyUserForFPR(User, Domain), m_module.VerifyUserForLock(User, Domain),
                        m_module.VerifyUserForWebLogon(User, Domain, true, 0), m_module.IdentifyUserForTAPI(Key, IV) });
                m_module.Abort();
            });
            m_host.Start();
        }

        [Test]
        public void WinLogonIdentifiesTheEnrolledFingerWithTheCredentialsUnderTheCallersKey()
        {
            Enroll("alice", eFingerType.FINGER_RIGHT_INDEX);
            // No condition is ever met, so the host aborts only if identification has not finished
            // within 15 s.
            AbortWhen(() => false);
            Assert.AreEqual(1, m_module.IdentifyUserForWinLogon(Key, IV));
            Assert.AreEqual("1 " + Domain + "\\" + User + " secret", m_updates.Last());
        }

        [Test]
        public void WinLogonLocksOutAnUnknownFingerAndEndsTheLock()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\SyraRia"))
            {
                // Lockout is on after a single failed trial, with a LockTime of 1.
                key.SetValue("EnableLockAuth", 1, RegistryValueKind.DWord);
                key.SetValue("MaxTrialTimes", 1, RegistryValueKind.DWord);
                key.SetValue("LockTime", 1, RegistryValueKind.DWord);
            }
            Enroll("alice", eFingerType.FINGER_RIGHT_INDEX);
            // Another person's finger on the same finger index, so identification fails and the
            // one allowed trial is used up.
            IAFSSClient.PlaceFinger("bob", eFingerIndex.FINGER_INDEX_RIGHT_INDEX);
            // Aborts once an update with code 10, the end of the lock, is recorded, since no
            // finger is identified here.
            AbortWhen(() => m_updates.Any(u => u.StartsWith("10 ")));
            m_module.IdentifyUserForWinLogon(Key, IV);
            // Ready codes (3) come between; the lock starts, then ends, and no one is identified.
            Assert.AreEqual("9,10", string.Join(",", m_updates.Select(u => u.Split(' ')[0]).Where(c => c != "3").Take(2)));
            Assert.IsFalse(m_updates.Any(u => u.StartsWith("1 ")));
        }

        [Test]
        public void WinLogonEndsALockLeftByAnEarlierTransaction()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\SyraRia"))
            {
                key.SetValue("EnableLockAuth", 1, RegistryValueKind.DWord);
                key.SetValue("LockTime", 1, RegistryValueKind.DWord);
                // IsLockedNow is already set, with no finger enrolled or placed, as a lock left
                // behind by an earlier transaction would be.
                key.SetValue("IsLockedNow", 1, RegistryValueKind.DWord);
            }
            AbortWhen(() => m_updates.Any(u => u.StartsWith("10 ")));
            m_module.IdentifyUserForWinLogon(Key, IV);
            Assert.IsTrue(m_updates.Any(u => u.StartsWith("10 ")));
            // The module is expected to reset the stored lock flag to 0 when the lock ends.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\SyraRia"))
                Assert.AreEqual(0, key.GetValue("IsLockedNow"));
        }

        [Test]
        public void TouchControlIdentifiesTheEnrolledFinger()
        {
            Enroll("alice", eFingerType.FINGER_LEFT_THUMB);
            // Enroll takes the finger as eFingerType and PlaceFinger as eFingerIndex; both name
            // the left thumb here, and the update carries the eFingerType number.
            IAFSSClient.PlaceFinger("alice", eFingerIndex.FINGER_INDEX_LEFT_THUMB);
            AbortWhen(() => false);
            Assert.AreEqual(1, m_module.IdentifyUserForTouchControl(Key, IV));
            Assert.AreEqual("1 " + (int)eFingerType.FINGER_LEFT_THUMB + " " + Domain + "\\" + User + " secret", m_updates.Single());
        }

        [Test]
        public void AbortEndsTheTransactionInProgressWhileOtherRequestsAreRefused()
        {
            List<int> refused = new List<int>();
            // done() is always true, so the host tries the five other requests and then aborts as
            // soon as the transaction is in progress.
            AbortWhen(() => true, refused);
            Assert.AreEqual(1, m_module.IdentifyUserForTouchControl(Key, IV));
            // The single update has code -2, finger -1 and no credentials, so each decrypted field
            // shows as "-".
            Assert.AreEqual("-2 -1 -\\- -", m_updates.Single());
            CollectionAssert.AreEqual(new[] { -2, -2, -2, -2, -2 }, refused);
            // A second abort, with no transaction in progress, returns -1.
            Assert.AreEqual(-1, m_module.Abort());
        }

        [Test]
        public void PasswordCheckAcceptsOnlyTheAccountsPassword()
        {
            CPasswordManager manager = new CPasswordManager();
            string machine = Environment.MachineName;
            Assert.AreEqual(1, manager.IsPasswordCorrect(User, "secret", machine));
            Assert.AreEqual(-1, manager.IsPasswordCorrect(User, "wrong", machine));
            Assert.AreEqual(-1, manager.IsPasswordCorrect("nobody", "secret", machine));
            // The accounts file has the domain in lower case and the test passes CORP, so the
            // domain is expected to match without regard to case.
            Assert.AreEqual(1, manager.IsPasswordCorrect(User, "domainsecret", "CORP"));
            // An empty user name throws instead of returning -1.
            Assert.Throws<ArgumentException>(() => manager.IsPasswordCorrect("", "secret", machine));
        }

        [Test]
        public void NewPasswordIsStoredOnlyForAnEnrolledUser()
        {
            CAuthenticationDataManager data = new CAuthenticationDataManager();
            EDSUser user;
            // GetUser gives a record for carol before she has any finger. With a password but no
            // finger, updating the password must throw.
            CEnrollmentDatastore.GetInstance().GetUser("carol", Domain, out user);
            user.Password = "old";
            CEnrollmentDatastore.GetInstance().Commit();
            Assert.Throws<ArgumentException>(() => data.UpdatePasswordInDataStore("carol", Domain, "new"));

            CEnrollmentDatastore.GetInstance().GetUser("carol", Domain, out user);
            user.AddFinger(new FingerTemplate(new byte[] { 1 }, "carol", eFingerType.FINGER_RIGHT_INDEX, 1));
            CEnrollmentDatastore.GetInstance().Commit();
            data.UpdatePasswordInDataStore("carol", Domain, "new");
            string password;
            data.GetUserPassword("carol", Domain, out password);
            // The user is removed before the assertion, so a failed comparison still removes her
            // from the store.
            CEnrollmentDatastore.GetInstance().CleanUpUser("carol", Domain);
            Assert.AreEqual("new", password);
        }

        [Test]
        public void SensorStatusFollowsTheSensor()
        {
            List<bool> reported = new List<bool>();
            // List.Add serves as the handler, so each status report is appended in the order it is
            // raised.
            m_module.CheckSensorForFPR += reported.Add;
            m_module.ListenSensorEvent(true);
            // Detaching the sensor is expected to raise the event with false, and attaching it
            // again with true.
            IAFSSClient.SensorAttached = false;
            bool unplugged = m_module.IsSensorConnected();
            IAFSSClient.SensorAttached = true;
            m_module.ListenSensorEvent(false);
            m_module.CheckSensorForFPR -= reported.Add;
            Assert.IsFalse(unplugged);
            Assert.IsTrue(m_module.IsSensorConnected());
            CollectionAssert.AreEqual(new[] { false, true }, reported);

            int security, init, id, flash, corrupt, pba, sso;
            string name, domain, password;
            Assert.IsTrue(m_module.GetSensorAllProperty(out security, out init, out id, out flash, out corrupt));
            // The sensor is expected to report the id 0x2550.
            Assert.AreEqual(0x2550, id);
            Assert.IsFalse(m_module.GetSSOStatus(out pba, out sso, out name, out domain, out password));
            // Without single sign-on data, the call fails and the out values are expected to be
            // zeros and an empty name.
            Assert.AreEqual("0 0 ", pba + " " + sso + " " + name);
        }

        [Test]
        public void AutoLogonUserIsReadAndCleared()
        {
            EDSUser user;
            CEnrollmentDatastore.GetInstance().GetUser(User, Domain, out user);
            user.Password = "old";
            CEnrollmentDatastore.GetInstance().Commit();
            EDSUserCollection all;
            CEnrollmentDatastore.GetInstance().GetAllUsersInfo(out all);
            // Marks the user for auto logon with the password "secret". GetAutoLogonUserInfo must
            // then return that domain, name and password until ClearAutoLogonUserInfo runs.
            Assert.IsTrue(CEnrollmentDatastore.GetInstance().SetAutoLogonUsers(ref all, User, Domain, "secret"));
            string name, domain, password;
            Assert.IsTrue(m_module.GetAutoLogonUserInfo(out name, out domain, out password));
            Assert.AreEqual(Domain + "\\" + User + " secret", domain + "\\" + name + " " + password);
            Assert.IsTrue(m_module.ClearAutoLogonUserInfo());
            Assert.IsFalse(m_module.GetAutoLogonUserInfo(out name, out domain, out password));
        }

        [Test]
        public void AesHelpersRoundTripOnlyWithTheSameKey()
        {
            byte[] encrypted, decrypted;
            string key = m_module.GetRndStrOnlyFor(16, true, true);
            Assert.AreEqual(16, key.Length);
            Assert.IsTrue(m_module.EncryptByteToByte(m_module.StringToByteArray("secret"), key, IV, out encrypted));
            Assert.IsTrue(m_module.DecryptByteFromByte(encrypted, key, IV, out decrypted));
            Assert.AreEqual("secret", m_module.ByteArrayToString(decrypted));
            // Decrypting with the fixture's Key instead of the random key must not give back
            // "secret", whether it fails or yields other text.
            Assert.IsFalse(m_module.DecryptByteFromByte(encrypted, Key, IV, out decrypted) && m_module.ByteArrayToString(decrypted) == "secret");
        }
    }
}
