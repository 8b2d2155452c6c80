/*
 * Declares the COM-facing contract of a utilities component, interop declarations for shell links,
 * shell items and GDI, and a set of shared enums and delegates. COM clients get an IDBTBAUtilities
 * through ITBAUtilitiesFactory.GetInstance and use it for INI, registry, path, dialog,
 * random-string and byte encryption operations. CShortcut wraps one shell link COM object. Its
 * properties read and write that object through fixed 512-character buffers, Load and Save reach
 * the same object cast to IPersistFile, and every Resolve overload funnels into one private method
 * that returns the raw HRESULT. Logging in CShortcut goes through a static NLog logger that is
 * null-checked before each use.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;



using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.ComponentModel;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Policy;
using System.Security.Permissions;
using SHDocVw;
using System.Management;
using Microsoft.Win32;
using System.Windows;

using System.Web;
using System.Security.Principal;


namespace SyraRia.TBAUtilities
{
    /// <summary>
    /// The dual interface type lets callers bind either through the vtable or late through
    /// IDispatch. The fixed Guid pins the interface identity that registered COM clients depend on.
    /// </summary>
    [Guid("4F501756-F634-4cb8-91E6-C66F46C92779"),
         ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITBAUtilitiesFactory
    {
        /// <summary>
        /// Returns the object that COM callers then use for every other operation declared below.
        /// </summary>
        IDBTBAUtilities GetInstance();
    }




    [Guid("B36F1245-366C-4bcb-8A40-D888AC8D9430"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDBTBAUtilities
    {
        bool Write(string strSectionName, string strKeyName, string strKeyValue);
        /// <summary>
        /// The value comes back through strKeyValue and the bool reports success; because the
        /// parameter is ref, a C# caller must pass an already assigned string.
        /// </summary>
        bool Read(string strSectionName, string strKeyName, ref string strKeyValue);
        bool MakeIniFile(string strFilePath);
        void GetDataDirPath(ref string strPath);
        void GetInstallDirPath(ref string strPath);
        void GetShortcutDirPath(ref string strPath);
        void WriteRegistry(string Keyname, string Valuename, string value);
        /// <summary>
        /// Uses out rather than ref, unlike the Get...DirPath members, so callers need not
        /// initialize value before the call.
        /// </summary>
        void ReadRegistry(string keyname, string valuename, out string value);
        void LaunchIdentifyDialog(string strusername, string strdomainname);
        void ShowMessageBox(int iMessageid);
        string GetMachineName();

        bool GetDomain(ref string domain);
        string GetRndStrOnlyFor(int LenOf, bool bUseUpper, bool bUseNumber);
        /// <summary>
        /// Key and IV arrive as strings and the result leaves through an out array, with the bool
        /// as the only success signal; DecryptByteFromByte mirrors this shape.
        /// </summary>
        bool EncryptByteToByte(byte[] byteOriginal, string strKey, string strIV, out byte[] byteEncrypted);
        bool DecryptByteFromByte(byte[] byteEncrypted, string strKey, string strIV, out byte[] byteDecrypted);
        string ByteArrayToString(byte[] bytes);
        byte[] StringToByteArray(string str);
    }



    public delegate void GUIDelayDelegate();

   



    public enum enmPasswordVerificationCode
    {
        Failure = -1,
        Success = 0,
        LockedOut = 1909,
        UserMustChangePassword = 1907,
        UserAccountDisabled = 1331,
        PasswordNotSet = 3

    }



    /// <summary>
    /// If CreateShellLink throws, m_link stays null and every member that touches it throws a
    /// NullReferenceException. The Resolve overloads and Load catch that exception and log it, Save
    /// logs it and rethrows, and the properties let it propagate.
    /// </summary>
    public class CShortcut
    {

        private const int MAX_DESCRIPTION_LENGTH = 512;
        private const int MAX_PATH = 512;
        



        /// <summary>
        /// Static, so every constructor call overwrites it for all instances, including the ones
        /// already built.
        /// </summary>
        static NLog.Logger m_objlogger = null;

        private CShortcutUtilities.IShellLinkW m_link;

        public CShortcut()
        {
            try
            {
                this.m_link = CShortcutUtilities.CreateShellLink();
                m_objlogger = NLog.LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                // Because the field is static, this turns logging off in every instance until
                // another constructor succeeds; the exception itself is swallowed.
                m_objlogger = null;
            }
        }

        public CShortcut(string path)
        {
            try
            {
                this.m_link = CShortcutUtilities.CreateShellLink();
                // This runs before the logger is fetched, so if SetPath throws, the catch leaves
                // the shared logger null.
                m_link.SetPath(path);
                m_objlogger = NLog.LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        }


        public string Path
        {
            get
            {
                CShortcutUtilities._WIN32_FIND_DATAW findData;
                findData = new CShortcutUtilities._WIN32_FIND_DATAW();
                // Capacity and maximum capacity are both 512, and MaxCapacity is passed as the
                // buffer size, so the native call may write at most 512 characters, including the
                // terminator.
                StringBuilder stringBuilder = new StringBuilder(512, 512);
                // ThrowExceptionForHR throws only for failure HRESULTs (negative values), so
                // success codes such as S_FALSE pass through and the getter returns whatever is in
                // the buffer. The find data filled here is discarded.
                Marshal.ThrowExceptionForHR(this.m_link.GetPath(stringBuilder, stringBuilder.MaxCapacity, ref findData, 2U));
                return stringBuilder.ToString();
            }
            set
            {
               
                Marshal.ThrowExceptionForHR(this.m_link.SetPath(value));
            }
        }

        public string Description
        {
            get
            {

                StringBuilder stringBuilder = new StringBuilder(512, 512);
                Marshal.ThrowExceptionForHR(this.m_link.GetDescription(stringBuilder, stringBuilder.MaxCapacity));
                return stringBuilder.ToString();
            }
            set
            {
                Marshal.ThrowExceptionForHR(this.m_link.SetDescription(value));
            }
        }

        /// <summary>
        /// Write-only. The second argument is the reserved parameter of SetRelativePath and is
        /// passed as 0.
        /// </summary>
        public string RelativePath
        {
            set
            {
                Marshal.ThrowExceptionForHR(this.m_link.SetRelativePath(value, 0U));
            }
        }

        public string WorkingDirectory
        {
            get
            {

                StringBuilder stringBuilder = new StringBuilder(512, 512);
                Marshal.ThrowExceptionForHR(this.m_link.GetWorkingDirectory(stringBuilder, stringBuilder.MaxCapacity));
                return stringBuilder.ToString();
            }
            set
            {
                Marshal.ThrowExceptionForHR(this.m_link.SetWorkingDirectory(value));
            }
        }

        public string Arguments
        {
            get
            {

                StringBuilder stringBuilder = new StringBuilder(512, 512);
                Marshal.ThrowExceptionForHR(this.m_link.GetArguments(stringBuilder, stringBuilder.MaxCapacity));
                return stringBuilder.ToString();
            }
            set
            {
                Marshal.ThrowExceptionForHR(this.m_link.SetArguments(value));
            }
        }

        /// <summary>
        /// Uses the shell link hotkey word: the low byte holds the virtual key code and the high
        /// byte holds the modifier flags.
        /// </summary>
        public ushort HotKey
        {
            get
            {
                ushort result = 0;
                Marshal.ThrowExceptionForHR(this.m_link.GetHotkey(out result));
                return result;
            }
            set
            {
                Marshal.ThrowExceptionForHR(this.m_link.SetHotkey(value));
            }
        }

        /// <summary>
        /// The cast performs a QueryInterface on the same COM object rather than creating a new
        /// one, so Load and Save act on the link that the properties edit.
        /// </summary>
        private CShortcutUtilities.IPersistFile AsPersist
        {
            get
            {
                return (CShortcutUtilities.IPersistFile)this.m_link;
            }
        }

        /// <summary>
        /// Returns the HRESULT unchanged. IsSuccess starts at 1, so if the COM call throws, the
        /// caller receives 1, which the public overloads treat as failure because they accept only
        /// 0.
        /// </summary>
        private int Resolve(IntPtr hwnd,uint flags)
        {

            int IsSuccess = 1;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering Resolve(IntPtr,uint)");
                }

                IsSuccess = this.m_link.Resolve(hwnd,flags);

                return (IsSuccess);


               

            }
            catch (Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in Resolve(IntPtr,uint): " + ex.Message);
                }

                

            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting Resolve(IntPtr,uint) With hres = " + IsSuccess.ToString());
                }
            }


            // Reached only after an exception was caught, in which case IsSuccess still holds 1.
            return (IsSuccess);
        }  

        public bool Resolve()
        {
            bool bRet = false;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering Resolve()");
                }
                // The three ORs give 1 | 16 | 4 = 21 (0x15). The same value is built in
                // Resolve(IWin32Window), so both overloads differ only in the window handle.
                uint flags = 0;
                flags |= 1;
                flags |= 16;
                flags |= 4;


          

                int hRes = 1;


                // A zero handle means the resolve has no owner window.
                hRes = this.Resolve(IntPtr.Zero, flags);

                // Only S_OK (0) yields true. S_FALSE and the 1 returned on an exception both leave
                // bRet false.
                if (hRes == 0)
                    bRet = true;
                


               
            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in Resolve(): " + ex.Message);
                }
               

            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting Resolve() With bRet = " + bRet.ToString());
                }
            }


            return (bRet);
        }  


        /// <summary>
        /// If window is null, reading window.Handle throws a NullReferenceException inside the try,
        /// so the method logs the error and returns false instead of throwing.
        /// </summary>
        public bool Resolve(IWin32Window window)
        {

            bool bRet = false;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering Resolve(IWin32Window)");
                }
                uint flags = 0;
                flags |= 1;
                flags |= 16;
                flags |= 4;



                int hRes = 1;
               
                hRes = this.Resolve(window.Handle, flags);

                if (hRes == 0)
                    bRet = true;

                
            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in Resolve(IWin32Window): " + ex.Message);
                }
              


            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting Resolve(IWin32Window) With bRet = " + bRet.ToString());
                }
            }


            return (bRet);
        }  

        public void Save(string fileName)
        {
            int hRes = 1;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering Save()");
                }

                // With fRemember true, fileName becomes the link's current file. Failures are
                // logged and rethrown, so the caller can tell that the save failed.
                hRes = this.AsPersist.Save(fileName, true);
                Marshal.ThrowExceptionForHR(hRes);
            }
            catch (Exception ex)
            {

                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in Save(): " + ex.Message);
                }
                throw;
               

            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting Save()");
                }
            }
        }  

        /// <summary>
        /// Unlike Save, this method logs failures but does not rethrow them, and hRes is never
        /// passed to ThrowExceptionForHR, so the caller gets no indication that the load failed.
        /// </summary>
        public void Load(string fileName)
        {
            int hRes = 1;
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering Load()");
                }
                hRes = this.AsPersist.Load(fileName, 0x00000002); //STGM_READ | STGM_SHARE_DENY_WRITE
            }
            catch (Exception ex)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in Load(): " + ex.Message);
                }
                

            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting Load()");
                }
            }
        }  
    }



    #region Registry access

    public enum RegistryRootKeys
    {
        HKLM = 0x00,
        HKCU = 0x01,
        HKCR = 0x02

    }
    #endregion

    #region ScreenSaver functions
   
    internal enum ScreenSaverSystemMessages : uint
    {
        SPI_SETSCREENSAVEACTIVE = 0x0011,
        SPI_SETSCREENSAVETIMEOUT = 0x000F,
        SPI_GETSCREENSAVETIMEOUT = 0x000E,
        


    }

    #endregion

    #region native methods


    /// <summary>
    /// With InterfaceIsIUnknown, the methods must be declared in the exact native vtable order;
    /// reordering or removing one would make calls land on the wrong native method.
    /// </summary>
    [ComImport,
    Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellItem
    {
      
    void BindToHandler(
    [In] IntPtr pbc,
    [In, MarshalAs(UnmanagedType.LPStruct)] Guid bhid,
    [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid,
    out IntPtr ppv);

    void GetParent(out IShellItem ppsi);

    /// <summary>
    /// ppszName receives a native string allocated by the shell; the caller must read it with
    /// Marshal.PtrToStringUni and then free it with Marshal.FreeCoTaskMem.
    /// </summary>
    void GetDisplayName(
    SIGDN sigdnName,
    out IntPtr ppszName);

    void GetAttributes(
        uint sfgaoMask,
    out uint psfgaoAttribs);

    /// <summary>
    /// piOrder is zero when the two items compare as equal under the given hint.
    /// </summary>
    void Compare(
    [In] IShellItem psi,
   
    [In] uint hint,
    out int piOrder);

    }







    /// <summary>
    /// Backed by uint because several values exceed int.MaxValue; for example, 0x80058000 is
    /// greater than 0x7FFFFFFF and would not fit an int-based enum.
    /// </summary>
    public enum SIGDN : uint
    {
        NORMALDISPLAY = 0x00000000,
        PARENTRELATIVEPARSING = 0x80018001,
        PARENTRELATIVEFORADDRESSBAR = 0x8001c001,
        DESKTOPABSOLUTEPARSING = 0x80028000,
        PARENTRELATIVEEDITING = 0x80031001,
        DESKTOPABSOLUTEEDITING = 0x8004c000,
        FILESYSPATH = 0x80058000,
        URL = 0x80068000,
    }
    [ComImport]
    [Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellItemImageFactory
    {
        /// <summary>
        /// phbm receives a bitmap handle owned by the caller, which must release it with
        /// UnsafeNativeMethods.DeleteObject or the GDI object leaks.
        /// </summary>
        void GetImage(
        [In, MarshalAs(UnmanagedType.Struct)] SIZE size,
        [In] 
        SIIGBF flags,
        out IntPtr phbm);
    }

    /// <summary>
    /// Because SIIGBF_RESIZETOFIT is 0, it is the value when no other bit is set, and testing it
    /// with HasFlag always returns true.
    /// </summary>
    [Flags]
    public enum SIIGBF
    {
        /// <summary>
        /// shrink bitmap to fit, preserve aspect ratio, default
        /// </summary>
        SIIGBF_RESIZETOFIT = 0x00,

        /// <summary>
        /// Browser uses this flag to request a specific size image and let the shell clip to fit rather than shrink to fit
        /// (shell still preserves aspect) will return a bitmap that is not necessarily the same aspect ratio as the requested size. 
        /// Internal callers should not use this flag as its expected that almost all IShellItemImageFactory::GetImage calls should 
        /// return an image that does not need to be clipped to preserve the aspect ratio.
        /// </summary>
        SIIGBF_BIGGERSIZEOK = 0x01,

        /// <summary>
        /// only return the bitmap in memory, never retreive from disk (may fail)
        /// </summary>
        SIIGBF_MEMORYONLY = 0x02,

        /// <summary>
        /// only return the icon if its cached (WARNING - this function may still take upto 100ms!!)
        /// </summary>
        SIIGBF_ICONONLY = 0x04, // iconOnly

        /// <summary>
        /// don't look at the cache, always return icon (may be slow)
        /// </summary>
        SIIGBF_THUMBNAILONLY = 0x08, // thumbnailOnly

        /// <summary>
        /// only return the image if its already in the cache, never extract, may fail
        /// </summary>
        SIIGBF_INCACHEONLY = 0x10,
    }

    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the full stack walk for unmanaged code permission on
    /// each call into these imports.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static class UnsafeNativeMethods
    {

        /// <summary>
        /// With PreserveSig set to false, a failing HRESULT is raised as an exception instead of
        /// being returned. IidParameterIndex = 2 ties ppv to riid, so riid must be the IShellItem
        /// interface ID for the out value to marshal as IShellItem.
        /// </summary>
        [DllImport("shell32.dll",
      CharSet = CharSet.Unicode, PreserveSig = false)]


        

        public static extern void SHCreateItemFromParsingName(
        [In][MarshalAs(UnmanagedType.LPWStr)] string pszPath,
        [In] IntPtr pbc,
        [In][MarshalAs(UnmanagedType.LPStruct)]     Guid riid,
        [Out][MarshalAs(UnmanagedType.Interface, IidParameterIndex = 2)] out IShellItem ppv);



      

        /// <summary>
        /// Returns false when the handle could not be freed, for example when it is invalid.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern Boolean DeleteObject(IntPtr hObject);
    }






    #endregion

    #region WindowsSessionManager

    /// <summary>
    /// data is Int64 so that one signature can carry whatever value accompanies either a session or
    /// a power message.
    /// </summary>
    public delegate void WindowsSessionMessageDelegate(WindowsSessionChangeMessages msg, Int64 data);

    public enum WindowsSessionChangeMessages
    {
        MSG_WTS_CONSOLE_CONNECT = 1,
        MSG_WTS_CONSOLE_DISCONNECT = 2,
        MSG_WTS_REMOTE_CONNECT = 3,
        MSG_WTS_REMOTE_DISCONNECT = 4,
        MSG_WTS_SESSION_LOGON = 5,
        MSG_WTS_SESSION_LOGOFF = 6,
        MSG_WTS_SESSION_LOCK = 7,
        MSG_WTS_SESSION_UNLOCK = 8,
        MSG_WTS_SESSION_REMOTE_CONTROL = 9,



        /// <summary>
        /// The power values start at 101, leaving a gap after the session codes so both kinds share
        /// one enum and one delegate without overlapping.
        /// </summary>
        MSG_WTS_POWER_AC_TO_DC = 101,
        MSG_WTS_POWER_DC_TO_AC = 102
    }
    #endregion

    #region WindowsTouchControlOverlay
    /// <summary>
    /// Mirrors the session delegate pattern: one message code plus an Int64 payload.
    /// </summary>
    public delegate void WindowsTouchControlMessageDelegate(WindowsTouchControlMessages msg, Int64 data);
    public enum WindowsTouchControlMessages
    {
        MSG_TOUCHCONTROL_TEST = 1,
        MSG_TOUCHCONTROL_START_MESSAGE = 2
    }

    #endregion

    #region CPowerNotifications

    public enum eACPIType
    {
        ACPI_NONE = 0,           //do nothing
        ACPI_LOCK = 1,            //lock session
        ACPI_LOGOFF = 2,        //logoff session
        ACPI_SHUTDOWN = 3,  //shutdown
        ACPI_RESTART = 4,     //restart
        ACPI_SLEEP = 5,        //Sleep
        ACPI_HIBERNATE = 6    //Hibernate
    }

    #endregion

    #region MessageBox_Enums
    /// <summary>
    /// ComVisible exposes these values to COM clients, while ShowMessageBox on IDBTBAUtilities
    /// takes a plain int, so callers pass the numeric value.
    /// </summary>
    [ComVisible(true)]
    public enum MessageBox_DisplayCodes
    {
        Message_Active_Enrollment_Disabled = 0,
        Message_DomainAccount_Login_OnWorkgroup = 1,
        Message_Display_Product_Version = 2,
        Message_Display_Help = 3,
        Message_Admin_Logon_Only = 4,

    }
    #endregion

    #region Navigation Modes
    public enum NavigationModes
    {
        Navigation_Modes_Diable = 0,
        Navigation_Modes_EnableCursor = 1,
        Navigation_Modes_EnalbeScroll = 2,
        Navigation_Modes_EnablePage = 3
    }
    #endregion

}
