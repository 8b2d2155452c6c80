using System;
using System.Collections.Generic;

namespace SyraRia.FPLDS
{
    [Serializable]
    public class FPLUser
    {
        private UInt32 m_uiMajorVersion;
        private UInt32 m_uiMinorVersion;
        private string m_strSID;
        private string m_strUserName;
        private Boolean m_bFeatureStatus;
        private List<string> m_strListUserGuid;
        private List<FPLLockedItemInfo> m_lstobjLockedItems;

        public UInt32 MajorVersion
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

        public UInt32 MinorVersion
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

        public string strUserName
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

        public Boolean bFeatureStatus
        {
            get
            {
                return m_bFeatureStatus;
            }
            set
            {
                m_bFeatureStatus = value;
            }
        }

        /// <summary>
        /// GetHashCode and GetAllGuids assume this list is not null.
        /// </summary>
        public List<string> strListUserGuid
        {
            get
            {
                return m_strListUserGuid;
            }
            set
            {
                m_strListUserGuid = value;

            }
        }
        /// <summary>
        /// Replacing this list with null makes AddItem, GetLockedItem and the Get methods throw;
        /// only RemoveItem checks for null.
        /// </summary>
        public List<FPLLockedItemInfo> objLockedItems
        {
            get
            {
                return m_lstobjLockedItems;
            }
            set
            {
                m_lstobjLockedItems = value;
            }
        }

