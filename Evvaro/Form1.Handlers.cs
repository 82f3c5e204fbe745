/*
 * Runs the main form's input handling and menu commands, and the first-run and login flow. Key
 * presses become MoveDirection moves sent to mainView while its monitor is held. With gesture mode
 * on, a press and release are turned into the same key presses as swipes or taps. Menu items open
 * views, dialogs and queues, or flip settings that are saved at once through ConfigManager. login
 * creates channelController and folderController, which most handlers then call without a null
 * check, so it must run before them. terminateSafely saves download and folder state and then
 * kills the process, so nothing after it runs.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Net;
using System.Drawing.Drawing2D;
using System.IO;
using Utils2003;
using GUILibrary;
using GUILibrary.Forms;
using OpenNETCF.Diagnostics;
using DownloadManager;
using Utils;
using PlaylistManager;

namespace Evvaro
{
	/// <summary>
	/// Description résumée de Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// When true, presses and releases are read as swipes and taps that raise key presses
		/// instead of being forwarded to mainView. Starts false and follows the mnuGesture check
		/// mark.
		/// </summary>
		private bool gestureMode=false;
		private System.Windows.Forms.MainMenu mainMenu1;
		/// <summary>
		/// Null until login creates it. Later handlers such as Form1_openTodayScreen and
		/// mnuExplorer_Click use it without checking.
		/// </summary>
		private ChannelController channelController=null;
		private System.Windows.Forms.MenuItem mnuSetting;
		private System.Windows.Forms.MenuItem mnuLogout;
		/// <summary>
		/// Must be set before login runs, which asks it for the login state without a null check.
		/// </summary>
		private UserController userController=null;
		/// <summary>
		/// Taken from FolderController.getInstance() during login. The save paths check it for null
		/// before use.
		/// </summary>
		private FolderController folderController=null;
		private System.Windows.Forms.MenuItem mnuLanguage;
		private System.Windows.Forms.MenuItem mnuSepartor2;
		private System.Windows.Forms.MenuItem mnuDiscover;
		private System.Windows.Forms.MenuItem mnuDiscNewest;
		private System.Windows.Forms.MenuItem mnuDiscPopular;
		private System.Windows.Forms.MenuItem mnuDiscSuggestions;
		private System.Windows.Forms.MenuItem mnuPlaylist;
		private System.Windows.Forms.MenuItem mnuPlsAudio;
		private System.Windows.Forms.MenuItem mnuPlsVideo;
		private System.Windows.Forms.MenuItem mnuManagement;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuClose;
		private System.Windows.Forms.MenuItem mnuEditor;
		private System.Windows.Forms.MenuItem mnuGesture;
		private System.Windows.Forms.MenuItem mnuDownloadSettings;
		private System.Windows.Forms.MenuItem mnuDiscSearch;
		private System.Windows.Forms.MenuItem mnuChannelRefresh;
		private System.Windows.Forms.MenuItem mnuPodcastQueue;
		private System.Windows.Forms.MenuItem mnuMemory;
		private System.Windows.Forms.MenuItem mnuConnection;
		private System.Windows.Forms.MenuItem mnuUserProfile;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mnuImageQueue;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mnuStatusMonitor;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem mnuEnlargeTitleBar;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem mnu1Thread;
		private System.Windows.Forms.MenuItem mnu2Thread;
		private System.Windows.Forms.MenuItem mnu3Thread;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem9;
		/// <summary>
		/// The single view that fills the client area. Every key, tap and resize goes to it, and
		/// its monitor serializes Form1_keyPressed.
		/// </summary>
		private MainView mainView;
		private MenuItem mnuFullScreen;
		private MenuItem menuItem11;
		private MenuItem menuItem12;

		private MenuItem mnuExplorer;
		private Loading loadingForm;
		/// <summary>
		/// Where the current gesture began, set by Form1_mouseDown. Point.Empty marks a press that
		/// is not used, so Form1_mouseUp ignores the release that follows.
		/// </summary>
		private Point startMousePosition;

		#region Event Handler
		/// <summary>
		/// Turns a hardware key into one MoveDirection for mainView, or into a full screen toggle
		/// for Zoom. Gesture releases and emulateKey call it directly with a null sender, and the
		/// monitor makes all these calls run one at a time. Keys not listed only flash the wait
		/// cursor.
		/// </summary>
		private void Form1_keyPressed(object sender, KeyEventArgs e)
		{
			// Taken on the view object itself, so any other code that locks mainView waits until
			// this key is handled.
			System.Threading.Monitor.Enter(mainView);
			Cursor.Current  = Cursors.WaitCursor;
            
			switch (e.KeyCode)
		 	{
				case Keys.Zoom:
				{
					SwitchFullScreen();
					break;
				}
 				// The two Windows keys act as held left and right moves, not single steps.
 				case Keys.LWin:
				{
					if (mainView!=null)
						mainView.SendKey(MoveDirection.LeftHolded);
					break;
				}
				case Keys.RWin:
				{
					if (mainView!=null)
						mainView.SendKey(MoveDirection.RightHolded);
					break;
				}
				case Keys.Up:
				{
					if (mainView!=null)
						mainView.SendKey(MoveDirection.Up);
					break;
				}
				case Keys.Down:
				{
					if (mainView!=null)
						mainView.SendKey(MoveDirection.Down);
					break;
				}
				case Keys.Left:
				{
					if (mainView!=null)
						mainView.SendKey(MoveDirection.Left);
					break;
				}
				case Keys.Right:
				{
					if (mainView!=null)
						mainView.SendKey(MoveDirection.Right);
					break;
				}
				case Keys.Select:
				{
					if (mainView!=null)
						mainView.SendKey(MoveDirection.Center);
					break;
				}
			}
			// Cursor reset and monitor release are the last steps. An exception thrown by SendKey
			// or SwitchFullScreen would skip both.
			Cursor.Current = Cursors.Default;
			System.Threading.Monitor.Exit(mainView);
		}

		/// <summary>
		/// Opens the HTML tutorial through Process.Start from the imported diagnostics namespace,
		/// so the shell's handler for .htm files shows it.
		/// </summary>
		private void Form1_helpRequested(object sender, System.EventArgs e)
		{
			// The tutorial is looked up relative to the executable's folder.
			string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
			Process.Start(Path.Combine(Path.GetDirectoryName(path), "static/EvvaroTutorial.htm"));
		}

		/// <summary>
		/// Resizes the view only when its width or height differs from the client area. For
		/// example, a 240x294 view in a 240x268 client area becomes 240x268, and an equal size
		/// causes no relayout.
		/// </summary>
		private void Form1_refreshGUI(object sender, System.EventArgs e)
		{
			if (mainView.Width!=ClientSize.Width || mainView.Height!=ClientSize.Height)
				mainView.setSize(ClientSize.Width,ClientSize.Height);
		}

		/// <summary>
		/// terminateSafely ends by killing the process, so the close does not finish normally. Any
		/// exception is dropped so closing is never blocked by one.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				terminateSafely();
			}
			catch (Exception) {}
		}

		/// <summary>
		/// The check mark is flipped first and gestureMode copies it, so the menu and the flag
		/// always agree.
		/// </summary>
		private void mnuGesture_Click(object sender, System.EventArgs e)
		{
			try
			{
				mnuGesture.Checked = !mnuGesture.Checked;
				gestureMode = mnuGesture.Checked;
			}
			catch (Exception) {}
		}

		/// <summary>
		/// Unlike Form1_refreshGUI, only the width is compared here. A change in height alone does
		/// not resize the view during a paint.
		/// </summary>
		private void Form1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (mainView.Width != ClientSize.Width)
				mainView.setSize(ClientSize.Width, ClientSize.Height);
		}

		/// <summary>
		/// Shows two instruction boxes, then starts the today plugin CAB from the Plugin folder
		/// beside the executable.
		/// </summary>
		private void installItem_Click(object sender, System.EventArgs e)
		{
			string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
			string executablePath = Path.GetDirectoryName(path);
			MessageBox.Show("The today plugin installation will begin when you’ll click ok.\r\nTo activate the plugin :\r\nGo to Windows Start Menu \r\n-> Settings -> Personnal \r\nTab -> Today\r\n","Instruction", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			MessageBox.Show("Validate that Evvaro plugin\r\nis checked in the items tab\r\nand close the form.\r\nThe today plugin will then be displayed","Instruction", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			Process.Start(Path.Combine(executablePath,"Plugin/EvvaroTodayPlugin.CAB"));
			// Only a sender whose exact type is MenuItem is removed from menuItem6, so the entry
			// cannot be started twice from the menu. A call from any other sender leaves the menu
			// as it is.
			if (sender.GetType() == typeof(System.Windows.Forms.MenuItem))
				menuItem6.MenuItems.Remove((MenuItem)sender);
		}

		/// <summary>
		/// Same steps as installItem_Click, with one instruction box, for the home screen plugin
		/// CAB.
		/// </summary>
		private void installHomeItem_Click(object sender, System.EventArgs e)
		{
			string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
			string executablePath = Path.GetDirectoryName(path);
			MessageBox.Show("The home plugin installation will begin when you click ok.\r\nTo activate the plugin, go in settings, home screen and change the home screen layout for Evvaro.\r\nThe home plugin will then be displayed","Instruction", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			Process.Start(Path.Combine(executablePath,"Plugin/HomescreenCab.CAB"));
			if (sender.GetType() == typeof(System.Windows.Forms.MenuItem))
				menuItem6.MenuItems.Remove((MenuItem)sender);
		}

		/// <summary>
		/// Brings the form forward and moves the view to the channel and item the today plugin last
		/// chose. The folder is the one that contains that channel. Both controllers must already
		/// exist, which login ensures.
		/// </summary>
		private void Form1_openTodayScreen(object sender, EventArgs e)
		{
			Focus();
			int chann = channelController.getTodayPluginChannelID();
			int item = channelController.getTodayPluginItemID();
			int folder = folderController.getContainingFolder(chann);
			mainView.setFolderChannelItem(folder,chann,item);
		}

		/// <summary>
		/// Returns whether the press was used. In gesture mode it only records the start point.
		/// Otherwise it forwards the press if the point lies inside mainView, edges included,
		/// translated to view coordinates. For example, with the view at (0,26), a press at
		/// (100,50) is sent as (100,24).
		/// </summary>
		private bool Form1_mouseDown(Point point)
		{
			bool ret=false;
			if (gestureMode)
			{
				// Height is the form's own height. A press at or below it clears the start point,
				// so its release is ignored.
				if (point.Y < Height)
				{
					startMousePosition = point;
					ret = true;
				}
				else
					startMousePosition = Point.Empty;
			}
			else
				if (mainView.Top <= point.Y && mainView.Bottom >= point.Y && mainView.Left <= point.X && mainView.Right >= point.X)
					ret = mainView.SendMouseDown(new Point(point.X - mainView.Location.X, point.Y - mainView.Location.Y));
			return ret;
		}

		/// <summary>
		/// Classifies a gesture release. A move of more than 10 pixels on either axis is a swipe
		/// along the larger axis. A small move counts as a tap when either axis moved less than 6
		/// pixels. Every release with a valid start returns true, even when no key is sent.
		/// </summary>
		private bool Form1_mouseUp(Point point)
		{
			bool ret = false;
			if (gestureMode && point.Y < Height && startMousePosition != Point.Empty)
			{
				ret = true;
				// Signed deltas give the swipe direction, and dx2 and dy2 below are their absolute
				// values. For example, a start of (50,100) and an end of (80,105) gives dx=30 and
				// dy=5, so dx2=30 > 10 and dx2 > dy2 with dx > 0 sends Right.
				int dx = point.X - startMousePosition.X;
				int dy = point.Y - startMousePosition.Y;
				int dx2 = dx;
				if (dx2 < 0)
					dx2 *= -1;
				int dy2 = dy;
				if (dy2 < 0)
					dy2 *= -1;
				// If neither axis passes 10, both values are at most 10. The tap test then sends
				// Select for (3,8) but nothing for (8,8).
				if (dx2 > 10 || dy2 > 10)
				{
					if (dx2 > dy2)
					{
						if (dx > 0)
							Form1_keyPressed(null,new KeyEventArgs(Keys.Right));
						else
							Form1_keyPressed(null,new KeyEventArgs(Keys.Left));
					}
					// Equal magnitudes, such as dx2 = dy2 = 20, match neither branch, so that
					// swipe sends no key.
					if (dy2 > dx2)
					{
						if (dy > 0)
							Form1_keyPressed(null,new KeyEventArgs(Keys.Down));
						else
							Form1_keyPressed(null,new KeyEventArgs(Keys.Up));
					}
				}
				else
				if (dx2 < 6 || dy2 < 6)
					Form1_keyPressed(null, new KeyEventArgs(Keys.Select));
			}
			return ret;
		}

		/// <summary>
		/// Reloads the view on the folder the folder controller reports as current.
		/// </summary>
		private void ReSetView()
		{
			mainView.setFolderID(folderController.getCurrentFolder(),-1);
		}
		#endregion

		#region MenuItem Handler

		/// <summary>
		/// Builds a MenuItem tree from an ActionEntry tree by recursing once per sub-action, so the
		/// menu depth equals the action depth. A null entry gives null. The click callback is
		/// attached only when one is set, and the check state is copied as it is.
		/// </summary>
		static private MenuItem getMenuItem(ActionEntry toConvert)
		{
			if (toConvert != null)
			{
				MenuItem item = new MenuItem();
				item.Text = toConvert.Name;
				if (toConvert.callback != null)
					item.Click += toConvert.callback;
				item.Checked = toConvert.isChecked;
				// getSubActions() is called on every pass and must return an array, since its
				// Length is read without a null check.
				for (int i = 0; i < toConvert.getSubActions().Length; i++)
					item.MenuItems.Add(getMenuItem(toConvert.getSubActions()[i]));
				return item;
			}
			else
				return null;
		}

		/// <summary>
		/// Adds every channel ID the sync reports to the root folder.
		/// </summary>
		private void channelController_synced(int[] channelIDList)
		{
			folderController.addChannelListToRoot(channelIDList);
		}

		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// Constructeur.
		/// </summary>
		public Form1()
		{
			//
			// Requis pour la prise en charge du concepteur Windows Form
			//
			Init();
			// Made here, on the UI thread, so that the new connection prompt runs on it.
			ConnectionManager.invokeCtrl.CreateControl();
			// Handlers are attached after Init has built the menus, so a handler cannot run before
			// the menu fields exist.
			Load += new System.EventHandler(Form1_Load);
			Closing += new System.ComponentModel.CancelEventHandler(Form1_Closing);
			// As on the device, the client area starts under the 26 pixel title bar, where the
			// key handler measures taps from; here the menu bar lies between the two.
			StartPosition = FormStartPosition.Manual;
			// With a 20 pixel menu bar, for example, the form is placed at y = 6. SwitchFullScreen
			// restores this same spot when it leaves full screen.
			Location = new Point(0, 26 - SystemInformation.MenuHeight);
		}
		#endregion

		#region Implicit code
		/// <summary>
		/// Builds the whole menu tree. Each entry's text and enabled state come from the form's
		/// resources, keyed by the field name. The main menu has two top-level entries, menuItem1
		/// and mnuSetting, and every other entry hangs below mnuSetting.
		/// </summary>
		private void Init()
		{
			System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.mainMenu1 = new global::System.Windows.Forms.MainMenu();
			this.menuItem1 = new global::System.Windows.Forms.MenuItem();
			this.mnuSetting = new global::System.Windows.Forms.MenuItem();
			this.mnuEditor = new global::System.Windows.Forms.MenuItem();
			this.mnuSepartor2 = new global::System.Windows.Forms.MenuItem();
			this.mnuDiscover = new global::System.Windows.Forms.MenuItem();
			this.mnuDiscNewest = new global::System.Windows.Forms.MenuItem();
			this.mnuDiscPopular = new global::System.Windows.Forms.MenuItem();
			this.mnuDiscSuggestions = new global::System.Windows.Forms.MenuItem();
			this.mnuDiscSearch = new global::System.Windows.Forms.MenuItem();
			this.mnuPlaylist = new global::System.Windows.Forms.MenuItem();
			this.mnuPlsAudio = new global::System.Windows.Forms.MenuItem();
			this.mnuPlsVideo = new global::System.Windows.Forms.MenuItem();
			this.mnuManagement = new global::System.Windows.Forms.MenuItem();
			this.menuItem5 = new global::System.Windows.Forms.MenuItem();
			this.mnuChannelRefresh = new global::System.Windows.Forms.MenuItem();
			this.mnuPodcastQueue = new global::System.Windows.Forms.MenuItem();
			this.mnuImageQueue = new global::System.Windows.Forms.MenuItem();
			this.menuItem3 = new global::System.Windows.Forms.MenuItem();
			this.menuItem6 = new global::System.Windows.Forms.MenuItem();
			this.mnuDownloadSettings = new global::System.Windows.Forms.MenuItem();
			this.menuItem7 = new global::System.Windows.Forms.MenuItem();
			this.mnu1Thread = new global::System.Windows.Forms.MenuItem();
			this.mnu2Thread = new global::System.Windows.Forms.MenuItem();
			this.mnu3Thread = new global::System.Windows.Forms.MenuItem();
			this.mnuEnlargeTitleBar = new global::System.Windows.Forms.MenuItem();
			this.mnuStatusMonitor = new global::System.Windows.Forms.MenuItem();
			this.mnuMemory = new global::System.Windows.Forms.MenuItem();
			this.mnuConnection = new global::System.Windows.Forms.MenuItem();
			this.menuItem4 = new global::System.Windows.Forms.MenuItem();
			this.mnuUserProfile = new global::System.Windows.Forms.MenuItem();
			this.mnuAbout = new global::System.Windows.Forms.MenuItem();
			this.menuItem8 = new global::System.Windows.Forms.MenuItem();
			this.mnuGesture = new global::System.Windows.Forms.MenuItem();
			this.menuItem2 = new global::System.Windows.Forms.MenuItem();
			this.mnuLanguage = new global::System.Windows.Forms.MenuItem();
			this.mnuLogout = new global::System.Windows.Forms.MenuItem();
			this.mnuClose = new global::System.Windows.Forms.MenuItem();
			this.menuItem10 = new global::System.Windows.Forms.MenuItem();
			this.menuItem9 = new global::System.Windows.Forms.MenuItem();
			this.mnuExplorer = new global::System.Windows.Forms.MenuItem();
			this.menuItem11 = new global::System.Windows.Forms.MenuItem();
			this.menuItem12 = new global::System.Windows.Forms.MenuItem();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.mnuSetting);
			// A resource value cast to bool must exist and be a bool, or Init throws before the
			// form is built.
			this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
			this.menuItem1.Text = resources.GetString("menuItem1.Text");
			this.menuItem1.Click += new global::System.EventHandler(this.menuItem1_Click_1);
			this.mnuSetting.Enabled = ((bool)(resources.GetObject("mnuSetting.Enabled")));
			this.mnuSetting.MenuItems.Add(this.mnuEditor);
			this.mnuSetting.MenuItems.Add(this.mnuSepartor2);
			this.mnuSetting.MenuItems.Add(this.mnuDiscover);
			this.mnuSetting.MenuItems.Add(this.mnuPlaylist);
			this.mnuSetting.MenuItems.Add(this.mnuManagement);
			this.mnuSetting.MenuItems.Add(this.menuItem10);
			this.mnuSetting.MenuItems.Add(this.menuItem9);
			this.mnuSetting.MenuItems.Add(this.mnuExplorer);
			this.mnuSetting.Text = resources.GetString("mnuSetting.Text");
			// The Popup event is raised each time the Settings menu opens, before its entries are
			// shown.
			this.mnuSetting.Popup += new System.EventHandler(mnuSetting_Popup);
			this.mnuEditor.Enabled = ((bool)(resources.GetObject("mnuEditor.Enabled")));
			this.mnuEditor.Text = resources.GetString("mnuEditor.Text");
			this.mnuSepartor2.Enabled = ((bool)(resources.GetObject("mnuSepartor2.Enabled")));
			this.mnuSepartor2.Text = resources.GetString("mnuSepartor2.Text");
			this.mnuDiscover.Enabled = ((bool)(resources.GetObject("mnuDiscover.Enabled")));
			this.mnuDiscover.MenuItems.Add(this.mnuDiscNewest);
			this.mnuDiscover.MenuItems.Add(this.mnuDiscPopular);
			this.mnuDiscover.MenuItems.Add(this.mnuDiscSuggestions);
			this.mnuDiscover.MenuItems.Add(this.mnuDiscSearch);
			this.mnuDiscover.Text = resources.GetString("mnuDiscover.Text");
			this.mnuDiscNewest.Enabled = ((bool)(resources.GetObject("mnuDiscNewest.Enabled")));
			this.mnuDiscNewest.Text = resources.GetString("mnuDiscNewest.Text");
			this.mnuDiscNewest.Click += new global::System.EventHandler(this.mnuDiscNewest_Click);
			this.mnuDiscPopular.Enabled = ((bool)(resources.GetObject("mnuDiscPopular.Enabled")));
			this.mnuDiscPopular.Text = resources.GetString("mnuDiscPopular.Text");
			this.mnuDiscPopular.Click += new global::System.EventHandler(this.mnuDiscPopular_Click);
			this.mnuDiscSuggestions.Enabled = ((bool)(resources.GetObject("mnuDiscSuggestions.Enabled")));
			this.mnuDiscSuggestions.Text = resources.GetString("mnuDiscSuggestions.Text");
			this.mnuDiscSuggestions.Click += new global::System.EventHandler(this.mnuDiscSuggestions_Click);
			this.mnuDiscSearch.Enabled = ((bool)(resources.GetObject("mnuDiscSearch.Enabled")));
			this.mnuDiscSearch.Text = resources.GetString("mnuDiscSearch.Text");
			this.mnuDiscSearch.Click += new global::System.EventHandler(this.mnuDiscSearch_Click);
			this.mnuPlaylist.Enabled = ((bool)(resources.GetObject("mnuPlaylist.Enabled")));
			this.mnuPlaylist.MenuItems.Add(this.mnuPlsAudio);
			this.mnuPlaylist.MenuItems.Add(this.mnuPlsVideo);
			this.mnuPlaylist.Text = resources.GetString("mnuPlaylist.Text");
			this.mnuPlsAudio.Enabled = ((bool)(resources.GetObject("mnuPlsAudio.Enabled")));
			this.mnuPlsAudio.Text = resources.GetString("mnuPlsAudio.Text");
			this.mnuPlsAudio.Click += new global::System.EventHandler(this.mnuPlsAudio_Click);
			this.mnuPlsVideo.Enabled = ((bool)(resources.GetObject("mnuPlsVideo.Enabled")));
			this.mnuPlsVideo.Text = resources.GetString("mnuPlsVideo.Text");
			this.mnuPlsVideo.Click += new global::System.EventHandler(this.mnuPlsVideo_Click);
			this.mnuManagement.Enabled = ((bool)(resources.GetObject("mnuManagement.Enabled")));
			this.mnuManagement.MenuItems.Add(this.menuItem5);
			this.mnuManagement.MenuItems.Add(this.menuItem6);
			this.mnuManagement.MenuItems.Add(this.mnuUserProfile);
			this.mnuManagement.MenuItems.Add(this.mnuAbout);
			this.mnuManagement.MenuItems.Add(this.menuItem8);
			this.mnuManagement.MenuItems.Add(this.mnuGesture);
			this.mnuManagement.MenuItems.Add(this.menuItem2);
			this.mnuManagement.MenuItems.Add(this.mnuLanguage);
			this.mnuManagement.MenuItems.Add(this.mnuLogout);
			this.mnuManagement.MenuItems.Add(this.mnuClose);
			this.mnuManagement.Text = resources.GetString("mnuManagement.Text");
			this.menuItem5.Enabled = ((bool)(resources.GetObject("menuItem5.Enabled")));
			this.menuItem5.MenuItems.Add(this.mnuChannelRefresh);
			this.menuItem5.MenuItems.Add(this.mnuPodcastQueue);
			this.menuItem5.MenuItems.Add(this.mnuImageQueue);
			this.menuItem5.MenuItems.Add(this.menuItem3);
			this.menuItem5.Text = resources.GetString("menuItem5.Text");
			this.mnuChannelRefresh.Enabled = ((bool)(resources.GetObject("mnuChannelRefresh.Enabled")));
			this.mnuChannelRefresh.Text = resources.GetString("mnuChannelRefresh.Text");
			this.mnuChannelRefresh.Click += new global::System.EventHandler(this.mnuChannelRefresh_Click);
			this.mnuPodcastQueue.Enabled = ((bool)(resources.GetObject("mnuPodcastQueue.Enabled")));
			this.mnuPodcastQueue.Text = resources.GetString("mnuPodcastQueue.Text");
			this.mnuPodcastQueue.Click += new global::System.EventHandler(this.mnuPodcastQueue_Click);
			this.mnuImageQueue.Enabled = ((bool)(resources.GetObject("mnuImageQueue.Enabled")));
			this.mnuImageQueue.Text = resources.GetString("mnuImageQueue.Text");
			this.mnuImageQueue.Click += new global::System.EventHandler(this.mnuImageQueue_Click);
			this.menuItem3.Enabled = ((bool)(resources.GetObject("menuItem3.Enabled")));
			this.menuItem3.Text = resources.GetString("menuItem3.Text");
			// menuItem3 is wired to mnuMyPaidSubscription_Click. Here, and for menuItem9 and
			// menuItem12 below, the field name and the handler name differ.
			this.menuItem3.Click += new global::System.EventHandler(this.mnuMyPaidSubscription_Click);
			// The entries added to menuItem6 are the ones the plugin install handlers remove
			// themselves from.
			this.menuItem6.Enabled = ((bool)(resources.GetObject("menuItem6.Enabled")));
			this.menuItem6.MenuItems.Add(this.mnuDownloadSettings);
			this.menuItem6.MenuItems.Add(this.menuItem7);
			this.menuItem6.MenuItems.Add(this.mnuEnlargeTitleBar);
			this.menuItem6.MenuItems.Add(this.mnuStatusMonitor);
			this.menuItem6.MenuItems.Add(this.mnuMemory);
			this.menuItem6.MenuItems.Add(this.mnuConnection);
			this.menuItem6.MenuItems.Add(this.menuItem4);
			this.menuItem6.MenuItems.Add(this.menuItem12);
			this.menuItem6.Text = resources.GetString("menuItem6.Text");
			this.mnuDownloadSettings.Enabled = ((bool)(resources.GetObject("mnuDownloadSettings.Enabled")));
			this.mnuDownloadSettings.Text = resources.GetString("mnuDownloadSettings.Text");
			this.mnuDownloadSettings.Click += new global::System.EventHandler(this.mnuDownloadSettings_Click);
			this.menuItem7.Enabled = ((bool)(resources.GetObject("menuItem7.Enabled")));
			this.menuItem7.MenuItems.Add(this.mnu1Thread);
			this.menuItem7.MenuItems.Add(this.mnu2Thread);
			this.menuItem7.MenuItems.Add(this.mnu3Thread);
			this.menuItem7.Text = resources.GetString("menuItem7.Text");
			this.mnu1Thread.Enabled = ((bool)(resources.GetObject("mnu1Thread.Enabled")));
			this.mnu1Thread.Text = resources.GetString("mnu1Thread.Text");
			this.mnu1Thread.Click += new global::System.EventHandler(this.mnu1Thread_Click);
			this.mnu2Thread.Enabled = ((bool)(resources.GetObject("mnu2Thread.Enabled")));
			this.mnu2Thread.Text = resources.GetString("mnu2Thread.Text");
			this.mnu2Thread.Click += new global::System.EventHandler(this.mnu2Thread_Click);
			this.mnu3Thread.Enabled = ((bool)(resources.GetObject("mnu3Thread.Enabled")));
			this.mnu3Thread.Text = resources.GetString("mnu3Thread.Text");
			this.mnu3Thread.Click += new global::System.EventHandler(this.mnu3Thread_Click);
			this.mnuEnlargeTitleBar.Enabled = ((bool)(resources.GetObject("mnuEnlargeTitleBar.Enabled")));
			this.mnuEnlargeTitleBar.Text = resources.GetString("mnuEnlargeTitleBar.Text");
			this.mnuEnlargeTitleBar.Click += new global::System.EventHandler(this.mnuEnlargeTitleBar_Click);
			this.mnuStatusMonitor.Enabled = ((bool)(resources.GetObject("mnuStatusMonitor.Enabled")));
			this.mnuStatusMonitor.Text = resources.GetString("mnuStatusMonitor.Text");
			this.mnuStatusMonitor.Click += new global::System.EventHandler(this.mnuStatusMonitor_Click);
			this.mnuMemory.Enabled = ((bool)(resources.GetObject("mnuMemory.Enabled")));
			this.mnuMemory.Text = resources.GetString("mnuMemory.Text");
			this.mnuMemory.Click += new global::System.EventHandler(this.mnuMemory_Click);
			this.mnuConnection.Enabled = ((bool)(resources.GetObject("mnuConnection.Enabled")));
			this.mnuConnection.Text = resources.GetString("mnuConnection.Text");
			this.mnuConnection.Click += new global::System.EventHandler(this.mnuConnection_Click);
			this.menuItem4.Enabled = ((bool)(resources.GetObject("menuItem4.Enabled")));
			this.menuItem4.Text = resources.GetString("menuItem4.Text");
			this.menuItem4.Click += new global::System.EventHandler(this.menuItem4_Click_1);
			this.mnuUserProfile.Enabled = ((bool)(resources.GetObject("mnuUserProfile.Enabled")));
			this.mnuUserProfile.Text = resources.GetString("mnuUserProfile.Text");
			this.mnuUserProfile.Click += new global::System.EventHandler(this.mnuUserProfile_Click);
			this.mnuAbout.Enabled = ((bool)(resources.GetObject("mnuAbout.Enabled")));
			this.mnuAbout.Text = resources.GetString("mnuAbout.Text");
			this.mnuAbout.Click += new global::System.EventHandler(this.mnuAbout_Click);
			this.menuItem8.Enabled = ((bool)(resources.GetObject("menuItem8.Enabled")));
			this.menuItem8.Text = resources.GetString("menuItem8.Text");
			this.mnuGesture.Enabled = ((bool)(resources.GetObject("mnuGesture.Enabled")));
			this.mnuGesture.Text = resources.GetString("mnuGesture.Text");
			this.mnuGesture.Click += new global::System.EventHandler(this.mnuGesture_Click);
			this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
			this.menuItem2.Text = resources.GetString("menuItem2.Text");
			this.mnuLanguage.Enabled = ((bool)(resources.GetObject("mnuLanguage.Enabled")));
			this.mnuLanguage.Text = resources.GetString("mnuLanguage.Text");
			this.mnuLogout.Enabled = ((bool)(resources.GetObject("mnuLogout.Enabled")));
			this.mnuLogout.Text = resources.GetString("mnuLogout.Text");
			this.mnuLogout.Click += new global::System.EventHandler(this.mnuLogout_Click);
			this.mnuClose.Enabled = ((bool)(resources.GetObject("mnuClose.Enabled")));
			this.mnuClose.Text = resources.GetString("mnuClose.Text");
			this.mnuClose.Click += new global::System.EventHandler(this.mnuClose_Click);
			this.menuItem10.Enabled = ((bool)(resources.GetObject("menuItem10.Enabled")));
			this.menuItem10.Text = resources.GetString("menuItem10.Text");
			this.menuItem9.Enabled = ((bool)(resources.GetObject("menuItem9.Enabled")));
			this.menuItem9.Text = resources.GetString("menuItem9.Text");
			// menuItem9 opens the tutorial dialog in help mode through mnuHelp_Click.
			this.menuItem9.Click += new global::System.EventHandler(this.mnuHelp_Click);
			this.mnuExplorer.Enabled = ((bool)(resources.GetObject("mnuExplorer.Enabled")));
			this.mnuExplorer.Text = resources.GetString("mnuExplorer.Text");
			this.mnuExplorer.Click += new global::System.EventHandler(this.mnuExplorer_Click);
			this.menuItem12.Enabled = ((bool)(resources.GetObject("menuItem12.Enabled")));
			this.menuItem12.Text = resources.GetString("menuItem12.Text");
			this.menuItem12.Click += new global::System.EventHandler(this.menuItem12_Click);
			this.ClientSize = ((global::System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Font = ((global::System.Drawing.Font)(resources.GetObject("$this.Font")));
			// The constructor later replaces this location with its own top offset.
			this.Location = ((global::System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Menu = this.mainMenu1;
			this.Text = resources.GetString("$this.Text");
		}
		#endregion

		#region Method
		/// <summary>
		/// Sends one arrow key chosen from the tick count. For example, a count of 10 gives 10 % 4
		/// = 2, which sends Left. Environment.TickCount goes negative once it wraps, and C# % then
		/// gives 0 to -3. A count of -7 gives -3, which falls to default and is only logged.
		/// </summary>
		public void emulateKey(object sender, EventArgs e)
		{
			switch(System.Environment.TickCount%4)
			{
				case 0:
				{
					Form1_keyPressed(null,new KeyEventArgs(Keys.Up));
					break;
				}
				case 1:
				{
					Form1_keyPressed(null,new KeyEventArgs(Keys.Down));
					break;
				}
				case 2:
				{
					Form1_keyPressed(null,new KeyEventArgs(Keys.Left));
					break;
				}
				case 3:
				{
					Form1_keyPressed(null,new KeyEventArgs(Keys.Right));
					break;
				}
				default:
				{
					DebugLogger.getInstance().writeLine("Invalid key received ");
					break;
				}
			}
		}

		/// <summary>
		/// Login procedure
		/// </summary>
		private void login()
		{
			// The first-run wizard runs only when no user is logged in. step moves through EULA
			// (0), account (1), settings (2), suggestions (3), OPML import (4) and tutorial (5).
			// An OK result moves forward and a cancel goes back.
			if (!userController.isLoggedIn())
			{
				bool notDone=false;
				ArrayList idToSubscribes = new ArrayList(10);
				ArrayList myIdList = new ArrayList(10);
				ArrayList idToUnsubscribes = new ArrayList(10);
				int step = 0;
				// The loop ends only when notDone is set true, which happens only after the
				// tutorial at step 5 returns OK.
				while (!notDone)
				{
					switch (step)
					{
						case 0:
						{
							Eula eula = new Eula();
							if (eula.ShowDialog() == DialogResult.OK)
								step++;
							else
							{
								Cursor.Current = Cursors.WaitCursor;
								// Declining the EULA saves state and kills the process.
								terminateSafely();
							}
							eula.Dispose();
							break;
						}
						case 1:
						{
							UserStartup frmStartup = new UserStartup();
							frmStartup.setUserController(userController);
							Cursor.Current = Cursors.Default;
							
							if (ConfigManager.getInstance().getApplicationConfig().OEMBuild)
							{
                                
								try
								{
									// On an OEM build no account dialog is shown. forceNoAccount
									// either moves on with new controllers or sends the user back
									// to the EULA.
									if (UserStartup.forceNoAccount())
									{
										step++;
										channelController = new ChannelController();
										folderController = FolderController.getInstance();
									}
									else
										step--;
								}
								catch (Exception ex)
								{
									// The exception message itself is compared with the text
									// "WebException". Either way step stays at 1, so the step is
									// tried again on the next pass.
									if (ex.Message.Equals("WebException"))
										MessageBox.Show("An internet connection is required");
									else
										MessageBox.Show("Error :\r\n"+ex.Message);
								}
							}
							else
							{
								frmStartup.startViaFuw();
							
								// A cancel goes back to step 0 and shows the EULA again.
								if (frmStartup.ShowDialog() == DialogResult.OK)
								{
									// Check usermode to remove or not the option to edit user profile
									if (userController.isTemporaryUser())
										mnuUserProfile.Enabled = false;
									else
										mnuUserProfile.Enabled = true;
					
									step++;
									channelController = new ChannelController();
									folderController = FolderController.getInstance();
					
								}
								else
									step--;
							}
							frmStartup.Dispose();
							break;
						}
						case 2:
						{
							FuwSettings frmSettings = new FuwSettings();
							if (frmSettings.ShowDialog() == DialogResult.OK)
							{
								step++;
								Cursor.Current = Cursors.WaitCursor;
							}
							else
								if (ConfigManager.getInstance().getApplicationConfig().OEMBuild)
								step-=2;
							else
								step--;
							frmSettings.Dispose();
							break;
						}
						case 3:
						{
							// The controllers are created here if the account step was skipped.
							// Going back and forth through the wizard reuses the ones already
							// made.
							if (channelController == null)
								channelController = new ChannelController();
							if (folderController == null)
								folderController = FolderController.getInstance();
							// The current subscriptions are reloaded on every visit.
							// idToSubscribes and idToUnsubscribes keep whatever the dialog leaves
							// in them across visits, and they are applied after the loop.
							myIdList.Clear();
							myIdList.AddRange(channelController.getChannelIdList());
							FuwSuggestion frmSuggestion = new FuwSuggestion(idToSubscribes,myIdList,idToUnsubscribes);
							Cursor.Current = Cursors.Default;
							if (frmSuggestion.ShowDialog() == DialogResult.OK)
								step++;
							else
								step--;
							frmSuggestion.Dispose();
							break;
						}
						case 4:
						{
							FuwImportOpml fuwOpml = new FuwImportOpml(folderController,channelController);
							if (fuwOpml.ShowDialog() == DialogResult.OK)
								step++;
							else
							{
								step--;
								Cursor.Current = Cursors.WaitCursor;
							}

							fuwOpml.Dispose();
							break;
						}
						case 5:
						{
							FuwTutorial frmTutorial = new FuwTutorial();
							if (frmTutorial.ShowDialog() == DialogResult.OK)
							{
								step++;
								notDone = true;
								Cursor.Current = Cursors.WaitCursor;
							}
							else
								step--;
							frmTutorial.Dispose();
							break;
						}
					}
				}
				// The loop exits only with notDone true, so this block runs whenever the wizard
				// ran.
				if (notDone)
				{
					Cursor.Current = Cursors.WaitCursor;
					ArrayList idChannelToSubscribe = new ArrayList();
					// Entries go through ToString and int.Parse, so each must print as an integer.
					// Channels already subscribed are filtered out before one batch call is made.
					for (int i = 0; i < idToSubscribes.Count; i++)
						if (!channelController.isUserSubscribedToChannel(int.Parse(idToSubscribes[i].ToString())))
							idChannelToSubscribe.Add(int.Parse(idToSubscribes[i].ToString()));
					try
					{
						// A failure of the batch subscribe is dropped, and the unsubscribe pass
						// still runs.
						ChannelManager.getInstance().subscribeToChannels((int[])idChannelToSubscribe.ToArray(typeof(int)));
					}
					catch {}
					// Each unsubscribe removes the channel on the server first and then locally.
					// If the server call throws, the local delete is skipped for that channel
					// only.
					for (int i = 0; i < idToUnsubscribes.Count; i++)
						if (channelController.isUserSubscribedToChannel(int.Parse(idToUnsubscribes[i].ToString())))
						{
							try
							{  
								WebServiceManager.getInstance().deleteChannel(int.Parse(idToUnsubscribes[i].ToString()),UserManager.getInstance().UserID);
								channelController.DeleteChannel(int.Parse(idToUnsubscribes[i].ToString()));
							}
							catch {}

						}
					try
					{
						// One sync after all changes brings the hub, and the account's channels
						// of a log-in, up to date with the server; they go to the root folder as
						// an OPML import's do, before the view is made.
						channelController.forceSyncMyHub(false);
						folderController.AddNonReferencedChannelsToRoot(channelController.getChannelIdList());
					}
					catch {}

					Cursor.Current = Cursors.Default;

				}

			}
			Cursor.Current = Cursors.Default;
			// Runs after the wizard, or directly on a later start. If no user is logged in yet,
			// the login dialog is shown, and a cancel ends the process through terminateSafely.
			if (!userController.isLoggedIn())
			{   
            
				// Show login form
				UserStartup frmStartup = new UserStartup();
				frmStartup.setUserController(userController);
				Cursor.Current = Cursors.Default;
				if (frmStartup.ShowDialog() == DialogResult.OK)
				{
					// Check usermode to remove or not the option to edit user profile
					if (userController.isTemporaryUser())
						mnuUserProfile.Enabled = false;
					else
						mnuUserProfile.Enabled = true;
					// A new ChannelController is created even when the wizard already made one.
					channelController = new ChannelController();
				}
				else
					terminateSafely();
				frmStartup.Dispose();
				Cursor.Current = Cursors.WaitCursor;
			}
			// From here on both controllers exist, which the other handlers rely on.
			if (channelController == null)
				channelController = new ChannelController();
			if (folderController == null)
				folderController = FolderController.getInstance();
			if (userController.isTemporaryUser())
				mnuUserProfile.Enabled = false;
			// Save config 
			ConfigManager.getInstance().saveConfig();
		}

		/// <summary>
		/// Used to logout
		/// </summary>
		private void mnuLogout_Click(object sender, System.EventArgs e)
		{
			try
			{
				LanguageManager languageManager = LanguageManager.getInstance();
				// The localized confirmation defaults to No, so pressing enter does not log out by
				// accident.
				if (System.Windows.Forms.MessageBox.Show(languageManager.getString("LogoutConfirm"),"Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					Cursor.Current = Cursors.WaitCursor;
					// Download and folder state are saved and the Saving dialog closes before
					// either flush runs, so state is stored before it is flushed.
					DownloadManager.DownloadManager.getInstance().save();
					if (folderController != null)
						folderController.save();
					Saving frmSave = new Saving();
					frmSave.ShowDialog();
					frmSave.Dispose();
							
					DownloadManager.DownloadManager.getInstance().flush();
					folderController.flush();
					userController.LogoutUser();
					Cursor.Current = Cursors.Default;
					// Any exception in these steps is dropped, and the steps after it do not run.
					Relogin();
					
				}
			}
			catch (Exception) {}
		
		}

		/// <summary>
		/// Used to switch full screen mode
		/// </summary>
		private void SwitchFullScreen()
		{
			// Without a window manager the form's state stays Normal, so the menu bar tells the mode.
			if (Menu != null)
			// switch to full screen
			{
				// Clearing Menu is also what marks full screen, since this method and the hardware
				// key handler both test Menu for null.
				Menu = null;
				// The screen's top, as on the device: no window manager maximizes the form here.
				Location = Point.Empty;
				WindowState = FormWindowState.Maximized;
			}
			else
			//switch back to normal screen
			{
				Menu = mainMenu1;
				WindowState = FormWindowState.Normal;
				Location = new Point(0, 26 - SystemInformation.MenuHeight);
			}
			// The client area changes once the menu bar is removed or restored, so the view is
			// resized to match.
			mainView.setSize(ClientSize.Width,ClientSize.Height);
			// Tells the hardware key handler the new mode, computed from the same Menu test.
			HardWareKeyHandler.HardWareKeyHandler.getInstance().setFullScreen(Menu == null);
		}

		private void menuItem1_Click_1(object sender, System.EventArgs e)
		{
			try
			{
				// This and the other menu handlers below that call mainView drop any exception, so
				// a failing view command does nothing visible.
				mainView.showMyHub();
			}
			catch (Exception) {}
		}
		private void mnuClose_Click(object sender, System.EventArgs e)
		{
			try
			{
				terminateSafely();
			}
			catch (Exception) {}
		}
        /// <summary>
        /// Stops the downloader before its state is saved. It then saves folders, calls the
        /// serializer, and shows the Saving dialog modally. An exception at any point skips the
        /// rest of the saving, but the process is still killed in the second try block.
        /// </summary>
        private void terminateSafely()
        {
            Cursor.Current = Cursors.WaitCursor;
			try
			{
				DownloadManager.DownloadManager.getInstance().stopDownloader();
				DownloadManager.DownloadManager.getInstance().save();
				if (folderController != null)
					folderController.save();
                Serializer.getInstance().faster();
				Cursor.Current = Cursors.Default;
				Saving frmSave = new Saving();
				frmSave.ShowDialog();
				frmSave.Dispose();
            }
			catch (Exception) {}
            try
            {
                // Killing the process ends it at once, so no code after a terminateSafely call
                // runs normally.
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception) { }
		}
		/// <summary>
		/// An empty path from the playlist manager means the playlist has no items. A path with no
		/// file behind it is reported as a generation error. An existing file is opened through
		/// Process.Start. Any exception, including a null path, is shown in a message box.
		/// </summary>
		private void mnuPlsAudio_Click(object sender, System.EventArgs e)
		{
			try
			{
				String generatedList = PlaylistManager.getInstance().getAudioPlaylist();
				if (generatedList.Length == 0)
					MessageBox.Show("There's currently no item in this playlist","Warning", MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				else
				
					if (File.Exists(generatedList))
						Process.Start(generatedList);
					else
						MessageBox.Show("An error happened in the playlist generation...","Warning",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
			}
			catch (Exception eX)
			{
				MessageBox.Show("Error : \r\n" + eX.Message);
			}
		}

		/// <summary>
		/// Same checks as mnuPlsAudio_Click, for the video playlist.
		/// </summary>
		private void mnuPlsVideo_Click(object sender, System.EventArgs e)
		{
			try
			{
				String generatedList = PlaylistManager.getInstance().getVideoPlaylist();

				if (generatedList.Length == 0)
					MessageBox.Show("There's currently no item in this playlist","Warning", MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				else
					if (File.Exists(generatedList))
					Process.Start(generatedList);
				else
					MessageBox.Show("An error happened in the playlist generation...","Warning", MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
			}
			catch (Exception eX)
			{
				MessageBox.Show("Error : \r\n" + eX.Message);
			}
		}

		private void mnuDiscNewest_Click(object sender, System.EventArgs e)
		{
			try
			{
				mainView.showNewestChannels();
			}
			catch(Exception) {}
		}

		private void mnuDiscPopular_Click(object sender, System.EventArgs e)
		{
			try
			{
				mainView.showMostPopularChannels();
			}
			catch(Exception) {}
		}

		private void mnuDiscSuggestions_Click(object sender, System.EventArgs e)
		{
			try
			{
				mainView.showSuggestedChannels();
			}
			catch(Exception) {}
		}

		private void mnuDiscSearch_Click(object sender, System.EventArgs e)
		{
			try
			{
				mainView.showChannelSearch();
			}
			catch(Exception) {}
		}

		private void mnuChannelRefresh_Click(object sender, System.EventArgs e)
		{
			try
			{
				mainView.ShowChannelRefreshQueue();
			}
			catch(Exception) {}
		}

		private void mnuMemory_Click(object sender, System.EventArgs e)
		{
			try
			{
				mainView.ShowMemoryManagement();
			}
			catch(Exception) {}
		}

		private void mnuConnection_Click(object sender, System.EventArgs e)
		{
			try
			{
				mainView.ShowConnectionEditor();
			}
			catch(Exception) {}

		}

		private void menuItem4_Click_1(object sender, System.EventArgs e)
		{
			try
			{
				mainView.ShowTodayScreenManager();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Copies the saved status monitor flag to the menu check mark.
		/// </summary>
		private void checkStatusMonitor()
		{
			if (ConfigManager.getInstance().getApplicationConfig().showStatusMonitor)
				mnuStatusMonitor.Checked = true;
			else
				mnuStatusMonitor.Checked = false;
		}

		/// <summary>
		/// Works like a radio group: the entry matching the manager's current thread count is
		/// checked. Any count other than 1 to 3, such as 0 or 4, leaves all three entries
		/// unchecked.
		/// </summary>
		private void checkDownloadThreadCount()
		{
			switch (DownloadManager.DownloadManager.getInstance().getThreadCount())
			{
				case 1:
				{
					mnu1Thread.Checked = true;
					mnu2Thread.Checked = false;
					mnu3Thread.Checked = false;
					break;
				}
				case 2:
				{
					mnu1Thread.Checked = false;
					mnu2Thread.Checked = true;
					mnu3Thread.Checked = false;
					break;
				}
				case 3:
				{
					mnu1Thread.Checked = false;
					mnu2Thread.Checked = false;
					mnu3Thread.Checked = true;
					break;
				}
				default:
				{
					mnu1Thread.Checked = false;
					mnu2Thread.Checked = false;
					mnu3Thread.Checked = false;
					break;
				}
			}
		}

		/// <summary>
		/// Copies the saved title bar flag to the menu check mark. A config error leaves the mark
		/// unchanged.
		/// </summary>
		private void checkEnlargeTitleBar()
		{
			try
			{
				if (ConfigManager.getInstance().getApplicationConfig().EnlargeTitleBar)
					mnuEnlargeTitleBar.Checked = true;
				else
					mnuEnlargeTitleBar.Checked = false;
			}
			catch (Exception) {}
		}

		private void mnuStatusMonitor_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// The flag is flipped in the config, then shown on the menu and saved before the
				// view lays out again.
				ConfigManager.getInstance().getApplicationConfig().showStatusMonitor = !ConfigManager.getInstance().getApplicationConfig().showStatusMonitor;
				checkStatusMonitor();
				ConfigManager.getInstance().saveConfig();
				// The view skips a size it already has, so it is made a pixel shorter and given its
				// height back: its tables of contents lay out again and show or hide the monitor.
				mainView.setSize(mainView.Width,mainView.Height-1);
				mainView.setSize(mainView.Width,mainView.Height+1);
				Cursor.Current = Cursors.Default;
			}
			catch(Exception) {}
		}

		private void mnuMyPaidSubscription_Click(object sender, System.EventArgs e)
		{
			try
			{
				MyPaidSubscription frmPaid = new MyPaidSubscription();
				frmPaid.ShowDialog();
				frmPaid.Dispose();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// The check mark is flipped first and then copied into the config, which is saved at once.
		/// Unlike the status monitor, the view is not laid out again here.
		/// </summary>
		private void mnuEnlargeTitleBar_Click(object sender, System.EventArgs e)
		{
			try
			{
				mnuEnlargeTitleBar.Checked = !mnuEnlargeTitleBar.Checked;
				ConfigManager.getInstance().getApplicationConfig().EnlargeTitleBar = mnuEnlargeTitleBar.Checked;
				ConfigManager.getInstance().saveConfig();
			}
			catch(Exception) {}
		}

		private void mnu1Thread_Click(object sender, System.EventArgs e)
		{
			try
			{
				// After setting the count, the menu is refreshed from the count the manager
				// reports, not from the entry clicked. The other two thread handlers work the same
				// way.
				DownloadManager.DownloadManager.getInstance().setThreadCount(1);
				checkDownloadThreadCount();
			}
			catch(Exception) {}
		}

		private void mnu2Thread_Click(object sender, System.EventArgs e)
		{
			try
			{
				DownloadManager.DownloadManager.getInstance().setThreadCount(2);
				checkDownloadThreadCount();
			}
			catch(Exception) {}
		}

		private void mnu3Thread_Click(object sender, System.EventArgs e)
		{
			try
			{
				DownloadManager.DownloadManager.getInstance().setThreadCount(3);
				checkDownloadThreadCount();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Shows the tutorial in help mode. The dialog result is not used.
		/// </summary>
		private void mnuHelp_Click(object sender, System.EventArgs e)
		{
			
			try
			{
				FuwTutorial frmTutorial = new FuwTutorial();
				frmTutorial.setAsHelp();
				
				if (frmTutorial.ShowDialog() ==DialogResult.OK)
				{
				}
				// If no control is active, the null reference falls into the empty catch below.
				frmTutorial.Dispose();
				// The control in front when the dialog opened takes the focus back.
				ActiveControl.Focus();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Only a Yes result moves the view to the requested channel, in its containing folder,
		/// with -1 as the item. Any other result only disposes the dialog.
		/// </summary>
		private void mnuExplorer_Click(object sender, System.EventArgs e)
		{
			ChannelExplorer frmChannelSearch = new ChannelExplorer(channelController,folderController);
			if (frmChannelSearch.ShowDialog() == DialogResult.Yes)
				mainView.setFolderChannelItem(folderController.getContainingFolder(frmChannelSearch.RequestedChannel), frmChannelSearch.RequestedChannel, -1);
			frmChannelSearch.Dispose();
		}
		#endregion

		/// <summary>
		/// Whatever the dialog result, the configured full screen key is pushed into the hardware
		/// key handler so that it matches the config afterwards.
		/// </summary>
		private void menuItem11_Click(object sender, EventArgs e)
		{
			KeyAssigment keyForm = new KeyAssigment();
			keyForm.ShowDialog();
			keyForm.Dispose();
			HardWareKeyHandler.HardWareKeyHandler.getInstance().setFullScreenKey(ConfigManager.getInstance().getApplicationConfig().FullScreenKey);
		}

		/// <summary>
		/// Same steps as menuItem11_Click. This is the handler Init attaches to menuItem12.
		/// </summary>
		private void menuItem12_Click(object sender, EventArgs e)
		{
			KeyAssigment keyForm = new KeyAssigment();
			keyForm.ShowDialog();
			keyForm.Dispose();
			HardWareKeyHandler.HardWareKeyHandler.getInstance().setFullScreenKey(ConfigManager.getInstance().getApplicationConfig().FullScreenKey);
		}
	}
}
