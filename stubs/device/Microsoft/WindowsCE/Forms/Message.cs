// Stand-in for Microsoft.WindowsCE.Forms.Message (.NET Compact Framework), the window message a
// message filter is handed. Here it is filled from the desktop message loop's message.
using System;

namespace Microsoft.WindowsCE.Forms
{
	/// <summary>
	/// A window message: the window it is for, its number and its two parameters.
	/// </summary>
	public struct Message
	{
		private IntPtr hWnd;
		private int msg;
		private IntPtr wParam;
		private IntPtr lParam;

		/// <summary>
		/// Builds the message for window hWnd with number msg and parameters wparam, lparam.
		/// </summary>
		public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
		{
			Message m = new Message();
			m.hWnd = hWnd;
			m.msg = msg;
			m.wParam = wparam;
			m.lParam = lparam;
			return m;
		}

		public IntPtr HWnd
		{
			get { return hWnd; }
			set { hWnd = value; }
		}

		public int Msg
		{
			get { return msg; }
			set { msg = value; }
		}

		public IntPtr WParam
		{
			get { return wParam; }
			set { wParam = value; }
		}

		public IntPtr LParam
		{
			get { return lParam; }
			set { lParam = value; }
		}
	}
}
