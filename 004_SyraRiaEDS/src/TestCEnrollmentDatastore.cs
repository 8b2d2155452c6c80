using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using NUnit.Framework;

using SyraRia.OAE.Domain;

namespace SyraRia.EDS
{
    /// <summary>
    /// Unit test class for CEnrollmentDatastore class. 
    /// </summary>
    [TestFixture]
    public class TestCEnrollmentDataStore
    {
        // Field values
        TestableEnrollmentDS m_EDSTestObject;
        System.Random  m_objRandomGen = new Random();

        #region Common

        // test Init
        [SetUp]
        public void Init()
        {
            // A fresh datastore per test; data committed by earlier tests may still be visible if
            // Commit writes to shared storage.
            m_EDSTestObject = new TestableEnrollmentDS();
        }

        // Checks that the parallel lists hold the given name and domain with the given status.
        private static void AssertUserStatus(string strNames, string strDomains, string strStatuses,
                                             string strName, string strDomain, string strStatus)
        {
            string[] astrNames = strNames.Split(';');
            string[] astrDomains = strDomains.Split(';');
            string[] astrStatuses = strStatuses.Split(';');
            Assert.AreEqual(astrNames.Length, astrDomains.Length);
            Assert.AreEqual(astrNames.Length, astrStatuses.Length);
            for (int i = 0; i < astrNames.Length; i++)
            {
                if (astrNames[i] == strName && astrDomains[i] == strDomain)
                {
                    Assert.AreEqual(strStatus, astrStatuses[i]);
                    return;
                }
            }
            Assert.Fail(strDomain + "\\" + strName + " not found in the status lists");
        }
        #endregion

        #region Singelton Support

        /// <summary>
        /// Method to Test GetInstance().
        /// </summary>
        [Test]
        public void TestGetInstance()
        {
            // Every call must hand back the same object; the three AreSame checks cover repeated
            // calls in any order.
            CEnrollmentDatastore p = CEnrollmentDatastore.GetInstance();
            CEnrollmentDatastore q = CEnrollmentDatastore.GetInstance();
            Assert.AreSame(p, q);

            CEnrollmentDatastore r = CEnrollmentDatastore.GetInstance();

            Assert.AreSame(r, p);
            Assert.AreSame(r, q);
        }
        #endregion

        #region Tests

        // test GetUser
        [Test]
        public void TestGetUser()
        {
            int nRetVal;
            EDSUser objUser;

            // Test empty or null cases
            nRetVal = m_EDSTestObject.GetUser("", "ez", out objUser);
            // A lookup with an empty name yields 0 and a null user rather than creating one.
            Assert.AreEqual(0, nRetVal); // User should be null
            Assert.AreEqual(null, objUser);

            // Test empty or null cases
            nRetVal = m_EDSTestObject.GetUser("alpha", "", out objUser);
            // An empty domain is treated like an empty name: 0 and no user.
            Assert.AreEqual(0, nRetVal); // User should be null
            Assert.AreEqual(null, objUser);

            // Test empty or null cases
            nRetVal = m_EDSTestObject.GetUser("alpha", null, out objUser);
            Assert.AreEqual(0, nRetVal); // User should be null
            Assert.AreEqual(null, objUser);

            // get "alpha" user
            nRetVal = m_EDSTestObject.GetUser("alpha", "testserver", out objUser);

            // An unknown name with a valid domain still returns 1 with a user carrying the given
            // name and domain.
            Assert.AreEqual(1, nRetVal); // return value should be 1
            Assert.AreNotEqual(null, objUser);
            Assert.AreEqual("alpha", objUser.Name);
            Assert.AreEqual("testserver", objUser.Domain);

            // get "bravo" user
            nRetVal = m_EDSTestObject.GetUser("bravo", "ez", out objUser);

            Assert.AreEqual(1, nRetVal); // return value should be 1
            Assert.AreNotEqual(null, objUser);
            Assert.AreEqual("bravo", objUser.Name);
            Assert.AreEqual("ez", objUser.Domain);

            // Subsequent get
            nRetVal = m_EDSTestObject.GetUser("bravo", "ez", out objUser);

            // A second lookup of the same user must also succeed, so GetUser is repeatable.
            Assert.AreEqual(1, nRetVal); // return value should be 1
            Assert.AreNotEqual(null, objUser);
        }

