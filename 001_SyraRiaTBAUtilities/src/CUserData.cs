/*
 * Holds a user's name, domain name and tile image path as three strings, each starting as an empty
 * string rather than null. It can copy itself through ICloneable.
 */
using System;

namespace SyraRia.TBAUtilities
{
    public class CUserData : ICloneable
    {
        private string m_strUserName;
        private string m_strDomainName;
        private string m_strTilePath;

        public CUserData()
        {
            m_strUserName = "";
            m_strDomainName = "";
            m_strTilePath = "";
        }

        /// <summary>
        /// The user name
        /// </summary>
        public string UserName
        {
            get { return m_strUserName; }
            set { m_strUserName = value; }
        }

        /// <summary>
        /// The domain name of the user
        /// </summary>
        public string DomainName
        {
            get { return m_strDomainName; }
            set { m_strDomainName = value; }
        }

        /// <summary>
        /// The path of the user tile image
        /// </summary>
        public string UserTileImagePath
        {
            get { return m_strTilePath; }
            set { m_strTilePath = value; }
        }

        /// <summary>
        /// Builds a fresh CUserData and copies the three strings through the properties. Strings
        /// are immutable, so the copy shares no changeable state with the original. Callers must
        /// cast the returned Object back to CUserData.
        /// </summary>
        public Object Clone()
        {
            CUserData objClone = new CUserData();
            objClone.UserName = UserName;
            objClone.DomainName = DomainName;
            objClone.UserTileImagePath = UserTileImagePath;
            return objClone;
        }
    }
}
