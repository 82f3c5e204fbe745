/*
 * Drives MainView as a user would, through direction keys, the Editor menu and the dialogs these
 * open. The tests cover reading, folder editing, registration, enclosure actions, sharing and the
 * Discover search. ViewHost holds the view in a device-sized window and polls every 100 ms for the
 * top visible dialog. It answers dialogs from a queue of expected class names that is filled
 * before the action that opens them. Any other dialog is closed after about three seconds and
 * reported by done. Message box texts and answer failures are collected so that a test can assert
 * on them after run returns.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Evvaro;
using GUILibrary;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class ViewTests : IDisposable
	{
		private ServerFixture server;
		private ViewHost host;

		public ViewTests(ServerFixture server)
		{
			this.server = server;
		}

		public void Dispose()
		{
			if (host != null)
				host.Dispose();
		}

		[Fact]
		public void ReadAFolderAndAChannelFromMyHubThenStepThroughItemsIntoTheNextChannel()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			int userID = UserManager.getInstance().UserID;
			int first = WebServiceManager.createChannel(userID, ServerJobs.writeFeed(server, "",
				"<item><title>Old</title><guid>o</guid><pubDate>Mon, 01 Jan 2024 10:00:00 GMT</pubDate><description>Old story</description></item>" +
				"<item><title>New</title><guid>n</guid><pubDate>Tue, 02 Jan 2024 10:00:00 GMT</pubDate><description>New story</description></item>"), "First", 5, true, false);
			int second = WebServiceManager.createChannel(userID, ServerJobs.writeFeed(server, "", "<item><title>Only</title><description>Only story</description></item>"), "Second", 5, true, false);
			WebServiceManager.getInstance().createFolder(userID, -1, "News");
			int news = WebServiceManager.getInstance().getFolders(userID).subFoldersList[0].ID;
			WebServiceManager.addChannelToFolder(first, news);
			WebServiceManager.addChannelToFolder(second, news);
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			// Both channels are refreshed here so that their items exist before the view opens.
			ChannelManager.getInstance().refreshChannel(first);
			ChannelManager.getInstance().refreshChannel(second);
			host = new ViewHost(channels);

			// Right on the title goes round My Hub, Discover and Management; Center shows the tree.
			Assert.Equal("My Hub", host.view.getTitle());
			// Up puts the focus on the title, where Right steps to the next section.
			host.keys(MoveDirection.Up, MoveDirection.Right);
			Assert.Equal("Discover", host.view.getTitle());
			// Two more Rights come round the three sections back to My Hub, and Center returns to
			// its tree.
			host.keys(MoveDirection.Right, MoveDirection.Right, MoveDirection.Center);
			Assert.Equal("My Hub", host.view.getTitle());
			// My Hub shows the tree of folders and channels.
			Assert.Equal(new string[] { "\\My Channels", " \\News", "  First", "  Second" }, host.tocNodes());
			// Down selects News, and Center on a folder opens the folder view on its first
			// channel.
			host.keys(MoveDirection.Down, MoveDirection.Center);
			Assert.Equal("News", host.folderView().getTitle());
			Assert.Equal("First", host.channelView().getTitle());

			// Back to the tree, then a channel node.
			host.keys(MoveDirection.Up, MoveDirection.Up, MoveDirection.Up, MoveDirection.Center);
			// From the root, Down reaches News, Right opens it and two Downs pass First to reach
			// Second.
			host.keys(MoveDirection.Down, MoveDirection.Right, MoveDirection.Down, MoveDirection.Down, MoveDirection.Center);
			Assert.Equal("Second", host.channelView().getTitle());
			Assert.Contains("Second", host.page());

			// Down into the page, Center from the channel's page to its item, Right to the next.
			host.keys(MoveDirection.Down, MoveDirection.Center);
			Assert.Contains("Only story", host.page());
			// Right on Second's only item moves on to First, the folder's other channel, going
			// back round.
			host.keys(MoveDirection.Right);
			Assert.Equal("First", host.channelView().getTitle());
			host.keys(MoveDirection.Center);
			// The item with the later pubDate, New, opens first, and Right then steps back to Old.
			Assert.Contains("New story", host.page());
			host.keys(MoveDirection.Right);
			Assert.Contains("Old story", host.page());
			host.keys(MoveDirection.Right);
			// Past a channel's last item, Right moves to the next channel, here round to Second.
			Assert.Equal("Second", host.channelView().getTitle());
			host.done();
		}

		[Fact]
		public void CreateRenameAndDeleteAFolderFromTheTree()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			int userID = UserManager.getInstance().UserID;
			int channel = WebServiceManager.createChannel(userID, ServerJobs.writeFeed(server, "", ""), "Kept", 5, true, false);
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			host = new ViewHost(channels);

			// The answer types into the dialog's txtFinal box, and the new folder is then listed
			// above the top-level channel.
			host.expect("CreateNewFolder", delegate(Form dialog) { ViewHost.type(dialog, "txtFinal", "Work"); ViewHost.press(dialog, "OK"); });
			host.run("Create Folder");
			Assert.Equal(new string[] { "\\My Channels", " \\Work", " Kept" }, host.tocNodes());
			host.keys(MoveDirection.Down);
			host.expect("RenameFolder", delegate(Form dialog) { ViewHost.type(dialog, "txtFinal", "Office"); ViewHost.press(dialog, "OK"); });
			host.run("Rename Folder");
			Assert.Equal(new string[] { "\\My Channels", " \\Office", " Kept" }, host.tocNodes());
			// The folder's ID comes from the local tree, whose first top-level subfolder is now
			// the renamed one.
			int office = FolderController.getInstance().getFolderSubFolders(FolderController.getInstance().getRootFolder())[0];
			Assert.Equal("Office", WebServiceManager.getInstance().getFolders(userID).subFoldersList[0].Name);

			// The folder's channel goes back to My Channels.
			WebServiceManager.addChannelToFolder(channel, office);
			// The channel was moved on the server only, so it is Sync Channels that brings Kept
			// under Office in the tree.
			host.run("Sync Channels");
			Assert.Equal(new string[] { "\\My Channels", " \\Office", "  Kept" }, host.tocNodes());
			host.keys(MoveDirection.Down);
			host.expect("DeleteFolder", delegate(Form dialog) { ViewHost.press(dialog, "Delete"); });
			host.run("Delete");
			// Deleting the folder keeps its channel, which is back at depth one, and removes the
			// folder on the server.
			Assert.Equal(new string[] { "\\My Channels", " Kept" }, host.tocNodes());
			Assert.Empty(WebServiceManager.getInstance().getFolders(userID).subFoldersList);
			host.done();
		}

		[Fact]
		public void RegisterThroughTheThreeStepsOfTheWizard()
		{
			ServerJobs.signUp(ServerJobs.newName("reader"));
			// Signing up and then logging out leaves the wizard to start with no user logged in.
			new UserController().LogoutUser();
			string name = ServerJobs.newName("newcomer");
			host = new ViewHost(new ChannelController());
			// All three steps are queued before proceed, which shows them in order; its result is
			// true here and false for the taken name below.
			host.expect("Register", delegate(Form dialog) { ((Register)dialog).Username = name; ((Register)dialog).Password = "pw"; ViewHost.press(dialog, "Next"); });
			host.expect("Register2", delegate(Form dialog) { ((Register2)dialog).FirstName = "Eve"; ((Register2)dialog).Email = name + "@example.org"; ViewHost.press(dialog, "Next"); });
			host.expect("Register3", delegate(Form dialog) { ((Register3)dialog).City = "Lyon"; ViewHost.press(dialog, "Register"); });
			Assert.True(UserRegister.proceed());
			Assert.Equal(name, UserManager.getInstance().Username);
			// The server's record shows that the details typed in steps two and three were sent.
			Evvaro.EvvaroWS.User user = WebServiceManager.getInstance().getUser(UserManager.getInstance().UserID);
			Assert.Equal("Eve", user.PersonalInfos.FirstName);
			Assert.Equal("Lyon", user.PersonalInfos.City);

			// A name already taken is told, and Back from each step leaves.
			host.expect("Register", delegate(Form dialog) { ((Register)dialog).Username = name; ((Register)dialog).Password = "pw"; ViewHost.press(dialog, "Next"); });
			host.expect("Register2", delegate(Form dialog) { ViewHost.press(dialog, "Next"); });
			host.expect("Register3", delegate(Form dialog) { ViewHost.press(dialog, "Register"); });
			// The same name brings a message box after Register, then Register3 comes back, and
			// each Back returns to the step before it until the wizard ends.
			host.expectBox("OK");
			host.expect("Register3", delegate(Form dialog) { ViewHost.press(dialog, "Back"); });
			host.expect("Register2", delegate(Form dialog) { ViewHost.press(dialog, "Back"); });
			host.expect("Register", delegate(Form dialog) { ViewHost.press(dialog, "Back"); });
			Assert.False(UserRegister.proceed());
			Assert.Equal(new string[] { "The Username you have enter is already taken" }, (string[])host.messages.ToArray(typeof(string)));
			host.done();
		}

		[Fact]
		public void EnclosureActionsOfAnItem()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			string clip = ServerJobs.newName("clip") + ".mp3";
			File.WriteAllBytes(Path.Combine(server.StaticFolder, clip), new byte[3000000]);
			int id = WebServiceManager.createChannel(UserManager.getInstance().UserID, ServerJobs.writeFeed(server, "",
				"<item><title>Clip</title><guid>c1</guid><description>Listen</description><enclosure url=\"" + server.Url(clip) + "\" length=\"3000000\" type=\"audio/mpeg\"/></item>"), "Casts", 5, true, false);
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			// Downloads are off before the refresh, so the enclosure stays remote until Save
			// Enclosure.
			ChannelManager.getInstance().setChannelPodcastToDownload(id, 0);
			ChannelManager.getInstance().refreshChannel(id);
			int item = channels.getItemIDList(id)[0];
			host = new ViewHost(channels);
			// Setting the root, the channel and the item directly opens the item's page without
			// any key steps.
			host.view.setFolderChannelItem(FolderController.getInstance().getRootFolder(), id, item);
			Assert.Contains("Listen", host.page());

			// Streaming hands a playlist of the address to the player.
			TestSupport.fakeOpener();
			// Nothing is on disk yet, so the stream playlist written to the program folder holds
			// the remote address.
			host.run("Stream Podcast");
			TestSupport.handedOver(Path.Combine(server.ProgramFolder, "stream.asx"));
			Assert.Contains(server.Url(clip), File.ReadAllText(Path.Combine(server.ProgramFolder, "stream.asx")));

			// Save Enclosure reports with a box that the enclosure was queued, so the box is
			// expected before run.
			host.expectBox("OK");
			host.run("Save Enclosure");
			// Polls up to 100 times at 200 ms until the podcast path stops being the http address,
			// that is, until the file is local.
			for (int i = 0; i < 100 && channels.getPodcastPath(id, item).StartsWith("http"); i++)
				System.Threading.Thread.Sleep(200);
			string file = channels.getPodcastPath(id, item);
			Assert.Equal(3000000, new FileInfo(file).Length);
			host.view.setFolderChannelItem(FolderController.getInstance().getRootFolder(), id, item);
			host.run("Play Channel");
			TestSupport.handedOver(Path.Combine(server.ProgramFolder, "channel" + id + ".asx"));
			// The channel playlist now points at the local file, not at the address.
			Assert.Contains(file, File.ReadAllText(Path.Combine(server.ProgramFolder, "channel" + id + ".asx")));
			host.run("Play Podcast");
			TestSupport.handedOver(file);

			// Deleting the enclosure tells its size and offers to save it again.
			host.expectBox("Yes");
			host.run("Delete Item");
			Assert.False(File.Exists(file));
			Assert.Contains("Save Enclosure", host.actions());
			// The box gives the 3,000,000 bytes as 2 mB: 3,000,000 / 1,048,576 is about 2.86, cut
			// to a whole number. messages holds both boxes in the order they came.
			Assert.Equal(new string[] { "The enclosure was added to the download queue.", "Delete this podcast? It frees 2 mB." }, (string[])host.messages.ToArray(typeof(string)));
			host.done();
		}

		[Fact]
		public void ShareAnItemOpenItsPictureAsBackgroundAndRefreshItsChannel()
		{
			string name = ServerJobs.newName("reader");
			ChannelController channels = ServerJobs.signUp(name);
			string blogger = ServerJobs.newName("blogger");
			// The blog account is put into the server's state under a unique blogger name, which
			// the AddBlog answer below logs in with.
			ServerJobs.addToState(server, "<blogAccount username=\"" + blogger + "\" password=\"pw\"><blog name=\"Diary " + blogger + "\"/></blogAccount>");
			string folder = ServerJobs.newName("pictures");
			Directory.CreateDirectory(Path.Combine(server.StaticFolder, folder));
			// The picture is served from a fresh folder. The feed's description holds an escaped
			// img tag that points at it, so the item has an image to fetch.
			File.Copy(Path.Combine(server.ProgramFolder, "static/Error.png"), Path.Combine(server.StaticFolder, folder + "/picture.png"));
			string feed = ServerJobs.writeFeed(server, folder, "<item><title>Picture " + name + "</title><guid>p</guid><link>http://127.0.0.1/p</link><description>&lt;img src=\"" + server.Url(folder + "/picture.png") + "\"&gt;</description></item>");
			int id = WebServiceManager.createChannel(UserManager.getInstance().UserID, feed, "Pictures", 5, true, false);
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			ChannelManager.getInstance().refreshChannel(id);
			int item = channels.getItemIDList(id)[0];
			Channel channel = ChannelManager.getInstance().getChannel(id);
			string page = ChannelManager.getInstance().getItemPath(id, item);
			// The item page is polled, up to 100 times at 200 ms, until it no longer mentions
			// cursor-wait.gif; the test takes that as the image having been fetched.
			for (int i = 0; i < 100 && File.ReadAllText(page).IndexOf("cursor-wait.gif") != -1; i++)
				System.Threading.Thread.Sleep(200);
			host = new ViewHost(channels);
			host.view.setFolderChannelItem(FolderController.getInstance().getRootFolder(), id, item);

			// The browser opens the item's link.
			TestSupport.fakeOpener();
			host.run("Open Web");
			TestSupport.handedOver("http://127.0.0.1/p");
			host.expect("SendEmail", delegate(Form dialog) { ViewHost.type(dialog, "txtDest", "friend@example.org"); ViewHost.press(dialog, "Send"); });
			host.run("Email This");
			// Add Blog opens AddBlog while the SelectBlog answer is still running. The timer
			// answers that nested dialog, and only then is Post pressed.
			host.expect("SelectBlog", delegate(Form dialog) { ViewHost.press(dialog, "Add Blog"); ViewHost.press(dialog, "Post"); });
			host.expect("AddBlog", delegate(Form dialog) { ViewHost.type(dialog, "txtBlogusername", blogger); ViewHost.type(dialog, "txtBlogPassword", "pw"); ViewHost.press(dialog, "OK"); });
			host.run("Blog This");
			// Hot shows ThatsHot and then a message box, whose text is checked at the end of the
			// test.
			host.expect("ThatsHot", delegate(Form dialog) { ViewHost.press(dialog, "Continue"); });
			host.expectBox("OK");
			host.run("Hot");
			// The server log shows that the email, the blog post and the hot item were each sent.
			string log = String.Join("\n", server.getMessages());
			Assert.Contains("subject=\"Picture " + name + "\"", log);
			Assert.Contains("title=\"Picture " + name + "\"", log);
			Assert.Contains("PostHotItem userID=\"" + UserManager.getInstance().UserID + "\"", log);

			host.expect("ImageViewerHelp", delegate(Form dialog) { ViewHost.press(dialog, "Continue"); });
			host.expect("ImageViewer", delegate(Form dialog) { ViewHost.press(dialog, "Set as background"); ViewHost.press(dialog, "Close"); });
			host.run("Set as Background");
			// The background file must match the item's first image byte for byte.
			Assert.Equal(File.ReadAllBytes(channel.getItem(item).getImages()[0].getFilePath()), File.ReadAllBytes(Path.Combine(server.ProgramFolder, "windows/stwater.png")));

			// Refresh now brings the new item and shows the channel's page.
			string feedFile = Path.Combine(server.StaticFolder, folder + "/" + Path.GetFileName(feed));
			// Replace adds the new item in front of every item tag. The feed has one, so exactly
			// one item is added, ahead of the old one.
			File.WriteAllText(feedFile, File.ReadAllText(feedFile).Replace("<item>", "<item><title>Later</title><guid>l</guid><description>Later</description></item><item>"));
			host.run("Refresh Now");
			Assert.Equal(2, channels.getItemIDList(id).Length);
			Assert.Contains("2 items", host.page());
			Assert.Equal(new string[] { "Your hot item was sent." }, (string[])host.messages.ToArray(typeof(string)));
			host.done();
		}

		[Fact]
		public void SubscribeToADiscoveredChannelIntoAFolderAndBuyAnExpiredOne()
		{
			// An author creates the channel to be found, and then a different reader signs up to
			// search for it.
			ServerJobs.signUp(ServerJobs.newName("author"));
			string name = ServerJobs.newName("Found");
			int found = WebServiceManager.createChannel(UserManager.getInstance().UserID, ServerJobs.writeFeed(server, "", "<item><title>Seen</title><description>Seen story</description></item>"), name, 5, true, false);
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			int userID = UserManager.getInstance().UserID;
			WebServiceManager.getInstance().createFolder(userID, -1, "News");
			int news = WebServiceManager.getInstance().getFolders(userID).subFoldersList[0].ID;
			// The paid channel, its offer and the reader's subscription are put straight into the
			// server's state, with ids found + 1000 and found + 1001.
			ServerJobs.addToState(server, "<channel id=\"" + (found + 1000) + "\" name=\"Paid\" url=\"" + ServerJobs.writeFeed(server, "", "<item><title>Dear</title></item>") + "\" isFree=\"false\"><offer id=\"" + (found + 1001) + "\" name=\"Month\" price=\"2.5\"/></channel>" +
				"<subscription userID=\"" + userID + "\" channelID=\"" + (found + 1000) + "\" nbItems=\"5\"/>");
			channels.forceSyncMyHub(false);
			FolderController.getInstance().Sync();
			host = new ViewHost(channels);

			// Search finds the channel; Subscribe files it in the folder chosen.
			host.expect("EnterKeyword", delegate(Form dialog) { ViewHost.type(dialog, "txtKeyword", name); ViewHost.press(dialog, "Search"); });
			// showChannelSearch opens EnterKeyword. The unique name is typed there, so the channel
			// shown is the one created above.
			host.view.showChannelSearch();
			Assert.Equal(name, host.channelView().getTitle());
			host.expect("SelectFolder", delegate(Form dialog) { ViewHost.select(dialog, "News"); ViewHost.press(dialog, "Select"); });
			host.run("Subscribe");
			Assert.True(ChannelManager.getInstance().isUserSubscribed(found));
			// Subscribe files the channel in News both in the local folders and on the server.
			Assert.Equal(new int[] { found }, FolderController.getInstance().getFolderChannels(news));
			Assert.Equal(new int[] { found }, WebServiceManager.getInstance().getFolders(userID).subFoldersList[0].subChannelList);

			// Billing answers unpaid: the offer can't be chosen, and the channel stays expired.
			host.view.setFolderChannelItem(FolderController.getInstance().getRootFolder(), found + 1000, -1);
			// The expectations follow the order in which the dialogs appear: a box, then the Buy
			// dialog, where Buy is pressed and then Cancel, then a second box.
			host.expectBox("OK");
			host.expect("Buy", delegate(Form dialog) { ViewHost.press(dialog, "Buy"); ViewHost.press(dialog, "Cancel"); });
			host.expectBox("OK");
			host.run("Buy");
			Assert.True(ChannelManager.getInstance().getChannel(found + 1000).isSubscriptionExpired());
			// Buy is still offered because the subscription stays expired.
			Assert.Contains("Buy", host.actions());
			host.done();
		}

		[Fact]
		public void APaidChannelFoundInDiscoverShowsItsPremiumNoticeAndBuy()
		{
			ChannelController channels = ServerJobs.signUp(ServerJobs.newName("reader"));
			// The paid channel's id is set 1000 above that of a freshly created free channel.
			int paid = WebServiceManager.createChannel(UserManager.getInstance().UserID, ServerJobs.writeFeed(server, "", ""), "Free", 5, true, false) + 1000;
			string name = ServerJobs.newName("Paid");
			ServerJobs.addToState(server, "<channel id=\"" + paid + "\" name=\"" + name + "\" url=\"" + ServerJobs.writeFeed(server, "", "<item><title>Dear</title></item>") + "\" isFree=\"false\"><offer id=\"" + (paid + 1) + "\" name=\"Month\" price=\"2.5\"/></channel>");
			host = new ViewHost(channels);

			host.expect("EnterKeyword", delegate(Form dialog) { ViewHost.type(dialog, "txtKeyword", name); ViewHost.press(dialog, "Search"); });
			host.view.showChannelSearch();
			Assert.Contains("Premium Channel", host.page());
			Assert.Contains("Buy", host.actions());
			// A channel that is not free offers Buy in place of Subscribe.
			Assert.DoesNotContain("Subscribe", host.actions());
			host.done();
		}
	}

	/// <summary>
	/// The main view in a window of the device's size, as the main window holds it, with answers
	/// to the dialogs the code opens: each is answered, in the order given, as a user would; one
	/// that is not expected is closed after a while and reported by done().
	/// </summary>
	internal class ViewHost : IDisposable
	{
		public delegate void Answer(Form dialog);

		public Form window;
		public MainView view;
		/// <summary>
		/// Pairs of a dialog class name and its Answer, used strictly in order.
		/// </summary>
		private Queue answers = new Queue();
		/// <summary>
		/// Descriptions of dialogs that were closed unanswered or whose answer threw; done asserts
		/// that the list is empty.
		/// </summary>
		private ArrayList unexpected = new ArrayList();
		private Timer timer = new Timer();
		/// <summary>
		/// waiting and waited count how many ticks the same unmatched dialog has stayed on top.
		/// </summary>
		private Form waiting;
		private int waited;
		/// <summary>
		/// The dialog whose answer has been posted. tick skips it, so a dialog is never answered
		/// twice while its answer is pending or running.
		/// </summary>
		private Form answering;
		public ArrayList messages = new ArrayList();

		public ViewHost(ChannelController channels)
		{
			window = new Form();
			window.ClientSize = new Size(240, 268);
			view = new MainView(FolderController.getInstance(), channels);
			window.Controls.Add(view);
			view.setSize(window.ClientSize.Width, window.ClientSize.Height);
			window.Show();
			view.reloadMUI();
			view.showMyHub();
			// A Windows Forms timer ticks on the UI thread, so tick runs only while that thread
			// pumps messages: inside a modal dialog's loop or in the DoEvents calls of keys and
			// run.
			timer.Interval = 100;
			timer.Tick += new EventHandler(tick);
			timer.Start();
		}

		public void Dispose()
		{
			// Stopping the timer first keeps tick from acting on forms while the window closes.
			timer.Stop();
			window.Close();
		}

		/// <summary>
		/// The next dialog, of the type named, gets this answer.
		/// </summary>
		public void expect(string dialog, Answer answer)
		{
			answers.Enqueue(new object[] { dialog, answer });
		}

		/// <summary>
		/// Every expected dialog came and no other did.
		/// </summary>
		public void done()
		{
			// Unexpected dialogs are checked first, so a dialog that took an answer's place is
			// reported before the answer left over.
			Assert.Equal(new string[0], (string[])unexpected.ToArray(typeof(string)));
			Assert.Empty(answers);
		}

		private void tick(object sender, EventArgs e)
		{
			// Takes the last visible form listed in Application.OpenForms other than the host
			// window.
			Form top = null;
			foreach (Form form in Application.OpenForms)
				if (form != window && form.Visible)
					top = form;
			// There is nothing to do when no dialog is open or while this dialog's posted answer
			// is still pending or running.
			if (top == null || top == answering)
				return;
			// Only the head of the queue can match, and only by the dialog's class name, so
			// answers are given strictly in the expected order.
			if (answers.Count > 0 && (string)((object[])answers.Peek())[0] == top.GetType().Name)
			{
				answering = top;
				// BeginInvoke posts the answer instead of running it here. tick then returns and
				// the timer keeps ticking while a button press in the answer runs a nested modal
				// dialog.
				top.BeginInvoke(new Answer(answer), new object[] { top });
			}
			else if (top != waiting)
			{
				waiting = top;
				waited = 0;
			}
			else if (++waited == 30)
			{
				unexpected.Add(top.GetType().Name + " " + top.Text + " " + message(top));
				top.DialogResult = DialogResult.Cancel;
				top.Close();
			}
		}

		/// <summary>
		/// Runs the next answer out of the timer's tick, so that a dialog it opens is answered too.
		/// </summary>
		private void answer(Form dialog)
		{
			// The answer leaves the queue only when it runs, so a matched dialog's answer stays at
			// the head until then.
			Answer next = (Answer)((object[])answers.Dequeue())[1];
			try
			{
				next(dialog);
			}
			catch (Exception e)
			{
				// A throwing answer, including the Assert.Fail in press, is recorded, and its
				// dialog is closed so that the modal loop inside run can return.
				unexpected.Add(dialog.GetType().Name + ": " + e.Message);
				dialog.Close();
			}
		}

		/// <summary>
		/// The next message box is answered with that button; its text is kept in messages.
		/// </summary>
		public void expectBox(string button)
		{
			// Every message box is of the MessageBoxForm class, so the answer matches any box; the
			// text is stored before the press closes the box.
			expect("MessageBoxForm", delegate(Form box)
			{
				messages.Add(message(box));
				press(box, button);
			});
		}

		/// <summary>
		/// The text of a message box (Mono keeps it in the form's msgbox_text).
		/// </summary>
		private static string message(Form box)
		{
			// Reflection reads the private field, and a box without that field gives an empty text
			// instead of failing.
			System.Reflection.FieldInfo text = box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			return text == null ? "" : (string)text.GetValue(box);
		}

		public void keys(params MoveDirection[] directions)
		{
			foreach (MoveDirection direction in directions)
			{
				// DoEvents after each key lets the view handle it before the next key is sent.
				view.SendKey(direction);
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Runs the action of that name (or sub-action) of the Editor menu, as the menu does.
		/// </summary>
		public void run(string name)
		{
			ActionEntry action = find(view.getLeftMenuAction(), name);
			Assert.True(action != null, name + " is not offered");
			// The callback is called directly, and any dialog it opens is answered by the timer
			// during the call; DoEvents then lets the view settle.
			action.callback(action, EventArgs.Empty);
			Application.DoEvents();
		}

		public bool isChecked(string name)
		{
			return find(view.getLeftMenuAction(), name).isChecked;
		}

		public string[] actions()
		{
			ArrayList names = new ArrayList();
			foreach (ActionEntry action in view.getLeftMenuAction())
				names.Add(action.Name);
			return (string[])names.ToArray(typeof(string));
		}

		/// <summary>
		/// The search is depth first: an action is checked before its sub-actions, and an earlier
		/// action's sub-actions before later actions, so the first match wins.
		/// </summary>
		private static ActionEntry find(ActionEntry[] actions, string name)
		{
			foreach (ActionEntry action in actions)
			{
				if (action.Name == name)
					return action;
				ActionEntry sub = find(action.getSubActions(), name);
				if (sub != null)
					return sub;
			}
			return null;
		}

		public NavigationControl folderView()
		{
			// The main view's inner control is the folder view, and the folder view's inner
			// control is the channel view.
			return (NavigationControl)view.getInnerControl();
		}

		public NavigationControl channelView()
		{
			return (NavigationControl)folderView().getInnerControl();
		}

		/// <summary>
		/// The HTML of the page the channel view shows.
		/// </summary>
		public string page()
		{
			return ((OpenNETCF.Windows.Forms.WebBrowser)control(channelView(), typeof(OpenNETCF.Windows.Forms.WebBrowser))).DocumentText;
		}

		/// <summary>
		/// The texts of the nodes of the tree the main view shows, depth first, each indented by
		/// its depth.
		/// </summary>
		public string[] tocNodes()
		{
			ArrayList texts = new ArrayList();
			// For a root \My Channels that holds folder \News with channel First, this gives \My
			// Channels, then \News after one space, then First after two.
			foreach (TreeNode node in ((TreeView)control(view, typeof(TreeView))).Nodes)
				addTexts(node, "", texts);
			return (string[])texts.ToArray(typeof(string));
		}

		private static void addTexts(TreeNode node, string indent, ArrayList texts)
		{
			texts.Add(indent + node.Text);
			foreach (TreeNode child in node.Nodes)
				addTexts(child, indent + " ", texts);
		}

		public static Control control(Control parent, Type type)
		{
			// The search is depth first in Controls order; a hidden match is passed over, but its
			// children are still searched.
			foreach (Control child in parent.Controls)
			{
				if (type.IsInstanceOfType(child) && child.Visible)
					return child;
				Control found = control(child, type);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Presses the menu item or button with that text.
		/// </summary>
		public static void press(Form dialog, string text)
		{
			// Menu items are tried first, through all their submenus; buttons are sought only
			// among the form's direct children.
			if (dialog.Menu != null && pressMenu(dialog.Menu.MenuItems, text))
				return;
			foreach (Control control in dialog.Controls)
				if (control is Button && control.Text == text)
				{
					((Button)control).PerformClick();
					return;
				}
			// When neither is found, Assert.Fail throws, and answer records that as an unexpected
			// dialog.
			Assert.Fail(dialog.GetType().Name + " has no " + text);
		}

		private static bool pressMenu(Menu.MenuItemCollection items, string text)
		{
			foreach (MenuItem item in items)
			{
				if (item.Text == text)
				{
					item.PerformClick();
					return true;
				}
				if (pressMenu(item.MenuItems, text))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The text boxes of the dialog, in the order they were added.
		/// </summary>
		public static TextBox[] boxes(Form dialog)
		{
			ArrayList found = new ArrayList();
			addBoxes(dialog, found);
			return (TextBox[])found.ToArray(typeof(TextBox));
		}

		private static void addBoxes(Control parent, ArrayList found)
		{
			foreach (Control child in parent.Controls)
			{
				// Each box is added before the boxes inside it, following each Controls
				// collection's order, so index 0 is the first box found.
				if (child is TextBox)
					found.Add(child);
				addBoxes(child, found);
			}
		}

		/// <summary>
		/// Chooses that folder in the folder dialog's tree (Mono's dialog takes it as a click on the
		/// folder's node).
		/// </summary>
		public static void chooseFolder(Form dialog, string folder)
		{
			TreeView tree = (TreeView)control(dialog, typeof(TreeView));
			// SelectedPath is set by reflection, so the tree's own type has to have that property.
			tree.GetType().GetProperty("SelectedPath").SetValue(tree, folder, null);
		}

		/// <summary>
		/// Types the path into the file name box of the open-file dialog (the upper of its plain
		/// combo boxes).
		/// </summary>
		public static void typeFile(Form dialog, string path)
		{
			ComboBox name = null;
			// Only controls of exactly the ComboBox type count, not derived ones. Of those the
			// highest one wins: a combo at Top 200 is taken over one at Top 230.
			foreach (Control child in dialog.Controls)
				if (child.GetType() == typeof(ComboBox) && (name == null || child.Top < name.Top))
					name = (ComboBox)child;
			name.Text = path;
		}

		/// <summary>
		/// Selects the node with that text in the dialog's tree.
		/// </summary>
		public static void select(Form dialog, string text)
		{
			TreeView tree = (TreeView)control(dialog, typeof(TreeView));
			// A text that is not found gives a null node, and the selection is cleared.
			tree.SelectedNode = node(tree.Nodes, text);
		}

		private static TreeNode node(TreeNodeCollection nodes, string text)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Text == text)
					return node;
				TreeNode found = ViewHost.node(node.Nodes, text);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Types the text into the box of that name.
		/// </summary>
		public static void type(Form dialog, string box, string text)
		{
			// Find searches every nested control by Name. With no match, the [0] index throws, and
			// inside an answer that is recorded by answer.
			dialog.Controls.Find(box, true)[0].Text = text;
		}
	}
}
