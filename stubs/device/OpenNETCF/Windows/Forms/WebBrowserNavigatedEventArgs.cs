// Stand-in for OpenNETCF.Windows.Forms.WebBrowserNavigatedEventArgs and
// WebBrowserNavigatedEventHandler (OpenNETCF Smart Device Framework): the Navigated event of the
// WebBrowser stand-in, raised when a page has been loaded.
using System;

namespace OpenNETCF.Windows.Forms
{
	public delegate void WebBrowserNavigatedEventHandler(object sender, WebBrowserNavigatedEventArgs e);

	public class WebBrowserNavigatedEventArgs : EventArgs
	{
		public WebBrowserNavigatedEventArgs()
		{
		}
	}
}
