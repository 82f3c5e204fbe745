// Stand-in for OpenNETCF.Windows.Forms.Win32Window (OpenNETCF Smart Device Framework), calls on
// native windows by handle. Here the windows are the WinForms controls of this program, found by
// their handles.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
	public class Win32Window
	{
		private Win32Window()
		{
		}

		/// <summary>
		/// The window's rectangle in screen coordinates; empty for a handle that is no control of
		/// this program.
		/// </summary>
		public static Rectangle GetWindowRect(IntPtr hWnd)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return Rectangle.Empty;
			if (control.Parent == null)
				return control.Bounds;
			return control.Parent.RectangleToScreen(control.Bounds);
		}

		/// <summary>
		/// Handle of the control that has the mouse capture (Control.Capture), or IntPtr.Zero.
		/// </summary>
		public static IntPtr GetCapture()
		{
			for (int i = 0; i < Application.OpenForms.Count; i++)
			{
				Control captured = findCapture(Application.OpenForms[i]);
				if (captured != null)
					return captured.Handle;
			}
			return IntPtr.Zero;
		}

		private static Control findCapture(Control control)
		{
			if (control.Capture)
				return control;
			for (int i = 0; i < control.Controls.Count; i++)
			{
				Control captured = findCapture(control.Controls[i]);
				if (captured != null)
					return captured;
			}
			return null;
		}

		/// <summary>
		/// Hands the message to the window procedure (WndProc) of the control with handle hWnd
		/// and returns its result; 0 when the handle is no control of this program.
		/// </summary>
		public static int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, int lParam)
		{
			System.Windows.Forms.Message m = System.Windows.Forms.Message.Create(hWnd, msg, wParam, new IntPtr(lParam));
			if (!MessageTarget.deliver(hWnd, ref m))
				return 0;
			return m.Result.ToInt32();
		}

		/// <summary>
		/// Reaches Control.ReflectMessage, which (under Mono) passes a message unchanged to the
		/// window procedure of the control that owns a handle.
		/// </summary>
		private class MessageTarget : Control
		{
			public static bool deliver(IntPtr hWnd, ref System.Windows.Forms.Message m)
			{
				return Control.ReflectMessage(hWnd, ref m);
			}
		}
	}
}
