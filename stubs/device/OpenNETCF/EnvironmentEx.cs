// Stand-in for OpenNETCF.EnvironmentEx (OpenNETCF Smart Device Framework), which reports the
// Windows Mobile platform the program runs on. Here the program runs as a Pocket PC.
using System;

namespace OpenNETCF
{
	public class EnvironmentEx
	{
		private EnvironmentEx()
		{
		}

		/// <summary>
		/// "PocketPC" for a touch-screen device, "Smartphone" for one without.
		/// </summary>
		public static string PlatformName
		{
			get { return "PocketPC"; }
		}

		/// <summary>
		/// The Windows CE version under the platform (Windows Mobile 6 runs on CE 5.2).
		/// </summary>
		public static OperatingSystem OSVersion
		{
			get { return new OperatingSystem(PlatformID.WinCE, new Version(5, 2)); }
		}
	}
}
