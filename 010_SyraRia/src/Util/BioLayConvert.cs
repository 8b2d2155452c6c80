/*
 * Mirrors native types and entry points so that callers can pass managed enums, structs and
 * delegates straight to the native libraries through P/Invoke. Enum members without a value count
 * up from the one before, so their order must match the native side; inserting one shifts every
 * later value. A delegate passed as a callback is kept alive by the marshaller only during that
 * call, so callers must hold a reference for as long as the native side may still call it.
 */
using System;
using System.Runtime.InteropServices;

namespace SyraRia.Util
{
    /// <summary>
    /// The program's declarations of the native biometric service BioLayer.dll: enrollment, the
    /// database events, the settings, the licence and trial state, the hot keys and the OTP
    /// white list. ASU_setGuid is the update client's (SyraRia.AutoSoftwareUpdate.dll).
    /// </summary>
    public static class BioLayConvert
    {
        /// <summary>
        /// Every import here except ASU_setGuid uses this name; the library is located by the
        /// normal DLL search when one of them is first called.
        /// </summary>
        private const string BIOLAYER = "BioLayer.dll";

        /// <summary>
        /// Only TS_ERROR_NONE is given a value, so the rest number on from it: TS_ERROR_CANCELED is
        /// 1, TS_ERROR_FLASH_FULL is 6 and TS_ERROR_INVALID_ARGUMENT is 11.
        /// </summary>
        public enum TS_ERROR_CODE
        {
            TS_ERROR_NONE = 0,
            TS_ERROR_CANCELED,
            TS_ERROR_ENROLLMENT_CANCELED,
            TS_ERROR_TOUCH_FAILED,
            TS_ERROR_BIOMETRIC_NOT_ALLOWED,
            TS_ERROR_INVALID_FLASH_MALLOC,
            TS_ERROR_FLASH_FULL,
            TS_ERROR_MORE_SENSOR_THAN_LICENSED,
            TS_ERROR_FINGER_ALREADY_ENROLLED,
            TS_ERROR_ENROLLMENT_FAILED_3_BAD_SWIPES,
            TS_ERROR_USE_OTHER_FINGER,
            TS_ERROR_INVALID_ARGUMENT
        }

        /// <summary>
        /// TS_PRODUCT_NONE (0) is the starter product; an expired trial falls back to its limits.
        /// </summary>
        public enum TS_PRODUCT_TYPE
        {
            /// <summary>
            /// MainWindow casts GetProductType's int result to this type, and Personalization
            /// compares it with NONE, UNACTIVATED and TRIAL_EXPIRED; the members run from 0 to 5,
            /// and any other int still casts, to a value with no name.
            /// </summary>
            TS_PRODUCT_NONE = 0,
            TS_PRODUCT_TYPE_DEMO,
            TS_PRODUCT_UNACTIVATED,
            TS_PRODUCT_TRIAL,
            TS_PRODUCT_TRIAL_EXPIRED,
            TS_PRODUCT_PREMIUM
        }

        public enum TS_SETTINGS_TYPE
        {
            /// <summary>
            /// These values are passed as the int type argument of GetSetting and SetSetting:
            /// TOUCH_CONTROL is 0 and APPLICATION_CONTROL is 1.
            /// </summary>
            TS_SETTING_TYPE_TOUCH_CONTROL,
            TS_SETTING_TYPE_APPLICATION_CONTROL
        }

        /// <summary>wParam of CBIOLAYER_UIMESSAGE.ShowSwipeProgress.</summary>
        public enum SWIPE_RESULTS
        {
            UI_SWIPE_SUCCESSFUL,
            UI_SWIPE_ERROR_SWIPE_HIGH,
            UI_SWIPE_ERROR_SWIPE_LOW,
            UI_SWIPE_ERROR_SWIPE_FAR_LEFT,
            UI_SWIPE_ERROR_SWIPE_FAR_RIGHT,
            UI_SWIPE_ERROR_TOO_FAST,
            UI_SWIPE_ERROR_TOO_SLOW,
            UI_SWIPE_ERROR_DIRTY,
            UI_SWIPE_ERROR_NO_MATCH_SURFACE,
            UI_SWIPE_ERROR_SWIPE_TOO_SHORT
        }

