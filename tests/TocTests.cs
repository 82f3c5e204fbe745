using System;
using System.IO;
using System.Windows.Forms;
using Evvaro;
using GUILibrary;
using Xunit;

namespace EvvaroTests
{
	/// <summary>
	/// The commands of My Hub's tree, run from the Editor menu as the main window offers them.
	/// </summary>
	[Collection("server")]
	public class TocTests : IDisposable
	{
		/// <summary>
		/// The shared fixture; its StaticFolder and Url serve the enclosure files that the feeds
		/// point at.
		/// </summary>
		private ServerFixture server;
		/// <summary>
		/// The current host; the export test replaces it partway through, and Dispose closes
		/// whichever one is left.
		/// </summary>
		private ViewHost host;

		public TocTests(ServerFixture server)
		{
			this.server = server;
		}

		public void Dispose()
		{
			if (host != null)
				host.Dispose();
		}

		[Fact]
		public void ExportMyHubToAFileAndImportItIntoAnotherAccount()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			// Read after signUp, so this is the ID of the newly created user.
			int userID = UserManager.getInstance().UserID;
			int alpha = WebServiceManager.createChannel(userID, ServerJobs.writeFeed(server, "", ""), "Alpha", 5, true, false);
			int beta = WebServiceManager.createChannel(userID, ServerJobs.writeFeed(server, "", ""), "Beta", 5, true, false);
			WebServiceManager.getInstance().createFolder(userID, -1, "News");
			// Index 0 is the only folder the new user has, the News folder just created.
			WebServiceManager.addChannelToFolder(beta, WebServiceManager.getInstance().getFolders(userID).subFoldersList[0].ID);
			// The hub sync and then the folder sync bring the server's channels and folders into
			// the program before any tree is built.
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			// The folder dialog here reaches the user's own folders only.
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ServerJobs.newName("opml"));
			Directory.CreateDirectory(folder);
			try
			{
				host = new ViewHost(channels);
				// The folder dialog gets the test folder; the file name dialog is accepted as
				// shown, and that name is evvaro.opml, the file read below.
				host.expect("DialogForm", delegate(Form dialog) { ViewHost.chooseFolder(dialog, folder); ViewHost.press(dialog, "OK"); });
				host.expect("EnterFilename", delegate(Form dialog) { ViewHost.press(dialog, "OK"); });
				host.run("Export OPML");
				string opml = File.ReadAllText(Path.Combine(folder, "evvaro.opml"));
				// Beta is nested in the News outline, with lines joined by CRLF, while Alpha sits
				// at the top level.
				Assert.Contains("<outline text=\"News\">\r\n<outline text=\"Beta\" type=\"link\" url=\"http://www.feeds.example/c/" + beta + "/rss\" />\r\n</outline>", opml);
				Assert.Contains("<outline text=\"Alpha\" type=\"link\" url=\"http://www.feeds.example/c/" + alpha + "/rss\" />", opml);
				host.done();
				host.Dispose();

				// A second sign-up makes another user current, so the import goes into a hub that
				// has no channels yet.
				host = new ViewHost(ServerJobs.signUp(ServerJobs.newName("friend")));
				host.expect("DialogForm", delegate(Form dialog) { ViewHost.typeFile(dialog, Path.Combine(folder, "evvaro.opml")); ViewHost.press(dialog, "Open"); });
				// Answers the result message box; its text is collected in host.messages and
				// checked below.
				host.expectBox("OK");
				host.run("Import OPML from File");
				Assert.Equal(new string[] { "2 channels created." }, (string[])host.messages.ToArray(typeof(string)));
				// Node texts start with one space for each level below the root, and folder names
				// start with a backslash.
				Assert.Contains(" Alpha", host.tocNodes());
				Assert.Contains(" Beta", host.tocNodes());
				host.done();
			}
			finally
			{
				// In finally so the folder under the user's Personal folder is removed even when
				// an assertion fails.
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void EnclosuresAutoRefreshAndSettingsOfAChannel()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			string items = "";
			for (int i = 1; i <= 2; i++)
			{
				string clip = ServerJobs.newName("clip") + ".mp3";
				File.WriteAllBytes(Path.Combine(server.StaticFolder, clip), new byte[1000]);
				items += "<item><title>Clip " + i + "</title><guid>" + clip + "</guid><pubDate>Mon, 0" + i + " Jan 2024 10:00:00 GMT</pubDate><enclosure url=\"" + server.Url(clip) + "\" length=\"1000\" type=\"audio/mpeg\"/></item>";
			}
			int id = WebServiceManager.createChannel(UserManager.getInstance().UserID, ServerJobs.writeFeed(server, "", items), "Casts", 5, true, false);
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			Channel channel = ChannelManager.getInstance().getChannel(id);
			// Kept to compare with the refresh interval that the settings dialog shows later.
			int refresh = channel.RefreshInterval;
			// Set to 0 so that this refresh downloads no enclosures before the tree's commands
			// choose how many.
			ChannelManager.getInstance().setChannelPodcastToDownload(id, 0);
			ChannelManager.getInstance().refreshChannel(id);
			host = new ViewHost(channels);
			// The first node is My Channels, so one Down selects the channel.
			host.keys(MoveDirection.Down);

			host.run("One");
			Assert.True(host.isChecked("One"));
			// downloaded waits about 20 s at most for the expected count.
			Assert.Equal(1, downloaded(channels, id, 1));
			host.run("All");
			Assert.True(host.isChecked("All"));
			Assert.Equal(2, downloaded(channels, id, 2));
			host.run("None");
			Assert.True(host.isChecked("None"));
			Assert.Equal(0, channel.PodcastToDownload);

			host.run("Turn Auto Refresh Off");
			Assert.False(channel.AllowAutomaticDownload);
			// The tree is refilled and starts again on its first node.
			host.keys(MoveDirection.Down);
			host.run("Turn Auto Refresh On");
			Assert.True(channel.AllowAutomaticDownload);
			host.keys(MoveDirection.Down);

			// The settings show the channel's own values and keep them.
			string[] shown = new string[3];
			// Starts as '\0', so the check below fails if the dialog handler never ran.
			char masked = '\0';
			host.expect("ChannelSettings", delegate(Form dialog)
			{
				// Box 0 holds the items to keep, box 1 the enclosures to download and box 2 the
				// refresh interval, as the expected values 5, 0 and refresh show.
				for (int i = 0; i < 3; i++)
					shown[i] = ViewHost.boxes(dialog)[i].Text;
				masked = ViewHost.boxes(dialog)[4].PasswordChar;
				ViewHost.press(dialog, "Done");
			});
			host.run("Edit Channel");
			Assert.Equal(new string[] { "5", "0", refresh.ToString() }, shown);
			Assert.Equal('*', masked);
			Assert.Equal(5, channel.ItemToKeep);
			Assert.Equal(refresh, channel.RefreshInterval);
			// The item count is changed there, the enclosures to download from Advanced.
			host.expect("ChannelSettings", delegate(Form dialog) { ViewHost.boxes(dialog)[0].Text = "3"; ViewHost.press(dialog, "Done"); });
			host.run("Edit Channel");
			Assert.Equal(3, channel.ItemToKeep);
			// A hub sync must not put back the server's item count of 5.
			channels.forceSyncMyHub(false);
			Assert.Equal(3, channel.ItemToKeep);
			// Letters in a number box are shown as an error, and nothing of that form is kept.
			host.expect("ChannelSettings", delegate(Form dialog)
			{
				ViewHost.boxes(dialog)[0].Text = "4";
				ViewHost.boxes(dialog)[1].Text = "abc";
				ViewHost.press(dialog, "Done");
				// Done with letters only raises the error box (answered by expectBox), and Cancel
				// then closes the form, so the 4 in box 0 is dropped as well.
				ViewHost.press(dialog, "Cancel");
			});
			host.expectBox("OK");
			host.run("Edit Channel");
			Assert.Equal(3, ConfigManager.getInstance().getChannelsConfig().getChannel(id, null).getItemCount());
			// Advanced... opens the same settings form; setting box 1 to 1 makes One the checked
			// choice.
			host.expect("ChannelSettings", delegate(Form dialog) { ViewHost.boxes(dialog)[1].Text = "1"; ViewHost.press(dialog, "Done"); });
			host.run("Advanced...");
			Assert.True(host.isChecked("One"));
			host.done();
		}

