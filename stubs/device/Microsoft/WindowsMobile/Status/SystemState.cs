// Stand-in for Microsoft.WindowsMobile.Status.SystemState (Windows Mobile 5 managed API), which
// reports the device's connections and raises Changed when a watched one changes. Here the
// connections are this machine's interfaces as OpenNETCF.Net.Networking lists them: tunnels count
// as VPN, PPP links as modem, mobile broadband as cellular, and every other interface as network.
// The desktop has no Bluetooth, desktop pass-through, proxy or unknown connections and no cradle.
using System;
using System.Net.NetworkInformation;

namespace Microsoft.WindowsMobile.Status
{
	public class SystemState
	{
		private SystemProperty property;
		private object lastValue;
		private ChangeEventHandler changed;

		/// <summary>
		/// Watches property; Changed is raised when its value changes.
		/// </summary>
		public SystemState(SystemProperty property)
		{
			this.property = property;
			this.lastValue = getValue(property);
		}

		/// <summary>
		/// Raised, on a background thread, when the watched state takes a new value.
		/// </summary>
		public event ChangeEventHandler Changed
		{
			add
			{
				lock (this)
				{
					if (changed == null)
					{
						NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(networkChanged);
						NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(networkAvailabilityChanged);
					}
					changed = (ChangeEventHandler)Delegate.Combine(changed, value);
				}
			}
			remove
			{
				lock (this)
				{
					changed = (ChangeEventHandler)Delegate.Remove(changed, value);
					if (changed == null)
					{
						NetworkChange.NetworkAddressChanged -= new NetworkAddressChangedEventHandler(networkChanged);
						NetworkChange.NetworkAvailabilityChanged -= new NetworkAvailabilityChangedEventHandler(networkAvailabilityChanged);
					}
				}
			}
		}

		public static int ConnectionsBluetoothCount
		{
			get { return 0; }
		}

		public static int ConnectionsCellularCount
		{
			get { return countConnections(SystemProperty.ConnectionsCellularCount); }
		}

		public static int ConnectionsDesktopCount
		{
			get { return 0; }
		}

		public static int ConnectionsModemCount
		{
			get { return countConnections(SystemProperty.ConnectionsModemCount); }
		}

		public static int ConnectionsNetworkCount
		{
			get { return countConnections(SystemProperty.ConnectionsNetworkCount); }
		}

		public static int ConnectionsProxyCount
		{
			get { return 0; }
		}

		public static int ConnectionsUnknownCount
		{
			get { return 0; }
		}

		public static int ConnectionsVpnCount
		{
			get { return countConnections(SystemProperty.ConnectionsVpnCount); }
		}

		public static bool CradlePresent
		{
			get { return false; }
		}

		/// <summary>
		/// The connected interfaces of the kind the property counts. Wide-area links are the
		/// cellular and modem ones.
		/// </summary>
		private static int countConnections(SystemProperty kind)
		{
			NetworkInterface[] interfaces = OpenNETCF.Net.Networking.getConnectedInterfaces();
			int count = 0;
			for (int i = 0; i < interfaces.Length; i++)
			{
				SystemProperty interfaceKind;
				switch (interfaces[i].NetworkInterfaceType)
				{
					case NetworkInterfaceType.Tunnel:
						interfaceKind = SystemProperty.ConnectionsVpnCount;
						break;
					case NetworkInterfaceType.Ppp:
						interfaceKind = SystemProperty.ConnectionsModemCount;
						break;
					case NetworkInterfaceType.Wwanpp:
					case NetworkInterfaceType.Wwanpp2:
						interfaceKind = SystemProperty.ConnectionsCellularCount;
						break;
					default:
						interfaceKind = SystemProperty.ConnectionsNetworkCount;
						break;
				}
				if (interfaceKind == kind)
					count++;
				else if (kind == SystemProperty.ConnectionsWanCount && (interfaceKind == SystemProperty.ConnectionsCellularCount || interfaceKind == SystemProperty.ConnectionsModemCount))
					count++;
			}
			return count;
		}

		private static object getValue(SystemProperty property)
		{
			switch (property)
			{
				case SystemProperty.ConnectionsBluetoothCount:
					return ConnectionsBluetoothCount;
				case SystemProperty.ConnectionsDesktopCount:
					return ConnectionsDesktopCount;
				case SystemProperty.ConnectionsProxyCount:
					return ConnectionsProxyCount;
				case SystemProperty.ConnectionsUnknownCount:
					return ConnectionsUnknownCount;
				case SystemProperty.CradlePresent:
					return CradlePresent;
			}
			return countConnections(property);
		}

		private void networkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
		{
			networkChanged(sender, e);
		}

		/// <summary>
		/// An interface or address changed: raises Changed when the watched value is now
		/// different.
		/// </summary>
		private void networkChanged(object sender, EventArgs e)
		{
			object newValue = getValue(property);
			ChangeEventHandler handler;
			lock (this)
			{
				if (newValue.Equals(lastValue))
					return;
				lastValue = newValue;
				handler = changed;
			}
			if (handler != null)
				handler(this, new ChangeEventArgs());
		}
	}
}
