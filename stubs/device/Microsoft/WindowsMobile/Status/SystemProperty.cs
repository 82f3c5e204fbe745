// Stand-in for Microsoft.WindowsMobile.Status.SystemProperty (Windows Mobile 5 managed API): the
// system states a SystemState can watch. Only the connection states are used.
using System;

namespace Microsoft.WindowsMobile.Status
{
	public enum SystemProperty
	{
		ConnectionsBluetoothCount,
		ConnectionsCellularCount,
		ConnectionsDesktopCount,
		ConnectionsModemCount,
		ConnectionsNetworkCount,
		ConnectionsProxyCount,
		ConnectionsUnknownCount,
		ConnectionsVpnCount,
		ConnectionsWanCount,
		CradlePresent
	}
}
