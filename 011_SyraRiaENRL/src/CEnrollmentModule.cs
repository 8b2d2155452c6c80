/*
 * Answers enrollment queries and commands: listing enrolled fingers and users, deleting a finger,
 * a user or all users, running an enrollment, and reading or writing a per-user logon status. The
 * list, delete and start operations choose among up to three backends: COAE when the SDK type is
 * SDK_WBF, the manager's sensor calls when the sensor is secured and accessible or when the
 * product ID and custom ID checks pass, and datastore records otherwise. Enrollment progress
 * arrives as manager events, passes through EnrollmentUpdateHandler and reaches callers through
 * EnrollmentUpdateEvent. Methods with a try block turn exceptions into false, 0, a Failure event
 * or only a log entry.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Collections;
using System.Windows.Forms;

using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.EDS;
using SyraRia.TBAUtilities;

using NLog;

namespace SyraRia.ENRL
{
    /// <summary>
    /// Instances come only from GetInstance because the constructor is private. Every caller
    /// therefore shares one manager, one logger and one set of EnrollmentUpdateEvent subscribers.
    /// </summary>
    public class CEnrollmentModule : IEnrollmentModule
    {
        #region Initialization

        /// <summary>
        /// Touches the datastore singleton first, then creates the manager that every sensor-backed
        /// method goes through, and finally looks up the NLog logger.
        /// </summary>
        private CEnrollmentModule()
        {
            try
            {
                // To initialize EnrollmentDataStore
                CEnrollmentDatastore objEnrollmentDataStore = CEnrollmentDatastore.GetInstance();

                m_objEnrollmentMgr = new CEnrollmentManager();

                // The logger is found by this fixed name, so where its output goes depends on how
                // the NLog configuration routes that name.
                m_objLogger = LogManager.GetLogger("SyraRia.ENRL.log");
            }
            catch (Exception ex)
            {
                // A failed construction leaves the logger null. Every log call in the class checks
                // for null first, so the module keeps working without logging.
                m_objLogger = null;
            }
        }

        /// <summary>
        /// Create an instance of CEnrollmentModule.
        /// Singleton Pattern.
        /// </summary>
        /// <returns></returns>
        public static CEnrollmentModule GetInstance()
        {
            // The instance is built on the first call and handed out again afterwards, so the
            // constructor's setup runs only once.
            if (m_objEnrollmentModule == null)
            {
                m_objEnrollmentModule = new CEnrollmentModule();
            }

            return m_objEnrollmentModule;
        }

        #endregion


        #region Public Interface Members

        /// <summary>
        ///	Delegate to pass Initialization Events.
        /// </summary>
        public delegate void EnrollmentUpdateDelegate(int intResultCode,
            string strDescription, int intCustomData, string strCustomData);

        /// <summary>
        /// Callers subscribe here to follow an enrollment. EnrollmentUpdateHandler raises it when
        /// the manager reports progress. StartEnrollment also raises it directly when no sensor is
        /// found, when the sensor is not initialized, or when an exception occurs. The first
        /// argument is an enumEnrollmentUpdateCodes value.
        /// </summary>
        public event EnrollmentUpdateDelegate EnrollmentUpdateEvent;

        // Returns the number of finger IDs enrolled for a user.
        // Populates an array of ints of the fingerIDs enrolled 
        // for the user.
        public int GetEnrolledFingerIDs(string strUserName, string strDomainName, out int[] lstFingers)
        {
            // Stays 0 on every path that finds nothing, fails or throws, so a return of 0 means
            // either that no finger is enrolled or that an error occurred.
            int iFingerCount = 0;
            // Ten slots are allocated up front so the out array is never null. The WBF and manager
            // calls may replace it through their own out parameters, while the database path
            // writes into these slots.
            lstFingers = new int[10];
            try
            {
                // The WBF check comes before the sensor checks, and its branch returns early. On
                // that platform the sensor connection and properties are never queried.
                if (COAE.GetInstance().GetSDKType() == eSDKType.SDK_WBF)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("GetEnrolledFingerIDs: WBF Platform");
                    IOAE objOAE = COAE.GetInstance();
                    objOAE.Initialize();

                    uint nCount = 0;
                    // On a true result the count from the WBF call is returned. On false, the
                    // per-user count kept by the datastore is used instead.
                    if (objOAE.WBFGetEnrolledFingerIDs(strUserName, strDomainName, out nCount, out lstFingers) == true)
                    {
                        iFingerCount = (int)nCount;
                    }
                    else
                    {
                        // That count is written by StartEnrollment just before each WBF
                        // enrollment. Example: StartEnrollment recorded 2 before a third finger
                        // was enrolled; if the WBF query later fails, this method returns 2.
                        iFingerCount = (int)CEnrollmentDatastore.GetInstance().GetWBFTempFingerCount(strUserName, strDomainName);
                    }

                    return iFingerCount;
                }


                bool blnIsSecuredSensor = false;
                bool blnIsSensorAccessibility = false;

                // 1 means a sensor is connected. Any other value goes to the final else, which
                // logs and returns 0.
                int iRet = m_objEnrollmentMgr.IsSensorConnected();
                if (iRet == 1)
                {
                    // If the properties cannot be read, neither branch runs. The method then
                    // returns 0 with the ten-slot array unchanged.
                    bool blnRes = m_objEnrollmentMgr.GetSensorProperty(out blnIsSecuredSensor, out blnIsSensorAccessibility);
                    if (blnRes == true)
                    {
                        // If the current host operating system supports TCS1
                        if (blnIsSecuredSensor == true)
                        {
                            // A secured sensor is read only when it is also accessible. Otherwise
                            // a blocking message box is shown and 0 is returned.
                            if (blnIsSensorAccessibility == true)
                            {
                                bool blnRetVal = m_objEnrollmentMgr.GetEnrolledUserFingerInfo(strUserName,
                                                    strDomainName, blnIsSecuredSensor, out lstFingers, out iFingerCount);
                                if (blnRetVal == true)
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("Found " + iFingerCount + " Fingers");
                                }
                                else
                                {
                                    // The count is forced to 0 on a false result, whatever the
                                    // manager wrote to it.
                                    iFingerCount = 0;
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("User does not have any finger enrolled in sensor");
                                }
                            }
                            else
                            {
                                MessageBox.Show("Sensor is not initialized by our TS2");
                            }
                        }
                        // TCS2, current host operating system does not support TCS1
                        else
                        {
                            //Loading TBA Lib
                            if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                            {
                                // Both tests must pass: the product ID must match one of the two
                                // listed values, and GetCustomID must return 1. The manager then
                                // reads the sensor, and the method returns without touching the
                                // database. If either test fails, control falls through to the
                                // database lookup.
                                if (1 == InstallationUtilities.GetCustomID())
                                {
                                    bool blnRetVal = m_objEnrollmentMgr.GetEnrolledUserFingerInfo(strUserName,
                                                        strDomainName, blnIsSecuredSensor, out lstFingers, out iFingerCount);
                                    if (blnRetVal == true)
                                    {
                                        if (m_objLogger != null)
                                            m_objLogger.Trace("Found " + iFingerCount + " Fingers");
                                    }
                                    else
                                    {
                                        iFingerCount = 0;
                                        if (m_objLogger != null)
                                            m_objLogger.Trace("User does not have any finger enrolled in sensor");
                                    }
                                    return iFingerCount;
                                }
                            }

                            // TCS2, current host operating system does not support TCS1
                            // Load From Database
                            EDSUser objUser = null;
                            // A return of 1 means the datastore found the user. Anything else
                            // yields 0 with the array left as allocated.
                            int iRetVal = CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomainName, out objUser);
                            if (iRetVal == 1)
                            {
                                eFingerType[] lstFingersTypes;
                                objUser.GetFingerIDs(out lstFingersTypes);

                                int i = 0;
                                // Each finger type is copied into the preallocated slots as its
                                // int value. Unused slots stay 0.
                                foreach (eFingerType eFinger in lstFingersTypes)
                                   lstFingers[i++] = (int)eFinger;

                                // The returned count comes from FingerCount, not from the number
                                // of IDs copied into the array.
                                iFingerCount = objUser.FingerCount;
                                if (m_objLogger != null)
                                    m_objLogger.Trace("Found " + iFingerCount + " Fingers");
                            }
                            else
                            {
                                iFingerCount = 0;
                                if (m_objLogger != null)
                                    m_objLogger.Trace("User does not have any finger enrolled in database");
                            }
                        }
                    }
                }
                else
                {
                    iFingerCount = 0;
                    if (m_objLogger != null)
                        m_objLogger.Trace("sensor not connect");
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);

                // Any exception, from any of the three backends, ends as a count of 0.
                iFingerCount = 0;
            }

            return iFingerCount;
        }

        public bool GetAllEnrolledUserInfo(out List<UserInfo> listUserInfo)
        {
            bool bRet = false;
            // The list starts empty so that callers get a non-null list when no backend runs, when
            // nothing is enrolled, or when a failure occurs before a manager call.
            listUserInfo = new List<UserInfo>();

            try
            {
                // If the current host operating system supports TCS3
                if (COAE.GetInstance().GetSDKType() == eSDKType.SDK_WBF)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("GetAllEnrolledUserInfo: WBF Platform");

                    IOAE objOAE = COAE.GetInstance();
                    objOAE.Initialize();

                    int[] lstFingers = new int[10];

                    // Currently we support only 1 user in WBF
                    UInt32 nCount = 0;
                    // Only the current Windows user from Environment is queried, and the call's
                    // return value is not checked. nCount alone decides whether a user entry is
                    // produced.
                    objOAE.WBFGetEnrolledFingerIDs(Environment.UserName, Environment.UserDomainName, out nCount, out lstFingers);

                    // A user not enrolled in the WBFTempDB gives an empty list
                    if (nCount != 0)
                    {
                        UserInfo objUser = new UserInfo();
                        objUser.UserName = Environment.UserName;
                        objUser.DomainName = Environment.UserDomainName;

                        // Each of the first nCount entries is cast to eFingerType. Example: an
                        // nCount of 2 with IDs 1 and 6 gives one UserInfo holding those two finger
                        // types.
                        for (uint i = 0; i < nCount; i++)
                            objUser.FingerIndexList.Add((eFingerType)lstFingers[i]);

                        listUserInfo.Add(objUser);

                        bRet = true;
                    }

                    if (m_objLogger != null)
                        m_objLogger.Trace("GetAllEnrolledUserInfo: WBF Platform return with bRet = " + bRet.ToString());

                    // Returns true only when the current user has at least one finger. A user with
                    // no fingers gives false and an empty list.
                    return bRet;
                }

                // Local variables
                bool blnIsSecuredSensor = false;
                bool blnIsSensorAccessibility = false;

                // A value other than 1 skips all remaining steps and returns false with the empty
                // list.
                int iRet = m_objEnrollmentMgr.IsSensorConnected();

                // Ret = 1, indicates a sensor is connected.
                if (iRet == 1)
                {
                    bool blnRes = m_objEnrollmentMgr.GetSensorProperty(out blnIsSecuredSensor, out blnIsSensorAccessibility);
                    if (blnRes == true)
                    {
                        if (blnIsSecuredSensor == true)
                        {
                            if (blnIsSensorAccessibility == true)
                            {
                                // Read all enrolled userinfo with all enrolled finger from sensor
                                bool bRetVal = m_objEnrollmentMgr.GetAllEnrolledUserFingerInfo(out listUserInfo, blnIsSecuredSensor);
                                // The manager fills listUserInfo through the out parameter,
                                // replacing the empty list created above.
                                if (bRetVal == true)
                                    bRet = true;
                            }
                            else
                            {
                                // A sensor that is secured but not accessible shows a blocking
                                // message box and leaves the result false.
                                MessageBox.Show("Sensor is not initialized by our TS2");
                            }
                        }
                        // If the current host operating system does not support TCS1
                        else
                        {
                            //Loading TBA Lib
                            if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                            {
                                // This is the same product ID and custom ID gate used by the other
                                // methods. When it passes, the sensor's user list is returned and
                                // the database is skipped.
                                if (1 == InstallationUtilities.GetCustomID())
                                {
                                    bool bRetVal = m_objEnrollmentMgr.GetAllEnrolledUserFingerInfo(out listUserInfo, blnIsSecuredSensor);
                                    if (bRetVal == true)
                                    {
                                        if (m_objLogger != null)
                                            m_objLogger.Trace("user count is " + listUserInfo.Count);
                                        bRet = true;
                                    }
                                    return bRet;
                                }
                            }

                            // Read all enrolled user and finger info saved in database
                            EDSUserCollection objUserCol = null;
                            // The database path runs for a non-secured sensor when the gate above
                            // fails.
                            int iRetVal = CEnrollmentDatastore.GetInstance().GetAllUsersInfo(out objUserCol);
                            if (iRetVal == 1)
                            {
                                ArrayList aryEDSUsers = new ArrayList();
                                // If the collection is null even though GetAllUsersInfo returned
                                // 1, the method only logs and leaves bRet false.
                                if (objUserCol != null)
                                {
                                    bool blnEdsEliminate = false;
                                    // Users are converted only when GetAllEDSUser returns 1. Any
                                    // other value leaves bRet false and the list empty.
                                    if (1 == objUserCol.GetAllEDSUser(out aryEDSUsers, out blnEdsEliminate))
                                    {
                                        foreach (EDSUser objEDSUser in aryEDSUsers)
                                        {
                                            // Users with no fingers are skipped. Example: user A
                                            // with two fingers and user B with none give a
                                            // one-entry list.
                                            if (objEDSUser.FingerCount > 0)
                                            {
                                                UserInfo objUserInfo = new UserInfo();
                                                objUserInfo.UserName = objEDSUser.Name;
                                                objUserInfo.DomainName = objEDSUser.Domain;
                                                eFingerType[] lstFingersTypes;
                                                objEDSUser.GetFingerIDs(out lstFingersTypes);

                                                foreach (eFingerType eFinger in lstFingersTypes)
                                                    objUserInfo.FingerIndexList.Add(eFinger);

                                                listUserInfo.Add(objUserInfo);
                                            }
                                        }
                                        // Set once the collection has been read, even if every
                                        // user was skipped. True can therefore come with an empty
                                        // list.
                                        bRet = true;
                                    }
                                }
                                else
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("User does not have any finger enrolled in database");
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("sensor not connect");
                }

            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);
            }
            // False covers a missing sensor, unreadable properties, an inaccessible sensor and
            // exceptions alike.
            return bRet;
        }

        /// <summary>
        /// Deletes one finger, passing intFingerID unchanged to the chosen backend. Without a WBF
        /// SDK and without a connected sensor, it returns false and deletes nothing.
        /// </summary>
        public bool DeleteEnrolledFinger(string strUserName, string strDomainName, int intFingerID)
        {
            if (m_objLogger != null)
                m_objLogger.Trace("Entering");

            // Starts false, so every path that deletes nothing, or throws, reports failure.
            bool bRet = false;
            try
            {
                bool blnIsSecuredSensor = false;
                bool blnIsSensorAccessibility = false;

                if (m_objLogger != null)
                    m_objLogger.Trace("SDKType == " + COAE.GetInstance().GetSDKType().ToString());
                

                // On WBF the COAE DeleteFingerprint result is returned as is. The sensor
                // connection and properties are not checked on this path.
                if (COAE.GetInstance().GetSDKType() == eSDKType.SDK_WBF)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("SDKType == eSDKType.SDK_WBF");

                    bRet = COAE.GetInstance().DeleteFingerprint(strUserName, strDomainName, intFingerID, false, null);
                }
                // If the current host operating system supports TCS3
                else if (m_objEnrollmentMgr.IsSensorConnected() == 1)
                {
                    // Unreadable properties, or a secured sensor that is not accessible, leave
                    // bRet false with nothing deleted.
                    if (m_objEnrollmentMgr.GetSensorProperty(out blnIsSecuredSensor, out blnIsSensorAccessibility) == true)
                    {
                        // If the current host operating system supports TCS1
                        if (blnIsSecuredSensor == true)
                        {
                            if (blnIsSensorAccessibility == true)
                            {
                                // Only a true result from the manager counts as success here.
                                if (m_objEnrollmentMgr.DeleteFingerprint(strUserName, strDomainName, intFingerID, blnIsSecuredSensor, null) == true)
                                    bRet = true;
                            }
                        }
                        // If the current host operating system does not support TCS1
                        else
                        {
                            //Loading TBA Lib
                            if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                            {
                                if (1 == InstallationUtilities.GetCustomID())
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("intFingerID = " + intFingerID);

                                    if (m_objEnrollmentMgr.DeleteFingerprint(strUserName, strDomainName, intFingerID, blnIsSecuredSensor, null) == true)
                                        bRet = true;
                                    // Returns whether or not the sensor delete succeeded, so the
                                    // database copy is never also changed on this path.
                                    return bRet;
                                }
                            }

                            // Load From Database
                            EDSUser objUser = null;
                            // This database path is reached for a non-secured sensor when the
                            // product ID and custom ID gate fails. A user the datastore does not
                            // return leaves bRet false.
                            int iRetVal = CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomainName, out objUser);
                            if (iRetVal == 1)
                            {
                                objUser.DeleteFinger((eFingerType)intFingerID);
                                CEnrollmentDatastore.GetInstance().CommitDelete();
                                // bRet becomes true whenever GetUser found the user, regardless of
                                // the value DeleteFinger returns.
                                bRet = true;
                                if (m_objLogger != null)
                                    m_objLogger.Trace("Selected finger removed successfully");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);
            }
            return bRet;
        }

        /// <summary>
        /// Deletes a user together with all of the user's fingers. Both sensor paths pass 0 as the
        /// finger ID for this, and the database path calls CleanUpUser.
        /// </summary>
        public bool DeleteEnrolledUser(string strUserName, string strDomainName)
        {
            bool bRet = false;
            try
            {
                bool blnIsSecuredSensor = false;
                bool blnIsSensorAccessibility = false;

                if (m_objLogger != null)
                    m_objLogger.Trace("SDKType == " + COAE.GetInstance().GetSDKType().ToString());
                

                if (COAE.GetInstance().GetSDKType() == eSDKType.SDK_WBF)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("SDKType == eSDKType.SDK_WBF");

                    // Customer wants delete user = delete last finger in WBF
                    IOAE objOAE = COAE.GetInstance();
                    objOAE.Initialize();

                    UInt32 nCount = 0;
                    int[] lstFingers = new int[10];
                    
                    // The WBF finger list is read first to learn how many fingers the user still
                    // has.
                    objOAE.WBFGetEnrolledFingerIDs(strUserName, strDomainName, out nCount, out lstFingers);

                    // Only a single remaining finger is deleted. Example: with 3 fingers enrolled
                    // nothing is removed, yet the method still returns true.
                    if (nCount == 1)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("Delete the last finger");

                        // lstFingers[0] is the user's one enrolled finger. The outcome of this
                        // delete does not affect the return value.
                        objOAE.DeleteFingerprint(strUserName, strDomainName, lstFingers[0], false, null);
                    }

                    // Unless an exception occurs, WBF always reports true, whatever the count or
                    // the delete outcome.
                    return true;
                }

                // If the current host operating system supports TCS3
                if (m_objEnrollmentMgr.IsSensorConnected() == 1)
                {
                    // Unreadable properties, or a secured sensor without access, leave bRet false
                    // with nothing deleted.
                    if (m_objEnrollmentMgr.GetSensorProperty(out blnIsSecuredSensor, out blnIsSensorAccessibility) == true)
                    {
                        // If the current host operating system supports TCS1
                        if (blnIsSecuredSensor == true)
                        {
                            if (blnIsSensorAccessibility == true)
                            {
                                // 0 is passed as the finger ID for this user-level delete.
                                // DeleteAllEnrolledUser passes the same value for each user.
                                if (m_objEnrollmentMgr.DeleteFingerprint(strUserName, strDomainName, 0, blnIsSecuredSensor, null) == true)
                                    bRet = true;
                            }
                        }
                        // If the current host operating system does not support TCS1
                        else
                        {
                            //Loading TBA Lib
                            if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                            {
                                if (1 == InstallationUtilities.GetCustomID())
                                {
                                    if (m_objEnrollmentMgr.DeleteFingerprint(strUserName, strDomainName, 0, blnIsSecuredSensor, null) == true)
                                        bRet = true;
                                    // Returns whether or not the sensor delete worked, so the
                                    // database cleanup below runs only when the gate fails.
                                    return bRet;
                                }
                            }

                            // Load From Database, delete user, delete all finger
                            int iRetVal = CEnrollmentDatastore.GetInstance().CleanUpUser(strUserName, strDomainName);
                            // The database delete is reported as success only when CleanUpUser
                            // returns 1.
                            if (iRetVal == 1)
                            {
                                bRet = true;
                                if (m_objLogger != null)
                                    m_objLogger.Trace("Selected finger removed successfully");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);
            }
            return bRet;
        }

        /// <summary>
        /// Unlike the other delete methods, this one has no WBF branch. On that SDK it also goes
        /// through the sensor connection and property checks.
        /// </summary>
        public bool DeleteAllEnrolledUser()
        {
            bool bRet = false;
            try
            {
                bool blnIsSecuredSensor = false;
                bool blnIsSensorAccessibility = false;

                // If the current host operating system supports TCS3
                if (m_objEnrollmentMgr.IsSensorConnected() == 1)
                {
                    if (m_objEnrollmentMgr.GetSensorProperty(out blnIsSecuredSensor, out blnIsSensorAccessibility) == true)
                    {
                        // If the current host operating system supports TCS1
                        if (blnIsSecuredSensor == true)
                        {
                            if (blnIsSensorAccessibility == true)
                            {
                                List<UserInfo> listUserInfo = new List<UserInfo>();

                                // Users are listed first and then deleted one by one with finger
                                // ID 0. Each delete's result is not checked, so true means the
                                // list was read, not that every delete succeeded.
                                if (m_objEnrollmentMgr.GetAllEnrolledUserFingerInfo(out listUserInfo, blnIsSecuredSensor) == true)
                                {
                                    foreach (UserInfo objUserInfo in listUserInfo)
                                    {
                                        m_objEnrollmentMgr.DeleteFingerprint(objUserInfo.UserName,
                                            objUserInfo.DomainName, 0, blnIsSecuredSensor, null);
                                    }

                                    bRet = true;
                                }
                            }
                        }
                        // If the current host operating system does not support TCS1
                        else
                        {
                            //Loading TBA Lib
                            if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                            {
                                if (1 == InstallationUtilities.GetCustomID())
                                {
                                    List<UserInfo> listUserInfo = new List<UserInfo>();

                                    if (m_objEnrollmentMgr.GetAllEnrolledUserFingerInfo(out listUserInfo, blnIsSecuredSensor) == true)
                                    {
                                        foreach (UserInfo objUserInfo in listUserInfo)
                                        {
                                            m_objEnrollmentMgr.DeleteFingerprint(objUserInfo.UserName,
                                                objUserInfo.DomainName, 0, blnIsSecuredSensor, null);
                                        }

                                        bRet = true;
                                    }
                                    // The gated non-secured sensor runs the same
                                    // listing-then-deleting loop, and this return keeps the
                                    // database unchanged.
                                    return bRet;
                                }
                            }

                            // Load From Database, delete all users. Clean up by our DB Agent
                            int iRetVal = CEnrollmentDatastore.GetInstance().DeleteAllUser();
                            // On the database path, success means DeleteAllUser returned 1.
                            if (iRetVal == 1)
                            {
                                bRet = true;
                                if (m_objLogger != null)
                                    m_objLogger.Trace("Selected finger removed successfully");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);
            }
            return bRet;
        }

        // Platform Impact  
        public bool DeleteFingerprint(string strUserName, string strDomainName, int fingerIndex)
        {
            // Stays false when neither the direct secured path nor the product ID gate applies, or
            // when an exception is thrown.
            bool bRet = false;
            try
            {
                bool blnIsSecuredSensor = false;
                bool blnIsSensorAccessibility = false;
                // Unlike the other methods, this one checks neither the SDK type nor the sensor
                // connection. The return value of GetSensorProperty is not tested; only its out
                // values steer the choice.
                m_objEnrollmentMgr.GetSensorProperty(out blnIsSecuredSensor, out blnIsSensorAccessibility);
                if (blnIsSensorAccessibility == true)
                {
                    if (blnIsSecuredSensor == true)
                    {
                        // A sensor that is both secured and accessible deletes through the
                        // manager, and the manager's result is returned directly.
                        return m_objEnrollmentMgr.DeleteFingerprint(strUserName, strDomainName, fingerIndex, blnIsSecuredSensor, null);
                    }
                }
                //Loading TBA Lib
                if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                {
                    if (1 == InstallationUtilities.GetCustomID())
                    {
                        // Reached when the sensor is not both secured and accessible. The secured
                        // flag passed here can therefore be true for a secured sensor that is not
                        // accessible.
                        return m_objEnrollmentMgr.DeleteFingerprint(strUserName, strDomainName, fingerIndex, blnIsSecuredSensor, null);
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);

                bRet = false;
            }
            return bRet;
        }


        // Method to check if the user's password is protected. returns 1 if true
        public int IsUserPasswordProtected(string strUserName, string strDomainName)
        {
            // The answer comes only from the datastore's IsUserEnrolled. Any positive value gives
            // 1; zero, a negative value or an exception gives 0.
            int iRetVal = 0;

            try
            {
                // Load From Database
                if (CEnrollmentDatastore.GetInstance().IsUserEnrolled(strUserName, strDomainName) > 0)
                {
                    iRetVal = 1;
                    if (m_objLogger != null)
                        m_objLogger.Trace("Password set for user");
                }
                else
                {
                    iRetVal = 0;
                    if (m_objLogger != null)
                        m_objLogger.Trace("Password not set for user");
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);

                iRetVal = 0;
            }
            return iRetVal;
        }

        // Method to Initialize Enrollment.
        public void StartEnrollment(string strUserName, string strDomainName, int intFingerID, string strPassword)
        {
            try
            {
                // TCS3
                IOAE objOAE = COAE.GetInstance();
                // COAE is initialized before any sensor or SDK query in this method.
                objOAE.Initialize();

                // If the current host operating system supports TCS3
                bool blnIsSecuredSensor = false;
                bool blnIsSensorAccessibility = false;

                // Ret = 1, indicates a sensor is connected. 
                int iRet = m_objEnrollmentMgr.IsSensorConnected();
                // Unlike the query and delete methods, this one checks the sensor connection
                // before the WBF test. Without a connected sensor, even WBF reports
                // SensorNotPresent.
                if (iRet == 1)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("SDKType == " + objOAE.GetSDKType().ToString());

                    // On WBF the manager runs the enrollment directly, without the product ID gate
                    // or the database duplicate check used for non-secured sensors.
                    if (objOAE.GetSDKType() == eSDKType.SDK_WBF)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("SDKType == eSDKType.SDK_WBF");

                        // Always update temp finger count. This is a WBF quirk
                        UInt32 nCount = 0;
                        int[] lstFingers;
                        // The count is saved only when the query succeeds. GetEnrolledFingerIDs
                        // falls back to this saved value when a later WBF query fails.
                        if (objOAE.WBFGetEnrolledFingerIDs(strUserName, strDomainName, out nCount, out lstFingers) == true)
                        {
                            CEnrollmentDatastore.GetInstance().SetWBFTempFingerCount(strUserName, strDomainName, nCount);
                        }


                        // The handler is attached before the manager starts, so every update from
                        // this enrollment goes through EnrollmentUpdateHandler. The handler
                        // detaches itself when a final code arrives.
                        m_objEnrollmentMgr.EnrollmentUpdateEvent +=
                            new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                        // The finger ID is cast to eFingerType and passed with the password to the
                        // manager, which reports progress through the attached handler.
                        m_objEnrollmentMgr.StartEnrollment(strUserName,
                                        strDomainName,
                                        (eFingerType)intFingerID,
                                        strPassword);

                        if (m_objLogger != null)
                            m_objLogger.Trace("m_objEnrollmentMgr.StartEnrollment returned");
 

                        // Added a delay to give GE enough time to start a thread. This is a hack to fool
                        // the CEnrollmentManager into thinking that GE has STARTED.
                        System.Threading.Thread.Sleep(200);

                        if (m_objLogger != null)
                            m_objLogger.Trace("Enrollment Started");

                    }
                    else
                    {
                        // If the properties cannot be read, nothing starts and no event is raised
                        // to callers.
                        bool bRet = m_objEnrollmentMgr.GetSensorProperty(out blnIsSecuredSensor, out blnIsSensorAccessibility);
                        
                        // TCS3 ; sensorID supported as KIOSK or NonTCS
                        if (bRet)
                        {
                            // A non-secured sensor passes through the product ID gate first, and
                            // then through the database duplicate check.
                            if (blnIsSecuredSensor == false)
                            {
                                //Loading TBA Lib
                                if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                                {
                                    // When the product ID and custom ID gate passes, enrollment
                                    // starts without the database duplicate check used below.
                                    if (1 == InstallationUtilities.GetCustomID())
                                    {
                                        m_objEnrollmentMgr.EnrollmentUpdateEvent +=
                                            new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                                        m_objEnrollmentMgr.StartEnrollment(strUserName,
                                                    strDomainName,
                                                    (eFingerType)intFingerID,
                                                    strPassword);
                                        if (m_objLogger != null)
                                            m_objLogger.Trace("Enrollment Started");
                                        // Returning here skips the datastore lookup and duplicate
                                        // check.
                                        return;
                                    }
                                }

                                // TCS3 ; sensorID supported as KIOSK or NonTCS
                                // Check if finger is already enrolled. Throw exception
                                EDSUser objUser = null;
                                // For a user the datastore does not return (a result other than
                                // 1), nothing starts and no event is raised.
                                int iRetVal = CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomainName, out objUser);
                                if (iRetVal == 1)
                                {
                                    FingerTemplate objFinger = null;
                                    // If GetFinger returns 1 for this finger ID, the method
                                    // throws. The catch at the end turns that into a Failure event
                                    // carrying the exception text.
                                    if (objUser.GetFinger((eFingerType)intFingerID, out objFinger) == 1)
                                    {
                                        if (m_objLogger != null)
                                            m_objLogger.Error("Bad flow executed enrolled finger could not be enrollled again");

                                        throw new Exception("Finger Already Enrolled Exception");
                                    }

                                    m_objEnrollmentMgr.EnrollmentUpdateEvent +=
                                        new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                                    // Reached only when the finger is not yet stored for this
                                    // user.
                                    m_objEnrollmentMgr.StartEnrollment(strUserName,
                                                    strDomainName,
                                                    (eFingerType)intFingerID,
                                                    strPassword);

                                    if (m_objLogger != null)
                                        m_objLogger.Trace("Enrollment Started");
                                }
                            }
                            else if ((blnIsSecuredSensor == true) && (blnIsSensorAccessibility != false))
                            {
                                // A secured sensor must also be accessible before enrollment
                                // starts. Otherwise the final else reports
                                // SensorNotInitializedByTS2.
                                m_objEnrollmentMgr.EnrollmentUpdateEvent +=
                                    new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                                m_objEnrollmentMgr.StartEnrollment(strUserName,
                                                strDomainName,
                                                (eFingerType)intFingerID,
                                                strPassword);

                                if (m_objLogger != null)
                                    m_objLogger.Trace("Enrollment Started");
                            }
                            else
                            {
                                // A new delegate with the same target and method compares equal to
                                // the subscribed one, so -= removes an earlier subscription. If
                                // none exists, it does nothing.
                                m_objEnrollmentMgr.EnrollmentUpdateEvent -=
                                    new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                                // No manager enrollment was started on this path, so callers learn
                                // of the problem only from this event.
                                if (EnrollmentUpdateEvent != null)
                                    EnrollmentUpdateEvent((int)enumEnrollmentUpdateCodes.SensorNotInitializedByTS2,
                                                                "Sensor not Initialized", 0, "");
                            }
                        }
                    }
                }
                else
                {
                    if (m_objLogger != null)
                        m_objLogger.Error("sensor not connected");

                    // Same cleanup and direct notification as above, with SensorNotPresent and the
                    // text "Sensor not found".
                    m_objEnrollmentMgr.EnrollmentUpdateEvent -=
                                new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                    if (EnrollmentUpdateEvent != null)
                        EnrollmentUpdateEvent((int)enumEnrollmentUpdateCodes.SensorNotPresent,
                                                    "Sensor not found", 0, "");
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);

                // Any exception, including the already-enrolled one, detaches the handler and
                // raises Failure with the exception message.
                m_objEnrollmentMgr.EnrollmentUpdateEvent -=
                    new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                if (EnrollmentUpdateEvent != null)
                    EnrollmentUpdateEvent((int)enumEnrollmentUpdateCodes.Failure, ex.Message, 0, "");
            }
        }

        // To restart enrollment.
        public void RestartEnrollment(string strUserName, string strDomainName,
                        int intFingerID, string strPassword)
        {
            // The order matters. Events are switched off and the handler is removed before
            // AbortTransaction, so updates produced during the abort do not pass through
            // EnrollmentUpdateHandler. After a 100 ms pause, events are switched back on and
            // StartEnrollment attaches the handler again.
            try
            {
                // Set the enrollment event is false 
                m_objEnrollmentMgr.SetEnrollmentEventStatus(false);

                // Unsubscribe the current enrollment update event.
                m_objEnrollmentMgr.EnrollmentUpdateEvent -=
                       new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                // Release all TCS related object
                m_objEnrollmentMgr.AbortTransaction();

                // sleep for some moment to allow the tcs event threads to complete
                System.Threading.Thread.Sleep(100);

                // Set the enrollment event is true
                m_objEnrollmentMgr.SetEnrollmentEventStatus(true);

                // Start the enrollment from beginning 
                StartEnrollment(strUserName, strDomainName, intFingerID, strPassword);
            }
            catch (Exception ex)
            {
                // StartEnrollment has its own catch, so this one sees only failures from the
                // manager calls above. Those are logged, and no event is raised.
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);
            }
        }

        // Method to abort the currently ongoing Enrollment.
        public void AbortEnrollment()
        {
            try
            {
                // The handler stays attached here. It is removed only when a final code such as
                // Abort reaches EnrollmentUpdateHandler.
                m_objEnrollmentMgr.AbortTransaction();
                
                if (m_objLogger != null)
                    m_objLogger.Trace("Transaction Aborted");
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);
            }
        }

        // Method to delete enrolled FingerPrint
        public int RemoveEnrolledFinger(string strUserName, string strDomainName, int intFingerID)
        {
            // Works only on the datastore. It returns the value of DeleteFinger when the user is
            // found, and 0 when the user is missing or an exception occurs.
            int iRet = 0;
            try
            {
                // Load From Database
                EDSUser objUser = null;
                int iRetVal = CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomainName, out objUser);
                if (iRetVal == 1)
                {
                    iRet = objUser.DeleteFinger((eFingerType)intFingerID);
                    // CommitDelete runs after every DeleteFinger call, whatever DeleteFinger
                    // returned.
                    CEnrollmentDatastore.GetInstance().CommitDelete();
                    if (m_objLogger != null)
                        m_objLogger.Trace("Selected finger removed successfully");
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);
                iRet = 0;
            }
            return iRet;
        }

        // Method to Query for 2.0
        public int GetWinLogOnStatus(string strUserName, string strDomainName)
        {
            // 0 is returned when the user is missing and when an exception occurs, as well as for
            // a stored status of 0.
            int iRet = 0;
            try
            {
                // Load From Database
                EDSUser objUser = null;
                int iRetVal = CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomainName, out objUser);
                if (iRetVal == 1)
                {
                    iRet = objUser.WinLogOnStatus;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);

                iRet = 0;
            }
            return iRet;

        }

        // Method to  Query for 2.0
        public void SetWinLogOnStatus(string strUserName, string strDomainName, int intStatus)
        {
            try
            {
                // Load From Database
                EDSUser objUser = null;
                int iRetVal = CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomainName, out objUser);
                // The status is written only for a user that GetUser returns. For any other user
                // the call does nothing and reports nothing.
                if (iRetVal == 1)
                {
                    CEnrollmentDatastore.GetInstance().SetWinLogonStatus(strUserName, strDomainName, intStatus);
                    if (m_objLogger != null)
                        m_objLogger.Trace("Win Log On Status updated, intStatus = " + intStatus.ToString());
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);
            }
        }

        // Method to Query if a sensor is attached.
        public bool IsSensorConnected()
        {
            // Converts the manager's integer result: 1 becomes true, and any other value becomes
            // false.
            if (m_objEnrollmentMgr.IsSensorConnected() == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method and the three after it pass straight through to the manager with no try
        /// block, so their exceptions reach the caller.
        /// </summary>
        public bool GetSensorProperty(out bool isSecureSensor, out bool isSensorAccessibility)
        {
            return m_objEnrollmentMgr.GetSensorProperty(out isSecureSensor, out isSensorAccessibility);
        }

        public int GetSensorID()
        {
            return m_objEnrollmentMgr.GetSensorID();
        }

        public bool GetPasswordFromPayload(string strUserName,
            string strDomainName, out string strPassword)
        {
            return m_objEnrollmentMgr.GetPasswordFromPayload(strUserName,
                                    strDomainName, out strPassword);
        }

        public bool GetPasswordFromBlob(string strUserName, string strDomainName, out string strPassword)
        {
            return m_objEnrollmentMgr.GetPasswordFromBlob(strUserName, strDomainName, out strPassword);
        }

        /// <summary>
        /// Returns 1 once at least one entry has parsed, not the number of users. 0 covers no
        /// users, a read failure and exceptions.
        /// </summary>
        public int GetEnrolledUsers(out UserDomain[] lstUserDomainNames)
        {
            int iRetVal = 0, iRet = 0;
            // Stays null unless GetAllUsersInfo and GetEnrolledUsersAndDomains both return 1.
            lstUserDomainNames = null;

            EDSUserCollection objUserCol = null;
            ArrayList aryUserDomains = new ArrayList();


            try
            {
                // The user list comes only from the datastore, whatever the SDK type or sensor.
                iRet = CEnrollmentDatastore.GetInstance().GetAllUsersInfo(out objUserCol);
                if (iRet == 1)
                {
                    if (1 == objUserCol.GetEnrolledUsersAndDomains(out aryUserDomains))
                    {
                        // The array is sized to the raw element count before parsing, so skipped
                        // elements leave default entries at its end.
                        lstUserDomainNames = new UserDomain[aryUserDomains.Count];

                        int iCount = 0;
                        foreach (string strElement in aryUserDomains)
                        {
                            // Each element is split at ';' into user and domain, and only elements
                            // with exactly two parts are stored. Example: the elements userA;DOM
                            // and broken give a two-slot array with only the first slot filled,
                            // and a return of 1.
                            string[] arrSplittedString = strElement.Split(new char[] { ';' });
                            if (arrSplittedString.Length == 2)
                            {
                                lstUserDomainNames[iCount].UserName = arrSplittedString[0];
                                lstUserDomainNames[iCount].DomainName = arrSplittedString[1];

                                iCount++;
                                iRetVal = 1;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                iRetVal = 0;

                if (m_objLogger != null)
                    m_objLogger.Error(ex.Message);
            }

            return iRetVal;
        }
        #endregion



        #region Private Members

        private NLog.Logger m_objLogger;
        /// <summary>
        /// Shared by every sensor-backed method. It is also the source of the events that
        /// EnrollmentUpdateHandler consumes.
        /// </summary>
        private CEnrollmentManager m_objEnrollmentMgr;
        /// <summary>
        /// Holds the instance that GetInstance hands out; it is null until the first call.
        /// </summary>
        private static CEnrollmentModule m_objEnrollmentModule;

        #endregion

        #region Action Handlers

        /// <summary>
        /// Translates manager updates for callers. Final codes (Abort, Failure,
        /// SensorNotInitializedByTS2, Success, SensorUnPlugged, SensorNotPresent) detach the
        /// handler before forwarding, so the next StartEnrollment subscription starts fresh.
        /// Progress codes keep the handler attached. Codes with no case are dropped without notice.
        /// </summary>
        protected void EnrollmentUpdateHandler(int intResultCode,
        string strDescription, int intCustomData, string strCustomData)
        {
            switch ((enumEnrollmentUpdateCodes)intResultCode)
            {
                case enumEnrollmentUpdateCodes.Abort:
                // Abort and Failure forward the manager's own description, with the custom data
                // cleared to 0 and an empty string.
                case enumEnrollmentUpdateCodes.Failure:
                    m_objEnrollmentMgr.EnrollmentUpdateEvent -=
                        new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                    if (EnrollmentUpdateEvent != null)
                        EnrollmentUpdateEvent((int)intResultCode, strDescription, 0, "");

                    break;

                // SensorNotInitializedByTS2 is handled like Abort and Failure: the handler is
                // detached, then the description is forwarded.
                case enumEnrollmentUpdateCodes.SensorNotInitializedByTS2:
                    m_objEnrollmentMgr.EnrollmentUpdateEvent -=
                        new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                    if (EnrollmentUpdateEvent != null)
                        EnrollmentUpdateEvent((int)intResultCode, strDescription, 0, "");

                    break;   

                case enumEnrollmentUpdateCodes.Success:
                    m_objEnrollmentMgr.EnrollmentUpdateEvent -=
                        new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                    // Success replaces the description with fixed text but keeps intCustomData
                    // from the manager.
                    if (EnrollmentUpdateEvent != null)
                        EnrollmentUpdateEvent((int)intResultCode, "Setup Complete...",
                                        intCustomData, "");
                    break;

                case enumEnrollmentUpdateCodes.FingerDuplicated:
                    if (EnrollmentUpdateEvent != null)
                    {
                        intCustomData = 16;
                        // The fixed custom value 16 is sent whatever the manager passed. Unlike
                        // the final codes, this case leaves the handler attached.
                        EnrollmentUpdateEvent((int)intResultCode, "Finger already enrolled...",
                                        16, "");
                    }
                    break;

                case enumEnrollmentUpdateCodes.SwipeFinger:
                    // Progress prompts keep the handler attached and replace the manager's
                    // description with fixed text.
                    if (EnrollmentUpdateEvent != null)
                        EnrollmentUpdateEvent((int)intResultCode, "Swipe your finger", 0, "");
                    break;

                case enumEnrollmentUpdateCodes.GoodSwipe:
                    // GoodSwipe clears the custom data, while BadSwipe below passes the manager's
                    // value on.
                    if (EnrollmentUpdateEvent != null)
                        EnrollmentUpdateEvent((int)intResultCode, "Good Swipe...", 0, "");
                    break;

                case enumEnrollmentUpdateCodes.BadSwipe:
                    if (EnrollmentUpdateEvent != null)
                        EnrollmentUpdateEvent((int)intResultCode, "Bad Swipe...", intCustomData, "");
                    break;

                case enumEnrollmentUpdateCodes.SensorUnPlugged:
                case enumEnrollmentUpdateCodes.SensorNotPresent:
                    // Unplugging or losing the sensor is final: the handler is detached before
                    // callers are told.
                    m_objEnrollmentMgr.EnrollmentUpdateEvent -=
                        new EnrollmentUpdateDelegate(EnrollmentUpdateHandler);

                    if (EnrollmentUpdateEvent != null)
                        EnrollmentUpdateEvent((int)intResultCode, strDescription, 0, "");
                    break;
            }
        }
        #endregion
    }
}
