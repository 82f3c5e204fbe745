/*
 * Shows the image download queue and disk usage, refreshed every 4 seconds while the form is open.
 * Load starts a background thread that reads the queue and disk figures into fields. The thread
 * then uses Invoke so RefreshInvoked copies those fields into the list, progress bar and label on
 * the UI thread. The refreshing flag is the stop signal: closing the form or pressing the menu
 * item clears it, and a failed Invoke also ends the loop. Paint lays the controls out from the
 * bottom up whenever the bar's width differs from the client width.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using OpenNETCF.Windows.Forms;
using Evvaro;

namespace GUILibrary
{
	//---------------------------------------------------------
	//  ImageQueueForm
	//---------------------------------------------------------
	public class ImageQueueForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Set and cleared on the UI thread, polled by refreshThread.
        /// </summary>
        private bool refreshing = false;
        /// <summary>
        /// These values are written on the worker thread and read on the UI thread in
        /// RefreshInvoked.
        /// </summary>
        private string[] imageView = new string[0];
		private long diskSpaceUsed = 0;
        private int diskSpaceUsedPCT = 0;
		private long diskSpaceTotal = 0;
        private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label lblMemoryUsed;
		private ProgressBarEx diskSpace;
        private Thread refreshThread;
		private ListBoxEx listQueue;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MainMenu mainMenu1;

		public ImageQueueForm()
		{
			InitializeComponent();
            loadMui();
			
            // The thread is started on Load rather than here, so Invoke has a created window to
            // target.
            Load += new EventHandler(ImageQueueForm_Load);

            this.listQueue.HideScrollElieStyle();

			Utils.DpiHelper.AdjustAllControls(this);
			Paint += new PaintEventHandler(ImageQueueForm_Paint);
			Closed += delegate { refreshing = false; };
		}

		void ImageQueueForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (diskSpace.Width != this.ClientSize.Width)
			{
                // Stacks from the bottom: the memory label on the bottom edge, the bar 2 pixels
                // above it, the caption 2 pixels above the bar, and the list filling from the top
                // down to the caption.
                lblMemoryUsed.Location = new System.Drawing.Point(0, this.ClientSize.Height - lblMemoryUsed.Height);
				lblMemoryUsed.Size = new System.Drawing.Size(this.ClientSize.Width, lblMemoryUsed.Height);

				diskSpace.Location = new System.Drawing.Point(0, lblMemoryUsed.Top - diskSpace.Height - 2);
				diskSpace.Size = new System.Drawing.Size(this.ClientSize.Width, diskSpace.Height);
                lblMemoryUsed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

                label1.Location = new System.Drawing.Point(0, diskSpace.Top - label1.Height - 2);

				listQueue.Location = new System.Drawing.Point(0, 0);
				listQueue.Size = new System.Drawing.Size(this.ClientSize.Width, label1.Top);
			}
		}

		void ImageQueueForm_Load(object sender, EventArgs e)
		{
			refreshing = true;
			refreshThread = new Thread(new ThreadStart(refresh));
			// A background thread does not keep the process alive after the foreground threads
			// end.
			refreshThread.IsBackground = true;
			refreshThread.Start();
		}

		void refresh()
		{
			// The loop ends after the flag is cleared on close, or when the form can no longer be
			// invoked. The flag is checked once per 4-second pass.
			while (refreshing)
			{
				try
				{
                    DownloadManager.DownloadManager downloadManager = DownloadManager.DownloadManager.getInstance();
                    imageView = downloadManager.getImageDownloadView();

                    // Used percent is the complement of what is left: 30 percent left gives 70.
                    diskSpaceUsedPCT = 100 - Evvaro.DiskSpaceManager.getInstance().getPercentSpaceLeft();

					diskSpaceTotal = (long)Evvaro.DiskSpaceManager.GetTotalSpaceInBytes();
                    diskSpaceUsed = diskSpaceTotal - (long)Evvaro.DiskSpaceManager.GetFreeSpaceInBytes();
				}
				catch
				{
				}
				
				try
				{
					// Invoke waits until RefreshInvoked has run on the UI thread before the sleep
					// begins.
					this.Invoke(new EventHandler(RefreshInvoked));
				}
				catch
				{
					break;
				}

				// refresh every 4 seconds
				Thread.Sleep(4000);
			}
		}

		private void RefreshInvoked(object sender, EventArgs e)
		{
			try
			{
                listQueue.DataSource = imageView;

                diskSpace.Value = diskSpaceUsedPCT;
                // BarValue marks the limit line: with PercentToKeepFree at 10 it sits at 90
                // percent.
                diskSpace.BarValue = 100 - Evvaro.DiskSpaceManager.getInstance().PercentToKeepFree;

                // Dividing by 1024 twice in integer arithmetic gives whole megabytes, truncated:
                // 1,572,864 bytes shows as 1.
                lblMemoryUsed.Text = string.Format("{0}mB / {1}mB", diskSpaceUsed / 1024 / 1024, diskSpaceTotal / 1024 / 1024);
			}
			catch
			{
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Form designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageQueueForm));
            this.lblMemoryUsed = new System.Windows.Forms.Label();
            this.diskSpace = new OpenNETCF.Windows.Forms.ProgressBarEx();
            this.listQueue = new OpenNETCF.Windows.Forms.ListBoxEx();
            this.label1 = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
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
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
            this.menuItem1.Text = resources.GetString("menuItem1.Text");
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // ImageQueueForm
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listQueue);
            this.Controls.Add(this.diskSpace);
            this.Controls.Add(this.lblMemoryUsed);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");
        }
        #endregion

        private void loadMui()
        {
            ComponentResourceManager resManager = new ComponentResourceManager(typeof(ImageQueueForm));
            menuItem1.Text = resManager.GetString("menuItem1.Text", LanguageManager.getInstance().GetLanguageMui());
            lblMemoryUsed.Text = resManager.GetString("lblMemoryUsed.Text", LanguageManager.getInstance().GetLanguageMui());
            diskSpace.Text = resManager.GetString("diskSpace.Text", LanguageManager.getInstance().GetLanguageMui());
            listQueue.Text = resManager.GetString("listQueue.Text", LanguageManager.getInstance().GetLanguageMui());
            label1.Text = resManager.GetString("label1.Text", LanguageManager.getInstance().GetLanguageMui());
            this.Text = resManager.GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Clearing the flag stops the worker after its current pass.
			refreshing = false;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
