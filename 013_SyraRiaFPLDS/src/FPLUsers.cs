/*
 * Defines the serializable user list kept in the encrypted file and a record for a locked item
 * path. FPLUsersCollection finds users by identity: a case-insensitive name match normally, or an
 * account SID match when the OAE SDK type is SDK_WBF. The SID for a name comes from splitting
 * "account@domain" and querying CAccountProfileUtilities. AddUser, RemoveUser and GetUser all
 * apply this rule, and AddUser replaces an existing match. UpgradeAddUser appends without any
 * identity check and is called by DataBaseUpgrade when rebuilding a collection.
 */
using System;
using System.Collections.Generic;
using SyraRia.TBAUtilities;
using System.Xml.Serialization;
using System.Collections;

namespace SyraRia.FPLDS
{
    [Serializable()]
    public class FPLUsersCollection
    {
        private List<FPLUser> m_lstobjUsers;

        public List<FPLUser> lstobjUser
        {
            get
            {
                return m_lstobjUsers;
            }
            set
            {
                m_lstobjUsers = value;
            }
        }

        /// <summary>
        /// Starts with an empty list, so users can be added at once.
        /// </summary>
        public FPLUsersCollection()
        {
            m_lstobjUsers = new List<FPLUser>();
        }

        /// <summary>
        /// Builds a new user without adding it to this collection. The SID is looked up now and is
        /// "" when the lookup fails; a null or empty name gives null.
        /// </summary>
        public void CreateUser(string strUserName,out FPLUser objFPLUser_out)
        {
            objFPLUser_out = null;
            if (strUserName != "" && strUserName != null)
            {
                objFPLUser_out = new FPLUser();
                objFPLUser_out.SID = GetSID(strUserName);
                objFPLUser_out.strUserName = strUserName;
            }
        }

        /// <summary>
        /// The first entry matching the user's name or SID is removed before the append, so the
        /// collection keeps one entry per identity and the new one ends up last.
        /// </summary>
        public void AddUser( FPLUser objFPLUser)
        {
            if (objFPLUser != null)
            {
                RemoveUser(objFPLUser.strUserName);
                m_lstobjUsers.Add(objFPLUser);
            }
        }

        public void RemoveUser( string strUserName)
        {
            if ((strUserName != "") && (strUserName != null))
            {
                string strGetSID = GetSID(strUserName);
                bool bIsEqual = false;
                foreach (FPLUser objUser in m_lstobjUsers)
                {
                    bIsEqual = false;
                    // In SID mode both SIDs must be non-empty; if either is missing nothing
                    // matches, so under SDK_WBF a stored user with no SID is never removed.
                    if (!IsSIDUsed())
                    {
                        bIsEqual = (objUser.strUserName.ToLower() == strUserName.ToLower());
                    }
                    else if (IsValidSID(objUser.SID) == 1 && IsValidSID(strGetSID) == 1)
                    {
                        bIsEqual = (objUser.SID.ToLower() == strGetSID.ToLower());
                    }
                    if (bIsEqual)
                    {
                        m_lstobjUsers.Remove(objUser);
                        // Breaking right after Remove is required, because continuing a foreach
                        // over a modified List throws InvalidOperationException; only the first
                        // match is removed.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The loop does not stop at a match, so when several entries match, the last one is
        /// returned.
        /// </summary>
        public void GetUser( string strUserName, out FPLUser objFPLUser_out)
        {
            objFPLUser_out = null;
            if ((strUserName != "") && (strUserName != null))
            {
                string strGetSID = GetSID(strUserName);
                bool bIsEqual = false;
                foreach (FPLUser objUser in m_lstobjUsers)
                {
                    bIsEqual = false;
                    if (!IsSIDUsed())
                    {
                        bIsEqual = (objUser.strUserName.ToLower() == strUserName.ToLower());
                    }
                    else if (IsValidSID(objUser.SID) == 1 && IsValidSID(strGetSID) == 1)
                    {
                        bIsEqual = (objUser.SID.ToLower() == strGetSID.ToLower());
                    }
                    if (bIsEqual)
                    {
                        objFPLUser_out = objUser;                        
                    }
                }
            }
        }

        /// <summary>
        /// Appends without any duplicate check, accepting only users with a non-empty name and SID;
        /// returns 1 if added, else 0.
        /// </summary>
        public int UpgradeAddUser(FPLUser objUser)
        {
            int iResult = 0;
            if (objUser != null && objUser.strUserName != "" && objUser.strUserName!=null && IsValidSID(objUser.SID)==1)
            {
                m_lstobjUsers.Add(objUser);
                iResult = 1;
            }
            return iResult;
        }

        /// <summary>
        /// Copies the user references into an ArrayList and returns 1 if there was at least one
        /// user, 0 for an empty list. The copied entries are the same objects held in this
        /// collection.
        /// </summary>
        public int UpgradeGetAllUser(out ArrayList lstUsers)
        {
            lstUsers = new ArrayList();
            int iResult = 0;
            if (m_lstobjUsers.Count > 0)
            {
                foreach (FPLUser objUser in m_lstobjUsers)
                {
                    lstUsers.Add(objUser);
                    iResult = 1;
                }
            }
            return iResult;
        }

        protected int IsValidSID(string strSID)
        {
            int iResult = 0;
            if (strSID != null && strSID!="")
            {
                iResult = 1;
            }
            return iResult;
        }

        private bool IsSIDUsed()
        {
            bool bIsSIDUsed = false;
            if (OAE.Domain.eSDKType.SDK_WBF == OAE.COAE.GetInstance().GetSDKType())
            {
                bIsSIDUsed = true;
            }
            else
            {
                bIsSIDUsed = false;
            }
            return bIsSIDUsed;
        }

        /// <summary>
        /// Returns "" when the name has no '@', when the lookup fails, or when anything throws.
        /// </summary>
        private string GetSID(string strUserName)
        {
            string strSID = "";
            try
            {
                CAccountProfileUtilities accountListUtil = new CAccountProfileUtilities();
                string strSIDTemp = "";
                string strAccountName = strUserName.Split('@')[0];
                string strDomain = strUserName.Split('@')[1];
                if (accountListUtil.GetAccountSID(strAccountName, strDomain, out strSIDTemp))
                {
                    strSID = strSIDTemp;
                }
                else
                {
                    strSID = "";
                }
            }
            catch (System.Exception)
            {
                
            }
            return strSID;
        }
    }

    [Serializable()]
    public class FPLLockedItemInfo
    {
        string m_strItemPath;

        public string strItemPath
        {
            get
            {
                return m_strItemPath;
            }
            set
            {
                m_strItemPath = value;
            }
        }
        /// <summary>
        /// The path starts as "", so GetHashCode can lowercase it on a new instance.
        /// </summary>
        public FPLLockedItemInfo()
        {
            m_strItemPath = "";
        }

        /// <summary>
        /// Returns a new instance holding the same path string.
        /// </summary>
        public object Clone()
        {
            FPLLockedItemInfo objFPLLockedItemInfo_clone = new FPLLockedItemInfo();
            objFPLLockedItemInfo_clone.strItemPath = this.strItemPath;
            return objFPLLockedItemInfo_clone;
        }

        /// <summary>
        /// Hashes the lowercased path, so "C:\Data" and "c:\data" give the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            string strIdentity = "";
            strIdentity = m_strItemPath.ToLower();
            return strIdentity.GetHashCode();
        }
    }
}
