/*
 * Declares a callback that receives one of these authentication window message codes together with
 * a pointer-sized data value.
 */
using System;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Interop;

namespace SyraRia.AUTH
{
    internal delegate void AUTHWindowMessageDelegate(AUTHWindowsMessages msg, IntPtr data);

    public enum AUTHWindowsMessages
    {
        MSG_TEST,
        MSG_AUTHSTART_SYSTEM_MESSAGE,
        MSG_AUTHEND_SYSTEM_MESSAGE
    }
}
