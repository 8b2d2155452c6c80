/*
 * Holds LED indicator settings that belong to the machine rather than to any user, as a plain
 * serializable set of properties whose defaults are set by the constructor.
 */
using System;
using System.Xml.Serialization;
using NLog;

namespace SyraRia.EDS
{
    /// <summary>
    /// Serializable enables binary serialization; XmlSerializer instead needs the public
    /// parameterless constructor and public read/write properties below.
    /// </summary>
    [Serializable]
    public class UserIndependentSetting
    {
        private Double m_nLEDPosX;
        private Double m_nLEDPosY;
        private bool m_bLEDEnabled;
        private bool m_bLEDDefault;
        private string m_strLEDColor;
        private DateTime m_dtUpdateTime;
        private string m_strSerialNumber;

        public Double LEDPosX
        {
            get { return this.m_nLEDPosX; }
            set { this.m_nLEDPosX = value; }
        }

        public Double LEDPosY
        {
            get { return this.m_nLEDPosY; }
            set { this.m_nLEDPosY = value; }
        }

        public bool LEDEnabled
        {
            get { return this.m_bLEDEnabled; }
            set { this.m_bLEDEnabled = value; }
        }
        public bool LEDDefault
        {
            get { return this.m_bLEDDefault; }
            set { this.m_bLEDDefault = value; }
        }
        public string LEDColor
        {
            get { return this.m_strLEDColor; }
            set { this.m_strLEDColor = value; }
        }
        public DateTime UpdateTime
        {
            get { return this.m_dtUpdateTime; }
            set { this.m_dtUpdateTime = value; }
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public string SerialNumber
        {
        	  get { return m_strSerialNumber; }
            set { m_strSerialNumber = value; }
        }

        public UserIndependentSetting()
        {
            // Defaults are an enabled LED at position (0,0), an empty colour string and a fixed
            // early UpdateTime rather than the current time.
            LEDPosX = 0.0; LEDPosY = 0.0; LEDEnabled = true; LEDDefault = true; LEDColor = ""; UpdateTime = new DateTime(2009, 1, 1);
        }
    }
}
