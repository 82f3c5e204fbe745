// Stand-in for OpenNETCF.IO.DiskFreeSpace (OpenNETCF Smart Device Framework), the free space
// StorageCard.GetDiskFreeSpace reports.
using System;

namespace OpenNETCF.IO
{
	public class DiskFreeSpace
	{
		private long freeBytesAvailable;

		internal DiskFreeSpace(long freeBytesAvailable)
		{
			this.freeBytesAvailable = freeBytesAvailable;
		}

		/// <summary>
		/// Bytes free for this user on the file system.
		/// </summary>
		public long FreeBytesAvailable
		{
			get { return freeBytesAvailable; }
		}
	}
}
