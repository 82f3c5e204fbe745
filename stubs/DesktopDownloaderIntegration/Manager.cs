// Stand-in for DesktopDownloaderIntegration, the desktop downloader host program that could take
// image downloads off the device. There is none here: it reports no free spot and no download.
using System;

namespace DesktopDownloaderIntegration
{
	public class Manager
	{
		private static Manager instance;

		private Manager()
		{
		}

		public static Manager getInstance()
		{
			if (instance == null)
				instance = new Manager();
			return instance;
		}

		public int getNbEmptySpot()
		{
			return 0;
		}

		public bool isDownloading()
		{
			return false;
		}

		public void setCurrentDownload(DownloadManager.Image image, string url, string directory)
		{
		}
	}

	/// <summary>
	/// Tells where the desktop downloader put a finished file.
	/// </summary>
	public class DesktopDownloadEventArgs : EventArgs
	{
		private string path;

		public DesktopDownloadEventArgs(string path)
		{
			this.path = path;
		}

		public string getPath()
		{
			return path;
		}
	}
}
