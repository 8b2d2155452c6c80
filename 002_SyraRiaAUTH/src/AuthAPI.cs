using System;
using SyraRia.OAE;
using System.Runtime.InteropServices;
using SyraRia.EDS;
using System.Threading;

namespace SyraRia.AUTH
{
    #region enum

    /// <summary>
    /// Authentication Management Source
    /// </summary>
    public enum AuthManager
    {
        /// <summary>
        /// All is 0 and the rest follow as 1 to 4 by position. Adding a member anywhere but the end
        /// shifts any stored or exchanged number.
        /// </summary>
        All,

        /// <summary>
        /// True App
        /// </summary>
        AuthApp,

        /// <summary>
        /// FPLogon Logon
        /// </summary>
        AuthFPL,

        /// <summary>
        /// Web Logon (Chrome, IExplor, FireFox)
        /// </summary>
        AuthWebLogon,

        /// <summary>
        /// Windows Lock message
        /// </summary>
        AuthLock
    }
    /// <summary>
    /// auth
    /// </summary>
    [ComVisible(false)]
    public enum AuthDialogs
    {
        /// <summary>
        /// All is 0 and VerifyLockDialog is 6, both by position. The type is not exposed to COM, so
        /// only managed code sees these numbers.
        /// </summary>
        All,

        /// <summary>
        /// setting scan dialog
        /// </summary>
        Reading,

        VerifyDialog,

        FingerSwipeDialog,

        TryAgainDialog,

        VerifyProfileDialog,

        VerifyLockDialog
    }

    /// <summary>
    /// authentication codes
    /// </summary>
    [ComVisible(true)]
    public enum AuthenticationCodes
    {
        /// <summary>
        /// A positive value means success and negative values mean failures. Checks like "code &gt;
        /// 0" rely on that sign split.
        /// </summary>
        Success = 1,
        Failure = -1,
        /// <summary>
        /// This is the same number as UserAuthenticationCodes.Abort (-2). A raw int of -2 means a
        /// transaction in progress or an abort, depending on which enum produced it.
        /// </summary>
        TransactionInProgress = -2
    }

    #endregion

    #region interface definition

