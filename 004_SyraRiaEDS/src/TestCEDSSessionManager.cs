/*
 * Tests CEDSSessionManager.GetUser through TestableSessionMgr, whose public constructor reaches
 * the protected one that GetInstance otherwise hides. A new manager is built before each test.
 */
using NUnit.Framework;

using SyraRia.OAE;
using SyraRia.EDS;


namespace SyraRia.EDS
{
    [TestFixture]
    public class TestCEDSSessionManager
    {
        #region Members

        TestableSessionMgr m_objSessionMgr;

        #endregion

        [SetUp]
        public void Init()
        {
            m_objSessionMgr = new TestableSessionMgr();
        }

        [Test]
        public void TestGetUser()
        {
            int iExpectedReturn = 0;
            int iCommitedReturn = 0;
            EDSUser objUser;

            // An empty user name fails IsValid, so unless the persistence manager returns a stored
            // user, GetUser returns 0 with a null user.
            iCommitedReturn = m_objSessionMgr.GetUser("", "testdomain", out objUser);
            Assert.AreEqual(0, iCommitedReturn);
            Assert.AreEqual(null, objUser);

            EDSUser objNewUser;
            iExpectedReturn = m_objSessionMgr.GetUser("testuser", "testdomain", out objNewUser);
            Assert.AreEqual("testuser", objNewUser.Name);
            Assert.AreEqual("testdomain", objNewUser.Domain);
            Assert.AreEqual(1, objNewUser.WinLogOnStatus);

            EDSUser objNewUser2;
            // An empty domain fails IsValid in the same way as an empty name.
            iExpectedReturn = m_objSessionMgr.GetUser("otheruser","", out objNewUser2);
            Assert.AreEqual(0, iExpectedReturn);
            Assert.AreEqual(null, objNewUser2);
        }
    }
}
