/*
 * Declares native entry points for loading and freeing modules, reading resource strings through a
 * module handle, and querying the user's default UI language. The private constructor leaves the
 * class as a holder of static externs only.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SyraRia.TBAUtilities

{
	/// <summary>
	/// Win32Api.
	/// </summary>
	public sealed class Win32Api
	{
        #region Library Functions

        #region Load and Free Library

        /// <summary>
        /// CharSet.Unicode passes the path as UTF-16 and binds the wide-character export; failure
        /// yields IntPtr.Zero.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr LoadLibrary(string file);

        /// <summary>
        /// Decrements the module's reference count and returns false on failure.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        internal static extern bool FreeLibrary(IntPtr module);


        #endregion

        #region MUI DLL
        /// <summary>
        /// The caller allocates the StringBuilder and passes its capacity as bufferSize so the
        /// native side knows how much it may write.
        /// </summary>
        [DllImport("SyraRia.MuiDll.dll")]
        internal static extern int SysDefLoadString(
             IntPtr muiHandle, 
             int stringId, 
             [MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)] 
            StringBuilder stringBuffer,
            int bufferSize);
        #endregion

        #region Kernel32.dll

        /// <summary>
        /// The result is a 16-bit language identifier widened to int.
        /// </summary>
        [DllImport("Kernel32.dll")]
            internal static extern int GetUserDefaultUILanguage();
 
        #endregion

        #endregion
        
		#region Private members
		/// <summary>
		/// Blocks instantiation.
		/// </summary>
		private Win32Api() {}
		#endregion
	}
}
