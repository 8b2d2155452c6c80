/*
 * Holds one enrolled user's account details, display and startup settings, LED settings and a list
 * of finger templates as a serializable, cloneable record. Most members are plain get/set
 * properties over private fields whose starting values the constructor sets; the finger list is
 * the only part with logic around it. AddFinger and AddFingerList use GetFinger to refuse a second
 * template of a finger type already present, and IsValidFinder to reject bad templates, so a list
 * built only through them holds at most one template per finger type. GetHashCode and Clone each
 * walk nearly every field, so a new field must be added to both.
 */
using System;
using System.Collections.Generic;
using SyraRia.OAE.Domain;

namespace SyraRia.EDS
{
    /// <summary>
    /// Serialization with the .NET formatters writes every field, so any field added here must
    /// itself be of a serializable type, as CustomData and FingerTemplate must already be.
    /// </summary>
    [Serializable]
    public class EDSUser : ICloneable
    {
        /// <summary>
        /// The constructor starts these at 2 and 10; GetHashCode writes both out back to back with
        /// no separator.
        /// </summary>
        private uint m_uiMajorVersion;
        private uint m_uiMinorVersion;
        private string m_strSID;
        private string m_strUserName;
        private string m_strDomainName;
        /// <summary>
        /// GetHashCode lowercases this, so two users whose passwords differ only in letter case add
        /// the same text to the hash.
        /// </summary>
        private string m_strPassword;
        private bool b_enableAutoLogon;
        private bool b_enableFus;
        private bool b_enableQL;
        private bool m_isEnableIEToolBar;
        private int m_intIsWinLogOnActive;
        private CustomData m_objCustomData;
        private string m_strTileImagePath;
        private int m_nTouchControlsIndex;
        private int m_iStartupFlag;
        private int m_nTouchToLaunchStatus;
        private int m_nShowStartWindowAgainStatus;
        private int m_nRunFromTTLStatus;
        private string m_strTheme;
        private string m_strSavedScreenSaver;
        /// <summary>
        /// The constructor creates this list and no member here replaces it. FingerCount,
        /// GetHashCode and Clone rely on that when they read it without a null check.
        /// </summary>
        private List<FingerTemplate> m_lstFingers;
        /// <summary>
        /// Starts as Guid.Empty; nothing in this class generates a value for it.
        /// </summary>
        private System.Guid m_guidUserGuid;
        private int m_nQuickLaunchAddsIndex;
        private uint m_uiWBFTempFingerCount;
        private int m_iUpgradeFromOldFMA;
        private double m_nLEDPosX;
        private double m_nLEDPosY;
        private bool m_bLEDEnabled;
        private bool m_bLEDDefaultEnabled;
        private string m_strLEDColor;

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

        public string Password
        {
            get
            {
                return m_strPassword;
            }
            set
            {
                m_strPassword = value;
            }
        }
        public bool EnableAutoLogon
        {
            get
            {
                return b_enableAutoLogon;
            }
            set
            {
                b_enableAutoLogon = value;
            }
        }
        public bool EnableFUS
        {
            get
            {
                return b_enableFus;
            }
            set
            {
                b_enableFus = value;
            }
        }
        public bool EnableQL
        {
            get
            {
                return b_enableQL;
            }
            set
            {
                b_enableQL = value;
            }
        }

        public bool IsEnableIEToolBar
        {
            get
            {
                return m_isEnableIEToolBar;
            }
            set
            {
                m_isEnableIEToolBar = value;
            }
        }

