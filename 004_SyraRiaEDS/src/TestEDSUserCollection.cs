/*
 * Unit tests for EDSUserCollection. Each runs against a collection that Init creates fresh,
 * because NUnit calls the [SetUp] method before every test, so no test sees users added by
 * another. The tests build EDSUser objects, give some of them one finger template each, add them,
 * and check what the collection's lookup and listing methods return. Their assertions fix
 * behaviour callers rely on: an empty name or domain is expected to throw ArgumentException,
 * adding a user whose name and domain are already present still returns 1, and the listing methods
 * keep users in insertion order.
 */
using SyraRia.OAE.Domain;
using NUnit.Framework;

namespace SyraRia.EDS
{
    [TestFixture]
    public class TestEDSUserCollection
    {
        private EDSUserCollection m_objTestUsrCollection;
        /// <summary>
        /// Created without a seed, so the template bytes differ between runs. The tests need only
        /// the arrays to be non-empty, which is all IsValidFinder checks of TemplateData.
        /// </summary>
        private System.Random m_objRandomGen = new System.Random();

        [SetUp]
        public void Init()
        {
            this.m_objTestUsrCollection = new EDSUserCollection();
        }

        [Test]
        public void TestAddUser()
        { Assert.Throws<System.ArgumentException>(() => {
            // Assert.Throws passes only if the lambda ends in ArgumentException. The two invalid
            // adds catch their own exceptions and set flags, and the closing throw fires only when
            // both are set. If either invalid add returns instead of throwing, the lambda ends
            // normally and the test fails.
            int intRet = 0;
            int nExcep1 = 0;
            int nExcep2 = 0;
            EDSUser objUsr = new EDSUser();
            objUsr.Name = "";
            objUsr.Domain = "EZ";
            objUsr.Password = "test";
            objUsr.WinLogOnStatus = 1;
            try
            {
                // invalid name
                intRet = this.m_objTestUsrCollection.AddUser(objUsr);
            }
            catch (System.ArgumentException)
            {
                // do NOT raise exception here
                nExcep1 = 1;
            }

            // This line also runs after the catch, where intRet is still its initial 0, so it
            // holds whether the first add returned 0 or threw.
            Assert.AreEqual(0, intRet);   // expected intRet is 0

            EDSUser objUsr1 = new EDSUser();
            objUsr1.Name = "hugo";
            objUsr1.Domain = "";
            objUsr1.Password = "tesT"; //checked case-sensitive here
            objUsr1.WinLogOnStatus = 0;

            try
            {
                // invalid domain
                intRet = this.m_objTestUsrCollection.AddUser(objUsr1);
                Assert.AreEqual(0, intRet);   // expected intRet is 0
            }
            catch (System.ArgumentException)
            {
                // do NOT raise exception here
                nExcep2 = 1;
            }

            EDSUser objUsr2 = new EDSUser();
            objUsr2.Name = "hugo";
            objUsr2.Domain = "ez";
            objUsr2.Password = "hitman";
            objUsr2.WinLogOnStatus = 1;
            // valid user
            intRet = this.m_objTestUsrCollection.AddUser(objUsr2);
            Assert.AreEqual(1, intRet);   // expected intRet is 1

            EDSUser objUsr3 = new EDSUser();
            objUsr3.Name = "hugo";
            objUsr3.Domain = "ez";
            objUsr3.Password = "test";
            objUsr3.WinLogOnStatus = 1;
            // valid user
            intRet = this.m_objTestUsrCollection.AddUser(objUsr3);
            // Same name and domain as the previous user with a different password, and still
            // expected to return 1, so a repeated add must not count as a failure.
            Assert.AreEqual(1, intRet);   // expected intRet is 1

            if (nExcep1 == 1 && nExcep2 == 1)
            {
                // now raise the exception
                throw new System.ArgumentException();
            }

        }); }