        /// <summary>wParam of ShowEnrollmentStatus and ShowEnrollmentResult.</summary>
        public enum ENROLLMENT_RESULTS
        {
            UI_ENROLLMENT_STARTED,
            UI_ENROLLMENT_COMPLETED,
            UI_ENROLLMENT_FAILED,
            UI_ENROLLMENT_GOODSWIPECOUNTCHANGED,
            UI_ENROLLMENT_BADSWIPECOUNTCHANGED,
            UI_ENROLLMENT_REQUIREDSWIPECOUNTCHANGED,
            UI_ENROLLMENT_REQUESTPASSWORD
        }

        public enum CBIOLAYER_UIMESSAGE
        {
            ShowSwipeProgress,
            ShowEnrollmentStatus,
            ShowEnrollmentResult
        }

        /// <summary>One bit per finger, the values of SyraRia.Controls.Hand.FingerType.</summary>
        public enum teTM_FINGER_INDEX
        {
            /// <summary>
            /// Fingers combine with bitwise or, so left index with right index gives 0x048; all ten
            /// bits together make 0x3FF, and TM_FINGER_NONE, 0, means no finger.
            /// </summary>
            TM_FINGER_NONE = 0,
            TM_FINGER_LEFT_PINKY = 0x001,
            TM_FINGER_LEFT_RING = 0x002,
            TM_FINGER_LEFT_MIDDLE = 0x004,
            TM_FINGER_LEFT_INDEX = 0x008,
            TM_FINGER_LEFT_THUMB = 0x010,
            TM_FINGER_RIGHT_THUMB = 0x020,
            TM_FINGER_RIGHT_INDEX = 0x040,
            TM_FINGER_RIGHT_MIDDLE = 0x080,
            TM_FINGER_RIGHT_RING = 0x100,
            TM_FINGER_RIGHT_PINKY = 0x200
        }

        public enum TS_DATABASE_EVENT_TYPE
        {
            TS_DATABASE_EVENT_ENROLLMENT,
            TS_DATABASE_EVENT_INSERT_DEFAULT_REG
        }

        public enum Event_Setting
        {
            Event_ModifyShortcuts
        }

        public struct TS_TOUCH_CONTROL_SETTING
        {
            /// <summary>
            /// With no MarshalAs attribute, a bool field is marshalled as a 4-byte Win32 BOOL, so
            /// this struct, like TS_APP_CONTROL_SETTING, takes 8 bytes natively.
            /// </summary>
            public bool bIsFusEnabled;
            public bool bIsQLEnabled;
        }

        public struct TS_APP_CONTROL_SETTING
        {
            public bool bIsLEDEnabled;
            public bool bIsWLOEnabled;
        }

        /// <summary>The settings of the type named in the call; the members overlay.</summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct TS_SETTING_VALUE
        {
            /// <summary>
            /// Both members start at offset 0 and share the same 8 bytes, so writing one overwrites
            /// the other; read only the member that matches the type passed in the call.
            /// </summary>
            [FieldOffset(0)] public TS_TOUCH_CONTROL_SETTING m_TouchControl;
            [FieldOffset(0)] public TS_APP_CONTROL_SETTING m_AppControl;
        }

        public struct TS_SETTING
        {
            /// <summary>
            /// Passed by ref, so GetSetting fills it and SetSetting reads it in place.
            /// </summary>
            public TS_SETTING_VALUE m_Setting;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct sBIO_DEVICE_UNIT_INORMATION
        {
            public int deviceCount;
            /// <summary>
            /// ByValTStr with the Unicode CharSet inlines 256 UTF-16 characters; the string keeps
            /// at most 255 of them because the last slot holds the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string deviceDescription;
        }

        public delegate void DatabaseEventProcDelegate(IntPtr pCallerContext, int uiType, int uiKind);

