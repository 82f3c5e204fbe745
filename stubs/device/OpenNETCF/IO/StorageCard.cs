// Stand-in for OpenNETCF.IO.StorageCard (OpenNETCF Smart Device Framework), the device's storage
// cards and the free space of a folder. The desktop has no storage cards; the free space is that
// of the file system holding the path.
using System;
using System.IO;

namespace OpenNETCF.IO
{
	public class StorageCard
	{
		private StorageCard()
		{
		}

		/// <summary>
		/// Names of the storage cards: none here.
		/// </summary>
		public static string[] GetStorageCardNames()
		{
			return new string[0];
		}

		/// <summary>
		/// Free space of the file system that holds path: the mounted drive whose root is the
		/// longest start of the full path.
		/// </summary>
		public static DiskFreeSpace GetDiskFreeSpace(string path)
		{
			string fullPath = Path.GetFullPath(path);
			DriveInfo[] drives = DriveInfo.GetDrives();
			DriveInfo best = null;
			for (int i = 0; i < drives.Length; i++)
			{
				string root = drives[i].RootDirectory.FullName;
				if (!fullPath.StartsWith(root, StringComparison.Ordinal))
					continue;
				// "/data" holds "/data/x" but not "/database".
				if (fullPath.Length > root.Length && !root.EndsWith(Path.DirectorySeparatorChar.ToString()) && fullPath[root.Length] != Path.DirectorySeparatorChar)
					continue;
				if (best == null || root.Length > best.RootDirectory.FullName.Length)
					best = drives[i];
			}
			if (best == null)
				throw new DirectoryNotFoundException("No drive holds " + path + ".");
			return new DiskFreeSpace(best.AvailableFreeSpace);
		}
	}
}
