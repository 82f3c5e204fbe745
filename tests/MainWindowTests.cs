/*
 * Each test runs against the one main window that MainWindow.start opens on its first call and
 * every later call returns. A test sets MainWindow.answer before the click or key that opens a
 * dialog. It then drives the menu with MainWindow.click, or sends keys and taps through the
 * message filters. Checks read the program's singletons, private fields fetched by reflection, or
 * the page the view shows. Window, answer, logged-in user and settings all carry over from test to
 * test, so many tests sign up a fresh account and set changed settings back before they end.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Evvaro;
using Microsoft.CSharp;
using Xunit;

namespace EvvaroTests
{
	/// <summary>
	/// xUnit runs the tests of one collection one after another, never in parallel, which the
	/// shared static window and answer need.
	/// </summary>
	[Collection("main window")]
	public class MainWindowTests
	{
		/// <summary>
		/// Gives the folders and URLs used: the program folder where later.exe is built, the static
		/// folder that serves feeds and enclosures, and the data folder holding state.xml.
		/// </summary>
		private ServerFixture server;

		public MainWindowTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void FirstStartRunsTheWizardThenShowsMyHub()
		{
			// Only the first call in the test run goes through the wizard; the fields checked
			// below were recorded then.
			MainWindow.start();
			// answerDialogs adds each dialog's type name to seen as it answers it, and formShown
			// drops every MessageBoxForm name before copying seen into firstStart.
			Assert.Equal(new string[] { "Eula", "UserStartup", "UserLoginForm", "FuwSettings", "FuwSuggestion", "FuwImportOpml", "FuwTutorial" }, MainWindow.firstStart);
			Assert.Equal("My Hub", MainWindow.firstTitle);
			// firstTree joins the names of the tree's top-level folder entries with "; ", so both
			// channels that start created for firstUser must be listed.
			Assert.Contains(MainWindow.firstUser + "0", MainWindow.firstTree);
			Assert.Contains(MainWindow.firstUser + "1", MainWindow.firstTree);
			Assert.True(UserManager.getInstance().UserID != -1);
		}

		/// <summary>
		/// A connection not yet known, asked about by a thread of the program's while the window
		/// loads, is asked on the window's thread and No blocks it; asked about again, it is asked
		/// once, then allowed or blocked as told.
		/// </summary>
		[Fact]
		public void ANewConnectionIsAskedAboutOnTheWindowsThreadOnceThenAllowedOrBlockedAsTold()
		{
			MainWindow.start();
			// firstStartAnswer set this from InvokeRequired when the new-connection dialog showed
			// up, even though a background thread asked the question.
			Assert.True(MainWindow.askedOnWindowThread);
			// firstStartAnswer presses No on any dialog without a menu, so the question asked by
			// the asker thread ended in a block.
			Assert.False(MainWindow.connectionAllowed);

			// A new manager set to Prompt forgets the earlier answer, so the connection is unknown
			// again; the finally block puts the previous manager back for later tests.
			ConnectionManager previous = TestSupport.newConnectionManager(connectionManagerSetting.Prompt);
			int asked = 0;
			// Every prompt is answered No, and asked counts how many prompts there were.
			MainWindow.answer = delegate(Form dialog) { asked++; return "No"; };
			try
			{
				ConnectionManager connections = ConnectionManager.getInstance();
				// This is the one prompt: No blocks the connection.
				Assert.False(connections.isConnectionAvailable("StartDownloads"));
				string name = ConnectionManager.getConnectionsName()[0];
				// The blocked list holds exactly the first connection name, the one just refused.
				Assert.Equal(new string[] { name }, connections.getBlockedConnection());
				// A blocked connection is refused for any caller without a new prompt.
				Assert.False(connections.isConnectionAvailable("SendEmail"));
				connections.allow(name);
				Assert.True(connections.isConnectionAvailable("StartDownloads"));
				Assert.Empty(connections.getBlockedConnection());
				// Allowed twice, it is still blocked by one block.
				connections.allow(name);
				connections.block(name);
				Assert.False(connections.isConnectionAvailable("StartDownloads"));
				// After the block the connection is also absent from the allowed list.
				Assert.Empty(connections.getAllowedConnection());
				// Through all the calls above, only the first one prompted.
				Assert.Equal(1, asked);
			}
			finally
			{
				TestSupport.restoreConnectionManager(previous);
			}
		}

		/// <summary>
		/// Starts the program again in a process of its own, which prints the dialogs it shows
		/// and the view's title, then chooses Close.
		/// </summary>
		[Fact]
		public void ALaterStartLogsTheSavedUserInAndCloseSavesThenEnds()
		{
			MainWindow.start();
			// Lets every queued save reach disk before a second process reads the saved user.
			Serializer.getInstance().waitUntilEmpty();
			string update = Path.Combine(server.ProgramFolder, "update");
			if (Directory.Exists(update))
				Directory.Delete(update, true);
			// The second program references Evvaro.exe and its library and is built in the program
			// folder, so it finds the same files.
			CompilerParameters options = new CompilerParameters(new string[] { "System.dll", "System.Windows.Forms.dll", Path.Combine(server.ProgramFolder, "Evvaro.exe"), Path.Combine(server.ProgramFolder, "EvvaroLibrary.dll") });
			options.GenerateExecutable = true;
			options.OutputAssembly = Path.Combine(server.ProgramFolder, "later.exe");
			// Every 200 ms the compiled program prints "dialog " plus the type name of each open
			// form other than the main one. The first time the main form is visible, it prints
			// "title " plus the view's title and queues a click on mnuClose. Any compile error
			// fails the test.
			Assert.False(new CSharpCodeProvider().CompileAssemblyFromSource(options,
				"using System.Windows.Forms; using System.Reflection; class Later { static Evvaro.Form1 form; static bool closing;" +
				"static void Main() { Timer timer = new Timer(); timer.Interval = 200; timer.Tick += tick; timer.Start(); form = new Evvaro.Form1(); OpenNETCF.Windows.Forms.ApplicationEx.Run(form); }" +
				"static object field(string name) { return typeof(Evvaro.Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form); }" +
				"static void tick(object sender, System.EventArgs e) { foreach (Form open in Application.OpenForms) if (open != form) System.Console.WriteLine(\"dialog \" + open.GetType().Name);" +
				"if (form.Visible && !closing) { closing = true; System.Console.WriteLine(\"title \" + ((GUILibrary.MainView)field(\"mainView\")).getTitle()); form.BeginInvoke(new MethodInvoker(((MenuItem)field(\"mnuClose\")).PerformClick)); } } }").Errors.HasErrors);
			// The second program gets the same configuration as the tests.
			File.Copy(Path.Combine(server.ProgramFolder, "EvvaroTests.dll.config"), Path.Combine(server.ProgramFolder, "later.exe.config"), true);

			ProcessStartInfo info = new ProcessStartInfo("mono", "later.exe");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.WorkingDirectory = server.ProgramFolder;
			Process later = Process.Start(info);
			System.Text.StringBuilder printed = new System.Text.StringBuilder();
			// Lines arrive on another thread, so appends to printed are locked.
			later.OutputDataReceived += delegate(object sender, DataReceivedEventArgs line) { lock (printed) printed.AppendLine(line.Data); };
			later.BeginOutputReadLine();
			// Two minutes; a process still running then is killed, and the assert below fails with
			// what it printed.
			bool ended = later.WaitForExit(120000);
			if (!ended)
				later.Kill();
			// This untimed wait also lets the redirected output drain, so printed is complete
			// before it is read.
			later.WaitForExit();
			string output = printed.ToString();
			Assert.True(ended, output);
			// No log-in was asked: the first dialog is the saving screen, after My Hub was shown.
			int title = output.IndexOf("title My Hub");
			Assert.True(title >= 0);
			// A dialog printed before the title, or none at all (IndexOf gives -1), fails here.
			Assert.True(output.IndexOf("dialog ") > title);
			// The first dialog printed must be Saving; for example, if "dialog Saving" is first
			// seen at 140 but another dialog at 120, the two indexes differ.
			Assert.Equal(output.IndexOf("dialog Saving"), output.IndexOf("dialog "));
		}

		private delegate bool Condition();

		/// <summary>
		/// Polls up to 300 times, 200 ms apart (about a minute), then asserts once more, so a
		/// failure reports the condition's last value.
		/// </summary>
		private static void waitFor(Condition condition)
		{
			for (int i = 0; i < 300 && !condition(); i++)
				Thread.Sleep(200);
			Assert.True(condition());
		}

		/// <summary>
		/// An item with an enclosure of the given size, served by the stand-in server.
		/// </summary>
		private string item(string title, string text, string file, int size, string type)
		{
			// The enclosure's content is size zero bytes, written into the served folder under its
			// file name.
			File.WriteAllBytes(Path.Combine(server.StaticFolder, file), new byte[size]);
			// The file name is both the guid and the enclosure's URL. Title, text and type go into
			// the XML as they are, without escaping.
			return "<item><title>" + title + "</title><guid>" + file + "</guid><description>" + text + "</description><enclosure url=\"" + server.Url(file) + "\" length=\"" + size + "\" type=\"" + type + "\"/></item>";
		}

		/// <summary>
		/// A new account with one channel of the given items, logged in through the main window.
		/// </summary>
		private int logInWithChannel(string items)
		{
			return logInWithFeed(ServerJobs.writeFeed(server, "", items));
		}

		private int logInWithFeed(string feed)
		{
			string name = ServerJobs.newName("reader");
			ServerJobs.signUp(name);
			// The channel is named Town, which the search and Today screen tests rely on.
			int channel = WebServiceManager.createChannel(UserManager.getInstance().UserID, feed, "Town", 5, true, false);
			// logIn logs out through the menu and logs in with the new name and the password
			// "secret".
			MainWindow.logIn(name);
			Assert.Equal(name, UserManager.getInstance().Username);
			return channel;
		}

		private static string title()
		{
			return MainWindow.view().getTitle();
		}

		/// <summary>
		/// The title of the list the view shows: a folder, or a Discover list.
		/// </summary>
		private static string listTitle()
		{
			// The cast holds only while the view shows a folder or Discover list.
			return ((GUILibrary.NavigationControl)MainWindow.view().getInnerControl()).getTitle();
		}

		[Fact]
		public void MenuCommandsShowTheViewsAndScreensTheyName()
		{
			MainWindow.start();
			string song = ServerJobs.newName("song") + ".mp3";
			string film = ServerJobs.newName("film") + ".mp4";
			// Two 1000-byte enclosures, one audio and one video, so that both playlists below get
			// an entry.
			logInWithChannel(item("Song", "Listen", song, 1000, "audio/mpeg") + item("Film", "Watch", film, 1000, "video/mp4"));
			Assert.Equal("My Hub", title());

			// Down to the tiles; the only one is the channel: choosing it opens its first item.
			MainWindow.answer = delegate(Form dialog)
			{
				// The handler calls OnKeyDown on the dialog, pressing Down and Enter as keys, and
				// returns null so the helper presses nothing more.
				MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
				keyDown.Invoke(dialog, new object[] { new KeyEventArgs(Keys.Down) });
				keyDown.Invoke(dialog, new object[] { new KeyEventArgs(Keys.Enter) });
				return null;
			};
			MainWindow.click("Menu", "Channel Explorer");
			string page = MainWindow.page();
			// Either item may be opened first, so either description is accepted.
			Assert.True(page.Contains("Listen") || page.Contains("Watch"));

			MainWindow.click("Menu", "Discover", "Newest Channels");
			// The list titles checked here differ from the menu entries' texts.
			Assert.Equal("Newest Channels", listTitle());
			MainWindow.click("Menu", "Discover", "Most Popular");
			Assert.Equal("Most Popular Channels", listTitle());
			MainWindow.click("Menu", "Discover", "Suggestions");
			Assert.Equal("Suggested channels", listTitle());
			MainWindow.answer = delegate(Form dialog)
			{
				// The keyword is typed into the dialog before Search is pressed; the list's title
				// repeats it.
				MainWindow.find(dialog, "txtKeyword").Text = "town";
				return "Search";
			};
			MainWindow.click("Menu", "Discover", "Search");
			Assert.Equal("Search : town", listTitle());

			// My Channels again shows the list of folders and channels; the editor holds the
			// actions of its chosen entry, the root folder.
			MainWindow.click("My Channels");
			MainWindow.click("My Channels");
			MainWindow.answer = delegate(Form dialog)
			{
				MainWindow.find(dialog, "txtFinal").Text = "Work";
				return "OK";
			};
			// The text typed into the dialog, Work, becomes a new folder under the root.
			MainWindow.click("Menu", "Action", "Create Folder");
			FolderController folders = FolderController.getInstance();
			// A folder's title is its path from the root, so it starts with a backslash.
			Assert.Equal("\\Work", folders.getFolderTitle(folders.getFolderSubFolders(folders.getRootFolder())[0]));

			// The playlists list the downloaded enclosures and are handed to the player.
			waitFor(delegate { return Evvaro.PlaylistManager.getInstance().getAudioPlaylist().Length > 0 && Evvaro.PlaylistManager.getInstance().getVideoPlaylist().Length > 0; });
			TestSupport.fakeOpener();
			MainWindow.click("Menu", "Playlist", "Latest Audio");
			// Each playlist command rewrites stream.asx in the program folder, so this file is
			// read again after the video command.
			Assert.Contains(song, File.ReadAllText(Path.Combine(server.ProgramFolder, "stream.asx")));
			MainWindow.click("Menu", "Playlist", "Latest Video");
			Assert.Contains(film, File.ReadAllText(Path.Combine(server.ProgramFolder, "stream.asx")));
			TestSupport.handedOver(Path.Combine(server.ProgramFolder, "stream.asx"));

			MainWindow.answer = delegate(Form dialog) { return "Close"; };
			MainWindow.click("Menu", "Help");
			// Help shows the tutorial dialog, the last one answered.
			Assert.Equal("FuwTutorial", MainWindow.seen[MainWindow.seen.Count - 1]);
		}

		[Fact]
		public void SettingsCommandsChangeTheirSettings()
		{
			MainWindow.start();
			// click raises OnPopup on each menu level before it looks up the next, so submenus
			// built on popup are found.
			MainWindow.click("Menu", "Management", "Settings", "Download Threads", "1 Thread");
			Assert.Equal(1, DownloadManager.DownloadManager.getInstance().getThreadCount());
			MainWindow.click("Menu", "Management", "Settings", "Download Threads", "2 Threads");
			Assert.Equal(2, DownloadManager.DownloadManager.getInstance().getThreadCount());
			bool enlarged = ConfigManager.getInstance().getApplicationConfig().EnlargeTitleBar;
			bool monitor = ConfigManager.getInstance().getApplicationConfig().showStatusMonitor;
			MainWindow.click("Menu", "Management", "Settings", "Enlarge Title Bar");
			MainWindow.click("Menu", "Management", "Settings", "Status Monitor");
			// Each toggle is checked against the value read before the click.
			Assert.NotEqual(enlarged, ConfigManager.getInstance().getApplicationConfig().EnlargeTitleBar);
			Assert.NotEqual(monitor, ConfigManager.getInstance().getApplicationConfig().showStatusMonitor);
			MainWindow.click("Menu", "Management", "Gesture Mode");
			// gestureMode is a private field of the form, read by reflection.
			Assert.True((bool)MainWindow.field(MainWindow.form, "gestureMode"));
			MainWindow.click("Menu", "Management", "Gesture Mode");
			Assert.False((bool)MainWindow.field(MainWindow.form, "gestureMode"));
			MainWindow.click("Menu", "Management", "Language", "French");
			Assert.True(LanguageManager.getInstance().isCurrentLanguage("French"));
			MainWindow.click("Menu", "Management", "Language", "English");
			Assert.True(LanguageManager.getInstance().isCurrentLanguage("English"));
		}

		[Fact]
		public void TheStatusMonitorSettingHidesAndShowsTheMonitorAtOnce()
		{
			MainWindow.start();
			// The monitor is statusMon inside the view's toc field.
			Control monitor = (Control)MainWindow.field(MainWindow.field(MainWindow.view(), "toc"), "statusMon");
			bool shown = ConfigManager.getInstance().getApplicationConfig().showStatusMonitor;
			MainWindow.click("Menu", "Management", "Settings", "Status Monitor");
			// The height changes right after the click, with no restart.
			Assert.Equal(!shown, monitor.Height > 0);
			MainWindow.click("Menu", "Management", "Settings", "Status Monitor");
			Assert.Equal(shown, monitor.Height > 0);
		}

		/// <summary>
		/// Serves enclosures that never end, a little at a time: podcasts that stay in the queue.
		/// </summary>
		private static void trickle(object listener)
		{
			try
			{
				// GetContext blocks until a request comes, and each request is served on a pool
				// thread. When the listener is stopped, GetContext throws and the loop ends.
				while (true)
					ThreadPool.QueueUserWorkItem(new WaitCallback(trickleOne), ((HttpListener)listener).GetContext());
			}
			catch (Exception)
			{
			}
		}

		private static void trickleOne(object context)
		{
			HttpListenerResponse response = ((HttpListenerContext)context).Response;
			// The declared length matches the enclosure's. At 100 bytes every 100 ms (about 1000
			// bytes a second), 100000000 bytes would take about 100000 seconds, so the download
			// never finishes within the test.
			response.ContentLength64 = 100000000;
			try
			{
				while (true)
				{
					// Writing throws once the connection is gone, which ends the loop.
					response.OutputStream.Write(new byte[100], 0, 100);
					Thread.Sleep(100);
				}
			}
			catch (Exception)
			{
			}
		}

		[Fact]
		public void ManagementScreensDoTheirOwnCommands()
		{
			MainWindow.start();
			string feed = ServerJobs.writeFeed(server, "", item("Short", "A short talk", ServerJobs.newName("talk") + ".mp3", 1000, "audio/mpeg"));
			int channel = logInWithFeed(feed);
			// The form's own controller, read by reflection, sees the same items as the download
			// code.
			ChannelController channels = (ChannelController)MainWindow.field(MainWindow.form, "channelController");

			MainWindow.answer = delegate(Form dialog)
			{
				((CheckBox)MainWindow.field(dialog, "chkHibernate")).Checked = true;
				return "Done";
			};
			MainWindow.click("Menu", "Management", "Settings", "General Settings");
			Assert.True(ConfigManager.getInstance().getDownloadConfig().blockHibernation);

			// The waitFor ends when the channel has one item whose path no longer starts with
			// "http", that is, once its download is stored in a file.
			waitFor(delegate { return channels.getItemIDList(channel).Length == 1 && !channels.getPodcastPath(channel, channels.getItemIDList(channel)[0]).StartsWith("http"); });
			string talk = channels.getPodcastPath(channel, channels.getItemIDList(channel)[0]);
			MainWindow.answer = delegate(Form dialog)
			{
				((ListView)MainWindow.field(dialog, "lstChannelsList")).Items[0].Selected = true;
				MainWindow.press(dialog, "Delete Podcasts");
				return "Close";
			};
			MainWindow.click("Menu", "Management", "Settings", "Disk Space Manager");
			Assert.False(File.Exists(talk));

			MainWindow.answer = delegate(Form dialog)
			{
				((OpenNETCF.Windows.Forms.ListBoxEx)MainWindow.field(dialog, "lstAllowed")).SelectedIndex = 0;
				MainWindow.press(dialog, "Block");
				return "Done";
			};
			MainWindow.click("Menu", "Management", "Settings", "Internet Connection");
			string[] blocked = ConnectionManager.getInstance().getBlockedConnection();
			Assert.Equal(1, blocked.Length);
			MainWindow.answer = delegate(Form dialog)
			{
				((OpenNETCF.Windows.Forms.ListBoxEx)MainWindow.field(dialog, "lstBlocked")).SelectedIndex = 0;
				MainWindow.press(dialog, "Allow");
				return "Done";
			};
			MainWindow.click("Menu", "Management", "Settings", "Internet Connection");
			Assert.Empty(ConnectionManager.getInstance().getBlockedConnection());
			Assert.Contains(blocked[0], ConnectionManager.getInstance().getAllowedConnection());

			string city = ServerJobs.newName("City");
			string password = ServerJobs.newName("pw");
			// The handler sets the city and the new password, entered twice in the dialog, before
			// Apply.
			MainWindow.answer = delegate(Form dialog)
			{
				((Control)MainWindow.field(dialog, "txtCity")).Text = city;
				((Control)MainWindow.field(dialog, "txtNewPassword")).Text = password;
				((Control)MainWindow.field(dialog, "txtPasswordRepeat")).Text = password;
				return "Apply";
			};
			MainWindow.click("Menu", "Management", "User Profile");
			// state.xml in the data folder holds the account as the server keeps it.
			Assert.Contains(city, File.ReadAllText(Path.Combine(server.DataFolder, "state.xml")));
			// The new password is the account's, on the server and for the next login here.
			Assert.Contains("password=\"" + password + "\"", File.ReadAllText(Path.Combine(server.DataFolder, "state.xml")));
			Assert.Equal(password, UserManager.getInstance().Password);

			// Two endless talks join the feed; the channels' queue refreshes it. With one thread the
			// first downloads and the second waits: the second is started, the first stopped.
			int port;
			// port is set by listen and goes into the endless enclosures' URLs.
			HttpListener slow = LocalSite.listen(out port);
			new Thread(new ParameterizedThreadStart(trickle)).Start(slow);
			// The feed file is found in the served folder by the last segment of the feed's URL.
			string path = Path.Combine(server.StaticFolder, Path.GetFileName(new Uri(feed).LocalPath));
			string endless = "<enclosure url=\"http://127.0.0.1:" + port + "/{0}.mp3\" length=\"100000000\" type=\"audio/mpeg\"/>";
			// Both endless items are put before </channel>; {0} in the URL becomes one or two.
			File.WriteAllText(path, File.ReadAllText(path).Replace("</channel>", "<item><title>One</title><guid>one</guid>" + string.Format(endless, "one") + "</item><item><title>Two</title><guid>two</guid>" + string.Format(endless, "two") + "</item></channel>"));
			// With one thread, only one of the two endless downloads can run.
			MainWindow.click("Menu", "Management", "Settings", "Download Threads", "1 Thread");
			MainWindow.answer = delegate(Form dialog)
			{
				// The refresh runs from within the Channel's Queue dialog, which is then closed.
				MainWindow.press(dialog, "Refresh All Channels");
				return "Close";
			};
			MainWindow.click("Menu", "Management", "Queues", "Channel's Queue");
			waitFor(delegate { return DownloadManager.DownloadManager.getInstance().getDownloadView().Length == 2; });
			DownloadManager.DownloadableItem[] view = DownloadManager.DownloadManager.getInstance().getDownloadView();
			MainWindow.answer = delegate(Form dialog)
			{
				Control queue = (Control)MainWindow.field(dialog, "listQueue");
				DownloadManager.DownloadableItem[] shown = (DownloadManager.DownloadableItem[])MainWindow.field(dialog, "view");
				// Returning "" leaves the dialog unanswered, so it is offered again at the next
				// 100 ms tick until it shows two entries with the first one downloading.
				if (shown.Length < 2 || !shown[0].isCurrentlyDownloading)
					return "";
				((OpenNETCF.Windows.Forms.ListBoxEx)queue).SelectedIndex = 1;
				// The waiting second entry is started first and the running first one stopped
				// after, as the comment above the feed change says.
				MainWindow.press(dialog, "Download Now");
				((OpenNETCF.Windows.Forms.ListBoxEx)queue).SelectedIndex = 0;
				MainWindow.press(dialog, "Stop");
				return "Done";
			};
			MainWindow.click("Menu", "Management", "Queues", "Podcast Queue");
			// The stopped download ends without being queued again.
			waitFor(delegate { return !view[0].IsStopping; });
			// Only the second download stays in the view, and it is the one running.
			Assert.Equal(new DownloadManager.DownloadableItem[] { view[1] }, DownloadManager.DownloadManager.getInstance().getDownloadView());
			Assert.True(view[1].isCurrentlyDownloading);
			// Stopping the listener ends the trickle loop and every download it serves.
			slow.Stop();
			// Sets two threads back for later tests.
			MainWindow.click("Menu", "Management", "Settings", "Download Threads", "2 Threads");
		}

		/// <summary>
		/// The names of the editor's entries, as the menu shows them.
		/// </summary>
		private static string actions()
		{
			string names = "";
			MainWindow.run(delegate
			{
				// The menu's second top-level entry; raising its popup builds the editor's
				// entries, which are read from its first submenu.
				MenuItem menu = MainWindow.form.Menu.MenuItems[1];
				typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { EventArgs.Empty });
				foreach (MenuItem entry in menu.MenuItems[0].MenuItems)
					names += entry.Text + ";";
			});
			return names;
		}

		private static void tap(int msg, int x, int y)
		{
			// The tap is sent to the view, so x and y are in the view's client coordinates.
			MainWindow.run(delegate { MainWindow.send(MainWindow.view(), msg, 0, x, y); });
		}

		[Fact]
		public void KeysTapsAndGesturesReachTheViewThroughTheMessageFilter()
		{
			MainWindow.start();
			logInWithChannel("<item><title>Only</title><description>The only page</description></item>");
			// 0x28 is the Down key's code. Before it the root folder is chosen, so the editor
			// offers Create Folder; after it the channel is chosen and offers Open.
			Assert.Contains("Create Folder", actions());
			MainWindow.key(0x28);
			Assert.Contains("Open", actions());

			// A swipe up in gesture mode is the Up key.
			MainWindow.click("Menu", "Management", "Gesture Mode");
			// 0x201 and 0x202 are left button down and up; the pointer goes from y 150 to y 100, a
			// 50-pixel swipe up.
			tap(0x201, 100, 150);
			tap(0x202, 100, 100);
			MainWindow.click("Menu", "Management", "Gesture Mode");
			// The swipe acted as Up and chose the root again.
			Assert.Contains("Create Folder", actions());

			// Down, Select open the channel; a tap on its first page opens its item. Taps are
			// measured from under the device's 26 pixel title bar, where the form's client starts.
			Assert.Equal(new System.Drawing.Point(0, 26), MainWindow.form.PointToScreen(System.Drawing.Point.Empty));
			// Down then Enter (0x0D) opens the channel; its first page says "Press enter".
			MainWindow.key(0x28);
			MainWindow.key(0x0D);
			Assert.Contains("Press enter", MainWindow.page());
			// Down and up at the same point, (120, 150), make a tap rather than a swipe.
			tap(0x201, 120, 150);
			tap(0x202, 120, 150);
			Assert.Contains("The only page", MainWindow.page());

			// The key assigned to full screen switches it on and off.
			MainWindow.answer = delegate(Form dialog)
			{
				// The handler presses F5 in the Key Assignment dialog, which assigns it to full
				// screen.
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { new KeyEventArgs(Keys.F5) });
				return "Ok";
			};
			MainWindow.click("Menu", "Management", "Settings", "Key Assignment");
			Assert.Equal((int)Keys.F5, ConfigManager.getInstance().getApplicationConfig().FullScreenKey);
			MainWindow.key((int)Keys.F5);
			// In full screen the form has no menu.
			Assert.Null(MainWindow.form.Menu);
			MainWindow.key((int)Keys.F5);
			Assert.NotNull(MainWindow.form.Menu);
		}

		[Fact]
		public void KeysStillReachTheViewWhenTheirWindowLeftTheFormOrClosed()
		{
			MainWindow.start();
			logInWithChannel("<item><title>Only</title><description>The only page</description></item>");
			// Opening the channel takes the tree off the form; the next key still goes to it.
			Control tree = MainWindow.find(MainWindow.form, typeof(TreeView));
			MainWindow.post(tree, 0x100, 0x28, 0, 0);
			MainWindow.post(tree, 0x100, 0x0D, 0, 0);
			// The first Enter opens the channel and takes the tree off the form. The second Enter,
			// still posted to the tree, opens the item.
			MainWindow.post(tree, 0x100, 0x0D, 0, 0);
			Assert.Contains("The only page", MainWindow.page());

			// Once the key assignment dialog has closed, keys go to no window.
			MainWindow.answer = delegate(Form dialog)
			{
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { new KeyEventArgs(Keys.F5) });
				return "Ok";
			};
			MainWindow.click("Menu", "Management", "Settings", "Key Assignment");
			// A null target gives a zero handle, so only the message filters can act on the key.
			MainWindow.post(null, 0x100, (int)Keys.F5, 0, 0);
			Assert.Null(MainWindow.form.Menu);
			MainWindow.post(null, 0x100, (int)Keys.F5, 0, 0);
			Assert.NotNull(MainWindow.form.Menu);
		}

		[Fact]
		public void ATapOnTheTreeAfterADialogClosedSelectsItsChannel()
		{
			MainWindow.start();
			// An empty feed is enough here, since only the channel's tree entry is tapped.
			logInWithChannel("");
			// My Channels shows the hub's tree where the hub shows a channel.
			if (MainWindow.find(MainWindow.form, typeof(TreeView)) == null)
				MainWindow.click("My Channels");
			MainWindow.answer = delegate(Form dialog) { return "Close"; };
			// Closing a dialog is what the tap below must survive.
			MainWindow.click("Menu", "Management", "About");
			TreeView tree = (TreeView)MainWindow.find(MainWindow.form, typeof(TreeView));
			// The node's bounds are in the tree's client coordinates, as post needs; the tap lands
			// 5 pixels inside them.
			System.Drawing.Rectangle channel = tree.Nodes[0].Nodes[0].Bounds;
			// wParam 1 on the button-down marks the left button as held.
			MainWindow.post(tree, 0x201, 1, channel.X + 5, channel.Y + 5);
			MainWindow.post(tree, 0x202, 0, channel.X + 5, channel.Y + 5);
			Assert.True(tree.Focused);
			Assert.Same(tree.Nodes[0].Nodes[0], tree.SelectedNode);
		}

		[Fact]
		public void ATapOnAnEntryOfMyHubsDiscoverListOpensThatList()
		{
			MainWindow.start();
			MainWindow.click("My Channels");
			// 0x27 is the Right key, which moves from My Channels to Discover.
			MainWindow.key(0x27);
			Assert.Equal("Discover", title());
			Control entry = MainWindow.view().getInnerControl().Controls[0];
			// Takes the centre of the first entry (for a 200 by 40 entry, point (100, 20)) into
			// screen coordinates, then into the view's, since tap sends to the view.
			System.Drawing.Point at = MainWindow.view().PointToClient(entry.PointToScreen(new System.Drawing.Point(entry.Width / 2, entry.Height / 2)));
			// Only the button-down is sent; it alone opens the list.
			tap(0x201, at.X, at.Y);
			Assert.Equal("Newest Channels", listTitle());
		}

		[Fact]
		public void TheTodayFeedWritesTheLatestItemAndOpensItWhenThePlugInAsks()
		{
			MainWindow.start();
			int channel = logInWithChannel("<item><title>Market day</title><description>Fresh fruit on the square</description></item>");
			ChannelController channels = (ChannelController)MainWindow.field(MainWindow.form, "channelController");

			// The Today screen settings: only this channel shows its new items.
			MainWindow.answer = delegate(Form dialog)
			{
				// The handler presses Hide All, then selects the first channel under the tree's
				// top node and shows it.
				MainWindow.press(dialog, "Hide All");
				TreeView tree = (TreeView)MainWindow.find(dialog, typeof(TreeView));
				tree.SelectedNode = tree.Nodes[0].Nodes[0];
				MainWindow.press(dialog, "Show / Hide Selected");
				return "Done";
			};
			MainWindow.click("Menu", "Management", "Settings", "Today Screen");
			Assert.True(ChannelManager.getInstance().getChannel(channel).IsInNewItemList);

			// The feed runs at the start, then every ten minutes: here once the item is in.
			waitFor(delegate { return channels.getItemIDList(channel).Length == 1; });
			// The Today manager is given the form's own controller, so it reads the channel's
			// items.
			TodayPlugInIntegration.Manager.getInstance().setChannelController(channels);
			// CreateSubKey opens the key, or makes it if it is absent; the program writes the
			// latest item here.
			OpenNETCF.Win32.RegistryKey today = OpenNETCF.Win32.Registry.CurrentUser.CreateSubKey("System\\State\\EvvaRo");
			waitFor(delegate { return "Market day".Equals(today.GetValue("LatestItemTitle")); });
			// Town is the name logInWithFeed gave the channel.
			Assert.Equal("Town", today.GetValue("LatestItemChannel"));

			// The plug-in, tapped, sends WM_APP+3 to the program.
			MainWindow.run(delegate { MainWindow.send(MainWindow.form, 0x8003, 0, 0, 0); });
			// The page shown is now the latest item.
			Assert.Contains("Fresh fruit on the square", MainWindow.page());
		}
	}
}
