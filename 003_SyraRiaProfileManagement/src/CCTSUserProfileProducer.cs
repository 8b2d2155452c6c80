/*
 * Defines the integer status codes that profile operations return, and a serializable profile
 * record. The record bundles format version numbers, an EDS user, a WDS user, a list of GUID
 * strings, and lists of QL data, icons and images. Each of these is exposed through a plain
 * get/set property. The constructor stamps version 2.3 and leaves the user references and
 * collections for callers to assign.
 */
using System;
using Microsoft.Win32;
using SyraRia.TBAUtilities;
using SyraRia.EDS;
using SyraRia.WDS;
using SyraRia.Icons;
using Microsoft.Win32.SafeHandles;

namespace SyraRia.ProfileManagement
{
    #region  Enums

    /// <summary>
    /// Callers receive these as int; the literal 0 that the collection methods return on failure
    /// equals Error.
    /// </summary>
    public enum UserProfileStatus
    {
        Error = 0,
        Success = 1,
        ImportDifferentUserProfile = 2,
        DuplicatedFingerprint = 6
    }

    /// <summary>
    /// Its values 3 to 5 fill the gap between 2 and 6 in UserProfileStatus, so casting either enum
    /// to int never gives two meanings for one number.
    /// </summary>
    enum UserProfileInterUserStatus
    {
        ExistingSessionEnrolledUser = 3,
        ImportNewUserProfile_In_SessionUser = 4,
        ExistingOtherEnrolledUser = 5
    }
    #endregion

    /// <summary>
    /// For formatters that honour this attribute, every field is serialized, so the EDS, WDS and QL
    /// types held here must be serializable too.
    /// </summary>
    [Serializable()]
    public class CTSUserProfile
    {
        #region Instance Variables

        private uint m_uiMajorVersion;
        private uint m_uiMinorVersion;
        private EDSUser m_objEDSUser;
        private WDSUser m_WDSUser;
        private System.Collections.Generic.List<string> m_listUserGuid;
        private System.Collections.Generic.List<QLData> m_lstQLData;
        private System.Collections.Generic.List<QLIcon> m_lstQLIcon;
        private System.Collections.Generic.List<QLImage> m_lstQLImage;

        #endregion

        #region Instance Properties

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

        public EDSUser EDSUser
        {
            get { return m_objEDSUser; }
            set { m_objEDSUser = value; }
        }

        public WDSUser WDSUser
        {
            get { return m_WDSUser; }
            set { m_WDSUser = value; }
        }

        public System.Collections.Generic.List<string> ListUserGuid
        {
            get { return m_listUserGuid; }
            set { m_listUserGuid = value; }
        }

        public System.Collections.Generic.List<QLData> ListQLData
        {
            get { return m_lstQLData; }
            set { m_lstQLData = value; }
        }

        public System.Collections.Generic.List<QLIcon> LstQLIcon
        {
            get { return m_lstQLIcon; }
            set { m_lstQLIcon = value; }
        }

        public System.Collections.Generic.List<QLImage> LstQLImage
        {
            get { return m_lstQLImage; }
            set { m_lstQLImage = value; }
        }


        #endregion

        #region Constructor
        /// <summary>
        /// A new profile reports version 2.3 regardless of where it came from, so loaders must
        /// overwrite these properties to keep a stored version.
        /// </summary>
        public CTSUserProfile()
        {
            m_uiMajorVersion = 2u;
            m_uiMinorVersion = 3u;
            m_objEDSUser = null;
            m_WDSUser = null;
            m_listUserGuid = null;
            m_lstQLData = null;
            m_lstQLIcon = null;
        }

        #endregion

    }

}
