/*
 * A settings form that shows the folder tree from a FolderController, with its channels as leaves,
 * and lets the user add or remove channels from the new-item list. The constructor builds the
 * controls and localises their text, scales the icons, fills the tree and expands it. Each node's
 * icon index also records its state: 0 marks a folder, and 2 or 5 marks a channel that is in or
 * out of the list. The toggle handler reads that index, and the bulk handlers change every channel
 * and then rebuild the tree.
 */
using System;
using System.Windows.Forms;

using Evvaro;
using System.Drawing;
using OpenNETCF.Windows.Forms;

namespace GUILibrary
{
	public class TodaySettings : System.Windows.Forms.Form
	{
		/// <summary>
		/// Static, so every instance shares one manager that reads the tree icons from the
		/// "GUILibrary.TreeIcon" resources.
		/// </summary>
		private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("GUILibrary.TreeIcon", typeof(TodaySettings).Assembly);
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.TreeView tViewMyHub;
		/// <summary>
		/// The source of folder IDs, titles and channel IDs. It must be set before FillTreeView
		/// runs.
		/// </summary>
		private Evvaro.FolderController fController;
		private System.Windows.Forms.ImageList imageList1;
		private ContextMenu contextMenu1;
		private MenuItem menuItem3;
		private Label label1;
		private MenuItem menuItem2;
		private MenuItem menuItem4;
		private MenuItem menuItem5;
		private MenuItem menuItem6;
		private MainMenu mainMenu1;

		public TodaySettings(Evvaro.FolderController folderController)
		{
			InitializeComponent();
			// loadMui must run after InitializeComponent, because it writes to the menu items
			// created there.
			this.loadMui();
			fController = folderController;
			tViewMyHub.ImageList = imageList1;

			Utils.DpiHelper.AdjustAllControls(this);
			// The icon size comes from the DPI ratio, so a ratio of 2 gives 32x32 icons.
			this.FillImageList();

			// The platform name is lower-cased before the compare, so the context menu is attached
			// only on "pocketpc". On other platforms the toggle is reached only through the main
			// menu.
			if (OpenNETCF.EnvironmentEx.PlatformName.ToLower().Equals("pocketpc")) 
				this.tViewMyHub.ContextMenu = this.contextMenu1;

			this.FillTreeView();
			tViewMyHub.ExpandAll();
			this.Paint += new PaintEventHandler(TodaySettings_Paint);
		}

		/// <summary>
		/// The tree is resized only when its width differs from the client width. It then fills the
		/// width, and its height is the client height minus the label and a 10 px margin. For
		/// example, a 240x268 client with a 20 px label gives a 240x238 tree.
		/// </summary>
		private void TodaySettings_Paint(object sender, PaintEventArgs e)
		{
			if(this.tViewMyHub.Width != this.ClientSize.Width)
				this.tViewMyHub.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - this.label1.Height - 10);
		}

		/// <summary>
		/// The order of the Add calls fixes the indices used elsewhere: 0 folder, 2 checkGreen, 5
		/// noRefresh. Clearing first keeps a repeated call from appending duplicates.
		/// </summary>
		public void FillImageList()
		{

			imageList1.ImageSize = new System.Drawing.Size((int)(16 * Utils.DpiHelper.getRatio()), (int)(16 * Utils.DpiHelper.getRatio()));

			imageList1.Images.Clear();
			imageList1.Images.Add((System.Drawing.Image)resourceManager.GetObject("folder"));
			imageList1.Images.Add((System.Drawing.Image)resourceManager.GetObject("file"));
			imageList1.Images.Add((System.Drawing.Image)resourceManager.GetObject("checkGreen"));		
			imageList1.Images.Add((System.Drawing.Image)resourceManager.GetObject("checkOrange"));
			imageList1.Images.Add((System.Drawing.Image)resourceManager.GetObject("checkRed"));
			imageList1.Images.Add((System.Drawing.Image)resourceManager.GetObject("noRefresh"));
			imageList1.Images.Add((System.Drawing.Image)resourceManager.GetObject("opened"));
			imageList1.Images.Add((System.Drawing.Image)resourceManager.GetObject("Unread"));
		}


