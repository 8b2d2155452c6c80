namespace SyraRia.EDS
{
    /// <summary>
    /// Subclass class of CEnrollmentDatastore to access Private methods of Parent class for 
    /// unit testing
    /// </summary>
    class TestableEnrollmentDS : CEnrollmentDatastore
    {
        /// <summary>
        /// Each test builds its own instance through this constructor, so state does not carry over
        /// between fixtures through the singleton.
        /// </summary>
        public TestableEnrollmentDS()
        {
        }

    }
}
