/*
 * NUnit fixture for a user's finger store. Each test adds FingerTemplate objects filled with 1000
 * random bytes and checks the integer results, where 1 means success and 0 means a refusal or
 * miss. The tests cover adding fingers, reading them back and deleting them by eFingerType, and
 * check that the hash code follows both the name and the set of fingers.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using NUnit.Framework;

using SyraRia.OAE.Domain;

namespace SyraRia.EDS
{
    /// <summary>
    /// Unit test class for EDSUser class
    /// </summary>
    [TestFixture]
    public class TestEDSUser
    {
        // Field values
        private EDSUser m_objTestUser;
        /// <summary>
        /// Shared by every test in the fixture, so template bytes differ on each run; tests only
        /// compare data they generated themselves.
        /// </summary>
        System.Random m_objRandomGen = new Random();

        #region Common

        // Init
        [SetUp]
        public void Init()
        {
            // Recreated before every test, so fingers added in one test never carry into the next.
            m_objTestUser = new EDSUser();
        }
        #endregion

        #region Tests

        /// <summary>
        /// Test the AddFinger() method on EDSUser() object.
        /// </summary>
        [Test]
        public void TestAddFinger()
        { Assert.Throws<ArgumentException>(() => {
            // Everything below runs inside Assert.Throws, so the test passes only when some call
            // in this block throws ArgumentException; statements after that call are skipped, and
            // a failing AreEqual raises a different exception and fails the test.
            int nRetVal;

			byte[] btFingerData = new byte[1000];
			m_objRandomGen.NextBytes(btFingerData);
			FingerTemplate objAlphaFinger = new FingerTemplate(
														btFingerData, 
														@"ez\alpha", 
														eFingerType.FINGER_LEFT_INDEX,
														1
														);
            
            nRetVal = m_objTestUser.AddFinger(objAlphaFinger);

            Assert.AreEqual(1, nRetVal);

			FingerTemplate objBravoFinger = new FingerTemplate(
														new byte[1000], 
														@"ez\bravo", 
														eFingerType.FINGER_LEFT_INDEX,
														1
														);

            // Uses the same FINGER_LEFT_INDEX type as the template already held, and this second
            // add is expected to return 0.
            nRetVal = m_objTestUser.AddFinger(objBravoFinger);

            Assert.AreEqual(0, nRetVal);

			FingerTemplate objCharlieFinger = new FingerTemplate(
														new byte[1000], 
														@"ez\charlie", 
														eFingerType.FINGER_ALL_FINGERS,
														2
														);

            // FINGER_ALL_FINGERS is also expected to be refused with 0 when added as a template.
            nRetVal = m_objTestUser.AddFinger(objCharlieFinger);

            Assert.AreEqual(0, nRetVal);
        }); }

       /// <summary>
        /// Method to Test the GetFinger() method.
        /// </summary>
        [Test]
        public void TestGetFinger()
        {
            int nRetVal;
            FingerTemplate objFinger;

            // No fingers have been added yet, so the lookup must return 0 and leave the out value
            // null.
            nRetVal = m_objTestUser.GetFinger(eFingerType.FINGER_RIGHT_THUMB, out objFinger);

            Assert.AreEqual(0, nRetVal); // function should fail
            Assert.AreEqual(null, objFinger);

            // add a finger for testing
            byte[] fingerData = new byte[1000];
            m_objRandomGen.NextBytes(fingerData);
			FingerTemplate objUserFinger = new FingerTemplate(
														fingerData,
														@"ez\testuser",
														eFingerType.FINGER_RIGHT_THUMB,
														1
														);
			m_objTestUser.AddFinger(objUserFinger);

            nRetVal = m_objTestUser.GetFinger(eFingerType.FINGER_RIGHT_THUMB, out objFinger);

            Assert.AreEqual(1, nRetVal); // function should return success
            Assert.AreNotEqual(null, objFinger);
            // NUnit compares arrays element by element here, so this checks that the stored
            // template holds the same bytes that were added.
            Assert.AreEqual(fingerData, objFinger.TemplateData);
        }

		/// <summary>
		/// Test the DeleteFinger() method on EDSUser() object.
		/// </summary>
		[Test]
		public void TestDeleteFinger()
		{
			int nRetVal;

			// add some fingers 
			byte[] btDummyData = new byte[1000];
			m_objRandomGen.NextBytes(btDummyData);
			FingerTemplate objUserFinger = new FingerTemplate(
														btDummyData,
														@"ez\myuser",
														eFingerType.FINGER_RIGHT_THUMB,
														1
														);
			m_objTestUser.AddFinger(objUserFinger);

			byte[] objCompFingerData = new byte[1000];
			m_objRandomGen.NextBytes(objCompFingerData);
			FingerTemplate objCompFinger = new FingerTemplate(
														objCompFingerData,
														@"ez\computer",
														eFingerType.FINGER_LEFT_THUMB,
														1
														);
			m_objTestUser.AddFinger(objCompFinger);

			byte[] objTestFingerData = new byte[1000];
			m_objRandomGen.NextBytes(objTestFingerData);
			FingerTemplate objTestFinger = new FingerTemplate(
														objTestFingerData,
														@"ez\test",
														eFingerType.FINGER_RIGHT_INDEX,
														1
														);
			m_objTestUser.AddFinger(objTestFinger);
		
			// The user holds three fingers of distinct types, so deleting the right index is
			// expected to return 1.
			nRetVal = m_objTestUser.DeleteFinger(eFingerType.FINGER_RIGHT_INDEX);

			Assert.AreEqual(1, nRetVal);

			// DeleteFinger is expected to return 0 for FINGER_ALL_FINGERS even though two fingers
			// remain.
			nRetVal = m_objTestUser.DeleteFinger(eFingerType.FINGER_ALL_FINGERS);

			Assert.AreEqual(0, nRetVal); 
		}

		[Test]
		public void TestGetHashCode()
		{
			m_objTestUser.Name = "alpha";
			m_objTestUser.Password = "pass";
			m_objTestUser.WinLogOnStatus = 1;
			m_objTestUser.Domain = "ez";
			int nOriginalCode = m_objTestUser.GetHashCode();

			m_objTestUser.Name = "bravo";
			Assert.AreNotEqual(nOriginalCode, m_objTestUser.GetHashCode());

			// The baseline is taken again after the name change, so the next check measures only
			// the effect of adding a finger.
			nOriginalCode = m_objTestUser.GetHashCode();
			byte[] btFingerData = new byte[1000];
			m_objRandomGen.NextBytes(btFingerData);
			FingerTemplate objFinger = new FingerTemplate(btFingerData,
														  @"ez\bravo",
														  eFingerType.FINGER_RIGHT_THUMB,
														  1);

			

			m_objTestUser.AddFinger(objFinger);
			Assert.AreNotEqual(nOriginalCode, m_objTestUser.GetHashCode());
		}

        #endregion
    }
}
