/*
 * Keeps an in-memory list of QLIconUser records, each with a list of QLIcon entries, plus a
 * database type tag set through its property. Lookup and removal validate name and domain, then
 * find the first user by case-insensitive name and domain, or by case-insensitive SID when the
 * COAE instance reports the SDK_WBF SDK type. Adding requires a name, domain and SID and appends
 * without merging; the Upgrade methods repeat that append and export all users to an ArrayList.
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
    [Serializable]
    public class QLIconUsersCollection
    {
        #region Instance Variables

        /// <summary>
        /// Set to QLIcon_DataBase_None by the constructor and otherwise only read or written
        /// through the QLIconDataBaseType property.
        /// </summary>
        private eQLIconDataBaseType m_objQLIconDataBaseType;                                             // What type of Database is managed

        private List<QLIconUser> m_lstobjUsers;                                                 // List of all User and their Data inside the Database
        #endregion

        #region Properties

        // Database Association
        public eQLIconDataBaseType QLIconDataBaseType
        {
            set { m_objQLIconDataBaseType = value; }
            get { return m_objQLIconDataBaseType; }
        }

        // Database Containment (Actual Database...)
        public List<QLIconUser> lstobjUser
        {
            // The getter returns the stored list itself; every method here goes through this
            // property except UpgradeGetAllUser, which reads the field.
            set { m_lstobjUsers = value; }
            get { return m_lstobjUsers; }
        }
                
        #endregion

        #region methods
        //==============================================
        //  Description:    Construtctor
        //  Date:           2009/07/28
        //_______________________________________________
        public QLIconUsersCollection()
        {
            m_objQLIconDataBaseType = eQLIconDataBaseType.QLIcon_DataBase_None;                          // Which DB 
            m_lstobjUsers = new List<QLIconUser>();  
        }
        //==============================================
        //  Name:           CreateUser
        //  Input:          UserName, Domain
        //  Output:         Users Profiel
        //  Description:    Create User Profile
        //  Date:           6/16/09
        //_______________________________________________
        public bool CreateUser(string strUserName, string strDomain, out QLIconUser objUser_out)
        {
            // Returns false with a null out value for a null or empty name or domain; the new user
            // is not stored, and when the account lookup fails its SID is empty, which makes
            // AddUser reject it.
            bool ret = false;
            objUser_out = null;

            if (1 == IsValid(strUserName, strDomain))
            {
                objUser_out = new QLIconUser();
                objUser_out.SID = GetSID(strUserName, strDomain);
                objUser_out.Name = strUserName;
                objUser_out.Domain = strDomain;
                objUser_out.lstQLIcon = new List<QLIcon>();
                ret = true;
            }
            return ret;
        }
        //==============================================
        //  Name:           GetUser
        //  Input:          userName, Domain
        //  Output:         Users Profile
        //  Description:    Get user's data from database
        //  Date:           6/16/09
        //_______________________________________________
        public bool GetUser(string strUserName, string strDomain, out QLIconUser objUser_out)
        {
            // The out value is the stored QLIconUser itself; under SID matching, a stored user or
            // input with an empty SID never matches.
            bool ret = false;
            
            objUser_out = null;
            if (1 == IsValid(strUserName, strDomain))
            {
                string strSID = GetSID(strUserName, strDomain);

                bool blnFound = false;

                foreach (QLIconUser objUser in lstobjUser)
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
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }

        //==============================================
        //  Name:           AddUser
        //  Input:          objUser
        //  Output:         bool
        //  Description:    Create User Profile in database
        //  Date:           6/16/09
        //_______________________________________________
        public bool AddUser(QLIconUser objUser)
        {
            // No check for an existing user is made, so adding the same account twice stores two
            // entries, and GetUser and RemoveUser reach only the first.
            bool ret = false;
            if ( (objUser != null) && 
                 (1 == IsValid(objUser.Name, objUser.Domain)) &&
                 (1 == IsValidSID(objUser.SID)) )
            {
                lstobjUser.Add(objUser);    // the User (a node with data) in the database
                
                ret = true;
            }
            return ret;
        }
        //==============================================
        //  Name:           RemoveUser
        //  Input:          UserName, Domain
        //  Output:         bool
        //  Description:    Remove User Profile from database
        //  Date:           6/16/09
        //_______________________________________________

        public bool RemoveUser(string strUserName, string strDomain)
        {
            bool ret = false;
            if (1 == IsValid(strUserName, strDomain))
            {
                string strSID = GetSID(strUserName, strDomain);

                bool blnFound = false;

                foreach (QLIconUser objUser in lstobjUser)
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
                        // Breaking right after Remove keeps the foreach from advancing over the
                        // changed list, which would throw InvalidOperationException.
                        lstobjUser.Remove(objUser);
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns true at the first user whose IsQLIconExist reports the URI, and false for an
        /// empty collection.
        /// </summary>
        public bool IsQLIconExistInCollection(string strQLIconUri)
        {
            bool blnExists = false;
            foreach (QLIconUser objQLIconUser in lstobjUser)
            {
                if (objQLIconUser.IsQLIconExist(strQLIconUri))
                {
                    blnExists = true;
                    break;
                }

            }
            return blnExists;

        }

        /// <summary>
        /// Same checks and append as AddUser, reporting 1 or 0 instead of a bool.
        /// </summary>
        public int UpgradeAddUser(QLIconUser objUser)
        {
            int ret = 0;
            if ((objUser != null) &&
                 (1 == IsValid(objUser.Name, objUser.Domain)) &&
                 (1 == IsValidSID(objUser.SID)))
            {
                lstobjUser.Add(objUser);    // the User (a node with data) in the database

                ret = 1;
            }
            return ret;
        }

        /// <summary>
        /// Returns 1 only when at least one user was copied; the out ArrayList is always new and
        /// holds the same user objects, not copies.
        /// </summary>
        public int UpgradeGetAllUser(out ArrayList lstUsers)
        {
            lstUsers = new ArrayList();
            int ret = 0;
            if (m_lstobjUsers.Count > 0)
            {
                foreach (QLIconUser objUser in m_lstobjUsers)
                {
                    lstUsers.Add(objUser);
                    ret = 1;
                }
            }
            return ret;
        }

        //==============================================
        //  Name:           IsValid
        //  Input:          userName, Domain
        //  Output:         int
        //  Description:    General validation
        //  Date:           6/11/09
        //_______________________________________________
        protected int IsValid(string strUserName, string strDomain)
        {
            // 1 means both strings are non-null and non-empty; whitespace-only values still pass.
            int ret = 0;
            if ((strUserName != null && strDomain != null) &&
                    strUserName != "" && strDomain != "")
            {
                ret = 1;
            }
            return ret;
        }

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
        /// Called on every loop pass, so the SDK type in effect at each comparison picks between
        /// SID and name-plus-domain matching.
        /// </summary>
        private bool IsSIDUsed()
        {
            bool blnRet = false;
            if (eSDKType.SDK_WBF == COAE.GetInstance().GetSDKType())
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
        /// Any exception from the account lookup is caught and yields an empty SID, the same result
        /// as a reported lookup failure.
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

        #endregion  // for methods section
    }
}
