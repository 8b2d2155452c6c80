/*
 * Declares the delegate types and message codes used to signal datastore updates, including window
 * messages that carry a raw pointer.
 */
using System;
using System.Windows.Forms;
using NLog;

namespace SyraRia.EDS
{
    internal delegate void WindowMessageDelegate(enumEDSUpdateMessages msg, IntPtr data);

    internal enum enumEDSUpdateMessages
    {
        MSG_TEST,
        MSG_SYSTEM_MESSAGE
    };
    public delegate void EDSUpdatedEventDelegate();
}
