// Stand-in for OpenNETCF.Net.Networking (OpenNETCF Smart Device Framework), which lists the
// device's network adapters. Here it lists this machine's interfaces that are up and have an IPv4
// address, loopback left out; when no other interface is up, the loopback interface is the one
// link, since a server on this machine is still reachable through it.
using System;
using System.Collections;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace OpenNETCF.Net
{
	public class Networking
	{
		private Networking()
		{
		}

		/// <summary>
		/// The connected adapters, each with its name and IPv4 address.
		/// </summary>
		public static AdapterCollection GetAdapters()
		{
			NetworkInterface[] interfaces = getConnectedInterfaces();
			AdapterCollection adapters = new AdapterCollection();
			for (int i = 0; i < interfaces.Length; i++)
				adapters.add(new Adapter(interfaces[i].Name, getIPv4Address(interfaces[i])));
			return adapters;
		}

		/// <summary>
		/// The interfaces that are up (or report no state, as loopback and tunnels do on Linux)
		/// and have an IPv4 address, loopback excepted; only the loopback interface when no
		/// other qualifies.
		/// </summary>
		internal static NetworkInterface[] getConnectedInterfaces()
		{
			ArrayList connected = new ArrayList();
			ArrayList loopback = new ArrayList();
			NetworkInterface[] all = NetworkInterface.GetAllNetworkInterfaces();
			for (int i = 0; i < all.Length; i++)
			{
				NetworkInterface ni = all[i];
				if (ni.OperationalStatus != OperationalStatus.Up && ni.OperationalStatus != OperationalStatus.Unknown)
					continue;
				if (getIPv4Address(ni) == null)
					continue;
				if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
					loopback.Add(ni);
				else
					connected.Add(ni);
			}
			if (connected.Count == 0)
				connected = loopback;
			return (NetworkInterface[])connected.ToArray(typeof(NetworkInterface));
		}

		/// <summary>
		/// The first IPv4 address of the interface, or null.
		/// </summary>
		private static string getIPv4Address(NetworkInterface ni)
		{
			UnicastIPAddressInformationCollection addresses = ni.GetIPProperties().UnicastAddresses;
			for (int i = 0; i < addresses.Count; i++)
			{
				if (addresses[i].Address.AddressFamily == AddressFamily.InterNetwork)
					return addresses[i].Address.ToString();
			}
			return null;
		}
	}
}
