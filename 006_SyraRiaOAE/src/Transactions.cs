using System;

using NLog;


using System.Windows.Forms;



namespace SyraRia.OAE
{
    namespace Transactions
    {
        /// SyrariaConstData struct
        public struct SyrariaConstData
        {
            public const int   MAX_LENGTH_OWNER_PHRASE = 128;
            /// <summary>
            /// This size and the user ID size are buffer lengths; they may include room for a
            /// terminating character.
            /// </summary>
            public const int   AT_CSS_ID_SZ_SIZE = 257;
            public const int   USER_ID_SZ_SIZE = 24;
            public const int   MAX_SIZE_OF_PASSPHRASE_PAYLOAD_DATA = 256;
            public const string   COMPACT_APP_PAYLOAD_TERMINATOR = "CAP";
            /// <summary>
            /// The timeout is in milliseconds if it is passed to the .NET wait methods, giving 25
            /// seconds.
            /// </summary>
            public const int   FLASH_DATA_OPT_API_AC_MUTEX_TIME_OUT = 25000;
            public const int PASSPHRASE_DATA_RESERVER = 124;
        }


        internal delegate void ThreadSwitchDelegate();

        internal delegate void TransactionDelegate(CTransactionData data);

        internal delegate void WindowMessageDelegate(OAEWindowsMessages msg, IntPtr data);


        /// <summary>
        /// WhatMessage must be a value in the range WM_USER through 0x7FFF. 
        /// Values above 0x7FFF are reserved for use by Windows.
        /// </summary>
        internal enum OAEWindowsMessages
        {
            /// <summary>
            /// These values go into the message's data parameter, not its ID, which must lie
            /// between WM_USER and 0x7FFF.
            /// </summary>
            MSG_TEST            = 0,
            MSG_SYSTEM_MESSAGE  = 1,    // event subsystem got a message
        }
    }
}
