/*
 * Holds one user's record, made of version numbers, a SID, user and domain names, a list of QLData
 * items and a CustomData buffer, along with lookup, add and delete operations on that list. Items
 * are selected by their finger type, or matched by QLIconUri compared case-insensitively through
 * ToLower. The constructor gives every field a non-null value, and GetHashCode depends on that
 * because it calls ToLower on each string. Clone copies the scalar fields and builds a new list
 * holding the same item references, so the clone and the original share item objects and the
 * CustomData instance.
 */
using System;
using System.Collections.Generic;
using SyraRia.OAE.Domain;
using System.Collections;


namespace SyraRia.Icons
{
    [Serializable()]
    public class QLDSUser:ICloneable
    {
        private uint                m_uiMajorVersion;
        private uint                m_uiMinorVersion;
        private string              m_strSID;
        private string              m_strUserName;
        private string              m_strDomainName;
        /// <summary>
        /// Add methods do not check for duplicates, so the same item or the same URI can appear
        /// more than once. Delete by URI removes only the first match.
        /// </summary>
        private List<QLData>        m_lstQLData;
        private CustomData          m_objCustomData;


        public uint MajorVersion
        {
            get
            {
                return m_uiMajorVersion;
            }
            set
            {
                m_uiMajorVersion = value;
            }
        }

        public uint MinorVersion
        {
            get
            {
                return m_uiMinorVersion;
            }
            set
            {
                m_uiMinorVersion = value;
            }
        }

        public string SID
        {
            get
            {
                return m_strSID;
            }
            set
            {
                m_strSID = value;
            }
        }

        public string Name
        {
            get
            {
                return m_strUserName;
            }
            set
            {
                m_strUserName = value;
            }
        }

        public string Domain
        {
            get
            {
                return m_strDomainName;
            }
            set
            {
                m_strDomainName = value;
            }
        }

        /// <summary>
        /// Exposes the live list rather than a copy, so changes made through it are seen by every
        /// method here.
        /// </summary>
        public List<QLData> lstQLData
        {
            get
            {
                return m_lstQLData;
            }
            set
            {
                m_lstQLData = value;
            }
        }

        public CustomData CustomBuffer
        {
            get
            {
                return m_objCustomData;
            }
            set
            {
                m_objCustomData = value;
            }
        }


        /// <summary>
        /// Defaults are version 2.5, empty strings, an empty list and a CustomData whose Buffer is
        /// an empty string.
        /// </summary>
        public QLDSUser()
        {           
            m_uiMajorVersion = 2;
            m_uiMinorVersion = 5;            
            m_strSID = "";
            m_strUserName = "";
            m_strDomainName = "";
            m_lstQLData = new List<QLData>();
            m_objCustomData = new CustomData();
            m_objCustomData.Buffer = "";
        }

        #region  get & set functions


        /// <summary>
        /// Joins the lowercase text of each field, then the item count and the CustomData hash, and
        /// hashes the joined string. Item contents do not affect the result, only their number.
        /// Example: version 2.5, SID "", name "Ann", domain "D" and 3 items give "25annd3" followed
        /// by the CustomData hash text.
        /// </summary>
        public override int GetHashCode()
        {
            string strHashCode = "";
            strHashCode += m_uiMajorVersion.ToString().ToLower();
            strHashCode += m_uiMinorVersion.ToString().ToLower();
            strHashCode += m_strSID.ToLower();
            strHashCode += m_strUserName.ToLower();
            strHashCode += m_strDomainName.ToLower();
            strHashCode += m_lstQLData.Count.ToString().ToLower();
            strHashCode += m_objCustomData.GetHashCode().ToString().ToLower();
            return strHashCode.GetHashCode();
        }

        public Object Clone()
        {
            QLDSUser _objQLDSUser = new QLDSUser();
            _objQLDSUser.MajorVersion = this.MajorVersion;
            _objQLDSUser.MinorVersion = this.MinorVersion;            
            _objQLDSUser.SID = this.SID;
            _objQLDSUser.Name = this.Name;
            _objQLDSUser.Domain = this.Domain;
            // Copies the reference, so both objects point at one CustomData.
            _objQLDSUser.CustomBuffer = this.CustomBuffer;

            // The clone owns a separate list, so adding or removing on one side does not change
            // the other, but the QLData objects inside are shared.
            foreach (QLData objQLData in m_lstQLData)
            {
                _objQLDSUser.m_lstQLData.Add(objQLData);
            }

            return _objQLDSUser;

        }

        #endregion

