/*
 * Sends numbered commands to a native server entry point by filling a tsCOMMAND_INFO record and
 * passing it by reference. Command 1 carries a 1 or 0 flag, command 2 an integer code, and command
 * 3 a string with its length. Each method returns the native result, or 0 if anything throws.
 */
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using System;

namespace SyraRia.TBAUtilities
{
    public class StartMenuConrol
    {
	public StartMenuConrol()
	{
	}

        /// <summary>
        /// Sequential Unicode layout, so the two string fields travel as inline character arrays of
        /// 64 and 128 characters after the four ints. None of the methods here sets iStructSize, so
        /// it is sent as 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct tsCOMMAND_INFO
        {
            public int iStructSize;
            public int iCmdId;
            public int iPara;
            public int iReserverd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szPara;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szReserverd;
        }//#end of  tsCOMMAND_INFO 	

 	[DllImport("shell32.dll", EntryPoint = "SHGetSpecialFolderPath")]
 	public static extern int SHGetSpecialFolderPathW(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate); 
        
        [DllImport("Syraria.catalog.dll")]
        public static extern int SendCommandToServer(ref tsCOMMAND_INFO pv);
    
    public int UpdatedateStartMenu(bool bAddMenu)
    {
        int returnValue = 0;
        tsCOMMAND_INFO commandInfo = new tsCOMMAND_INFO();
        commandInfo.iCmdId = 1;
        RegistryKey Key;
        if (bAddMenu)
        {
            commandInfo.iPara = 1;
        }
        else
        {
            commandInfo.iPara = 0;
        }
        try
        {
            returnValue = SendCommandToServer(ref commandInfo);
            // The MenuOrder subkey under the current user is deleted only when adding, and only
            // after the command was sent. If that deletion throws, for example because the subkey
            // is absent, the catch returns 0 in place of the command's result.
            if (bAddMenu)
            {
                Key = Registry.CurrentUser;
                Key.DeleteSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\MenuOrder\Start Menu2\Programs\SyraRia");
            }
        }
        catch (Exception e)
        {
            return 0;
        }

        return returnValue;
    }

    public int UpdateTSProductCode(int code)
    {
        int returnValue = 0;
        tsCOMMAND_INFO commandInfo = new tsCOMMAND_INFO();
        commandInfo.iCmdId = 2;
        // The code goes through unchanged in iPara, with szPara left null.
        commandInfo.iPara = code;
        try
        {
            returnValue = SendCommandToServer(ref commandInfo);
        }
        catch (Exception e)
        {
            return 0;
        }
     
        return returnValue;
    }
    public int UpdateTSGUID(string guid)
    {
        int returnValue = 0;
        tsCOMMAND_INFO commandInfo = new tsCOMMAND_INFO();
        commandInfo.iCmdId = 3;
        commandInfo.szPara = guid;
        // iPara carries the string's character count, for example 36 for a GUID in the usual
        // hyphenated form. A null guid throws here, before the try, rather than returning 0.
        commandInfo.iPara = guid.Length;
        try
        {
           returnValue = SendCommandToServer(ref commandInfo);
        }
        catch (Exception e)
        {
            return 0;
        }

       return returnValue;
    }
    };
}
