/*
 * Shows the channel refresh queue, the status of the channel being refreshed and disk usage, and
 * polls for them on a timer. After the form loads, a one-shot timer fires after half a second. Its
 * callback stops the timer, gathers the status, queue and disk figures into fields on the timer
 * thread, and has the UI thread copy them into the controls through Invoke. It then rearms the
 * timer for four seconds. The menu can close the form, stopping the timer first, or add every
 * channel to the refresh queue. ActionEntry is a separate named callback with a checked flag and
 * child entries.
 */
using System;
using System.Threading;
using Evvaro;
using OpenNETCF.Windows.Forms;

namespace GUILibrary
{
	public class ChannelRefreshQueue : System.Windows.Forms.Form
	{
        private System.Windows.Forms.MenuItem menuItem1;
        private ListBoxEx lstRefreshQueue;

        private Timer refresher = null;
        private TimerCallback refresherCallback = null;
        private System.Windows.Forms.Label label1;
        private ProgressBarEx diskSpace;
        private System.Windows.Forms.Label lblMemoryUsed;
        /// <summary>
        /// Filled by invokeRefresh on the timer thread and read by Refresh on the UI thread.
        /// </summary>
        private string currentChannelStatus = "";
        private string[] dataSource = new string[]{};
        private int diskSpaceUsedPCT = 0;
        private long diskSpaceTotal = 0;
        private long diskSpaceUsed = 0;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.MainMenu mainMenu1;
        public ChannelRefreshQueue()
		{
            try
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
                // Runs after InitializeComponent because it overwrites the texts of controls
                // created there.
                loadMui();
                this.lstRefreshQueue.HideScrollElieStyle();
                // Disabled, so the list only displays the queue.
                this.lstRefreshQueue.Enabled = false;
                this.Load += new EventHandler(ChannelRefreshQueue_Load);
                Utils.DpiHelper.AdjustAllControls(this);

                this.Paint += new System.Windows.Forms.PaintEventHandler(ChannelRefreshQueue_Paint);
            }
            catch (System.Exception ex)
            {
                Utils2003.DebugLogger.getInstance().writeLine("Error creating channel refresh queue : " + ex.ToString());
            }
		}

