/*
 * Keeps an in-memory, serializable list of per-user EDSUser records together with one shared
 * UserIndependentSetting, and offers lookup, update-or-create and pruning operations over that
 * list. Nearly every per-user method repeats the same match rule. When the SDK type reported by
 * COAE is SDK_WBF, an entry is found by a case-insensitive SID comparison; otherwise it is found
 * by case-insensitive name and domain. Setters change the first match or append a new EDSUser,
 * some directly and some through AddUser, which merges finger templates into an existing record.
 * GetUser, CheckUserIsExist, GetFusUser and GetAllEDSUser also remove entries whose accounts no
 * longer resolve, and report this through b_NeedSave so the caller can store the list again.
 */
using System;
using System.Collections;
using System.Security.AccessControl;
using System.Collections.Generic;

using SyraRia.TBAUtilities;
using SyraRia.OAE;
using SyraRia.OAE.Domain;

namespace SyraRia.EDS
{
    /// <summary>
    /// User's Collection
    /// </summary>
    [Serializable]
    public class EDSUserCollection
    {
        /// <summary>
        /// Untyped list in insertion order whose elements are all cast to EDSUser by the foreach
        /// loops, so any other element type would fail the cast during enumeration. Order matters.
        /// Most lookups stop at the first match, GetAutoLogonUser and GetUserOfGuid report the
        /// first qualifying entry, and AddDeleteUser, AddUser and DeleteUserTemplate move the
        /// record they handle to the end.
        /// </summary>
        private ArrayList m_lstUsers;
        /// <summary>
        /// Single settings object shared by all users rather than stored per entry. GetUpdateTime,
        /// SetUpdateTime, GetSerialNumber and SetSerialNumber dereference it without a null check,
        /// so it must be non-null before any of them is called.
        /// </summary>
        private UserIndependentSetting m_indepedentSetting;

         /// <summary>
         /// Exposes the same object held in the field, not a copy. The setter accepts null, after
         /// which the update-time and serial-number accessors throw NullReferenceException until
         /// CreateUserIndependentSetting or UpgradeSetUserIndependentSetting supplies an instance
         /// again.
         /// </summary>
         public UserIndependentSetting IndepedentSetting
        {
            get { return m_indepedentSetting; }
            set { m_indepedentSetting = value; }
        }

        /// <summary>
        /// Starts with an empty list and a default shared setting. If an instance is restored
        /// through runtime serialization, constructors are not run, and
        /// CreateUserIndependentSetting can then be called to fill in a missing setting without
        /// overwriting an existing one.
        /// </summary>
        public EDSUserCollection()
        {
            m_lstUsers = new ArrayList();
            CreateUserIndependentSetting();
        }

        //safe user creation functions.

        ///AddDeleteUser
        internal int AddDeleteUser(EDSUser objUser)
        {
            // Inserts by replacement: the first entry matching the user's name and domain (or SID)
            // is removed and the given object is appended, so nothing from the old record
            // survives. Returns 1 after inserting and 0 for a null argument. Throws
            // ArgumentException when the name or domain is null or empty.
            int iRet = 0;
            if (objUser != null)
            {
                if (IsValid(objUser.Name, objUser.Domain) == 1)
                {
                    // DeleteUser removes at most one matching entry, so if the list already held
                    // duplicates for this user, the others remain next to the appended object.
                    DeleteUser(objUser.Name, objUser.Domain);
                    // The caller's object itself is stored, so later changes the caller makes to
                    // it show up in the collection.
                    m_lstUsers.Add(objUser);
                    iRet = 1;
                }
                else
                {
                    throw new ArgumentException("Parameters are either null or in bad format");
                }
            }
            return iRet;
        }

        ///AddUser
        internal int AddUser(EDSUser objUser)
        {
            // Update-or-create that merges fingerprints. With no existing match, the object is
            // appended unchanged. With a match that has no fingers, the incoming object replaces
            // it. Otherwise the existing record is kept: its password is overwritten with the
            // incoming one, whatever that value is, each incoming finger type it lacks is copied
            // in, and the record is moved to the end. Returns 1 on success and 0 for null. Throws
            // ArgumentException on a null or empty name or domain.
            int iRet = 0;
            if (objUser != null)
            {
                if (IsValid(objUser.Name, objUser.Domain) == 1)
                {
                    EDSUser objOldUser = new EDSUser();

                    bool b_NeedSave = false;
                    // GetUser overwrites objOldUser with the matched entry (the last one when
                    // several match). It also runs the existence check on every other entry and
                    // may prune some. AddUser does not pass GetUser's b_NeedSave result on to its
                    // own caller.
                    if (GetUser(objUser.Name, objUser.Domain, out objOldUser, out b_NeedSave) == 1)
                    {
                        eFingerType[] iFIDArr;
                        int iOldFingerCount = objOldUser.FingerCount;
                        // A record without fingers has nothing to merge into, so the incoming
                        // object, with its own settings, takes its place. Settings held only on
                        // the old record, such as flags or paths, are not carried over.
                        if (iOldFingerCount == 0)
                        {
                            DeleteUser(objUser.Name, objUser.Domain);
                            m_lstUsers.Add(objUser);
                            iRet = 1;
                            return 1;
                        }
                        // IDs of the fingers already enrolled on the kept record; each incoming
                        // finger type is tested against this array.
                        objOldUser.GetFingerIDs(out iFIDArr);
                        // The password always follows the incoming object, although the rest of
                        // the old record is kept.
                        objOldUser.Password = objUser.Password;

                        eFingerType[] eUserFIDArr;
                        objUser.GetFingerIDs(out eUserFIDArr);

                        int iUserFingerCount = objUser.FingerCount;
                        int index = 0;
                        // Linear membership test: for each incoming finger type the old IDs are
                        // scanned, and finishing with index equal to iOldFingerCount means the
                        // type was not found. Example: old IDs {A, B} and incoming {B, C}. B
                        // breaks at index 1; C runs to index 2, which equals the count of 2, so
                        // only C's template is added. An incoming finger whose type already exists
                        // does not replace the old template.
                        for (int iUserIndex = 0; iUserIndex < iUserFingerCount; iUserIndex++)
                        {
                            index = 0;
                            for (; index < iOldFingerCount; index++)
                            {
                                if (eUserFIDArr[iUserIndex] == iFIDArr[index])
                                    break;
                            }
                            if (iOldFingerCount == index)
                            {
                                FingerTemplate fpTemplate;
                                // GetFinger fetches the incoming template for that finger type and
                                // AddFinger attaches it to the kept record, so the kept record
                                // gains only new finger types.
                                objUser.GetFinger(eUserFIDArr[iUserIndex], out fpTemplate);
                                objOldUser.AddFinger(fpTemplate);
                            }
                        }
                        // With a single match, DeleteUser removes exactly the record held in
                        // objOldUser, and appending it again moves the merged record to the end of
                        // the list.
                        DeleteUser(objUser.Name, objUser.Domain);
                        m_lstUsers.Add(objOldUser);
                        iRet = 1;
                    }
                    else
                    {
                        // No match was found, so the incoming object is added as a new user.
                        m_lstUsers.Add(objUser);
                        iRet = 1;
                    }
                }
                else
                {
                    throw new ArgumentException("Parameters are either null or in bad format");
                }
            }
            return iRet;
        }

