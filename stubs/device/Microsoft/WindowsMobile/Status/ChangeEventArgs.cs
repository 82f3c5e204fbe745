// Stand-in for Microsoft.WindowsMobile.Status.ChangeEventArgs and ChangeEventHandler (Windows
// Mobile 5 managed API): the Changed event of a SystemState.
using System;

namespace Microsoft.WindowsMobile.Status
{
	public delegate void ChangeEventHandler(object sender, ChangeEventArgs args);

	public class ChangeEventArgs : EventArgs
	{
		public ChangeEventArgs()
		{
		}
	}
}
