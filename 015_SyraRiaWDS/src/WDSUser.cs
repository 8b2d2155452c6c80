using System;
using System.Collections;

namespace SyraRia.WDS
{
    /// <summary>
    /// One logon on a website: the account and password, whether a fingerprint fills it in, and the
    /// form and address it is entered on.
    /// </summary>
    [Serializable]
    public class WDSProfile
    {
        private string m_strUserID = "";
        private string m_strPassword = "";
        private int m_iIsLogInWithFP;
        private string m_strFormId = "";
        private string m_strFullAddress = "";

        public string UserID { get { return m_strUserID; } set { m_strUserID = value; } }
        public string Password { get { return m_strPassword; } set { m_strPassword = value; } }
        public int IsLogInWithFP { get { return m_iIsLogInWithFP; } set { m_iIsLogInWithFP = value; } }
        public string FormId { get { return m_strFormId; } set { m_strFormId = value; } }
        public string FullAddress { get { return m_strFullAddress; } set { m_strFullAddress = value; } }
    }

    /// <summary>
    /// A website and the logons a user keeps for it.
    /// </summary>
    [Serializable]
    public class WDSWebsite
    {
        private string m_strName = "";
        private string m_strQLAccountName = "";
        private ArrayList m_lstProfiles = new ArrayList();

        public string Name { get { return m_strName; } set { m_strName = value; } }
        public string QLAccountName { get { return m_strQLAccountName; } set { m_strQLAccountName = value; } }

        /// <summary>
        /// Returns 1 with a copy of the logons, or 0 with an empty list when there are none.
        /// </summary>
        public int GetAllProfiles(out ArrayList lstProfiles_out)
        {
            lstProfiles_out = new ArrayList(m_lstProfiles);
            return (m_lstProfiles.Count > 0) ? 1 : 0;
        }
    }

    /// <summary>
    /// A user's website logons and settings, stored by name and domain.
    /// </summary>
    [Serializable]
    public class WDSUser
    {
        private string m_strName = "";
        private string m_strDomain = "";
        private int m_iIsWebLogOnActive;
        private bool m_bIsExportedToTrueAPI;
        private ArrayList m_lstWebsites = new ArrayList();

        public string Name { get { return m_strName; } set { m_strName = value; } }
        public string Domain { get { return m_strDomain; } set { m_strDomain = value; } }
        public int IsWebLogOnActive { get { return m_iIsWebLogOnActive; } set { m_iIsWebLogOnActive = value; } }
        public bool IsExportedToTrueAPI { get { return m_bIsExportedToTrueAPI; } set { m_bIsExportedToTrueAPI = value; } }

        /// <summary>
        /// Returns 1 with a copy of the websites, or 0 with an empty list when there are none.
        /// </summary>
        public int GetAllWebsites(out ArrayList lstWebsites_out)
        {
            lstWebsites_out = new ArrayList(m_lstWebsites);
            return (m_lstWebsites.Count > 0) ? 1 : 0;
        }
    }
}
