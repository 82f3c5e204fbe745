// Stand-in for OpenNETCF.Windows.Forms.IMessageFilter (OpenNETCF Smart Device Framework): a
// filter that ApplicationEx asks about each message before it is dispatched.
using System;

namespace OpenNETCF.Windows.Forms
{
	public interface IMessageFilter
	{
		/// <summary>
		/// Returns true to drop the message, false to let it reach its window.
		/// </summary>
		bool PreFilterMessage(ref Microsoft.WindowsCE.Forms.Message m);
	}
}
