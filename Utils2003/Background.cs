using System;
using System.IO;
using System.Runtime.InteropServices;
using OpenNETCF.Win32;

namespace Utils2003
{
	/// <summary>
	/// Sets a picture as the Today screen background.
	/// </summary>
	public class Background
	{
		[DllImport("coredll.dll")]
		public static extern int SendMessage(IntPtr hwnd, uint msg, uint wParam, uint lParam );

		private Background()
		{
		}

		/// <summary>
		/// Every file of the windows folder starting with "stwater" is overwritten with the
		/// picture; if none exists, one is created with the picture's extension, e.g.
		/// windows\stwater.jpg. The Today settings are then told to use it.
		/// </summary>
		public static void setImageAsBackground(string imagePath)
		{
			string windows = Path.Combine(Utils.SoftwareInfos.getApplicationRunningPath(), "windows");
			Directory.CreateDirectory(windows);
			string[] backgroundFile = Directory.GetFiles(windows, "stwater*");
			for (int i = 0; i < backgroundFile.Length; i++)
			{
				File.Copy(imagePath, backgroundFile[i], true);
			}
			if (backgroundFile.Length == 0)
			{
				File.Copy(imagePath, Path.Combine(windows, "stwater" + Path.GetExtension(imagePath)));
			}
			RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"software\microsoft\today");
			regKey.SetValue("UseStartImage", "1");
			regKey.SetValue("Wall", "Evvaro");
			regKey.Close();
			SendMessage(new IntPtr(65535), 0x001A, 0xF2, 0);
			SendMessage(new IntPtr(65535), 0x001A, 0xF2, 0);
		}
	}
}