        [Test]
        public void TestGetUser()
        {
            int intRet;
            bool bIsUserSelected = false;
            EDSUser objUsr;

            // No user has been added yet in this test, so these lookups run against the empty
            // collection Init created.
            intRet = this.m_objTestUsrCollection.GetUser("", "ez", out objUsr, out bIsUserSelected);
            Assert.AreNotEqual(1, intRet);  // expected -INVALID_PARAMETER
            Assert.AreEqual(null, objUsr);

            EDSUser objUsr1;
            // The result of the empty-domain lookup is overwritten by the next call without being
            // checked; this test only requires the call to return.
            intRet = this.m_objTestUsrCollection.GetUser("hugo", "", out objUsr1, out bIsUserSelected);

            EDSUser objUsr2;
            intRet = this.m_objTestUsrCollection.GetUser("hugo", "test", out objUsr2, out bIsUserSelected);
            Assert.AreNotEqual(1, intRet);  // expected ERROR_USER_NOT_FOUND
            Assert.AreEqual(null, objUsr2);

            EDSUser objUsr3 = new EDSUser();
            objUsr3.Name = "marek";
            objUsr3.Domain = "test";
            objUsr3.Password = "best";
            objUsr3.WinLogOnStatus = 1;
            this.m_objTestUsrCollection.AddUser(objUsr3);
            EDSUser objUsr4;
            // The fields of the returned user are compared one by one, which does not show whether
            // it is the stored object or a copy.
            intRet = this.m_objTestUsrCollection.GetUser("marek", "test", out objUsr4, out bIsUserSelected);
            Assert.AreEqual(1, intRet);
            Assert.AreEqual("marek", objUsr4.Name);
            Assert.AreEqual("test", objUsr4.Domain);
            Assert.AreEqual("best", objUsr4.Password);
            Assert.AreEqual(1, objUsr4.WinLogOnStatus);
        }

        [Test]
        public void TestGetEnrolledUsersAndDomains()
        {
            // One random array is reused for all three templates. Each AddFinger succeeds because
            // the data is non-empty and no type is FINGER_ALL_FINGERS.
            byte[] tmpArray = new byte[1000];
            m_objRandomGen.NextBytes(tmpArray);

            EDSUser objEDSUser1 = new EDSUser();
            objEDSUser1.Name = "tobias";
            objEDSUser1.Domain = "ez";
            objEDSUser1.Password = "best";
            objEDSUser1.WinLogOnStatus = 1;
            FingerTemplate templRightRingFinger1 = new FingerTemplate(tmpArray, "ez\\tobias", eFingerType.FINGER_RIGHT_INDEX, 1);
            objEDSUser1.AddFinger(templRightRingFinger1);
            this.m_objTestUsrCollection.AddUser(objEDSUser1);

            EDSUser objEDSUser2 = new EDSUser();
            objEDSUser2.Name = "lennart";
            objEDSUser2.Domain = "test";
            objEDSUser2.Password = "hit";
            objEDSUser2.WinLogOnStatus = 0;
            FingerTemplate templRightIndexFinger2 = new FingerTemplate(tmpArray, "test\\lennart", eFingerType.FINGER_LEFT_PINKIE, 1);
            objEDSUser2.AddFinger(templRightIndexFinger2);
            this.m_objTestUsrCollection.AddUser(objEDSUser2);

            EDSUser objEDSUser3 = new EDSUser();
            objEDSUser3.Name = "gustav";
            objEDSUser3.Domain = "test";
            objEDSUser3.Password = "hit";
            objEDSUser3.WinLogOnStatus = 0;
            FingerTemplate templRightSmallFinger3 = new FingerTemplate(tmpArray, "test\\gustaaf", eFingerType.FINGER_RIGHT_RING, 1);
            objEDSUser3.AddFinger(templRightSmallFinger3);
            this.m_objTestUsrCollection.AddUser(objEDSUser3);

            System.Collections.ArrayList arrUsers;
            int intRet = this.m_objTestUsrCollection.GetEnrolledUsersAndDomains(out arrUsers);
            Assert.AreEqual(1, intRet);
            Assert.IsNotNull(arrUsers);
            // Only the first entry is checked. It must belong to the first user added, written as
            // name, a semicolon, then domain.
            Assert.AreEqual("tobias;ez", (string)arrUsers[0]);
        }

