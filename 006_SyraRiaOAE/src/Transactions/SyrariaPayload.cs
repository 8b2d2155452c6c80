using System;
using System.Runtime.InteropServices;
using System.Text;

using AuthenTec.DotNetClientLib;

namespace SyraRia.OAE.Transactions
{
    /// <summary>
    /// Provides information about the payload block
    /// </summary>
    [Serializable]
    public class SyrariaPayloadHead
    {
        public UInt32 dwOppBlockOffset;
        public UInt32 dwPayloadDataOffset;
        public UInt32 dwOppBlockSize;
        public UInt32 dwPayloadDataSize;
        public UInt32 dwReserved1;
        public UInt32 dwReserved2;

        /// <summary>
        /// Default constructor
        /// </summary>
        public SyrariaPayloadHead() 
        {
            this.dwOppBlockOffset = 0;
            this.dwPayloadDataOffset = 0;
            this.dwOppBlockSize = 0;
            this.dwPayloadDataSize = 0;
            this.dwReserved1 = 0;
            this.dwReserved2 = 0;
        }

        /// <summary>
        /// Returns the size of the Payload Head data structure
        /// </summary>
        /// <returns>The size of the structure</returns>
        public UInt32 PayloadHeadSize()
        {
            // 24 bytes = six 4-byte UInt32 fields.
            UInt32 dwSize = 24;
            return dwSize;
        }
    }

    /// <summary>
    /// Contains the passphrase of the Owner as well as the length of it
    /// </summary>
    [Serializable]
    public class SyrariaPassPhraseData
    {
        /// <summary>
        /// Fixed at 128 characters when marshalled by value.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public StringBuilder ucOwnerPhrase;
        public UInt32 dwOwnerPhraseLength;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 124)]
        public StringBuilder strReserved = null;

        /// <summary>
        /// Default constructor
        /// </summary>
        public SyrariaPassPhraseData() 
        {
            this.ucOwnerPhrase = new StringBuilder(128);
            this.dwOwnerPhraseLength = 0;
        }

        /// <summary>
        /// Returns the size of the payload
        /// </summary>
        /// <returns>PhraseData structure size</returns>
        public UInt32 PassPhraseDataSize() 
        {
            // 256 = 128 phrase characters + 4-byte length + 124 reserved. This matches a
            // one-byte-per-character layout.
            UInt32 dwSize = 256;
            return dwSize; 
        }
    }

    [Serializable]
    public class COMPACT_UNICODE_STRING 
    {
        /// <summary>
        /// Counts are in bytes, not characters.
        /// </summary>
        public UInt32 dwLength;// number of bytes in the string, excluding the trailing zero
        public UInt32 dwMaximumLength;//number of bytes in 'buffer' including the trailing zero
        public UInt32 dwBufferOffset;//pointer to string
        /// <summary>
        /// Default constructor
        /// </summary>
        public COMPACT_UNICODE_STRING() 
        {
            this.dwLength = 0;
            this.dwMaximumLength = 0;
            this.dwBufferOffset = 0;
        }
    }

    /// <summary>
    /// Contains passphrase information
    /// </summary>
    [Serializable]
    public class SyrariaPayloadData
    {
        public UInt32 dwEnrolledFingersUsage;
        /// <summary>
        /// Each of these four holds three UInt32 fields, so each takes 12 bytes.
        /// </summary>
        public COMPACT_UNICODE_STRING UserId;
        public COMPACT_UNICODE_STRING DomainName;
        public COMPACT_UNICODE_STRING Username;
        public COMPACT_UNICODE_STRING Password;
        public UInt32 dwReserved1;
        public UInt32 dwReserved2;
        public UInt32 PayloadDataSize() 
        {
            // 4 (finger usage) + 4 strings × 12 bytes + 2 reserved × 4 = 60.
            UInt32 dwSize = 4+4*12+2*4;
            return dwSize;
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        public SyrariaPayloadData() 
        {
            this.dwEnrolledFingersUsage = 0;
            this.UserId = new COMPACT_UNICODE_STRING();
            this.DomainName = new COMPACT_UNICODE_STRING();
            this.Username = new COMPACT_UNICODE_STRING();
            this.Password = new COMPACT_UNICODE_STRING();
            this.dwReserved1 = 0;
            this.dwReserved2 = 0;
        }
    }
     
    /// <summary>
    /// COAE requires at least 1024  message size.
    /// </summary>   
    [Serializable]
    public class SyrariaExtraData
    {
        /// <summary>
        /// 257 = 256 characters plus a terminator. The same width is used for all four strings.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public StringBuilder szUserId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public StringBuilder szDomainName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public StringBuilder szUsername;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
			public StringBuilder szPassword;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
			public StringBuilder szTerminatorFlag;

        /// <summary>
        /// Constructory
        /// </summary>
        public SyrariaExtraData()
        {
            this.szUserId = new StringBuilder(257);
            this.szDomainName = new StringBuilder(257);
            this.szUsername = new StringBuilder(257);
            this.szPassword = new StringBuilder(257);
            this.szTerminatorFlag = new StringBuilder(4);
        }

        /// <summary>
        /// Get the extra data size
        /// </summary>
        public UInt32 ExtraDataSize()
        {
            // 4 × 257 string fields + 4-byte terminator flag = 1032, which meets the 1024 minimum.
            UInt32 dwSize = 4*(256+1)+4;
            return dwSize;
        }
    }

    /// <summary>
    /// Contains payload information
    /// </summary>
    [Serializable]
    public class CSensorPayloadData
    {
        public SyrariaPayloadHead m_PayloadHead;
        public SyrariaPassPhraseData m_PassPhraseData = null;
        public SyrariaPayloadData m_PayloadData;
        public SyrariaExtraData m_ExtraData;

        /// <summary>
        /// Default constructor
        /// Create Default PasspharseData, PayloadData and Extradata.
        /// </summary>
        public CSensorPayloadData()
        {
            this.m_PayloadHead = new SyrariaPayloadHead();
            this.m_PassPhraseData = new SyrariaPassPhraseData();
            this.m_PayloadData = new SyrariaPayloadData();
            this.m_ExtraData = new SyrariaExtraData();
        }

        /// <summary>
        /// Return the payload size
        /// </summary>
        /// <returns>Returns total payload size</returns>
        public UInt32 SensorPayloadDataSize() 
        {
            // 24 head + 256 passphrase + 1032 extra + 60 payload = 1372 bytes. The 256 is written
            // as a constant and must stay equal to PassPhraseDataSize().
            UInt32 dwSize = this.m_PayloadHead.PayloadHeadSize() + 256 + m_ExtraData.ExtraDataSize() + m_PayloadData.PayloadDataSize();
            return dwSize;
        }
    }

    /// <summary>
    /// This class is used to track attributes of a particular message sent
    /// to OAE from the dispatcher.
    /// </summary>
    [Serializable]
    public class CSensorBlobData
    {
        /// <summary>
        /// User ID of the message set
        /// </summary>
        public string m_UserID;

        /// <summary>
        /// User Name of the message set
        /// </summary>
        public string m_Username;

        /// <summary>
        /// Domain name of the message set
        /// </summary>
        public string m_Domainname;

        /// <summary>
        /// User Password of the message set
        /// </summary>
        public string m_Password;

        /// <summary>
        /// Finger of the message set
        /// </summary>
        public eFingerIndex m_FingerIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        public CSensorBlobData()
        {}
    }
}
