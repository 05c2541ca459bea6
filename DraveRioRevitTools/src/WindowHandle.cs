/*
 * Wraps a raw window handle as a Windows Forms IWin32Window, the type WinForms methods accept as
 * an owner window.
 */
using System;

namespace DraveRio.RevitTools
{
    public class WindowHandle : System.Windows.Forms.IWin32Window
    {
        public WindowHandle(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }
}