        [Test]
        public void TestGetEnrolledUsersWinLogOnStatus()
        {
            byte[] tmpArray = new byte[1000];
            m_objRandomGen.NextBytes(tmpArray);

            EDSUser objEDSUser1 = new EDSUser();
            objEDSUser1.Name = "emil";
            objEDSUser1.Domain = "av";
            objEDSUser1.Password = "best";
            objEDSUser1.WinLogOnStatus = 1;
            FingerTemplate templRightRingFinger1 = new FingerTemplate(tmpArray, "av\\emil", eFingerType.FINGER_RIGHT_INDEX, 1);
            objEDSUser1.AddFinger(templRightRingFinger1);
            this.m_objTestUsrCollection.AddUser(objEDSUser1);

            EDSUser objEDSUser2 = new EDSUser();
            objEDSUser2.Name = "marek";
            objEDSUser2.Domain = "ez";
            objEDSUser2.Password = "hit";
            objEDSUser2.WinLogOnStatus = 1;
            FingerTemplate templRightIndexFinger2 = new FingerTemplate(tmpArray, "ez\\marek", eFingerType.FINGER_LEFT_PINKIE, 1);
            objEDSUser2.AddFinger(templRightIndexFinger2);
            this.m_objTestUsrCollection.AddUser(objEDSUser2);

            EDSUser objEDSUser3 = new EDSUser();
            objEDSUser3.Name = "oskar";
            objEDSUser3.Domain = "test";
            objEDSUser3.Password = "hit";
            objEDSUser3.WinLogOnStatus = 0;
            FingerTemplate templRightSmallFinger3 = new FingerTemplate(tmpArray, "test\\oskar", eFingerType.FINGER_RIGHT_RING, 1);
            objEDSUser3.AddFinger(templRightSmallFinger3);
            this.m_objTestUsrCollection.AddUser(objEDSUser3);

            string strNames = "", strDomains = "", strWinLogOnStatus = "";
            // The three strings come back as parallel lists, with a semicolon after each entry, in
            // insertion order. For example, the third user, added with WinLogOnStatus 0, gives the
            // third name, the third domain and the third status.
            int intRet = this.m_objTestUsrCollection.GetEnrolledUsersWinLogOnStatus(ref strNames, ref strDomains,
                ref strWinLogOnStatus);

            Assert.AreEqual(1, intRet);
            Assert.IsNotEmpty(strNames);
            Assert.IsNotEmpty(strDomains);
            Assert.IsNotEmpty(strWinLogOnStatus);
            Assert.AreEqual("emil;marek;oskar;", strNames);
            Assert.AreEqual("av;ez;test;", strDomains);
            Assert.AreEqual("1;1;0;", strWinLogOnStatus);

            this.m_objTestUsrCollection.DeleteUser("emil", "av");

            // Reset so the second set of assertions is compared only against what the second call
            // writes.
            strNames = ""; strDomains = ""; strWinLogOnStatus = "";
            intRet = this.m_objTestUsrCollection.GetEnrolledUsersWinLogOnStatus(ref strNames, ref strDomains, ref strWinLogOnStatus);

            // After the first user is deleted by name and domain, its entry is gone from all three
            // strings, and the other two keep their order.
            Assert.AreEqual("marek;oskar;", strNames);
            Assert.AreEqual("ez;test;", strDomains);
            Assert.AreEqual("1;0;", strWinLogOnStatus);
        }

        [Test]
        public void TestGetAllUsersFingerTemplates()
        {
            byte[] tmpArray = new byte[1000];
            m_objRandomGen.NextBytes(tmpArray);

            EDSUser objEDSUser1 = new EDSUser();
            objEDSUser1.Name = "emil";
            objEDSUser1.Domain = "av";
            objEDSUser1.Password = "best";
            objEDSUser1.WinLogOnStatus = 1;
            FingerTemplate templRightRingFinger1 = new FingerTemplate(tmpArray, "av\\emil", eFingerType.FINGER_RIGHT_INDEX, 1);
            objEDSUser1.AddFinger(templRightRingFinger1);
            this.m_objTestUsrCollection.AddUser(objEDSUser1);

            EDSUser objEDSUser2 = new EDSUser();
            objEDSUser2.Name = "marek";
            objEDSUser2.Domain = "ez";
            objEDSUser2.Password = "hit";
            objEDSUser2.WinLogOnStatus = 1;
            FingerTemplate templRightIndexFinger2 = new FingerTemplate(tmpArray, "ez\\marek", eFingerType.FINGER_LEFT_PINKIE, 1);
            objEDSUser2.AddFinger(templRightIndexFinger2);
            this.m_objTestUsrCollection.AddUser(objEDSUser2);

            EDSUser objEDSUser3 = new EDSUser();
            objEDSUser3.Name = "oskar";
            objEDSUser3.Domain = "test";
            objEDSUser3.Password = "hit";
            objEDSUser3.WinLogOnStatus = 0;
            FingerTemplate templRightSmallFinger3 = new FingerTemplate(tmpArray, "test\\oskar", eFingerType.FINGER_RIGHT_RING, 1);
            objEDSUser3.AddFinger(templRightSmallFinger3);
            this.m_objTestUsrCollection.AddUser(objEDSUser3);

            System.Collections.Generic.List<FingerTemplate> objList;
            // The return value is not checked; only the out list is.
            this.m_objTestUsrCollection.GetAllUsersFingerTemplates(out objList);

            // Each of the three users holds exactly one template, so a count of 3 means one entry
            // per template across all users.
            Assert.IsNotEmpty(objList);
            Assert.AreEqual(3, objList.Count);
        }
    }
}
