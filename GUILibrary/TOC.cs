/*
 * Shows the user's folders and channels as a tree inside a bordered panel, with an optional status
 * monitor strip below it. The tree never creates nodes itself: after each edit it clears the tree
 * and raises refillRequest, and subscribers rebuild it, for example through addItem. Commands
 * reach the user in two parallel forms: a context menu that exists only on PocketPC, and
 * ActionEntry lists returned by getLeftActions for the host. Both forms share one EventHandler per
 * command. Channel status events can arrive on another thread; they are marshalled to the
 * constructing thread, and matching nodes get new counts and icons. Key presses the tree cannot
 * use are passed on through MoveRequest.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;
using OpenNETCF;
using OpenNETCF.Win32;
using OpenNETCF.Windows.Forms;
using System.IO;
using Utils;
using Utils2003;
using Evvaro;
using GUILibrary.Forms;
using GUILibrary.Controls;

namespace GUILibrary
{
	/// <summary>
	/// A node is read as a folder when its ImageIndex is 0 and as a channel otherwise. Its Tag
	/// holds the folder or channel ID as an int. Some folder-icon nodes carry a non-int Tag and are
	/// given only the Open command.
	/// </summary>
	public class TOC:IEvvaroSmartControl
	{
		/// <summary>
		/// The single tree control. Every command reads its target from SelectedNode, so most
		/// handlers fail, and their catch blocks swallow the error, when no node is selected.
		/// </summary>
		private System.Windows.Forms.TreeView mainTview		= new System.Windows.Forms.TreeView();

		/// <summary>
		/// Icon resources, static and shared by all instances. Inside the constructor this name is
		/// hidden by a local string-table manager.
		/// </summary>
		private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager ("GUILibrary.TreeIcon", typeof (TOC).Assembly);
		/// <summary>
		/// Shared by every TOC instance and filled at most once, by the first constructor, unless
		/// FillImageList is called again.
		/// </summary>
		private static ImageList imgList = new ImageList();

		/// <summary>
		/// Folder model used for titles, sub-folders, folder channels, renames, moves and syncs;
		/// never replaced after construction.
		/// </summary>
		private FolderController	fController;

		/// <summary>
		/// Gap on every side between the panel edge and the tree; the panel BackColor shows through
		/// it as the focus frame.
		/// </summary>
		private int borderWitdh = 2;
		/// <summary>
		/// Panel colour while the control holds smart focus; set in giveSmartFocus.
		/// </summary>
		private Color m_SelectedColor = Color.FromArgb(245,197,1);
		/// <summary>
		/// Panel colour without focus; set in the constructor and restored by removeSmartFocus.
		/// </summary>
		private Color m_DefaultColor = Color.White;

		private StatusMonitor statusMon;

		/// <summary>
		/// One separator item reused in every folder and channel context menu.
		/// </summary>
		private MenuItem mnuSeparator			= new MenuItem();

		/// <summary>
		/// When true, getLeftActions and ContextMenu_Popup skip the folder/channel lists. Through
		/// the dangling else, they offer the reduced list from their final branch instead.
		/// </summary>
		public bool actionDisable = false;
		/// <summary>
		/// Minimum height reported by the status monitor; OnResize reserves this many pixels (plus
		/// a gap) under the tree.
		/// </summary>
		private int StatusHeight = 0;

		/// <summary>
		/// ActionEntry objects are built once in the constructor and reused by every getLeftActions
		/// call; loadMUI renames them in place.
		/// </summary>
		private ActionEntry				openAction;
		private ActionEntry				separatorAction;

		private ActionEntry				createFolderAction;
		private ActionEntry				createChannelAction;

		private ActionEntry				ImportOPMLFromFileAction;
		private ActionEntry				ImportOPMLFromURLAction;
		private ActionEntry				RenameFolderAction;

		private ActionEntry				MoveChannelAction;
		private ActionEntry				DeleteAction;
		private ActionEntry				SyncMyHubAction;

		private ActionEntry				SwitchAutoRefreshAction;

		private ActionEntry				RefreshNowAction;
		private ActionEntry				RefreshAllChannelsAction;
		private ActionEntry				ExportOPMLAction;
		private ActionEntry				EditChannelAction;
		private ActionEntry				EnclusureAction;
		private ActionEntry				DownloadAllAction;
		private ActionEntry				DownloadOneAction;
		private ActionEntry				DownloadNoneAction;
		private ActionEntry				DownloadAdvanceAction;
		/// <summary>
		/// Each handler is stored once so that the PocketPC menu item and the ActionEntry for the
		/// same command invoke the same delegate.
		/// </summary>
		private EventHandler			downloadAllHandler;
		private EventHandler			downloadOneHandler;
		private EventHandler			downloadNoneHandler;
		private EventHandler			downloadAdvancedHandler;
		private EventHandler			exportOPMLHandler;
		private EventHandler			refreshAllChannelsHandler;
		private EventHandler			createFolderHandler;
		private EventHandler			createChannelHandler;
		private EventHandler			moveChannelHandler;
		private EventHandler			DeleteHandler;
		private EventHandler			RenameFolderHandler;
		private EventHandler			ImportOPMLFromFileHandler;
		private EventHandler			ImportOPMLFromUrlHandler;
		private EventHandler			SwitchAutoRefreshHandler;
		private EventHandler			RefreshNowHandler;
		private EventHandler			EditChannelHandler;

		/// <summary>
		/// The MenuItem fields are assigned only on PocketPC and stay null elsewhere, which is why
		/// loadMUI repeats the same platform test before touching them.
		/// </summary>
		private MenuItem				itemEditChannel;
		private MenuItem				itemDownloadAdvance;
		private MenuItem				itemEnclosure;
		private MenuItem				itemDownloadAll;
		private MenuItem				itemDownloadOne;
		private MenuItem				itemDownloadNone;
		private MenuItem				itemExportOPML;
		private MenuItem				itemRefreshAllChannels;
		private MenuItem				itemRefreshNow;
		private MenuItem				itemCreateFolder;
		private MenuItem				itemCreateChannel;
		private MenuItem				itemMoveChannel;
		private MenuItem				itemDelete;
		private MenuItem				itemRenameFolder;
		private MenuItem				itemImportOPMLFromFile;
		private MenuItem				itemImportOPMLFromUrl;
		private MenuItem				itemOpen;
		private MenuItem				itemSwitchAutorefresh;
		private MenuItem				itemSyncMyHub;

		/// <summary>
		/// Empties the tree's context menu (when one exists) as well as the base action list, so
		/// both command surfaces start over together.
		/// </summary>
		public override void clearActions()
		{
			if (this.mainTview.ContextMenu!=null)
				this.mainTview.ContextMenu.MenuItems.Clear();

			base.clearActions();
		}

		/// <summary>
		/// Returns the shared list, which stays empty until a TOC is constructed or FillImageList
		/// is called.
		/// </summary>
		public static ImageList getImageList()
		{
			return imgList;
		}

		/// <summary>
		/// The order of Add calls fixes the icon indexes that the rest of the class tests. 0 marks
		/// folders in findChannelNode, getLeftActions and the handlers; 2 to 4 mark channels in
		/// containDuplicationChannel; 2 to 5 are assigned by the status handler. Clearing first
		/// lets a later call rebuild the list instead of appending a second set.
		/// </summary>
		public static void FillImageList()
		{
			// The icons scale with the DPI ratio; a ratio of 2 gives 32 by 32 pixels, and the cast
			// truncates a fractional result such as 1.5 × 16 = 24.
			imgList.ImageSize=new Size((int)(16*DpiHelper.getRatio()),(int)(16*DpiHelper.getRatio()));
			imgList.Images.Clear();
			imgList.Images.Add((Image) resourceManager.GetObject ("folder"));		// 0 - folder
			imgList.Images.Add((Image) resourceManager.GetObject ("file"));			// 1 - file uparror
			imgList.Images.Add((Image) resourceManager.GetObject ("checkGreen"));	// 2 - check green
			imgList.Images.Add((Image) resourceManager.GetObject ("checkOrange"));	// 3 - check orange
			imgList.Images.Add((Image) resourceManager.GetObject ("checkRed"));		// 4 - check red
			imgList.Images.Add((Image) resourceManager.GetObject ("noRefresh"));	// 5 - noRefresh
			imgList.Images.Add((Image) resourceManager.GetObject ("opened"));		// 6 - opened
			imgList.Images.Add((Image) resourceManager.GetObject ("Unread"));		// 7 - unread
		}

		/// <summary>
		/// Lays out the tree and status monitor from ClientSize. Each property is assigned only
		/// when it differs from the target, so an unchanged layout causes no further layout work.
		/// The showStatusMonitor setting is read on every resize, so toggling it takes effect at
		/// the next resize.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if (ConfigManager.getInstance().getApplicationConfig().showStatusMonitor)
			{
				if (mainTview.Location.X!=borderWitdh|| mainTview.Location.Y!=borderWitdh)
					this.mainTview.Location=new Point(borderWitdh,borderWitdh);
				// Example with ClientSize 240×300 and StatusHeight 20: the tree becomes 236 wide
				// and 300−2−2−20−4 = 272 high, ending at y = 274.
				if (this.mainTview.Size.Width!=this.ClientSize.Width-borderWitdh-borderWitdh || this.mainTview.Size.Height!=this.ClientSize.Height-borderWitdh-borderWitdh-StatusHeight-4)
					this.mainTview.Size=new Size(this.ClientSize.Width-borderWitdh-borderWitdh,this.ClientSize.Height-borderWitdh-borderWitdh-StatusHeight-4);

				// Continuing that example, the monitor is 236×21 and sits at y = 300−4−20 = 276,
				// just below the tree.
				if (this.statusMon.Size.Width!=this.ClientSize.Width-this.borderWitdh-this.borderWitdh || this.statusMon.Size.Height!=StatusHeight+1)
					this.statusMon.Size=new Size(this.ClientSize.Width-this.borderWitdh-this.borderWitdh,StatusHeight+1);
				if (this.statusMon.Location.X!=borderWitdh || this.statusMon.Location.Y!=this.ClientSize.Height-this.borderWitdh-this.borderWitdh-StatusHeight)
					this.statusMon.Location=new Point(borderWitdh,this.ClientSize.Height-this.borderWitdh-this.borderWitdh-StatusHeight);
			}
			else
			{
				if (mainTview.Location.X!=borderWitdh|| mainTview.Location.Y!=borderWitdh)
					this.mainTview.Location=new Point(borderWitdh,borderWitdh);
				if (this.mainTview.Size.Width!=this.ClientSize.Width-borderWitdh-borderWitdh || this.mainTview.Size.Height!=this.ClientSize.Height-borderWitdh-borderWitdh)
					this.mainTview.Size=new Size(this.ClientSize.Width-borderWitdh-borderWitdh,this.ClientSize.Height-borderWitdh-borderWitdh);

				// With the monitor turned off it is shrunk to 0×0 rather than removed, so
				// startStatusMonitor and loadMUI can still reach it.
				if (this.statusMon.Size.Width!=0 || this.statusMon.Size.Height!=0)
					this.statusMon.Size=new Size(0,0);
			}
			// The base handler runs after the children are placed.
			base.OnResize (e);
		}

		/// <summary>
		/// Delegates to the status monitor; the constructor always creates statusMon, so this never
		/// meets a null field.
		/// </summary>
		public void startStatusMonitor()
		{
			this.statusMon.EnsureItsRunning();
		}

		public void stopStatusMonitor()
		{
			this.statusMon.StopRefreshing();
		}

		/// <summary>
		/// The steps run in this order: record the UI thread, create and add the status monitor,
		/// fill or attach icons, and build the shared handlers. PocketPC then gets its context menu
		/// items. The ActionEntry objects are built, and the tree is added last.
		/// </summary>
		public TOC(FolderController folderController)
		{
			// String resources for every label; this local shadows the static icon resource
			// manager for the rest of the constructor.
			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(TOC).Assembly);

			// Stored so the private InvokeRequired can tell whether a later call runs on the
			// thread that built this control.
			UIThread=Thread.CurrentThread.GetHashCode();

			this.BackColor=this.m_DefaultColor;

			this.fController=folderController;

			// TreenView
			this.mainTview.Location=new Point(borderWitdh,borderWitdh);
			// The initial size is provisional; OnResize recomputes both children from the real
			// client area.
			this.mainTview.Size=new Size(this.ClientSize.Width-borderWitdh-borderWitdh,this.ClientSize.Height-borderWitdh-borderWitdh-90);


			// Status Monitor
			this.statusMon=new StatusMonitor();
			// Measured once here; OnResize reuses this value rather than asking the monitor again.
			StatusHeight=this.statusMon.getMinimumHeight();
			this.statusMon.Size=new Size(this.ClientSize.Width-this.borderWitdh-this.borderWitdh,StatusHeight);
			this.statusMon.Location=new Point(borderWitdh,this.ClientSize.Height-this.borderWitdh-this.borderWitdh-StatusHeight);
			this.Controls.Add(this.statusMon);


			// The shared icon list is filled by the first tree. It is attached only when the OS
			// major version is 5. On other versions nodes carry image indexes without a list.
			if (imgList.Images.Count == 0)
				FillImageList();
			if (EnvironmentEx.OSVersion.Version.Major==5)
					this.mainTview.ImageList=imgList;
			
			// Every node shares this font; it is set once and not scaled by DPI here.
			this.mainTview.Font=new Font("Times New Roman", 9, FontStyle.Regular);
			
			this.mnuSeparator.Text="-";

			createFolderHandler				= new EventHandler(CreateFolder);
			exportOPMLHandler				= new EventHandler(ExportOPML);
			createChannelHandler			= new EventHandler(CreateChannel);
			moveChannelHandler				= new EventHandler(MoveChannel);
			DeleteHandler					= new EventHandler(Delete);
			downloadAdvancedHandler			= new EventHandler(downloadAdvanced);
			SwitchAutoRefreshHandler		= new EventHandler(SwitchAutoRefresh);
			RenameFolderHandler				= new EventHandler(this.RenameFolder);
			ImportOPMLFromFileHandler		= new EventHandler(ImportOPMLFromFile);
			ImportOPMLFromUrlHandler		= new EventHandler(ImportOPMLFromURL);
			RefreshNowHandler				= new EventHandler(RefreshNow);
			refreshAllChannelsHandler		= new EventHandler(RefreshAllChannel);
			// Kept only as a local because both the PocketPC item and SyncMyHubAction capture it
			// here and nothing detaches it later.
			EventHandler syncMyHubHandler	= new EventHandler(syncMyHub);

			downloadAllHandler				= new EventHandler(downloadAll);
			downloadOneHandler				= new EventHandler(downloadOne);
			downloadNoneHandler				= new EventHandler(downloadNone);

			EditChannelHandler				= new EventHandler(EditChannel);

			// The platform name is compared case-insensitively; on any other platform the MenuItem
			// fields stay null and mainTview has no ContextMenu.
			if (EnvironmentEx.PlatformName.ToLower().Equals("pocketpc"))
			{
			#region Context Menu
			this.mainTview.ContextMenu=new ContextMenu();

			// A placeholder item keeps the menu non-empty until ContextMenu_Popup clears it and
			// adds the real items for the selected node.
			this.mainTview.ContextMenu.MenuItems.Add(new MenuItem());
			this.mainTview.ContextMenu.Popup							+= new EventHandler(ContextMenu_Popup);
			
			itemCreateFolder							 = new MenuItem();
			itemCreateFolder.Click							+= createFolderHandler;

			itemCreateChannel							 = new MenuItem();
			itemCreateChannel.Click						+= createChannelHandler;

			itemRefreshNow							 = new MenuItem();
			itemRefreshNow.Click						+= RefreshNowHandler;

			itemExportOPML							 = new MenuItem();
			itemExportOPML.Click						+= exportOPMLHandler;

			// The Click handler for this item is attached further down, together with
			// itemRefreshAllChannels.
			itemMoveChannel							 = new MenuItem();

			itemEditChannel							 = new MenuItem();
			itemEditChannel.Click						+= EditChannelHandler;

			itemDelete								 = new MenuItem();
			itemDelete.Click							+= DeleteHandler;

			itemRefreshAllChannels					 = new MenuItem();

			itemMoveChannel.Click						+= moveChannelHandler;
			itemRefreshAllChannels.Click				+= refreshAllChannelsHandler;

			itemSwitchAutorefresh					 = new MenuItem();
			itemSwitchAutorefresh.Click					+=SwitchAutoRefreshHandler;

			itemRenameFolder						 = new MenuItem();
			itemRenameFolder.Click						+= RenameFolderHandler;

			itemImportOPMLFromFile					 = new MenuItem();
			itemImportOPMLFromFile.Click				+=ImportOPMLFromFileHandler;

			itemImportOPMLFromUrl					 = new MenuItem();
			itemImportOPMLFromUrl.Click					+= ImportOPMLFromUrlHandler;

			itemOpen								 = new MenuItem();
			itemOpen.Click								+= new EventHandler(this.itemOpen_Click);

			itemSyncMyHub							 = new MenuItem();
			itemSyncMyHub.Click							+=syncMyHubHandler;

			// Parent of the four download-count items; it has no Click handler of its own.
			this.itemEnclosure = new MenuItem();

			this.itemDownloadAll = new MenuItem();

			this.itemDownloadAll.Click += downloadAllHandler;
			this.itemDownloadOne = new MenuItem();
			
			this.itemDownloadOne.Click += downloadOneHandler;

			this.itemDownloadNone = new MenuItem();

			this.itemDownloadNone.Click += downloadNoneHandler;

			this.itemDownloadAdvance = new MenuItem();


			// Every label is looked up with the current language; loadMUI repeats these lookups
			// after a language switch.
			itemEditChannel.Text= resourceManager.GetString("EditChannel",LanguageManager.getInstance().GetLanguageMui());
			itemCreateFolder.Text= resourceManager.GetString("CreateFolder",LanguageManager.getInstance().GetLanguageMui());
			itemCreateChannel.Text= resourceManager.GetString("CreateChannel",LanguageManager.getInstance().GetLanguageMui());
			itemRefreshNow.Text= resourceManager.GetString("RefreshNow",LanguageManager.getInstance().GetLanguageMui());
			itemExportOPML.Text= resourceManager.GetString("ExportOpml",LanguageManager.getInstance().GetLanguageMui());
			itemMoveChannel.Text= resourceManager.GetString("MoveChannel",LanguageManager.getInstance().GetLanguageMui());
			itemDelete.Text= resourceManager.GetString("Delete",LanguageManager.getInstance().GetLanguageMui());
			itemRefreshAllChannels.Text= resourceManager.GetString("RefreshAllChannels",LanguageManager.getInstance().GetLanguageMui());
			itemSwitchAutorefresh.Text= resourceManager.GetString("SwitchAutorefresh",LanguageManager.getInstance().GetLanguageMui());
			itemRenameFolder.Text= resourceManager.GetString("RenameFolder",LanguageManager.getInstance().GetLanguageMui());
			itemImportOPMLFromFile.Text= resourceManager.GetString("ImportOpmlFile",LanguageManager.getInstance().GetLanguageMui());
			itemImportOPMLFromUrl.Text= resourceManager.GetString("ImportOpmlUrl",LanguageManager.getInstance().GetLanguageMui());
			itemOpen.Text= resourceManager.GetString("Open",LanguageManager.getInstance().GetLanguageMui());
			itemSyncMyHub.Text= resourceManager.GetString("SyncChannels",LanguageManager.getInstance().GetLanguageMui());
			itemEnclosure.Text= resourceManager.GetString("NumberEnclosure",LanguageManager.getInstance().GetLanguageMui());
			itemDownloadAll.Text= resourceManager.GetString("All",LanguageManager.getInstance().GetLanguageMui());
			itemDownloadOne.Text= resourceManager.GetString("One",LanguageManager.getInstance().GetLanguageMui());
			itemDownloadNone.Text= resourceManager.GetString("None",LanguageManager.getInstance().GetLanguageMui());
			itemDownloadAdvance.Text= resourceManager.GetString("Advanced",LanguageManager.getInstance().GetLanguageMui());
			
			this.itemDownloadAdvance.Click += downloadAdvancedHandler;
			
			// The submenu order None, One, All, Advanced matches the sub-action order given to
			// EnclusureAction below.
			this.itemEnclosure.MenuItems.Add(this.itemDownloadNone);
			this.itemEnclosure.MenuItems.Add(this.itemDownloadOne);
			this.itemEnclosure.MenuItems.Add(this.itemDownloadAll);
			this.itemEnclosure.MenuItems.Add(this.itemDownloadAdvance);
			#endregion
				
			}
			
			
			#region Create actions
			// The null handler makes this entry a pure container for the four download-count
			// sub-actions.
			EnclusureAction					= new ActionEntry(resourceManager.GetString("NumberEnclosure",LanguageManager.getInstance().GetLanguageMui()),null);
			DownloadAllAction				= new ActionEntry(resourceManager.GetString("All",LanguageManager.getInstance().GetLanguageMui()),downloadAllHandler);
			DownloadOneAction				= new ActionEntry(resourceManager.GetString("One",LanguageManager.getInstance().GetLanguageMui()),downloadOneHandler);
			DownloadNoneAction				= new ActionEntry(resourceManager.GetString("None",LanguageManager.getInstance().GetLanguageMui()),downloadNoneHandler);
			DownloadAdvanceAction			= new ActionEntry(resourceManager.GetString("Advanced",LanguageManager.getInstance().GetLanguageMui()),downloadAdvancedHandler);

			EnclusureAction.addSubAction(DownloadNoneAction);
			EnclusureAction.addSubAction(DownloadOneAction);
			EnclusureAction.addSubAction(DownloadAllAction);
			EnclusureAction.addSubAction(DownloadAdvanceAction);

			EditChannelAction				= new ActionEntry(resourceManager.GetString("EditChannel",LanguageManager.getInstance().GetLanguageMui()),EditChannelHandler);
			openAction						= new ActionEntry(resourceManager.GetString("Open",LanguageManager.getInstance().GetLanguageMui()),new EventHandler(this.itemOpen_Click));
			ExportOPMLAction				= new ActionEntry(resourceManager.GetString("ExportOpml",LanguageManager.getInstance().GetLanguageMui()),exportOPMLHandler);
			// The ChannelManager singleton raises this event on whatever thread changes a status;
			// the handler marshals it to the UI thread.
			ChannelManager.getInstance().ChannelStatusChanged += new ChannelStatusChangedHandler(cController_channelStatusChanged);
			
			createFolderAction				= new ActionEntry(resourceManager.GetString("CreateFolder",LanguageManager.getInstance().GetLanguageMui()),createFolderHandler);
			RefreshAllChannelsAction		= new ActionEntry(resourceManager.GetString("RefreshAllChannels",LanguageManager.getInstance().GetLanguageMui()),refreshAllChannelsHandler);
			
			createChannelAction				= new ActionEntry(resourceManager.GetString("CreateChannel",LanguageManager.getInstance().GetLanguageMui()),createChannelHandler);
			ImportOPMLFromFileAction		= new ActionEntry(resourceManager.GetString("ImportOpmlFile",LanguageManager.getInstance().GetLanguageMui()),ImportOPMLFromFileHandler);
			ImportOPMLFromURLAction			= new ActionEntry(resourceManager.GetString("ImportOpmlUrl",LanguageManager.getInstance().GetLanguageMui()),ImportOPMLFromUrlHandler);
			
			RefreshNowAction				= new ActionEntry(resourceManager.GetString("RefreshNow",LanguageManager.getInstance().GetLanguageMui()),RefreshNowHandler);
			RenameFolderAction				= new ActionEntry(resourceManager.GetString("RenameFolder",LanguageManager.getInstance().GetLanguageMui()),RenameFolderHandler);
			
			MoveChannelAction				= new ActionEntry(resourceManager.GetString("MoveChannel",LanguageManager.getInstance().GetLanguageMui()),moveChannelHandler);
			DeleteAction					= new ActionEntry(resourceManager.GetString("Delete",LanguageManager.getInstance().GetLanguageMui()),DeleteHandler);
			SyncMyHubAction					= new ActionEntry(resourceManager.GetString("SyncChannels",LanguageManager.getInstance().GetLanguageMui()),syncMyHubHandler);
			
			// A "-" entry whose no-op handler only satisfies ActionEntry's need for a handler.
			separatorAction					= new ActionEntry("-",new EventHandler(SeparatorCall));

			SwitchAutoRefreshAction			= new ActionEntry(resourceManager.GetString("SwitchAutorefresh",LanguageManager.getInstance().GetLanguageMui()),SwitchAutoRefreshHandler);
			#endregion

			// The tree is added after the status monitor, so both are in Controls before the first
			// resize.
			Controls.Add(mainTview);
		}

		private static void tView_itemSelected(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Click target for separatorAction; intentionally empty.
		/// </summary>
		private static void SeparatorCall (object sender,EventArgs e)
		{
		}

		/// <summary>
		/// Selects the node for a channel when the control is visible; otherwise the call is
		/// ignored. Top-level nodes are searched in order with the depth-first findChannelNode, and
		/// the first match wins. A failed search is logged and leaves the current selection
		/// unchanged.
		/// </summary>
		public void selectChannel(int ChannelID)
		{
			if (this.Visible)
			{
			TreeNode n=null;

			try
			{
				for (int i=0; i < this.mainTview.Nodes.Count ; i++)
				{
					n = findChannelNode(ChannelID, this.mainTview.Nodes[i]);
					if (n != null)
					{
						break;
					}
				}		
			}
			catch(Exception ex)
			{
				DebugLogger.getInstance().writeLine("Error finding toc nodes in channelstatusinvoked : " + ex.ToString());
			}
			
			
			if (n!=null )
				this.mainTview.SelectedNode = n;
			}
		}

		/// <summary>
		/// Hand-off slot for the channel ID, because the EventHandler passed to Invoke cannot carry
		/// it; -1 until the first status event.
		/// </summary>
		int ChannelIDToUpdate=-1;

		/// <summary>
		/// Receives ChannelStatusChanged on any thread. It stores the ID, then runs the node update
		/// directly or through Invoke. Exceptions from the update or the marshalling are swallowed,
		/// so a failed update never reaches ChannelManager.
		/// </summary>
		private void cController_channelStatusChanged(int channelID)
		{
			this.ChannelIDToUpdate=channelID;
			try
			{
				
				if (this.InvokeRequired)
				{
					// Invoke waits until the UI thread has run the update, so the value in
					// ChannelIDToUpdate is read before this call returns.
					this.Invoke(new EventHandler(this.cController_channelStatusChangedInvoked));
				}
				else
				{
					this.cController_channelStatusChangedInvoked(null,null);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Runs on the UI thread. For a subscribed channel it rewrites the matching node's label
		/// and icon. For a channel the user is no longer subscribed to, it removes the channel from
		/// every folder in the model without clearing the tree.
		/// </summary>
		private void cController_channelStatusChangedInvoked(object sender, EventArgs e)
		{
			try
			{
				int channelID=ChannelIDToUpdate;
			if (ChannelManager.getInstance().isUserSubscribed(channelID))
			{
				try
				{
										
					// Hidden trees are not searched; their nodes pick up current values at the
					// next refill.
					if (this.Visible)
					{
						TreeNode n=null;

						try
						{
							for (int i=0; i < this.mainTview.Nodes.Count ; i++)
							{
								n = findChannelNode(channelID, this.mainTview.Nodes[i]);
								if (n != null)
								{
									break;
								}
							}		
						}
						catch(Exception ex)
						{
							DebugLogger.getInstance().writeLine("Error finding toc nodes in channelstatusinvoked : " + ex.ToString());
						}
			
			
						if (n!=null )
						{
							Channel tmpChannel=ChannelManager.getInstance().getChannel(channelID);
							int unread=ChannelManager.getInstance().getChannel(channelID).getNbUnreadItems();
							// Example: 3 unread of 10 items in a channel named News gives the
							// label "(3/10) - News".
							string newText="("+unread+"/"+tmpChannel.getItemCount().ToString()+") - "+tmpChannel.Name;
							n.Text=newText;
							
							// The check icons 2 to 4 are shown only for channels with automatic
							// download; every other channel gets icon 5: green when fresh, orange
							// while refreshing, red when outdated.
							if (tmpChannel.AllowAutomaticDownload)
								switch (ChannelManager.getInstance().getChannelStatus(channelID))
								{
									// A status outside these three cases leaves the node's icons
									// as they were.
									case ChannelStatus.Fresh:
										n.ImageIndex=2;
										n.SelectedImageIndex=2;
										break;
									case ChannelStatus.Refreshing:
										n.ImageIndex=3;
										n.SelectedImageIndex=3;
										break;
									case ChannelStatus.Outdated:
										n.ImageIndex=4;
										n.SelectedImageIndex=4;
										break;
								}
							else
							{
								n.ImageIndex=5;
								n.SelectedImageIndex=5;
							}
						
						}
					}
				}
				catch(Exception ex)
				{
					// If a node cannot be updated, the tree is cleared and rebuilt from scratch.
					// The inner try lets the refill request run even when Clear itself fails.
					DebugLogger.getInstance().writeLine("Error refreshing toc node : " + ex.ToString());
					try
					{
							try
							{
								this.Clear();
							}
							catch(Exception ex2)
							{
								DebugLogger.getInstance().writeLine("Error clearing toc while handling error : " + ex2.ToString());
							}
							if (this.mRefillRequest!=null)
								this.mRefillRequest(this,null);
					}
					catch
					{
					}
				}
				
			}
			else
			{
				// Only the folder model changes here; the channel's node stays visible until the
				// next refill.
				this.fController.removeChannelFromAllFolders(channelID);
			}
			}
			catch(Exception ex)
			{

			}
		}

		/// <summary>
		/// Depth-first, pre-order search. Nodes with icon 0 are never matched but are searched
		/// into; every other node's Tag is cast to int and compared. When a channel appears in
		/// several folders, only the first node in this order is returned. Null means no match in
		/// this subtree.
		/// </summary>
		private static TreeNode findChannelNode(int channelID, TreeNode currentNode)
		{
			TreeNode retour=null;

			if (currentNode.ImageIndex!=0 && channelID==(int)currentNode.Tag)
				retour=currentNode;
			if (retour==null)
				for (int j=0;j<currentNode.Nodes.Count;j++)
				{
					retour=findChannelNode(channelID,currentNode.Nodes[j]);
					if (retour!=null)
					{
						break;
					}
				}
			return retour;
		}

		/// <summary>
		/// Raises TocNodeClicked with the current selection, which can be null; subscriber errors
		/// are logged instead of propagated.
		/// </summary>
		private void itemOpen_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (this.mTocNodeClicked!=null)
					this.mTocNodeClicked(this.mainTview.SelectedNode);
			}
			catch(Exception ex)
			{
				DebugLogger.getInstance().writeLine("Error sending node click  event : " +ex.ToString());
			}
		}

		/// <summary>
		/// Opens the same settings dialog as EditChannel for the selected channel and disposes it
		/// when it closes. Any error, including a folder being selected, is swallowed.
		/// </summary>
		private void downloadAdvanced (object sender,EventArgs e)
		{
			try
			{
				int channelID=(int)this.mainTview.SelectedNode.Tag;
				ChannelSettings cls = new ChannelSettings (channelID);
				cls.ShowDialog ();
				cls.Dispose();
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// Sets the download count to the channel's ItemToKeep, the value getLeftActions and
		/// ContextMenu_Popup treat as "All".
		/// </summary>
		private void downloadAll (object sender,EventArgs e)
		{
			try
			{
				Cursor.Current=Cursors.WaitCursor;
				int channelID=(int)this.mainTview.SelectedNode.Tag;
				ChannelManager.getInstance().setChannelPodcastToDownload(channelID, ChannelManager.getInstance().getChannel(channelID).ItemToKeep);
			    Cursor.Current=Cursors.Default;
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// A count of exactly 1 is what the menus show as "One".
		/// </summary>
		private void downloadOne (object sender,EventArgs e)
		{
			try
			{
				Cursor.Current=Cursors.WaitCursor;
				int channelID=(int)this.mainTview.SelectedNode.Tag;
				ChannelManager.getInstance().setChannelPodcastToDownload(channelID, 1);
				Cursor.Current=Cursors.Default;
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// A count of 0 is what the menus show as "None".
		/// </summary>
		private void downloadNone (object sender,EventArgs e)
		{
			try
			{
				Cursor.Current=Cursors.WaitCursor;
				int channelID=(int)this.mainTview.SelectedNode.Tag;
				ChannelManager.getInstance().setChannelPodcastToDownload(channelID, 0);
				Cursor.Current=Cursors.Default;
			}
			catch ( Exception )
			{
			}
		}


		/// <summary>
		/// Relabels everything for the current language. PocketPC menu items are relabelled only on
		/// that platform, because they exist only there. ActionEntry names are updated on every
		/// platform, then the status monitor. Finally the tree is cleared and refilled so node
		/// texts are rebuilt.
		/// </summary>
		public void loadMUI()
		{
			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(TOC).Assembly);
			if (EnvironmentEx.PlatformName.ToLower().Equals("pocketpc"))
			{
				this.itemEditChannel.Text= resourceManager.GetString("EditChannel",LanguageManager.getInstance().GetLanguageMui());
				this.itemCreateFolder.Text= resourceManager.GetString("CreateFolder",LanguageManager.getInstance().GetLanguageMui());
				this.itemCreateChannel.Text= resourceManager.GetString("CreateChannel",LanguageManager.getInstance().GetLanguageMui());
				this.itemRefreshNow.Text= resourceManager.GetString("RefreshNow",LanguageManager.getInstance().GetLanguageMui());
				this.itemExportOPML.Text= resourceManager.GetString("ExportOpml",LanguageManager.getInstance().GetLanguageMui());
				this.itemMoveChannel.Text= resourceManager.GetString("MoveChannel",LanguageManager.getInstance().GetLanguageMui());
				this.itemDelete.Text= resourceManager.GetString("Delete",LanguageManager.getInstance().GetLanguageMui());
				this.itemRefreshAllChannels.Text= resourceManager.GetString("RefreshAllChannels",LanguageManager.getInstance().GetLanguageMui());
				this.itemSwitchAutorefresh.Text= resourceManager.GetString("SwitchAutorefresh",LanguageManager.getInstance().GetLanguageMui());
				this.itemRenameFolder.Text= resourceManager.GetString("RenameFolder",LanguageManager.getInstance().GetLanguageMui());
				this.itemImportOPMLFromFile.Text= resourceManager.GetString("ImportOpmlFile",LanguageManager.getInstance().GetLanguageMui());
				this.itemImportOPMLFromUrl.Text= resourceManager.GetString("ImportOpmlUrl",LanguageManager.getInstance().GetLanguageMui());
				this.itemOpen.Text= resourceManager.GetString("Open",LanguageManager.getInstance().GetLanguageMui());
				this.itemSyncMyHub.Text= resourceManager.GetString("SyncChannels",LanguageManager.getInstance().GetLanguageMui());
				this.itemEnclosure.Text= resourceManager.GetString("NumberEnclosure",LanguageManager.getInstance().GetLanguageMui());
				this.itemDownloadAll.Text= resourceManager.GetString("All",LanguageManager.getInstance().GetLanguageMui());
				this.itemDownloadOne.Text= resourceManager.GetString("One",LanguageManager.getInstance().GetLanguageMui());
				this.itemDownloadNone.Text= resourceManager.GetString("None",LanguageManager.getInstance().GetLanguageMui());
				this.itemDownloadAdvance.Text= resourceManager.GetString("Advanced",LanguageManager.getInstance().GetLanguageMui());
			}
			
			// Names are changed on the existing entries, so lists returned earlier share these
			// objects.
			this.EnclusureAction.Name= resourceManager.GetString("NumberEnclosure",LanguageManager.getInstance().GetLanguageMui());
			this.DownloadAllAction.Name= resourceManager.GetString("All",LanguageManager.getInstance().GetLanguageMui());
			this.DownloadOneAction.Name= resourceManager.GetString("One",LanguageManager.getInstance().GetLanguageMui());
			this.DownloadNoneAction.Name= resourceManager.GetString("None",LanguageManager.getInstance().GetLanguageMui());
			this.DownloadAdvanceAction.Name= resourceManager.GetString("Advanced",LanguageManager.getInstance().GetLanguageMui());
			this.openAction.Name= resourceManager.GetString("Open",LanguageManager.getInstance().GetLanguageMui());
			this.ExportOPMLAction.Name= resourceManager.GetString("ExportOpml",LanguageManager.getInstance().GetLanguageMui());
			this.createFolderAction.Name= resourceManager.GetString("CreateFolder",LanguageManager.getInstance().GetLanguageMui());
			this.RefreshAllChannelsAction.Name= resourceManager.GetString("RefreshAllChannels",LanguageManager.getInstance().GetLanguageMui());
			this.createChannelAction.Name= resourceManager.GetString("CreateChannel",LanguageManager.getInstance().GetLanguageMui());
			this.ImportOPMLFromFileAction.Name= resourceManager.GetString("ImportOpmlFile",LanguageManager.getInstance().GetLanguageMui());
			this.ImportOPMLFromURLAction.Name= resourceManager.GetString("ImportOpmlUrl",LanguageManager.getInstance().GetLanguageMui());
			this.RefreshNowAction.Name= resourceManager.GetString("RefreshNow",LanguageManager.getInstance().GetLanguageMui());
			this.RenameFolderAction.Name= resourceManager.GetString("RenameFolder",LanguageManager.getInstance().GetLanguageMui());
			this.MoveChannelAction.Name= resourceManager.GetString("MoveChannel",LanguageManager.getInstance().GetLanguageMui());
			this.DeleteAction.Name= resourceManager.GetString("Delete",LanguageManager.getInstance().GetLanguageMui());
			this.EditChannelAction.Name= resourceManager.GetString("EditChannel",LanguageManager.getInstance().GetLanguageMui());
			this.SyncMyHubAction.Name= resourceManager.GetString("SyncChannels",LanguageManager.getInstance().GetLanguageMui());
			this.SwitchAutoRefreshAction.Name= resourceManager.GetString("SwitchAutorefresh",LanguageManager.getInstance().GetLanguageMui());
			
			// A failure in the monitor is logged so the tree refill below still happens.
			if (statusMon!=null)
			{
				try
				{
					statusMon.loadMUI();
				}
				catch (Exception e)
				{
					DebugLogger.getInstance().writeLine("Error switching status monitor mui: "+e.ToString());
				}
			}
			try
			{
				this.Clear();
			}
			catch(Exception ex)
			{
				DebugLogger.getInstance().writeLine("Error clearing toc in loadMUI: " + ex.ToString());
			}
			if (this.mRefillRequest!=null)
					this.mRefillRequest(this,null);

		}
		
		/// <summary>
		/// Replaces the current actions with the single Open entry and returns the base list built
		/// from it.
		/// </summary>
		public ActionEntry[] getOpenAction()
		{
			this.clearActions();
			this.addAction(this.openAction);
			return base.getLeftActions();
		}

		/// <summary>
		/// Builds the action list for the selected node and returns it through the base class.
		/// Folder nodes with an int Tag get the folder commands. Other folder-icon nodes get only
		/// Open, except one whose text is "discover". Channel nodes get the channel commands with
		/// one download-count entry checked. Without a selection the exception is swallowed and the
		/// previous list is returned.
		/// </summary>
		public override ActionEntry[] getLeftActions()
		{
			// Strings here come from ChannelView's assembly rather than TOC's, under the same
			// resource name.
			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(ChannelView).Assembly);

			ArrayList actions=new ArrayList();

			try
			{

			// The else after the inner if/else pairs with this test, so the final branch below
			// runs when actionDisable is true.
			if (!this.actionDisable)
				if (this.mainTview.SelectedNode.ImageIndex==0)
				{
					this.clearActions();
					if (this.mainTview.SelectedNode.Tag.GetType()==typeof(int))
					{
						this.addAction(this.createFolderAction);
						this.addAction(this.createChannelAction);
						this.addAction(this.DeleteAction);
						this.addAction(this.RenameFolderAction);
						this.addAction(this.separatorAction);
						this.addAction(this.ImportOPMLFromURLAction);
						this.addAction(this.ImportOPMLFromFileAction);
						this.addAction(this.ExportOPMLAction);
						this.addAction(this.SyncMyHubAction);
						this.addAction(this.RefreshAllChannelsAction);
					}
					else
					{
						// The comparison is case-insensitive; for a "discover" node the list stays
						// empty after clearActions.
						if (this.mainTview.SelectedNode.Text.ToLower()!="discover")
							this.addAction(this.openAction);
					}
				}
				else
				{
					this.clearActions();
					this.addAction(this.openAction);
					this.addAction(this.RefreshNowAction);
					this.addAction(this.EnclusureAction);
					
					// Exactly one download entry is checked, tested in this order. Example with
					// ItemToKeep 5: a count of 5 checks All, 1 checks One, 0 checks None and 3
					// checks Advanced. When ItemToKeep is 1, a count of 1 checks All, not One.
					Channel c= ChannelManager.getInstance().getChannel((int)this.mainTview.SelectedNode.Tag);
					int option=c.PodcastToDownload;
					int all=c.ItemToKeep;
					if (option==all)
					{
						this.DownloadAllAction.isChecked=true;
						this.DownloadOneAction.isChecked=false;
						this.DownloadNoneAction.isChecked=false;
						this.DownloadAdvanceAction.isChecked=false;
					}
					else if (option==1)
					{
						this.DownloadAllAction.isChecked=false;
						this.DownloadOneAction.isChecked=true;
						this.DownloadNoneAction.isChecked=false;
						this.DownloadAdvanceAction.isChecked=false;
					}
					else if (option==0)
					{
						this.DownloadAllAction.isChecked=false;
						this.DownloadOneAction.isChecked=false;
						this.DownloadNoneAction.isChecked=true;
						this.DownloadAdvanceAction.isChecked=false;
					}
					else
					{
						this.DownloadAllAction.isChecked=false;
						this.DownloadOneAction.isChecked=false;
						this.DownloadNoneAction.isChecked=false;
						this.DownloadAdvanceAction.isChecked=true;
					}

					



					this.addAction(this.EditChannelAction);
					this.addAction(MoveChannelAction);
					this.addAction(this.SwitchAutoRefreshAction);
					this.addAction(DeleteAction);
					this.addAction(this.separatorAction);
					this.addAction(this.createChannelAction);
					this.addAction(this.ImportOPMLFromFileAction);
					this.addAction(this.ImportOPMLFromURLAction);
					this.addAction(this.ExportOPMLAction);
					this.addAction(this.SyncMyHubAction);

					// The same entry is labelled Unsubscribe while automatic download is on and
					// Subscribe while it is off; SwitchAutoRefresh flips that flag.
					if (c.AllowAutomaticDownload)
						this.SwitchAutoRefreshAction.Name= resourceManager.GetString("Unsubscribe",LanguageManager.getInstance().GetLanguageMui());
					else
						this.SwitchAutoRefreshAction.Name= resourceManager.GetString("Subscribe",LanguageManager.getInstance().GetLanguageMui());
					this.addAction(this.RefreshAllChannelsAction);

					
				}
				else
				{
					// Reached when actionDisable is true: only Open, a separator and the global
					// import, export, sync and refresh-all commands are offered.
					this.clearActions();
					this.addAction(openAction);
					this.addAction(this.separatorAction);
					this.addAction(this.ImportOPMLFromURLAction);
					this.addAction(this.ImportOPMLFromFileAction);
					this.addAction(this.ExportOPMLAction);
					this.addAction(this.SyncMyHubAction);
					this.addAction(this.RefreshAllChannelsAction);
				}
			}
			catch
			{
			}

			// Without a selection the catch above lets this return whatever the base list held
			// before.
			return base.getLeftActions();
		}
		
		/// <summary>
		/// Rebuilds the PocketPC context menu each time it opens, following the same branching as
		/// getLeftActions. The differences: folder menus also start with Open, channel menus place
		/// Delete before Move, and the actionDisable branch offers Open and Refresh Now. Errors are
		/// swallowed, which can leave the placeholder or a partly built menu.
		/// </summary>
		private void ContextMenu_Popup(object sender, System.EventArgs e)
		{
			try{
			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(TOC).Assembly);

			
			if (!this.actionDisable)
				if (this.mainTview.SelectedNode.ImageIndex==0)
				{
					this.mainTview.ContextMenu.MenuItems.Clear();
					if (this.mainTview.SelectedNode.Tag.GetType()==typeof(int))
					{
						this.mainTview.ContextMenu.MenuItems.Add(this.itemOpen);
						this.mainTview.ContextMenu.MenuItems.Add(this.itemCreateFolder);
						this.mainTview.ContextMenu.MenuItems.Add(this.itemCreateChannel);
						this.mainTview.ContextMenu.MenuItems.Add(this.itemDelete);
						this.mainTview.ContextMenu.MenuItems.Add(this.itemRenameFolder);
						this.mainTview.ContextMenu.MenuItems.Add(this.mnuSeparator);
						this.mainTview.ContextMenu.MenuItems.Add(this.itemImportOPMLFromFile);
						this.mainTview.ContextMenu.MenuItems.Add(this.itemImportOPMLFromUrl);
						this.mainTview.ContextMenu.MenuItems.Add(this.itemExportOPML);
						this.mainTview.ContextMenu.MenuItems.Add(this.itemSyncMyHub);
						this.mainTview.ContextMenu.MenuItems.Add(this.itemRefreshAllChannels);
					}
					else
					{
						this.mainTview.ContextMenu.MenuItems.Add(this.itemOpen);
					}
				}
				else
				{
					this.mainTview.ContextMenu.MenuItems.Clear();
					this.mainTview.ContextMenu.MenuItems.Add(this.itemOpen);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemRefreshNow);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemEnclosure);
					
					// Same rule as the action list: a count equal to ItemToKeep checks All before
					// the One and None tests run.
					Channel c= ChannelManager.getInstance().getChannel((int)this.mainTview.SelectedNode.Tag);
					int option=c.PodcastToDownload;
					int all=c.ItemToKeep;
					if (option==all)
					{
						itemDownloadAll.Checked=true;
						itemDownloadOne.Checked=false;
						itemDownloadNone.Checked=false;
						itemDownloadAdvance.Checked=false;
					}
					else if (option==1)
					{
						itemDownloadAll.Checked=false;
						itemDownloadOne.Checked=true;
						itemDownloadNone.Checked=false;
						itemDownloadAdvance.Checked=false;
					}
					else if (option==0)
					{
						itemDownloadAll.Checked=false;
						itemDownloadOne.Checked=false;
						itemDownloadNone.Checked=true;
						itemDownloadAdvance.Checked=false;
					}
					else
					{
						itemDownloadAll.Checked=false;
						itemDownloadOne.Checked=false;
						itemDownloadNone.Checked=false;
						itemDownloadAdvance.Checked=true;
					}
					if (c.AllowAutomaticDownload)
						this.itemSwitchAutorefresh.Text= resourceManager.GetString("Unsubscribe",LanguageManager.getInstance().GetLanguageMui());
					else
						this.itemSwitchAutorefresh.Text= resourceManager.GetString("Subscribe",LanguageManager.getInstance().GetLanguageMui());

					this.mainTview.ContextMenu.MenuItems.Add(this.itemEditChannel);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemDelete);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemMoveChannel);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemSwitchAutorefresh);
					this.mainTview.ContextMenu.MenuItems.Add(this.mnuSeparator);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemCreateChannel);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemImportOPMLFromFile);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemImportOPMLFromUrl);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemExportOPML);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemSyncMyHub);
					this.mainTview.ContextMenu.MenuItems.Add(this.itemRefreshAllChannels);

					
				}
				else
				{
					// With actionDisable true, this dangling-else branch offers only Open and
					// Refresh Now.
					this.mainTview.ContextMenu.MenuItems.Clear();
					this.mainTview.ContextMenu.MenuItems.Add(this.itemOpen);
					this.mainTview.ContextMenu.MenuItems.Add(itemRefreshNow);
				}
			}
			catch(Exception ex)
			{

			}
		}

		/// <summary>
		/// Backing delegate raised after every Clear in this class; subscribers rebuild the nodes.
		/// Each raise checks it for null first, so a TOC without subscribers is simply left empty.
		/// </summary>
		EventHandler mRefillRequest;
		public event EventHandler refillRequest
		{
			// Synchronized accessors lock on this instance while a handler is added or removed.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mRefillRequest += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mRefillRequest -= value;
			}
		}
		
		/// <summary>
		/// Returns one OPML outline element for a folder. The element holds the outlines of its
		/// sub-folders, built recursively, followed by a link outline for each channel, whose url
		/// embeds the channel ID. Recursion depth equals the folder nesting depth.
		/// </summary>
		string generateFolderString(int folderID)
		{
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			string folderName=this.fController.getFolderTitle(folderID);
			// Folder titles can begin with a backslash; it is dropped before export, as in
			// RenameFolder.
			if (folderName.StartsWith("\\"))
				folderName=folderName.Substring(1);
			// Names go through Utils.HttpUtility.HtmlEncode before they are placed inside the
			// quoted text attribute.
			sb.Append("<outline text=\""+Utils.HttpUtility.HtmlEncode(folderName)+"\">\r\n");

			int[] subFolders=this.fController.getFolderSubFolders(folderID);
			for (int i=0;i<subFolders.Length;i++)
				sb.Append(generateFolderString(subFolders[i]));

			int[] channels=this.fController.getFolderChannels(folderID);
			for (int i=0;i<channels.Length;i++)
				sb.Append (string.Format ("<outline text=\"{0}\" type=\"link\" url=\"http://www.feeds.example/c/{1}/rss\" />\r\n",Utils.HttpUtility.HtmlEncode(ChannelManager.getInstance().getChannelName(channels[i])),channels[i]));
			
			sb.Append("</outline>\r\n");

			return sb.ToString();
		}
		
		/// <summary>
		/// Writes the whole hub as an OPML file. If the file exists, the user is asked first, and
		/// No is the default button. The root folder gets no outline of its own: its sub-folders
		/// and channels become the top level of body. Errors while walking folders are swallowed so
		/// the closing tags are still written; errors opening or writing the file are shown in a
		/// message box.
		/// </summary>
		public void ExportOPML(string file)
		{
			bool continu=true;
			if (File.Exists(file))
			{
				// The wait cursor is cleared before the question so the user can answer it.
				Cursor.Current=Cursors.Default;
				if (MessageBox.Show(LanguageManager.getInstance().getString ("FileOverwrite"),"",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)!=DialogResult.Yes)
					continu=false;
			}
			
			if (continu)
			{
				try
				{
					Cursor.Current=Cursors.WaitCursor;

					// Append is false, so an existing file is replaced once the user has agreed.
					TextWriter tw=new StreamWriter(file,false,System.Text.Encoding.UTF8);
					tw.Write ("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n");
					tw.Write ("<opml version=\"1.0\">\r\n");
					// Both dates are DateTime.Now in its default string form, so their text
					// follows the device culture.
					tw.Write (string.Format("<head><title>{0}'s My Hub</title><dateCreated>{1}</dateCreated><dateModified>{2}</dateModified><ownerName>{3}</ownerName><ownerEmail>{4}</ownerEmail></head>\r\n",Utils.HttpUtility.HtmlEncode(UserManager.getInstance().Username), DateTime.Now, DateTime.Now,Utils.HttpUtility.HtmlEncode(UserManager.getInstance().Username), Utils.HttpUtility.HtmlEncode(UserManager.getInstance().Email)));
					tw.Write ("<body>\r\n");
					
					try
					{
						int[] subFolders=this.fController.getFolderSubFolders(this.fController.getRootFolder());
						for (int i=0;i<subFolders.Length;i++)
							tw.Write(generateFolderString(subFolders[i]));

						int[] channels=this.fController.getFolderChannels(this.fController.getRootFolder());
						for (int i=0;i<channels.Length;i++)
							tw.Write ("<outline text=\""+Utils.HttpUtility.HtmlEncode(ChannelManager.getInstance().getChannelName(channels[i]))+"\" type=\"link\" url=\"http://www.feeds.example/c/"+channels[i]+"/rss\" />\r\n");
					}
					catch
					{
					}
					tw.Write ("</body></opml>");
			
					tw.Close();
				}
				catch (Exception ex)
				{
					Cursor.Current=Cursors.Default;
					MessageBox.Show ("Error :\r\n"+ex.ToString());
				}
			}
		}

		/// <summary>
		/// Asks for a folder with OpenNETCF's SaveFileDialog, then for a file name with
		/// EnterFilename, whose default is evvaro.opml. The path is combined and exported.
		/// Cancelling either dialog writes nothing.
		/// </summary>
		private void ExportOPML(object sender,EventArgs e)
		{
			OpenNETCF.Windows.Forms.SaveFileDialog fd=new OpenNETCF.Windows.Forms.SaveFileDialog ();
			if (fd.ShowDialog ()==DialogResult.OK)
			{
				string folder=fd.SelectedPath;
				EnterFilename en = new EnterFilename ();
				en.setDefaultName("evvaro.opml");
				if (en.ShowDialog ()==DialogResult.OK)
				{
					string file=en.getFileName ();
					
					string fullPath=Path.Combine(folder,file);
					Cursor.Current=Cursors.WaitCursor;
					this.ExportOPML (fullPath);
					Cursor.Current=Cursors.Default;
				}
				en.Dispose();
			}
		}

		/// <summary>
		/// Refreshes every channel while the wait cursor shows; errors are swallowed.
		/// </summary>
		private void RefreshAllChannel (object sender,EventArgs e)
		{
			try
			{
				Cursor.Current=Cursors.WaitCursor;
				ChannelManager.getInstance().refreshAllChannels();
				Cursor.Current=Cursors.Default;
			}
			catch (Exception ex)
			{
				
			}
		}
		
		/// <summary>
		/// Has the web service import an OPML document from a user-entered URL. Even after a failed
		/// import it still syncs the hub from the web and puts unfiled channels in the root. It
		/// then rebuilds the tree and reports the count returned by the import.
		/// </summary>
		private void ImportOPMLFromURL (object sender,EventArgs e)
		{
			try
			{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(TOC).Assembly);

				UrlRequest request = new UrlRequest ();
				if (request.ShowDialog ()==DialogResult.OK)
				{
					string url=request.getURL ();
					Cursor.Current=Cursors.WaitCursor;
					
					int numberChannels=0;
					try
					{
						// numberChannels stays 0 when this throws, so the final message reports
						// zero channels.
						numberChannels=WebServiceManager.getInstance().ImportOPMLFromURL (url,UserManager.getInstance().UserID);
					}
					catch(Exception ex)
					{
						MessageBox.Show ("Error :\r\n"+ex,"Error",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
					}
					
					ChannelManager.getInstance().SyncMyHubWithWeb(false,UserManager.getInstance().UserID);
					// Channels that belong to no folder are added to the root so that the refilled
					// tree shows them.
					this.fController.AddNonReferencedChannelsToRoot (ChannelManager.getInstance().getChannelIDList());
					try
					{
						this.Clear();
					}
					catch(Exception ex)
					{
						DebugLogger.getInstance().writeLine("Error clearing toc in import ompl from url: " + ex.ToString());
					}
					if (this.mRefillRequest!=null)
						this.mRefillRequest(this,null);
					Cursor.Current=Cursors.Default;
					// The message is the count followed directly by the localized ChannelsCreated
					// string.
					MessageBox.Show(""+numberChannels+resourceManager.GetString("ChannelsCreated",LanguageManager.getInstance().GetLanguageMui()),"Import opml",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				}
				request.Dispose();
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Opens the settings dialog for the selected channel's ID. There is no catch here, so
		/// errors reach the menu or action that called it.
		/// </summary>
		private void EditChannel (object sender,EventArgs e)
		{
			int channelID=(int)this.mainTview.SelectedNode.Tag;
			ChannelSettings cls = new ChannelSettings (channelID);
			cls.ShowDialog();
			cls.Dispose();
		}

		/// <summary>
		/// After the refresh, TocNodeClicked is raised for the same node so listeners can show the
		/// updated content.
		/// </summary>
		private void RefreshNow (object sender,EventArgs e)
		{
			try
			{
				int channelID=(int)this.mainTview.SelectedNode.Tag;
				Cursor.Current=Cursors.WaitCursor;
				ChannelManager.getInstance().refreshChannel (channelID);
				Cursor.Current=Cursors.Default;
				if (this.mTocNodeClicked!=null)
					this.mTocNodeClicked(this.mainTview.SelectedNode);
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// Like ImportOPMLFromURL, except the file is read on the device and its text is sent to
		/// the web service. Afterwards fastSync and a folder Sync run before unfiled channels go to
		/// the root and the tree is rebuilt.
		/// </summary>
		private void ImportOPMLFromFile(object sender,EventArgs e)
		{
			try
			{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(TOC).Assembly);

				System.Windows.Forms.OpenFileDialog select= new System.Windows.Forms.OpenFileDialog();

				if (select.ShowDialog()==DialogResult.OK)
				{
					int numberChannels=0;
					Cursor.Current=Cursors.WaitCursor;
					// The file chosen in the OpenFileDialog is read whole as the OPML
					// content.
					TextReader tr=File.OpenText(select.FileName);
					string opmlContent=tr.ReadToEnd();
					tr.Close();

					try
					{
						numberChannels=WebServiceManager.getInstance().ImportOpmlFromFile(opmlContent,UserManager.getInstance().UserID);
					}
					catch (Exception ex)
					{
						MessageBox.Show ("Error : \r\n"+ex.Message);
					}
					
					
					// Runs even after a failed import, so the tree reflects the server state
					// either way.
					ChannelManager.getInstance().fastSync(UserManager.getInstance().UserID);
					this.fController.Sync ();
					this.fController.AddNonReferencedChannelsToRoot (ChannelManager.getInstance().getChannelIDList());
					try
					{
						this.Clear();
					}
					catch(Exception ex)
					{
						DebugLogger.getInstance().writeLine("Error clearing toc in import opml from file : " + ex.ToString());
					}
					if (this.mRefillRequest!=null)
						this.mRefillRequest(this,null);
					Cursor.Current=Cursors.Default;
					MessageBox.Show(""+numberChannels+resourceManager.GetString("ChannelsCreated",LanguageManager.getInstance().GetLanguageMui()),"Import opml",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				}

			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Flips automatic download for the selected channel, then rebuilds the tree. The status
		/// handler uses this flag to choose between icons 2–4 and icon 5, and the menus use it to
		/// choose between Subscribe and Unsubscribe.
		/// </summary>
		private  void SwitchAutoRefresh (object sender,EventArgs e)
		{
			try
			{
				int channelID=(int)this.mainTview.SelectedNode.Tag;
				Channel chan= ChannelManager.getInstance().getChannel(channelID);
				chan.AllowAutomaticDownload=!chan.AllowAutomaticDownload;
				this.Clear();
				if (this.mRefillRequest!=null)
					this.mRefillRequest(this,null);
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// Pulls channels from the web, then folders, then rebuilds the tree. The wait cursor is
		/// reset after the try block, so it is cleared even on failure.
		/// </summary>
		private void syncMyHub(object sender,EventArgs e)
		{
			Cursor.Current=Cursors.WaitCursor;
			try
			{
				ChannelManager.getInstance().SyncMyHubWithWeb(false,UserManager.getInstance().UserID);
				this.fController.Sync ();
				this.Clear();
				if (this.mRefillRequest!=null)
					this.mRefillRequest(this,null);
			}
			catch (Exception ex)
			{
			}
			Cursor.Current=Cursors.Default;
		}

		/// <summary>
		/// Renames only a folder node. A channel selection, or a folder whose Tag is -1, gets the
		/// MustSelectFolder warning. Any exception, including one from the dialog or the model, is
		/// reported with the NeedInternet message.
		/// </summary>
		private void RenameFolder (object sender,EventArgs e)
		{
			try
			{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(TOC).Assembly);
				int folderID=-1;

				if (this.mainTview.SelectedNode.ImageIndex==0)
					folderID=(int)this.mainTview.SelectedNode.Tag;
				
				
				if (folderID==-1)
					MessageBox.Show (resourceManager.GetString("MustSelectFolder",LanguageManager.getInstance().GetLanguageMui()),"Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				else
				{
					string title=this.fController.getFolderTitle(folderID);
					// The stored title can begin with a backslash; it is removed before the user
					// edits the name.
					if (title.StartsWith("\\"))
						title=title.Substring(1);
					RenameFolder rfolder= new RenameFolder(title);
					if (rfolder.ShowDialog ()==DialogResult.OK)
					{
						this.fController.renameFolder(folderID,rfolder.getFinalText ());
						this.Clear();
						if (this.mRefillRequest!=null)
							this.mRefillRequest(this,null);
					}
					rfolder.Dispose();
				}
			}
			catch (Exception ex)
			{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(TOC).Assembly);
				MessageBox.Show (resourceManager.GetString("NeedInternet",LanguageManager.getInstance().GetLanguageMui()),"Error",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// The new folder goes inside the selected folder, or inside the parent folder of a
		/// selected channel. -2 means no target was found. A blank name is rejected. A false result
		/// from createFolder is reported, yet the tree is still rebuilt.
		/// </summary>
		private void CreateFolder (object sender,EventArgs e)
		{
			try
			{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(TOC).Assembly);

				try
				{
				int folderID=-2;
				if (this.mainTview.SelectedNode.ImageIndex==0)
					folderID=(int)this.mainTview.SelectedNode.Tag;
				else
				if (this.mainTview.SelectedNode.Parent!=null)
					if (this.mainTview.SelectedNode.Parent.ImageIndex==0)
						folderID=(int)this.mainTview.SelectedNode.Parent.Tag;
				if (folderID==-2)
					MessageBox.Show (resourceManager.GetString("CantFindFolder",LanguageManager.getInstance().GetLanguageMui()),"Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				else
				{
					CreateNewFolder cls= new CreateNewFolder ();
					if (cls.ShowDialog()==DialogResult.OK)
					{
						try
						{
							if (cls.getFinalText().Trim().Length==0)
								MessageBox.Show(resourceManager.GetString("EnterFolderName",LanguageManager.getInstance().GetLanguageMui()));
							else
							{
							Cursor.Current=Cursors.WaitCursor;
							if (!this.fController.createFolder (folderID,cls.getFinalText ()))
							{
								Cursor.Current=Cursors.Default;
								MessageBox.Show (resourceManager.GetString("NeedInternet",LanguageManager.getInstance().GetLanguageMui()),"Error",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
								Cursor.Current=Cursors.WaitCursor;
							}
							this.Clear();
							if (this.mRefillRequest!=null)
								this.mRefillRequest(this,null);
							// After the refill, the second top-level node is selected and focused
							// when there are at least two.
							if (this.mainTview.Nodes.Count>1)
							{
								this.mainTview.SelectedNode=mainTview.Nodes[1];
								this.mainTview.Focus();
							}
							}
						}
						catch (Exception ex)
						{
							Cursor.Current=Cursors.Default;
							MessageBox.Show ("Error :\r\n"+ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
						}
					}
					cls.Dispose();
					Cursor.Current=Cursors.Default;
				}
				}
				catch (Exception ex)
				{
					MessageBox.Show (resourceManager.GetString("NeedInternet",LanguageManager.getInstance().GetLanguageMui()),"Error",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);

				}
			}
			catch (Exception ex)
			{
				Cursor.Current=Cursors.Default;
				MessageBox.Show ("Error :\r\n"+ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Places a newly created channel in the selected folder, or in the selected channel's
		/// parent folder. isFolderOK, not the ID, records that a folder was found, because a folder
		/// whose Tag is -1 is still valid locally.
		/// </summary>
		private void CreateChannel (object sender,EventArgs e)
		{
			try
			{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(TOC).Assembly);
				int folderID=-1;
				bool isFolderOK=false;
				if (this.mainTview.SelectedNode.ImageIndex==0)
				{
					folderID=(int)this.mainTview.SelectedNode.Tag;
					isFolderOK=true;
				}
				else
					if (this.mainTview.SelectedNode.Parent!=null)
					if (this.mainTview.SelectedNode.Parent.ImageIndex==0)
					{
						folderID=(int)this.mainTview.SelectedNode.Parent.Tag;
						isFolderOK=true;
					}
				if (!isFolderOK)
					MessageBox.Show (resourceManager.GetString("CantFindFolderChannel",LanguageManager.getInstance().GetLanguageMui()),"Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				else
				{
				try
				{
				try
				{
					Forms.CreateChannel cls=new Forms.CreateChannel ();
					if (cls.ShowDialog () ==DialogResult.OK)
					{
						int channelID=cls.getCreatedChannelID();
						try
						{
							// Web-service folder calls in this class skip folder ID -1, here and
							// in MoveChannel and Delete; such folders are changed only in the
							// local model.
							if (folderID!=-1)
								WebServiceManager.addChannelToFolder (channelID,folderID);
						}
						catch(Exception ex)
						{
							DebugLogger.getInstance().writeLine("Error adding channel to online folder : "+ex.ToString());
						}
						// The local model is updated even when the online call above failed and
						// was only logged.
						this.fController.addChannelListToFolder (folderID,new int[]{channelID});
						
						ChannelManager.getInstance().fastSync(UserManager.getInstance().UserID);

						try
						{
							this.Clear();
						}
						catch(Exception ex)
						{
							DebugLogger.getInstance().writeLine("Error clearing toc create channel : " + ex.ToString());
						}

						if (this.mRefillRequest!=null)
							this.mRefillRequest(this,null);

						Cursor.Current=Cursors.Default;
					}
					cls.Dispose();
				}
				catch (Exception ex)
				{
					Cursor.Current=Cursors.Default;
					MessageBox.Show ("Error :\r\n"+ex.Message);
				}
				}
				catch (Exception)
				{
					MessageBox.Show (resourceManager.GetString("NeedInternet",LanguageManager.getInstance().GetLanguageMui()));
				}
				}
			}
			catch (Exception ex)
			{
			}
			
		}

		
		/// <summary>
		/// Moves the selected channel between folders. It is removed from its current parent online
		/// and added to the chosen folder online, with -1 skipped on either side. fController.Sync
		/// then reloads folders from the server before the tree is rebuilt. A channel without a
		/// parent node throws here and the error is shown.
		/// </summary>
		private void MoveChannel (object sender,EventArgs e)
		{
			try
		 	{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(ChannelView).Assembly);
		 	int channelID=-1;
		 	if (this.mainTview.SelectedNode.ImageIndex!=0)
		 			channelID=(int)this.mainTview.SelectedNode.Tag;
		 	if (channelID==-1)
		 		MessageBox.Show (resourceManager.GetString("SelectChannelToMove",LanguageManager.getInstance().GetLanguageMui()),"Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
		 	else
		 	{
		 		try
		 		{
				Forms.SelectFolder cls= new Forms.SelectFolder (this.fController);
				if (cls.ShowDialog() ==DialogResult.OK)
				{
					Cursor.Current=Cursors.WaitCursor;
					// The source folder is read from the tree after the dialog closes, so the
					// selection must not change while the dialog is open.
					int fromFolderID=(int)this.mainTview.SelectedNode.Parent.Tag;
					if (fromFolderID!=-1)
						WebServiceManager.getInstance().deleteChannelFromFolder(channelID,fromFolderID);
					int toFolderID=cls.getSelectedFolder();
					if (toFolderID!=-1)
						WebServiceManager.addChannelToFolder(channelID,toFolderID);
					this.fController.Sync();

					this.Clear();
					if (this.mRefillRequest!=null)
						this.mRefillRequest(this,null);

					Cursor.Current=Cursors.Default;
				}
				cls.Dispose();
				}
		 		catch (Exception ex)
		 		{
					Cursor.Current=Cursors.Default;
					MessageBox.Show ("Error :\r\n"+ex.Message);
		 		}
		 	}
		 	}
		 	catch (Exception ex)
		 	{
		 	}
		}

		/// <summary>
		/// Deletes the selected folder or channel after a confirmation dialog. The root folder is
		/// refused. After a folder deletion, orphaned channels are re-attached to the root. A
		/// channel deletion runs the online and local steps in the order below, then rebuilds the
		/// tree.
		/// </summary>
		private void Delete (object sender,EventArgs e)
		{
			try
			{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(TOC).Assembly);
				if (this.mainTview.SelectedNode.ImageIndex==0) // folder selected
				{
					int folderID=(int)this.mainTview.SelectedNode.Tag;
					// The root is recognised by comparing the selected Tag with
					// fController.getRootFolder().
					if (folderID==this.fController.getRootFolder())
						MessageBox.Show (resourceManager.GetString("CantDeleteRoot",LanguageManager.getInstance().GetLanguageMui()),"Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
					else
					{
						try
						{
							DeleteFolder del = new DeleteFolder (this.fController,folderID);
							if (del.ShowDialog ()==DialogResult.OK)
							{
								try
								{
									Cursor.Current=Cursors.WaitCursor;
									// Channels left in no folder after the folder deletion are put
									// back in the root so they stay visible.
									this.fController.AddNonReferencedChannelsToRoot (ChannelManager.getInstance().getChannelIDList());
									this.Clear();
									if (this.mRefillRequest!=null)
										this.mRefillRequest(this,null);
								}
								catch (Exception ex)
								{
									Cursor.Current=Cursors.Default;
									MessageBox.Show ("Error :\r\n"+ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
								}
								Cursor.Current=Cursors.Default;
							}
							del.Dispose();
						}
						catch (Exception ex)
						{
							Cursor.Current=Cursors.Default;
							MessageBox.Show (resourceManager.GetString("NeedInternet",LanguageManager.getInstance().GetLanguageMui()),"Error",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
						}
					}
				}
				else // channel selected
				{
					int channelID=(int)this.mainTview.SelectedNode.Tag;
					try
					{
					DeleteChannel del =new DeleteChannel (channelID);
						if (del.ShowDialog()==DialogResult.OK)
						{
							// The channel is removed from the selected parent folder online, but
							// from every folder locally, and the subscription ends.
							int folderID=(int)this.mainTview.SelectedNode.Parent.Tag;
							if (folderID!=-1)
								WebServiceManager.getInstance().deleteChannelFromFolder (channelID,folderID);
							WebServiceManager.getInstance().deleteChannel(channelID,UserManager.getInstance().UserID);
							ChannelManager.getInstance().removeChannel(channelID);
							this.fController.removeChannelFromAllFolders(channelID);
							this.Clear();
							if (this.mRefillRequest!=null)
								this.mRefillRequest(this,null);
							Cursor.Current=Cursors.Default;
						}
						del.Dispose();
					}
					catch(Exception ex)
					{
						Cursor.Current=Cursors.Default;
							MessageBox.Show ("Error :\r\n"+ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
					}
				}
				Cursor.Current=Cursors.Default;
			}
			catch (Exception ex)
			{
			}
			Cursor.Current=Cursors.Default;
		}
	
		/// <summary>
		/// Backing delegate raised by SendKey only when a key was not handled inside the tree.
		/// </summary>
		MoveHandler mMoveRequest;
		public override event MoveHandler MoveRequest
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mMoveRequest += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mMoveRequest -= value;
			}
		}


		/// <summary>
		/// Selects the node after the given one without entering its children. Example: with
		/// top-level A holding a1 and a2, then B, moving from a2 climbs to A and selects B. Returns
		/// false when no later node exists. The parent test is an exact type check.
		/// </summary>
		private bool selectNextNode(TreeNode node)
		{
			bool retour=false;
			if (node!=null)
			{
				if (node.Parent!=null && node.Parent.GetType()==typeof(TreeNode))
				{
						int index=node.Parent.Nodes.IndexOf(node);
						if (index<node.Parent.Nodes.Count-1)
						{
							this.mainTview.SelectedNode=node.Parent.Nodes[index+1];
							retour=true;
						}
                        else
							retour=this.selectNextNode(node.Parent);
				}
				else
				{
					int index=this.mainTview.Nodes.IndexOf(node);
					if (index<this.mainTview.Nodes.Count-1)
					{
						this.mainTview.SelectedNode=this.mainTview.Nodes[index+1];
						retour=true;
					}
				}
			}
			return retour;
		}

		/// <summary>
		/// Selects the node visually above: the deepest last descendant of the previous sibling
		/// when that sibling is expanded, otherwise the sibling itself. A first child moves to its
		/// parent. Returns false only at the first top-level node.
		/// </summary>
		private bool selectPreviousNode(TreeNode node)
		{
			bool retour=false;
			if (node!=null)
			{
				if (node.Parent!=null && node.Parent.GetType()==typeof(TreeNode))
				{
						int index=node.Parent.Nodes.IndexOf(node);
						if (index>0)
						{
							TreeNode nodeTarget=getNodeLastChild(node.Parent.Nodes[index-1]);
							if (nodeTarget==null)
								nodeTarget=node.Parent.Nodes[index-1];
							this.mainTview.SelectedNode=nodeTarget;
							retour=true;
						}
						else
						{
							this.mainTview.SelectedNode=node.Parent;
							retour=true;
						}
				}
				else
				{
					int index=this.mainTview.Nodes.IndexOf(node);
					if (index!=0)
					{
						TreeNode nodeTarget=getNodeLastChild(this.mainTview.Nodes[index-1]);
						if (nodeTarget==null)
							nodeTarget=this.mainTview.Nodes[index-1];
						this.mainTview.SelectedNode=nodeTarget;
						retour=true;
					}
				}
			}
			return retour;

		}

		/// <summary>
		/// Returns the deepest last descendant reachable through expanded nodes, or null when the
		/// node is collapsed or has no children. Example: expanded A whose last child B is
		/// collapsed returns B, even if B has children.
		/// </summary>
		private static TreeNode getNodeLastChild (TreeNode node)
		{
			TreeNode retour=null;
			if (node.Nodes.Count>0 && node.IsExpanded)
			{
				TreeNode result=getNodeLastChild(node.Nodes[node.Nodes.Count-1]);
				if (result==null)
					retour=node.Nodes[node.Nodes.Count-1];
				else
					retour=result;
			}
			return retour;
		}


		/// <summary>
		/// Handles navigation keys while the tree is a child of this control. Down enters an
		/// expanded node's first child before moving on, and Up, Left, Right and Center stay inside
		/// the tree. Whenever nothing is consumed, MoveRequest passes the direction to the host.
		/// </summary>
		public override bool SendKey(MoveDirection direction)
		{
			bool retour=false;
			if (this.Controls.Contains(this.mainTview))
			{
			switch (direction)
			{
				case MoveDirection.Down:
				{

					if (this.mainTview.SelectedNode.Nodes.Count > 0 && this.mainTview.SelectedNode.IsExpanded)
					{
						this.mainTview.SelectedNode=this.mainTview.SelectedNode.Nodes[0];
						retour = true;
					}
					else
						retour = this.selectNextNode (this.mainTview.SelectedNode);

					break;
				}
				case MoveDirection.Left:
				{
					// Left and Right always count as handled, even when the node has nothing to
					// collapse or expand.
					this.mainTview.SelectedNode.Collapse();
					
					retour=true;
					break;
				}
				case MoveDirection.Right:
				{
					this.mainTview.SelectedNode.Expand();
					retour=true;
					break;
				}
				case MoveDirection.Up:
				{
					retour = this.selectPreviousNode (this.mainTview.SelectedNode);
					break;
				}
				case MoveDirection.LeftHolded:
				{
						// Briefly capturing the mouse makes the tree the capture window, so
						// GetCapture returns its native handle; capture is released before the
						// message is sent.
						this.mainTview.Capture= true;
						IntPtr handle=Win32Window.GetCapture();
						this.mainTview.Capture=false;
						Win32Window.SendMessage(handle,0x0114,new IntPtr(2),0);
						retour=true;
					break;
				}
				case MoveDirection.RightHolded:
				{
						this.mainTview.Capture= true;
						IntPtr handle=Win32Window.GetCapture();
						this.mainTview.Capture=false;
						Win32Window.SendMessage(handle,0x0114,new IntPtr(3),0);
						retour=true;
					break;
				}
				// Center opens the selection the same way as the Open command.
				case MoveDirection.Center:
				{
					retour = true;
					if (this.mTocNodeClicked != null)
						this.mTocNodeClicked(this.mainTview.SelectedNode);
					break;
				}
			}
			}
			if (!retour)
				if (this.mMoveRequest!=null)
					this.mMoveRequest(direction);
			return retour;
		}

		/// <summary>
		/// Only removes nodes; callers raise refillRequest afterwards themselves. Failures are
		/// logged, not thrown.
		/// </summary>
		public void Clear ()
		{
			try
			{
				this.mainTview.Nodes.Clear();
			}
			catch(Exception ex)
			{
				DebugLogger.getInstance().writeLine("Error TOC Clear : " + ex.ToString());
			}
		}

		/// <summary>
		/// Backing delegate raised by Open, RefreshNow and the Center key; the node passed can be
		/// null.
		/// </summary>
		TocNode mTocNodeClicked;
		public event TocNode TocNodeClicked
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mTocNodeClicked += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mTocNodeClicked -= value;
			}
		}

		/// <summary>
		/// Highlights the border and focuses the tree. Selecting the first node each time means
		/// focus always starts at the top.
		/// </summary>
		public override void giveSmartFocus()
		{
			this.BackColor=m_SelectedColor;
			this.mainTview.Focus();
			if (this.mainTview.Nodes.Count>0)
				this.mainTview.SelectedNode=this.mainTview.Nodes[0];
			
			base.giveSmartFocus();
		
		}

		public override void removeSmartFocus()
		{	
			this.BackColor=m_DefaultColor;
			base.removeSmartFocus();
		}

		/// <summary>
		/// Forwards to the base only when the size really changes, avoiding needless layout.
		/// </summary>
		public override void setSize(int width, int height)
		{
			
			if (this.Width!=width || this.Height!=height)
				base.setSize(width,height);
		}

		/// <summary>
		/// Adds a top-level node and expands it. Failures are swallowed, so a partial refill leaves
		/// the nodes added before the error.
		/// </summary>
		public void addItem(TreeNode item)
		{
			try
			{
				mainTview.Nodes.Add(item);
				item.Expand();
				// The keys and actions work on the selected node: a refilled tree starts on its first.
				if (mainTview.Nodes.Count == 1)
					mainTview.SelectedNode = item;
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Hash code of the constructing thread, compared by InvokeRequired; -1 until the
		/// constructor stores it.
		/// </summary>
		int UIThread=-1;

		/// <summary>
		/// Reports a duplicate only when two direct children of the same folder carry the same Tag
		/// and both have icons 2 to 4. Each sub-folder is checked with its own fresh list. For
		/// example, channel 7 twice in folder F counts, but channel 7 in F and in its sub-folder G
		/// does not. ArrayList.Contains compares the boxed int Tags by value.
		/// </summary>
		bool containDuplicationChannel(TreeNode folderNode)
		{
			ArrayList ids= new ArrayList ();
			bool retour=false;
			foreach (TreeNode node in folderNode.Nodes)
			{
				if (node.ImageIndex==2 || node.ImageIndex==3 || node.ImageIndex==4)
				{
					if (ids.Contains(node.Tag))
					{
						retour=true;
						break;
					}
					else
						ids.Add(node.Tag);
				}
				if (node.ImageIndex==0) // dossier
				{
					retour=containDuplicationChannel(node);
					if (retour)
						break;
                }
			}
			return retour;
		}

		/// <summary>
		/// Rebuilds the tree first so the check runs on current nodes; as a side effect, selection
		/// and expansion state are lost.
		/// </summary>
		public bool isThereADuplicateChannel()
		{
                      this.Clear();
                      if (this.mRefillRequest!=null)
					this.mRefillRequest(this,null);
			bool retour=false;
			foreach (TreeNode node in mainTview.Nodes)
				if (containDuplicationChannel(node))
				{
					retour=true;
					break;
				}
			return retour;
		}

		/// <summary>
		/// Hides Control.InvokeRequired inside this class. Any thread whose hash code differs from
		/// the one recorded in the constructor is treated as needing Invoke.
		/// </summary>
		private bool InvokeRequired
		{
			get
			{
				return !(this.UIThread==Thread.CurrentThread.GetHashCode());
			}
		}

	}

}
