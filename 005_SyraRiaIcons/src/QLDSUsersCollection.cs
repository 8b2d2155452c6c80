/*
 * Keeps an in-memory list of QLDSUser records, each holding a list of QLData entries, and offers
 * lookup, add, remove and update operations keyed by user name and domain. Each keyed method first
 * rejects a null or empty name or domain through IsValid, then walks the list to find a user. A
 * user matches by case-insensitive name plus domain or, when IsSIDUsed reports the SDK_WBF SDK
 * type, by case-insensitive SID obtained from GetSID. Work on single entries, such as deleting or
 * filtering QLData, is handed to the matched QLDSUser's own methods, and only the first matching
 * user is acted on because each loop breaks after a hit. The Upgrade methods append and export
 * users without the merging that AddUser performs.
 */
using System;
using System.Collections.Generic;
using SyraRia.OAE.Domain;
using SyraRia.OAE;
using SyraRia.TBAUtilities;
using System.Runtime.Serialization.Formatters.Binary;
using NLog;
using Microsoft.Win32;
using System.Collections;

namespace SyraRia.Icons
{
    /// <summary>
    /// QLdata Single User Collection, according with Database type to implement the different methods to operate the user's qldata
    /// </summary>
    [Serializable]
    public class QLDSUsersCollection
    {

        #region DSMemberVariablesCollection

        private List<QLDSUser> m_lstobjUsers;                                                 // List of all User and their Data inside the Database
        #endregion
        #region DSPropertyCollection

        /// <summary>
        /// The getter hands out the stored list itself, so callers that add to or remove from it
        /// change this collection directly, and the setter replaces the list that every method here
        /// then iterates.
        /// </summary>
        public List<QLDSUser> lstobjUser
        {
            set { m_lstobjUsers = value; }
            get { return m_lstobjUsers; }
        }
        #endregion

        #region DSConstructors

        public QLDSUsersCollection()
        {
            // Starting with an empty list lets every lookup loop run with no users and simply find
            // nothing.
            m_lstobjUsers = new List<QLDSUser>();
        }

        #endregion

