using System;
using System.Drawing;
using System.Windows.Forms;

namespace Utils
{
	/// <summary>
	/// Screen helpers: layouts are written for a 96 dpi screen and scaled by the ratio of the
	/// real screen's resolution to 96.
	/// </summary>
	public class DpiHelper
	{
		private static float ratio = 0;

		private DpiHelper()
		{
		}

		/// <summary>
		/// True on a Pocket PC (touch screen), false on a Smartphone.
		/// </summary>
		public static bool isPocketPC()
		{
			return OpenNETCF.EnvironmentEx.PlatformName == "PocketPC";
		}

		/// <summary>
		/// Screen resolution divided by 96: 1 on a 96 dpi screen, 2 on a 192 dpi one.
		/// </summary>
		public static float getRatio()
		{
			if (ratio == 0)
			{
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
				{
					ratio = g.DpiX / 96f;
				}
			}
			return ratio;
		}

		/// <summary>
		/// Width of the screen in pixels.
		/// </summary>
		public static int getWidth()
		{
			return Screen.PrimaryScreen.Bounds.Width;
		}

		/// <summary>
		/// Scales the position and size of every control inside the container, children
		/// included, from 96 dpi pixels to the screen's.
		/// </summary>
		public static void AdjustAllControls(Control container)
		{
			float r = getRatio();
			if (r == 1f)
				return;
			foreach (Control c in container.Controls)
			{
				c.Bounds = new Rectangle((int)(c.Left * r), (int)(c.Top * r), (int)(c.Width * r), (int)(c.Height * r));
				AdjustAllControls(c);
			}
		}
	}
}
