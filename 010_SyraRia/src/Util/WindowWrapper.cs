/*
 * Wraps a WPF window's handle as an IWin32Window so Windows Forms APIs can use it as an owner.
 */
using System;
using System.Windows.Forms;
using System.Windows;

namespace SyraRia.Util
{
    class WindowWrapper : IWin32Window
    {
        private readonly IntPtr _hWnd;

        public WindowWrapper(Window window)
        {
            _hWnd = new System.Windows.Interop.WindowInteropHelper(window).Handle;
        }

        public IntPtr Handle
        {
            get { return _hWnd; }
        }
    }
}