		/// <summary>
		/// Builds depth-first. At each level, subfolders are added and recursed into before that
		/// folder's channels. Folder nodes carry the folder ID and icon 0, and channel nodes carry
		/// the channel ID and icon 2 or 5.
		/// </summary>
		private void createTOCView(int folderID, TreeNode node)
		{
			foreach(int sf in fController.getFolderSubFolders(folderID))
			{
				TreeNode n = new TreeNode(fController.getFolderTitle(sf));
				node.Nodes.Add(n);
				n.SelectedImageIndex = 0;
				n.ImageIndex = 0;
				n.Tag = sf;
				createTOCView(sf, n);
			}
			foreach(int cid in fController.getFolderChannels(folderID))				
			{					
				Evvaro.Channel c = Evvaro.ChannelManager.getInstance().getChannel(cid);
				string s = c.Name;
				TreeNode cn = new TreeNode(s);
				cn.Tag = cid;                     
				// The icon records whether the channel is in the new-item list: 2 when it is, 5
				// when it is not.
				if (c.IsInNewItemList ==true)
				{
					cn.ImageIndex = 2;
					cn.SelectedImageIndex = 2;
				}
				else
				{
					cn.ImageIndex = 5;
					cn.SelectedImageIndex = 5;
				}
				node.Nodes.Add(cn);
			}
		}

