/*
 * Receives the handles and ids of a started process, with fields in the order CreateProcess writes
 * them.
 */
using System;
using System.Runtime.InteropServices;

namespace TorteTo.DietNetCF {
    [StructLayout(LayoutKind.Sequential)]
    public class ProcessInfo {
            public IntPtr hProcess = IntPtr.Zero;
            public IntPtr hThread = IntPtr.Zero;
            public int dwProcessID = 0;
            public int dwThreadID = 0;
        }
}
