// Stand-in for Microsoft.WindowsCE.Forms.InputPanel (.NET Compact Framework), the Pocket PC's
// on-screen keyboard. The desktop has no on-screen keyboard covering the screen: Enabled is kept
// and reported through EnabledChanged, and the whole working area stays visible.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		private bool enabled = false;

		/// <summary>
		/// Raised when Enabled changes value.
		/// </summary>
		public event EventHandler EnabledChanged;

		public InputPanel()
		{
		}

		/// <summary>
		/// Whether the keyboard is shown.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled == value)
					return;
				enabled = value;
				if (EnabledChanged != null)
					EnabledChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The part of the screen the keyboard leaves visible: the screen's working area, since
		/// nothing covers it here.
		/// </summary>
		public Rectangle VisibleDesktop
		{
			get { return Screen.PrimaryScreen.WorkingArea; }
		}
	}
}
