/*
 * Drives enrollment through the module singleton with a finger placed on the sensor, and collects
 * every update event's code and text. Events reach this thread's dispatcher, so the tests pump it
 * while they wait. SetUp clears the datastore and subscribes. TearDown aborts, waits for the
 * transaction to end, lifts the finger and clears the logs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using AuthenTec.DotNetClientLib;
using NUnit.Framework;
using SyraRia.EDS;
using SyraRia.ENRL;
using SyraRia.OAE;
using SyraRia.OAE.Domain;

namespace SyraRia.Tests.ENRL
{
    /// <summary>Enrollment as the suite's host calls it, on the sensor stand-in and the datastore.</summary>
    [TestFixture]
    public class CEnrollmentModuleTests
    {
        private static readonly string User = Environment.UserName, Domain = Environment.UserDomainName;
        /// <summary>
        /// Codes and "text:data" strings in order of arrival. Tests clear the codes before each
        /// enrollment, so waits see only new events.
        /// </summary>
        private readonly List<int> m_codes = new List<int>();
        private readonly List<string> m_texts = new List<string>();
        private CEnrollmentModule m_module;

        [SetUp]
        public void SetUp()
        {
            CEnrollmentDatastore.GetInstance().DeleteAllUser();
            m_module = CEnrollmentModule.GetInstance();
            // The module is a singleton, so TearDown must remove this handler, or handlers would
            // pile up from one test to the next.
            m_module.EnrollmentUpdateEvent += OnUpdate;
        }

        [TearDown]
        public void TearDown()
        {
            m_module.AbortEnrollment();
            Pump(() => !COAE.GetInstance().IsTransactionInProgress());
            // After a short wait, one more pump delivers events queued as the transaction ended.
            // They reach the handler before it is removed and the logs are cleared, so they do not
            // leak into the next test.
            Thread.Sleep(100);
            Pump(() => true);
            m_module.EnrollmentUpdateEvent -= OnUpdate;
            IAFSSClient.PlaceFinger(null, eFingerIndex.EFI_NONE);
            m_codes.Clear();
            m_texts.Clear();
        }

        private void OnUpdate(int code, string text, int data, string custom)
        {
            m_codes.Add(code);
            m_texts.Add(text + ":" + data);
        }

        /// <summary>Runs this thread's dispatcher, where the engine hands its events, at least once and until done or 10 s.</summary>
        private static bool Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                DispatcherFrame frame = new DispatcherFrame();
                // The Background-priority callback ends the frame, so PushFrame first runs the
                // queued work of higher priority. The do-while runs at least one round, so Pump(()
                // => true) is a single pass.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f => ((DispatcherFrame)f).Continue = false), frame);
                Dispatcher.PushFrame(frame);
                Thread.Sleep(20);
            } while (!done() && watch.ElapsedMilliseconds < 10000);
            // Returns the last check, so callers assert on a timeout instead of hanging.
            return done();
        }

        private void WaitFor(enumEnrollmentUpdateCodes code)
        {
            // The failure message lists every code seen, to show what came instead.
            Assert.IsTrue(Pump(() => m_codes.Contains((int)code)), "no " + code + " in " + string.Join(",", m_codes));
        }

        private void Enroll(string person, eFingerType finger)
        {
            m_codes.Clear();
            // Casting eFingerType to eFingerIndex counts on both types numbering fingers the same
            // way.
            IAFSSClient.PlaceFinger(person, (eFingerIndex)finger);
            m_module.StartEnrollment(User, Domain, (int)finger, "secret");
            WaitFor(enumEnrollmentUpdateCodes.Success);
            // Waits for the transaction to end, so the next start does not begin inside it.
            Assert.IsTrue(Pump(() => !COAE.GetInstance().IsTransactionInProgress()));
        }

        private static int[] Enrolled()
        {
            int[] fingers;
            int count = CEnrollmentModule.GetInstance().GetEnrolledFingerIDs(User, Domain, out fingers);
            // Only the first count entries of the array are taken.
            return fingers.Take(count).ToArray();
        }

        [Test]
        public void EnrollReportsProgressStoresTheFingerWithThePasswordAndRefusesItTwice()
        {
            Enroll("alice", eFingerType.FINGER_RIGHT_INDEX);
            // Both codes must appear among those reported; their order is not checked.
            CollectionAssert.IsSubsetOf(new[] { 2, 4 }, m_codes);
            Assert.AreEqual("Setup Complete...:" + (int)eFingerType.FINGER_RIGHT_INDEX, m_texts.Last());

            EDSUser user;
            FingerTemplate template;
            Assert.AreEqual(1, CEnrollmentDatastore.GetInstance().GetUser(User, Domain, out user));
            Assert.AreEqual(1, user.GetFinger(eFingerType.FINGER_RIGHT_INDEX, out template));
            Assert.AreEqual("secret", user.Password);

            m_codes.Clear();
            m_module.StartEnrollment(User, Domain, (int)eFingerType.FINGER_RIGHT_INDEX, "secret");
            // Checked without pumping, so the single Failure event is raised during the
            // StartEnrollment call itself.
            CollectionAssert.AreEqual(new[] { (int)enumEnrollmentUpdateCodes.Failure }, m_codes);
            StringAssert.Contains("Already Enrolled", m_texts.Last());
        }

        [Test]
        public void AnEnrolledFingerSwipedForAnotherIsReportedAsDuplicated()
        {
            Enroll("alice", eFingerType.FINGER_RIGHT_INDEX);
            m_codes.Clear();
            IAFSSClient.PlaceFinger("alice", eFingerIndex.FINGER_INDEX_RIGHT_INDEX);
            // The finger already enrolled as right index is swiped while the left index is being
            // enrolled.
            m_module.StartEnrollment(User, Domain, (int)eFingerType.FINGER_LEFT_INDEX, "secret");
            WaitFor(enumEnrollmentUpdateCodes.FingerDuplicated);
            CollectionAssert.Contains(m_texts, "Finger already enrolled...:16");
        }

        [Test]
        public void AbortEndsTheEnrollmentAndRestartRunsItAgain()
        {
            // No finger is placed, so the enrollment stays in progress until it is aborted.
            m_module.StartEnrollment(User, Domain, (int)eFingerType.FINGER_RIGHT_THUMB, "secret");
            Assert.IsTrue(Pump(() => COAE.GetInstance().IsEnrollmentInProgress()));
            m_module.AbortEnrollment();
            // The abort reports a code of zero or less, and it ends the transaction without
            // storing anything.
            Assert.IsTrue(Pump(() => m_codes.Any(c => c <= 0) && !COAE.GetInstance().IsTransactionInProgress()));
            CollectionAssert.IsEmpty(Enrolled());

            m_codes.Clear();
            m_module.StartEnrollment(User, Domain, (int)eFingerType.FINGER_RIGHT_THUMB, "secret");
            Assert.IsTrue(Pump(() => COAE.GetInstance().IsEnrollmentInProgress()));
            m_module.RestartEnrollment(User, Domain, (int)eFingerType.FINGER_RIGHT_THUMB, "secret");
            // The finger is placed after the restart, and it completes the enrollment started
            // again.
            IAFSSClient.PlaceFinger("alice", eFingerIndex.FINGER_INDEX_RIGHT_THUMB);
            WaitFor(enumEnrollmentUpdateCodes.Success);
            CollectionAssert.AreEqual(new[] { (int)eFingerType.FINGER_RIGHT_THUMB }, Enrolled());
        }

        [Test]
        public void EnrolledFingerIdsAndUsersAreListed()
        {
            Enroll("alice", eFingerType.FINGER_RIGHT_INDEX);
            Enroll("alice", eFingerType.FINGER_LEFT_THUMB);
            CollectionAssert.AreEquivalent(new[] { (int)eFingerType.FINGER_RIGHT_INDEX, (int)eFingerType.FINGER_LEFT_THUMB }, Enrolled());

            UserDomain[] users;
            Assert.AreEqual(1, m_module.GetEnrolledUsers(out users));
            Assert.AreEqual(User + "\\" + Domain, users[0].UserName + "\\" + users[0].DomainName);
        }

        [Test]
        public void DeletedFingersAndUsersAreGone()
        {
            Enroll("alice", eFingerType.FINGER_RIGHT_INDEX);
            Enroll("alice", eFingerType.FINGER_LEFT_THUMB);
            Enroll("alice", eFingerType.FINGER_LEFT_INDEX);
            Assert.IsTrue(m_module.DeleteEnrolledFinger(User, Domain, (int)eFingerType.FINGER_RIGHT_INDEX));
            // DeleteEnrolledFinger returns a bool, while RemoveEnrolledFinger returns 1 on
            // success.
            Assert.AreEqual(1, m_module.RemoveEnrolledFinger(User, Domain, (int)eFingerType.FINGER_LEFT_THUMB));
            CollectionAssert.AreEqual(new[] { (int)eFingerType.FINGER_LEFT_INDEX }, Enrolled());

            Enroll("alice", eFingerType.FINGER_RIGHT_INDEX);
            Assert.IsTrue(m_module.DeleteEnrolledUser(User, Domain));
            CollectionAssert.IsEmpty(Enrolled());
            // Deleting the user also removes its stored password, so the password check reports 0.
            Assert.AreEqual(0, m_module.IsUserPasswordProtected(User, Domain));

            Enroll("alice", eFingerType.FINGER_RIGHT_INDEX);
            Assert.IsTrue(m_module.DeleteAllEnrolledUser());
            CollectionAssert.IsEmpty(Enrolled());
        }
    }
}
