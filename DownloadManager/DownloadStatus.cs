/*
 * Tracks an item's download state; Image stores it as an int.
 */
namespace DownloadManager
{
	public enum DownloadStatus : int
	{
		NotDownloaded=0,
		CurrentlyDownloading=1,
		Downloaded=2,
		Failed=3,
	}
}
