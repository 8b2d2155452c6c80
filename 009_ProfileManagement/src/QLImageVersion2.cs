using System;

namespace ProfileManagement
{
	/// <summary>
	/// .NET serializable QL Imgaes class.
	/// </summary>
	[Serializable]
	public class  QLImageVersion2
	{
		#region .NET serializable properties

		/// <summary>
		/// Quicklaunch Image Uri.
		/// </summary>
		private string m_strQLImageUri;

		/// <summary>
		/// Quicklaunch Image Data.
		/// </summary>
		private byte[] m_byQLImageData;

		/// <summary>
		/// Quicklaunch Image Data is Exist.
		/// </summary>
		private bool m_bQLImageIsExist;
 
		#endregion
		
		#region propertie

		/// <summary>
		/// Gets or sets m_strQLImageUri for specific UserAccount.
		/// </summary>
		public string QLImageUri
		{
			// No check is made here; GetQLImage and DeleteQLImage call ToLower on this value, so
			// setting it to null makes those lookups throw.
			get
			{
				return m_strQLImageUri;
			}
			set
			{
				m_strQLImageUri = value;
			}
		}

		/// <summary>
		/// Gets or sets m_byQLImageData for specific UserAccount.
		/// </summary>
		public byte[] QLImageData
		{
			get
			{
				return m_byQLImageData;
			}
			set
			{
				m_byQLImageData = value;
			}
		}

		/// <summary>
		/// Gets or sets m_bQLImageIsExist for specific UserAccount.
		/// </summary>
		public bool IsQLImageExist
		{
			get
			{
				return m_bQLImageIsExist;
			}
			set
			{
				m_bQLImageIsExist = value;
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the QLImageVersion2 class
		/// </summary>
		public  QLImageVersion2()
		{
			m_strQLImageUri = string.Empty;
			m_byQLImageData = null;
			m_bQLImageIsExist = false;
		}
		#endregion

		#region Override Operators

		#region Hash Operator and implementation

		/// <summary>
		/// Overrides the default Object.GetHashCode method.
		/// </summary>
		/// <returns>hash code (int)</returns>
		/// <sl>
		/// <li>This method generate the hash code for all the properties and
		/// that can be used to compare whether the complete objects are same
		/// or not.
		/// </li>
		/// </sl>
		public override int GetHashCode()
		{
			string strTemp = string.Empty;
			
			if (m_strQLImageUri != null)
			{
				// Lowercasing makes URIs that differ only in case hash the same, matching the
				// case-insensitive lookups in the collection.
				strTemp += m_strQLImageUri.ToLower();
			}

			if (m_byQLImageData != null)
			{
				// The image bytes are added as text so that different image data gives a
				// different hash.
				strTemp += Convert.ToBase64String(m_byQLImageData);
			}

			strTemp += m_bQLImageIsExist.ToString().ToLower();

			return strTemp.GetHashCode();
		}
		#endregion

		#region Clone operator

		/// <summary>
		/// Clone method
		/// </summary>
		/// <returns>Object(QLImageVersion2)</returns>
		/// <sl>
		/// <li>This method will return the clone object of the current object.</li>
		/// </sl>
		public object Clone()
		{
			QLImageVersion2 objClone = new  QLImageVersion2();
			
			objClone.QLImageUri = QLImageUri;
			// The byte array is shared, not copied, so changing its contents also changes the
			// original.
			objClone.QLImageData = QLImageData;
			objClone.IsQLImageExist = IsQLImageExist;

			return objClone;
		}
		#endregion

		#endregion
	}
}
