/*
 * Holds what one enrollment needs and what it produces: the client interface, finger index, user
 * ID and the user name, domain and password bytes passed in at construction, plus a payload and an
 * enrolled template set later through their properties. OAEEnrollmentEvent reads ResultCode and
 * EnrolledTemplate from it to build its event.
 */
using System;

namespace SyraRia.OAE.Transactions
{
    internal class CEnrollmentTransactionData : CTransactionData
    {
        /// <summary>
        /// The reference-type fields start null until set through the constructor or a setter.
        /// </summary>
        protected  AuthenTec.DotNetClientLib.AFSSPayload m_payload;
        protected byte[] m_userID;
        protected AuthenTec.DotNetClientLib.eFingerIndex m_fingerIndex;
        protected AuthenTec.DotNetClientLib.AFSSTemplate m_enrolledTemplate;

        public AuthenTec.DotNetClientLib.AFSSPayload PayLoad
        {
            // Throws rather than returning null when no payload was set; the constructor never
            // sets it, so only the setter can.
            get
            {
                if (null != m_payload)
                {
                    return m_payload;
                }
                else
                {
                    throw new NullReferenceException("PayLoad: Object Reference not set to an instance");
                }
            }
            set
            {
                m_payload = value;
            }
        }
        public byte[] UserID
        {
            get
            {
                if (null != m_userID)
                {
                    return m_userID;
                }
                else
                {
                    throw new NullReferenceException("UserID: Object Reference not set to an instance");
                }
            }
            set
            {
                m_userID = value;
            }
        }

        public AuthenTec.DotNetClientLib.eFingerIndex FingerIndex
        {
            get
            {
                // EFI_NONE counts as unset: reading it throws NullReferenceException even though
                // the field is a value type.
                if (AuthenTec.DotNetClientLib.eFingerIndex.EFI_NONE != m_fingerIndex)
                {
                    return m_fingerIndex;
                }
                else
                {
                    throw new NullReferenceException("FingerIndex: InValid Finger index");
                }
            }

            set
            {
                m_fingerIndex = value;
            }
        }
        public AuthenTec.DotNetClientLib.AFSSTemplate EnrolledTemplate
        {
            get
            {
                // Unlike the other getters, this one returns null when unset; OAEEnrollmentEvent
                // reads it only for a success result.
                if (null != m_enrolledTemplate)
                {
                    return m_enrolledTemplate;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_enrolledTemplate = value;
            }
        }

        internal CEnrollmentTransactionData(AuthenTec.DotNetClientLib.IAFSSClient client,AuthenTec.DotNetClientLib.eFingerIndex fingerType, byte[] userID,byte[] username,byte[] userdomainname,byte[] password)
            : base()
        {
            // Only the client is checked. A null user ID, name, domain or password is accepted,
            // and a null user ID makes the UserID getter throw later.
            if (null == client)
            {
                throw new NullReferenceException("Client Interface should be not null");
            }
            //Assigning parameters to class member variable.
            m_client = client;
            m_fingerIndex = fingerType;
            m_userID = userID;
            m_byDomainName = userdomainname;
            m_byUserName = username;
            m_byPassword = password;
        }
    }
}