		[Fact]
		public void ARefreshRateSetInAChannelsSettingsOutlivesTheNextSync()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			int id = WebServiceManager.createChannel(UserManager.getInstance().UserID, ServerJobs.writeFeed(server, "", ""), "Film Club", 5, true, false);
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			host = new ViewHost(channels);
			host.keys(MoveDirection.Down);
			// Box 2 is the refresh interval; the sync that follows must keep 90.
			host.expect("ChannelSettings", delegate(Form dialog) { ViewHost.boxes(dialog)[2].Text = "90"; ViewHost.press(dialog, "Done"); });
			host.run("Edit Channel");
			channels.forceSyncMyHub(false);
			Assert.Equal(90, channels.getChannelRefreshInterval(id));
			host.done();
		}

		[Fact]
		public void DeleteEndsTheSubscriptionOfAChannelOfMyChannels()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			int userID = UserManager.getInstance().UserID;
			WebServiceManager.createChannel(userID, ServerJobs.writeFeed(server, "", ""), "Gone", 5, true, false);
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			host = new ViewHost(channels);
			host.keys(MoveDirection.Down);
			host.expect("DeleteChannel", delegate(Form dialog) { ViewHost.press(dialog, "Delete"); });
			host.run("Delete");
			// Only the root is left in the tree, and the server no longer lists the subscription.
			Assert.Equal(new string[] { "\\My Channels" }, host.tocNodes());
			Assert.Empty(WebServiceManager.getSubscribedIDS(userID));
			// The next folder sync leaves it out.
			FolderController.getInstance().Sync();
			Assert.Empty(FolderController.getInstance().getFolderChannels(FolderController.getInstance().getRootFolder()));
			host.done();
		}

		/// <summary>
		/// Waits for the channel to hold that many downloaded enclosures; gives how many it holds.
		/// </summary>
		private static int downloaded(ChannelController channels, int id, int expected)
		{
			// Polls up to 100 times every 200 ms, about 20 s. An item counts as downloaded once
			// its podcast path no longer starts with http. The last count is returned, so a failed
			// assertion shows the real number.
			int count = 0;
			for (int i = 0; i < 100; i++)
			{
				count = 0;
				foreach (int item in channels.getItemIDList(id))
					if (!channels.getPodcastPath(id, item).StartsWith("http"))
						count++;
				if (count == expected)
					break;
				System.Threading.Thread.Sleep(200);
			}
			return count;
		}

		[Fact]
		public void RefreshAndMoveChannelsFromTheTree()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			int userID = UserManager.getInstance().UserID;
			int id = WebServiceManager.createChannel(userID, ServerJobs.writeFeed(server, "", "<item><title>Fresh</title><description>Fresh story</description></item>"), "Moved", 5, true, false);
			WebServiceManager.getInstance().createFolder(userID, -1, "News");
			int news = WebServiceManager.getInstance().getFolders(userID).subFoldersList[0].ID;
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			host = new ViewHost(channels);

			// Refresh all queues every channel for the refresh thread; the tree tells it.
			host.run("Refresh All Channels");
			// The refresh queue is listed by channel title.
			Assert.Equal(new string[] { "Moved" }, ChannelManager.getInstance().getRefreshQueueList());
			Assert.Equal(new string[] { "\\My Channels", " \\News", " (0/0) - Moved" }, host.tocNodes());

			// Two Downs pass News and select Moved, which is still directly under My Channels.
			host.keys(MoveDirection.Down, MoveDirection.Down);
			host.expect("SelectFolder", delegate(Form dialog) { ViewHost.select(dialog, "News"); ViewHost.press(dialog, "Select"); });
			host.run("Move Channel");
			Assert.Equal(new string[] { "\\My Channels", " \\News", "  Moved" }, host.tocNodes());
			// The server now lists the channel in the News folder.
			Assert.Equal(new int[] { id }, WebServiceManager.getInstance().getFolders(userID).subFoldersList[0].subChannelList);

			// Refresh now fetches the channel and opens it.
			host.keys(MoveDirection.Down, MoveDirection.Right, MoveDirection.Down);
			host.run("Refresh Now");
			// The refresh fetched the feed's single item.
			Assert.Equal(1, channels.getItemIDList(id).Length);
			// After the refresh the channel view shows the channel and the folder view shows its
			// folder.
			Assert.Equal("Moved", host.channelView().getTitle());
			Assert.Equal("News", host.folderView().getTitle());
			host.done();
		}
	}
}
