using System;
using System.Collections.Generic;
using SyraRia.TBAUtilities;

namespace SyraRia.WDS
{
    /// <summary>
    /// The website-logon datastore: every user's WDSUser, kept as one file under the data folder,
    /// encrypted with the WDS key like the other datastores.
    /// </summary>
    public class CWebsiteLogOnDatastore
    {
        private static CWebsiteLogOnDatastore m_objInstance;

        public static CWebsiteLogOnDatastore GetInstance()
        {
            if (m_objInstance == null)
            {
                m_objInstance = new CWebsiteLogOnDatastore();
            }
            return m_objInstance;
        }

        /// <summary>
        /// Returns 1 with the stored user whose name and domain match, ignoring case; otherwise 0
        /// and objUser is left as passed.
        /// </summary>
        public int GetUser(string strUserName, string strDomainName, ref WDSUser objUser)
        {
            foreach (WDSUser objStored in Load() ?? new List<WDSUser>())
            {
                if (IsSameUser(objStored, strUserName, strDomainName))
                {
                    objUser = objStored;
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Stores the user in place of the one with the same name and domain. A null user has
        /// nothing to import and gives 1; 0 means the store could not be read or written.
        /// </summary>
        public int ImportProfile(WDSUser objUser)
        {
            if (objUser == null)
            {
                return 1;
            }
            List<WDSUser> lstUsers = Load();
            if (lstUsers == null)
            {
                return 0;
            }
            lstUsers.RemoveAll(objStored => IsSameUser(objStored, objUser.Name, objUser.Domain));
            lstUsers.Add(objUser);
            return Save(lstUsers) ? 1 : 0;
        }

        private static bool IsSameUser(WDSUser objUser, string strUserName, string strDomainName)
        {
            return objUser.Name.ToLower() == strUserName.ToLower() && objUser.Domain.ToLower() == strDomainName.ToLower();
        }

        private string GetFileName()
        {
            string strDataDir = "";
            CDBUtilities.GetInstance().GetDataDirPath(ref strDataDir);
            return strDataDir + "SyraRia.wds";
        }

        /// <summary>
        /// A missing file gives an empty store; a file that exists but cannot be read gives null,
        /// so that it is not replaced.
        /// </summary>
        private List<WDSUser> Load()
        {
            CAesEncrypt objAes = new CAesEncrypt();
            string strKey = "";
            string strIV = "";
            object objStored = null;
            if (objAes.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_WDS, ref strKey, ref strIV) &&
                objAes.DecryptObjectFromFile(strKey, strIV, GetFileName(), out objStored) &&
                objStored is List<WDSUser>)
            {
                return (List<WDSUser>)objStored;
            }
            return System.IO.File.Exists(GetFileName()) ? null : new List<WDSUser>();
        }

        private bool Save(List<WDSUser> lstUsers)
        {
            CAesEncrypt objAes = new CAesEncrypt();
            string strKey = "";
            string strIV = "";
            return objAes.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_WDS, ref strKey, ref strIV) &&
                   objAes.EncryptObjectToFile(lstUsers, strKey, strIV, GetFileName());
        }
    }
}
