/*
 * Keeps an in-memory set of user profiles together with backup fingerprint data and a password
 * string, and the whole set can be serialized. Profiles enter only through AddCTSUserProfile,
 * which takes one only when it is non-null and CProfileUtilities.IsValid accepts its EDS user name
 * and domain. GetCTSUserProfile returns the first stored profile matching a user, and
 * GetAllCTSUserProfiles hands out a copy of the list. Each returns UserProfileStatus.Success as an
 * int, or 0 on failure.
 */
using System;
using System.Collections;
using SyraRia.Icons;
using SyraRia.EDS;
using NLog;

namespace SyraRia.ProfileManagement
{
    [Serializable()]

    public class CTSUserProfileCollection
    {
        #region Instance Variables

        /// <summary>
        /// The list is untyped, and both loops cast each element to CTSUserProfile, so anything
        /// else stored here would throw InvalidCastException during enumeration.
        /// </summary>
        private ArrayList m_lstCTSUserProfile;
        private System.Collections.Generic.List<BackupFingerprintData> m_BackupFingerprintDataList;
        private string m_sttPassword;

        #endregion

        #region Instance Properties
        public System.Collections.Generic.List<BackupFingerprintData> BackupFingerprintDataList
        {
            get { return m_BackupFingerprintDataList; }
            set { m_BackupFingerprintDataList = value; }
        }

        public string Password
        {
            get { return m_sttPassword; }
            set { m_sttPassword = value; }
        }

        #endregion

        #region Constructor

        public CTSUserProfileCollection()
        {
            m_lstCTSUserProfile = new ArrayList();
            m_BackupFingerprintDataList = null;
            m_sttPassword = null;
        }

        #endregion

        #region Private Function

        /// <summary>
        /// On 0 the out parameter stays null, whether the name was rejected by IsValid or no stored
        /// profile matched.
        /// </summary>
        internal int GetCTSUserProfile(string strUserName, string strDomainName, out CTSUserProfile objUser_out)
        {
            objUser_out = null;
            int iReturn = 0;
            bool bIsSID = false;
            string strUserSID = "";
            CProfileUtilities objUtility = new CProfileUtilities();
            if (objUtility.IsValid(strUserName, strDomainName, out bIsSID, out strUserSID))
            {
                bool bFound = false;
                foreach (CTSUserProfile objUser in m_lstCTSUserProfile)
                {
                    bFound = false;
                    if (bIsSID)
                    {
                        // Matching ignores case through ToLower; a SID match wins, otherwise it
                        // falls back to name plus domain. Every stored profile's EDSUser, SID,
                        // Name and Domain are dereferenced here, so each must be non-null.
                        bFound = (objUser.EDSUser.SID.ToLower() == strUserSID.ToLower()); //check for SID
                        if (!bFound)
                        {
                            bFound = (objUser.EDSUser.Name.ToLower() == strUserName.ToLower()) && (objUser.EDSUser.Domain.ToLower() == strDomainName.ToLower());
                        }
                    }
                    else
                    {
                        bFound = (objUser.EDSUser.Name.ToLower() == strUserName.ToLower()) && (objUser.EDSUser.Domain.ToLower() == strDomainName.ToLower()); //"username@domain" without SID
                    }
                    if (bFound)
                    {
                        objUser_out = objUser;
                        iReturn = (int)UserProfileStatus.Success;
                        // Stops at the first hit, so when one user was added twice the earlier
                        // entry is always returned.
                        break;
                    }
                }
            }

            return iReturn;
        }

        internal int AddCTSUserProfile(
            CTSUserProfile objUser)
        {
            int iReturn = 0;
            bool bIsSID = false;
            string strUserSID = "";

            CProfileUtilities objUtility = new CProfileUtilities();
            // The null test must come first: the && short-circuit keeps EDSUser from being read on
            // a null profile. No duplicate check is made, so the same user can be added
            // repeatedly.
            if ((objUser != null) && (objUtility.IsValid(objUser.EDSUser.Name, objUser.EDSUser.Domain, out bIsSID, out strUserSID)))
            {
                m_lstCTSUserProfile.Add(objUser);
                iReturn = (int)UserProfileStatus.Success;
            }

            return iReturn;
        }


        #endregion

        #region Public Function

        public int GetAllCTSUserProfiles(out ArrayList objlstUsers_out)
        {
            // A new list is always created, so callers never get null. An empty collection still
            // yields an empty list, but with return code 0.
            objlstUsers_out = new ArrayList();
            int iReturn = 0;
            if (m_lstCTSUserProfile.Count > 0)
            {
                foreach (CTSUserProfile objUser in m_lstCTSUserProfile)
                {
                    // Only the references are copied; changing a returned profile changes the
                    // stored one, while adding to or removing from the returned list does not.
                    objlstUsers_out.Add(objUser);
                }
                iReturn = (int)UserProfileStatus.Success;
            }

            return iReturn;

        }
        #endregion

    }
}
