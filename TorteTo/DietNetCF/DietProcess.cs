/*
 * Starts and terminates native processes by calling coredll.dll directly. Start passes only the
 * file name and arguments to CreateProcess, and the native call records the new process's handles
 * and ids in one ProcessInfo instance. Handle hands out that stored process handle, opening one
 * from the stored id on first use. Kill relies on Handle and reports failure through exceptions.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using OpenNETCF.Diagnostics;

namespace TorteTo.DietNetCF {
    public class DietProcess {

        /// <summary>
        /// Shared by Start, Handle, Kill and GetProcessById; a new instance has a zero handle and
        /// id.
        /// </summary>
        private ProcessInfo m_pinfo;

        [DllImport("coredll.dll", SetLastError=true)]
        private static extern bool CreateProcess(string pszImageName, string pszCmdLine, IntPtr psaProcess, IntPtr psaThread, int fInheritHandles, int fdwCreate, IntPtr pvEnvironment, IntPtr pszCurDir, IntPtr psiStartInfo, ProcessInfo pi);

        [DllImport("coredll.dll", SetLastError=true)]
        internal static extern int CloseHandle(IntPtr hObject);

        [DllImport("coredll.dll", SetLastError=true)]
        internal static extern IntPtr OpenProcess(uint fdwAccess, bool fInherit, uint IDProcess);

        [DllImport("coredll.dll", SetLastError=true)]
        internal static extern IntPtr OpenProcess(uint fdwAccess, bool fInherit, int IDProcess);

        [DllImport("coredll.dll", SetLastError=true)]
        internal static extern bool TerminateProcess(IntPtr hProcess, int uExitCode);

        public DietProcess() {            
            this.m_pinfo = new ProcessInfo();
        }

        /// <summary>
        /// Opens a handle lazily: with no stored handle but a nonzero id, OpenProcess is called and
        /// its result cached, and a zero result is retried on the next read; with neither, zero is
        /// returned.
        /// </summary>
        public IntPtr Handle {
            get {
                if (this.m_pinfo.hProcess == IntPtr.Zero) {
                    if (this.m_pinfo.dwProcessID != 0) {
                        this.m_pinfo.hProcess = OpenProcess(0, false, this.m_pinfo.dwProcessID);
                    }
                    else {
                        return IntPtr.Zero;
                    }
                }
                return this.m_pinfo.hProcess;
            }
        }

        public void Kill() {
            // A zero handle here means no process id is known or OpenProcess failed; that case
            // raises InvalidOperationException.
            if (this.Handle != IntPtr.Zero) {
                // The process is ended with exit code 0; a failure raises Win32Exception carrying
                // the last Win32 error.
                if (TerminateProcess(this.Handle, 0)) {
                    if (CloseHandle(this.m_pinfo.hProcess) == 0) {
                        this.m_pinfo.hProcess = IntPtr.Zero;
                    }
                }
                else {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "The associated process could not be terminated");
                }
            }
            else {
                throw new InvalidOperationException("Handle invalid");
            }
        }
    
        /// <summary>
        /// Stores the id and opens the handle right away, so the returned object can be passed
        /// straight to Kill.
        /// </summary>
        public static DietProcess GetProcessById(int processId) {
            DietProcess p = new DietProcess();
            p.m_pinfo.dwProcessID = processId;
            p.m_pinfo.hProcess = OpenProcess(0, false, processId);
            return p;
        }

        public bool Start (ProcessStartInfo m_pstart) {
            // Everything except FileName and Arguments is ignored, including UseShellExecute, Verb
            // and WindowStyle.
            bool msg = CreateProcess(m_pstart.FileName, m_pstart.Arguments, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, m_pinfo);
            return msg;
        }
    }
}
