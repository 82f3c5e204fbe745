/*
 * Checks the free-space threshold that gates downloads on the disk holding the download working
 * folder. It covers the range checks on the threshold and that the value survives a save and
 * reload. The original threshold is restored in the finally block.
 */
using System;
using System.IO;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	[Collection("disk space")]
	public class DiskSpaceTests
	{
		[Fact]
		public void DownloadStartsOnlyWhileThePercentageToKeepFreeIsLeft()
		{
			string working = ConfigManager.getInstance().getDownloadConfig().workingFolder;
			DriveInfo drive = null;
			// The drive chosen is the one with the longest root that prefixes the working folder,
			// so a nested mount wins over the drive it sits on.
			foreach (DriveInfo mounted in DriveInfo.GetDrives())
				if (working.StartsWith(mounted.RootDirectory.FullName) && (drive == null || mounted.RootDirectory.FullName.Length > drive.RootDirectory.FullName.Length))
					drive = mounted;
			DiskSpaceManager space = DiskSpaceManager.getInstance();
			int kept = space.PercentToKeepFree;
			try
			{
				// The working folder need not exist yet: its disk answers.
				int left = space.getPercentSpaceLeft();
				// One point of slack either way allows for free space changing between the two
				// readings; for example, 40% free accepts 39 to 41.
				Assert.InRange(left, drive.AvailableFreeSpace * 100 / drive.TotalSize - 1, drive.AvailableFreeSpace * 100 / drive.TotalSize + 1);
				space.PercentToKeepFree = left;
				Assert.True(space.canStartDownload());
				// The threshold is inclusive: downloads may start when exactly the required
				// percentage is left, but not when one more is required.
				space.PercentToKeepFree = left + 1;
				Assert.False(space.canStartDownload());
				Assert.ThrowsAny<Exception>(delegate { space.PercentToKeepFree = 101; });
				Assert.ThrowsAny<Exception>(delegate { space.PercentToKeepFree = -1; });

				TestSupport.saved();
				DiskSpaceManager.Reload();
				Assert.Equal(left + 1, DiskSpaceManager.getInstance().PercentToKeepFree);
				Assert.True(File.Exists(TestSupport.userFile("usermanager.bin")));
			}
			finally
			{
				DiskSpaceManager.getInstance().PercentToKeepFree = kept;
				TestSupport.saved();
			}
		}
	}
}
