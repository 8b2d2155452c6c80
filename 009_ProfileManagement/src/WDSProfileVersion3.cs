using System;
namespace ProfileManagement
{
	/// <summary>
	/// .NET serializable WDS Profile class.
	/// </summary>
	[Serializable]
	public class  WDSProfileVersion3 :ICloneable
	{
		#region Variables

		/// <summary>
		/// Account string
		/// </summary>
		private string m_strAccount;

		/// <summary>
		/// Password string
		/// </summary>
		private string m_strPassword;

		/// <summary>
		/// FormId string
		/// </summary>
		private string m_strFormId;

		/// <summary>
		/// FullAddr string
		/// </summary>
		private string m_strFullAddr;

		/// <summary>
		/// OTPBound uint
		/// </summary>
		private uint m_uiOTPBound;
		#endregion

		#region Properties
		/// <summary>
		/// Gets and sets Account
		/// </summary>
		public string Account
		{
			get
			{
				return m_strAccount;
			}
			set
			{
				m_strAccount = value;
			}
		}

		/// <summary>
		/// Gets and sets Password
		/// </summary>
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

		/// <summary>
		/// Gets and sets FormId
		/// </summary>
		public string FormId
		{
			get
			{
				return m_strFormId;
			}
			set
			{
				m_strFormId = value;
			}
		}

		/// <summary>
		/// Gets and sets FullAddr
		/// </summary>
		public string FullAddr
		{
			get
			{
				return m_strFullAddr;
			}
			set
			{
				m_strFullAddr = value;
			}
		}

		/// <summary>
		/// Gets and sets OTPBound
		/// </summary>
		public uint OTPBound
		{
			get
			{
				return m_uiOTPBound;
			}
			set
			{
				m_uiOTPBound = value;
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the WDSProfileVersion3 class
		/// </summary>
		public  WDSProfileVersion3()
		{
			m_strAccount = "";
			m_strPassword= "";
			m_strFormId = "";
			m_strFullAddr = "";
			// uint.MaxValue is the starting value; nothing in the code shown gives it any other
			// meaning.
			m_uiOTPBound = uint.MaxValue;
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
			string strTemp = "";

			if (m_strAccount != null)
			{
				strTemp+=m_strAccount.ToLower();
			}
			if (m_strPassword != null)
			{
				// The password text is part of the hash. Since it is lowercased, passwords that
				// differ only in case hash the same.
				strTemp+=m_strPassword.ToLower();
			}
			if (m_strFormId != null)
			{
				strTemp+=m_strFormId.ToLower();
			}
			if (m_strFullAddr != null)
			{
				strTemp+=m_strFullAddr.ToLower();
			}
			strTemp+=m_uiOTPBound.ToString().ToLower();

			return strTemp.GetHashCode();
		}
		#endregion

		#region Clone operator

		/// <summary>
		/// Overrides the ICloneable.Clone() method
		/// </summary>
		/// <returns>Object(WDSProfileVersion3)</returns>
		/// <sl>
		/// <li>This method will return the clone object of the current object.</li>
		/// </sl>
		public object Clone()
		{
			WDSProfileVersion3 objWDSProfileVersion2 = new WDSProfileVersion3();

			objWDSProfileVersion2.Account = Account;
			objWDSProfileVersion2.Password = Password;
			// This reads the field directly while the other lines use properties; both give the
			// same value.
			objWDSProfileVersion2.FormId = m_strFormId;
			objWDSProfileVersion2.FullAddr =FullAddr;
			objWDSProfileVersion2.OTPBound = OTPBound;

			return objWDSProfileVersion2;
		}
		#endregion

		#endregion	
	}
}