        #region DSMethodsCollection
        //==============================================
        //  Name:           CreateUser
        //  Input:          UserName, Domain
        //  Output:         Users Profiel
        //  Description:    Create User Profile
        //  Date:           6/16/09
        //_______________________________________________
        /// <summary>
        /// Create a User and QLData Collection
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="objUser_out"></param>
        public void CreateUser(string strUserName, string strDomain, out QLDSUser objUser_out)
        {
            // The out value stays null when name or domain is null or empty, so callers must check
            // it before use.
            objUser_out = null;
            if (1 == IsValid(strUserName, strDomain))
            {
                // The new user is only returned, not stored; it joins the collection only when
                // passed to AddUser.
                objUser_out = new QLDSUser();
                // The SID comes from an account lookup and is empty when that lookup fails or
                // throws; the user is still built, but under SID matching a user with an empty SID
                // can never be found.
                objUser_out.SID = GetSID(strUserName, strDomain);
                objUser_out.Name = strUserName;
                objUser_out.Domain = strDomain;
                // An empty, non-null list lets entries be appended to the new user at once.
                objUser_out.lstQLData = new List<QLData>();

            }
        }
        /// <summary>
        /// Add a user to the QLDSUsersCollection
        /// </summary>
        /// <param name="objQLDSUser"></param>
        public void AddUser(QLDSUser objQLDSUser)
        {
            // A null user is ignored without any signal to the caller.
            if (objQLDSUser == null)
            {
                return;
            }
            #region Add New User QLData
            // With no users yet, the incoming user is stored as is under a fresh list and no merge
            // step runs.
            if (m_lstobjUsers.Count == 0)
            {
                m_lstobjUsers = new List<QLDSUser>();
                m_lstobjUsers.Add(objQLDSUser);
                return;
            }
            #endregion

            bool blnFound = false;
            #region Update Old User QLData

            // Each stored user is compared with the incoming one by the same rule the lookup
            // methods use; on the first match its QLData is merged in and the loop stops,
            // otherwise the incoming user is appended at the end.
            foreach (QLDSUser objQLUser in m_lstobjUsers)
            {
                blnFound = false;
                // When SIDs are in use, an incoming user with an empty SID matches nobody, so it
                // is always appended as a new entry.
                if (false == IsSIDUsed())
                {
                    blnFound = (objQLUser.Name.ToLower() == objQLDSUser.Name.ToLower() &&
                                                objQLUser.Domain.ToLower() == objQLDSUser.Domain.ToLower());
                }
                else if (1 == IsValidSID(objQLUser.SID) && 1 == IsValidSID(objQLDSUser.SID))
                {
                    blnFound = (objQLUser.SID.ToLower() == objQLDSUser.SID.ToLower());
                }

                if (blnFound)
                {
                    blnFound = true;
                    bool blnExist = false;
                    #region Update the QLData
                    // Merging adds each incoming entry whose QLIconUri, compared
                    // case-insensitively, is not already present; for example stored URIs {a, B}
                    // and incoming {b, c} leave the stored list as {a, B, c}.
                    foreach (QLData dataQL in objQLDSUser.lstQLData)
                    {
                        blnExist = false;
                        if (null != objQLUser.lstQLData)
                        {
                            foreach (QLData dataQLTemp in objQLUser.lstQLData)
                            {
                                if (dataQL.QLIconUri.ToLower() == dataQLTemp.QLIconUri.ToLower())
                                {
                                    blnExist = true;
                                    break;
                                }
                            }
                            if (!blnExist)
                            {
                                objQLUser.lstQLData.Add(dataQL);
                            }
                        }
                        else
                        {
                            // A stored user with no list gets a new one; later incoming entries
                            // then find this list non-null and go through the duplicate check.
                            objQLUser.lstQLData = new List<QLData>();
                            objQLUser.lstQLData.Add(dataQL);
                        }
                    }

                    #endregion
                    break;
                }
            }
            #endregion
            #region  Insert New User QLData
            // blnFound still holds the result for the last user checked, which is the matching one
            // when the loop broke early, so only an unmatched user is appended.
            if (!blnFound)
            {
                m_lstobjUsers.Add(objQLDSUser);
            }
            #endregion
        }

