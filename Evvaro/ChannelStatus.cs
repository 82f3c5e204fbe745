/*
 * Declares the three channel refresh states and two delegates that take a channel ID.
 */
using DownloadManager;

namespace Evvaro
{
	public enum ChannelStatus
	{
		Fresh,
		Refreshing,
		Outdated
	}
	public delegate void ChannelStatusChangedHandler (int channelID);
	public delegate void channelEventHandler(int channelID);
}
