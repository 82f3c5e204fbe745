/*
 * Runs folder work against the shared server. Each test signs up an account and creates a channel
 * on the server through WebServiceManager. It then checks FolderController's local tree, read
 * after its Sync, against the server's own folder list. One test builds, renames and deletes a
 * small folder tree and moves the channel through it; the other fills the temporary folder from
 * each Discover list.
 */
using System;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	/// <summary>
	/// xUnit runs the classes of one collection one after another, so these tests never overlap on
	/// the shared server or the singleton controllers.
	/// </summary>
	[Collection("server")]
	public class FolderJobTests
	{
		private ServerFixture server;

		public FolderJobTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void CreateRenameAndDeleteFoldersAndMoveAChannel()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			FolderController folders = FolderController.getInstance();
			int userID = UserManager.getInstance().UserID;
			int root = folders.getRootFolder();
			int channel = WebServiceManager.createChannel(userID, ServerJobs.writeFeed(server, "", ""), "Moved", 5, true, false);
			// Both syncs bring the channel made on the server into the local tree, in the root
			// folder, before any folder exists.
			channels.forceSyncMyHub(false);
			folders.Sync();

			Assert.True(folders.createFolder(root, "Work"));
			int work = folders.getFolderSubFolders(root)[0];
			Assert.True(folders.createFolder(work, "Old"));
			int old = folders.getFolderSubFolders(work)[0];
			folders.renameFolder(work, "Office");
			// The full title is built from the parents' current names, so the rename shows in the
			// child's path.
			Assert.Equal("\\Office\\Old", folders.getFullFolderTitle(old));
			Assert.Equal("Office", WebServiceManager.getInstance().getFolders(userID).subFoldersList[0].Name);

			// Moves as the table of contents does: out of the source folder, into the target.
			WebServiceManager.addChannelToFolder(channel, old);
			// The static web-service calls change only the server; the folder lists below are read
			// after Sync.
			folders.Sync();
			Assert.Equal(new int[] { channel }, folders.getFolderChannels(old));
			Assert.Empty(folders.getFolderChannels(root));
			WebServiceManager.getInstance().deleteChannelFromFolder(channel, old);
			WebServiceManager.addChannelToFolder(channel, work);
			folders.Sync();
			Assert.Equal(new int[] { channel }, folders.getFolderChannels(work));
			Assert.Empty(folders.getFolderChannels(old));

			// No Sync follows: the controller updates its own tree, dropping the subfolder with it
			// and putting the channel back in the root.
			folders.deleteFolder(work);
			Assert.Empty(folders.getFolderSubFolders(root));
			Assert.Empty(WebServiceManager.getInstance().getFolders(userID).subFoldersList);
			Assert.Equal(new int[] { channel }, folders.getFolderChannels(root));
		}

		[Fact]
		public void DiscoverListsFillTheTemporaryFolder()
		{
			ServerJobs.signUp(ServerJobs.newName("reader"));
			FolderController folders = FolderController.getInstance();
			string name = ServerJobs.newName("Listed");
			int id = WebServiceManager.createChannel(UserManager.getInstance().UserID, ServerJobs.writeFeed(server, "", ""), name, 5, true, false);

			int newest = folders.setTemporaryFolderAsNewestChannels();
			Assert.True(folders.isFolderTemporary(newest));
			Assert.Equal(id, folders.getFolderChannels(newest)[0]);
			Assert.Equal(name, folders.getTemporaryFolderChannelName(id));
			Assert.Equal(new int[] { id }, folders.getFolderChannels(folders.setTemporaryFolderAsSearch(name)));
			Assert.Contains(id, folders.getFolderChannels(folders.setTemporaryFolderAsMostPopularChannels()));
			Assert.Contains(id, folders.getFolderChannels(folders.setTemporaryFolderAsSuggestedChannels()));
		}
	}
}
