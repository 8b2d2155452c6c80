/*
 * Serializable record of one fingerprint backup: the raw bytes, a size value, and the user and
 * domain they belong to, each exposed as a plain get/set property.
 */
using System;
using SyraRia.OAE.Domain;

namespace SyraRia.EDS
{
	[Serializable]
	public class BackupFingerprintData
	{
		/// <summary>
		/// Set separately from Data; nothing here ties it to Data.Length.
		/// </summary>
		private int m_nFileSize;
		private byte[] m_Data;

		private string m_strUserName;
		private string m_strDomainName;

		public int FileSize
		{
			get { return m_nFileSize; }
			set { m_nFileSize = value; }
		}

		public byte[] Data
		{
			get { return m_Data; }
			set { m_Data = value; }
		}

		public string UserName
		{
			get { return m_strUserName; }
			set { m_strUserName = value; }
		}

		public string DomainName
		{
			get { return m_strDomainName; }
			set { m_strDomainName = value; }
		}


	}
}