        public delegate int ConversationCallbackDelegate(IntPtr pCallbackContext, uint uiMessage, UIntPtr wParam, IntPtr lParam);

        /// <summary>Returns 0 on success.</summary>
        [DllImport(BIOLAYER, CharSet = CharSet.Unicode)]
        public static extern int GetDeviceInfo(out sBIO_DEVICE_UNIT_INORMATION info);

        /// <summary>count: in, the room in fingers; out, the number of enrolled fingers.</summary>
        [DllImport(BIOLAYER)]
        public static extern int GetEnrollment(ref int count, [In, Out] teTM_FINGER_INDEX[] fingers);

        /// <summary>
        /// The password crosses as a UTF-16 string; callback is a ConversationCallbackDelegate,
        /// whose uiMessage and wParam carry CBIOLAYER_UIMESSAGE and the result enums above.
        /// </summary>
        [DllImport(BIOLAYER, CharSet = CharSet.Unicode)]
        public static extern int CreateEnrollment(teTM_FINGER_INDEX finger, IntPtr hWnd, string password, ConversationCallbackDelegate callback, IntPtr pCallbackContext);

        [DllImport(BIOLAYER)]
        public static extern int DeleteEnrollment(teTM_FINGER_INDEX finger);

        [DllImport(BIOLAYER)]
        public static extern int AbortEnrollment();

        /// <summary>
        /// The bool return is read as a 4-byte BOOL, the default for P/Invoke returns.
        /// </summary>
        [DllImport(BIOLAYER)]
        public static extern bool IsCurrentUserEnrolled();

        /// <summary>
        /// The delegate registered here can be called after this call returns, so the caller must
        /// keep it referenced until UnRegisterDsEventProc.
        /// </summary>
        [DllImport(BIOLAYER)]
        public static extern int RegisterDsEventProc(IntPtr pCallerContext, DatabaseEventProcDelegate callback);

        [DllImport(BIOLAYER)]
        public static extern int UnRegisterDsEventProc();

        [DllImport(BIOLAYER)]
        public static extern int FireDataBaseEvent(uint eventType, int kind);

        [DllImport(BIOLAYER)]
        public static extern int GetSetting(int type, ref TS_SETTING setting);

        [DllImport(BIOLAYER)]
        public static extern int SetSetting(int type, ref TS_SETTING setting);

        /// <summary>Returns a TS_PRODUCT_TYPE; info receives length bytes of product details.</summary>
        [DllImport(BIOLAYER)]
        public static extern int GetProductType(byte[] info, ref int length);

        /// <summary>The trial days left: 0 when expired, uint.MaxValue when not limited.</summary>
        [DllImport(BIOLAYER)]
        public static extern uint GetLeftTrialTime();

        [DllImport(BIOLAYER)]
        public static extern int SetStartTrialTime();

        /// <summary>Activates with the serial; 0 when it is accepted.</summary>
        [DllImport(BIOLAYER)]
        public static extern uint UpdateSerialInfo(byte[] serial, uint length);

        /// <summary>Returns 0 on success; vacant tells whether the hot key is free.</summary>
        [DllImport(BIOLAYER)]
        public static extern int IsHotkeyVacant(uint modifiers, uint key, out bool vacant);

        [DllImport(BIOLAYER)]
        public static extern int ActivateHotkey(uint trayIndex, uint modifiers, uint key);

        [DllImport(BIOLAYER)]
        public static extern int DeactivateHotkey(uint trayIndex);

        [DllImport(BIOLAYER, CharSet = CharSet.Unicode)]
        public static extern int OTPReadJsonFile(string path);

        [DllImport(BIOLAYER, CharSet = CharSet.Unicode)]
        public static extern bool OTPSearchURL(string url);

        /// <summary>
        /// No CharSet is set, so guid is marshalled as an ANSI string, the DllImport default; its
        /// length is passed alongside it.
        /// </summary>
        [DllImport("SyraRia.AutoSoftwareUpdate.dll")]
        public static extern void ASU_setGuid(string guid, int length);
    }
}