        // test Commit
        [Test]
        public void TestCommit()
        {
			EDSUser objEDSUserBravo;
			// GetUser hands back a live object; changes to it are what Commit is expected to save.
			m_EDSTestObject.GetUser("bravo", "domain", out objEDSUserBravo);

			objEDSUserBravo.Password = "test";
			objEDSUserBravo.WinLogOnStatus = 0;
			
			m_EDSTestObject.Commit();

			EDSUser objEDSUserAlpha;
			m_EDSTestObject.GetUser("alpha", "microsoft", out objEDSUserAlpha);

			m_EDSTestObject.Commit();

            // get "alpha" user
            EDSUser objTestUser;
            m_EDSTestObject.GetUser("alpha", "testserver", out objTestUser);

			Assert.AreEqual("alpha", objTestUser.Name);
			Assert.AreEqual("testserver", objTestUser.Domain);
			// Expects status 1 even though nothing set it for this name and domain, so this relies
			// on the stored state or default for a new user.
			Assert.AreEqual(1, objTestUser.WinLogOnStatus);
		}

        /// <summary>
        /// The method tests the GetAllUsersInfo().
        /// </summary>
        [Test]
        public void TestGetAllUserInfo()
        {
            int nRetVal;
            EDSUser objTestUser;

			EDSUser objEDSUserAlpha;
			m_EDSTestObject.GetUser("alpha", "ez", out objEDSUserAlpha);
			objEDSUserAlpha.Password = "hitman";
			objEDSUserAlpha.WinLogOnStatus = 0;
			m_EDSTestObject.Commit();

			EDSUser objEDSUserBravo;
			m_EDSTestObject.GetUser("bravo", "ez", out objEDSUserBravo);
			objEDSUserBravo.Password = "test";
			objEDSUserBravo.WinLogOnStatus = 0;
			m_EDSTestObject.Commit();

			// Only needed to satisfy the out parameter of the collection lookup; its value is not
			// checked.
			bool bContains = false; // dummy date never used

			EDSUserCollection objUsers;

            // get collection
            nRetVal = m_EDSTestObject.GetAllUsersInfo(out objUsers);

            // GetAllUsersInfo returns 1 once users have been committed.
            Assert.AreEqual(1, nRetVal);

            // now get the client
             nRetVal = objUsers.GetUser("alpha", "ez", out objTestUser, out bContains);

            Assert.AreEqual(1, nRetVal);
			Assert.AreEqual("alpha", objTestUser.Name);
			Assert.AreEqual("ez", objTestUser.Domain);
            // Password and status must survive Commit and reload unchanged.
            Assert.AreEqual("hitman", objTestUser.Password);
            Assert.AreEqual(0, objTestUser.WinLogOnStatus);


			EDSUser objECKUser;

            // now get the client
            nRetVal = objUsers.GetUser("bravo", "ez", out objECKUser, out bContains);

            Assert.AreEqual(1, nRetVal);
			Assert.AreEqual("bravo", objECKUser.Name);
			Assert.AreEqual("ez", objECKUser.Domain);
            Assert.AreEqual("test", objECKUser.Password);
			Assert.AreEqual(0, objECKUser.WinLogOnStatus);

			EDSUser objUnknownUser;
			//user was never saved to database

            // now get the client
			nRetVal = objUsers.GetUser("delta", "testserver", out objUnknownUser, out bContains);

			Assert.AreEqual(0, nRetVal);
			Assert.AreEqual(null, objUnknownUser);
        }

