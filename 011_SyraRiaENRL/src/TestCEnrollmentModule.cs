/*
 * NUnit fixture for the enrollment module, with a per-test setup hook.
 */
using NUnit.Framework;

namespace SyraRia.ENRL
{
    [TestFixture]
    public class TestCEnrollmentModule
    {
        [SetUp]
        public void Init()
        {
        }        

        [Test]
        public void TestGetEnrolledFingerIDs()
        {
        }
    }
}
