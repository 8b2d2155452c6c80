/*
 * Declares the public contract of the fingerprint sensor layer: two event delegates with the same
 * OAEEvent signature, an internal thread-switch delegate, and IOAE. IOAE groups system setup and
 * teardown, enrollment and authentication transactions with their abort and in-progress checks,
 * backup export and import, template and enrolled-finger queries, pre-boot and Windows biometric
 * settings, and light show control. The transaction starters return nothing, so any outcome has to
 * reach a caller through something other than a return value, such as the OAEUpdates and
 * SensorStatusUpdates events typed by the delegates below.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using AuthenTec.DotNetClientLib;
using SyraRia.OAE.Transactions;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;


namespace SyraRia.OAE
{
    /// <summary>
    /// Both public delegates take the same single OAEEvent argument; they differ only in which IOAE
    /// event they type.
    /// </summary>
    public delegate void OAEEventHandler(OAEEvent sensorEvent);
    public delegate void SensorStatusHandler(OAEEvent sensorEvent);

    /// <summary>
    /// The payload is passed as object, so a handler has to cast it back to whatever type the
    /// caller sent.
    /// </summary>
    internal delegate void ThreadSwitchDelegate(object data);

    public interface IOAE
    {
        SyraRia.OAE.Domain.eSDKType       GetSDKType                              ();

        void Test();

        void Initialize();
        void UnInitialize();

        void WBFInitializeSystem();
        void WBFCloseSystem();

        void StartNullTransaction();
        /// <summary>
        /// User name, domain and password are plain strings here, while CEnrollmentTransactionData
        /// holds the same values as byte arrays.
        /// </summary>
        void StartEnrollTransaction( SyraRia.OAE.Domain.eFingerType   fingerType,
                                     string                             userName,
                                     string                             userDomain,
                                     string                             password,
                                     System.Collections.Generic.List<SyraRia.OAE.Domain.FingerTemplate> templateList );
        /// <summary>
        /// The priority, mutex flag, key and IV line up with the last four parameters of
        /// CAuthenticationTransaction.StartTransaction, which uses the priority for the identify
        /// request, the flag to decide whether to take a mutex, and the key and IV to AES-encrypt
        /// the recovered user name, domain and password.
        /// </summary>
        void StartAuthenticationTransaction(   System.Collections.Generic.List<SyraRia.OAE.Domain.FingerTemplate> templateList,
                                                    uint    ucPriority,
                                                    bool    bIsNeedAcquireMutex,
                                                    string  strKey,
                                                    string  strIV);

        void RegisterSensorEventMonitor(string strUserName, string strDomainName);
        void UnregisterSensorEventMonitor( );

        //Added a new function SetFUSStatus for switch manual patch
        void SetFUSStatus(bool bStatus);

        //Added a new function SetSensorTransactionEventStatus for transaction event switcher
        void SetSensorTransactionEventStatus(bool isHandleTransactionEvent);

        event OAEEventHandler OAEUpdates;
        event SensorStatusHandler SensorStatusUpdates;

        /// <summary>
        /// Export returns the backup through an out array and import takes the same kind of array
        /// as input, along with matching pass phrases, sensor serial number, user ID and security
        /// flag, so the two signatures mirror each other.
        /// </summary>
        int ExportFingerprintData(string rcOwnerPassPhrase, string rcBackupPassPhrase,
                                    string rcSensorSN, out byte[] rBackupData,
                                    byte[] pUserID, bool bIsSecurity);
        int ImportFingerprintData(string rcOwnerPassPhrase, string rcBackupPassPhrase,
                                    string rcSensorSN, byte[] rBackupData,
                                    byte[] pUserID, bool bIsSecurity);
        int    IsFingerTemplateDuplicatedAgainstList(SyraRia.OAE.Domain.FingerTemplate template, System.Collections.Generic.List<SyraRia.OAE.Domain.FingerTemplate> listTemplate);

        string GetSensorSerialNumber();

        /// <summary>
        /// Three abort calls and the three matching in-progress checks below let a caller target
        /// any transaction or only one kind.
        /// </summary>
        void AbortTransaction();
        void AbortAuthenticationTransaction();
        void AbortEnrollmentTransaction();

        bool IsTransactionInProgress();
        bool IsAuthenticationInProgress();
        bool IsEnrollmentInProgress();
        bool IsSensorConnected();
        bool GetSensorType();
        string GetPassPhrase();
        /// <summary>
        /// CAuthenticationTransaction calls a method of this signature on COAE.GetInstance() and
        /// uses the bool result together with both outs to choose between the identify path and the
        /// payload-with-authentication path.
        /// </summary>
        bool GetSensorProperty(out bool isSecureSensor, out bool isInitialized);
        bool GetEnrolledUserFingerInfo(string strUsername, string strDomainname, bool bIsSecurity, out int[] lstFingers, out int fingerCount);
        bool DeleteFingerprint(string strUsername, string strDomainname, int fingerIndex, bool bIsSecurity, SyraRia.OAE.Domain.FingerTemplate fingerTemplate);
        bool GetAllEnrolledUserFingerInfo(  out System.Collections.Generic.List<SyraRia.OAE.Domain.UserInfo> listUserInfo, bool bIsSecurity);
        bool GetEnrolledUserTemplateList( string strUsername, string strDomainname, out System.Collections.Generic.List<SyraRia.OAE.Domain.FingerTemplate> templatelist);
        bool GetAllUserTemplateList(out System.Collections.Generic.List<SyraRia.OAE.Domain.FingerTemplate> templatelist);
        bool EnablePBA(bool bIsEnableSSO);
        bool DisablePBA();
        bool GetPBAStatus(out bool PBAStatus, out bool SSOStatus);
        bool GetSensorAllProperty(out bool bIsSecurity, out bool bIsInit, out int m_SensorID, out bool bHaveFlash, out bool bFlashCorrupt);
        bool RecoverySensorFlash();
        void MapUserForWinLogon(string strCredentials);
        uint GetSupportedSensorVendors( out System.Collections.Generic.List<string> lstVendorName, out System.Collections.Generic.List<uint> lstBioUnitID);

        void GetMapUserForWinLogonStatus(string strUserName, string strDomainName, out bool bEnabled);
        void  InitializeBioUnitID(uint bioUnitID);
        
        // WBF functions
        bool WBFGetDefaultBioUnitID(out uint uibioUnitID);
        bool WBFGetEnrolledFingerIDs(string strUserName, string strDomainName, out uint uiCount, out int[] lstFingers);
        void EnableLightShow(bool bEnable);
        bool GetEnableLightShow();
        void SetLightShow(string xmlPath);
        void RevertLightShow();
        int GetSensorID();
        int GetWinBioEnabled(out bool bStatus, out uint sourceType);
        int GetWinBioLoginEnabled(out bool bStatus, out uint sourceType);
        int GetWinBioDomainLoginEnabled(out bool bStatus, out uint sourceType);
    }
}