        /// <summary>
        /// A new profile starts at version 2.3 with the feature on, empty SID and name, and exactly
        /// one freshly generated guid, so GetAllGuids returns 1 for a new profile.
        /// </summary>
        public FPLUser()
        {
            m_uiMajorVersion = 2;
            m_uiMinorVersion = 3;
            m_strSID = "";
            m_strUserName = "";
            m_bFeatureStatus = true;
            m_strListUserGuid = new List<string>();
            m_strListUserGuid.Add(Guid.NewGuid().ToString());
            m_lstobjLockedItems = new List<FPLLockedItemInfo>();
        }
        /// <summary>
        /// This method is to return all the Guids for a user
        /// </summary>
        /// <param name="lstGuid_out">list of user guids</param>
        /// <returns>1 if guids are present, otherwise 0</returns>
        public int GetAllGuids(out System.Collections.ArrayList lstGuid_out)
        {
            // The out list is always a new list, even when 0 is returned.
            lstGuid_out = new System.Collections.ArrayList();
            int iRetVal = 0;
            if (strListUserGuid.Count > 0)
            {
                foreach (string item in strListUserGuid)
                {
                    lstGuid_out.Add(item);
                }
                // 1 means at least one guid was copied; 0 means the list was empty.
                iRetVal = 1;
            }
            return iRetVal;
        }
        /// <summary>
        /// This method is to add an item to the lock list
        /// </summary>
        /// <param name="strItemName">item name to be locked</param>
        public void AddItem(string strItemName)
        {
            FPLLockedItemInfo objNewLockedItem = null;
            List<string> lststrLockedItemNames = null;

            // Null and empty names are ignored silently.
            if (strItemName != "" && strItemName != null)
            {
                objNewLockedItem = new FPLLockedItemInfo();
                objNewLockedItem.strItemPath = strItemName;

                lststrLockedItemNames = new List<string>();

                foreach (FPLLockedItemInfo objLockedItem in m_lstobjLockedItems)
                {
                    lststrLockedItemNames.Add(objLockedItem.strItemPath.ToLower());
                }
                // Duplicate check is case insensitive, like RemoveItem and GetLockedItem.
                if (!lststrLockedItemNames.Contains(strItemName.ToLower()))
                {
                    m_lstobjLockedItems.Add(objNewLockedItem);
                }
            }
        }
        /// <summary>
        /// This method is to remove the item from the lock list
        /// </summary>
        /// <param name="strItemName"> item to be removed</param>
        public void RemoveItem(string strItemName)
        {
            // Null or empty names, or a null list, do nothing.
            if (strItemName != null && strItemName != "" && m_lstobjLockedItems != null)
            {
                foreach (FPLLockedItemInfo objLockedItem in m_lstobjLockedItems)
                {
                    // Matches case-insensitively and removes only the first match; the break also
                    // stops the loop before the enumerator sees the modified list, which would
                    // otherwise throw.
                    if (objLockedItem.strItemPath.ToLower() == strItemName.ToLower())
                    {
                        m_lstobjLockedItems.Remove(objLockedItem);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// This method is to return the list of lock items
        /// </summary>
        /// <param name="lststrLockedItems_out">lock items list</param>
        public void GetLockedItems(out List<FPLLockedItemInfo> lststrLockedItems_out)
        {
            lststrLockedItems_out = null;
            // An empty list gives null, not an empty list, so callers must check for null.
            if (m_lstobjLockedItems.Count > 0)
            {
                // Hands out the internal list itself, so changes by the caller change this
                // profile.
                lststrLockedItems_out = m_lstobjLockedItems;
            }
        }
        /// <summary>
        /// This method returns all the list of locked items for the user
        /// </summary>
        /// <param name="lstLockedItem_out">List of locked items for a user</param>
        /// <returns>success or failure</returns>
        public int GetAllLockedItems(out System.Collections.ArrayList lstLockedItem_out)
        {
            // Items are added by reference, so changes to them show in this profile.
            lstLockedItem_out = new System.Collections.ArrayList();
            int iRetVal = 0;
            if (objLockedItems.Count > 0)
            {
                foreach (FPLLockedItemInfo item in objLockedItems)
                {
                    lstLockedItem_out.Add(item);
                }
                // 1 means at least one item was copied; 0 means there are none.
                iRetVal = 1;
            }
            return iRetVal;
        }
        /// <summary>
        /// This method is to get the locked item
        /// </summary>
        /// <param name="strItemName">item name</param>
        /// <param name="objFPLLockedItem_out">locked item object</param>
        public void GetLockedItem(string strItemName, out FPLLockedItemInfo objFPLLockedItem_out)
        {
            // Stays null when no item matches.
            objFPLLockedItem_out = null;
            foreach (FPLLockedItemInfo objLockedItem in m_lstobjLockedItems)
            {
                // Case-insensitive comparison; a null strItemName throws here unless the list is
                // empty.
                if (objLockedItem.strItemPath.ToLower() == strItemName.ToLower())
                {
                    objFPLLockedItem_out = objLockedItem;
                    break;
                }
            }
        }

        /// <summary>
        /// This method is to get the FPL feature status for the user
        /// </summary>
        /// <returns>boolean value of status of FPL Feature</returns>
        public Boolean GetFeatureStatus()
        {
            return m_bFeatureStatus;
        }
        /// <summary>
        /// This method is to set the FPL feature status for the user
        /// </summary>
        /// <param name="bStatus">FPL Feature status</param>
        public void SetFeatureStatus(Boolean bStatus)
        {
            m_bFeatureStatus = bStatus;
        }
        /// <summary>
        /// Built from version, SID, name, status and guids only; locked items are not included. SID
        /// and guids are lowercased but the user name is not, so names differing only in case give
        /// different hashes. Throws if SID or the guid list is null.
        /// </summary>
        public override int GetHashCode()
        {
            string strName;
            strName = "";
            strName = strName + m_uiMajorVersion.ToString().ToLower();
            strName = strName + m_uiMinorVersion.ToString().ToLower();
            strName = strName + m_strSID.ToLower();
            strName = strName + strUserName.ToString();
            strName = strName + bFeatureStatus.ToString();
            foreach (string strItem in m_strListUserGuid)
            {
                strName = strName + strItem.ToLower();
            }
            return (strName.GetHashCode());

        }
        /// <summary>
        /// Copies version, SID, name and status, but the guid list is the same instance as this
        /// profile's, so changing one changes the other. Locked items are not copied; the clone
        /// starts with an empty list.
        /// </summary>
        public object Clone()
        {
            FPLUser objUser = new FPLUser();
            objUser.MajorVersion = this.MajorVersion;
            objUser.MinorVersion = this.MinorVersion;
            objUser.SID = this.SID;
            objUser.strUserName = this.m_strUserName;
            objUser.bFeatureStatus = this.m_bFeatureStatus;
            objUser.m_strListUserGuid = this.m_strListUserGuid;
            return objUser;
        }
    }
}
