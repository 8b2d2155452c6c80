/*
 * Holds one user's quick launch icons together with version numbers, identity strings and an
 * opaque custom buffer, and is marked serializable so the whole record can be persisted as one
 * object. Icons are kept in a plain list and found by their QLIconUri, compared case-insensitively
 * by lowering both sides, and the first match wins. The add methods append without checking for
 * duplicates, so a repeated uri leaves later copies hidden behind the first. Clone and GetHashCode
 * work from the same fields, and neither looks inside individual icons.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using SyraRia.Icons;
namespace SyraRia.Icons
{
    [Serializable()]
    public class QLIconUser : ICloneable
    {
        private uint m_uiMajorVersion;
        private uint m_uiMinorVersion;
        private string m_strSID;
        private string m_strUserName;
        private string m_strDomainName;
        private List<QLIcon> m_lstQLIcon;
        private CustomData m_objCustomData;

        public uint MajorVersion
        {
            get { return m_uiMajorVersion; }
            set { m_uiMajorVersion = value; }
        }

        public uint MinorVersion
        {
            get { return m_uiMinorVersion; }
            set { m_uiMinorVersion = value; }
        }

        public string SID
        {
            get { return m_strSID; }
            set { m_strSID = value; }
        }

        public string Name
        {
            get { return m_strUserName; }
            set { m_strUserName = value; }
        }

        public string Domain
        {
            get { return m_strDomainName; }
            set { m_strDomainName = value; }
        }

        public List<QLIcon> lstQLIcon
        {
            get { return m_lstQLIcon; }
            set { m_lstQLIcon = value; }
        }

        public CustomData CustomBuffer
        {
            get { return m_objCustomData; }
            set { m_objCustomData = value; }
        }

        public QLIconUser()
        {
            // A new user record starts at version 2.5 with empty strings rather than nulls, so
            // GetHashCode can call ToLower on every field without a null check.
            this.m_uiMajorVersion = 2;
            this.m_uiMinorVersion = 5;
            this.m_strSID = "";
            this.m_strUserName = "";
            this.m_strDomainName = "";
            this.m_lstQLIcon = new List<QLIcon>();
            m_objCustomData = new CustomData();
            // The buffer is set to an empty string because CustomData.GetHashCode calls
            // GetHashCode on it, which would throw on null; any CustomData assigned later needs a
            // non-null Buffer for the same reason.
            m_objCustomData.Buffer = "";
        }

        public override int GetHashCode()
        {
           // The hash is built from the lowered field values joined into one string, plus the icon
           // count rather than the icons themselves. For example, version 2.5, SID "S", name
           // "Ann", domain "D", three icons and a buffer hash h give "25sannd3" followed by h, so
           // two users with different icons but the same count hash alike.
           string strHash = "";
           strHash += m_uiMajorVersion.ToString().ToLower();
           strHash += m_uiMinorVersion.ToString().ToLower();
           strHash += m_strSID.ToLower();
           strHash += m_strUserName.ToLower();
           strHash += m_strDomainName.ToLower();
           strHash += lstQLIcon.Count.ToString().ToLower();
           strHash += m_objCustomData.GetHashCode().ToString().ToLower();
           return strHash.GetHashCode();
        }
        #region ICloneable Members

        /// <summary>
        /// The copy is shallow. It gets its own list, so adding or removing icons on one object
        /// does not affect the other, but both lists hold the same QLIcon objects and both records
        /// share one CustomData instance.
        /// </summary>
        public object Clone()
        {
            QLIconUser objQLIconUser = new QLIconUser();

            objQLIconUser.MajorVersion = this.MajorVersion;
            objQLIconUser.MinorVersion = this.MinorVersion;
            objQLIconUser.SID = this.SID;
            objQLIconUser.Name = this.Name;
            objQLIconUser.Domain = this.Domain;
            objQLIconUser.CustomBuffer = this.CustomBuffer;

            foreach (QLIcon objQLIcon in this.lstQLIcon)
            {
                objQLIconUser.m_lstQLIcon.Add(objQLIcon);
            }
            return objQLIconUser;
        }

        #endregion

        #region IQLIconUser Members

        

        /// <summary>
        ///  To Add QL Icon
        /// </summary>
        /// <param name="objQLIcon">QL Icon</param>
        public bool AddQLIcon(QLIcon objQLIcon)
        {
            bool bRetVal = false;

            // The call always returns true, and an icon whose uri is already present is still
            // appended.
            this.lstQLIcon.Add(objQLIcon);
            bRetVal = true;

            return bRetVal;
        }

        /// <summary>
        ///  To Add QL Icon
        /// </summary>
        /// <param name="objQLIconList">List of QL Icon</param>
        public bool AddQLIcon(List<QLIcon> objQLIconList)
        {
            bool bRetVal = false;
           
            // A null list makes AddRange throw ArgumentNullException rather than return false.
            this.lstQLIcon.AddRange(objQLIconList);
            bRetVal = true;

            return bRetVal;
        }

        /// <summary>
        /// To Remove QL Icon
        /// </summary>
        /// <param name="strQLIconUri">QL Icon Uri</param>
        public bool RemoveQLIcon(string strQLIconUri, out QLIcon objQLIcon)
        {
            bool bRetVal = false;
            // When no icon matches, the out value is a fresh default QLIcon, not null, so callers
            // should test the return value.
            objQLIcon = new QLIcon();

            foreach (QLIcon QLIco in this.lstQLIcon)
            {
                if (QLIco.QLIconUri.ToLower() == strQLIconUri.ToLower())
                {
                    objQLIcon = QLIco;
                    // Leaving the loop right after Remove matters, because continuing a foreach
                    // over a list that has just been modified would throw
                    // InvalidOperationException.
                    this.lstQLIcon.Remove(QLIco);
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        public bool DeleteAllQLIcons()
        {
            bool bRetVal = false;

            this.lstQLIcon.Clear();
            bRetVal = true;

            return bRetVal;
        }

        /// <summary>
        /// The return value is 1 when icons were copied and 0 when the list is empty; the out list
        /// is never null and holds the same icon references.
        /// </summary>
        public int GetAllQLIcons(out ArrayList lstQLIcon_out)
        {
            lstQLIcon_out = new ArrayList();
            int nRetVal = 0;

            if (this.lstQLIcon.Count > 0)
            {
                foreach (QLIcon QLIco in this.lstQLIcon)
                {
                    lstQLIcon_out.Add(QLIco);
                }
                nRetVal = 1;
            }
            return nRetVal;
        }

        
        public bool IsQLIconExist(string strQLIconUri)
        {
            bool bRetVal = false;

            foreach (QLIcon QLIcon in this.lstQLIcon)
            {
                if (QLIcon.QLIconUri.ToLower() == strQLIconUri.ToLower())
                {
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        public bool GetQLIcon(string strQLIconUri, out QLIcon objQLIcon)
        {
            bool bRetVal = false;
            objQLIcon = new QLIcon();

            foreach (QLIcon QLIcon in this.lstQLIcon)
            {
                if (QLIcon.QLIconUri.ToLower() == strQLIconUri.ToLower())
                {
                    objQLIcon = QLIcon;
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        public bool UpdateQLIcon(string strQLIconUri, QLIcon objQLIcon)
        {
            bool bRetVal = false;

            // The replacement must carry the same uri, ignoring case, as the one being replaced;
            // otherwise nothing changes and false is returned.
            if (strQLIconUri.ToLower() == objQLIcon.QLIconUri.ToLower())
            {
                foreach (QLIcon QLIcon in this.lstQLIcon)
                {
                    if (QLIcon.QLIconUri.ToLower() == strQLIconUri.ToLower())
                    {
                        // Removing and then adding moves the updated icon to the end of the list,
                        // so icon order changes after every update.
                        this.lstQLIcon.Remove(QLIcon);
                        this.lstQLIcon.Add(objQLIcon);
                        bRetVal = true;
                        break;
                    }
                }
            }
            return bRetVal;
        }
        #endregion


    }
}
