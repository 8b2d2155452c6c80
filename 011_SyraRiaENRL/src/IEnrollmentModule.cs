using System.Collections.Generic;
using SyraRia.OAE;
using SyraRia.OAE.Domain;

namespace SyraRia.ENRL
{
    /// <summary>
    /// Contract for the enrollment service. Counts and status results use 1 for yes or success and
    /// 0 for no or failure, and list methods fill an out array or list even when they report
    /// nothing found.
    /// </summary>
    public interface IEnrollmentModule
    {
        // Returns the number of finger IDs enrolled for a user.
        // Populates an array of ints of the fingerIDs enrolled 
        // for the user.
        int GetEnrolledFingerIDs(string strUserName, string strDomainName, out int[] lstFingers);

        // Returns 1 if the user is password protected, 0 otherwise
        int IsUserPasswordProtected(string strUserName, string strDomainName);

        // Method to call to start a new enrollment.
        void StartEnrollment(string strUserName, string strDomainName, int intFingerID, string strPassword);
        
        // Method to abort an enrollment
        void AbortEnrollment();

        // Method to remove enrolled finger
        int RemoveEnrolledFinger(string strUserName, string strDomainName, int intFingerID);
        
        // Method to Query for 2.0 Impact.
        int GetWinLogOnStatus(string strUserName, string strDomaiName);
        
        // Method to Query for 2.0 Impact.
        void SetWinLogOnStatus(string strUserName, string strDomainName, int intStatus);

        // Method to check if sensor is connected.
        bool IsSensorConnected();

        // Method to get a list of all the enrolled users.
        // Returns the number of enrolled users. And also populates 
        // the list of enrolled users to the passed array.
        int GetEnrolledUsers(out UserDomain[] lstUserDomainNames);

        // Method to delete selected finger from sensor and OAE database
        bool DeleteFingerprint(string strUserName, string strDomainName, int fingerIndex);
        
        // To get all enrolled user
        bool GetAllEnrolledUserInfo(out List<UserInfo> listUserInfo);

        // To delete selected finger from sensor/database
        bool DeleteEnrolledFinger(string strUserName, string strDomainName, int intFingerID);
        
        // To delete selected user and thus all enrolled finger from sensor/database
        bool DeleteEnrolledUser(string strUserName, string strDomainName);
        
        // To delete all user and thus all enrolled finger from sensor/database
        bool DeleteAllEnrolledUser();
        
        // To restart current transaction
        void RestartEnrollment(string strUserName, string strDomainName, int intFingerID, string strPassword);
    }

    /// <summary>
    /// Result codes passed as the first int of the enrollment update event. Abort is negative and
    /// Failure is zero, so a caller cannot treat every non-positive code as one kind of failure.
    /// </summary>
    public enum enumEnrollmentUpdateCodes
    {
        Failure = 0,    // TSDK Initialization pExecute() error.
        Abort = -1 ,      // TSDK statusCallback abort returned by application.
        Success = 1,    // To indicate Enrollment success.
        /// <summary>
        /// Progress codes from here through BadSwipe keep the enrollment running. The sensor codes
        /// after them end it.
        /// </summary>
        SwipeFinger = 2,
        FingerDuplicated = 3,
        GoodSwipe = 4,
        BadSwipe = 5,
        SensorUnPlugged = 6,
        SensorNotPresent = 7,
        SensorNotInitializedByTS2 = 8
    }
}