        /// <summary>
        /// Remove a user from the QLDSUsersCollection
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        public void RemoveUser(string strUserName, string strDomain)
        {
            // Nothing happens and nothing is reported when name or domain is invalid or no user
            // matches.
            if (1 == IsValid(strUserName, strDomain))
            {
                string strSID = GetSID(strUserName, strDomain);

                bool blnFound = false;

                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    blnFound = false;

                    if (false == IsSIDUsed())
                    {
                        blnFound = (objUser.Name.ToLower() == strUserName.ToLower() &&
                                                    objUser.Domain.ToLower() == strDomain.ToLower());
                    }
                    else if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                    {
                        blnFound = (objUser.SID.ToLower() == strSID.ToLower());
                    }

                    if (blnFound)
                    {
                        // Breaking right after Remove matters: advancing a foreach over a List
                        // after changing it makes the enumerator throw InvalidOperationException.
                        m_lstobjUsers.Remove(objUser);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Get user QLData by userName and userDomain
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="objUser_out"></param>
        public void GetUser(string strUserName, string strDomain, out QLDSUser objUser_out)
        {
            // The out value is the stored QLDSUser itself, so changes the caller makes to it
            // change the collection's data; it stays null on invalid input or no match.
            objUser_out = null;
            if (1 == IsValid(strUserName, strDomain))
            {
                string strSID = GetSID(strUserName, strDomain);

                bool blnFound = false;

                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    blnFound = false;

                    if (false == IsSIDUsed())
                    {
                        blnFound = (objUser.Name.ToLower() == strUserName.ToLower() &&
                                                    objUser.Domain.ToLower() == strDomain.ToLower());
                    }
                    else if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                    {
                        blnFound = (objUser.SID.ToLower() == strSID.ToLower());
                    }

                    if (blnFound)
                    {
                        objUser_out = objUser;
                        break;
                    }
                }
            }
        }

        #region QLData Operation
        /// <summary>
        /// Add a User's QLData to the Collection
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="objQLData"></param>
        /// <returns></returns>
        public bool AddQLData(string strUserName, string strDomainName, QLData objQLData)
        {
            // Returns true whenever the user is found, even if the entry was skipped as a
            // duplicate; returns false for invalid input or an unknown user, and in that case no
            // user is created.
            bool blnRet = false;
            if (1 == IsValid(strUserName, strDomainName))
            {
                string strSID = GetSID(strUserName, strDomainName);

                bool blnFound = false;

                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    blnFound = false;

                    if (false == IsSIDUsed())
                    {
                        blnFound = (objUser.Name.ToLower() == strUserName.ToLower() &&
                                                    objUser.Domain.ToLower() == strDomainName.ToLower());
                    }
                    else if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                    {
                        blnFound = (objUser.SID.ToLower() == strSID.ToLower());
                    }

                    if (blnFound)
                    {
                        if (null != objUser.lstQLData)
                        {

                            bool blnFind = false;
                            // if an "OEM Online" entry exists for this finger, remove it
                            QLData objQLDataTem = new QLData();
                            foreach (QLData objQLDataTemp in objUser.lstQLData)
                            {
                                if (objQLDataTemp.QLDataFingerType == objQLData.QLDataFingerType && objQLDataTemp.QLIconTip == "OEM Online")
                                {
                                    blnFind = true;
                                    objQLDataTem = objQLDataTemp;
                                    break;
                                }
                            }
                            // Deleting after the loop rather than inside it keeps the foreach from
                            // running over a list that changed under it.
                            if (blnFind) objUser.DeleteQLData(objQLDataTem);
                            bool blnFindQL = false;
                            // Duplicate URIs are refused only for website-type entries, where a
                            // match needs the same finger and the same URI ignoring case; entries
                            // of other database types are always added.
                            if (objQLData.QLDataBaseType == eQLIconDataBaseType.QLIcon_DataBase_Website)
                            {
                                foreach (QLData objQLDataTemp in objUser.lstQLData)
                                {
                                    if (objQLDataTemp.QLDataFingerType == objQLData.QLDataFingerType && objQLDataTemp.QLIconUri.ToLower() == objQLData.QLIconUri.ToLower())
                                    {
                                        blnFindQL = true;
                                        break;
                                    }
                                }
                            }
                            if (!blnFindQL)
                                objUser.AddQLData(objQLData.QLDataFingerType, objQLData);
                            blnRet = true;
                            break;
                        }
                        else
                        {
                            // A user with no list gets one before the entry is added, so neither
                            // the OEM Online removal nor the duplicate check applies to this first
                            // entry.
                            objUser.lstQLData = new List<QLData>();
                            objUser.AddQLData(objQLData.QLDataFingerType, objQLData);
                            blnRet = true;
                            break;
                        }
                    }
                }
            }
            return blnRet;
        }

        /// <summary>
        /// Remove a user's QLData from the Collection according with QLData
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="objQLData"></param>
        /// <returns></returns>
        public bool RemoveQLData(string strUserName, string strDomainName, QLData objQLData)
        {
            // Deletion is delegated to the matched user's DeleteQLData, whose result becomes the
            // return value; false when input is invalid or no user matches.
            bool blnRet = false;
            if (1 == IsValid(strUserName, strDomainName))
            {
                string strSID = GetSID(strUserName, strDomainName);

                bool blnFound = false;

                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    blnFound = false;

                    if (false == IsSIDUsed())
                    {
                        blnFound = (objUser.Name.ToLower() == strUserName.ToLower() &&
                                                    objUser.Domain.ToLower() == strDomainName.ToLower());
                    }
                    else if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                    {
                        blnFound = (objUser.SID.ToLower() == strSID.ToLower());
                    }

                    if (blnFound)
                    {
                        blnRet = objUser.DeleteQLData(objQLData);
                        break;
                    }
                }
            }
            return blnRet;
        }