		/// <summary>
		/// Method to Test the IsUserEnrolled() method.
		/// </summary>
		[Test]
		public void TestIsUserEnrolled()
		{
			int nRetVal;

			EDSUser objTestUser;
			// The user gets a finger before Commit so that the enrolment check below has something
			// to find.
			m_EDSTestObject.GetUser("user", "domain", out objTestUser);
			objTestUser.Password = "test";
			objTestUser.WinLogOnStatus = 1;

			byte[] btFingerData = new byte[1000];
			m_objRandomGen.NextBytes(btFingerData);
			FingerTemplate objFinger = new FingerTemplate(btFingerData,
														  @"ez\bravo",
														  eFingerType.FINGER_RIGHT_THUMB,
														  1);

			// commit user with finger
			objTestUser.AddFinger(objFinger);
			m_EDSTestObject.Commit();

			// Should return 1
			nRetVal = m_EDSTestObject.IsUserEnrolled("user", "domain");
			Assert.AreEqual(1, nRetVal);

			// Should return 0
			nRetVal = m_EDSTestObject.IsUserEnrolled("foxtrot", "test");
			// A name and domain never stored reports not enrolled with 0.
			Assert.AreEqual(0, nRetVal);
		}

        /// <summary>
        /// The method tests the GetUsersWinLogOnStatus().
        /// </summary>
        [Test]
        public void TestUsersWinLogOnStatus()
        {
            // dummy data
            byte[] btFingerData = new byte[1000];
            m_objRandomGen.NextBytes(btFingerData);

			EDSUser objEDSUserAlpha;
			// get "alpha" user
			m_EDSTestObject.GetUser("alpha", "ez", out objEDSUserAlpha);

			// set credentials
			objEDSUserAlpha.Password = "hitman";
			objEDSUserAlpha.WinLogOnStatus = 0;
			FingerTemplate objFinger = new FingerTemplate(btFingerData,
														  @"ez\alpha",
														  eFingerType.FINGER_RIGHT_THUMB,
														  1);

            // add finger
			objEDSUserAlpha.AddFinger(objFinger);
            m_EDSTestObject.Commit();

            // test alternate operations
			EDSUser objBravo;
			// get "bravo" user
			m_EDSTestObject.GetUser("bravo", "SERVER", out objBravo);
			
			
			// set credentials
			objBravo.Password = "NEW";
			objBravo.WinLogOnStatus = 1;
            FingerTemplate bravoFinger = new FingerTemplate(btFingerData,
                                                          @"SERVER\bravo",
                                                          eFingerType.FINGER_RIGHT_THUMB,
                                                          1);
            // add finger
            objBravo.AddFinger(bravoFinger);
            m_EDSTestObject.Commit();

            // commit and save finger without winlogon status
			EDSUser objEDSUserEcho;
			// get "echo" user
			m_EDSTestObject.GetUser("echo", "testserver", out objEDSUserEcho);


			// set credentials
			objEDSUserEcho.Password = "test";
			objEDSUserEcho.WinLogOnStatus = 0;
			FingerTemplate echoFinger = new FingerTemplate(btFingerData,
														  @"testserver\echo",
														  eFingerType.FINGER_RIGHT_THUMB,
														  1);

			// add finger
			objEDSUserEcho.AddFinger(echoFinger);
            m_EDSTestObject.Commit();

            // get
			string strUserName = "";
			string strUserDomain = "";
			string strUserStatus = "";

            // The three outputs are parallel lists, each entry ending in ';', in the same order
            // across all three.
            int nRetVal = m_EDSTestObject.GetUsersWinLogOnStatus(ref strUserName, ref strUserDomain, ref strUserStatus);

            // make sure no error
            Assert.AreEqual(1, nRetVal);

            // compare the results with the entered data
			AssertUserStatus(strUserName, strUserDomain, strUserStatus, "alpha", "ez", "0");
			AssertUserStatus(strUserName, strUserDomain, strUserStatus, "bravo", "SERVER", "1");
            // Status per user committed here: alpha 0, bravo 1, echo 0.
            AssertUserStatus(strUserName, strUserDomain, strUserStatus, "echo", "testserver", "0");
        }

        #endregion
    }
}
