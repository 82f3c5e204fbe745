/*
 * Shows the download queue in a list, with transfer speed, bytes loaded and disk usage, and lets
 * the user start, stop or clear queued items. A one-shot System.Threading.Timer runs refresh on a
 * pool thread, which samples the download and disk space managers into fields and then uses Invoke
 * to run RefreshInvoked on the GUI thread. RefreshInvoked copies pendingView into view and rebinds
 * the list. The menu handlers index view with the list's selected index, so view has to stay the
 * array bound to the list. Actions call refreshListNow so the list updates after 1ms instead of
 * waiting for the 6000ms cycle.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using Utils2003;
using DownloadManager;
using Evvaro;
using OpenNETCF.Windows.Forms;
using Utils;

namespace GUILibrary
{
	public class PodcastQueueForm : System.Windows.Forms.Form
	{
		private MainMenu mainMenu2;
		private System.Windows.Forms.MenuItem mnuDone;
		private OpenNETCF.Windows.Forms.ListBoxEx listQueue;
		private ContextMenu ctxMenu = new ContextMenu();
		private MenuItem mnuStart = new MenuItem();
		private MenuItem mnuStop = new MenuItem();
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblSpeed;
		private System.Windows.Forms.Label lblMemoryUsed;
		private OpenNETCF.Windows.Forms.ProgressBarEx diskSpace;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// lastTotal and oldTick hold the previous byte count and tick sample; refresh measures
		/// speed against them and then overwrites them.
		/// </summary>
		private long lastTotal = 0;
		/// <summary>
		/// Set at construction, so the first speed sample covers the time from construction to the
		/// first refresh.
		/// </summary>
		private int oldTick = Environment.TickCount;
		private long kbps = 0;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Threading.Timer tmrRefresh;
		private long diskSpaceUsed = 0;
		private int diskSpaceUsedPCT = 0;
		private long diskSpaceTotal = 0;
		/// <summary>
		/// view is read by the GUI handlers, and pendingView is written by the timer thread. Only
		/// RefreshInvoked, on the GUI thread, copies one into the other. Both start empty so the
		/// Length checks pass before the first refresh.
		/// </summary>
		private DownloadableItem[] view = new DownloadableItem[0];
		private System.Windows.Forms.MenuItem menuItem3;
		private DownloadableItem[] pendingView = new DownloadableItem[0];
		private System.Threading.TimerCallback tmrCallBack;

		public PodcastQueueForm()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PodcastQueueForm));
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			loadMui();

			// The context menu is attached only on Pocket PC; on other platforms menuItem3 in the
			// main menu gives the same start or stop action.
			if (OpenNETCF.EnvironmentEx.PlatformName.ToLower() == "pocketpc")
			{
				try
				{
					this.listQueue.ContextMenu = ctxMenu;
					mnuStart.Text = resources.GetString("DownloadNow",LanguageManager.getInstance().GetLanguageMui());
					mnuStop.Text = resources.GetString("Stop",LanguageManager.getInstance().GetLanguageMui());
					mnuStart.Click += new EventHandler(mnuStart_Click);
					mnuStop.Click += new EventHandler(mnuStop_Click);
					ctxMenu.Popup += new EventHandler(ctxMenu_Popup);
					try
					{
						// Only mnuStart is added here; ctxMenu_Popup rebuilds the items for each
						// selection before the menu shows.
						this.ctxMenu.MenuItems.Add(mnuStart);
					}
					catch (Exception ex2)
					{
						DebugLogger.getInstance().writeLine("Error adding context menu in podcast queue : "+ex2);
					}

				}
				catch (Exception ex)
				{
					DebugLogger.getInstance().writeLine("Podcast queue generic load error : "+ex);
				}
			}
			tmrCallBack = new TimerCallback(refresh);
			DpiHelper.AdjustAllControls(this);
			this.Paint += new PaintEventHandler(PodcastQueueForm_Paint);
		}

		private void PodcastQueueForm_Paint(object sender, PaintEventArgs e)
		{
			// Layout is recomputed only while the progress bar's width differs from the client
			// width, which is true before the first layout. Controls are stacked upward from the
			// bottom: lblMemoryUsed, then diskSpace, then label1, then the lblStatus and lblSpeed
			// row. The list fills the space from the top down to lblStatus.
			if (this.diskSpace.Width != this.ClientSize.Width)
			{
				this.lblMemoryUsed.Location = new System.Drawing.Point(0, this.ClientSize.Height - this.lblMemoryUsed.Height);

				this.diskSpace.Location = new System.Drawing.Point(0, lblMemoryUsed.Top - diskSpace.Height - 2);
				this.diskSpace.Size = new System.Drawing.Size(this.ClientSize.Width, this.diskSpace.Height);


				lblMemoryUsed.TextAlign = ContentAlignment.MiddleCenter;
				this.lblMemoryUsed.Size = new System.Drawing.Size(this.ClientSize.Width, this.lblMemoryUsed.Height);



				this.label1.Location = new System.Drawing.Point(0, diskSpace.Top - label1.Height - 2);
				this.lblStatus.Location = new System.Drawing.Point(0, label1.Top - lblStatus.Height);
				// lblSpeed is right-aligned using lblStatus's width, not its own.
				this.lblSpeed.Location = new System.Drawing.Point(this.ClientSize.Width - lblStatus.Width, label1.Top - lblStatus.Height);


				this.listQueue.Location = new System.Drawing.Point(0, 0);
				this.listQueue.Size = new System.Drawing.Size(this.ClientSize.Width, lblStatus.Top);

			}
		}

		/// <summary>
		/// A downloading or stopping item gets Stop and any other item gets Start. No selection, or
		/// an index past view when the list and view differ, gives an empty menu.
		/// </summary>
		private void ctxMenu_Popup(object sender, EventArgs e)
		{
			if (listQueue.SelectedIndex != -1)
			{
				if (listQueue.SelectedIndex < this.view.Length)
				{
					DownloadableItem item = this.view[listQueue.SelectedIndex];
					if (item.isCurrentlyDownloading)
					{
						this.ctxMenu.MenuItems.Clear();
						this.ctxMenu.MenuItems.Add(mnuStop);
					}
					else
					{
						if (item.IsStopping)
						{
							this.ctxMenu.MenuItems.Clear();
							this.ctxMenu.MenuItems.Add(mnuStop);
						}
						else
						{
							this.ctxMenu.MenuItems.Clear();
							this.ctxMenu.MenuItems.Add(mnuStart);
						}
					}
				}
				else
				{
					this.ctxMenu.MenuItems.Clear();
				}
			}
			else
			{
				this.ctxMenu.MenuItems.Clear();
			}
		}

		private void mnuStop_Click(object sender, EventArgs e)
		{
			// After stopping, the item is also deleted from its channel, but only when its exact
			// type is Podcast, since subclasses fail the typeof test. Lookup or delete errors are
			// swallowed.
			DownloadManager.DownloadManager.getInstance().StopItem(this.view[listQueue.SelectedIndex]);
			if (typeof(Podcast) == view[listQueue.SelectedIndex].GetType())
			{
				try
				{
					ChannelManager.getInstance().getChannel(((Podcast)view[listQueue.SelectedIndex]).getChannelId()).deletePodcast(((Podcast)view[listQueue.SelectedIndex]).getItemId());
				}
				catch
				{
				}

			}
			this.refreshListNow();
		}

		private void mnuStart_Click(object sender, EventArgs e)
		{
			// There is no bounds check; this relies on ctxMenu_Popup offering Start only for a
			// selection within view.
			DownloadManager.DownloadManager.getInstance().ManuallyStartDownload(this.view[listQueue.SelectedIndex]);
			this.refreshListNow();
		}

		/// <summary>
		/// Relies on a selected index within view, like the handlers it delegates to.
		/// </summary>
		private void menuItem3_Click(object sender, EventArgs e)
		{
			// The entry reads Stop for an item that is downloading or stopping, as in the context menu.
			DownloadableItem item = this.view[listQueue.SelectedIndex];
			if (item.isCurrentlyDownloading || item.IsStopping) mnuStop_Click(sender, e);
			else mnuStart_Click(sender, e);
		}

		/// <summary>
		/// Runs on the GUI thread through Invoke from refresh and only publishes values refresh
		/// already computed. BeginUpdate and EndUpdate group the rebinding into one repaint.
		/// </summary>
		private void RefreshInvoked(object sender, EventArgs e)
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUILibrary.PodcastQueueForm));
			this.listQueue.BeginUpdate();
			this.view = this.pendingView;
			this.listQueue.DataSource = this.view;
			this.listQueue.Invalidate();
			this.lblSpeed.Text = string.Format("{0} kBps",kbps);
			this.diskSpace.Value = diskSpaceUsedPCT;
			// BarValue marks the usage threshold: with 10 percent to keep free it sits at 90.
			diskSpace.BarValue = 100 - DiskSpaceManager.getInstance().PercentToKeepFree;
			// Byte counts become megabytes by integer division, for example 2147483648 / 1024 /
			// 1024 = 2048.
			this.lblMemoryUsed.Text = string.Format("{0}mB / {1}mB",diskSpaceUsed/1024/1024,diskSpaceTotal/1024/1024);
			this.lblStatus.Text = resources.GetString("Loaded",LanguageManager.getInstance().GetLanguageMui())+lastTotal/1024+"kB";
			this.listQueue.EndUpdate();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PodcastQueueForm));
            this.mainMenu2 = new System.Windows.Forms.MainMenu();
            this.mnuDone = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.listQueue = new OpenNETCF.Windows.Forms.ListBoxEx();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblSpeed = new System.Windows.Forms.Label();
            this.lblMemoryUsed = new System.Windows.Forms.Label();
            this.diskSpace = new OpenNETCF.Windows.Forms.ProgressBarEx();
            this.label1 = new System.Windows.Forms.Label();
            // 
            // mainMenu2
            // 
            this.mainMenu2.MenuItems.Add(this.mnuDone);
            this.mainMenu2.MenuItems.Add(this.menuItem1);
            // 
            // mnuDone
            // 
            this.mnuDone.Enabled = ((bool)(resources.GetObject("mnuDone.Enabled")));
            this.mnuDone.Text = resources.GetString("mnuDone.Text");
            this.mnuDone.Click += new System.EventHandler(this.mnuDone_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
            this.menuItem1.MenuItems.Add(this.menuItem2);
            this.menuItem1.MenuItems.Add(this.menuItem3);
            this.menuItem1.Text = resources.GetString("menuItem1.Text");
            // 
            // menuItem2
            // 
            this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
            this.menuItem2.Text = resources.GetString("menuItem2.Text");
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Enabled = ((bool)(resources.GetObject("menuItem3.Enabled")));
            this.menuItem3.Text = resources.GetString("menuItem3.Text");
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // listQueue
            // 
            this.listQueue.BackgroundImage = null;
            this.listQueue.Font = ((System.Drawing.Font)(resources.GetObject("listQueue.Font")));
            this.listQueue.ForeColor = System.Drawing.Color.Black;
            this.listQueue.Location = ((System.Drawing.Point)(resources.GetObject("listQueue.Location")));
            this.listQueue.ShowScrollbar = true;
            this.listQueue.Size = ((System.Drawing.Size)(resources.GetObject("listQueue.Size")));
            this.listQueue.Text = resources.GetString("listQueue.Text");
            this.listQueue.Visible = ((bool)(resources.GetObject("listQueue.Visible")));
            this.listQueue.SelectedIndexChanged += new System.EventHandler(this.listQueue_SelectedIndexChanged);
            // 
            // lblStatus
            // 
            this.lblStatus.Font = ((System.Drawing.Font)(resources.GetObject("lblStatus.Font")));
            this.lblStatus.ForeColor = System.Drawing.Color.Navy;
            this.lblStatus.Location = ((System.Drawing.Point)(resources.GetObject("lblStatus.Location")));
            this.lblStatus.Size = ((System.Drawing.Size)(resources.GetObject("lblStatus.Size")));
            this.lblStatus.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblStatus.TextAlign")));
            this.lblStatus.Visible = ((bool)(resources.GetObject("lblStatus.Visible")));
            // 
            // lblSpeed
            // 
            this.lblSpeed.Font = ((System.Drawing.Font)(resources.GetObject("lblSpeed.Font")));
            this.lblSpeed.ForeColor = System.Drawing.Color.Navy;
            this.lblSpeed.Location = ((System.Drawing.Point)(resources.GetObject("lblSpeed.Location")));
            this.lblSpeed.Size = ((System.Drawing.Size)(resources.GetObject("lblSpeed.Size")));
            this.lblSpeed.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSpeed.TextAlign")));
            this.lblSpeed.Visible = ((bool)(resources.GetObject("lblSpeed.Visible")));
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
            // PodcastQueueForm
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblSpeed);
            this.Controls.Add(this.listQueue);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.diskSpace);
            this.Controls.Add(this.lblMemoryUsed);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu2;
            this.Text = resources.GetString("$this.Text");
            this.Load += new System.EventHandler(this.PodcastQueueForm_Load);

        }
		#endregion
		/// <summary>
		/// Overwrites the default texts set by InitializeComponent with the strings for the current
		/// language, so it must run after InitializeComponent has created the controls.
		/// </summary>
		private void loadMui()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PodcastQueueForm));
			mnuDone.Text=resources.GetString("mnuDone.Text",LanguageManager.getInstance().GetLanguageMui());
			menuItem1.Text=resources.GetString("menuItem1.Text",LanguageManager.getInstance().GetLanguageMui());
			menuItem2.Text=resources.GetString("menuItem2.Text",LanguageManager.getInstance().GetLanguageMui());
			menuItem3.Text=resources.GetString("menuItem3.Text",LanguageManager.getInstance().GetLanguageMui());
			listQueue.Text=resources.GetString("listQueue.Text",LanguageManager.getInstance().GetLanguageMui());
			lblMemoryUsed.Text=resources.GetString("lblMemoryUsed.Text",LanguageManager.getInstance().GetLanguageMui());
			diskSpace.Text=resources.GetString("diskSpace.Text",LanguageManager.getInstance().GetLanguageMui());
			label1.Text=resources.GetString("label1.Text",LanguageManager.getInstance().GetLanguageMui());
			this.Text=resources.GetString("$this.Text",LanguageManager.getInstance().GetLanguageMui());
		}
		private void PodcastQueueForm_Load(object sender, System.EventArgs e)
		{
			// Run the first refresh 1000ms after the form was loaded;
			// each refresh re-arms the timer itself.
			tmrRefresh = new System.Threading.Timer(tmrCallBack, null, 
				1000, System.Threading.Timeout.Infinite);
		}

		/// <summary>
		/// Runs on a thread-pool thread, so it only reads the managers and sets fields, leaving
		/// control updates to RefreshInvoked.
		/// </summary>
		private void refresh(object param)
		{
			// Cancel the timer now
			if (tmrRefresh != null)
				tmrRefresh.Change(System.Threading.Timeout.Infinite, 
					System.Threading.Timeout.Infinite);
			try
			{
				DownloadManager.DownloadManager dlm = DownloadManager.DownloadManager.getInstance();
				long currTotal = dlm.getDownloadedBytes();
				int newTick = Environment.TickCount;

				double time = (newTick - oldTick)*1.0/1000.0;
				// Bytes are divided into whole kilobytes first, then by seconds: 512000 new bytes
				// over 2000 ticks gives 500 / 2.0 = 250 kBps.
				kbps = (long)((currTotal - lastTotal)/1024 / time);
				oldTick = newTick;
				lastTotal = currTotal;
				this.pendingView = dlm.getDownloadView();
				// Used percent is the complement of free percent, so 30 percent left shows 70.
				this.diskSpaceUsedPCT = 100-DiskSpaceManager.getInstance().getPercentSpaceLeft();
				this.diskSpaceTotal = (long)DiskSpaceManager.GetTotalSpaceInBytes();
				this.diskSpaceUsed = diskSpaceTotal - (long)DiskSpaceManager.GetFreeSpaceInBytes();

				try
				{
					// invoke block forces the RefreshInvoked method to be run in the GUI thread.
					this.Invoke(new EventHandler(RefreshInvoked));
					// Re-arm the timer so it runs again after 6000ms complete...
					try
					{
						// Re-arming is reached only after Invoke returns. If Invoke throws, or
						// tmrRefresh was set to null by mnuDone_Click, the empty catches leave the
						// timer stopped and refreshing ends.
						tmrRefresh.Change(6000, Timeout.Infinite);
					}
					catch{}
				}
				catch{}
			}
			catch{}
		}
		/// <summary>
		/// Stops the timer and sets it to null before closing, so a refresh already running cannot
		/// re-arm it.
		/// </summary>
		private void mnuDone_Click(object sender, System.EventArgs e)
		{
			try
			{
				tmrRefresh.Change(Timeout.Infinite, Timeout.Infinite);
				tmrRefresh=null;
			}
			catch {}
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Mirrors ctxMenu_Popup's choice but renames menuItem3. Without a valid selection the text
		/// keeps its last value.
		/// </summary>
		private void listQueue_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUILibrary.PodcastQueueForm));
			if (listQueue.SelectedIndex != -1)
			{
				if (listQueue.SelectedIndex < this.view.Length)
				{
					DownloadableItem item = this.view[listQueue.SelectedIndex];
					if (item.isCurrentlyDownloading)
					{
						menuItem3.Text=resources.GetString("Stop",LanguageManager.getInstance().GetLanguageMui());
					}
					else
					{
						if (item.IsStopping) {menuItem3.Text=resources.GetString("Stop",LanguageManager.getInstance().GetLanguageMui());}
						else menuItem3.Text=resources.GetString("DownloadNow",LanguageManager.getInstance().GetLanguageMui());
					}
				}
			}
		}

		/// <summary>
		/// Clears the whole queue from the current view snapshot. Downloading items are stopped,
		/// other items are removed from the queue, and both kinds are deleted from their channel.
		/// The Podcast cast sits inside its own try, so items of other types skip the delete but
		/// are still stopped or removed. The list only changes at the next timer refresh.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			for (int i = 0; i < this.view.Length; i++)
			{
				try
				{
					if (view[i].isCurrentlyDownloading)
					{
						DownloadManager.DownloadManager.getInstance().StopItem(view[i]);
						try
						{
							ChannelManager.getInstance().getChannel(((Podcast)view[i]).getChannelId()).deletePodcast(((Podcast)view[i]).getItemId());
						}
						catch{}
					}
					else
					{
						
						try
						{
							ChannelManager.getInstance().getChannel(((Podcast)view[i]).getChannelId()).deletePodcast(((Podcast)view[i]).getItemId());
						}
						catch{}
						DownloadManager.DownloadManager.getInstance().removeItemFromQueue(view[i]);
					}
				}
				catch(Exception ex)
				{DebugLogger.getInstance().writeLine("Podcast queue menu2 click error : "+ex);}
			}
		}

		private void refreshListNow()
		{
			// A due time of 1ms fires refresh almost at once, with no period. This needs the timer
			// that PodcastQueueForm_Load created.
			this.tmrRefresh.Change(1,Timeout.Infinite);
		}
	}
}
