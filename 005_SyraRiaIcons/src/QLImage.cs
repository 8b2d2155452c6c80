/*
 * Holds an image for a quick-launch item: its URI, raw bytes, and a flag saying whether the image
 * exists. It is marked serializable so it can be stored with serialized data.
 */
#region Using Directives

using System;

#endregion

namespace SyraRia.Icons
{
    [Serializable]
    public class QLImage
    {
        #region Class Variables

        private string m_strQLImageUri;
        private byte[] m_byQLImageData;
        private bool m_bQLImageIsExist;

        #endregion

        #region Public Properties

        public string QLImageUri
        {
            get { return m_strQLImageUri; }
            set { m_strQLImageUri = value; }
        }

        public byte[] QLImageData
        {
            get { return m_byQLImageData; }
            set { m_byQLImageData = value; }
        }

        public bool IsQLImageExist
        {
            get { return m_bQLImageIsExist; }
            set { m_bQLImageIsExist = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Starts empty, with a false flag. Setting QLImageData does not update IsQLImageExist; it
        /// must be set separately.
        /// </summary>
        public QLImage()
        {
            m_strQLImageUri = "";
            m_byQLImageData = null;
            m_bQLImageIsExist = false;
        }

        #endregion
    }
}
