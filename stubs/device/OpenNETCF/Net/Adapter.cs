// Stand-in for OpenNETCF.Net.Adapter (OpenNETCF Smart Device Framework), one network adapter: its
// name and its current IPv4 address.
using System;

namespace OpenNETCF.Net
{
	public class Adapter
	{
		private string name;
		private string currentIpAddress;

		internal Adapter(string name, string currentIpAddress)
		{
			this.name = name;
			this.currentIpAddress = currentIpAddress;
		}

		/// <summary>
		/// The interface's name, e.g. "eth0".
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The IPv4 address in dotted form; "0.0.0.0" when the adapter has none.
		/// </summary>
		public string CurrentIpAddress
		{
			get
			{
				if (currentIpAddress == null)
					return "0.0.0.0";
				return currentIpAddress;
			}
		}
	}
}
