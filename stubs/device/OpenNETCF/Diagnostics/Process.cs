// Stand-in for OpenNETCF.Diagnostics.Process (OpenNETCF Smart Device Framework): starting a
// program or opening a document or address, and ending a process. Here it is a
// System.Diagnostics.Process; a .exe started under Mono is run by mono, and a document or
// address is handed to the desktop's opener, xdg-open, in place of the device's player and
// browser.
using System;

namespace OpenNETCF.Diagnostics
{
	public class Process
	{
		private System.Diagnostics.Process process;

		private Process(System.Diagnostics.Process process)
		{
			this.process = process;
		}

		/// <summary>
		/// Opens fileName through the shell: a program, a document with its program, or an
		/// address with the browser. Failures to start are thrown; the opener's own are not.
		/// </summary>
		public static Process Start(string fileName)
		{
			return Start(new ProcessStartInfo(fileName));
		}

		/// <summary>
		/// Starts the process startInfo describes; null when the shell handed the document to a
		/// process that was already running.
		/// </summary>
		public static Process Start(ProcessStartInfo startInfo)
		{
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
			info.FileName = startInfo.FileName;
			if (startInfo.Arguments != null)
				info.Arguments = startInfo.Arguments;
			info.UseShellExecute = startInfo.UseShellExecute;
			if (startInfo.Verb != null)
				info.Verb = startInfo.Verb;
			switch (startInfo.WindowStyle)
			{
				case ProcessWindowStyle.Hidden:
					info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
					break;
				case ProcessWindowStyle.Minimized:
					info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
					break;
				case ProcessWindowStyle.Maximized:
					info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized;
					break;
				default:
					info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
					break;
			}

			// Under Mono a .NET program is run by the mono runtime.
			if (Type.GetType("Mono.Runtime") != null && info.FileName != null && info.FileName.ToLower().EndsWith(".exe"))
			{
				info.Arguments = "\"" + info.FileName + "\" " + info.Arguments;
				info.FileName = "mono";
				info.UseShellExecute = false;
			}
			else if (info.UseShellExecute)
			{
				info.Arguments = "\"" + info.FileName + "\"";
				info.FileName = "xdg-open";
				info.UseShellExecute = false;
			}

			System.Diagnostics.Process started = System.Diagnostics.Process.Start(info);
			if (started == null)
				return null;
			return new Process(started);
		}

		/// <summary>
		/// This process.
		/// </summary>
		public static Process GetCurrentProcess()
		{
			return new Process(System.Diagnostics.Process.GetCurrentProcess());
		}

		/// <summary>
		/// The id of this process.
		/// </summary>
		public static int GetCurrentProcessID()
		{
			return System.Diagnostics.Process.GetCurrentProcess().Id;
		}

		/// <summary>
		/// Ends the process at once.
		/// </summary>
		public void Kill()
		{
			process.Kill();
		}
	}
}