        public int WinLogOnStatus
        {
            get
            {
                return m_intIsWinLogOnActive;
            }
            set
            {
                m_intIsWinLogOnActive = value;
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

        public string TileImagePath
        {
            get
            {
                return m_strTileImagePath;
            }
            set
            {
                m_strTileImagePath = value;
            }
        }

        public int TouchControlsIndex
        {
            get
            {
                return m_nTouchControlsIndex;
            }
            set
            {
                m_nTouchControlsIndex = value;
            }
        }

        public int iStartupFlag
        {
            get
            {
                return m_iStartupFlag;
            }
            set
            {
                m_iStartupFlag = value;
            }
        }

        public int TouchToLaunchStatus
        {
            get
            {
                return m_nTouchToLaunchStatus;
            }
            set
            {
                m_nTouchToLaunchStatus = value;
            }
        }

        public int ShowStartWindowAgainStatus
        {
            get
            {
                return m_nShowStartWindowAgainStatus;
            }
            set
            {
                m_nShowStartWindowAgainStatus = value;
            }
        }

        public int RunFromTTLStatus
        {
            get
            {
                return m_nRunFromTTLStatus;
            }
            set
            {
                m_nRunFromTTLStatus = value;
            }
        }

        public string Theme
        {
            get
            {
                return m_strTheme;
            }
            set
            {
                m_strTheme = value;
            }
        }

        public string SavedScreenSaver
        {
            get
            {
                return m_strSavedScreenSaver;
            }
            set
            {
                m_strSavedScreenSaver = value;
            }
        }

        /// <summary>
        /// Counts every entry in the list, which equals the number of distinct finger types only if
        /// every entry came in through AddFinger or AddFingerList.
        /// </summary>
        public int FingerCount
        {
            get
            {
                return m_lstFingers.Count;
            }
        }

        /// <summary>
        /// Hands out the list itself, not a copy, so changes made through it change this user and
        /// skip the duplicate and validity checks in AddFinger.
        /// </summary>
        public List<FingerTemplate> FingerTemplates
        {
            get
            {
                return m_lstFingers;
            }
        }

        public System.Guid UserGuid
        {
            get
            {
                return m_guidUserGuid;
            }
            set
            {
                m_guidUserGuid = value;
            }
        }

        public int QuickLaunchAddsIndex
        {
            get
            {
                return m_nQuickLaunchAddsIndex;
            }
            set
            {
                m_nQuickLaunchAddsIndex = value;
            }
        }

        public uint WBFTempFingerCount
        {
            get
            {
                return m_uiWBFTempFingerCount;
            }
            set
            {
                m_uiWBFTempFingerCount = value;
            }
        }

        public int UpgradeFromOldFMA
        {
            get
            {
                return m_iUpgradeFromOldFMA;
            }
            set
            {
                m_iUpgradeFromOldFMA = value;
            }
        }

        public double LEDPosX
        {
            get
            {
                return m_nLEDPosX;
            }
            set
            {
                m_nLEDPosX = value;
            }
        }

        public double LEDPosY
        {
            get
            {
                return m_nLEDPosY;
            }
            set
            {
                m_nLEDPosY = value;
            }
        }

        public bool LEDEnabled
        {
            get
            {
                return m_bLEDEnabled;
            }
            set
            {
                m_bLEDEnabled = value;
            }
        }

        public bool LEDDefaultEnabled
        {
            get
            {
                return m_bLEDDefaultEnabled;
            }
            set
            {
                m_bLEDDefaultEnabled = value;
            }
        }

        public string LEDColor
        {
            get
            {
                return m_strLEDColor;
            }
            set
            {
                m_strLEDColor = value;
            }
        }

        #region Public Methods
        /// <summary>
        /// Every string field starts as an empty string rather than null, and CustomBuffer gets a
        /// fresh object with an empty Buffer. This lets GetHashCode lowercase the unchecked strings
        /// on a newly built user. Theme starts as a fixed name, not empty.
        /// </summary>
        public EDSUser()
        {
            m_uiMajorVersion = 2;
            m_uiMinorVersion = 10;
            m_strSID = "";
            m_strUserName = "";
            m_strDomainName = "";
            m_strPassword = "";
            b_enableAutoLogon = false;
            b_enableFus = false;
            b_enableQL = false;
            m_isEnableIEToolBar = false;
            m_intIsWinLogOnActive = 1;
            m_objCustomData = new CustomData();
            m_objCustomData.Buffer = "";
            m_strTileImagePath = "";
            m_nTouchControlsIndex = 0;
            m_iStartupFlag = 1;
            m_nTouchToLaunchStatus = 0;
            m_nShowStartWindowAgainStatus = 0;
            m_nRunFromTTLStatus = 0;
            m_strTheme = "RenviNia";
            m_strSavedScreenSaver = "";
            m_lstFingers = new List<FingerTemplate>();
            m_guidUserGuid = System.Guid.Empty;
            m_nQuickLaunchAddsIndex = 0;
            m_uiWBFTempFingerCount = 0;
            m_iUpgradeFromOldFMA = 0;

            m_nLEDPosX = 0;
            m_nLEDPosY = 0;

            m_bLEDEnabled = true;
            m_bLEDDefaultEnabled = true;
            m_strLEDColor = "";
        }

        /// <summary>
        /// Builds one string from the lowercased text of the fields in declaration order and
        /// returns that string's hash, so string fields match regardless of letter case. Parts are
        /// joined with no separator: MajorVersion 2 with MinorVersion 10 gives "210", the same text
        /// as 21 with 0. SID, Name, Domain and Password are lowercased without a null check, so
        /// they must not be null here. TileImagePath, Theme, SavedScreenSaver and LEDColor are
        /// skipped when null.
        /// </summary>
        public override int GetHashCode()
        {
            string strRet = "";
            strRet += m_uiMajorVersion.ToString().ToLower();
            strRet += m_uiMinorVersion.ToString().ToLower();
            strRet += m_strSID.ToLower();
            strRet += m_strUserName.ToLower();
            strRet += m_strDomainName.ToLower();
            strRet += m_strPassword.ToLower();
            strRet += b_enableAutoLogon.ToString().ToLower();
            strRet += b_enableFus.ToString().ToLower();
            strRet += b_enableQL.ToString().ToLower();
            strRet += m_isEnableIEToolBar.ToString().ToLower();
            strRet += m_intIsWinLogOnActive.ToString().ToLower();
            strRet += m_objCustomData.GetHashCode().ToString().ToLower();
            if (m_strTileImagePath != null)
            {
                strRet += m_strTileImagePath.ToLower();
            }
            strRet += m_nTouchControlsIndex.ToString().ToLower();
            strRet += m_iStartupFlag.ToString().ToLower();
            strRet += m_nTouchToLaunchStatus.ToString().ToLower();
            strRet += m_nShowStartWindowAgainStatus.ToString().ToLower();
            strRet += m_nRunFromTTLStatus.ToString().ToLower();
            if (m_strTheme != null)
            {
                strRet += m_strTheme.ToLower();
            }
            if (m_strSavedScreenSaver != null)
            {
                strRet += m_strSavedScreenSaver.ToLower();
            }
            // Only the count enters the hash. Two users with the same number of templates but
            // different finger types or data hash alike if everything else matches.
            strRet += m_lstFingers.Count.ToString();
            strRet += m_guidUserGuid.ToString();
            strRet += m_nQuickLaunchAddsIndex.ToString().ToLower();
            strRet += m_uiWBFTempFingerCount.ToString().ToLower();
            strRet += m_iUpgradeFromOldFMA.ToString().ToLower();
            // double.ToString uses the current culture, so the same position can give different
            // text, and so a different hash, under cultures with different decimal separators.
            strRet += m_nLEDPosX.ToString().ToLower();
            strRet += m_nLEDPosY.ToString().ToLower();
            strRet += m_bLEDEnabled.ToString().ToLower();
            strRet += m_bLEDDefaultEnabled.ToString().ToLower();
            if (m_strLEDColor != null)
            {
                strRet += m_strLEDColor.ToLower();
            }
            return strRet.GetHashCode();
        }

        /// <summary>
        /// Builds a new user through the default constructor and copies values across, mostly
        /// through the property setters. The clone gets its own finger list, but that list holds
        /// the same FingerTemplate objects as this one. A template changed through one user
        /// therefore shows in the other, while adding or removing entries does not.
        /// </summary>
        public object Clone()
        {
            EDSUser retUser = new EDSUser();
            retUser.MajorVersion = this.MajorVersion;
            retUser.MinorVersion = this.MinorVersion;
            retUser.SID = this.SID;
            retUser.Name = this.Name;
            retUser.Domain = this.Domain;
            retUser.Password = this.Password;
            retUser.EnableAutoLogon = this.EnableAutoLogon;
            retUser.EnableFUS = this.EnableFUS;
            retUser.EnableQL = this.EnableQL;
            retUser.IsEnableIEToolBar = this.IsEnableIEToolBar;
            retUser.WinLogOnStatus = this.WinLogOnStatus;
            retUser.CustomBuffer = this.CustomBuffer;
            // A null is not copied; the clone keeps the constructor default (empty string, or
            // "RenviNia" for Theme) instead.
            if (this.TileImagePath != null)
            {
                retUser.TileImagePath = this.TileImagePath;
            }
            retUser.TouchControlsIndex = this.TouchControlsIndex;
            retUser.iStartupFlag = this.iStartupFlag;
            retUser.TouchToLaunchStatus = this.TouchToLaunchStatus;
            retUser.ShowStartWindowAgainStatus = this.ShowStartWindowAgainStatus;
            retUser.RunFromTTLStatus = this.RunFromTTLStatus;
            if (this.Theme != null)
            {
                retUser.Theme = this.Theme;
            }
            if (this.SavedScreenSaver != null)
            {
                retUser.SavedScreenSaver = this.SavedScreenSaver;
            }
            // Templates are appended straight to the list, not through AddFinger, so they are not
            // checked again and any duplicates in the source list are carried over.
            foreach (FingerTemplate fingerTemplate in m_lstFingers)
            {
                retUser.m_lstFingers.Add(fingerTemplate);
            }
            retUser.UserGuid = this.UserGuid;
            retUser.QuickLaunchAddsIndex = this.QuickLaunchAddsIndex;
            retUser.WBFTempFingerCount = this.WBFTempFingerCount;
            retUser.UpgradeFromOldFMA = this.UpgradeFromOldFMA;
            retUser.m_nLEDPosX = this.m_nLEDPosX;
            retUser.m_nLEDPosY = this.m_nLEDPosY;
            retUser.m_bLEDEnabled = this.m_bLEDEnabled;
            retUser.m_bLEDDefaultEnabled = this.m_bLEDDefaultEnabled;
            if (this.m_strLEDColor != null)
            {
                retUser.m_strLEDColor = this.m_strLEDColor;
            }

            return retUser;
        }

        /// <returns>1 if found, zero otherwise</returns>
        public int GetFinger(eFingerType intFingerId, out FingerTemplate objFinger_out)
        {
            // Scans the whole list without stopping at a match, so if the list held two templates
            // of one finger type, the last one would be returned. With an empty list or no match,
            // the out value is null and the result is 0.
            int nRetVal = 0;
            objFinger_out = null;
            foreach (FingerTemplate template in m_lstFingers)
            {
                if (intFingerId == template.FingerType)
                {
                    nRetVal = 1;
                    objFinger_out = template;
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// returns 1 if a new finger added, else 0; throws exception if all params are not formatted as desired
        /// </summary>
        public int AddFinger(FingerTemplate objFinger)
        {
            int nRetVal = 0;
            FingerTemplate objFinger_out;
            // If the finger type is already present, the call returns 0 without checking or
            // storing the new template, so this never replaces a stored template; delete the old
            // one first to change it. Only a new type reaches validation, where a
            // FINGER_ALL_FINGERS type or null or empty TemplateData throws ArgumentException. A
            // null objFinger fails earlier, on reading FingerType.
            if (GetFinger(objFinger.FingerType, out objFinger_out) != 1)  // means there is no finger with same ID in the list
            {
                if (IsValidFinder(objFinger) == 1)
                {
                    this.m_lstFingers.Add(objFinger);
                    nRetVal = 1;
                }
                else
                {
                    throw new ArgumentException("Parameters are either null or in bad format");
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// returns 1 if a new finger added, else 0
        /// </summary>
        public int AddFingerList(List<FingerTemplate> objFingerList)
        {
            int nRetVal = 0;
            FingerTemplate objFinger_out;
            // Templates are handled in list order, and each is checked against the list as updated
            // so far, so a second template of the same type in the input is skipped. An invalid
            // one throws and leaves the earlier ones already added. The result is 1 if at least
            // one was added: with right index stored, an input of right index and left pinkie
            // gives 1, and an empty input gives 0.
            foreach (FingerTemplate objFinger in objFingerList)
            {
                if (GetFinger(objFinger.FingerType, out objFinger_out) != 1)  // means there is no finger with same ID in the list
                {
                    if (IsValidFinder(objFinger) == 1)
                    {
                        this.m_lstFingers.Add(objFinger);
                        nRetVal = 1;
                    }
                    else
                    {
                        throw new ArgumentException("Parameters are either null or in bad format");
                    }
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// 1 if a finger deleted, else 0
        /// </summary>
        public int DeleteFinger(eFingerType intFingerId)
        {
            int nRetVal = 0;
            // Removes only the first template of that finger type.
            foreach (FingerTemplate template in m_lstFingers)
            {
                if (intFingerId == template.FingerType)
                {
                    m_lstFingers.Remove(template);
                    nRetVal = 1;
                    // Leaving at once after Remove is required, because List<T>'s enumerator
                    // throws InvalidOperationException on the next MoveNext once the list has
                    // changed.
                    break; // exit the foreach loop now
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// deletes all fingers from finger list
        /// </summary>
        /// <returns>1 if succeeded</returns>
        public int DeleteAllFingers()
        {
            // Clear reports no failure, so the method returns 1 on every call.
            int nRetVal = 0;
            m_lstFingers.Clear();
            nRetVal = 1;
            return nRetVal;
        }

        /// <summary>
        /// Fills a new array with each template's finger type in list order and returns how many
        /// there are. With no templates it returns 0 and an empty array, not null.
        /// </summary>
        public int GetFingerIDs(out eFingerType[] lstFingerIDs)
        {
            int nFingerCount = m_lstFingers.Count;
            // get finger IDs
            int nIndex = 0;
            lstFingerIDs = new eFingerType[m_lstFingers.Count];
            foreach (FingerTemplate fingerTemplate in m_lstFingers)
            {
                lstFingerIDs[nIndex] = fingerTemplate.FingerType;
                ++nIndex;
            }
            return nFingerCount;
        }
        #endregion

        #region Protected Methods
        /// <returns>1 if finger is valid, 0 otherwise</returns>
        protected int IsValidFinder(FingerTemplate objFinger)
        {
            // A template is valid only if it is not FINGER_ALL_FINGERS and has at least one byte
            // of TemplateData: a 1000-byte array passes, while a zero-length one gives 0. A null
            // objFinger throws on the first check instead of returning 0.
            int nIsValidFinder = 0;
            if ((objFinger.FingerType != eFingerType.FINGER_ALL_FINGERS) &&
                (objFinger.TemplateData != null) &&
                (objFinger.TemplateData.Length > 0))
            {
                nIsValidFinder = 1;
            }
            return nIsValidFinder;
        }
        #endregion
    }
}
