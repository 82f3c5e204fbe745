/*
 * Shows a settings form that loads the current download, hibernation, adult-content and language
 * options, lets the user change them, and writes them back when the user confirms. The constructor
 * builds the controls in Init, relabels them in the current language in loadMui, fills the
 * location list with each storage card plus the application's own folder, preselects the one with
 * the most free space, then fills the language list. The Paint handler draws the background and
 * labels and keeps the controls in a vertically centred column. menuItem1 cancels. menuItem2
 * checks free space, can delete an existing data folder while the idle-reset timer runs, saves
 * every choice and closes with OK.
 */
namespace GUILibrary
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using OpenNETCF.IO;
	using Evvaro;
    
	public class FuwSettings : System.Windows.Forms.Form
	{
		// Fonts and Brushes
		private System.Drawing.Font smallBackFont = new System.Drawing.Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		/// <summary>
		/// White brush for all text drawn by the Paint handler, including a second copy of each
		/// check box's Text placed to the right of the box.
		/// </summary>
		private System.Drawing.SolidBrush backBrush = new SolidBrush(Color.White);

		#region Menus
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		#endregion

		#region Controls
		private System.Windows.Forms.CheckBox chkNeverHybernate;
		private System.Windows.Forms.ComboBox cmbLanguage;
		private System.Windows.Forms.CheckBox chkAllowAdult;
		private System.Windows.Forms.ComboBox cmbDownloadLocation;
		private System.Windows.Forms.CheckBox chkAutomaticallyDownloadPodcast;
		#endregion

		private System.Windows.Forms.MainMenu mainMenu1;

		#region "SystemIdleTimerReset" definition
		/// <summary>
		/// Windows CE call that resets the system idle timer. timerTick calls it repeatedly so the
		/// device does not suspend while a long operation runs.
		/// </summary>
		[DllImport("coredll.dll")]
		static extern void SystemIdleTimerReset();
		#endregion

		#region variable definition
		/// <summary>
		/// Set by disableHibernation and never cleared. hibernationBlocked only tests it for null,
		/// so it still reports true after reEnableHibernation has stopped the timer.
		/// </summary>
		public System.Threading.Timer disableTimer = null;
		public System.Threading.TimerCallback disableTimerCB = null;
		#endregion

		#region Constructor

		public FuwSettings()
		{
            Init();
			loadMui();

			// Get Current Settings
			chkNeverHybernate.Checked = ConfigManager.getInstance().getDownloadConfig().blockHibernation;
			chkAllowAdult.Checked = UserManager.getInstance().isAdultAllowed();
			chkAutomaticallyDownloadPodcast.Checked = ConfigManager.getInstance().getDownloadConfig().automaticallyDownloadPodcast;

			// Get Internal Folders
            string[] storageNames	= StorageCard.GetStorageCardNames();
			// Both start at zero, so if no card reports any free bytes, index 0 stays selected.
			int defaultFolder		= 0;
			long bestSizeAvailable	= 0;
			for (int i = 0; i < storageNames.Length; i ++)
			{
				long freeSizeAvailable = StorageCard.GetDiskFreeSpace(storageNames[i]).FreeBytesAvailable;
				// Strict comparison, so on a tie the earlier card keeps the selection. Example:
				// cards with 10 MB and 40 MB free give defaultFolder 1.
				if (freeSizeAvailable > bestSizeAvailable)
				{
					bestSizeAvailable	= freeSizeAvailable;
					defaultFolder		= i;
				}
				// Items are added in card order, so item index i matches card i and defaultFolder
				// can be used directly as a list index.
				cmbDownloadLocation.Items.Add(string.Format(@"\{0}\evvaro data", storageNames[i]));
			}
			
			string folder = System.IO.Path.GetDirectoryName(
				System.Reflection.Assembly.GetExecutingAssembly().Location);
			cmbDownloadLocation.Items.Add(folder + @"/evvaro data");
			if (StorageCard.GetDiskFreeSpace(folder).FreeBytesAvailable > bestSizeAvailable)
				defaultFolder = storageNames.Length;
			cmbDownloadLocation.SelectedIndex = defaultFolder;

			// Get language Folders
			string[] storageLanguages = Evvaro.LanguageManager.getAvailableLanguage();
			for (int i = 0; i < storageLanguages.Length; i ++)
				cmbLanguage.Items.Add(storageLanguages[i]);

            // Layout happens in the Paint handler, not here, so positions follow the form's
            // current Height each time it paints.
            this.Paint += new PaintEventHandler(FuwSettings_Paint);

            Utils.DpiHelper.AdjustAllControls(this);

            // Init added the language combo to the form, so it is removed here and added back only
            // for non-OEM builds. OEM builds therefore never show it, and the Paint handler also
            // leaves out its label and space.
            Control parent = cmbDownloadLocation.Parent;
            parent.Controls.Remove(cmbLanguage);

            if (!ConfigManager.getInstance().getApplicationConfig().OEMBuild)
            {
                parent.Controls.Add(cmbLanguage);
                // This assumes getAvailableLanguage returned at least one entry. Otherwise index 0
                // is out of range. The current language is selected when it is listed.
                cmbLanguage.SelectedIndex = 0;
                for (int i = 0; i < storageLanguages.Length; i ++)
                    if (LanguageManager.getInstance().isCurrentLanguage(storageLanguages[i]))
                        cmbLanguage.SelectedIndex = i;
            }

		}

		#endregion

		#region Eventhandlers

		/// <summary>
		/// Recomputes the layout on every paint. It stretches the background image over the whole
		/// form and measures one text line. It then sums two label lines, two combo heights and
		/// three check box heights, each with a 2-pixel gap, and centres that block vertically.
		/// Each control is then placed below the previous one. Location is assigned only when it
		/// differs, so once the controls are in place a repaint does not move them again.
		/// </summary>
		private void FuwSettings_Paint(object sender, PaintEventArgs e)
		{
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FuwSettings));

            int fontHeight = (int)(e.Graphics.MeasureString("h", smallBackFont)).Height;
			e.Graphics.DrawImage(Eula.getFuwBackground(),
				new System.Drawing.Rectangle(0, 0, Width, Height), 
				new System.Drawing.Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height), 
				System.Drawing.GraphicsUnit.Pixel);

			int totalHeight	= 0;
			totalHeight		+= (fontHeight + 2) * 2;
			totalHeight		+= (cmbDownloadLocation.Height + 2) * 2;
			totalHeight		+= (chkAllowAdult.Height + 2) * 3;

			// Example: Height 300, fontHeight 12, combos and check boxes 20 high gives totalHeight
			// 28 + 44 + 66 = 138 and topPosition (300 - 138) / 2 = 81.
			int topPosition = (Height - totalHeight) / 2;
            int topPos = 0;

            if (!ConfigManager.getInstance().getApplicationConfig().OEMBuild)
            {

                e.Graphics.DrawString((resources.GetString("Language", LanguageManager.getInstance().GetLanguageMui())),
                    smallBackFont, backBrush, 5, topPosition);
                if (cmbLanguage.Location.Y != fontHeight + topPosition + 2)
                    cmbLanguage.Location = new Point(cmbLanguage.Location.X, fontHeight + topPosition + 2);

                // The download section starts just below the language combo rather than at the
                // computed top.
                topPos = cmbLanguage.Bottom;
            }
            else
            {
                // Removes one label line and one combo with their gaps, then recentres. Continuing
                // the example: 138 - (12 + 2 + 2 + 20) = 102, topPosition 99, and the download
                // label is drawn at 101.
                totalHeight -= fontHeight + 2 + 2 + cmbDownloadLocation.Height;
                topPosition = (Height - totalHeight) / 2;
                topPos = topPosition;
            }

            e.Graphics.DrawString((resources.GetString("DownloadLocation")), 
				smallBackFont, backBrush, 5, topPos+2);
			// The combo sits fontHeight + 4 below topPos, directly under its label drawn at topPos
			// + 2.
			if (cmbDownloadLocation.Location.Y != fontHeight + topPos + 4)
				cmbDownloadLocation.Location = new Point(cmbDownloadLocation.Location.X, fontHeight + topPos + 4);

            // The check boxes are chained in the order hibernation, podcast, adult, each 2 pixels
            // below the previous control. Each one's text is drawn 4 pixels to the right of it and
            // 2 pixels lower.
            if (chkNeverHybernate.Location.Y != cmbDownloadLocation.Bottom + 2)
                chkNeverHybernate.Location = new Point(chkNeverHybernate.Location.X, cmbDownloadLocation.Bottom + 2);
			e.Graphics.DrawString((chkNeverHybernate.Text), smallBackFont, backBrush, 
					chkNeverHybernate.Right + 2 + 2, chkNeverHybernate.Location.Y + 2);

            if (chkAutomaticallyDownloadPodcast.Location.Y != chkNeverHybernate.Bottom + 2)
                chkAutomaticallyDownloadPodcast.Location = new Point(chkAutomaticallyDownloadPodcast.Location.X, chkNeverHybernate.Bottom + 2);
            e.Graphics.DrawString((chkAutomaticallyDownloadPodcast.Text), smallBackFont, backBrush, 
					chkAutomaticallyDownloadPodcast.Right + 2 + 2, chkAutomaticallyDownloadPodcast.Location.Y + 2);

            if (chkAllowAdult.Location.Y != chkAutomaticallyDownloadPodcast.Bottom + 2)
                chkAllowAdult.Location = new Point(chkAllowAdult.Location.X, chkAutomaticallyDownloadPodcast.Bottom + 2);
			e.Graphics.DrawString((chkAllowAdult.Text), smallBackFont, backBrush, 
					chkAllowAdult.Right + 2 + 2, chkAllowAdult.Location.Y + 2);
		}


		#endregion

		#region Form Controls Initialization

		/// <summary>
		/// Creates the menu and controls and applies their stored resource values. loadMui must run
		/// afterwards to overwrite the texts for the selected language. chkNeverHybernate keeps the
		/// text set here, because loadMui does not replace it.
		/// </summary>
		private void Init()
		{
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FuwSettings));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.chkNeverHybernate = new System.Windows.Forms.CheckBox();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.chkAllowAdult = new System.Windows.Forms.CheckBox();
            this.cmbDownloadLocation = new System.Windows.Forms.ComboBox();
            this.chkAutomaticallyDownloadPodcast = new System.Windows.Forms.CheckBox();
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
            this.menuItem2.Text = resources.GetString("menuItem2.Text");
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // chkNeverHybernate
            // 
            this.chkNeverHybernate.Font = ((System.Drawing.Font)(resources.GetObject("chkNeverHybernate.Font")));
            this.chkNeverHybernate.ForeColor = System.Drawing.Color.Black;
            this.chkNeverHybernate.Location = ((System.Drawing.Point)(resources.GetObject("chkNeverHybernate.Location")));
            this.chkNeverHybernate.Size = ((System.Drawing.Size)(resources.GetObject("chkNeverHybernate.Size")));
            this.chkNeverHybernate.Text = resources.GetString("chkNeverHybernate.Text");
            this.chkNeverHybernate.Visible = ((bool)(resources.GetObject("chkNeverHybernate.Visible")));
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cmbLanguage.Font = ((System.Drawing.Font)(resources.GetObject("cmbLanguage.Font")));
            this.cmbLanguage.ForeColor = System.Drawing.Color.Navy;
            this.cmbLanguage.Location = ((System.Drawing.Point)(resources.GetObject("cmbLanguage.Location")));
            this.cmbLanguage.Size = ((System.Drawing.Size)(resources.GetObject("cmbLanguage.Size")));
            this.cmbLanguage.Visible = ((bool)(resources.GetObject("cmbLanguage.Visible")));
            // 
            // chkAllowAdult
            // 
            this.chkAllowAdult.Font = ((System.Drawing.Font)(resources.GetObject("chkAllowAdult.Font")));
            this.chkAllowAdult.ForeColor = System.Drawing.Color.Black;
            this.chkAllowAdult.Location = ((System.Drawing.Point)(resources.GetObject("chkAllowAdult.Location")));
            this.chkAllowAdult.Size = ((System.Drawing.Size)(resources.GetObject("chkAllowAdult.Size")));
            this.chkAllowAdult.Text = resources.GetString("chkAllowAdult.Text");
            this.chkAllowAdult.Visible = ((bool)(resources.GetObject("chkAllowAdult.Visible")));
            // 
            // cmbDownloadLocation
            // 
            this.cmbDownloadLocation.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cmbDownloadLocation.Font = ((System.Drawing.Font)(resources.GetObject("cmbDownloadLocation.Font")));
            this.cmbDownloadLocation.ForeColor = System.Drawing.Color.Navy;
            this.cmbDownloadLocation.Location = ((System.Drawing.Point)(resources.GetObject("cmbDownloadLocation.Location")));
            this.cmbDownloadLocation.Size = ((System.Drawing.Size)(resources.GetObject("cmbDownloadLocation.Size")));
            this.cmbDownloadLocation.Visible = ((bool)(resources.GetObject("cmbDownloadLocation.Visible")));
            // 
            // chkAutomaticallyDownloadPodcast
            // 
            this.chkAutomaticallyDownloadPodcast.Font = ((System.Drawing.Font)(resources.GetObject("chkAutomaticallyDownloadPodcast.Font")));
            this.chkAutomaticallyDownloadPodcast.ForeColor = System.Drawing.Color.Black;
            this.chkAutomaticallyDownloadPodcast.Location = ((System.Drawing.Point)(resources.GetObject("chkAutomaticallyDownloadPodcast.Location")));
            this.chkAutomaticallyDownloadPodcast.Size = ((System.Drawing.Size)(resources.GetObject("chkAutomaticallyDownloadPodcast.Size")));
            this.chkAutomaticallyDownloadPodcast.Text = resources.GetString("chkAutomaticallyDownloadPodcast.Text");
            this.chkAutomaticallyDownloadPodcast.Visible = ((bool)(resources.GetObject("chkAutomaticallyDownloadPodcast.Visible")));
            // 
            // FuwSettings
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            // With no control box, the two menu items are the form's own ways to close with a
            // result.
            this.ControlBox = false;
            // The language combo is added here with the others; the constructor then removes it
            // and may add it back.
            this.Controls.Add(this.cmbLanguage);
            this.Controls.Add(this.cmbDownloadLocation);
            this.Controls.Add(this.chkNeverHybernate);
            this.Controls.Add(this.chkAutomaticallyDownloadPodcast);
            this.Controls.Add(this.chkAllowAdult);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ForeColor = System.Drawing.Color.Black;
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");

		}

        /// <summary>
        /// Looks up each text with the culture returned by GetLanguageMui through
        /// ResourceManager.GetString(name, culture). The cast is an upcast, since
        /// ComponentResourceManager derives from ResourceManager. It writes into controls created
        /// by Init, so it must be called after it.
        /// </summary>
        private void loadMui()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FuwSettings));
            
            menuItem1.Text = ((System.Resources.ResourceManager)resources).GetString("menuItem1.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem2.Text = ((System.Resources.ResourceManager)resources).GetString("menuItem2.Text", LanguageManager.getInstance().GetLanguageMui());
            chkAllowAdult.Text = ((System.Resources.ResourceManager)resources).GetString("chkAllowAdult.Text", LanguageManager.getInstance().GetLanguageMui());
            chkAutomaticallyDownloadPodcast.Text = ((System.Resources.ResourceManager)resources).GetString("chkAutomaticallyDownloadPodcast.Text", LanguageManager.getInstance().GetLanguageMui());
            this.Text = ((System.Resources.ResourceManager)resources).GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());

        } 

		
		#endregion

		/// <summary>
		/// Closes with Cancel without writing any setting.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		#region Hibernation Management

		/// <summary>
		/// True once a timer has been created, whether or not that timer is still firing.
		/// </summary>
		public bool hibernationBlocked
		{
			get
			{

				bool ret = false;
				if (disableTimer != null)
					ret = true;
				return ret;
			}
		}

		/// <summary>
		/// Does nothing unless the stored blockHibernation flag is set. menuItem2 writes that flag
		/// from the check box before calling this, so the current choice decides it. The timer
		/// fires after 1 ms and then every 3000 ms, and each call replaces the stored timer and
		/// callback.
		/// </summary>
		public void disableHibernation()
		{
			if (ConfigManager.getInstance().getDownloadConfig().blockHibernation)
			{
				disableTimerCB = new System.Threading.TimerCallback(timerTick);
				disableTimer = new System.Threading.Timer(disableTimerCB, null, 1, 3000);
			}
		}

		/// <summary>
		/// A due time and period of -1 (infinite) stop further callbacks. The timer object is kept,
		/// so disableTimer stays non-null.
		/// </summary>
		public void reEnableHibernation()
		{
			if (disableTimer != null)
				disableTimer.Change(-1, -1);
		}

		/// <summary>
		/// Runs on a thread-pool thread. Any exception from the native call is swallowed so the
		/// timer callback never throws.
		/// </summary>
		private static void timerTick(Object param)
		{
			try
			{
				SystemIdleTimerReset();
			}
			catch {}
		}

		#endregion

		/// <summary>
		/// Asks for confirmation on low space, applies the settings, optionally deletes an existing
		/// data folder, saves the configuration and closes with OK. Answering No to the space
		/// warning leaves the form open with nothing changed.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FuwSettings));
            bool proceed = true;
			if (chkAutomaticallyDownloadPodcast.Checked)
			{
				// The check runs only when automatic podcast download is on. The limit is 150 *
				// 1024 * 1024 = 157,286,400 bytes, and the default button is No.
				if (DiskSpaceManager.GetFreeSpaceInBytes(cmbDownloadLocation.SelectedItem.ToString()) < 150 * 1024 * 1024)
				{
					if (MessageBox.Show("There is less than 150mB free in your selected download location.\r\n" +
						"We do not recommand to use automatic podcast download.\r\nDo you want to continue anyway?" ,
						"Low disk space", MessageBoxButtons.YesNo, MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)
						== DialogResult.No)
					{
						proceed = false;
					}
				}
			}
			if (proceed)
			{
                Cursor.Current = Cursors.WaitCursor;
				// The adult and hibernation settings are applied first. disableHibernation below
				// reads blockHibernation, so that flag has to be set before the deletion.
				UserManager.getInstance().setAdultAllowed(chkAllowAdult.Checked);
				ConfigManager.getInstance().getDownloadConfig().blockHibernation = chkNeverHybernate.Checked;
				// If the chosen folder already exists, the user is asked whether to remove it,
				// with No as the default. The removal is recursive, any failure is ignored, and
				// finally always stops the idle-reset timer.
				if (System.IO.Directory.Exists(cmbDownloadLocation.SelectedItem.ToString()))
				{
                    Cursor.Current = Cursors.Default;
                    if (MessageBox.Show((resources.GetString("EvvaroPresent", LanguageManager.getInstance().GetLanguageMui())), "Confirmation",
						MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
					{
						disableHibernation();
						try
						{
							Cursor.Current = Cursors.WaitCursor;
							System.IO.Directory.Delete(cmbDownloadLocation.SelectedItem.ToString(), true);
						}
						catch 
						{
						}
						finally
						{
							reEnableHibernation();
						}

					}
                    // The wait cursor is restored whether or not the folder was deleted, for the
                    // remaining saves.
                    Cursor.Current = Cursors.WaitCursor;
				}
				// The folder is stored as the working folder even if it was just deleted.
				ConfigManager.getInstance().getDownloadConfig().workingFolder = cmbDownloadLocation.SelectedItem.ToString();
				ConfigManager.getInstance().getDownloadConfig().automaticallyDownloadPodcast = chkAutomaticallyDownloadPodcast.Checked;
				// When automatic download is off, every channel's PodcastToDownload is reset to 0
				// and each channel is saved one by one.
				if (!ConfigManager.getInstance().getDownloadConfig().automaticallyDownloadPodcast)
				{
					int[] chansIDs = ChannelManager.getInstance().getChannelIDList();
					for (int i = 0; i < chansIDs.Length; i++)
					{
						ChannelManager.getInstance().getChannel(chansIDs[i]).PodcastToDownload = 0;
						ChannelManager.getInstance().getChannel(chansIDs[i]).save();
					}
				}

                // The language is saved only on non-OEM builds, the only ones where the combo is
                // shown.
                if (!ConfigManager.getInstance().getApplicationConfig().OEMBuild)
                    Evvaro.LanguageManager.getInstance().SetLanguageMui(cmbLanguage.SelectedItem.ToString());

				// Persists the configuration once, after all download settings have been written.
				ConfigManager.getInstance().saveConfig();

                Cursor.Current = Cursors.Default;
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
