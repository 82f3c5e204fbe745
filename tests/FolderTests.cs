/*
 * Checks folder handling that needs no folder service. With the shared server stopped, a tree is
 * built in a FolderManager, saved to the user's foldermanager.bin and reloaded by
 * FolderController. The test walks that tree and moves a channel. It shows that folder changes
 * needing the service fail and leave the tree alone, then reloads again to see the move kept. A
 * finally block restarts the server for the rest of the collection, and the last test works on a
 * lone FolderManager's temporary folder.
 */
using System;
using System.IO;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class FolderTests
	{
		/// <summary>
		/// Makes a subfolder the way a sync does: built with the parent's ID, given its own ID and
		/// name, then hung under the parent and returned so deeper levels can follow.
		/// </summary>
		private static Folder addFolder(Folder parent, int id, string name)
		{
			Folder folder = new Folder(parent.FolderID);
			folder.FolderID = id;
			folder.Name = name;
			parent.addSubfolder(folder);
			return folder;
		}

		private ServerFixture server;

		public FolderTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void FoldersAreReadBackAndChannelsMovedWhileTheServiceIsAway()
		{
			server.stop();
			try
			{
				checkFoldersWithoutTheService();
			}
			finally
			{
				server.start("2.2.0");
			}
		}

		private void checkFoldersWithoutTheService()
		{
			// Creating a folder syncs, which asks the ConnectionManager.
			TestSupport.allowConnections();
			// The tree as a sync with the folder service leaves it.
			FolderManager synced = new FolderManager();
			Folder news = addFolder(synced.getRootFolder(), 101, "News");
			addFolder(news, 103, "Local");
			addFolder(synced.getRootFolder(), 102, "Sport");
			synced.addChannel(101, 7);
			// This manager is separate from the controller; its tree reaches the controller only
			// through the saved file that Reload reads.
			TestSupport.saved();
			Assert.True(File.Exists(TestSupport.userFile("foldermanager.bin")));
			FolderController folders = FolderController.getInstance();
			folders.Reload();
			int root = folders.getRootFolder();

			Assert.Equal(new int[] { 101, 102 }, folders.getFolderSubFolders(root));
			// The walk is depth first and wraps: root, News (101), its child Local (103), Sport
			// (102), then back to the root.
			Assert.Equal(101, folders.getNextFolder(root));
			Assert.Equal(103, folders.getNextFolder(101));
			Assert.Equal(102, folders.getNextFolder(103));
			Assert.Equal(root, folders.getNextFolder(102));
			Assert.Equal(103, folders.getPreviousFolder(102));
			Assert.Equal(101, folders.getPreviousFolder(103));
			Assert.Equal("\\News\\Local", folders.getFullFolderTitle(103));

			// Moving a channel, as the folder editor does.
			folders.removeChannelFromAllFolders(7);
			Assert.True(folders.addChannelToFolder(102, 7));
			// Channel 7 already sits in Sport and stays there; only 9, in no folder, is added to
			// the root.
			folders.AddNonReferencedChannelsToRoot(new int[] { 7, 9 });
			Assert.Equal(102, folders.getContainingFolder(7));
			Assert.Empty(folders.getFolderChannels(101));
			Assert.Equal(new int[] { 9 }, folders.getFolderChannels(root));

			// Without the folder service nothing changes.
			Assert.False(folders.createFolder(101, "Weather"));
			Assert.ThrowsAny<Exception>(delegate { folders.renameFolder(102, "Games"); });
			Assert.ThrowsAny<Exception>(delegate { folders.deleteFolder(103); });
			Assert.Equal(new int[] { 103 }, folders.getFolderSubFolders(101));
			Assert.Equal("\\Sport", folders.getFolderTitle(102));

			folders.save();
			TestSupport.saved();
			folders.Reload();
			Assert.Equal(102, folders.getContainingFolder(7));
			Assert.Equal(root, folders.getContainingFolder(9));
			Assert.Equal(new int[] { 103 }, folders.getFolderSubFolders(101));
		}

		[Fact]
		public void TemporaryFolderListsItsChannelsWithoutWrappingAround()
		{
			FolderManager folders = new FolderManager();
			int temporary = folders.setTemporaryFolder("Newest channels", new string[] { "Eleven", "Twelve" }, new int[] { 11, 12 });

			Assert.True(folders.isFolderTemporary(temporary));
			Assert.False(folders.isFolderTemporary(folders.getRootFolder().FolderID));
			Assert.Equal(12, folders.getTemporaryFolderNextChannel(11));
			Assert.Equal(12, folders.getTemporaryFolderNextChannel(12));
			Assert.Equal(11, folders.getTemporaryFolderPreviousChannel(12));
			Assert.Equal(11, folders.getTemporaryFolderPreviousChannel(11));
			Assert.Equal("Twelve", folders.getTemporaryChannelName(12));
			Assert.Equal(temporary, folders.getNextFolder(temporary));
			Assert.Equal("Newest channels", folders.getFullFolderName(temporary));
			Assert.ThrowsAny<Exception>(delegate { folders.setTemporaryFolder("Broken", new string[] { "One" }, new int[0]); });
		}
	}
}
