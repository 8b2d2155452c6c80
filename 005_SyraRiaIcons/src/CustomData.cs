using System;

namespace SyraRia.Icons
{
    //Use it to save the custom data buffer pass by OEM.
    [Serializable()]
    public class CustomData
    {
        private string m_strData;

        public string Buffer
        {
            get { return m_strData; }
            set { m_strData = value; }
        }

        /// <summary>
        /// Throws if Buffer is null. The owning collections set it to an empty string in their
        /// constructors so their hashes work.
        /// </summary>
        public override int GetHashCode()
        {
            return m_strData.GetHashCode();
        }

        public CustomData()
        {
        }

    }
}
