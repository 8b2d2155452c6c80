/*
 * Reads and writes enrolled-user records through the singleton CEnrollmentDatastore. It covers
 * password updates, finger templates for one user or all users, fast-user-switching templates,
 * auto-logon credentials, and replacing a stored template with one the sensor has updated. For two
 * specific COAE.m_SensorProductID values combined with custom ID 1, the template getters take
 * their templates from COAE instead of the datastore. Results come back through out parameters,
 * and a failed lookup gives an empty list or empty string; UpdatePasswordInDataStore instead
 * throws ArgumentException. Each method queries the datastore when called, and every log call is
 * skipped while the shared logger is null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using SyraRia.EDS;
using NLog;
using SyraRia.OAE.Domain;
using SyraRia.OAE;
using SyraRia.TBAUtilities;

namespace SyraRia.AUTH
{
    public class CAuthenticationDataManager
    {
        /// <summary>
        /// These four arrays are filled together by GetUsersFingerData in the constructor and stay
        /// null if loading fails before that call completes.
        /// </summary>
        private byte[][] m_bytFingerData = null;
        private string[] m_strlstUserName = null;
        private string[] m_strlstDomainName = null;
        private int[] m_intlstFingerId = null;

        private EDSUserCollection m_objUserDataCollection = null;
        /// <summary>
        /// The logger is static, so every instance shares it; each constructor reassigns it, and a
        /// failure in any constructor nulls it, which silences logging for all instances.
        /// </summary>
        private static Logger m_Logger = null;
        public CAuthenticationDataManager()
        {
            try
            {
                m_Logger = LogManager.GetLogger("SyraRia.AUTH.Log");
                // The return code of GetAllUsersInfo is not checked here; if the collection comes
                // back null, the next line throws and the catch below handles it.
                CEnrollmentDatastore.GetInstance().GetAllUsersInfo(out m_objUserDataCollection);
                m_objUserDataCollection.GetUsersFingerData(out m_strlstUserName, out m_strlstDomainName, out m_intlstFingerId, out m_bytFingerData);
            }
            catch (Exception)
            {
                // Any failure clears the logger, even one in the datastore load after the logger
                // was obtained, so the object stays usable but logs nothing.
                m_Logger = null;
            }
        }

        /// <summary>
        /// Update user's password in DataStore only if the user has
        /// been already enrolled. Else exception will be thrown
        /// </summary>
        public void UpdatePasswordInDataStore(string strUserName, string strDomain, string strNewPassword)
        {
            EDSUser objUser = null;
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("Entering UpdatePasswordInDataStore method");
                }
                // Null and empty are both rejected; the String.Empty comparisons are plain
                // equality, so a null argument doesn't throw before its null test. For example
                // ("", "DOM") ends in the ArgumentException below.
                if (String.Empty != strUserName && String.Empty != strDomain && null != strUserName && null != strDomain)
                {
                    // The datastore methods signal success by returning 1.
                    if (1 == CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomain, out objUser))
                    {
                        // A record with zero fingers counts as not enrolled, so a password is
                        // stored only for users with at least one template.
                        if (0 != objUser.FingerCount)
                        {
                            CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomain, out objUser);
                            // The record fetched by the second GetUser is the one changed, and
                            // Commit persists the new Password.
                            objUser.Password = strNewPassword;
                            CEnrollmentDatastore.GetInstance().Commit();
                        }
                        else
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Error("Specified user is not enrolled");
                            }
                            throw new ArgumentException("Specified user is not enrolled");
                        }
                    }
                    else
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Error("Cannot get specified user record");
                        }
                        throw new ArgumentException("Cannot get specified user record");
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("Input parameters cannot be empty string or null");
                    }
                    throw new ArgumentException("Input parameters cannot be empty string or null");
                }
            }
            finally
            {
                // Runs on both success and failure, so the exit trace is written even when an
                // ArgumentException escapes.
                if (m_Logger != null)
                {
                    m_Logger.Trace("Exiting UpdatePasswordInDataStore method");
                }
            }
        }

        /// <summary>
        /// This method is invoked to get the fingertemplate of all users enrolled in DataStore
        /// </summary>
        public void GetEnrolledUsersTemplates(out List<FingerTemplate> lstFingerTemplates_out)
        {
            // For these two sensor IDs with custom ID 1, the datastore is not consulted at all. A
            // false result from COAE becomes an empty list.
            if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
            {
                if (InstallationUtilities.GetCustomID() == 1)
                {
                    if (!COAE.GetInstance().GetAllUserTemplateList(out lstFingerTemplates_out))
                    {
                        lstFingerTemplates_out = new List<FingerTemplate>();
                    }
                    return;
                }
            }

            EDSUserCollection objUserDataCollection = null;
            // Outside the COAE case, a failed datastore load also yields an empty list, not null.
            if (1 == CEnrollmentDatastore.GetInstance().GetAllUsersInfo(out objUserDataCollection))
            {
                objUserDataCollection.GetAllUsersFingerTemplates(out lstFingerTemplates_out);
            }
            else
            {
                lstFingerTemplates_out = new List<FingerTemplate>();
            }
        }

        /// <summary>
        /// This method is invoked to get the fingertemplates of the users enrolled for fast user
        /// switching, other than the given user
        /// </summary>
        public void GetFusEnrolledUsersTemplates(string strUserName, string strDomain, out List<FingerTemplate> lstFingerTemplates_out)
        {
            // The list is created up front, so it is empty when the load or the enumeration fails
            // or when no user qualifies.
            lstFingerTemplates_out = new List<FingerTemplate>();
            EDSUserCollection objUserDataCollection = null;
            System.Collections.ArrayList lstUsers = null;
            if (1 == CEnrollmentDatastore.GetInstance().GetAllUsersInfo(out objUserDataCollection) && 1 == objUserDataCollection.GetEnrolledUsersAndDomains(out lstUsers))
            {
                foreach (string strUser in lstUsers)
                {
                    // Each entry has the form "user;domain". For example "user1;DOM" splits into
                    // words[0] "user1" and words[1] "DOM".
                    string[] words = strUser.Split(';');
                    EDSUser objUser = null;
                    // A user's templates are added only if the record loads, EnableFUS is set and
                    // the user is not the given one. The comparison is case-insensitive through
                    // ToLower, so the arguments "User1"/"dom" exclude "user1;DOM". strUserName and
                    // strDomain must be non-null, because ToLower is called on them for every
                    // FUS-enabled user.
                    if (1 == CEnrollmentDatastore.GetInstance().GetUser(words[0], words[1], out objUser) && objUser.EnableFUS &&
                        !(words[0].ToLower() == strUserName.ToLower() && words[1].ToLower() == strDomain.ToLower()))
                    {
                        lstFingerTemplates_out.AddRange(objUser.FingerTemplates);
                    }
                }
            }
        }

        public bool GetAutoLogonUser(out string strName, out string strDomain, out string strPassword)
        {
            strName = "";
            strDomain = "";
            strPassword = "";
            // Returns the datastore's result unchanged, with the three strings as GetAutoLogonUser
            // assigned them.
            if (CEnrollmentDatastore.GetInstance().GetAutoLogonUser(out strName, out strDomain, out strPassword))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method is invoked to get the finger templates of a user enrolled in DataStore
        /// </summary>
        public void GetUserFingerTemplates(string strUserName, string strDomain, out List<FingerTemplate> lstFingerTemplates_out)
        {
            // Uses the same COAE routing as GetEnrolledUsersTemplates, narrowed to one user and
            // domain.
            if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
            {
                if (InstallationUtilities.GetCustomID() == 1)
                {
                    if (!COAE.GetInstance().GetEnrolledUserTemplateList(strUserName, strDomain, out lstFingerTemplates_out))
                    {
                        lstFingerTemplates_out = new List<FingerTemplate>();
                    }
                    return;
                }
            }

            EDSUser objUser = null;
            if (1 == CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomain, out objUser))
            {
                lstFingerTemplates_out = objUser.FingerTemplates;
            }
            else
            {
                // An unknown user gets a new empty list.
                lstFingerTemplates_out = new List<FingerTemplate>();
            }
        }

        /// <summary>
        /// This method is invoked to get password of a paticular user from DataStore
        /// </summary>
        public void GetUserPassword(string strUserName, string strDomain, out string strPassword_out)
        {
            // If the user is not found, the result stays an empty string; otherwise it is the
            // record's Password as stored.
            strPassword_out = "";
            EDSUser objUser = null;
            if (1 == CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomain, out objUser))
            {
                strPassword_out = objUser.Password;
            }
        }

        /// <summary>
        /// Save a template updated by the sensor to HDD, replacing the stored template of the same finger.
        /// </summary>
        /// <param name="objTemplate"></param>
        public void SaveUpdatedTemplateToHDD(FingerTemplate objTemplate)
        {
            try
            {
                if (m_Logger != null)
                {
                    m_Logger.Trace("objTemplate.UserID = " + objTemplate.UserID);
                }
                // Each char of UserID becomes one byte, with the last two chars dropped, and
                // Encoding.Unicode then reads every two bytes as one UTF-16 char. A 10-char UserID
                // therefore gives 8 bytes and a 4-char string.
                byte[] byUD = UnicodeToAscii(objTemplate.UserID);
                string ud = Encoding.Unicode.GetString(byUD, 0, byUD.Length);

                if (m_Logger != null)
                {
                    m_Logger.Trace("ud = " + ud);
                }

                // The decoded text must be "user\domain". Without a backslash, words[1] throws
                // IndexOutOfRangeException, which the catch below logs.
                string[] words = ud.Split('\\');
                string strUserName = words[0];
                string strDomainName = words[1];

                if (m_Logger != null)
                {
                    m_Logger.Trace("save updated template to HDD :strUserName = " + strUserName + " strDomainName = " + strDomainName);
                }

                EDSUser objUser = null;
                if (1 == CEnrollmentDatastore.GetInstance().GetUser(strUserName, strDomainName, out objUser))
                {
                    if (objUser.FingerCount > 0)
                    {
                        // The old template of this finger type is deleted and that delete is
                        // committed before the new template is added and committed. Each step runs
                        // only if the previous one returned 1, so if AddFinger or the final Commit
                        // fails, the finger stays deleted.
                        if (1 == objUser.DeleteFinger(objTemplate.FingerType))
                        {
                            if (m_Logger != null)
                            {
                                m_Logger.Error("save updated template to HDD , DeleteFinger now");
                            }
                            if (1 == CEnrollmentDatastore.GetInstance().CommitDelete())
                            {
                                if (m_Logger != null)
                                {
                                    m_Logger.Error("DeleteFinger succ");
                                }
                                if (1 == objUser.AddFinger(objTemplate))
                                {
                                    if (m_Logger != null)
                                    {
                                        m_Logger.Error("save updated template to HDD , AddFinger now");
                                    }
                                    if (1 == CEnrollmentDatastore.GetInstance().Commit())
                                    {
                                        if (m_Logger != null)
                                        {
                                            m_Logger.Error("AddFinger succ");
                                        }
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Error("FingerCount = 0, but call into save updated template");
                        }
                    }
                }
                else
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Error("fail to get the user to save updated template");
                    }
                }
            }
            catch (Exception)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error("exception occur when save updated template");
                }
            }
        }

        public Byte[] UnicodeToAscii(string src)
        {
            // src must have at least 2 chars: 1 char gives a negative array size and an
            // OverflowException, and 2 chars give an empty array. Any char above 255 makes
            // Convert.ToByte throw OverflowException.
            int srcLength = src.Length;
            byte[] resBytes = new byte[srcLength - 2];

            for (int i = 0; i < (srcLength - 2); i++)
            {
                resBytes[i] = Convert.ToByte(src[i]);
            }

            return resBytes;
        }

    }

}