        private void ChannelRefreshQueue_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Layout runs only when the disk bar's width no longer matches the client width. It
            // stacks controls from the bottom up: the memory label at the bottom, the disk bar 2
            // pixels above it, label1 2 pixels above that, the status label directly above, and
            // the list filling everything from the top down to the status label.
            if (this.diskSpace.Width != ClientSize.Width)
            {
                lblMemoryUsed.Location = new System.Drawing.Point(0, ClientSize.Height -
                    lblMemoryUsed.Height);
                diskSpace.Location = new System.Drawing.Point(0, lblMemoryUsed.Top -
                    diskSpace.Height - 2);
                diskSpace.Size = new System.Drawing.Size(ClientSize.Width, diskSpace.Height);
                lblMemoryUsed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                lblMemoryUsed.Size = new System.Drawing.Size(ClientSize.Width, lblMemoryUsed.Height);
                label1.Location = new System.Drawing.Point(0, diskSpace.Top - label1.Height - 2);
                lblStatus.Location = new System.Drawing.Point(0, label1.Top - lblStatus.Height);
                lstRefreshQueue.Location = new System.Drawing.Point(0, 0);
                lstRefreshQueue.Size = new System.Drawing.Size(ClientSize.Width, lblStatus.Top);
            }
        }
		private void ChannelRefreshQueue_Load(object sender, EventArgs e)
		{
            try
            {
                this.refresherCallback = new TimerCallback(invokeRefresh);
                // Due after 500 ms with an infinite period, so it fires once; invokeRefresh rearms
                // it each time.
                this.refresher = new Timer(refresherCallback, null, 500, System.Threading.Timeout.Infinite);
            }
            catch (System.Exception ex)
            {
                Utils2003.DebugLogger.getInstance().writeLine("Error loading channel refresh queue: " + ex.ToString());
            }
        }
        /// <summary>
        /// Doesn't call the base method, so no resize handling happens here; layout is left to the
        /// paint handler.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
        }
        private void invokeRefresh(object param)
        {
            try
            {
                // Stopping the timer first keeps a slow refresh from overlapping the next tick; it
                // is rearmed only after the UI update has returned.
                this.refresher.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                this.currentChannelStatus =
                    ChannelManager.getInstance().getCurrentlyRefreshingStatus();
                this.dataSource = ChannelManager.getInstance().getRefreshQueueList();
                // The used percentage is the complement of what is left, e.g. 30 percent free
                // gives 70.
                this.diskSpaceUsedPCT = 100 -
                    DiskSpaceManager.getInstance().getPercentSpaceLeft();
                this.diskSpaceTotal = (long)DiskSpaceManager.GetTotalSpaceInBytes();
                this.diskSpaceUsed = this.diskSpaceTotal -
                    (long)DiskSpaceManager.GetFreeSpaceInBytes();
                // Invoke runs Refresh on the UI thread and waits for it to finish, since the
                // controls may only be touched on that thread.
                this.Invoke(new EventHandler(Refresh));
                try
                {
                    // An exception anywhere before this line is caught by the outer block and
                    // leaves the timer stopped, which ends polling.
                    this.refresher.Change(4000, System.Threading.Timeout.Infinite);
                }
                catch
                {
                }
            }
            catch
            {
            }
        }
        private void Refresh(object sender, EventArgs e)
        {
            try
            {
                this.lblStatus.Text = this.currentChannelStatus;
                // BarValue gets 100 minus the percentage to keep free, e.g. 90 when 10 percent
                // must stay free, while Value below gets the used percentage.
                this.diskSpace.BarValue = 100 -
                    DiskSpaceManager.getInstance().PercentToKeepFree;
                this.lstRefreshQueue.DataSource = this.dataSource;
                this.diskSpace.Value = this.diskSpaceUsedPCT;
                // Dividing by 1024 twice with integers turns bytes into whole megabytes, e.g.
                // 1,572,864,000 bytes shows as 1500.
                this.lblMemoryUsed.Text = string.Format("{0}mB / {1}mB", (this.diskSpaceUsed / 1024 / 1024), this.diskSpaceTotal / 1024 / 1024);
            }
            catch (System.Exception ex)
            {
                Utils2003.DebugLogger.getInstance().writeLine("Error refreshing channel refresh queue : " + ex.ToString());
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelRefreshQueue));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.lstRefreshQueue = new OpenNETCF.Windows.Forms.ListBoxEx();
            this.label1 = new System.Windows.Forms.Label();
            this.diskSpace = new OpenNETCF.Windows.Forms.ProgressBarEx();
            this.lblMemoryUsed = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
            this.menuItem1.Text = resources.GetString("menuItem1.Text");
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.Text = resources.GetString("menuItem2.Text");
            // 
            // menuItem3
            // 
            this.menuItem3.Enabled = ((bool)(resources.GetObject("menuItem3.Enabled")));
            this.menuItem3.Text = resources.GetString("menuItem3.Text");
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // lstRefreshQueue
            // 
            this.lstRefreshQueue.BackgroundImage = null;
            this.lstRefreshQueue.Font = ((System.Drawing.Font)(resources.GetObject("lstRefreshQueue.Font")));
            this.lstRefreshQueue.ForeColor = System.Drawing.Color.Black;
            this.lstRefreshQueue.Location = ((System.Drawing.Point)(resources.GetObject("lstRefreshQueue.Location")));
            this.lstRefreshQueue.Size = ((System.Drawing.Size)(resources.GetObject("lstRefreshQueue.Size")));
            this.lstRefreshQueue.Visible = ((bool)(resources.GetObject("lstRefreshQueue.Visible")));
            // 
            // label1
            // 
            this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
            this.label1.ForeColor = System.Drawing.Color.Black;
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
            this.lblMemoryUsed.ForeColor = System.Drawing.Color.Black;
            this.lblMemoryUsed.Location = ((System.Drawing.Point)(resources.GetObject("lblMemoryUsed.Location")));
            this.lblMemoryUsed.Size = ((System.Drawing.Size)(resources.GetObject("lblMemoryUsed.Size")));
            this.lblMemoryUsed.Text = resources.GetString("lblMemoryUsed.Text");
            this.lblMemoryUsed.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMemoryUsed.TextAlign")));
            this.lblMemoryUsed.Visible = ((bool)(resources.GetObject("lblMemoryUsed.Visible")));
            // 
            // lblStatus
            // 
            this.lblStatus.Font = ((System.Drawing.Font)(resources.GetObject("lblStatus.Font")));
            this.lblStatus.ForeColor = System.Drawing.SystemColors.MenuText;
            this.lblStatus.Location = ((System.Drawing.Point)(resources.GetObject("lblStatus.Location")));
            this.lblStatus.Size = ((System.Drawing.Size)(resources.GetObject("lblStatus.Size")));
            this.lblStatus.Text = resources.GetString("lblStatus.Text");
            this.lblStatus.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblStatus.TextAlign")));
            this.lblStatus.Visible = ((bool)(resources.GetObject("lblStatus.Visible")));
            // 
            // ChannelRefreshQueue
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.lstRefreshQueue);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.diskSpace);
            this.Controls.Add(this.lblMemoryUsed);
            this.Controls.Add(this.lblStatus);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");

        }
        /// <summary>
        /// Reloads each caption for the culture returned by LanguageManager, replacing the default
        /// texts set in InitializeComponent.
        /// </summary>
        private void loadMui()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelRefreshQueue));
            this.menuItem1.Text = resources.GetString("menuItem1.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem2.Text = resources.GetString("menuItem2.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem3.Text = resources.GetString("menuItem3.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.label1.Text = resources.GetString("label1.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.diskSpace.Text = resources.GetString("diskSpace.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblMemoryUsed.Text = resources.GetString("lblMemoryUsed.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblStatus.Text = resources.GetString("lblStatus.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.Text = resources.GetString("$this.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }
        /// <summary>
        /// The timer is stopped and disposed before closing, so it no longer schedules callbacks
        /// that would Invoke on the closed form.
        /// </summary>
        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            if (refresher != null)
            {
                refresher.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                refresher.Dispose();
                refresher = null;
            }
            this.Close();
        }

        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Adds every channel ID to the refresh queue, with the wait cursor shown while the
            // loop runs.
            int[] chanIDList = ChannelManager.getInstance().getChannelIDList();
            for (int i = 0; i < chanIDList.Length; i++)
                ChannelManager.getInstance().addChannelToRefreshQueue(chanIDList[i]);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
	}
    /// <summary>
    /// A named action with a callback, a checked flag and an ordered list of child actions;
    /// getSubActions returns the children as a new typed array built from that list.
    /// </summary>
    public class ActionEntry
    {
        public EventHandler callback;
        private System.Collections.ArrayList subActions = new System.Collections.ArrayList();
        public bool isChecked = false;
        public string Name = "";
        public ActionEntry(string name, EventHandler call)
        {
            this.Name = name;
            this.callback = call;
        }
        public void addSubAction(ActionEntry newSubAction)
        {
            this.subActions.Add(newSubAction);
        }
        public ActionEntry[] getSubActions()
        {
            return (ActionEntry[])this.subActions.ToArray(typeof(ActionEntry));
        }
    }
}
