/*
 * Tests the sensor engine through the calls the suite makes. It covers sensor connection and
 * properties, enrollment with swipe events and duplicate detection, identification with encrypted
 * credentials, abort, listing and deleting fingers, and password updates. The engine is a
 * singleton that raises its events on this thread's dispatcher. SetUp therefore subscribes a list
 * to OAEUpdates, and Pump runs the dispatcher until a condition holds. PlaceFinger sets which
 * person and finger the sensor reads before each transaction. TearDown ends any transaction,
 * unsubscribes, deletes the user's fingers and lifts the finger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using AuthenTec.DotNetClientLib;
using Microsoft.Win32;
using NUnit.Framework;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace SyraRia.Tests.OAE
{
    /// <summary>The sensor engine as the suite calls it, on the sensor stand-in (whose finger lies on it is set here).</summary>
    [TestFixture]
    public class COAETests
    {
        private static readonly string User = Environment.UserName, Domain = Environment.UserDomainName;
        /// <summary>
        /// Every engine event in arrival order. It is cleared in SetUp and by the helpers, so
        /// WaitFor sees only events from the current step.
        /// </summary>
        private readonly List<OAEEvent> m_events = new List<OAEEvent>();
        private COAE m_oae;

        [SetUp]
        public void SetUp()
        {
            m_events.Clear();
            m_oae = COAE.GetInstance();
            m_oae.Initialize();
            // The matching removal in TearDown stops the singleton from gaining another handler
            // with each test.
            m_oae.OAEUpdates += m_events.Add;
        }

        [TearDown]
        public void TearDown()
        {
            if (m_oae.IsTransactionInProgress())
                m_oae.AbortTransaction();
            // Waits up to 10 s for the transaction to end before the fingers are deleted.
            Pump(() => !m_oae.IsTransactionInProgress());
            m_oae.OAEUpdates -= m_events.Add;
            m_oae.DeleteFingerprint(User, Domain, 0, false, null);
            // A null person with EFI_NONE leaves no finger on the sensor for the next test.
            IAFSSClient.PlaceFinger(null, eFingerIndex.EFI_NONE);
        }

        /// <summary>Runs the dispatcher of this thread, where COAE hands its events, until done or 10 s.</summary>
        private static bool Pump(Func<bool> done)
        {
            // Each pass pushes a frame and queues a Background-priority callback that ends it.
            // PushFrame therefore returns once higher-priority queued work, such as the engine's
            // events, has run. The 20 ms sleep stops the loop from spinning, and the method
            // returns the condition's final value, which is false on timeout.
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f => ((DispatcherFrame)f).Continue = false), frame);
                Dispatcher.PushFrame(frame);
                Thread.Sleep(20);
            }
            return done();
        }

        private OAEEvent WaitFor(eOAEEventType type)
        {
            // Fails with the event type named if it never arrives. Otherwise it returns the first
            // event of that type, so the list must be cleared when an earlier one could match.
            Assert.IsTrue(Pump(() => m_events.Any(e => e.EventType == type)), "no " + type);
            return m_events.First(e => e.EventType == type);
        }

        private FingerTemplate Enroll(string person, eFingerType finger, List<FingerTemplate> enrolled)
        {
            // The finger type is cast to the sensor's finger index, so the two enums must share
            // their numeric values.
            IAFSSClient.PlaceFinger(person, (eFingerIndex)finger);
            m_oae.StartEnrollTransaction(finger, User, Domain, "secret", enrolled);
            FingerTemplate template = ((OAEEnrollmentEvent)WaitFor(eOAEEventType.OAE_Event_EnrollmentSuccessful)).FingerTemplate;
            // Waits for the transaction to end after success, so the next start does not find it
            // still running.
            Assert.IsTrue(Pump(() => !m_oae.IsTransactionInProgress()));
            return template;
        }

        /// <summary>Enrolls the finger and keeps it, with the password, in the sensor's store, as 004's import does for this sensor.</summary>
        private FingerTemplate EnrollIntoSensor(string person, eFingerType finger)
        {
            FingerTemplate template = Enroll(person, finger, new List<FingerTemplate>());
            Assert.AreEqual(1, m_oae.ImportFingerprintDataToFlash(new List<FingerTemplate> { template }, User, Domain, "secret"));
            // Clears the enrollment's events so the caller's waits see only later ones.
            m_events.Clear();
            return template;
        }

        private static string Decrypt(byte[] data, string key, string iv)
        {
            byte[] plain;
            // Fails the test if decryption fails. The plaintext bytes are read as UTF-16
            // (Encoding.Unicode).
            Assert.IsTrue(new CAesEncrypt().DecryptByteFromByte(data, key, iv, out plain));
            return Encoding.Unicode.GetString(plain);
        }

        [Test]
        public void InitializeConnectsTheSensorAndItsRemovalIsReported()
        {
            bool secure, init, flash, corrupt;
            int id;
            Assert.IsTrue(m_oae.IsSensorConnected());
            Assert.IsTrue(m_oae.GetSensorAllProperty(out secure, out init, out id, out flash, out corrupt));
            // The sensor must report initialized and flash, and neither secure nor corrupt.
            Assert.IsTrue(init && flash && !secure && !corrupt);
            Assert.AreEqual(0x2550, id);

            List<OAEEvent> status = new List<OAEEvent>();
            m_oae.SensorStatusUpdates += status.Add;
            // The status list is checked with no pumping, so removal and then detection must have
            // been raised during these two assignments.
            IAFSSClient.SensorAttached = false;
            IAFSSClient.SensorAttached = true;
            m_oae.SensorStatusUpdates -= status.Add;
            CollectionAssert.AreEqual(new[] { eOAEEventType.OAE_Event_SensorRemoved, eOAEEventType.OAE_Event_SensorDetected }, status.Select(e => e.EventType));
        }

        [Test]
        public void EnrollReportsEachSwipeAndGivesBackTheTemplate()
        {
            FingerTemplate template = Enroll("alice", eFingerType.FINGER_RIGHT_INDEX, new List<FingerTemplate>());
            Assert.AreEqual(eFingerType.FINGER_RIGHT_INDEX, template.FingerType);
            // The user id is read back by decoding its UTF-8 bytes as UTF-16. It must begin with
            // the name, a backslash, then the domain.
            StringAssert.StartsWith(User + "\\" + Domain, Encoding.Unicode.GetString(Encoding.UTF8.GetBytes(template.UserID)));
            // One enrollment yields three good swipes, and OperationStarted is the first event.
            Assert.AreEqual(3, m_events.Count(e => e.EventType == eOAEEventType.OAE_Event_GoodSwipe));
            Assert.AreEqual(eOAEEventType.OAE_Event_OperationStarted, m_events[0].EventType);
        }

        [Test]
        public void EnrollOfAnEnrolledFingerIsADuplicateAndGoesOnForAnother()
        {
            FingerTemplate first = Enroll("alice", eFingerType.FINGER_RIGHT_INDEX, new List<FingerTemplate>());
            m_events.Clear();
            // The already enrolled right index is placed while the left index is being enrolled.
            // The engine reports a duplicate and keeps going, then accepts the left index once it
            // is placed.
            IAFSSClient.PlaceFinger("alice", eFingerIndex.FINGER_INDEX_RIGHT_INDEX);
            m_oae.StartEnrollTransaction(eFingerType.FINGER_LEFT_INDEX, User, Domain, "secret", new List<FingerTemplate> { first });
            WaitFor(eOAEEventType.OAE_Event_Duplicate_Enrollment);
            Assert.IsTrue(m_oae.IsEnrollmentInProgress());

            IAFSSClient.PlaceFinger("alice", eFingerIndex.FINGER_INDEX_LEFT_INDEX);
            FingerTemplate second = ((OAEEnrollmentEvent)WaitFor(eOAEEventType.OAE_Event_EnrollmentSuccessful)).FingerTemplate;
            Assert.AreEqual(eFingerType.FINGER_LEFT_INDEX, second.FingerType);
            CollectionAssert.AreNotEqual(first.TemplateData, second.TemplateData);
        }

        [Test]
        public void IdentifyFindsTheEnrolledFingerWithTheUsersCredentials()
        {
            // The custom id value is set for this test only and removed in finally, so the other
            // tests run without it.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\RenviNia\SyraRia"))
                key.SetValue("CustomId", 1, RegistryValueKind.DWord);
            try
            {
                // With custom id 1 the enrollment itself keeps the finger, with the password, in the sensor's store.
                FingerTemplate template = Enroll("alice", eFingerType.FINGER_RIGHT_INDEX, new List<FingerTemplate>());
                m_events.Clear();
                // A 16-character key and an 8-character IV, passed to the authentication and
                // reused below to decrypt its results.
                string strKey = "0123456789abcdef", strIV = "01234567";
                m_oae.StartAuthenticationTransaction(new List<FingerTemplate> { template }, 50, false, strKey, strIV);

                OAEAuthenticationEvent found = (OAEAuthenticationEvent)WaitFor(eOAEEventType.OAE_Event_AuthenticationSuccessful);
                Assert.AreEqual(eFingerType.FINGER_RIGHT_INDEX, found.AuthenticatedUserFinger);
                // Name, domain and password arrive encrypted with the key and IV given above.
                Assert.AreEqual(User, Decrypt(found.UserName, strKey, strIV));
                Assert.AreEqual(Domain, Decrypt(found.DomainName, strKey, strIV));
                Assert.AreEqual("secret", Decrypt(found.Password, strKey, strIV));
            }
            finally
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\RenviNia\SyraRia"))
                    key.DeleteValue("CustomId");
            }
        }

        [Test]
        public void IdentifyOfAnUnknownFingerFindsNoOneUntilAborted()
        {
            FingerTemplate template = EnrollIntoSensor("alice", eFingerType.FINGER_RIGHT_INDEX);
            // Another person's finger is placed. Identify reports no match, keeps running until
            // aborted, and then ends in AuthenticationFailure.
            IAFSSClient.PlaceFinger("bob", eFingerIndex.FINGER_INDEX_RIGHT_INDEX);
            m_oae.StartAuthenticationTransaction(new List<FingerTemplate> { template }, 50, false, "0123456789abcdef", "01234567");

            WaitFor(eOAEEventType.OAE_Event_OperationNoMatch);
            Assert.IsTrue(m_oae.IsAuthenticationInProgress());
            m_oae.AbortTransaction();
            WaitFor(eOAEEventType.OAE_Event_AuthenticationFailure);
            Assert.IsFalse(m_events.Any(e => e.EventType == eOAEEventType.OAE_Event_AuthenticationSuccessful));
        }

        [Test]
        public void AbortStopsARunningEnrollment()
        {
            // No finger is on the sensor after TearDown, so the enrollment waits at BeginSample
            // until it is aborted.
            m_oae.StartEnrollTransaction(eFingerType.FINGER_RIGHT_THUMB, User, Domain, "secret", new List<FingerTemplate>());
            WaitFor(eOAEEventType.OAE_Event_BeginSample);
            Assert.IsTrue(m_oae.IsEnrollmentInProgress());
            m_oae.AbortTransaction();
            WaitFor(eOAEEventType.OAE_Event_EnrollmentFailure);
            Assert.IsTrue(Pump(() => !m_oae.IsTransactionInProgress()));
        }

        [Test]
        public void EnrolledFingersAreListedAndOneIsDeleted()
        {
            EnrollIntoSensor("alice", eFingerType.FINGER_RIGHT_INDEX);
            EnrollIntoSensor("alice", eFingerType.FINGER_LEFT_THUMB);

            List<UserInfo> users;
            // Both fingers enrolled into the sensor must be listed for this account.
            Assert.IsTrue(m_oae.GetAllEnrolledUserFingerInfo(out users, false));
            CollectionAssert.AreEquivalent(new[] { eFingerType.FINGER_RIGHT_INDEX, eFingerType.FINGER_LEFT_THUMB }, users.Single(u => u.UserName == User && u.DomainName == Domain).FingerIndexList);

            // Deletes only the right index by its int value, which leaves the left thumb as the
            // single finger.
            Assert.IsTrue(m_oae.DeleteFingerprint(User, Domain, (int)eFingerType.FINGER_RIGHT_INDEX, false, null));
            int[] fingers;
            int count;
            Assert.IsTrue(m_oae.GetEnrolledUserFingerInfo(User, Domain, false, out fingers, out count));
            Assert.AreEqual(1, count);
            Assert.AreEqual((int)eFingerType.FINGER_LEFT_THUMB, fingers[0]);
        }

        [Test]
        public void UpdatePasswordChangesTheStoredPassword()
        {
            EnrollIntoSensor("alice", eFingerType.FINGER_RIGHT_INDEX);
            // The new password must be what the sensor's stored blob then holds.
            Assert.IsTrue(m_oae.UpdatePassword(User, Domain, "changed", false));
            string password;
            Assert.IsTrue(m_oae.GetPasswordFromBlobData(User, Domain, out password));
            Assert.AreEqual("changed", password);
        }

        [Test]
        public void UpdatePasswordOfAUserWithNoFingerInTheSensorStoresNothing()
        {
            EnrollIntoSensor("alice", eFingerType.FINGER_RIGHT_INDEX);
            // Fails for an account with no finger in the sensor's store, even while another
            // account has one.
            Assert.IsFalse(m_oae.UpdatePassword("nobody", Domain, "changed", false));
        }
    }
}