        #region QLData Secion
        /// <summary>
        /// The out list is always a new non-null list. The result is true only when at least one
        /// item has the requested finger type.
        /// </summary>
        public bool GetQLData(eFingerType intFingerId, out List<QLData> lstQLData_out)
        {
            bool bRet = false;
            lstQLData_out = new List<QLData>();

            foreach (QLData objQLData in m_lstQLData)
            {
                if (intFingerId == objQLData.QLDataFingerType)
                {
                    lstQLData_out.Add(objQLData);
                    bRet = true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Overwrites the finger type on the caller's object before storing it, so the caller sees
        /// the change too.
        /// </summary>
        public void AddQLData(eFingerType intFingerId, QLData objQLData)
        {
            objQLData.QLDataFingerType = intFingerId;
            m_lstQLData.Add(objQLData);
        }

        public void AddQLData(QLData objQLData)
        {           
            m_lstQLData.Add(objQLData);
        }

        public void AddQLData(List<QLData> objQLDataList)
        {
            m_lstQLData.AddRange(objQLDataList);
        }

        /// <summary>
        /// Removes the first item whose URI matches ignoring case. The break is needed because a
        /// List enumerator throws InvalidOperationException on the next MoveNext after the list
        /// changes.
        /// </summary>
        public bool DeleteQLData(QLData objQLData)
        {
            bool bRet = false;

            foreach (QLData objExisted in m_lstQLData)
            {
                if (objExisted.QLIconUri.ToLower() == objQLData.QLIconUri.ToLower())
                {
                    m_lstQLData.Remove(objExisted);
                    bRet = true;
                    break;
                }
            }
            return bRet;
        }

        public bool DeleteQLData(string strQLDataUri, out QLData objout)
        {
            bool bRet = false;
            // When nothing matches, the caller receives this fresh empty QLData rather than null.
            objout = new QLData();
            foreach (QLData objExisted in m_lstQLData)
            {
                if (objExisted.QLIconUri.ToLower() == strQLDataUri.ToLower())
                {
                    objout = objExisted;
                    m_lstQLData.Remove(objExisted);
                    bRet = true;
                    break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Matches are collected first and removed afterwards, because removing inside the first
        /// loop would break its enumeration.
        /// </summary>
        public bool DeleteQLData(eFingerType intFingerId)
        {
            bool bRet = false;
            List<QLData> objlstQLDatas = new List<QLData>();
            foreach (QLData objIcon in m_lstQLData)
            {
                if (intFingerId == objIcon.QLDataFingerType)
                {
                    objlstQLDatas.Add(objIcon);
                    bRet = true;
                }
            }
            if (bRet)
            {
                foreach (QLData objQLData in objlstQLDatas)
                {
                    m_lstQLData.Remove(objQLData);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Removes every item whose finger type is in the given list and returns those items. The
        /// inner break stops an item from being collected twice when the finger list repeats a
        /// value, for example [A, A].
        /// </summary>
        public bool DeleteQLData(List<eFingerType> objlstFingerId,out List<QLData> objlstQLData)
        {
            bool bRet = false;
            objlstQLData = new List<QLData>();
            foreach (QLData objIcon in m_lstQLData)
            {
                foreach (eFingerType objFingerId in objlstFingerId)
                {
                    if (objFingerId == objIcon.QLDataFingerType)
                    {
                        objlstQLData.Add(objIcon);
                        bRet = true;
                        break;
                    }
                }
            }
            if (bRet)
            {
                foreach (QLData objQLData in objlstQLData)
                {
                    m_lstQLData.Remove(objQLData);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Always clears the list and always returns true, including when it was already empty.
        /// </summary>
        public bool DeleteAllQLDatas()
        {
            bool bRet = false;
            m_lstQLData.Clear();
            bRet = true;
            return bRet;
        }

        /// <summary>
        /// Copies the items into an untyped ArrayList. Returns 1 when at least one item was copied
        /// and 0 when the list is empty. The out list is non-null in both cases.
        /// </summary>
        public int GetAllQLDatas(out ArrayList lstQLData_out)
        {
            lstQLData_out = new ArrayList();
            int iRet = 0;
            if (lstQLData.Count > 0)
            {
                foreach (QLData objQLData in lstQLData)
                {
                    lstQLData_out.Add(objQLData);
                }
                iRet = 1;
            }
            return iRet;
        }

        /// <summary>
        /// Case-insensitive URI check, so "X.lnk" and "x.LNK" count as the same item.
        /// </summary>
        public bool IsQLDataExist(string strQLDataUri)
        {
            bool bRet = false;
            foreach (QLData objQLData in lstQLData)
            {
                if (objQLData.QLIconUri.ToLower() == strQLDataUri.ToLower())
                {
                    bRet = true;
                    break;
                }

            }
            return bRet;
        }

        #endregion

        
    }
}
