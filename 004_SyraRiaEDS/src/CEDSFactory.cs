using System;
using System.Runtime.InteropServices;

namespace SyraRia.EDS
{
    /// <summary>
    /// This class provides facility to create an instance of Enrollment Datastore.
    /// It is exposed to COM.
    /// </summary>
    [ComVisible(true),
    Guid("FA7F7A4D-B112-4953-A7C3-CBD5790387E1"),
    ClassInterface(ClassInterfaceType.None)]
    public class CEDSFactory : IEDSFactory
    {
        /// <summary>
        /// Returns an instance of Enrollment Datastore.
        /// </summary>
        /// <returns>Instance of the Enrollmemt datastore, or null on failure</returns>
        public IEnrollmentDatastore GetInstance()
        {
            // Any exception from creating the datastore is swallowed here, so COM callers see a
            // null result instead of a failure and must check for null before use.
            try
            {
                return CEnrollmentDatastore.GetInstance();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }   
}
