/*
 * Unit tests for CEDSPersistenceManager, run through TestablePersistenceMgr, a subclass that only
 * calls the base constructor; Init builds a new manager before each test. TestCommit expects valid
 * users to commit with result 1, and both a null user and an empty name to throw
 * ArgumentException. TestGetUser is marked Ignore because its results depend on what the store
 * already holds.
 */
using NUnit.Framework;

namespace SyraRia.EDS
{
    /// <summary>
    /// for unit testing only
    /// </summary>
    internal class TestablePersistenceMgr : CEDSPersistenceManager
    {
        public TestablePersistenceMgr()
            : base()
        {

        }
    }

    [TestFixture]
    public class TestCEDSPersistenceManager
    {
        private TestablePersistenceMgr m_objTestPersistenceMgr;

        [SetUp]
        public void Init()
        {
            m_objTestPersistenceMgr = new TestablePersistenceMgr();
        }

        [Test]
        public void TestCommit()
        { Assert.Throws<System.ArgumentException>(() => {
            // Same pattern as the collection test: the closing throw fires only if both invalid
            // commits threw, which Assert.Throws needs. If either returns normally, the test
            // fails.
            int nResult;
            int nExcep1 = 0;
            int nExcep2 = 0;

            EDSUser objUser = new EDSUser();
            objUser.Name = "viktor";
            objUser.Domain = "ez";
            objUser.Password = "test";
            objUser.WinLogOnStatus = 1;

            // add a valid new user
            nResult = this.m_objTestPersistenceMgr.Commit(objUser);
            Assert.AreEqual(1, nResult);

            // add another valid new user
            EDSUser objUser1 = new EDSUser();
            objUser1.Name = "anton";
            objUser1.Domain = "test";
            objUser1.Password = "hitman";
            objUser1.WinLogOnStatus = 0;
            nResult = this.m_objTestPersistenceMgr.Commit(objUser1);
            Assert.AreEqual(1, nResult);

            try
            {
                // invalid user
                nResult = this.m_objTestPersistenceMgr.Commit(null);
                // Runs only if Commit(null) returns instead of throwing.
                Assert.AreEqual(0, nResult);
            }
            catch (System.ArgumentException)
            {
                nExcep1 = 1;
            }

            EDSUser objUsr2 = new EDSUser();
            objUsr2.Name = "";
            objUsr2.Domain = "ez";
            objUsr2.Password = "test";
            objUsr2.WinLogOnStatus = 1;

            try
            {
                // invalid user
                nResult = this.m_objTestPersistenceMgr.Commit(objUsr2);
                Assert.AreEqual(0, nResult);
            }
            catch (System.ArgumentException)
            {
                nExcep2 = 1;
            }

            if (nExcep1 == 1 && nExcep2 == 1)
            {
                // now raise the exception
                throw new System.ArgumentException();
            }
        }); }

		[Test]
		[Ignore("Depends on what the store already holds")]
		public void TestGetUser()
		{
			int nResult;

			// check for non-existing user
            EDSUser objUsr;
            // Expects 0 and a null user for this account, which holds only if the store does not
            // already contain it.
            nResult = m_objTestPersistenceMgr.GetUser("hugo", "ez", out objUsr);
			Assert.AreEqual(0, nResult);
			Assert.AreEqual(null, objUsr);

			// check for empty user name
            EDSUser objUsr1;
			nResult = m_objTestPersistenceMgr.GetUser("", "ez", out objUsr1);
	        Assert.AreEqual(0, nResult);
			Assert.AreEqual(null, objUsr1);

			// add a user and get the same user name
			EDSUser objUser1 = new EDSUser();
			objUser1.Name = "felix";
			objUser1.Domain = "test";
			objUser1.Password = "test";
            objUser1.WinLogOnStatus = 0;
			m_objTestPersistenceMgr.Commit(objUser1);

			// now get the user
            EDSUser objUsr2;
			nResult = m_objTestPersistenceMgr.GetUser("felix", "test", out objUsr2);
			Assert.AreNotEqual(null, objUsr2);
			Assert.AreEqual("felix", objUsr2.Name);
			Assert.AreEqual("test", objUsr2.Domain);
			Assert.AreEqual("test", objUsr2.Password);
			Assert.AreEqual(0, objUsr2.WinLogOnStatus);
		}

        [Test]
        public void TestGetAllUsersInfo()
        {
            int intRet;

            EDSUserCollection objColl;
            // Expects 1 and a non-null collection whatever the store holds; the number of users is
            // not checked.
            intRet = this.m_objTestPersistenceMgr.GetAllUsersInfo(out objColl);
            Assert.AreEqual(1, intRet);

            Assert.AreNotEqual(null, objColl);
        }
    }
}
