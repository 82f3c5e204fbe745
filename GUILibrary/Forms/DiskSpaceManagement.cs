/*
 * Lists each channel with its podcast count and size in KB, and shows overall disk usage in a bar
 * and a label. On Load, a worker thread runs DisplayAllChannels. For each channel it fills the
 * shared Buffered* fields under scanLock, then uses Invoke to run addItem on the UI thread, which
 * appends one row. Separately, a one-shot timer re-arms itself after each tick to refresh the disk
 * figures about once a second. Menu handlers take the channel ID from the fourth sub-item of the
 * selected row to edit that channel, delete its items or flush it, then append a fresh row.
 * scanGeneration lets a rescan make the older scan thread stop. SortWrapper orders rows by the
 * size column, numerically and largest first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using System.Text;
using System.Windows.Forms;
        
using Evvaro;


namespace GUILibrary.Forms
{
	/// <summary>
	/// Shows the disk space used by each channel.
	/// </summary>
	public class DiskSpaceManagement : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView lstChannelsList;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.MenuItem mnuClose;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mnuDeleteAllItems;
		private System.Windows.Forms.MenuItem mnuModifyChannel;
		private System.Windows.Forms.MenuItem mnuSort;
		private System.Windows.Forms.MainMenu mainMenu1;

		/// <summary>
		/// Set only by mnuClose_Click. DisplayAllChannels checks it before each channel and again
		/// before each Invoke, so the worker stops adding rows once the form is closing.
		/// </summary>
		private bool bCancelFlag;

		// Bumped when the list is rebuilt, so an older scan thread stops adding rows.
		private volatile int scanGeneration;
		/// <summary>
		/// The generation the scan thread was in when it last filled the Buffered* fields. addItem
		/// compares it with scanGeneration and drops the row if a newer scan has started since.
		/// </summary>
		private int BufferedGeneration;
		/// <summary>
		/// The scan thread holds this while it fills the Buffered* fields and through the
		/// synchronous Invoke, so one row's values cannot be overwritten before addItem has copied
		/// them.
		/// </summary>
		private readonly object scanLock = new object();

		/// <summary>
		/// Single-slot hand-off from the scan thread to addItem, because the EventHandler passed to
		/// Invoke carries no data. The menu handlers also reuse these fields on the UI thread
		/// before appending a row themselves.
		/// </summary>
		private string BufferedChannelName;
		private int BufferedChannelSize;
		private int BufferedChannelId;
		private int BufferedChannelPodcastCount;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader hiddenChannelId;
		private System.Windows.Forms.ColumnHeader clhNbPodcast;

		private System.Windows.Forms.Label label1;
		private OpenNETCF.Windows.Forms.ProgressBarEx diskSpace;
		private System.Windows.Forms.Label lblMemoryUsed;
	    private System.Windows.Forms.ColumnHeader columnHeader2;
	    /// <summary>
	    /// The timer callback writes these three values and updateMemValueInvoked reads them on the
	    /// UI thread.
	    /// </summary>
	    private long diskSpaceUsed=0;
	    private int diskSpaceUsedPCT=0;
	    private long diskSpaceTotal=0;	
	    /// <summary>
	    /// Created with period -1, so each start fires only once; updateMemValue re-arms it after
	    /// every run.
	    /// </summary>
	    private System.Threading.Timer memManagerTimer;
	    private System.Threading.TimerCallback memManagerCallback;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem5;
		
		public DiskSpaceManagement()
		{
			InitializeComponent();
			loadMui();

		    this.Load += new System.EventHandler(this.DiskSpaceManagement_Load);
			bCancelFlag = false;
            // Runs after loadMui and InitializeComponent, so the DPI scaling applies to the
            // controls as already created and texted.
            Utils.DpiHelper.AdjustAllControls(this);
            this.Paint += new PaintEventHandler(DiskSpaceManagement_Paint);
		}
		/// <summary>
		/// Lays out the bottom controls, but only when lblMemoryUsed is not yet ClientSize.Width -
		/// 8 wide, so later repaints do nothing until the form is resized. Example with a
		/// 240-pixel-wide client: the label and the bar become 232 wide at x = 4. lblMemoryUsed
		/// sits 15 * DPI ratio pixels above the bottom, diskSpace is stacked directly above it, and
		/// label1 above that.
		/// </summary>
		private void DiskSpaceManagement_Paint(object sender, PaintEventArgs e)
		{
            // fix width!
            if ((this.lblMemoryUsed.Width != this.ClientSize.Width - 8))
            {
                this.lblMemoryUsed.Size = new Size(this.ClientSize.Width - 8, this.lblMemoryUsed.Height);
                this.diskSpace.Size = new Size(this.ClientSize.Width - 8, this.diskSpace.Height);
                this.lblMemoryUsed.Location = new Point(4, this.ClientSize.Height - (int)(Utils.DpiHelper.getRatio() * 15) - this.lblMemoryUsed.Height);
                this.diskSpace.Location = new Point(4, this.lblMemoryUsed.Top - this.diskSpace.Height);
                this.label1.Location = new Point(4, this.diskSpace.Top - this.label1.Height);
                // the list extends up to the label1
                this.lstChannelsList.Size = new Size(this.ClientSize.Width - 4, this.label1.Top - this.lblTitle.Bottom);
            }
        }
		private void DiskSpaceManagement_Load(object sender, System.EventArgs e)
		{
			// start generating the channel list once the form has a handle to Invoke on:
			Thread t;
			t=new Thread(new ThreadStart(DisplayAllChannels));
			t.Start();
		    this.memManagerCallback=new TimerCallback(updateMemValue);
            // The first tick comes 1000 ms after Load, with no repeat; later ticks depend on
            // updateMemValue re-arming the timer.
            this.memManagerTimer=new System.Threading.Timer(memManagerCallback,null,1000,-1);
			lstChannelsList.Focus();
		}

	    private void updateMemValue(Object sender)
	    {
	    	try{

    			memManagerTimer.Change(-1,-1);
    			// Example: if 30 percent is left, the bar value is 70. Used bytes are total minus
    			// free.
    			diskSpaceUsedPCT=100 - DiskSpaceManager.getInstance().getPercentSpaceLeft();
    			diskSpaceTotal=(long)DiskSpaceManager.GetTotalSpaceInBytes(); 
    			diskSpaceUsed=diskSpaceTotal-(long)DiskSpaceManager.GetFreeSpaceInBytes();
    			this.Invoke(new EventHandler(this.updateMemValueInvoked));
    			memManagerTimer.Change(1000,-1); // once every second 
	    	}catch{}
	    }
	    
	    /// <summary>
	    /// Runs on the UI thread through Invoke. BarValue gets 100 minus PercentToKeepFree (keeping
	    /// 10 percent free gives 90), which puts it on the same used-percent scale as Value. The
	    /// label uses integer division to MB, so 3,221,225,472 bytes shows as 3072mB.
	    /// </summary>
	    private void updateMemValueInvoked(Object sender, EventArgs e)
	    {
    		diskSpace.Value=diskSpaceUsedPCT;
    		diskSpace.BarValue=(100-DiskSpaceManager.getInstance().PercentToKeepFree);
    		this.lblMemoryUsed.Text=String.Format("{0}mB / {1}mB", diskSpaceUsed/1024/1024, diskSpaceTotal/1024/1024);
	    }
		
		
		// fill the list with every channel and its size
		private void DisplayAllChannels()
		{
			// The generation is captured once at the start. Channel info is fetched outside the
			// lock, and the generation is rechecked inside it, so a rescan started by
			// menuItem3_Click stops this thread at its next channel. The outer catch swallows
			// every failure; the loop then ends silently and DoneLoading is skipped, so the title
			// set by loadMui stays.
			try
			{
				// at startup: print the whole list of channels
				int gen = scanGeneration;
				int [] IDList;
				IDList=ChannelManager.getInstance().getChannelIDList();
				int i;
				
				for(i=0;i<IDList.Length;i++)
				{
					if (bCancelFlag) // if the user wants to quit, fast!
						break;
						
					// get channel info:
					ChannelMemoryInfo c=ChannelManager.getInstance().get1ChannelMemoryInfos(IDList[i]);
				
					lock (scanLock)
					{
						if (gen != scanGeneration)
							break;
						// Add these to the default buffer
						BufferedChannelName=c.name;
						BufferedChannelSize=c.sizeInKB;
						BufferedChannelPodcastCount=c.nbPodcasts;
						BufferedChannelId=IDList[i];
						BufferedGeneration=gen;
		                // call the AddItem. 
						if (!bCancelFlag)
							this.Invoke(new System.EventHandler( this.addItem));
					}
				}

	            try
	            {
	                // Only a scan that is still current and was not cancelled switches the title
	                // to its finished text; the inner catch covers an Invoke made while the form
	                // is going away.
	                if (!bCancelFlag && gen == scanGeneration)
	                    this.Invoke(new System.EventHandler(this.DoneLoading));
	            }
	            catch { }
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// Replaces the YourChannelsScan title set by loadMui with the YourChannels string in the
		/// current language.
		/// </summary>
		private void DoneLoading(Object sender, EventArgs e)
		{
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskSpaceManagement));
            lblTitle.Text = resources.GetString("YourChannels", LanguageManager.getInstance().GetLanguageMui());
			
		}
		
		/// <summary>
		/// Runs on the UI thread through Invoke. The row layout is name, podcast count, size in KB,
		/// channel ID. SortListView sorts on sub-item 2, and the menu handlers parse sub-item 3
		/// back into the channel ID.
		/// </summary>
		private void addItem(Object sender, EventArgs e)
		{
			if (BufferedGeneration != scanGeneration)
				return;
			// we should lock the listview here
			System.Threading.Monitor.Enter(lstChannelsList);
            ListView.ListViewItemCollection coll = lstChannelsList.Items;
            string[] _list = { BufferedChannelName, BufferedChannelPodcastCount.ToString(), BufferedChannelSize.ToString(), BufferedChannelId.ToString() };
            coll.Add(new ListViewItem(_list));
			System.Threading.Monitor.Exit(lstChannelsList);
		}

		/// <summary>
		/// Wraps each row with column 2 (size in KB), sorts the wrappers with SortComparer, then
		/// clears the list and re-adds the rows in that order, all inside BeginUpdate/EndUpdate.
		/// Example: sizes 120, 4500 and 37 end up as 4500, 120, 37. A plain text sort would give
		/// 120, 37, 4500 instead.
		/// </summary>
		private void SortListView()
		{
			// call the sort on the list view
			
			// backup of item count:
			int nbitems=lstChannelsList.Items.Count;
			
			// kill the listview, so we don't see it sorting
			System.Threading.Monitor.Enter(lstChannelsList);
			lstChannelsList.BeginUpdate();
			
			// Sort (2 is the size column)
			ArrayList alist = new ArrayList();
			for (int x = 0; x < nbitems ; x++)
				alist.Add(new SortWrapper(lstChannelsList.Items[x], 2));
			
			// Sort the ArrayList. The inner class = the thing that does the sort
			alist.Sort(0, alist.Count, new SortWrapper.SortComparer());
			
			// Replace
			lstChannelsList.Items.Clear();
			for(int f=0;f<nbitems;f++)
				lstChannelsList.Items.Add(((SortWrapper) alist[f]).sortItem);
			
			// Redraw
			lstChannelsList.EndUpdate();
			System.Threading.Monitor.Exit(lstChannelsList);
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskSpaceManagement));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuClose = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mnuDeleteAllItems = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.mnuModifyChannel = new System.Windows.Forms.MenuItem();
			this.mnuSort = new System.Windows.Forms.MenuItem();
			this.lstChannelsList = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.clhNbPodcast = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.hiddenChannelId = new System.Windows.Forms.ColumnHeader();
			this.lblTitle = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.diskSpace = new OpenNETCF.Windows.Forms.ProgressBarEx();
			this.lblMemoryUsed = new System.Windows.Forms.Label();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuClose);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// mnuClose
			// 
			this.mnuClose.Enabled = ((bool)(resources.GetObject("mnuClose.Enabled")));
			this.mnuClose.Text = resources.GetString("mnuClose.Text");
			this.mnuClose.Click += new System.EventHandler(this.mnuClose_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
			this.menuItem2.MenuItems.Add(this.mnuDeleteAllItems);
			this.menuItem2.MenuItems.Add(this.menuItem3);
			this.menuItem2.MenuItems.Add(this.menuItem5);
			this.menuItem2.MenuItems.Add(this.mnuModifyChannel);
			this.menuItem2.MenuItems.Add(this.mnuSort);
			this.menuItem2.Text = resources.GetString("menuItem2.Text");
			// 
			// mnuDeleteAllItems
			// 
			this.mnuDeleteAllItems.Enabled = ((bool)(resources.GetObject("mnuDeleteAllItems.Enabled")));
			this.mnuDeleteAllItems.Text = resources.GetString("mnuDeleteAllItems.Text");
			this.mnuDeleteAllItems.Click += new System.EventHandler(this.mnuDeleteAllItems_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Enabled = ((bool)(resources.GetObject("menuItem3.Enabled")));
			this.menuItem3.Text = resources.GetString("menuItem3.Text");
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Enabled = ((bool)(resources.GetObject("menuItem5.Enabled")));
			this.menuItem5.Text = resources.GetString("menuItem5.Text");
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// mnuModifyChannel
			// 
			this.mnuModifyChannel.Enabled = ((bool)(resources.GetObject("mnuModifyChannel.Enabled")));
			this.mnuModifyChannel.Text = resources.GetString("mnuModifyChannel.Text");
			this.mnuModifyChannel.Click += new System.EventHandler(this.mnuModifyChannel_Click);
			// 
			// mnuSort
			// 
			this.mnuSort.Enabled = ((bool)(resources.GetObject("mnuSort.Enabled")));
			this.mnuSort.Text = resources.GetString("mnuSort.Text");
			this.mnuSort.Click += new System.EventHandler(this.mnuSort_Click);
			// 
			// lstChannelsList
			// 
			this.lstChannelsList.Columns.Add(this.columnHeader1);
			this.lstChannelsList.Columns.Add(this.clhNbPodcast);
			this.lstChannelsList.Columns.Add(this.columnHeader2);
			this.lstChannelsList.Columns.Add(this.hiddenChannelId);
			this.lstChannelsList.Font = ((System.Drawing.Font)(resources.GetObject("lstChannelsList.Font")));
			this.lstChannelsList.FullRowSelect = true;
			this.lstChannelsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lstChannelsList.Location = ((System.Drawing.Point)(resources.GetObject("lstChannelsList.Location")));
			this.lstChannelsList.Size = ((System.Drawing.Size)(resources.GetObject("lstChannelsList.Size")));
			this.lstChannelsList.View = System.Windows.Forms.View.Details;
			this.lstChannelsList.Visible = ((bool)(resources.GetObject("lstChannelsList.Visible")));
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = resources.GetString("columnHeader1.Text");
			this.columnHeader1.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeader1.TextAlign")));
			this.columnHeader1.Width = ((int)(resources.GetObject("columnHeader1.Width")));
			// 
			// clhNbPodcast
			// 
			this.clhNbPodcast.Text = resources.GetString("clhNbPodcast.Text");
			this.clhNbPodcast.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("clhNbPodcast.TextAlign")));
			this.clhNbPodcast.Width = ((int)(resources.GetObject("clhNbPodcast.Width")));
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = resources.GetString("columnHeader2.Text");
			this.columnHeader2.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeader2.TextAlign")));
			this.columnHeader2.Width = ((int)(resources.GetObject("columnHeader2.Width")));
			// 
			// hiddenChannelId
			// 
			this.hiddenChannelId.Text = resources.GetString("hiddenChannelId.Text");
			this.hiddenChannelId.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("hiddenChannelId.TextAlign")));
			this.hiddenChannelId.Width = ((int)(resources.GetObject("hiddenChannelId.Width")));
			// 
			// lblTitle
			// 
			this.lblTitle.Font = ((System.Drawing.Font)(resources.GetObject("lblTitle.Font")));
			this.lblTitle.ForeColor = System.Drawing.Color.Navy;
			this.lblTitle.Location = ((System.Drawing.Point)(resources.GetObject("lblTitle.Location")));
			this.lblTitle.Size = ((System.Drawing.Size)(resources.GetObject("lblTitle.Size")));
			this.lblTitle.Text = resources.GetString("lblTitle.Text");
			this.lblTitle.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblTitle.TextAlign")));
			this.lblTitle.Visible = ((bool)(resources.GetObject("lblTitle.Visible")));
			// 
			// label1
			// 
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.ForeColor = System.Drawing.Color.Navy;
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// diskSpace
			// 
			this.diskSpace.Font = ((System.Drawing.Font)(resources.GetObject("diskSpace.Font")));
			this.diskSpace.Location = ((System.Drawing.Point)(resources.GetObject("diskSpace.Location")));
			this.diskSpace.Maximum = 100;
			this.diskSpace.ShowPercentValueText = true;
			this.diskSpace.Size = ((System.Drawing.Size)(resources.GetObject("diskSpace.Size")));
			this.diskSpace.Text = resources.GetString("diskSpace.Text");
			this.diskSpace.Visible = ((bool)(resources.GetObject("diskSpace.Visible")));
			// 
			// lblMemoryUsed
			// 
			this.lblMemoryUsed.Font = ((System.Drawing.Font)(resources.GetObject("lblMemoryUsed.Font")));
			this.lblMemoryUsed.ForeColor = System.Drawing.Color.Navy;
			this.lblMemoryUsed.Location = ((System.Drawing.Point)(resources.GetObject("lblMemoryUsed.Location")));
			this.lblMemoryUsed.Size = ((System.Drawing.Size)(resources.GetObject("lblMemoryUsed.Size")));
			this.lblMemoryUsed.Text = resources.GetString("lblMemoryUsed.Text");
			this.lblMemoryUsed.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMemoryUsed.TextAlign")));
			this.lblMemoryUsed.Visible = ((bool)(resources.GetObject("lblMemoryUsed.Visible")));
			// 
			// DiskSpaceManagement
			// 
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.diskSpace);
			this.Controls.Add(this.lblMemoryUsed);
			this.Controls.Add(this.lstChannelsList);
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Menu = this.mainMenu1;
			this.Text = resources.GetString("$this.Text");

		}
		#endregion

		/// <summary>
		/// Loads the display texts for the language chosen by LanguageManager, replacing the texts
		/// InitializeComponent set. It must run after InitializeComponent because it writes to the
		/// controls created there. The title starts as the YourChannelsScan string until
		/// DoneLoading runs.
		/// </summary>
		private void loadMui()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskSpaceManagement));
            this.Text = resources.GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());
            this.diskSpace.Text=resources.GetString("diskSpace.Text", LanguageManager.getInstance().GetLanguageMui());
            label1.Text=resources.GetString("label1.Text", LanguageManager.getInstance().GetLanguageMui());
            this.lblTitle.Text = resources.GetString("YourChannelsScan", LanguageManager.getInstance().GetLanguageMui());
            hiddenChannelId.Text = resources.GetString("hiddenChannelId.Text", LanguageManager.getInstance().GetLanguageMui());
            columnHeader2.Text = resources.GetString("columnHeader2.Text", LanguageManager.getInstance().GetLanguageMui());
            clhNbPodcast.Text = resources.GetString("clhNbPodcast.Text", LanguageManager.getInstance().GetLanguageMui());
            columnHeader1.Text = resources.GetString("columnHeader1.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuSort.Text = resources.GetString("mnuSort.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuDeleteAllItems.Text = resources.GetString("mnuDeleteAllItems.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuModifyChannel.Text = resources.GetString("mnuModifyChannel.Text", LanguageManager.getInstance().GetLanguageMui());
            this.menuItem5.Text = resources.GetString("menuItem5.Text", LanguageManager.getInstance().GetLanguageMui());
            this.menuItem3.Text = resources.GetString("menuItem3.Text", LanguageManager.getInstance().GetLanguageMui());
            this.menuItem2.Text = resources.GetString("menuItem2.Text", LanguageManager.getInstance().GetLanguageMui());
            this.mnuClose.Text = resources.GetString("mnuClose.Text", LanguageManager.getInstance().GetLanguageMui());
            this.lblMemoryUsed.Text = resources.GetString("lblMemoryUsed.Text", LanguageManager.getInstance().GetLanguageMui());

            this.menuItem2.Text = resources.GetString("menuItem2.Text", LanguageManager.getInstance().GetLanguageMui());
        }
		/// <summary>
		/// Raises bCancelFlag before Close so the scan thread stops at its next check instead of
		/// calling Invoke on a closing form.
		/// </summary>
		private void mnuClose_Click(object sender, System.EventArgs e)
		{
			Cursor.Current=Cursors.WaitCursor;
			bCancelFlag=true;
			Cursor.Current=Cursors.Default;
			Close();
		}

		private void mnuSort_Click(object sender, System.EventArgs e)
		{
			Cursor.Current=Cursors.WaitCursor;
			SortListView();
			Cursor.Current=Cursors.Default;
		}


		/// <summary>
		/// Opens the settings dialog modally for the channel whose ID is in sub-item 3 of the first
		/// selected row, and disposes it once closed. With nothing selected, it shows the NoSelect
		/// message instead.
		/// </summary>
		private void mnuModifyChannel_Click(object sender, System.EventArgs e)
		{
            if (lstChannelsList.SelectedIndices.Count > 0)
            {
				int id=Convert.ToInt32(lstChannelsList.Items[lstChannelsList.SelectedIndices[0]].SubItems[3].Text);

				ChannelSettings ce=new ChannelSettings(id);
				ce.ShowDialog();
				ce.Dispose();
			}else{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskSpaceManagement));
                MessageBox.Show(resources.GetString("NoSelect", LanguageManager.getInstance().GetLanguageMui()));
			}
		}
		
		/// <summary>
		/// Deletes every podcast of the selected channel with no confirmation prompt. It then
		/// removes the channel's row, re-reads the channel's figures and appends a new row at the
		/// end, so that channel moves to the bottom until the next sort. With nothing selected, it
		/// only flips the cursor.
		/// </summary>
		private void mnuDeleteAllItems_Click(object sender, System.EventArgs e)
		{
			Cursor.Current=Cursors.WaitCursor;
			
			if (lstChannelsList.SelectedIndices.Count>0)
    		{
                int id = Convert.ToInt32(lstChannelsList.Items[lstChannelsList.SelectedIndices[0]].SubItems[3].Text);
                int[] list = ChannelManager.getInstance().getChannel(id).getItemIDList();
                // The channel is looked up again for each item, and each listed item is deleted
                // through deletePodcast.
                foreach (int _id in list) ChannelManager.getInstance().getChannel(id).getItem(_id).deletePodcast();

                lstChannelsList.Items.RemoveAt(lstChannelsList.SelectedIndices[0]);
                ChannelMemoryInfo c;
                c = ChannelManager.getInstance().get1ChannelMemoryInfos(id);
                this.BufferedChannelName = c.name;
                this.BufferedChannelSize = c.sizeInKB;
                this.BufferedChannelPodcastCount = c.nbPodcasts;
                this.BufferedChannelId = c.id;
                System.Threading.Monitor.Enter(lstChannelsList);
                ListView.ListViewItemCollection coll = lstChannelsList.Items;
                string[] _list = { BufferedChannelName, BufferedChannelPodcastCount.ToString(), BufferedChannelSize.ToString(), BufferedChannelId.ToString() };
                coll.Add(new ListViewItem(_list));
                System.Threading.Monitor.Exit(lstChannelsList);
			}
			
			Cursor.Current=Cursors.Default;
		}
		
		/// <summary>
		/// After a Yes answer (the default button is No), deletes every podcast of every channel,
		/// then rebuilds the whole list with a fresh scan thread.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskSpaceManagement));
            if (System.Windows.Forms.MessageBox.Show(resources.GetString("DeleteConfirm", LanguageManager.getInstance().GetLanguageMui()), "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				Cursor.Current=Cursors.WaitCursor;
				
				int[] ids=ChannelManager.getInstance().getChannelIDList();
				
				for(int i=0;i<ids.Length;i++)
				{
					int[] idspodcasts=ChannelManager.getInstance().getChannel(ids[i]).getItemIDList();
					foreach (int _id in idspodcasts)
						ChannelManager.getInstance().getChannel(ids[i]).getItem(_id).deletePodcast();
				}
				
				// Must come before Clear and before the new thread starts. The new thread then
				// captures the new value, any addItem still queued from the old scan drops its
				// row, and the old thread breaks at its next check.
				scanGeneration++;
				lstChannelsList.Items.Clear();
                lblTitle.Text = resources.GetString("YourChannelsScan", LanguageManager.getInstance().GetLanguageMui());
				
				// start the generation of the list again
				Thread t;
				t=new Thread(new ThreadStart(DisplayAllChannels));
				t.Start();
	
				Cursor.Current=Cursors.Default;
			}			
		}
		
		/// <summary>
		/// After a Yes answer, flushes the selected channel and replaces its row with fresh figures
		/// appended at the end. With no selection, confirming does nothing further.
		/// </summary>
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskSpaceManagement));
            if (System.Windows.Forms.MessageBox.Show(resources.GetString("FlushConfirm", LanguageManager.getInstance().GetLanguageMui()), "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				Cursor.Current=Cursors.WaitCursor;
			           
				if (lstChannelsList.SelectedIndices.Count>0)
				{
					int id=Convert.ToInt32(lstChannelsList.Items[lstChannelsList.SelectedIndices[0]].SubItems[3].Text);

					// The row is removed before the flush. If flushChannel throws, the error
					// message is shown but the channel is still re-queried and re-added.
					lstChannelsList.Items.RemoveAt(lstChannelsList.SelectedIndices[0]);
					
                    try
                    {
                        ChannelManager.getInstance().flushChannel(id);
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show(resources.GetString("FlushError", LanguageManager.getInstance().GetLanguageMui()), "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }

					// get the new size and podcast count of this channel
					ChannelMemoryInfo c;
					c=ChannelManager.getInstance().get1ChannelMemoryInfos(id);
					
					// Add these to the default buffer
					this.BufferedChannelName=c.name;
					this.BufferedChannelSize=c.sizeInKB;
					this.BufferedChannelPodcastCount=c.nbPodcasts;
					this.BufferedChannelId=c.id;
				    
			        // we should lock the listview here
	                System.Threading.Monitor.Enter(lstChannelsList);
                    ListView.ListViewItemCollection coll = lstChannelsList.Items;
                    string[] _list = { BufferedChannelName, BufferedChannelPodcastCount.ToString(), BufferedChannelSize.ToString(), BufferedChannelId.ToString() };
                    coll.Add(new ListViewItem(_list));
	                System.Threading.Monitor.Exit(lstChannelsList);
				
				}
	
				Cursor.Current=Cursors.Default;
			}

		}
        	
	}
	
	
	/// <summary>
	/// This class wraps a ListViewItem so that the Sort
	/// method can be used to sort funky data. For certain types
	/// of data that the ListView can't sort, we use this
	/// class.
	/// </summary>
	public class SortWrapper
	{
		/// <summary>
		/// A reference to the ListViewItem that we are wrapping
		/// </summary>
		internal ListViewItem sortItem;
		/// <summary>
		/// A copy of the column index that we are sorting on
		/// </summary>
		internal int sortColumn;

		/// <summary>
		/// constructor that sets up the wrapper
		/// </summary>
		/// <param name="Item">A reference to the ListViewItem we are wrapping</param>
		/// <param name="iColumn">The index of the column we are sorting on</param>
		public SortWrapper(ListViewItem Item, int iColumn)
		{
			// Keeps a reference to the row and the index of the sub-item to compare; the row
			// itself is not copied.
			this.sortItem = Item;
			this.sortColumn = iColumn;
		}

		/// <summary>
		/// Exposes the Text property of a list view item
		/// </summary>
		public string Text
		{
			get
			{
				return this.sortItem.SubItems[sortColumn].Text;
			}
		}


		/// <summary>
		/// Inner class that is a custom comparer that can compare SortWrapper object.
		/// </summary>
		public class SortComparer : IComparer
		{
			
			/// <summary>
			/// implementation of IComparer interface that allows
			/// two SortWrapper objects to be compared
			/// </summary>
			/// <param name="x">An instance of the SortWrapper to compare on</param>
			/// <param name="y">Another instance of the SortWrapper to compare on</param>
			/// <returns></returns>
			public int Compare(Object x, Object y)
			{
				// Parses both sort-column texts as int and returns itemy.CompareTo(itemx),
				// reversing the usual order so larger values come first. Example: x holding 120
				// and y holding 4500 gives a positive result, so x sorts after y. Any failure
				// returns 0 and treats the pair as equal: an argument that is not a SortWrapper, a
				// missing sub-item, non-numeric text, or a value outside the int range.
				try
				{
					// cast x and y as Sort Wrapper objects
					SortWrapper wx = (SortWrapper)x;
					SortWrapper wy = (SortWrapper)y;
		
					// Get the strings (both are integers in this case)
					String stringx = wx.sortItem.SubItems[wx.sortColumn].Text;
					int itemx=Convert.ToInt32(stringx);

					String stringy = wy.sortItem.SubItems[wy.sortColumn].Text;
					int itemy=Convert.ToInt32(stringy);
		
					// Perform comparison (reverse order)
					return itemy.CompareTo(itemx);
				}
				catch(Exception)
				{
					return 0;
				}
			}
		} //inner class
	} //outer class
    
	/// <summary>
	/// A basic column header that stores its text, width,
	/// alignment and sort direction.
	/// </summary>
	public class ColHeader : ColumnHeader
	{
		/// <summary>
		/// Set by the constructor and public, so callers can read or flip the direction later.
		/// </summary>
		public bool ascending;	// True = ascending, False = Descending

		/// <summary>
		/// Constructor that sets up the column header text and width
		/// </summary>
		/// <param name="text">The column header's display text</param>
		/// <param name="width">The column header's width</param>
		/// <param name="align">The text alignment to use</param>
		/// <param name="asc">The sort direction</param>
		public ColHeader(string text, int width, HorizontalAlignment align, bool asc)
		{
			// set up the base columnheader
			this.Text = text;
			this.Width = width;
			this.TextAlign = align;

			this.ascending = asc;
		}
	}
}