        /// <summary>
        /// Remove a user's QLData from the collection according with fingerId
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="intFingerId"></param>
        /// <returns></returns>
        public bool RemoveQLData(string strUserName, string strDomainName, eFingerType intFingerId)
        {
            // Removes by finger type through the matched user's DeleteQLData overload and returns
            // its result; false for invalid input or an unknown user.
            bool blnRet = false;
            if (1 == IsValid(strUserName, strDomainName))
            {
                string strSID = GetSID(strUserName, strDomainName);

                bool blnFound = false;

                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    blnFound = false;

                    if (false == IsSIDUsed())
                    {
                        blnFound = (objUser.Name.ToLower() == strUserName.ToLower() &&
                                                    objUser.Domain.ToLower() == strDomainName.ToLower());
                    }
                    else if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                    {
                        blnFound = (objUser.SID.ToLower() == strSID.ToLower());
                    }

                    if (blnFound)
                    {
                        blnRet = objUser.DeleteQLData(intFingerId);
                        break;
                    }
                }
            }
            return blnRet;
        }

        /// <summary>
        /// Remove some user's QLData from the collections according with the fingerId list
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="objlstFingerId"></param>
        /// <param name="objlstQLData"></param>
        /// <returns></returns>
        public bool RemoveQLData(string strUserName, string strDomainName, List<eFingerType> objlstFingerId, out List<QLData> objlstQLData)
        {
            // The out list stays null unless a user is matched; then both it and the return value
            // come from the user's DeleteQLData for the given finger list.
            bool blnRet = false;
            objlstQLData = null;
            if (1 == IsValid(strUserName, strDomainName))
            {
                string strSID = GetSID(strUserName, strDomainName);

                bool blnFound = false;

                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    blnFound = false;

                    if (false == IsSIDUsed())
                    {
                        blnFound = (objUser.Name.ToLower() == strUserName.ToLower() &&
                                                    objUser.Domain.ToLower() == strDomainName.ToLower());
                    }
                    else if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                    {
                        blnFound = (objUser.SID.ToLower() == strSID.ToLower());
                    }

                    if (blnFound)
                    {
                        blnRet = objUser.DeleteQLData(objlstFingerId, out objlstQLData);
                        break;
                    }
                }
            }
            return blnRet;
        }

        /// <summary>
        ///  Remove a user's all QLData from the collection
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <returns></returns>
        public bool RemoveQLData(string strUserName, string strDomainName)
        {
            // The user's list is emptied in place rather than replaced, so a list previously
            // handed out by GetQLData also appears empty.
            bool blnRet = false;
            if (1 == IsValid(strUserName, strDomainName))
            {
                string strSID = GetSID(strUserName, strDomainName);

                bool blnFound = false;

                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    blnFound = false;

                    if (false == IsSIDUsed())
                    {
                        blnFound = (objUser.Name.ToLower() == strUserName.ToLower() &&
                                                    objUser.Domain.ToLower() == strDomainName.ToLower());
                    }
                    else if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                    {
                        blnFound = (objUser.SID.ToLower() == strSID.ToLower());
                    }

                    if (blnFound)
                    {
                        objUser.lstQLData.Clear();
                        blnRet = true;
                        break;
                    }
                }
            }
            return blnRet;
        }

        /// <summary>
        /// Get a user's all QLData
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="objlstQLData"></param>
        /// <returns></returns>
        public bool GetQLData(string strUserName, string strDomainName, out List<QLData> objlstQLData)
        {
            // Unlike the finger overload, the out list starts as a new empty list, so callers get
            // an empty list, not null, on invalid input or no match.
            bool blnRet = false;
            objlstQLData = new List<QLData>();
            if (1 == IsValid(strUserName, strDomainName))
            {
                string strSID = GetSID(strUserName, strDomainName);

                bool blnFound = false;

                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    blnFound = false;

                    if (false == IsSIDUsed())
                    {
                        blnFound = (objUser.Name.ToLower() == strUserName.ToLower() &&
                                                    objUser.Domain.ToLower() == strDomainName.ToLower());
                    }
                    else if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                    {
                        blnFound = (objUser.SID.ToLower() == strSID.ToLower());
                    }

                    if (blnFound)
                    {
                        // The user's own list is handed out, not a copy, so edits by the caller
                        // change the stored data; it is null if that user's list was never set.
                        objlstQLData = objUser.lstQLData;
                        blnRet = true;
                        break;
                    }
                }
            }
            return blnRet;
        }

        /// <summary>
        /// Get a user's QLData according with fingerId and finger type
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="intFingerId"></param>
        /// <param name="objlstQLData"></param>
        /// <returns></returns>
        public bool GetQLData(string strUserName, string strDomainName, eFingerType intFingerId, out List<QLData> objlstQLData)
        {
            // The out list stays null unless a user is matched; the filtering by finger type is
            // done by the user's GetQLData, whose result is returned.
            bool blnRet = false;
            objlstQLData = null;
            if (1 == IsValid(strUserName, strDomainName))
            {
                string strSID = GetSID(strUserName, strDomainName);

                bool blnFound = false;

                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    blnFound = false;

                    if (false == IsSIDUsed())
                    {
                        blnFound = (objUser.Name.ToLower() == strUserName.ToLower() &&
                                                    objUser.Domain.ToLower() == strDomainName.ToLower());
                    }
                    else if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                    {
                        blnFound = (objUser.SID.ToLower() == strSID.ToLower());
                    }

                    if (blnFound)
                    {
                        blnRet = objUser.GetQLData(intFingerId, out objlstQLData);
                        break;
                    }
                }
            }
            return blnRet;
        }

        /// <summary>
        /// Update user's QLData, include qlicon's uri and Tip ,and Finger Type
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="strQLDataUri"></param>
        /// <param name="objSrcFingerType"></param>
        /// <param name="objDestFingerType"></param>
        /// <returns></returns>
        public bool UpdateQLData(string strUserName, string strDomainName, string strQLDataUri, eFingerType objSrcFingerType, eFingerType objDestFingerType)
        {
            // Returns true only when the entry was found and moved to a finger.
            bool blnRet = false;
            // Nothing changes for invalid input, an unknown user, or a URI that the user's
            // DeleteQLData does not remove.
            if (1 == IsValid(strUserName, strDomainName))
            {
                // This value is overwritten through DeleteQLData's out parameter before it is
                // read.
                QLData objQLData = new QLData();
                string strSID = GetSID(strUserName, strDomainName);

                bool blnFound = false;

                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    blnFound = false;

                    if (false == IsSIDUsed())
                    {
                        blnFound = (objUser.Name.ToLower() == strUserName.ToLower() &&
                                                    objUser.Domain.ToLower() == strDomainName.ToLower());
                    }
                    else if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                    {
                        blnFound = (objUser.SID.ToLower() == strSID.ToLower());
                    }

                    if (blnFound)
                    {
                        // The entry is taken out and then put back through AddQLData, so its
                        // finger changes by re-adding rather than by editing in place; a failed
                        // delete leaves the method returning false.
                        if (!objUser.DeleteQLData(strQLDataUri, out objQLData)) break;
                        // An entry on the source finger moves to the destination finger, and any
                        // other entry is put on the source finger instead; with source A and
                        // destination B, an entry on A ends on B while an entry on C ends on A.
                        if (objQLData.QLDataFingerType == objSrcFingerType)
                        {
                            objUser.AddQLData(objDestFingerType, objQLData);
                        }
                        else
                        {
                            objUser.AddQLData(objSrcFingerType, objQLData);
                        }
                        blnRet = true;
                        break;
                    }
                }
            }
            return blnRet;
        }
        /// <summary>
        /// check qlicon data  is existed in collection
        /// </summary>
        /// <param name="strQLDataUri"></param>
        /// <returns></returns>
        public bool IsQLDataExistInCollection(string strQLDataUri)
        {
            // Stops at the first user whose IsQLDataExist reports the URI; how the URI is compared
            // is decided by QLDSUser, and an empty collection gives false.
            bool blnExists = false;
            foreach (QLDSUser objQLDSUser in lstobjUser)
            {
                if (objQLDSUser.IsQLDataExist(strQLDataUri))
                {
                    blnExists = true;
                    break;
                }

            }
            return blnExists;
        }
        #endregion

        /// <summary>
        /// Appends without looking for an existing user with the same name, domain or SID, unlike
        /// AddUser, so the same account can be stored twice; requires a non-null user with
        /// non-empty name, domain and SID, and returns 1 on success and 0 otherwise.
        /// </summary>
        public int UpgradeAddUser(QLDSUser objUser)
        {
            int ret = 0;
            if ((objUser != null) &&
                 (1 == IsValid(objUser.Name, objUser.Domain)) &&
                 (1 == IsValidSID(objUser.SID)))
            {
                m_lstobjUsers.Add(objUser);    // the User (a node with data) in the database

                ret = 1;
            }
            return ret;
        }

        /// <summary>
        /// Copies the user references into a new ArrayList and returns 1 when at least one user was
        /// copied, 0 for an empty collection; the out list is never null.
        /// </summary>
        public int UpgradeGetAllUser(out ArrayList lstUsers)
        {
            lstUsers = new ArrayList();
            int ret = 0;
            if (m_lstobjUsers.Count > 0)
            {
                foreach (QLDSUser objUser in m_lstobjUsers)
                {
                    lstUsers.Add(objUser);
                    ret = 1;
                }
            }
            return ret;
        }

        #endregion    //  for methods section
        #region GeneralMethod
        //==============================================
        //  Name:           IsValid
        //  Input:          userName, Domain
        //  Output:         int
        //  Description:    General validation
        //  Date:           6/11/09
        //_______________________________________________
        protected int IsValid(string strUserName, string strDomain)
        {
            // Returns 1 only when both name and domain are non-null and non-empty; whitespace-only
            // strings still pass.
            int ret = 0;
            if ((strUserName != null && strDomain != null) &&
                    strUserName != "" && strDomain != "")
            {
                ret = 1;
            }
            return ret;
        }

        /// <summary>
        /// Only null or empty counts as invalid; the SID's format is not checked.
        /// </summary>
        protected int IsValidSID(string strSID)
        {
            int blnRet = 0; // false;
            if (strSID != null && strSID != "")
            {
                blnRet = 1; // true;
            }

            return blnRet;
        }

        /// <summary>
        /// The SDK type from the COAE instance picks the matching rule, and since this is called on
        /// every loop pass, each comparison uses the SDK type current at that moment.
        /// </summary>
        private bool IsSIDUsed()
        {
            bool blnRet = false;
            if (eSDKType.SDK_WBF == COAE.GetInstance().GetSDKType() )
            {
                blnRet = true;
            }
            else
            {
                blnRet = false;
            }

            return blnRet;
        }


        /// <summary>
        /// Asks CAccountProfileUtilities for the account SID and returns an empty string both when
        /// the lookup reports failure and when it throws, so callers see both cases alike as having
        /// no SID.
        /// </summary>
        private string GetSID(string strUserName, string strDomainName)
        {
            string retVal = "";
            try
            {
                CAccountProfileUtilities objUtilities = new CAccountProfileUtilities();
                string strSID = "";
                if (objUtilities.GetAccountSID(strUserName, strDomainName, out strSID))
                {
                    retVal = strSID;
                }
                else
                {
                    retVal = "";
                }
            }
            catch (Exception ex)
            {
            }

            return retVal;
        }
        #endregion// General Method
    }
}