    /// <summary>
    /// the interface definition of the authentication sub system
    /// </summary>
    [ComVisible(true),
    Guid("52C217C0-E7EA-43ce-ADDE-C254BAB474E1"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAUTHFactory
    {
        /// <summary>
        /// get the instance of AUTH object
        /// </summary>
        /// <returns></returns>
        IAuthenticationModule GetInstance();
    }

    /// <summary>
    /// authentication module
    /// this module should provide following functions
    /// * identify user
    /// * verfiy user
    /// * get status of device
    /// </summary>
    [ComVisible(true),
    Guid("A03E9068-0347-4bd6-822D-E647339BF428"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAuthenticationModule
    {
        /// <summary>
        /// identify user by finger swipe, basically for web login
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strIV"></param>
        /// <returns>success of not</returns>
        int IdentifyUserForWinLogon(string strKey, string strIV);

        /// <summary>
        /// identify user by finger swipe for touch control
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strIV"></param>
        /// <returns>success of not</returns>
        int IdentifyUserForTouchControl(string strKey, string strIV);

        /// <summary>
        /// verify user by finger swipe for true app
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <returns>success of not</returns>
        int VerifyUserForFPR(string strUserName, string strDomain);

        /// <summary>
        /// verify user by finger swipe for FVS and True App
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="ledalertTimeout">LED;StartTransactionAgainTimeout</param>
        /// <returns></returns>
        int VerifyUserForFPR1(string strUserName, string strDomain, int ledalertTimeout);

        int VerifyUserForLock(string strUserName, string strDomain);

        /// <summary>
        /// verify user by finger swipe for web login
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomain"></param>
        /// <param name="bIsLoginVerification"> </param>
        /// <param name="m_Type"> </param>
        /// <returns>success of not</returns>
        int VerifyUserForWebLogon(string strUserName, string strDomain, bool bIsLoginVerification, int m_Type);

        /// <summary>
        /// abort identify or verify process
        /// </summary>
        /// <returns></returns>
        int Abort();

        /// <summary>
        /// The return value reports success, and the out strings must always be assigned before
        /// returning.
        /// </summary>
        bool GetAutoLogonUserInfo(out string strName, out string strDomain, out string strPassword);

        bool ClearAutoLogonUserInfo();

        /// <summary>
        /// check whether device was conected
        /// </summary>
        /// <returns></returns>
        bool IsSensorConnected();

        /// <summary>
        /// get status of Device - PBA
        /// </summary>
        /// <param name="PBAStatus">PBA Status</param>
        /// <param name="SSOStatus">SSO Status</param>
        /// <param name="strName">User Name</param>
        /// <param name="strDomain">Domain</param>
        /// <param name="strPassword">passwoed</param>
        /// <returns>status</returns>
        bool GetSSOStatus(out int PBAStatus, out int SSOStatus, out string strName, out string strDomain, out string strPassword);

        bool GetSensorAllProperty(out int bIsSecurity, out int bIsInit, out int m_SensorID, out int bHaveFlash, out int bFlashCorrupt);

        /// <summary>
        /// generate an encrypt key or IV which could be used to encode in AES
        /// </summary>
        /// <param name="LenOf">length of string to be created</param>
        /// <param name="bUseUpper">allow upper case chars</param>
        /// <param name="bUseNumber">allow numeric</param>
        /// <returns>the result string</returns>
        string GetRndStrOnlyFor(int LenOf, bool bUseUpper, bool bUseNumber);

        /// <summary>
        /// Encrypt Byte array to another Byte array using AES
        /// </summary>
        /// <param name="byteOriginal">Original byte array stream</param>
        /// <param name="strKey">Key</param>
        /// <param name="strIV">initial vector</param>
        /// <param name="byteEncrypted">output encrypted byte array</param>
        /// <returns>the result of encrypting operation</returns>
        bool EncryptByteToByte(byte[] byteOriginal, string strKey, string strIV, out byte[] byteEncrypted);
        ///<summary>
        ///Decrypt encrypted Byte array to original byte array using AES
        ///</summary>
        ///<param name="byteEncrypted">original byte array stream</param>
        ///<param name="strKey">Key</param>
        ///<param name="strIV">initial vector</param>
        ///<param name="byteDecrypted">output decrypted byte array</param>
        ///<returns>the result of decrypting operation</returns>
        bool DecryptByteFromByte(byte[] byteEncrypted, string strKey, string strIV, out byte[] byteDecrypted);
        /// <summary>
        /// In a dual interface the vtable slot of each member follows declaration order.
        /// Early-bound clients break if members are reordered or inserted before existing ones.
        /// </summary>
        string ByteArrayToString(byte[] bytes);
        byte[] StringToByteArray(string str);
        /// <summary>
        /// New members must go after this one, because that keeps the slots of everything above it
        /// unchanged.
        /// </summary>
        int IdentifyUserForTAPI(string strKey, string strIV);
    }


    #endregion

    #region event definitions

    /// <summary>
    /// authentication callback with transaction data
    /// </summary>
    /// <param name="objTransactionData"></param>
    [ComVisible(false)]
    public delegate void AuthenticationDelegate(CTransactionData objTransactionData);

    /// <summary>
    /// user callback (identification and verification)
    /// </summary>
    /// <param name="intAuthenticationCode"></param>
    /// <param name="byUserName"></param>
    /// <param name="byDomain"></param>
    /// <param name="byPassword"></param>
    [ComVisible(false)]
    public delegate void IdentificationDelegate(int intAuthenticationCode, byte[] byUserName, byte[] byDomain, byte[] byPassword);

    /// <summary>
    /// user callback (identification and verification)
    /// </summary>
    /// <param name="intAuthenticationCode"></param>
    /// <param name="byUserName"></param>
    /// <param name="byDomain"></param>
    /// <param name="byPassword"></param>
    [ComVisible(false)]
    public delegate void IdentificationForTAPIDelegate(int intAuthenticationCode, byte[] byUserName, byte[] byDomain, byte[] byPassword);

    /// <summary>
    /// user callback (identification and verification)
    /// </summary>
    /// <param name="intAuthenticationCode"></param>
    /// <param name="byUserName"></param>
    /// <param name="byDomain"></param>
    /// <param name="byPassword"></param>
    [ComVisible(false)]
    public delegate void IdentificationForTouchControlDelegate(int intAuthenticationCode, int intFingerID, byte[] byUserName, byte[] byDomain, byte[] byPassword);

    /// <summary>
    /// verification for fplogon
    /// </summary>
    /// <param name="intAuthenticationCode"></param>
    [ComVisible(false)]
    public delegate void VerificationForFPLDelegate(int intAuthenticationCode);

    /// <summary>
    /// user callback (verification)
    /// </summary>
    /// <param name="intAuthenticationCode"></param>
    [ComVisible(false)]
    public delegate void VerificationForFPRDelegate(int intAuthenticationCode);

    /// <summary>
    /// user callback (verification)
    /// </summary>
    /// <param name="intAuthenticationCode"></param>
    [ComVisible(false)]
    public delegate void VerificationForLockDelegate(int intAuthenticationCode);



    /// <summary>
    /// user callback (verification)
    /// </summary>
    /// <param name="intAuthenticationCode"></param>
    /// <param name="bAutoLogin"></param>
    [ComVisible(false)]
    public delegate void VerificationForWebLogonDelegate(int intAuthenticationCode, bool bAutoLogin);

    /// <summary>
    /// user callback (check the sensor status)
    /// </summary>
    /// <param name="IsSensorConnected"></param>
    [ComVisible(false)]
    public delegate void CheckSensorForFPRDelegate(bool IsSensorConnected);

    [ComVisible(false)]
    public delegate void GUIEventsDelegate(int intCode, string strData);

    /// <summary>
    /// Codes the dialogs raise through GUIEventsDelegate: closed or cancelled, password entered,
    /// focus regained after a cancelled transaction, and the window closed by its cross.
    /// </summary>
    public static class GUIEvent
    {
        public const int GUI_CLOSED = 0;
        public const int GUI_COMPLETED = 1;
        public const int GUI_GETFOCUS = 2;
        public const int GUI_CLOSE_BY_USER_CROSS = 3;
    }

    /// <summary>
    /// Gui delay delegate
    /// </summary>
    [ComVisible(false)]
    public delegate void GUIDelayDelegate();

    [ComVisible(false)]
    public delegate void ThreadSwitchDelegate();
    
    //new enum types created to manage datatype conflict on developing COM Wrapper code.
    [ComVisible(true)]
    public enum UserAuthenticationCodes
    {
        /// <summary>
        /// These values travel as plain ints through the callbacks below. Numbers already handed
        /// out must keep their meaning, and new codes should take a new value.
        /// </summary>
        Success = 1,
        Failure = -1,
        /// <summary>
        /// This shares -2 with AuthenticationCodes.TransactionInProgress but means something else.
        /// Callers must know which enum a given int came from.
        /// </summary>
        Abort = -2,
        /// <summary>
        /// This is the only zero value, and it is also what an unset int defaults to.
        /// </summary>
        Other = 0,
        /// <summary>
        /// Sensor states take 2 to 5 and sit apart from the authentication results.
        /// </summary>
        SensorNotConnected = 2,
        SensorReady = 3,
        SensorUnplugged = 4,
        SensorPluggedIn = 5,
        StartTransactionAgain = 6,

        /// <summary>
        /// Codes 7 to 12 run without gaps, so the next free value is 13.
        /// </summary>
        UserRemoved = 7,
        NoMatch = 8,
        StartLock = 9,
        EndLock = 10,
	LockedNow = 11,
	NoFingerPrintEnrolled = 12,
        /// <summary>
        /// No result to report; the module passes no callback for it.
        /// </summary>
        None = 13
    }

    /// <summary>
    /// This event interface is IDispatch-only, so clients call its members by DispId rather than by
    /// position or name. The Guid and the DispIds below are the contract.
    /// </summary>
    [ComVisible(true),
    Guid("C1045DBE-7738-480a-B2AF-7D605C34EF88"),
    InterfaceType (ComInterfaceType.InterfaceIsIDispatch)]
    public interface IEventsAuthentication
    {
        /// <summary>
        /// Changing an existing DispId silently misroutes events for clients already bound to the
        /// old number.
        /// </summary>
        [DispId(1)]
        void IdentificationUpdate(int intAuthenticationCode, byte[] byUserName, byte[] byDomain, byte[] byPassword);

        [DispId(2)]
        void VerificationUpdateForFPR(int intAuthenticationCode);

        [DispId(3)]
        void VerificationUpdateForLock(int intAuthenticationCode);

        [DispId(4)]
        void VerificationUpdateForWebLogon(int intAuthenticationCode, bool bAutoLogin);

        /// <summary>
        /// intFingerID sits second, ahead of the byte arrays. This differs from
        /// IdentificationUpdate, so a handler cannot be shared between the two.
        /// </summary>
        [DispId(5)]
        void IdentificationUpdateForTouchControl(int intAuthenticationCode, int intFingerID, byte[] byUserName, byte[] byDomain, byte[] byPassword);

        [DispId(6)]
        void VerificationUpdateForFPL(int intAuthenticationCode);

        /// <summary>
        /// This event carries a bool instead of an authentication code.
        /// </summary>
        [DispId(7)]
        void CheckSensorForFPR(bool IsSensorConnected);

        /// <summary>
        /// DispId 8 is the highest in use, so a new event takes 9.
        /// </summary>
        [DispId(8)]
        void IdentificationUpdateForTAPI(int intAuthenticationCode, byte[] byUserName, byte[] byDomain, byte[] byPassword);
    }
    #endregion
}
