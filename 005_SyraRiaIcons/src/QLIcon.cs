/*
 * Serializable holder for one icon entry: its type, a URI, a tip text, a launch path and a flag
 * named QLIconIsNeedSSO. The constructor starts every string as empty rather than null and the
 * type as QLIcon_None, so code that calls ToLower on the URI, as QLDSUser does, works on a freshly
 * built object. QLData derives from this class, and QuickLaunchModule copies these five fields one
 * by one when converting between the two types.
 */
using System;
using Microsoft.Win32;
using System.Security.Cryptography;
using NLog;

namespace SyraRia.Icons
{
    [Serializable()]
    public class QLIcon
    {
        private eQLIconType       m_objQLIconType;
        private string            m_strQLIconUri;
        private string            m_strQLIconTip;
        private string            m_strQLIconLaunchPath;
        private bool              m_bQLIconIsNeedSSO;

        public eQLIconType QLIconType
        {
            get
            {
                return m_objQLIconType;
            }
            set
            {
                m_objQLIconType = value;
            }
        }

        /// <summary>
        /// The URI is the key that QLDSUser matches on, case-insensitively, when it deletes or
        /// checks items.
        /// </summary>
        public string QLIconUri
        {
            get
            {
                return m_strQLIconUri;
            }
            set
            {
                m_strQLIconUri = value;
            }
        }

        public string QLIconTip
        {
            get
            {
                return m_strQLIconTip;
            }
            set
            {
                m_strQLIconTip = value;
            }
        }
        public string QLIconLaunchPath
        {
            get
            {
                return m_strQLIconLaunchPath;
            }
            set
            {
                m_strQLIconLaunchPath = value;
            }
        }
        public bool QLIconIsNeedSSO
        {
            get
            {
                return m_bQLIconIsNeedSSO;
            }
            set
            {
                m_bQLIconIsNeedSSO = value;
            }
        }

        public QLIcon() {
            m_objQLIconType = eQLIconType.QLIcon_None;
            m_strQLIconUri = "";
            m_strQLIconTip = "";
            m_strQLIconLaunchPath = "";
            m_bQLIconIsNeedSSO = false;
        }
    };
}
