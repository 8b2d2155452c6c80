/*
 * Serializable wrapper for one string; its hash is that string's hash, or 0 when the string is
 * null.
 */
using System;
using SyraRia.OAE.Domain;

namespace SyraRia.EDS
{
	[Serializable]
	public class CustomData
	{
		private string m_strData;

		public string Buffer
		{
			get{return m_strData;}
			set{m_strData=value;}
		}

		public override int GetHashCode()
		{
			return m_strData == null ? 0 : m_strData.GetHashCode();
		}
	}
}