        ///DeleteUser
        internal int DeleteUser(string strUserName, string strDomainName)
        {
            // Removes the first entry matching by name and domain, or by SID, and returns 1, or
            // returns 0 when nothing matched. Throws ArgumentException for a null or empty name or
            // domain. The SID is looked up once before the loop; if GetSID returns an empty
            // string, no entry can match in SID mode.
            int iRet = 0;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    // IsSIDUsed is queried for each entry, so the mode follows whatever SDK type
                    // COAE reports at that moment. Name mode compares both name and domain
                    // case-insensitively through ToLower, so "UserA"/"DOMAIN" matches
                    // "usera"/"domain". In SID mode both SIDs must be non-empty; otherwise the
                    // entry is not a match. The same rule appears in the later lookups.
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        // Removing from the ArrayList invalidates the foreach enumerator, so the
                        // break immediately afterwards is required; advancing the loop after
                        // Remove would throw InvalidOperationException.
                        m_lstUsers.Remove(objUser);
                        iRet = 1;
                        break;
                    }
                }
            }
            else
            {
                throw new ArgumentException("Parameters are either null or in bad format");
            }
            return iRet;
        }

        ///DeleteUserTemplate:clear the user's finger data.
        internal int DeleteUserTemplate(string strUserName, string strDomainName)
        {
            // Empties the finger templates of the first matching entry and keeps its other
            // settings. Returns 1 when the entry was found and 0 otherwise. Throws
            // ArgumentException for a null or empty name or domain.
            int iRet = 0;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        // The entry is removed, cleared and added again, so it ends up at the end
                        // of the list. The break that follows is needed for the same enumerator
                        // reason as in DeleteUser.
                        m_lstUsers.Remove(objUser);
                        objUser.FingerTemplates.Clear();
                        m_lstUsers.Add(objUser);
                        iRet = 1;
                        break;
                    }
                }
            }
            else
            {
                throw new ArgumentException("Parameters are either null or in bad format");
            }
            return iRet;
        }

        ///DeleteAllUser
        internal int DeleteAllUser()
        {
            // Empties the user list but leaves the shared UserIndependentSetting untouched; always
            // returns 1.
            m_lstUsers.Clear();
            return 1;
        }

        ///GetUser
        /// bNeedSave means one user no longer exist.
        internal int GetUser(string strUserName, string strDomainName, out EDSUser objUser_out, out bool b_NeedSave)
        {
            // Returns 1 with the matching entry, or 0 with null. An invalid name or domain returns
            // 0 without looking at or changing the list. Each non-matching entry is checked for
            // existence along the way, and entries that fail the check are removed after the loop.
            objUser_out = null;
            int iRet = 0;
            b_NeedSave = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                // CLoginUserUtilities provides the existence check in name mode; in SID mode,
                // GetAccount resolves the stored SID instead.
                CLoginUserUtilities clsLoginUser = new CLoginUserUtilities();
                List<EDSUser> lstDeleted = new List<EDSUser>();
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                string strTmpUserName = "";
                string strTmpDomainName = "";
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    // There is no break here: the loop continues so that every other entry still
                    // gets its existence check, and a later duplicate match overwrites
                    // objUser_out.
                    if (b)
                    {
                        objUser_out = objUser;
                        iRet = 1;
                    }
                    else
                    {
                        // A non-matching entry is checked against the system: in name mode by
                        // CheckIsUserExist, in SID mode by resolving its SID to an account. In SID
                        // mode an entry with an empty SID leaves b false and is queued for
                        // removal. The resolved name and domain are discarded; only success
                        // matters.
                        b = false;
                        strTmpUserName = "";
                        strTmpDomainName = "";
                        if (!IsSIDUsed())
                        {
                            b = clsLoginUser.CheckIsUserExist(objUser.Name, objUser.Domain);
                        }
                        else
                        {
                            if (1 == IsValidSID(objUser.SID))
                                b = GetAccount(objUser.SID, out strTmpUserName, out strTmpDomainName);
                        }
                        if (b)
                        {
                        }
                        else
                        {
                            // Removal waits until after the loop, because changing the ArrayList
                            // while a foreach is enumerating it would throw.
                            lstDeleted.Add(objUser);
                        }
                    }
                }

                // b_NeedSave tells the caller that the list shrank and should be stored again. The
                // matched entry itself is never pruned here, even if its account no longer
                // resolves.
                if (lstDeleted.Count != 0)
                {
                    foreach (EDSUser objUser in lstDeleted)
                    {
                        m_lstUsers.Remove(objUser);
                    }
                    b_NeedSave = true;
                }

            }

            return iRet;
        }


        //if one user no longer exist, the function will return true.
        internal bool CheckUserIsExist(out bool b_NeedSave)
        {
            // Runs the same existence check as GetUser over every entry, with no lookup target,
            // and removes every entry that fails it. Both the return value and b_NeedSave become
            // true only when at least one entry was removed; an empty list returns false.
            bool b_return = false;
            b_NeedSave = false;

            CLoginUserUtilities clsLoginUser = new CLoginUserUtilities();
            List<EDSUser> lstDeleted = new List<EDSUser>();
            bool b = false;
            string strTmpUserName = "";
            string strTmpDomainName = "";
            foreach (EDSUser objUser in m_lstUsers)
            {
                b = false;
                if (!IsSIDUsed())
                {
                    b = clsLoginUser.CheckIsUserExist(objUser.Name, objUser.Domain);
                }
                else
                {
                    if (1 == IsValidSID(objUser.SID))
                        b = GetAccount(objUser.SID, out strTmpUserName, out strTmpDomainName);
                }
                if (b)
                {
                }
                else
                {
                    lstDeleted.Add(objUser);
                }
            }
            if (lstDeleted.Count != 0)
            {
                b_return = true;
                foreach (EDSUser objUser in lstDeleted)
                {
                    m_lstUsers.Remove(objUser);
                }
                b_NeedSave = true;
            }

            return b_return;
        }

        internal bool GetFusUser(string strUserName, string strDomainName, out bool b_NeedSave)
        {
            // Returns true when some entry other than the given user still resolves to an account
            // and has at least one finger enrolled. Other users' entries that no longer resolve
            // are pruned, and b_NeedSave reports this. Example in name mode: the list holds the
            // caller with 2 fingers, another existing user with 0 and a third existing user with
            // 1, so the result is true because of the third. The arguments are not validated.
            bool bRes = false;
            b_NeedSave = false;
            try
            {

                CLoginUserUtilities clsLoginUser = new CLoginUserUtilities();
                List<EDSUser> lstDeleted = new List<EDSUser>();
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                string strTmpUserName = "";
                string strTmpDomainName = "";
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        // "Other user" in name mode means the name or the domain differs, compared
                        // case-insensitively.
                        b = objUser.Name.ToLower() != strUserName.ToLower() || objUser.Domain.ToLower() != strDomainName.ToLower();
                    }
                    else
                    {
                        // In SID mode an entry counts as another user only when both SIDs are
                        // non-empty and differ. If either is empty, b stays false and the entry is
                        // neither counted nor pruned, unlike in GetUser.
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() != strSID.ToLower();
                    }
                    if (b)
                    {
                        b = false;
                        if (!IsSIDUsed())
                        {
                            b = clsLoginUser.CheckIsUserExist(objUser.Name, objUser.Domain);
                        }
                        else
                        {
                            if (1 == IsValidSID(objUser.SID))
                                b = GetAccount(objUser.SID, out strTmpUserName, out strTmpDomainName);
                        }
                        if (b)
                        {
                            // Finding one qualifying user sets the result, but the loop continues
                            // so that the existence check and pruning cover the whole list.
                            if (objUser.FingerCount > 0)
                            {
                                bRes = true;

                            }
                        }
                        else
                        {
                            lstDeleted.Add(objUser);
                        }
                    }

                }
                if (lstDeleted.Count != 0)
                {
                    foreach (EDSUser objUser in lstDeleted)
                    {
                        m_lstUsers.Remove(objUser);
                    }
                    b_NeedSave = true;
                }
            }
            catch (Exception)
            {
            }
            // An exception ends the try block silently. The method then returns whatever bRes had
            // reached, and b_NeedSave stays false if the exception came before the pruning step
            // after the loop.
            return bRes;
        }

        internal bool GetFusFlag(string strUserName, string strDomainName, out bool value)
        {
            // Reads EnableFUS from the first matching entry without validating the arguments.
            // Returns true even when nothing matched, with value left false. Returns false only
            // when an exception was thrown, for example from ToLower on a null name in name mode
            // while the list holds entries.
            bool bRes = false;
            value = false;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        // The break stops at the first match; for an unknown user the value stays
                        // false, so false also stands for "no record".
                        value = objUser.EnableFUS;
                        break;
                    }
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }


        internal bool SetFusFlag(string strUserName, string strDomainName, bool value)
        {
            // Sets EnableFUS on the first match, or appends a new entry that carries only SID,
            // name, domain and the flag. The new entry goes directly into the list rather than
            // through AddUser, so no validation, merge or pruning runs. Returns true unless an
            // exception occurred.
            bool bRes = false;
            bool bFind = false;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.EnableFUS = value;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    // Fields not set here keep whatever values the EDSUser constructor gives them.
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.EnableFUS = value;
                    m_lstUsers.Add(objUser);
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }


        internal bool GetTouchCtrlFlag(string strUserName, string strDomainName,out int m_TouchCtrlIndex)
        {
            // Returns true with the stored TouchControlsIndex when the user is found. When the
            // user is not found, it appends a new entry with FUS, QL and the index cleared, and
            // returns false with index 0. An exception yields true with index 0, so true with 0 is
            // reported both for a stored 0 and for a thrown exception.
            bool bRes = false;
            bool bFind = false;
            m_TouchCtrlIndex = 0;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        m_TouchCtrlIndex = objUser.TouchControlsIndex;
                        bRes = true;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    // Explicit defaults for a first-time user. The entry is written to the list so
                    // the next call finds it and returns true.
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.EnableFUS = false;
                    objUser.EnableQL = false;
                    objUser.TouchControlsIndex = 0;
                    m_lstUsers.Add(objUser);
                    // False here means the entry was just created, not read.
                    bRes = false;
                    m_TouchCtrlIndex = 0;
                }
            }
            catch (Exception)
            {
                bRes = true;
                m_TouchCtrlIndex = 0;
            }
            return bRes;
        }

        internal bool SaveTouchCtrlFlag(string strUserName, string strDomainName,int m_TouchCtrlIndex,bool b_FusFlag,bool b_QLFlag)
        {
            // Writes the FUS flag, the QL flag and the touch-control index together to the first
            // match, or appends a new entry holding all three. No IsValid check is made, and the
            // entry is appended directly rather than through AddUser. Returns true unless an
            // exception occurred.
            bool bRes = false;
            bool bFind = false;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.EnableFUS = b_FusFlag;
                        objUser.EnableQL = b_QLFlag;
                        objUser.TouchControlsIndex = m_TouchCtrlIndex;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.EnableFUS = b_FusFlag;
                    objUser.EnableQL = b_QLFlag;
                    objUser.TouchControlsIndex = m_TouchCtrlIndex;
                    m_lstUsers.Add(objUser);
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }


        //Quick Launsh

        internal bool GetQLFlag(string strUserName, string strDomainName, out bool value)
        {
            // Same shape as GetFusFlag but reads EnableQL. Returns true with value false when
            // nothing matched, and false only when an exception was thrown.
            bool bRes = false;
            value = false;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        value = objUser.EnableQL;
                        break;
                    }
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }


        internal bool SetQLFlag(string strUserName, string strDomainName, bool value)
        {
            // Same shape as SetFusFlag, for EnableQL. A missing user gets a new entry appended
            // directly, without AddUser, so no merge or pruning happens.
            bool bRes = false;
            bool bFind = false;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.EnableQL = value;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.EnableQL = value;
                    m_lstUsers.Add(objUser);
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }


        //Auto Logon, may be used to log on as windows
        internal bool GetAutoLogonUser(out string strUserName, out string strDomainName, out string strPassword)
        {
            // Returns the first entry in list order whose EnableAutoLogon is set, with its stored
            // name, domain and password. Returns false with three empty strings when no entry has
            // the flag or the list is empty. Because the scan stops at the first flagged entry,
            // list order decides which user is reported when several are flagged.
            bool bRes = false;
            strUserName = "";
            strDomainName = "";
            strPassword = "";
            foreach (EDSUser objUser in m_lstUsers)
            {
                if (objUser.EnableAutoLogon)
                {
                    strUserName = objUser.Name;
                    strDomainName = objUser.Domain;
                    strPassword = objUser.Password;
                    bRes = true;
                    return bRes;
                }
            }
            return bRes;
        }


        internal bool ClearAutoLogonUser()
        {
            // Clears EnableAutoLogon on the first flagged entry only and returns true; with no
            // flagged entry it also returns true. Only an exception yields false. Entries flagged
            // later in the list keep their flag.
            bool bRes = false;
            try
            {
                foreach (EDSUser objUser in m_lstUsers)
                {
                    if (objUser.EnableAutoLogon)
                    {
                        objUser.EnableAutoLogon = false;
                        bRes = true;
                        return bRes;
                    }
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        internal bool SetAutoLogonUser(string strUserName, string strDomainName, string strPassword)
        {
            // Turns EnableAutoLogon on for the matching user and stores the given password there,
            // creating the entry if needed. Other entries' flags are not changed here. Returns
            // false for a null or empty name or domain, or when an exception occurs.
            bool bRes = false;
            bool bFind = false;
            try
            {
                if (IsValid(strUserName, strDomainName) == 1)
                {
                    string strSID = GetSID(strUserName, strDomainName);
                    bool b = false;
                    foreach (EDSUser objUser in m_lstUsers)
                    {
                        b = false;
                        if (!IsSIDUsed())
                        {
                            b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                        }
                        else
                        {
                            if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                                b = objUser.SID.ToLower() == strSID.ToLower();
                        }
                        if (b)
                        {
                            bFind = true;
                            // The new password replaces any stored one, and the method returns at
                            // once, so the bFind block below runs only when nothing matched.
                            objUser.EnableAutoLogon = true;
                            objUser.Password = strPassword;
                            bRes = true;
                            return bRes;
                        }
                    }
                    if (!bFind)
                    {
                        EDSUser objUser = new EDSUser();
                        objUser.SID = GetSID(strUserName, strDomainName);
                        objUser.Password = strPassword;
                        objUser.Domain = strDomainName;
                        objUser.Name = strUserName;
                        objUser.EnableAutoLogon = true;
                        // The new auto-logon entry is appended directly, not through AddUser, so
                        // no merge or pruning happens.
                        m_lstUsers.Add(objUser);
                        bRes = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        internal string GetTileImagePath(string strUserName, string strDomainName)
        {
            // Returns the matching entry's TileImagePath, or null when the arguments are invalid
            // or no entry matches, so a stored null cannot be told apart from "not found".
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        return objUser.TileImagePath;
                    }
                }
            }
            return null;
        }

        internal bool SetTileImagePath(string strUserName, string strDomainName, string strPath)
        {
            // Updates TileImagePath on the match; otherwise it builds a new entry and hands it to
            // AddUser. The bare block after the loop is reached only because the match path
            // returns early. Returns false only for a null or empty name or domain.
            bool bRes = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.TileImagePath = strPath;
                        bRes = true;
                        return bRes;
                    }
                }
                {
                    //If user is not found, create one.
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.TileImagePath = strPath;
                    // AddUser calls GetUser, which normally finds no match for this new user and
                    // so appends it. On the way it runs the existence check on every other entry
                    // and may prune some, and that outcome is not reported to this method's
                    // caller.
                    AddUser(objUser);
                    bRes = true;
                }
            }
            return bRes;
        }

        internal int GetTouchControlsIndex(string strUserName, string strDomainName)
        {
            // Returns the stored index for the match, or 0 when the arguments are invalid or no
            // entry matches, so 0 also stands for "not found".
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        return objUser.TouchControlsIndex;
                    }
                }
            }
            return 0;


        }

        internal bool SetTouchControlsIndex(string strUserName, string strDomainName, int index)
        {
            // Same update-or-create pattern as SetTileImagePath, for TouchControlsIndex, with
            // creation going through AddUser and its pruning side effect.
            bool bRes = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.TouchControlsIndex = index;
                        bRes = true;
                        return bRes;
                    }
                }
                {
                    //If user is not found, create one.
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.TouchControlsIndex = index;
                    AddUser(objUser);
                    bRes = true;
                }
            }
            return bRes;
        }

        internal string GetTheme(string strUserName, string strDomainName)
        {
            // Returns the stored Theme string, or null for invalid arguments or when no entry
            // matches.
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        return objUser.Theme;
                    }
                }
            }
            return null;
        }

        //Startup cleans up the user's password / fingers if the user is logged off while these settings are a problem; I can't be perfect, so this setting is made one whenever a user is logged on.
        internal bool GetStartupFlag(string strUserName, string strDomainName, out int status, out int isEmpty)
        {
            // When the user is found, status is the entry's iStartupFlag, isEmpty is 0 and the
            // result is true. For invalid arguments or no match, status is 1, isEmpty is 1 and the
            // result is false. Both out parameters are assigned on every path, including the early
            // return inside the loop, as C# requires.
            bool bRes = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        status = objUser.iStartupFlag;
                        bRes = true;
                        isEmpty = 0;
                        return bRes;
                    }
                }
            }
            status = 1;
            isEmpty = 1;
            return bRes;
        }


        //Startup cleans up the user's password / fingers if the user is logged off while these settings are a problem; I can't be perfect, so this setting is made one whenever a user is logged on.
        internal bool SetStartupFlag(string strUserName, string strDomainName, int status)
        {
            // Stores iStartupFlag on the match, or creates an entry through AddUser. Returns false
            // only for a null or empty name or domain.
            bool bRes = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.iStartupFlag = status;
                        bRes = true;
                        return bRes;
                    }
                }
                //If user is not found, create one.
                EDSUser objUserNew = new EDSUser();
                objUserNew.SID = GetSID(strUserName, strDomainName);
                objUserNew.Name = strUserName;
                objUserNew.Domain = strDomainName;
                objUserNew.iStartupFlag = status;
                AddUser(objUserNew);
                bRes = true;
            }
            return bRes;
        }

        internal int GetTouchToLaunchStatus(string strUserName, string strDomainName, out int status)
        {
            // Returns 1 with the stored TouchToLaunchStatus when found, and 0 with status 0
            // otherwise. Only the return code distinguishes a stored 0 from a missing user.
            int iRes = 0;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        status = objUser.TouchToLaunchStatus;
                        iRes = 1;
                        return iRes;
                    }
                }
            }

            // The out parameter must be assigned on the not-found path as well; 0 is the value
            // used for that case.
            status = 0;
            return iRes;
        }

        internal int SetTouchToLaunchStatus(string strUserName, string strDomainName, int status)
        {
            // Returns 1 after updating or creating the entry (creation through AddUser), and 0 for
            // a null or empty name or domain.
            int iRes = 0;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.TouchToLaunchStatus = status;
                        iRes = 1;
                        return iRes;
                    }
                }
                //If user is not found, create one.
                EDSUser objUserNew = new EDSUser();
                objUserNew.SID = GetSID(strUserName, strDomainName);
                objUserNew.Name = strUserName;
                objUserNew.Domain = strDomainName;
                objUserNew.TouchToLaunchStatus = status;
                AddUser(objUserNew);
                iRes = 1;
            }
            return iRes;
        }

        internal int GetShowStartWindowAgainStatus(string strUserName, string strDomainName, out int status)
        {
            // Same 1/0 convention as GetTouchToLaunchStatus, reading ShowStartWindowAgainStatus; a
            // missing user gives status 0.
            int iRes = 0;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;

                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        status = objUser.ShowStartWindowAgainStatus;
                        iRes = 1;
                        return iRes;
                    }
                }
            }

            status = 0;
            return iRes;
        }

        internal int SetShowStartWindowAgainStatus(string strUserName, string strDomainName, int status)
        {
            // Update-or-create for ShowStartWindowAgainStatus. Returns 1 when stored and 0 for
            // invalid arguments; a new entry goes through AddUser.
            int iRes = 0;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.ShowStartWindowAgainStatus = status;
                        iRes = 1;
                        return iRes;
                    }
                }
                //If user is not found, create one.
                EDSUser objUserNew = new EDSUser();
                objUserNew.SID = GetSID(strUserName, strDomainName);
                objUserNew.Name = strUserName;
                objUserNew.Domain = strDomainName;
                objUserNew.ShowStartWindowAgainStatus = status;
                AddUser(objUserNew);
                iRes = 1;
            }
            return iRes;
        }


        //Run Mode
        internal int GetRunFromTTLStatus(string strUserName, string strDomainName, out int status)
        {
            // Reads RunFromTTLStatus with the same 1/0 convention; status is 0 when the user is
            // not found.
            int iRes = 0;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        status = objUser.RunFromTTLStatus;
                        iRes = 1;
                        return iRes;
                    }
                }
            }
            status = 0;
            return iRes;
        }

        internal int SetRunFromTTLStatus(string strUserName, string strDomainName, int status)
        {
            // Update-or-create for RunFromTTLStatus with the usual AddUser fallback. Returns 1
            // when stored and 0 for invalid arguments.
            int iRes = 0;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.RunFromTTLStatus = status;
                        iRes = 1;
                        return iRes;
                    }
                }
                //If user is not found, create one.
                EDSUser objUserNew = new EDSUser();
                objUserNew.SID = GetSID(strUserName, strDomainName);
                objUserNew.Name = strUserName;
                objUserNew.Domain = strDomainName;
                objUserNew.RunFromTTLStatus = status;
                AddUser(objUserNew);
                iRes = 1;
            }
            return iRes;
        }




        internal bool SetTheme(string strUserName, string strDomainName, string strPath)
        {
            // Stores strPath into the entry's Theme field, creating the entry through AddUser when
            // missing. Returns false only for a null or empty name or domain.
            bool bRes = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.Theme = strPath;
                        bRes = true;
                        return bRes;
                    }
                }
                //If something is wrong and user is not found, create one.
                EDSUser objUserNew = new EDSUser();
                objUserNew.SID = GetSID(strUserName, strDomainName);
                objUserNew.Name = strUserName;
                objUserNew.Domain = strDomainName;
                objUserNew.Theme = strPath;
                AddUser(objUserNew);
                bRes = true;
            }
            return bRes;
        }

        internal bool SaveFUSInfo(string strUserName, string strDomainName, string strPassword)
        {
            // Writes only the Password of the matching entry and leaves its fingers and settings
            // as they are. A missing user gets a new entry through AddUser. Returns false only for
            // a null or empty name or domain.
            bool bRes = false;

            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.Password = strPassword;
                        bRes = true;
                        return bRes;
                    }
                }
                if (bRes == false)
                {
                    EDSUser objUserNew = new EDSUser();
                    objUserNew.SID = GetSID(strUserName, strDomainName);
                    objUserNew.Name = strUserName;
                    objUserNew.Domain = strDomainName;
                    objUserNew.Password = strPassword;
                    AddUser(objUserNew);
                    bRes = true;
                }
            }
            return bRes;
        }

        internal bool SetWinLogonStatus(string strUserName, string strDomainName, int intStatus)
        {
            // Stores intStatus in WinLogOnStatus, which GetEnrolledUsersWinLogOnStatus later
            // reports for users with fingers. A new entry goes through AddUser.
            bool bRes = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.WinLogOnStatus = intStatus;
                        bRes = true;
                        return bRes;
                    }
                }
                if (bRes == false)
                {
                    EDSUser objUserNew = new EDSUser();
                    objUserNew.SID = GetSID(strUserName, strDomainName);
                    objUserNew.Name = strUserName;
                    objUserNew.Domain = strDomainName;
                    objUserNew.WinLogOnStatus = intStatus;
                    AddUser(objUserNew);
                    bRes = true;
                }
            }
            return bRes;
        }

        // IE Toolbar
        internal bool GetEnableIEToolBarStatus(string strUserName, string strDomainName, out bool value)
        {
            // Same shape as GetFusFlag, for IsEnableIEToolBar. There is no argument validation.
            // Returns true with value false when not found, and false only when an exception was
            // thrown.
            bool bRes = false;
            value = false; ;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        value = objUser.IsEnableIEToolBar;
                        break;
                    }
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        internal bool SetEnableIEToolBarStatus(string strUserName, string strDomainName, bool value)
        {
            // Same shape as SetFusFlag, for IsEnableIEToolBar. A missing user gets a new entry
            // appended directly, and the method returns true unless an exception occurred.
            bool bRes = false;
            bool bFind = false;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.IsEnableIEToolBar = value;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.IsEnableIEToolBar = value;
                    m_lstUsers.Add(objUser);
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        internal string GetSavedScreenSaver(string strUserName, string strDomainName)
        {
            // Returns the stored SavedScreenSaver string, or null when the arguments are invalid
            // or no entry matches.
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        return objUser.SavedScreenSaver;
                    }
                }
            }
            return null;
        }

        internal bool SetSavedScreenSaver(string strUserName, string strDomainName, string strPath)
        {
            // Update-or-create for SavedScreenSaver, with creation through AddUser. Returns false
            // only for a null or empty name or domain.
            bool bRes = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.SavedScreenSaver = strPath;
                        bRes = true;
                        return bRes;
                    }
                }
                {
                    //If something is wrong and user is not found, create one.
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.SavedScreenSaver = strPath;
                    AddUser(objUser);
                    bRes = true;
                }
            }
            return bRes;
        }

        internal int GetQuickLaunchAddsIndex(string strUserName, string strDomainName)
        {
            // Returns the stored QuickLaunchAddsIndex, or 0 when the arguments are invalid or no
            // entry matches.
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        return objUser.QuickLaunchAddsIndex;
                    }
                }
            }
            return 0;
        }

        internal bool SetQuickLaunchAddsIndex(string strUserName, string strDomainName, int index)
        {
            // Update-or-create for QuickLaunchAddsIndex, with creation through AddUser. Returns
            // false only for invalid arguments.
            bool bRes = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.QuickLaunchAddsIndex = index;
                        bRes = true;
                        return bRes;
                    }
                }
                {
                    //If something is wrong and user is not found, create one.
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.QuickLaunchAddsIndex = index;
                    AddUser(objUser);
                    bRes = true;
                }
            }
            return bRes;
        }


        /// <summary>
        /// QPASS WBF Foundation 2D 2.0 - Get Temporary Finger Count 
        /// </summary>
        internal uint GetWBFTempFingerCount(string strUserName, string strDomainName)
        {
            // Returns the stored WBFTempFingerCount as an unsigned value, or 0 when the arguments
            // are invalid or no entry matches. This count is a stored number and is separate from
            // the entry's FingerCount.
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        return objUser.WBFTempFingerCount;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// QPASS WBF Foundation 2D 2.0 - Set Temporary Finger Count 
        /// </summary>
        internal bool SetWBFTempFingerCount(string strUserName, string strDomainName, uint uiFingerCount)
        {
            // Update-or-create for WBFTempFingerCount, with creation through AddUser. Returns
            // false only for a null or empty name or domain.
            bool bRes = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.WBFTempFingerCount = uiFingerCount;
                        bRes = true;
                        return bRes;
                    }
                }
                {
                    //If something is wrong and user is not found, create one.
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.WBFTempFingerCount = uiFingerCount;
                    AddUser(objUser);
                    bRes = true;
                }
            }
            return bRes;
        }

        internal int GetUpgradeFromOldFMA(string strUserName, string strDomainName)
        {
            // Returns the stored UpgradeFromOldFMA value, or 0 for invalid arguments or no match.
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        return objUser.UpgradeFromOldFMA;
                    }
                }
            }
            return 0;
        }

        internal bool SetUpgradeFromOldFMA(string strUserName, string strDomainName, int iValue)
        {
            // Update-or-create for UpgradeFromOldFMA, with creation through AddUser. Returns false
            // only for a null or empty name or domain.
            bool bRes = false;
            if (IsValid(strUserName, strDomainName) == 1)
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.UpgradeFromOldFMA = iValue;
                        bRes = true;
                        return bRes;
                    }
                }

                {
                    //If something is wrong and user is not found, create one.
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.UpgradeFromOldFMA = iValue;
                    AddUser(objUser);
                    bRes = true;
                }
            }
            return bRes;
        }

        /**Upgrade Tool Code Start**/
        public int UpgradeAddUser(EDSUser objUser)
        {
            // Appends without matching, merging, pruning or throwing. A null object or an empty
            // name or domain just returns 0, and any existing entry for the same user stays, so
            // adding one user twice leaves two entries.
            int iRes = 0;
            if (objUser != null)
            {
                if (IsValid(objUser.Name, objUser.Domain) == 1)
                {
                    m_lstUsers.Add(objUser);
                    iRes = 1;
                }
            }
            return iRes;
        }
        public int UpgradeGetAllUser(out ArrayList lstUsers)
        {
            // Copies the references into a new ArrayList without any existence check, unlike
            // GetAllEDSUser. The EDSUser objects are the same ones held here, so changes to them
            // show up in both lists. Returns 1 when at least one entry was copied; for an empty
            // collection it returns 0 with an empty, non-null list.
            lstUsers = new ArrayList();
            int iRes = 0;
            if (m_lstUsers.Count > 0)
            {
                foreach (EDSUser objUser in m_lstUsers)
                {
                    lstUsers.Add(objUser);
                    iRes = 1;
                }
            }
            return iRes;
        }

        public UserIndependentSetting UpgradeGetUserIndependentSetting()
        {
            // Hands out the shared settings object itself, not a copy.
            return m_indepedentSetting;
        }

        public void UpgradeSetUserIndependentSetting(UserIndependentSetting obj)
        {
            // Replaces the shared setting. Passing null makes the accessors that dereference it
            // throw until CreateUserIndependentSetting runs.
            m_indepedentSetting = obj;
        }
        public void CreateUserIndependentSetting()
        {
            // Creates a default setting only when none is present, so calling it again keeps
            // existing values.
            if (m_indepedentSetting == null)
            {
                m_indepedentSetting = new UserIndependentSetting();
            }
        }
        /**Upgrade Tool Code End**/
        public int GetUsersFingerData(out string[] lststrUserName, out string[] lststrDomainName,
                                   out int[] lstintFingerID, out byte[][] lstFingerData)
        {
            int iRet = 0;
            lststrUserName = null;
            lststrDomainName = null;
            lstFingerData = null;
            lstintFingerID = null;
            return iRet;
        }

        public int GetEnrolledUsersWinLogOnStatus(ref string strUsers, ref string strDomains, ref string strStatus)
        {
            // Builds three parallel strings, each item ending in a semicolon, over entries that
            // have at least one finger, in list order, so the nth item of each string belongs to
            // the same user. Example: enrolled users "u1"/"D" with status 0 and "u2"/"D" with
            // status 2 give "u1;u2;", "D;D;" and "0;2;". Returns 1 when any user was added;
            // otherwise it returns 0 with all three strings empty. The ref inputs are overwritten,
            // not appended to.
            int iRet = 0;
            strUsers = "";
            strDomains = "";
            strStatus = "";
            foreach (EDSUser objUser in m_lstUsers)
            {
                if (objUser.FingerCount > 0)
                {
                    strUsers = strUsers + objUser.Name;
                    strUsers = strUsers + ";";
                    strDomains = strDomains + objUser.Domain;
                    strDomains = strDomains + ";";
                    strStatus = strStatus + objUser.WinLogOnStatus;
                    strStatus = strStatus + ";";
                    iRet = 1;
                }
            }
            return iRet;
        }

        public int GetEnrolledUsersAndDomains(out ArrayList lstUsers)
        {
            // Returns entries that have at least one finger as "name;domain" strings, for example
            // "u1;D", in list order. Returns 1 when any were found; otherwise it returns 0 with an
            // empty list. No existence check or pruning is done.
            lstUsers = new ArrayList();
            int iRet = 0;
            foreach (EDSUser objUser in m_lstUsers)
            {
                if (objUser.FingerCount > 0)
                {
                    lstUsers.Add(objUser.Name + ";" + objUser.Domain);
                    iRet = 1;
                }
            }
            return iRet;
        }

        public int GetAllEDSUser(out ArrayList lstUsers, out bool b_NeedSave)
        {
            // Returns every entry whose account still resolves and removes the rest, setting
            // b_NeedSave when anything was removed. In SID mode an entry with an empty SID counts
            // as gone. Returns 1 when at least one entry was returned; an empty collection returns
            // 0 without any existence checks.
            lstUsers = new ArrayList();
            int iRet = 0;
            b_NeedSave = false;
            if (m_lstUsers.Count > 0)
            {
                CLoginUserUtilities clsLoginUser = new CLoginUserUtilities();
                List<EDSUser> lstDeleted = new List<EDSUser>();
                bool b = false;
                string strTmpUserName = "";
                string strTmpDomainName = "";
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = clsLoginUser.CheckIsUserExist(objUser.Name, objUser.Domain);
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID))
                            b = GetAccount(objUser.SID, out strTmpUserName,out strTmpDomainName);
                    }
                    if (!b)
                    {
                        lstDeleted.Add(objUser);
                    }
                    else
                    {
                        // Only entries that resolve are handed out, and the same object references
                        // also remain in m_lstUsers.
                        lstUsers.Add(objUser);
                        iRet = 1;
                    }
                }

                if (lstDeleted.Count != 0)
                {
                    foreach (EDSUser objUser in lstDeleted)
                    {
                        m_lstUsers.Remove(objUser);
                    }
                    b_NeedSave = true;
                }
            }
            return iRet;
        }

        public void GetAllUsersFingerTemplates(out System.Collections.Generic.List<FingerTemplate> lstGlobalFingerTemplates)
        {
            // Flattens every entry's FingerTemplates into one new list, user by user in list
            // order; entries without fingers add nothing.
            lstGlobalFingerTemplates = new System.Collections.Generic.List<FingerTemplate>();
            foreach (EDSUser objUser in m_lstUsers)
            {
                lstGlobalFingerTemplates.AddRange(objUser.FingerTemplates);
            }
        }

        public EDSUser GetUserOfGuid(Guid guidToSearch )
        {
            // Linear search for the first entry whose UserGuid equals the argument; returns null
            // when none does. No name or SID matching is involved, so this behaves the same in
            // both modes.
            EDSUser UserToReturn = null;
            EDSUser curUser = null;
            foreach (EDSUser objUser in m_lstUsers)
            {
                curUser = (EDSUser)objUser;
                if (curUser.UserGuid.Equals(guidToSearch))
                {
                    UserToReturn = curUser;
                    break;
                }
            }
            return UserToReturn;
        }


        public bool GetLEDPos(string strUserName, string strDomainName, out double x, out double y)
        {
            // Starts x and y at 0 and reads LEDPosX and LEDPosY from the first match. Returns true
            // even when no entry matched, so true with (0, 0) may mean the user is unknown.
            // Returns false only when an exception was thrown.
            x = 0;
            y = 0;

            bool bRes = false;
            try
            {

                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        x = objUser.LEDPosX;
                        y = objUser.LEDPosY;
                        break;
                    }
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }
        public bool SetLEDPos(string strUserName, string strDomainName, double x, double y)
        {
            // Writes both coordinates together, either to the match or to a new entry appended
            // directly without AddUser. Returns true unless an exception occurred.
            bool bRes = false;
            bool bFind = false;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.LEDPosX = x;
                        objUser.LEDPosY = y;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.LEDPosX = x;
                    objUser.LEDPosY = y;
                    m_lstUsers.Add(objUser);
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        public bool GetLEDEnabled(string strUserName, string strDomainName, out bool bEnabled)
        {
            // Unlike most flag getters, the default here is true: with no matching entry, bEnabled
            // stays true. Returns false only when an exception was thrown.
            bool bRes = false;
            bEnabled = true;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        bEnabled = objUser.LEDEnabled;
                        break;
                    }
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        public bool SetLEDEnabled(string strUserName, string strDomainName, bool bEnabled)
        {
            // Update-or-create for LEDEnabled, with a directly appended entry when missing.
            // Returns true unless an exception occurred.
            bool bRes = false;
            bool bFind = false;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.LEDEnabled = bEnabled;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.LEDEnabled = bEnabled;
                    m_lstUsers.Add(objUser);
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        public bool GetLEDDefaultEnabled(string strUserName, string strDomainName, out bool bEnabled)
        {
            // Like GetLEDEnabled, the value defaults to true when nothing matches. Returns false
            // only when an exception was thrown.
            bool bRes = false;
            bEnabled = true;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        bEnabled = objUser.LEDDefaultEnabled;
                        break;
                    }
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        public bool SetLEDDefaultEnabled(string strUserName, string strDomainName, bool bEnabled)
        {
            // Update-or-create for LEDDefaultEnabled, with a directly appended entry when missing.
            // Returns true unless an exception occurred.
            bool bRes = false;
            bool bFind = false;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.LEDDefaultEnabled = bEnabled;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.LEDDefaultEnabled = bEnabled;
                    m_lstUsers.Add(objUser);
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        public bool GetLEDColor(string strUserName, string strDomainName, out string strLEDColor)
        {
            // Defaults to an empty string when nothing matches; whatever LEDColor holds on a match
            // is returned unchanged.
            bool bRes = false;
            strLEDColor = "";
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        strLEDColor = objUser.LEDColor;
                        break;
                    }
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        public bool SetLEDColor(string strUserName, string strDomainName, string strLEDColor)
        {
            // Update-or-create for LEDColor, with a directly appended entry when missing. Returns
            // true unless an exception occurred.
            bool bRes = false;
            bool bFind = false;
            try
            {
                string strSID = GetSID(strUserName, strDomainName);
                bool b = false;
                foreach (EDSUser objUser in m_lstUsers)
                {
                    b = false;
                    if (!IsSIDUsed())
                    {
                        b = objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
                    }
                    else
                    {
                        if (1 == IsValidSID(objUser.SID) && 1 == IsValidSID(strSID))
                            b = objUser.SID.ToLower() == strSID.ToLower();
                    }
                    if (b)
                    {
                        objUser.LEDColor = strLEDColor;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    EDSUser objUser = new EDSUser();
                    objUser.SID = GetSID(strUserName, strDomainName);
                    objUser.Name = strUserName;
                    objUser.Domain = strDomainName;
                    objUser.LEDColor = strLEDColor;
                    m_lstUsers.Add(objUser);
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        public bool GetUpdateTime(out DateTime dtUpdateTime)
        {
            // Always returns true; reads from the shared setting and throws if that setting is
            // null.
            dtUpdateTime = m_indepedentSetting.UpdateTime;
            return true;
        }
        public bool SetUpdateTime(DateTime dtUpdateTime)
        {
            // Always returns true; writes to the shared setting, not to any user entry.
            m_indepedentSetting.UpdateTime = dtUpdateTime;
            return true;
        }

        public int GetSerialNumber(out String number)
        {
            // Returns 1 unconditionally; the value comes from the shared setting, not from any
            // user entry.
            number = m_indepedentSetting.SerialNumber;
            return 1;
        }

        public int SetSerialNumber(String number)
        {
            // Returns 1 unconditionally after storing the number in the shared setting.
            m_indepedentSetting.SerialNumber = number;
            return 1;
        }

        protected int IsValid(string strUserName, string strDomain)
        {
            // Returns 1 only when both strings are non-null and non-empty; strings of spaces pass.
            // Example: ("u1", "") gives 0, and (" ", "D") gives 1. Many methods here check this
            // first and then either throw ArgumentException or return a failure value.
            int iRet = 0;
            if (strUserName != null && strDomain != null && strUserName != "" && strDomain != "")
            {
                iRet = 1;
            }
            return iRet;
        }
        protected int IsValidSID(string strSID)
        {
            // Returns 1 for any non-null, non-empty string; the format of the SID itself is not
            // checked.
            int iRet = 0;
            if (strSID != null && strSID != "")
            {
                iRet = 1;
            }
            return iRet;
        }

        private bool IsSIDUsed()
        {
            // The matching mode follows the SDK type that COAE reports: SDK_WBF selects SID
            // matching, and any other type selects name and domain. The result is not cached, so
            // every loop iteration asks again.
            bool bRet = false;
            if (eSDKType.SDK_WBF == COAE.GetInstance().GetSDKType())
            {
                bRet = true;
            }
            else
            {
                bRet = false;
            }
            return bRet;

        }

        private string GetSID(string strUserName, string strDomainName)
        {
            // Looks up the account's SID through CAccountProfileUtilities. Returns an empty string
            // when the lookup reports failure or throws, and an empty SID never matches in SID
            // mode because IsValidSID rejects it.
            string strSID = "";
            try
            {
                CAccountProfileUtilities objAccount = new CAccountProfileUtilities();
                string stSid = "";
                if (objAccount.GetAccountSID(strUserName, strDomainName, out stSid))
                {
                    strSID = stSid;
                }
                else
                {
                    strSID = "";
                }
            }
            catch (Exception)
            {
            }
            return strSID;
        }

        private bool GetAccount(string strSDDLForm, out string strUserName, out string strDomainName)
        {
            // Resolves a SID string back to an account. Callers here use only the success flag, as
            // the existence test in SID mode. Any exception is swallowed and reported as false,
            // which the pruning loops treat as an account that no longer exists.
            bool bRet = false;
            strUserName = "";
            strDomainName = "";
            try
            {
                CAccountProfileUtilities objAccount = new CAccountProfileUtilities();
                if (objAccount.GetAccount(strSDDLForm, out strUserName, out strDomainName))
                {
                    bRet = true;
                }
            }
            catch (Exception)
            {
            }
            return bRet;
        }
    }
}