		/// <summary>
		/// Rebuilds the whole tree from the controller. One leading backslash is dropped from the
		/// root title, so "\News" shows as "News". The root gets icon 0, so the toggle handler
		/// ignores it.
		/// </summary>
		private void FillTreeView()
		{				
			this.tViewMyHub.Nodes.Clear();
			string tle;
			tle = fController.getFolderTitle(fController.getRootFolder());
			if(tle.StartsWith("\\"))
				tle = tle.Substring(1);
			TreeNode root = new TreeNode(tle);
			root.Tag = fController.getRootFolder();
			root.SelectedImageIndex = 0;
			root.ImageIndex = 0;
			createTOCView(fController.getRootFolder(),root);
			tViewMyHub.Nodes.Add(root);
		}
		
		
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (TodaySettings));
			this.mainMenu1 = new MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new MenuItem();
			this.menuItem4 = new MenuItem();
			this.menuItem5 = new MenuItem();
			this.menuItem6 = new MenuItem();
			this.tViewMyHub = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.contextMenu1 = new ContextMenu();
			this.menuItem3 = new MenuItem();
			this.label1 = new Label();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Enabled = ((bool) (resources.GetObject("menuItem1.Enabled")));
			this.menuItem1.Text = resources.GetString("menuItem1.Text");
			this.menuItem1.Click += new EventHandler(menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Enabled = ((bool) (resources.GetObject("menuItem2.Enabled")));
			this.menuItem2.MenuItems.Add(this.menuItem4);
			this.menuItem2.MenuItems.Add(this.menuItem5);
			this.menuItem2.MenuItems.Add(this.menuItem6);			
			this.menuItem2.Text = resources.GetString("menuItem2.Text");
			// 
			// menuItem4
			// 
			this.menuItem4.Enabled = ((bool) (resources.GetObject("menuItem4.Enabled")));
			this.menuItem4.Text = resources.GetString("menuItem4.Text");
			this.menuItem4.Click += new EventHandler(menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Enabled = ((bool) (resources.GetObject("menuItem5.Enabled")));
			this.menuItem5.Text = resources.GetString("menuItem5.Text");
			this.menuItem5.Click += new EventHandler(menuItem5_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Enabled = ((bool) (resources.GetObject("menuItem6.Enabled")));
			this.menuItem6.Text = resources.GetString("menuItem6.Text");
			this.menuItem6.Click += new EventHandler(menuItem6_Click);
			// 
			// tViewMyHub
			// 
			this.tViewMyHub.Font = ((System.Drawing.Font) (resources.GetObject("tViewMyHub.Font")));
			this.tViewMyHub.ImageIndex = ((int) (resources.GetObject("tViewMyHub.ImageIndex")));
			this.tViewMyHub.Indent = ((int) (resources.GetObject("tViewMyHub.Indent")));
			this.tViewMyHub.Location = ((System.Drawing.Point) (resources.GetObject("tViewMyHub.Location")));
			this.tViewMyHub.SelectedImageIndex = ((int) (resources.GetObject("tViewMyHub.SelectedImageIndex")));
			this.tViewMyHub.Size = ((System.Drawing.Size) (resources.GetObject("tViewMyHub.Size")));
			this.tViewMyHub.Visible = ((bool) (resources.GetObject("tViewMyHub.Visible")));
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = ((System.Drawing.Size) (resources.GetObject("imageList1.ImageSize")));
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.Add(this.menuItem3);
			// 
			// menuItem3
			// 
			this.menuItem3.Enabled = ((bool) (resources.GetObject("menuItem3.Enabled")));
			this.menuItem3.Text = resources.GetString("menuItem3.Text");
			this.menuItem3.Click += new EventHandler(this.menuItem3_Click);
			// 
			// label1	
			// 
			this.label1.Font = ((System.Drawing.Font) (resources.GetObject("label1.Font")));
			this.label1.ForeColor = System.Drawing.Color.DarkGreen;
			this.label1.Location = ((System.Drawing.Point) (resources.GetObject("label1.Location")));
			this.label1.Size = ((System.Drawing.Size) (resources.GetObject("label1.Size")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool) (resources.GetObject("label1.Visible")));
			// 
			// TodaySettings
			// 
			this.ClientSize = ((System.Drawing.Size) (resources.GetObject("$this.ClientSize")));
			this.Controls.Add(label1);
			this.Controls.Add(this.tViewMyHub);
			this.Font = ((System.Drawing.Font) (resources.GetObject("$this.Font")));
			this.Location = ((System.Drawing.Point) (resources.GetObject("$this.Location")));
			this.Menu = mainMenu1;
			this.Text = resources.GetString("$this.Text");
		
		
		}
		#endregion

		/// <summary>
		/// Re-reads the same resource keys for the culture from LanguageManager. This replaces the
		/// default-culture text that InitializeComponent set.
		/// </summary>
		private void loadMui()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (TodaySettings));
			menuItem1.Text = resources.GetString("menuItem1.Text",LanguageManager.getInstance().GetLanguageMui());
			menuItem2.Text = resources.GetString("menuItem2.Text",LanguageManager.getInstance().GetLanguageMui());
			menuItem4.Text = resources.GetString("menuItem4.Text",LanguageManager.getInstance().GetLanguageMui());
			menuItem5.Text = resources.GetString("menuItem5.Text",LanguageManager.getInstance().GetLanguageMui());
			menuItem6.Text = resources.GetString("menuItem6.Text",LanguageManager.getInstance().GetLanguageMui());
			menuItem3.Text = resources.GetString("menuItem3.Text",LanguageManager.getInstance().GetLanguageMui());
			label1.Text = resources.GetString("label1.Text",LanguageManager.getInstance().GetLanguageMui());
			this.Text = resources.GetString("$this.Text",LanguageManager.getInstance().GetLanguageMui());
		}

		/// <summary>
		/// Icon index 0 marks a folder, so the root and subfolders are skipped. Any other node's
		/// Tag is cast to an int channel ID, and that channel's flag is flipped. Only the node's
		/// icon is updated; the tree is not rebuilt.
		/// </summary>
		private void menuItem3_Click(object sender, EventArgs e)
		{
			if(tViewMyHub.SelectedNode !=null )
			{
				if (tViewMyHub.SelectedNode.ImageIndex !=0)
				{
					Channel tChannel;
					tChannel= ChannelManager.getInstance().getChannel((int)tViewMyHub.SelectedNode.Tag);
					tChannel.IsInNewItemList = !tChannel.IsInNewItemList;
					if (tChannel.IsInNewItemList)
					{
						tViewMyHub.SelectedNode.ImageIndex = 2;
						tViewMyHub.SelectedNode.SelectedImageIndex = 2;
					}
					else
					{
						tViewMyHub.SelectedNode.ImageIndex = 5;
						tViewMyHub.SelectedNode.SelectedImageIndex = 5;
					}
					tViewMyHub.Invalidate();
				}
			}
		}

		private void menuItem1_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Reuses the toggle handler. That handler ignores its sender and args, so passing nulls is
		/// harmless.
		/// </summary>
		private void menuItem4_Click(object sender, EventArgs e)
		{
			this.menuItem3_Click(null,null);
		}

		/// <summary>
		/// Sets the flag on every channel ID the ChannelManager returns, not only those shown in
		/// the tree. The tree is then rebuilt and re-expanded, because a rebuild leaves new nodes
		/// collapsed.
		/// </summary>
		private void menuItem5_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;	
			int[] chList = ChannelManager.getInstance().getChannelIDList();
			for(int i=0; i < chList.Length; i++)
			{
				Evvaro.Channel c = ChannelManager.getInstance().getChannel(chList[i]);
				if(!c.IsInNewItemList)
					c.IsInNewItemList = true;
			}
			FillTreeView();
			tViewMyHub.ExpandAll();
			System.Windows.Forms.Cursor.Current = Cursors.Default;	
		}

		/// <summary>
		/// The mirror of menuItem5_Click: it clears the flag on every channel, then rebuilds and
		/// re-expands the tree.
		/// </summary>
		private void menuItem6_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;	
			int[] chList = ChannelManager.getInstance().getChannelIDList();
			for(int i=0; i < chList.Length; i++)
			{
				Evvaro.Channel c = ChannelManager.getInstance().getChannel(chList[i]);
				if(c.IsInNewItemList)
					c.IsInNewItemList = false;
			}
			FillTreeView();
			tViewMyHub.ExpandAll();
			System.Windows.Forms.Cursor.Current = Cursors.Default;	
		}

	}
}
