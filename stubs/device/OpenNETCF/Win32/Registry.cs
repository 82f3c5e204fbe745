// Stand-in for OpenNETCF.Win32.Registry (OpenNETCF Smart Device Framework), the device registry's
// root keys. Here the registry lives in memory for the life of the process: what is written is
// read back, and a key that was never created does not exist.
using System;

namespace OpenNETCF.Win32
{
	public class Registry
	{
		private Registry()
		{
		}

		/// <summary>
		/// HKEY_LOCAL_MACHINE.
		/// </summary>
		public static readonly RegistryKey LocalMachine = new RegistryKey("HKEY_LOCAL_MACHINE");

		/// <summary>
		/// HKEY_CURRENT_USER.
		/// </summary>
		public static readonly RegistryKey CurrentUser = new RegistryKey("HKEY_CURRENT_USER");
	}
}
