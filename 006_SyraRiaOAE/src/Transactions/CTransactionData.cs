/*
 * Carries the inputs and results of a transaction against the client library: a base class with
 * the client, a template list, a result code and domain, user name and password bytes, and an
 * authentication subclass that adds the authenticated user and an updated template index. The
 * client, template list and user getters throw NullReferenceException while their field is unset,
 * whereas the byte arrays and result code are returned as stored, possibly null. The base
 * constructor is protected, so only subclasses such as CAuthenticationTransactionData create
 * instances.
 */
using System;
using AuthenTec.DotNetClientLib;

namespace SyraRia.OAE.Transactions
{
	internal class CTransactionData
	{
		#region Private Variables

		protected AuthenTec.DotNetClientLib.IAFSSClient m_client;
		protected AuthenTec.DotNetClientLib.AFSSTemplateList m_templateList;

		protected AuthenTec.DotNetClientLib.AT_RESULT m_resultCode;

		protected byte[] m_byDomainName;

		protected byte[] m_byUserName;

		protected byte[] m_byPassword;

		#endregion

		public AuthenTec.DotNetClientLib.IAFSSClient ClientInterface
		{
			get
			{
				if (m_client == null)
				{
					throw new NullReferenceException("Client Interface: Object Reference not set to an instance");
				}
				return m_client;
			}
			set
			{
				m_client = value;
			}
		}

		public AuthenTec.DotNetClientLib.AFSSTemplateList TemplatesOfAlreadyEnrolledUsers
		{
			get
			{
				if (m_templateList == null)
				{
					throw new NullReferenceException("AFSSTemplateList: Object Reference not set to an instance");
				}
				return m_templateList;
			}
			set
			{
				m_templateList = value;
			}
		}

		public AuthenTec.DotNetClientLib.AT_RESULT ResultCode
		{
			get
			{
				return m_resultCode;
			}
			set
			{
				m_resultCode = value;
			}
		}

		public byte[] DomainName
		{
			get
			{
				return m_byDomainName;
			}
			set
			{
				m_byDomainName = value;
			}
		}

		public byte[] UserName
		{
			get
			{
				return m_byUserName;
			}
			set
			{
				m_byUserName = value;
			}
		}

		public byte[] Password
		{
			get
			{
				return m_byPassword;
			}
			set
			{
				m_byPassword = value;
			}
		}
		#region Constructor

		protected CTransactionData()
		{
		}

		#endregion
	}

	internal class CAuthenticationTransactionData: CTransactionData
	{
		#region Private Variables
		
		protected AuthenTec.DotNetClientLib.AFSSUserInfo m_user = null;

		/// <summary>
		/// Stays -1 until a caller sets it; nothing in this class changes it.
		/// </summary>
		protected Int32 m_updatedTemplateIndex = -1;

		#endregion
		
		#region Public Methods

		public AuthenTec.DotNetClientLib.AFSSUserInfo AuthenticatedUser
		{
			get
			{
				if (m_user == null)
				{
					throw new NullReferenceException("AFSSUserInfo; Object Reference not set to an instance");
				}
				return m_user;
			}
			set
			{
				m_user = value;
			}
		}

		public int UpdatedTemplateIndex
		{
			get
			{
				return m_updatedTemplateIndex;
			}
			set
			{
				m_updatedTemplateIndex = value;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Rejects a null client; the template list is checked only when the sensor query returns
		/// true and reports no template matching, in which case a null list throws
		/// NullReferenceException and an empty one InvalidOperationException. Otherwise a null list
		/// is stored, and reading TemplatesOfAlreadyEnrolledUsers will then throw.
		/// </summary>
		internal CAuthenticationTransactionData(AuthenTec.DotNetClientLib.IAFSSClient client, AuthenTec.DotNetClientLib.AFSSTemplateList templateList)
		{
			if (client == null)
			{
				throw new NullReferenceException("Client Interface should be not null");
			}
			m_client = client;

			bool bHasTemplateMatching = false;
            bool bIsMultiFinger=false;
            bool bSensorFeature = COAE.GetInstance().GetSensorProperty(out bHasTemplateMatching, out bIsMultiFinger);
            if (bSensorFeature && !bHasTemplateMatching)
            {
                if (templateList == null)
                {
                    throw new NullReferenceException("templateList should be not null");
                }
                if (templateList.Count <= 0)
                {
                    throw new InvalidOperationException("templateList Cannot be empty");
                }
            }
			m_templateList = templateList;
		}

		#endregion
	}
}
