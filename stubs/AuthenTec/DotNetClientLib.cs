// Stand-in for the fingerprint sensor SDK AuthenTec.DotNetClientLib (outside code; the sensor is a
// device and is not rebuilt). One plain sensor, with the members that SyraRia.OAE calls:
// it keeps its internal data store (the templates stored on it, with their PBA credential blobs, and the
// payloads) in a file, $SYRARIA_SENSOR_DIR/store (default $HOME/.syraria.sensor/store), read on first
// use and written on each change, as a sensor keeps it in its flash across programs; it makes a
// template from the finger that its caller says lies on it (PlaceFinger, set by a test or the example,
// never chosen here), raises the biometric and prompt events through the Startup callback, and matches
// an identify against the templates it is handed (or, for a payload request, against those it holds).
// Pass phrases are taken and not checked; backups are not encrypted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace AuthenTec.DotNetClientLib
{
    public enum AT_RESULT { OK = 0, AT_RESULT_SUCCESS = OK, AT_RESULT_E_FRAMEWORK_NOT_SUPPORT = -1, AT_RESULT_DUPLICATE_ENROLL_TEMPLATE = -2 }

    public enum AX01_RETURN_CODE { AT_RESULT_E_DUPLICATE_ENROLLMENT = -100, AT_RESULT_E_DEVICE_UNLINKED, AT_RESULT_E_FPRINT_NOT_IN_HW_MODE, AT_RESULT_E_FPRINT_CANCELED }

    /// <summary>Numbered as SyraRia.OAE.Domain.eFingerType: 0 is no finger (all fingers), 1-10 the fingers.</summary>
    public enum eFingerIndex
    {
        EFI_NONE, FINGER_INDEX_RIGHT_THUMB, FINGER_INDEX_RIGHT_INDEX, FINGER_INDEX_RIGHT_MIDDLE, FINGER_INDEX_RIGHT_RING, FINGER_INDEX_RIGHT_PINKIE,
        FINGER_INDEX_LEFT_THUMB, FINGER_INDEX_LEFT_INDEX, FINGER_INDEX_LEFT_MIDDLE, FINGER_INDEX_LEFT_RING, FINGER_INDEX_LEFT_PINKIE
    }

    public enum ePayloadType { OTHER, PayloadType_UpdatedTemplate, PayloadType_UpdatedTemplateIndex }

    public enum eUsageFeedback
    {
        UsageFeedback_None, UsageFeedback_SampleGood, UsageFeedback_TooFarLeft, UsageFeedback_TooFarRight, UsageFeedback_SwipeTooFast, UsageFeedback_SwipeTooSlow,
        UsageFeedback_SwipeTooShort, UsageFeedback_Timeout, UsageFeedback_TooHigh, UsageFeedback_TooLow, UsageFeedback_TooHard, UsageFeedback_TooSoft,
        UsageFeedback_SensorDirty, UsageFeedback_SensorWet, UsageFeedback_SwipeTooSkewed, UsageFeedback_SpecialData
    }

    public enum eOperationalPrompt
    {
        OperationalPrompt_None, OperationalPrompt_OperationStarted, OperationalPrompt_OperationQueued, OperationalPrompt_OperationDelayed,
        OperationalPrompt_OperationCancelled, OperationalPrompt_OperationFailed, OperationalPrompt_OperationCompleted, OperationalPrompt_BeginSample,
        OperationalPrompt_RequestPreemption, OperationalPrompt_OperationPreempted, OperationalPrompt_PreemptionRejected,
        OperationalPrompt_FlashOperationCompleted, OperationalPrompt_OperationNoMatch
    }

    /// <summary>What an AFSSEvent tells of.</summary>
    public enum eAFSSEventType { Biometric, Prompt, SensorArrival, SensorRemoval }

    public delegate void AFSSEventCallback(AFSSEvent clientEvent);

    public class AFSSEvent
    {
        public AFSSEvent(eAFSSEventType eventType, eOperationalPrompt prompt) { EventType = eventType; Prompt = prompt; }
        public eAFSSEventType EventType { get; private set; }
        public eOperationalPrompt Prompt { get; private set; }
    }

    public class AFSSBiometricEvent : AFSSEvent
    {
        public AFSSBiometricEvent(AT_RESULT resultCode, eUsageFeedback usageFeedback, eOperationalPrompt prompt) : base(eAFSSEventType.Biometric, prompt)
        {
            ResultCode = resultCode;
            UsageFeedback = usageFeedback;
        }
        public AT_RESULT ResultCode { get; private set; }
        public eUsageFeedback UsageFeedback { get; private set; }
        public AFSSPayloadList PayloadList { get; } = new AFSSPayloadList();
    }

    [Serializable]
    public class AFSSTemplate
    {
        public AFSSTemplate(byte[] templateData, byte[] userID, eFingerIndex fingerIndex, uint templateType)
        {
            TemplateData = templateData;
            UserID = userID;
            FingerIndex = fingerIndex;
            TemplateType = templateType;
        }
        public byte[] TemplateData { get; private set; }
        public uint TemplateSize { get { return (uint)TemplateData.Length; } }
        public byte[] UserID { get; private set; }
        public eFingerIndex FingerIndex { get; private set; }
        public uint TemplateType { get; private set; }
    }

    [Serializable]
    public class AFSSTemplateList : List<AFSSTemplate> { }

    public class AFSSUserInfo
    {
        public byte[] UserID { get; set; } = new byte[0];
        public eFingerIndex FingerIndex { get; set; }
    }

    public class AFSSUserInfoList : List<AFSSUserInfo> { }

    [Serializable]
    public class AFSSPayload
    {
        public AFSSPayload(ePayloadType payloadType, byte[] payloadData, byte payloadSize) { PayloadType = payloadType; PayloadData = payloadData; }
        public ePayloadType PayloadType { get; private set; }
        public byte[] PayloadData { get; private set; }
    }

    [Serializable]
    public class AFSSPayloadList : List<AFSSPayload> { }

    public class AFSSVersion { public int MajorVersion { get; set; } }

    public class AFSSSoftwareVersions { public AFSSVersion GetClientDllVersion { get; set; } }

    public class AFSSPolicySettings
    {
        public bool EnhancedSecurityMode { get; set; }
        public bool PBAEnabled { get; set; }
    }

    public class AFSSStatus { public int NumConnectedSensors { get; set; } }

    public class AFSSDeviceVersion
    {
        public uint DeviceVersion { get; set; }
        public uint ProductVersion { get; set; }
    }

    public class AFSSSensorDescriptor
    {
        public string SensorType { get; set; }
        public string SensorID { get; set; }
        public string SensorName { get; set; }
        public AFSSDeviceVersion DeviceVersion { get; set; }
        public bool IsSecureSensor { get; set; }
        public bool IsInternalDataStoreAvailable { get; set; }
        public bool IsInternalDataStoreCorrupt { get; set; }
    }

    public class AFSSSensorDescriptorList : List<AFSSSensorDescriptor> { }

    /// <summary>The client of the sensor; the sensor's state is shared by every client of the process.</summary>
    public class IAFSSClient
    {
        /// <summary>A swipe sensor (product 0x2550) with an internal data store for the PBA slots.</summary>
        private const uint ProductVersion = 0x2550;
        private const string SensorName = "Sensor0";
        private const int EnrollSamples = 3;

        [Serializable]
        internal class Slot
        {
            public AFSSTemplate Template;
            public byte[] Blob;
        }

        internal static readonly object s_lock = new object();
        internal static readonly List<Slot> s_slots = new List<Slot>();
        internal static bool s_pba, s_sso;
        private static readonly Dictionary<string, AFSSPayloadList> s_payloads = new Dictionary<string, AFSSPayloadList>();
        private static readonly List<IAFSSClient> s_started = new List<IAFSSClient>();
        private static bool s_attached = true, s_lightShow;
        private static string s_lightShowXml;
        private static string s_person;
        private static eFingerIndex s_finger;
        private static int s_placement;

        private static readonly string s_storeFile = Path.Combine(Environment.GetEnvironmentVariable("SYRARIA_SENSOR_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".syraria.sensor"), "store");

        private AFSSEventCallback m_callback;
        private readonly ManualResetEvent m_cancel = new ManualResetEvent(false);
        private int m_captured = -1, m_rejected = -1;

        /// <summary>Reads the internal data store that an earlier program left on the sensor.</summary>
        static IAFSSClient()
        {
            if (!File.Exists(s_storeFile))
                return;
            using (FileStream stream = File.OpenRead(s_storeFile))
            {
                object[] store = (object[])new BinaryFormatter().Deserialize(stream);
                s_slots.AddRange((List<Slot>)store[0]);
                foreach (KeyValuePair<string, AFSSPayloadList> payloads in (Dictionary<string, AFSSPayloadList>)store[1])
                    s_payloads.Add(payloads.Key, payloads.Value);
            }
        }

        /// <summary>Writes the internal data store after a change; called under s_lock.</summary>
        internal static void SaveStore()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(s_storeFile));
            using (FileStream stream = File.Create(s_storeFile))
                new BinaryFormatter().Serialize(stream, new object[] { s_slots, s_payloads });
        }

        /// <summary>
        /// Lays the given finger of a person on the sensor (null lifts it). Each call is a new placement;
        /// after a finger is turned down (no match, duplicate) the sensor waits for the next placement.
        /// </summary>
        public static void PlaceFinger(string person, eFingerIndex finger)
        {
            lock (s_lock) { s_person = person; s_finger = finger; s_placement++; }
        }

        /// <summary>Plugs the sensor in or out; the started clients are told.</summary>
        public static bool SensorAttached
        {
            get { return s_attached; }
            set
            {
                s_attached = value;
                IAFSSClient[] clients;
                lock (s_lock) clients = s_started.ToArray();
                foreach (IAFSSClient client in clients)
                    client.Raise(new AFSSEvent(value ? eAFSSEventType.SensorArrival : eAFSSEventType.SensorRemoval, eOperationalPrompt.OperationalPrompt_None));
            }
        }

        public void Startup(AFSSEventCallback callback)
        {
            m_callback = callback;
            lock (s_lock) if (!s_started.Contains(this)) s_started.Add(this);
        }

        public AT_RESULT ConnectToService(byte clientSecurityId, int timeout) { return AT_RESULT.OK; }

        public void Shutdown()
        {
            lock (s_lock) s_started.Remove(this);
            m_callback = null;
        }

        public void CancelCurrentRequest() { m_cancel.Set(); }

        public AT_RESULT GetSoftwareVersions(out AFSSSoftwareVersions versions)
        {
            versions = new AFSSSoftwareVersions { GetClientDllVersion = new AFSSVersion { MajorVersion = 9 } };
            return AT_RESULT.OK;
        }

        public AT_RESULT GetPolicy(out AFSSPolicySettings policy)
        {
            policy = new AFSSPolicySettings { EnhancedSecurityMode = false, PBAEnabled = s_pba };
            return AT_RESULT.OK;
        }

        public AT_RESULT GetAFSSStatus(out AFSSStatus status)
        {
            status = new AFSSStatus { NumConnectedSensors = s_attached ? 1 : 0 };
            return AT_RESULT.OK;
        }

        public AT_RESULT GetSensorDescriptorList(out AFSSSensorDescriptorList sensors)
        {
            sensors = new AFSSSensorDescriptorList();
            if (s_attached)
                sensors.Add(new AFSSSensorDescriptor { SensorType = "Swipe", SensorID = "0", SensorName = SensorName, DeviceVersion = new AFSSDeviceVersion { DeviceVersion = 1, ProductVersion = ProductVersion }, IsInternalDataStoreAvailable = true });
            return AT_RESULT.OK;
        }

        /// <summary>The internal data store is never corrupt here: nothing to recover.</summary>
        public AT_RESULT RecoverCorruptFlash() { return AT_RESULT.OK; }

        public void EnableLightShow(bool enable) { s_lightShow = enable; }
        public bool GetEnableLightShow() { return s_lightShow; }
        public void SetLightShow(string xmlPath) { s_lightShowXml = xmlPath; }
        public void RevertLightShow() { s_lightShowXml = null; }

        public object GetExtensionInterface(Guid iid) { return iid == ILegacyPBA.IID ? new ILegacyPBA() : null; }

        /// <summary>
        /// Enrolls the finger on the sensor for userID, in EnrollSamples swipes. The template comes back,
        /// unless the finger is one of templatesToCheck (duplicate) or the request is cancelled.
        /// </summary>
        public AT_RESULT ReqEnroll(byte[] userID, eFingerIndex fingerIndex, AFSSTemplateList templatesToCheck, out AFSSTemplate enrolledTemplate)
        {
            enrolledTemplate = null;
            AT_RESULT result = Begin();
            byte[] sample = null;
            for (int i = 0; i < EnrollSamples && result == AT_RESULT.OK; i++)
            {
                if ((sample = Capture()) == null)
                    return (AT_RESULT)AX01_RETURN_CODE.AT_RESULT_E_FPRINT_CANCELED;
                Raise(new AFSSBiometricEvent(AT_RESULT.OK, eUsageFeedback.UsageFeedback_SampleGood, eOperationalPrompt.OperationalPrompt_None));
            }
            if (result != AT_RESULT.OK)
                return result;
            if (Match(sample, templatesToCheck) != null)
            {
                m_rejected = m_captured;
                Raise(new AFSSBiometricEvent(AT_RESULT.AT_RESULT_DUPLICATE_ENROLL_TEMPLATE, eUsageFeedback.UsageFeedback_None, eOperationalPrompt.OperationalPrompt_None));
                return (AT_RESULT)AX01_RETURN_CODE.AT_RESULT_E_DUPLICATE_ENROLLMENT;
            }
            enrolledTemplate = new AFSSTemplate(sample, userID, fingerIndex, 1);
            Raise(new AFSSEvent(eAFSSEventType.Prompt, eOperationalPrompt.OperationalPrompt_OperationCompleted));
            return AT_RESULT.OK;
        }

        /// <summary>Identifies the finger on the sensor among the templates handed in; waits for another finger after each no match.</summary>
        public AT_RESULT ReqIdentifyUser(out AFSSUserInfo userInfo, ref AFSSTemplateList templates, bool reserved1, object reserved2, object reserved3, uint priority)
        {
            return Identify(templates, out userInfo);
        }

        /// <summary>Identifies the finger on the sensor among the templates stored on it, and gives back that user's payloads.</summary>
        public AT_RESULT ReqFullPayloadListWithAuthentication(out AFSSPayloadList payloads, out AFSSUserInfo userInfo, object reserved1, object reserved2, object reserved3, bool reserved4, bool reserved5, uint priority)
        {
            AFSSTemplateList stored;
            GetSensorTemplates(out stored);
            AT_RESULT result = Identify(stored, out userInfo);
            ReqFullPayloadListWithPassPhrase(null, userInfo.UserID, out payloads);
            return result;
        }

        public AT_RESULT ReqDuplicateTemplateCheckOnList(AFSSTemplate template, out AFSSTemplate duplicatedTemplate, AFSSTemplateList templates)
        {
            duplicatedTemplate = Match(template.TemplateData, templates) ?? new AFSSTemplate(new byte[0], new byte[0], eFingerIndex.EFI_NONE, 0);
            return AT_RESULT.OK;
        }

        public AT_RESULT GetSensorTemplates(out AFSSTemplateList templates)
        {
            templates = new AFSSTemplateList();
            lock (s_lock) templates.AddRange(s_slots.Select(s => s.Template));
            return AT_RESULT.OK;
        }

        public AT_RESULT GetEnrolledFingerList(byte[] userID, out AFSSUserInfoList fingers, out ushort count)
        {
            AFSSTemplateList templates;
            GetSensorTemplates(out templates);
            fingers = new AFSSUserInfoList();
            fingers.AddRange(templates.Where(t => userID == null || t.UserID.SequenceEqual(userID)).Select(t => new AFSSUserInfo { UserID = t.UserID, FingerIndex = t.FingerIndex }));
            count = (ushort)fingers.Count;
            return AT_RESULT.OK;
        }

        public AT_RESULT ReqTemplateInsertWithPassPhrase(string passPhrase, ref AFSSTemplateList templates)
        {
            lock (s_lock) { s_slots.AddRange(templates.Select(t => new Slot { Template = t })); SaveStore(); }
            return AT_RESULT.OK;
        }

        /// <summary>Deletes the user's template of that finger, or all the user's templates for EFI_NONE.</summary>
        public AT_RESULT DeleteTemplateWithPassPhrase(string passPhrase, byte[] userID, eFingerIndex fingerIndex)
        {
            lock (s_lock) { s_slots.RemoveAll(s => s.Template.UserID.SequenceEqual(userID) && (fingerIndex == eFingerIndex.EFI_NONE || s.Template.FingerIndex == fingerIndex)); SaveStore(); }
            return AT_RESULT.OK;
        }

        public AT_RESULT ReqTemplateBackupMigrating(string ownerPassPhrase, string backupPassPhrase, string sensorSN, out byte[] backupData, byte[] userID)
        {
            AFSSTemplateList templates;
            GetSensorTemplates(out templates);
            templates.RemoveAll(t => userID != null && !t.UserID.SequenceEqual(userID));
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, templates);
                backupData = stream.ToArray();
            }
            return AT_RESULT.OK;
        }

        public AT_RESULT ReqTemplateRestoreMigrating(string ownerPassPhrase, string backupPassPhrase, string sensorSN, byte[] backupData, out AFSSTemplateList templates, byte[] userID)
        {
            templates = (AFSSTemplateList)new BinaryFormatter().Deserialize(new MemoryStream(backupData));
            templates.RemoveAll(t => userID != null && !t.UserID.SequenceEqual(userID));
            return AT_RESULT.OK;
        }

        public AT_RESULT ReqFullPayloadListWithPassPhrase(string passPhrase, byte[] userID, out AFSSPayloadList payloads)
        {
            payloads = new AFSSPayloadList();
            AFSSPayloadList stored;
            lock (s_lock)
                if (s_payloads.TryGetValue(Convert.ToBase64String(userID), out stored))
                    payloads.AddRange(stored);
            return AT_RESULT.OK;
        }

        public AT_RESULT ReqPayloadUpdateWithPassPhrase(string passPhrase, byte[] userID, AFSSPayloadList payloads)
        {
            AFSSPayloadList stored = new AFSSPayloadList();
            stored.AddRange(payloads);
            lock (s_lock) { s_payloads[Convert.ToBase64String(userID)] = stored; SaveStore(); }
            return AT_RESULT.OK;
        }

        private void Raise(AFSSEvent clientEvent)
        {
            AFSSEventCallback callback = m_callback;
            if (callback != null)
                callback(clientEvent);
        }

        /// <summary>Starts a request: the device is unlinked when no sensor is plugged in.</summary>
        private AT_RESULT Begin()
        {
            m_cancel.Reset();
            if (!s_attached)
                return (AT_RESULT)AX01_RETURN_CODE.AT_RESULT_E_DEVICE_UNLINKED;
            Raise(new AFSSEvent(eAFSSEventType.Prompt, eOperationalPrompt.OperationalPrompt_OperationStarted));
            return AT_RESULT.OK;
        }

        /// <summary>Waits for a finger on the sensor, not the placement last turned down: its template data, or null once cancelled.</summary>
        private byte[] Capture()
        {
            Raise(new AFSSEvent(eAFSSEventType.Prompt, eOperationalPrompt.OperationalPrompt_BeginSample));
            while (!m_cancel.WaitOne(50))
                lock (s_lock)
                    if (s_person != null && s_placement != m_rejected)
                    {
                        m_captured = s_placement;
                        using (SHA256 sha = SHA256.Create())
                            return sha.ComputeHash(Encoding.UTF8.GetBytes(s_person + "/" + s_finger));
                    }
            Raise(new AFSSEvent(eAFSSEventType.Prompt, eOperationalPrompt.OperationalPrompt_OperationCancelled));
            return null;
        }

        private AT_RESULT Identify(IEnumerable<AFSSTemplate> templates, out AFSSUserInfo userInfo)
        {
            userInfo = new AFSSUserInfo();
            AT_RESULT result = Begin();
            AFSSTemplate match = null;
            while (result == AT_RESULT.OK && match == null)
            {
                byte[] sample = Capture();
                if (sample == null)
                    return (AT_RESULT)AX01_RETURN_CODE.AT_RESULT_E_FPRINT_CANCELED;
                if ((match = Match(sample, templates)) == null)
                {
                    m_rejected = m_captured;
                    Raise(new AFSSBiometricEvent(AT_RESULT.OK, eUsageFeedback.UsageFeedback_SampleGood, eOperationalPrompt.OperationalPrompt_OperationNoMatch));
                }
            }
            if (match != null)
            {
                userInfo = new AFSSUserInfo { UserID = match.UserID, FingerIndex = match.FingerIndex };
                Raise(new AFSSBiometricEvent(AT_RESULT.OK, eUsageFeedback.UsageFeedback_SampleGood, eOperationalPrompt.OperationalPrompt_None));
                Raise(new AFSSEvent(eAFSSEventType.Prompt, eOperationalPrompt.OperationalPrompt_OperationCompleted));
            }
            return result;
        }

        private static AFSSTemplate Match(byte[] sample, IEnumerable<AFSSTemplate> templates)
        {
            return templates == null ? null : templates.FirstOrDefault(t => t != null && t.TemplateData != null && t.TemplateData.SequenceEqual(sample));
        }
    }

    /// <summary>The pre-boot authentication (PBA) extension: slots of the sensor's store, each a template with its credential blob.</summary>
    public class ILegacyPBA
    {
        internal static readonly Guid IID = new Guid(0x2f266b11, 0xd00, 0x4d13, 0x9a, 0x93, 0xfb, 0xa3, 0x2f, 0x15, 0x5, 0xe5);
        private const int MaxSlots = 20;

        internal ILegacyPBA() { }

        /// <summary>No pre-boot authentication runs here, so no slot is the authenticated one (-1).</summary>
        public AT_RESULT GetPBAStatus(string sensorName, out uint pbaguiVersion, out int templateCount, out int maximumTemplateCount, out int authIndex, out bool pbaState, out bool ssoState)
        {
            lock (IAFSSClient.s_lock) templateCount = IAFSSClient.s_slots.Count;
            pbaguiVersion = 0;
            maximumTemplateCount = MaxSlots;
            authIndex = -1;
            pbaState = IAFSSClient.s_pba;
            ssoState = IAFSSClient.s_sso;
            return AT_RESULT.OK;
        }

        public AT_RESULT EnablePBA(string sensorName, string name1, string name2, bool enableSSO)
        {
            IAFSSClient.s_pba = true;
            IAFSSClient.s_sso = enableSSO;
            return AT_RESULT.OK;
        }

        public AT_RESULT DisablePBA(string sensorName)
        {
            IAFSSClient.s_pba = IAFSSClient.s_sso = false;
            return AT_RESULT.OK;
        }

        public AT_RESULT InsertPBATemplate(string sensorName, AFSSTemplate template, byte[] credentialBlob, out int index)
        {
            lock (IAFSSClient.s_lock)
            {
                IAFSSClient.s_slots.Add(new IAFSSClient.Slot { Template = template, Blob = credentialBlob });
                index = IAFSSClient.s_slots.Count - 1;
                IAFSSClient.SaveStore();
            }
            return AT_RESULT.OK;
        }

        public AT_RESULT RetrievePBATemplate(string sensorName, int index, out AFSSTemplate template)
        {
            lock (IAFSSClient.s_lock) template = IAFSSClient.s_slots[index].Template;
            return AT_RESULT.OK;
        }

        public AT_RESULT UpdatePBATemplate(string sensorName, AFSSTemplate template, int index)
        {
            lock (IAFSSClient.s_lock) { IAFSSClient.s_slots[index].Template = template; IAFSSClient.SaveStore(); }
            return AT_RESULT.OK;
        }

        public AT_RESULT DeletePBATemplate(string sensorName, int index)
        {
            lock (IAFSSClient.s_lock) { IAFSSClient.s_slots.RemoveAt(index); IAFSSClient.SaveStore(); }
            return AT_RESULT.OK;
        }

        public AT_RESULT RetrievePBACredentialBlob(string sensorName, int index, out byte[] credentialBlob)
        {
            lock (IAFSSClient.s_lock) credentialBlob = IAFSSClient.s_slots[index].Blob;
            return AT_RESULT.OK;
        }

        public AT_RESULT UpdatePBACredentialBlob(string sensorName, byte[] credentialBlob, int index)
        {
            lock (IAFSSClient.s_lock) { IAFSSClient.s_slots[index].Blob = credentialBlob; IAFSSClient.SaveStore(); }
            return AT_RESULT.OK;
        }
    }
}
