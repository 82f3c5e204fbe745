/*
 * Top-level hub control that switches among three screens chosen by the title string: "My Hub"
 * shows the folder view, while "Discover" and "Management" each build a fresh ConfigMenu. SendKey
 * reads the current title to cycle screens. Menu picks come back through ShowPanel into
 * showTempFolder or cfigMnu_ShowPanel, which switch on the item name. Those handlers either load a
 * temporary folder from the folder controller into folderView or open a modal dialog. The folder
 * and channel tree in the table of contents is built recursively from the same controller, and
 * clicks on it are routed back to folderView.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Evvaro;

namespace GUILibrary
{
	/// <summary>
	/// Summary description for mainView.
	/// </summary>
	public class MainView : NavigationControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private PodcastQueueForm podcastQueueForm;
		private Hashtable hash;

		private FolderView folderView;
		/// <summary>
		/// Current folder in folderView; getNext and getPrevious step from it, and -1 means none
		/// has been set yet.
		/// </summary>
		private int folderID = -1;
		private Evvaro.ChannelController channCtrl;
		private Evvaro.FolderController foldCtrl;


		private ConnectionManager connectionManager;

		public MainView(FolderController folderCtrl,ChannelController channelController):
			base(folderCtrl)
		{
			InitializeComponent();
			hideUpArrow();
			this.Text = "MainView";
			connectionManager = ConnectionManager.getInstance();

			hash = new Hashtable();
			hash.Add(this.GetType().ToString(),this);

			foldCtrl = folderCtrl;
			channCtrl = channelController;
			
			folderView = new FolderView(folderCtrl, channelController);
            // Left and Right handed up from the folder view step through sibling folders via the
            // folder controller.
            folderView.getNext += new EventHandler(folderView_getNext);
            folderView.getPrevious += new EventHandler(folderView_getPrevious);
			channCtrl = channelController;

			// The folder view is made the inner control before this control takes smart focus.
			setNextControl(folderView);
			giveSmartFocus();
			setPreviousControl(this);
			folderView.setPreviousControl(this);
			setTitle("My Hub", Color.FromArgb(26,65,153),Color.White);
		}

		public void setFolderID(int fID,int channelID)
		{
			// Stored before loading so later next/previous steps start from this folder; a
			// channelID of -1 is passed whenever no specific channel is chosen.
			folderID = fID;
			EnsureTocIsNotVisible();
			folderView.setFolder(folderID,channelID);
		}


		/// <summary>
		/// Opens one item of a channel in a folder on the My Hub page; an item of -1 opens the
		/// channel's first item.
		/// </summary>
		public void setFolderChannelItem(int folder, int channel, int item)
		{
			RemoveSmartFocusRecursive();
			setTitle("My Hub", Color.FromArgb(26,65,153),Color.White);
			EnsureTocIsNotVisible();
			AutoHideTitle = true;
			setNextControl(folderView);
			folderID = folder;
			folderView.setFolderChannelItem(folder, channel, item);
			FocusInner();
		}

		private void folderView_getPrevious(object sender, EventArgs e)
		{
			setFolderID(foldCtrl.getPreviousFolder(folderID),-1);
			
		}

		private void folderView_getNext(object sender, EventArgs e)
		{
			setFolderID(foldCtrl.getNextFolder(folderID),-1);
		}

		/// <summary>
		/// Only while this control has smart focus, Right cycles My Hub to Discover to
		/// Management, and any other title to My Hub. Left goes in reverse. Center on Discover
		/// rebuilds that menu, and Center on Management is consumed without action.
		/// </summary>
		public override bool SendKey(MoveDirection direction)
		{
            bool done = false;
			// Title strings compared here must match the exact strings passed to setTitle by the
			// show methods.
			if(m_HaveSmartFocus == true)
			{
				if(direction == MoveDirection.Center)
				{
					if(getTitle() == "Discover") 
					{
						done = true;
						showDiscover();
					}
					else if(getTitle() == "Management") 
					{
						done = true;
					}
				}
				else if(direction == MoveDirection.Right)
				{
					if(getTitle() == "My Hub") 
					{
						showDiscover();
						done = true;
					}
					else if(getTitle() == "Discover")
					{
						showManagement();
						done = true;
					}
					else
					{
						showMyHub();
						done = true;
					}

				}
				else if(direction == MoveDirection.Left)
				{
					if(getTitle() == "Management") 
					{
						showDiscover();
						done = true;
					}
					else if(getTitle() == "Discover")
					{
						showMyHub();
						done = true;
					}
					else if(getTitle() == "My Hub")
					{
						showManagement();
						done = true;
					}
				}
			}
			if(done == false) 
			{
				// The base result is ignored and the method returns true in every case, so the
				// caller always sees the key as consumed.
				base.SendKey(direction);
			}
			return true;
		}

		public void showMyHub() 
		{
			bool doSwitch = false;
			bool doFolder = false;
			// A second My Hub request while already focused on My Hub toggles the table of
			// contents instead of rebuilding the view.
			if(getTitle() == "My Hub") 
			{
				if(m_HaveSmartFocus == true) 
				{
					doSwitch = true;
				}
			}
			else if(getInnerControl() == folderView)
			{
				doFolder = true;
			}

			if(doSwitch == true) 
			{
				switchTOC();
			}
			else 
			{
				RemoveSmartFocusRecursive();
				setTitle("My Hub", Color.FromArgb(26,65,153),Color.White);
				EnsureTocIsNotVisible();
				AutoHideTitle = true;
				setNextControl(folderView);

				if(doFolder == true)
				{
					folderView.setFolder(foldCtrl.getRootFolder(), -1);
				}

				giveSmartFocus();		
			}
		}

		public void showNewestChannels()
		{
			// The connection count is checked first, so without a connection a message is shown
			// and the view does not change.
			if(ConnectionManager.getConnectionsCount("MainView") > 0)
			{	
				try
				{
					Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
					RemoveSmartFocusRecursive();
					setTitle("Discover", Color.FromArgb(26,65,153),Color.White);

					removeSmartFocus();
					folderView.giveSmartFocus();

					this.AutoHideTitle = true;
					setNextControl(folderView);
					removeSmartFocus();
					folderView.giveSmartFocus();
                    hideTitle();

					// The controller returns the id of a temporary folder filled with the newest
					// channels, which folderView then loads like any other folder.
					int tempFolder = foldCtrl.setTemporaryFolderAsNewestChannels();
					folderView.setFolder(tempFolder, -1);
					Cursor.Current = System.Windows.Forms.Cursors.Default;
				}
				catch(Exception e) 
				{
					// The cursor is reset in both paths so a failure does not leave the wait
					// cursor showing.
					Cursor.Current = System.Windows.Forms.Cursors.Default;
					MessageBox.Show("Error :\r\n" + e.Message,"Attention",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
				}
			}
			else
			{
				MessageBox.Show("An internet connection is required to open the newest channels","Attention",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
			}
		}

        public void showChannelSearch()
        {
            EnterKeyword enterKeyword = new EnterKeyword();

            // The keyword dialog is disposed at the end whether or not the user confirmed.
            if (enterKeyword.ShowDialog() == DialogResult.OK)
            {
                if (ConnectionManager.getConnectionsCount("MainView") > 0)
                {
                    try
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        this.giveSmartFocus();
                        setTitle("Discover", Color.FromArgb(26, 65, 153), Color.White);

                        this.AutoHideTitle = true;
                        setNextControl(folderView);
                        removeSmartFocus();
                        folderView.giveSmartFocus();
                        hideTitle();

                        int tempFolder = foldCtrl.setTemporaryFolderAsSearch(enterKeyword.getKeyword());
                        folderView.setFolder(tempFolder, -1);
                        Cursor.Current = System.Windows.Forms.Cursors.Default;
                    }
                    catch (Exception e)
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.Default;
                        MessageBox.Show("Error :\r\n" + e.Message, "Attention", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    MessageBox.Show("An internet connection is required to search for channels", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                }
            }
            enterKeyword.Dispose();
        }

		public void showMostPopularChannels()
		{
			if(ConnectionManager.getConnectionsCount("MainView") > 0)
			{	
				try
				{
					Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
					this.giveSmartFocus();
					setTitle("Discover", Color.FromArgb(26,65,153),Color.White);
					AutoHideTitle = true;
					setNextControl(folderView);
					removeSmartFocus();
					folderView.giveSmartFocus();
					hideTitle();

					int tempFolder = foldCtrl.setTemporaryFolderAsMostPopularChannels();
					folderView.setFolder(tempFolder, -1);
					Cursor.Current = System.Windows.Forms.Cursors.Default;
				}
				catch(Exception e) 
				{
					Cursor.Current = System.Windows.Forms.Cursors.Default;
					MessageBox.Show("Error :\r\n" + e.Message,"Attention",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
				}
			}
			else
			{
				MessageBox.Show("An internet connection is required to show the most popular channels","Attention",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
			}
		}

		public void showSuggestedChannels() 
		{
			if(ConnectionManager.getConnectionsCount("MainView") > 0)
			{	
				try
				{
					Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
					RemoveSmartFocusRecursive();
					this.giveSmartFocus();
					setTitle("Discover", Color.FromArgb(26,65,153),Color.White);
					AutoHideTitle = true;
					setNextControl(folderView);
					RemoveSmartFocusRecursive();
					folderView.giveSmartFocus();
					hideTitle();
					// A failure while building suggestions is swallowed here, so the view still
					// switches to the folder view and no error message appears.
					try
					{
						int tempFolder = foldCtrl.setTemporaryFolderAsSuggestedChannels();
						folderView.setFolder(tempFolder, -1);
					}
					catch 
					{}
					Cursor.Current = System.Windows.Forms.Cursors.Default;
				}
				catch(Exception e) 
				{
					Cursor.Current = System.Windows.Forms.Cursors.Default;
					MessageBox.Show("Error :\r\n" + e.Message,"Attention",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
				}
			}
			else
			{
				MessageBox.Show("An internet connection is required to show the suggested channels","Attention",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
			}
		}

		public void showManagement()
		{
			this.giveSmartFocus();
			setTitle("Management", Color.FromArgb(26,65,153),Color.White);
			EnsureTocIsNotVisible();
			AutoHideTitle = false;

			// Each call builds a new menu; rows alternate grey (239,239,239) and white
			// backgrounds.
			ConfigMenu cfigMnu = new ConfigMenu();
			cfigMnu.SelectedItemColor = Color.FromArgb(245,197,1);
			cfigMnu.addItem("Settings",Color.FromArgb(239,239,239),Color.FromArgb(73,167,254));
			cfigMnu.addItem("Channels Queue",Color.White,Color.FromArgb(73,167,254));
			cfigMnu.addItem("Podcast Queue",Color.FromArgb(239,239,239),Color.FromArgb(73,167,254));
			cfigMnu.addItem("Image Queue",Color.White,Color.FromArgb(73,167,254));
			cfigMnu.addItem("Disk Space Manager",Color.FromArgb(239,239,239),Color.FromArgb(73,167,254));
			cfigMnu.addItem("Internet Connection",Color.White,Color.FromArgb(73,167,254));
			
			UserController uController = new UserController();

			// About takes the grey or white background depending on whether User Profile precedes
			// it, keeping the alternation intact.
			if(!uController.isTemporaryUser()) 
			{
				cfigMnu.addItem("User Profile",Color.FromArgb(239,239,239),Color.FromArgb(73,167,254));
				cfigMnu.addItem("About",Color.White,Color.FromArgb(73,167,254));
			}
			else
			{
				cfigMnu.addItem("About",Color.FromArgb(239,239,239),Color.FromArgb(73,167,254));
			}

			cfigMnu.ShowPanel += new EventHandler(cfigMnu_ShowPanel);
			cfigMnu.setPreviousControl(this);
			setNextControl(cfigMnu);
			// Sizing is applied after the menu becomes the inner control and before focus is
			// given.
			setTitleAndContainerSize();
			giveSmartFocus();
		}

		public void showDiscover()
		{
			this.giveSmartFocus();
			setTitle("Discover", Color.FromArgb(26,65,153),Color.White);
			EnsureTocIsNotVisible();
			AutoHideTitle = false;

			ConfigMenu discMnu = new ConfigMenu();
			discMnu.SelectedItemColor = Color.FromArgb(245,197,1);
			discMnu.addItem("Newest",Color.FromArgb(239,239,239),Color.FromArgb(73,167,254));
			discMnu.addItem("Suggestions",Color.White,Color.FromArgb(73,167,254));
			discMnu.addItem("Most Popular",Color.FromArgb(239,239,239),Color.FromArgb(73,167,254));
			discMnu.addItem("Search",Color.White,Color.FromArgb(73,167,254));

			discMnu.ShowPanel += new EventHandler(showTempFolder);
			discMnu.setPreviousControl(this);
			setNextControl(discMnu);
			setTitleAndContainerSize();
			giveSmartFocus();
		}

		#region EventHandlers
		private void showTempFolder(object sender, EventArgs e)
		{
			// ShowPanel passes the chosen ItemEntry as sender, so the cast holds only for menus
			// built with that event.
			ItemEntry item = (ItemEntry)sender;

			switch(item.Name)
			{
				case "Newest":
					showNewestChannels();
					break;

				case "Suggestions":
					showSuggestedChannels();
					break;

				case "Most Popular":
					showMostPopularChannels();
					break;

				case "Search":
					showChannelSearch();
					break;
                // "Fetch" is accepted without action, and it is not among the names that
                // showDiscover adds.
                case "Fetch":
                     break;

				default:
					MessageBox.Show("Invalid menu :\r\n" + item.Name,"Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
					break;
			}
		}
		#endregion

		protected override void toc_TocNodeClicked(TreeNode clickedNode)
		{	
			base.toc_TocNodeClicked (clickedNode);
			// createTOCView gives folders image index 0 and channels 1, and stores the id in Tag
			// in both cases.
			if(clickedNode.ImageIndex == 0) //Folder
			{
				int folderID = (int)clickedNode.Tag;
				setFolderID(folderID, -1);
			}
			else //Channel
			{
				int channelID = (int)clickedNode.Tag;
				// A channel without a parent node is treated as belonging to the root folder.
				int parentFolderID = -1;
				if(clickedNode.Parent != null && clickedNode.Parent.GetType() == typeof(TreeNode)) 
					parentFolderID = (int)clickedNode.Parent.Tag;
				else
					parentFolderID = foldCtrl.getRootFolder();
				
				// The local folderID shadows the field; setFolderID stores the value into the
				// field.
				setFolderID(parentFolderID, channelID);
			}
		}

		private void createTOCView(int folderID, TreeNode node)
		{
			// Depth first: all subfolders, each with its full subtree, are added before the
			// folder's own channels, so folders are listed above channels at every level.
			foreach(int i in foldCtrl.getFolderSubFolders(folderID))
			{
				TreeNode item = new TreeNode(foldCtrl.getFolderTitle(i));
				node.Nodes.Add(item);
				item.Tag = i;
				item.SelectedImageIndex = 0;
				item.ImageIndex = 0;
				createTOCView(i,item);
			}

			foreach(int i in foldCtrl.getFolderChannels(folderID))
			{
				TreeNode item = new TreeNode(channCtrl.getChannelName(i));
				item.Tag = i;
				item.SelectedImageIndex = 1;
				item.ImageIndex = 1;
				node.Nodes.Add(item);
			}
		}

		public override void fillTOC()
		{
			// The root node is a folder node too, so clicking it loads the root folder.
			TreeNode root = new TreeNode(foldCtrl.getFolderTitle(foldCtrl.getRootFolder()));
			root.Tag = foldCtrl.getRootFolder();
			root.SelectedImageIndex = 0;
			root.ImageIndex = 0;
			createTOCView(foldCtrl.getRootFolder(),root);
			toc.addItem(root);
		}

		#region EventHandlers
		private void cfigMnu_ShowPanel(object sender, EventArgs e)
		{
			Cursor.Current = System.Windows.Forms.Cursors.Default;
			// Cases must equal the names added in showManagement, and a name that matches no case
			// does nothing.
			ItemEntry item = (ItemEntry)sender;

			// Cases must match the names added in showManagement exactly.
			switch(item.Name)
			{
				case "Settings":
					ShowDownloadSettings();
					break;
				case "Channels Queue":
					ShowChannelRefreshQueue();
					break;
				case "Podcast Queue":
					ShowPodcastQueue();
					break;
				case "Image Queue":
					ShowImageQueue();
					break;
				case "Disk Space Manager":
					ShowMemoryManagement();
					break;
				case "Internet Connection":
					ShowConnectionEditor();
					break;
				case "User Profile":
					ShowProfileEditor();
					break;
				case "About":
					ShowAbout();
					break;
			}
		}
		#endregion

		#region Management screens
		public void ShowDownloadSettings()
		{
			DownloadSettingsForm f = new DownloadSettingsForm();
			f.ShowDialog();
			f.Dispose();
		}

		public void ShowChannelRefreshQueue()
		{
			ChannelRefreshQueue f = new ChannelRefreshQueue();
			f.ShowDialog();
			f.Dispose();
		}

		public void ShowPodcastQueue()
		{
			// The form is kept in a field and is still referenced there after Dispose.
			podcastQueueForm = new PodcastQueueForm();
			podcastQueueForm.ShowDialog();
			podcastQueueForm.Dispose();
		}

		/// <summary>
		/// Opens the disk space manager.
		/// </summary>
		public void ShowMemoryManagement()
		{
			Forms.DiskSpaceManagement f = new Forms.DiskSpaceManagement();
			f.ShowDialog();
			f.Dispose();
		}

		public void ShowConnectionEditor()
		{
			ConnectionManagerEditor f = new ConnectionManagerEditor();
			f.ShowDialog();
			f.Dispose();
		}

		public void ShowProfileEditor()
		{
			Forms.UserProfile f = new Forms.UserProfile();
			f.ShowDialog();
			f.Dispose();
		}

		public void ShowAbout()
		{
			Forms.About f = new Forms.About();
			f.ShowDialog();
			f.Dispose();
			// The control in front when the dialog opened takes the focus back.
			FindForm().ActiveControl.Focus();
		}

		public void ShowImageQueue()
		{
			ImageQueueForm f = new ImageQueueForm();
			f.ShowDialog();
			f.Dispose();
		}

		public void ShowTodayScreenManager()
		{
			// The today screen settings get the folder controller so they can list folders.
			TodaySettings f = new TodaySettings(foldCtrl);
			f.ShowDialog();
			f.Dispose();
		}
		#endregion


		#region OnPaint
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

	}
}
