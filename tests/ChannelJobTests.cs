/*
 * Drives the client's channel, folder, media and billing jobs end to end against the shared test
 * server. Every test first calls ServerJobs.signUp, which logs out any current user, registers a
 * fresh account, and reloads and syncs the channel and folder controllers, so each test starts
 * with an empty hub. Feeds and media are written as files into the server's static folder and
 * subscribed to by address through WebServiceManager. Server state is then pulled into the client
 * with forceSyncMyHub, fastSync or Sync, and the controllers' answers are checked. Billing data is
 * seeded by editing the server's state file while the server is stopped.
 */
using System;
using System.IO;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class ChannelJobTests
	{
		private ServerFixture server;

		public ChannelJobTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void NoAccountModeRegistersOneTemporaryUser()
		{
			// A named account is signed up and then logged out, so no-user mode starts with nobody
			// logged in.
			ServerJobs.signUp(ServerJobs.newName("reader"));
			UserController controller = new UserController();
			controller.LogoutUser();

			UserManager users = UserManager.getInstance();
			// No-account mode must log in as a temporary user whose credentials the server accepts
			// but which is left out of the list of saved logins.
			users.activateNoUserMode();
			int id = users.UserID;
			Assert.NotEqual(-1, id);
			Assert.True(controller.isTemporaryUser());
			Assert.Equal(id, WebServiceManager.getInstance().getUserID(users.Username, users.Password));
			Assert.DoesNotContain(users.Username, controller.getAvailableLogin());

			// Logging out and entering the mode again must reuse the same temporary account
			// instead of registering a second one, so UserID is unchanged.
			controller.LogoutUser();
			users.activateNoUserMode();
			Assert.Equal(id, users.UserID);
		}

		[Fact]
		public void MyHubAndFoldersSyncFromTheServer()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			FolderController folders = FolderController.getInstance();
			int userID = UserManager.getInstance().UserID;
			// The number after the name is the count of items to keep; getChannelItemToKeep reads
			// it back below as 4.
			int first = WebServiceManager.createChannel(userID, ServerJobs.writeFeed(server, "", ""), "First", 4, true, false);
			int second = WebServiceManager.createChannel(userID, ServerJobs.writeFeed(server, "", ""), "Second", 5, true, false);
			WebServiceManager.getInstance().createFolder(userID, -1, "News");
			// The account is new, so the folder created under the root (-1) is the only subfolder
			// returned.
			int news = WebServiceManager.getInstance().getFolders(userID).subFoldersList[0].ID;
			WebServiceManager.addChannelToFolder(first, news);

			// The hub is synced before the folders; the channel left out of every folder then
			// shows up in the client's root folder.
			channels.forceSyncMyHub(false);
			folders.Sync();
			// The list is sorted before the comparison, and the expected array assumes the first
			// channel got the lower id.
			Assert.Equal(new int[] { first, second }, sorted(channels.getChannelIdList()));
			Assert.Equal("First", channels.getChannelName(first));
			Assert.Equal(4, channels.getChannelItemToKeep(first));
			Assert.Equal(new int[] { news }, folders.getFolderSubFolders(folders.getRootFolder()));
			// Folder titles are paths from the root with a leading backslash.
			Assert.Equal("\\News", folders.getFolderTitle(news));
			Assert.Equal(new int[] { first }, folders.getFolderChannels(news));
			Assert.Equal(new int[] { second }, folders.getFolderChannels(folders.getRootFolder()));

			// A channel dropped on the server leaves the hub with its downloaded files.
			ChannelManager.getInstance().refreshChannel(second);
			// The refresh puts the channel's folder on disk, and the deletion below must remove
			// that folder again.
			string secondFolder = ChannelManager.getInstance().getChannel(second).getFolder();
			Assert.True(Directory.Exists(secondFolder));
			WebServiceManager.getInstance().deleteChannel(second, userID);
			// A fast sync is enough to drop the channel that the server no longer lists.
			channels.fastSync();
			Assert.Equal(new int[] { first }, channels.getChannelIdList());
			Assert.False(Directory.Exists(secondFolder));
		}

		[Fact]
		public void RefreshSavesItemPagesAndDownloadsTheirImageAndEnclosure()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			// The media goes in its own random subfolder, so the feed's absolute addresses point
			// at files that only this test uses.
			string folder = ServerJobs.newName("media");
			Directory.CreateDirectory(Path.Combine(server.StaticFolder, folder));
			File.Copy(Path.Combine(server.ProgramFolder, "static/Error.png"), Path.Combine(server.StaticFolder, folder + "/picture.png"));
			// The 100000 bytes cycle through 0 to 255, so a truncated or reordered download fails
			// the byte comparison.
			byte[] clip = new byte[100000];
			for (int i = 0; i < clip.Length; i++)
				clip[i] = (byte)i;
			File.WriteAllBytes(Path.Combine(server.StaticFolder, folder + "/clip.mp3"), clip);
			// The first item's description holds an escaped img tag for the picture. The second
			// item carries the clip as an RSS enclosure whose declared length matches the file.
			string url = ServerJobs.writeFeed(server, folder,
				"<item><title>Picture</title><guid>p1</guid><pubDate>Mon, 01 Jan 2024 10:00:00 GMT</pubDate><description>&lt;p&gt;See &lt;img src=\"" + server.Url(folder + "/picture.png") + "\"&gt;&lt;/p&gt;</description></item>" +
				"<item><title>Clip</title><guid>c1</guid><pubDate>Tue, 02 Jan 2024 10:00:00 GMT</pubDate><description>Listen</description><enclosure url=\"" + server.Url(folder + "/clip.mp3") + "\" length=\"100000\" type=\"audio/mpeg\"/></item>");
			int id = WebServiceManager.createChannel(UserManager.getInstance().UserID, url, "Media", 5, true, false);
			channels.forceSyncMyHub(false);

			ChannelManager.getInstance().refreshChannel(id);
			int[] items = channels.getItemIDList(id);
			// The assertions rely on the picture item coming first and the clip second.
			Assert.Equal(2, items.Length);
			Assert.Equal("Picture", channels.getItemName(id, items[0]));
			Assert.Contains("Listen", File.ReadAllText(ChannelManager.getInstance().getItemPath(id, items[1])));
			string picturePage = ChannelManager.getInstance().getItemPath(id, items[0]);
			// Downloads run in the background. This loop polls every 200 ms, up to 100 times
			// (about 20 seconds), until the page no longer shows the wait-cursor placeholder and
			// the podcast path is no longer an http address.
			for (int i = 0; i < 100 && (File.ReadAllText(picturePage).IndexOf("cursor-wait.gif") != -1 || channels.getPodcastPath(id, items[1]).StartsWith("http")); i++)
				Thread.Sleep(200);
			Assert.Equal(clip, File.ReadAllBytes(channels.getPodcastPath(id, items[1])));
			Channel channel = ChannelManager.getInstance().getChannel(id);
			string image = channel.getItem(items[0]).getImages()[0].getFilePath();
			// The page must now reference the downloaded image by its local file path.
			Assert.Contains("src=\"" + image + "\"", File.ReadAllText(picturePage));
			// An item's files go with it.
			channel.deleteItem(items[0]);
			channel.deleteItem(items[1]);
			// Deleting both items must remove the image file and leave no subfolder beside the
			// item pages.
			Assert.False(File.Exists(image));
			Assert.Empty(Directory.GetDirectories(Path.GetDirectoryName(picturePage)));
		}

		[Fact]
		public void CreateAChannelFromAFeedAddress()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			// An address with no feed behind it gives an item count of 0 rather than an exception.
			Assert.Equal(0, WebServiceManager.getFeedInfo(server.Url("missing.rss")).nbOfItem);
			string url = ServerJobs.writeFeed(server, "", "<item><title>One</title></item><item><title>Two</title></item><item><title>Three</title></item>");
			FeedInfo info = WebServiceManager.getFeedInfo(url);
			Assert.Equal(3, info.nbOfItem);

			// The feed's item count, 3, is passed as the number to keep, which
			// getChannelItemToKeep later reports.
			int id = WebServiceManager.createChannel(UserManager.getInstance().UserID, url, info.name, info.nbOfItem, true, false);
			channels.fastSync();
			Assert.Equal(new int[] { id }, channels.getChannelIdList());
			// info.name is the feed's title, and writeFeed uses the file name as the title, hence
			// Path.GetFileName.
			Assert.Equal(Path.GetFileName(url), channels.getChannelName(id));
			Assert.Equal(3, channels.getChannelItemToKeep(id));
		}

		[Fact]
		public void ImportOpmlFromAnAddressSubscribesItsFeeds()
		{
			ServerJobs.signUp(ServerJobs.newName("reader"));
			string opml = ServerJobs.newName("list") + ".opml";
			// The list sits in the static folder, so ImportOPMLFromURL fetches it over HTTP like
			// any remote list.
			File.WriteAllText(Path.Combine(server.StaticFolder, opml), "<?xml version=\"1.0\"?><opml version=\"1.1\"><head><title>Mine</title></head><body>" +
				"<outline text=\"Alpha\" type=\"rss\" xmlUrl=\"" + ServerJobs.writeFeed(server, "", "") + "\"/>" +
				"<outline text=\"Beta\" type=\"rss\" xmlUrl=\"" + ServerJobs.writeFeed(server, "", "") + "\"/></body></opml>");
			int userID = UserManager.getInstance().UserID;
			// The import answers the number of feeds subscribed: one per outline, here 2.
			Assert.Equal(2, WebServiceManager.getInstance().ImportOPMLFromURL(server.Url(opml), userID));

			// As the table of contents does after an import.
			ChannelManager.getInstance().SyncMyHubWithWeb(false, userID);
			// Channels that no folder references are added to the root, which is where the checks
			// below look for them.
			FolderController.getInstance().AddNonReferencedChannelsToRoot(ChannelManager.getInstance().getChannelIDList());
			int[] ids = FolderController.getInstance().getFolderChannels(FolderController.getInstance().getRootFolder());
			Assert.Equal(2, ids.Length);
			// The names come from each outline's text attribute, not from the feed titles, and
			// they are sorted because the root's order is not asserted.
			string[] names = new string[] { ChannelManager.getInstance().getChannelName(ids[0]), ChannelManager.getInstance().getChannelName(ids[1]) };
			Array.Sort(names);
			Assert.Equal(new string[] { "Alpha", "Beta" }, names);
		}

		[Fact]
		public void BillingAnswersUnpaidAndAPaidChannelSyncsAsExpired()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			int userID = UserManager.getInstance().UserID;
			// A paid channel with one offer, plus this user's subscription to it, are written
			// straight into the server's state. The fixed ids are what the billing calls and the
			// channel lookup below refer to.
			ServerJobs.addToState(server, "<channel id=\"900001\" name=\"Paid\" url=\"" + ServerJobs.writeFeed(server, "", "") + "\" isFree=\"false\"><offer id=\"900002\" name=\"Month\" price=\"2.5\"/></channel>" +
				"<subscription userID=\"" + userID + "\" channelID=\"900001\" nbItems=\"5\"/>");
			WebServiceManager services = WebServiceManager.getInstance();
			// A new account has a zero balance, no trial for the paid channel and no paid
			// subscriptions.
			Assert.Equal(0.0, services.getCurrentBalance(userID));
			Assert.False(services.isChannelTrialAvailable(900001, userID));
			Assert.Empty(services.getUserPaidSubscrition(userID));
			// bought stays true only if subscribeToOffer returns normally; a SoapException from
			// the server marks the refusal.
			bool bought = true;
			try
			{
				services.subscribeToOffer(userID, 900002, 900001);
			}
			catch (SoapException)
			{
				bought = false;
			}
			Assert.False(bought);

			// After the sync the paid channel is in the hub but marked expired, and it still
			// carries its single offer.
			channels.forceSyncMyHub(false);
			Channel paid = ChannelManager.getInstance().getChannel(900001);
			Assert.True(paid.isSubscriptionExpired());
			Assert.Equal(1, paid.getOffers().Length);
		}

		/// <summary>
		/// Sorts in place and returns the same array, so the caller's array is changed too.
		/// </summary>
		private static int[] sorted(int[] ids)
		{
			Array.Sort(ids);
			return ids;
		}
	}

	/// <summary>
	/// What the server-backed tests share: a new account taken up as the program takes up a user
	/// after a log-in, and feeds in the server's static folder.
	/// </summary>
	internal class ServerJobs
	{
		/// <summary>
		/// Created on first use and reused across sign-ups; signUp reloads it for each new account.
		/// </summary>
		private static ChannelController channels;

		public static string newName(string prefix)
		{
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		/// <summary>
		/// Logs the current user out, registers the account, then reloads and syncs the channels
		/// and folders for it (Form1's Relogin).
		/// </summary>
		public static ChannelController signUp(string name)
		{
			if (channels == null)
				channels = new ChannelController();
			// -1 means nobody is logged in; otherwise the previous user is logged out before the
			// new account is registered.
			if (UserManager.getInstance().UserID != -1)
				new UserController().LogoutUser();
			UserManager.getInstance().register(name, "secret", "Ann", "Reader", name + "@example.org", new DateTime(1980, 1, 2), false, "", "", "Paris", "France", "75001", "");
			channels.Reload();
			FolderController.getInstance().Reload();
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			return channels;
		}

		/// <summary>
		/// Adds elements to the server's state file while the server is stopped.
		/// </summary>
		public static void addToState(ServerFixture server, string elements)
		{
			server.stop();
			string path = Path.Combine(server.DataFolder, "state.xml");
			XmlDocument state = new XmlDocument();
			state.Load(path);
			// A document fragment parses several sibling elements at once so they can be appended
			// together under the root element.
			XmlDocumentFragment added = state.CreateDocumentFragment();
			added.InnerXml = elements;
			state.DocumentElement.AppendChild(added);
			state.Save(path);
			server.start("2.2.0");
		}

		/// <summary>
		/// Writes an RSS 2.0 feed with the given items into the static folder; gives its address.
		/// </summary>
		public static string writeFeed(ServerFixture server, string folder, string items)
		{
			// The random name keeps feeds distinct, and it doubles as the feed's title.
			string name = newName("feed") + ".rss";
			Directory.CreateDirectory(Path.Combine(server.StaticFolder, folder));
			File.WriteAllText(Path.Combine(Path.Combine(server.StaticFolder, folder), name), "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>" + name + "</title><link>http://127.0.0.1/</link><description>A feed</description>" + items + "</channel></rss>");
			// With an empty folder the address is just the file name; otherwise the folder and
			// name are joined with a forward slash.
			return server.Url(folder.Length > 0 ? folder + "/" + name : name);
		}
	}
}
