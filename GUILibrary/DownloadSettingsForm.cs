/*
 * Loads download, disk-space, playlist and adult-content settings from the ConfigManager,
 * DiskSpaceManager, PlaylistManager and UserManager singletons into the form's controls, and
 * writes them back only when Done is chosen. The constructor fills the lists before selecting
 * values, because SelectedItem can only pick an entry that already exists. The config and
 * downloadConfig fields are read in the constructor and reused by save, so both steps work on the
 * same objects. Cancel closes the form without writing anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Reflection;
using Evvaro;
using GUILibrary.Controls;

namespace GUILibrary
{
	/// <summary>
	/// Edits download, disk, playlist and adult-content settings; changes reach the managers only
	/// on Done.
	/// </summary>
	public class DownloadSettingsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem mnuDone2;
		private System.Windows.Forms.MenuItem mnuMenu;
		private System.Windows.Forms.ComboBox cmbEmtpy;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cmbFolder;
		private System.Windows.Forms.CheckBox chkHibernate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox cmbPlaylist;
        /// <summary>
        /// Held from construction so that save edits this same download config object before
        /// calling saveConfig.
        /// </summary>
        private Evvaro.ConfigManager config;
        private Evvaro.DownloadManagerConfig downloadConfig;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox chkDownloadPodcast;
	    private System.Windows.Forms.MainMenu mainMenu1;
		public DownloadSettingsForm()
		{
			InitializeComponent();
			// Must follow InitializeComponent, since it replaces control texts with those of the
			// current language.
			loadMui();
			// There are 24 entries: 0 to 5 in steps of 1, then 10 to 95 in steps of 5. The " %"
			// format must match the one built for SelectedItem below and the one stripped in save.
			cmbEmtpy.Items.Add("0 %");
			cmbEmtpy.Items.Add("1 %");
			cmbEmtpy.Items.Add("2 %");
			cmbEmtpy.Items.Add("3 %");
			cmbEmtpy.Items.Add("4 %");
			cmbEmtpy.Items.Add("5 %");
			cmbEmtpy.Items.Add("10 %");
			cmbEmtpy.Items.Add("15 %");
			cmbEmtpy.Items.Add("20 %");
			cmbEmtpy.Items.Add("25 %");
			cmbEmtpy.Items.Add("30 %");
			cmbEmtpy.Items.Add("35 %");
			cmbEmtpy.Items.Add("40 %");
			cmbEmtpy.Items.Add("45 %");
			cmbEmtpy.Items.Add("50 %");
			cmbEmtpy.Items.Add("55 %");
			cmbEmtpy.Items.Add("60 %");
			cmbEmtpy.Items.Add("65 %");
			cmbEmtpy.Items.Add("70 %");
			cmbEmtpy.Items.Add("75 %");
			cmbEmtpy.Items.Add("80 %");
			cmbEmtpy.Items.Add("85 %");
			cmbEmtpy.Items.Add("90 %");
			cmbEmtpy.Items.Add("95 %");

            config = ConfigManager.getInstance();
            downloadConfig = config.getDownloadConfig();
            // SelectedItem is matched only when the stored percentage is one of the listed
            // entries, e.g. 15 gives "15 %"; a value such as 7 leaves nothing selected.
            cmbEmtpy.SelectedItem = String.Format("{0} %", DiskSpaceManager.getInstance().PercentToKeepFree);
            // Each storage card gets its own entry under the card's root. For example, a card
            // named SD gives "\SD\evvaro data".
            String[] cards = OpenNETCF.IO.StorageCard.GetStorageCardNames();

            for (int i = 0; i < cards.Length; i++)
                cmbFolder.Items.Add(String.Format("\\{0}\\evvaro data", cards[i]));

            // The folder beside the running assembly comes last. It is joined with "/", while the
            // card paths use "\", so a stored path must use the same separator to be selected.
            cmbFolder.Items.Add(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/evvaro data");
            // Matches only if the stored folder equals one of the built paths character for
            // character.
            cmbFolder.SelectedItem = downloadConfig.workingFolder;
            chkDownloadPodcast.Checked = downloadConfig.automaticallyDownloadPodcast;
			// The playlist items must read exactly as the PlayListType names, or nothing is
			// selected.
			cmbPlaylist.SelectedItem = Evvaro.PlaylistManager.getInstance().PlayListGenerateType.ToString();
			checkBox1.Checked = UserManager.getInstance().isAdultAllowed();
            chkHibernate.Checked = downloadConfig.blockHibernation;

			// Runs after every control is filled and selected.
			ScrollablePane.SwitchToScrollable(this);
            cmbFolder.Focus();   
	    }
       
		/// <summary>
		/// Layout and default texts come from the form's resources. The checked state given to
		/// chkHibernate here is overwritten by the stored value in the constructor. cmbPlaylist
		/// gets its two items from resource keys.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadSettingsForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuDone2 = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.cmbEmtpy = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbFolder = new System.Windows.Forms.ComboBox();
			this.chkHibernate = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cmbPlaylist = new System.Windows.Forms.ComboBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.chkDownloadPodcast = new System.Windows.Forms.CheckBox();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuDone2);
			this.mainMenu1.MenuItems.Add(this.mnuMenu);
			// 
			// mnuDone2
			// 
			this.mnuDone2.Enabled = ((bool)(resources.GetObject("mnuDone2.Enabled")));
			this.mnuDone2.Text = resources.GetString("mnuDone2.Text");
			this.mnuDone2.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// mnuMenu
			// 
			this.mnuMenu.Enabled = ((bool)(resources.GetObject("mnuMenu.Enabled")));
			this.mnuMenu.Text = resources.GetString("mnuMenu.Text");
			this.mnuMenu.Click += new System.EventHandler(this.mnuMenu_Click);
			// 
			// cmbEmtpy
			// 
			this.cmbEmtpy.BackColor = System.Drawing.Color.WhiteSmoke;
			this.cmbEmtpy.Font = ((System.Drawing.Font)(resources.GetObject("cmbEmtpy.Font")));
			this.cmbEmtpy.ForeColor = System.Drawing.Color.Navy;
			this.cmbEmtpy.Location = ((System.Drawing.Point)(resources.GetObject("cmbEmtpy.Location")));
			this.cmbEmtpy.Size = ((System.Drawing.Size)(resources.GetObject("cmbEmtpy.Size")));
			this.cmbEmtpy.Visible = ((bool)(resources.GetObject("cmbEmtpy.Visible")));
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
			// label2
			// 
			this.label2.Font = ((System.Drawing.Font)(resources.GetObject("label2.Font")));
			this.label2.ForeColor = System.Drawing.Color.Navy;
			this.label2.Location = ((System.Drawing.Point)(resources.GetObject("label2.Location")));
			this.label2.Size = ((System.Drawing.Size)(resources.GetObject("label2.Size")));
			this.label2.Text = resources.GetString("label2.Text");
			this.label2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.TextAlign")));
			this.label2.Visible = ((bool)(resources.GetObject("label2.Visible")));
			// 
			// cmbFolder
			// 
			this.cmbFolder.BackColor = System.Drawing.Color.WhiteSmoke;
			this.cmbFolder.Font = ((System.Drawing.Font)(resources.GetObject("cmbFolder.Font")));
			this.cmbFolder.ForeColor = System.Drawing.Color.Navy;
			this.cmbFolder.Location = ((System.Drawing.Point)(resources.GetObject("cmbFolder.Location")));
			this.cmbFolder.Size = ((System.Drawing.Size)(resources.GetObject("cmbFolder.Size")));
			this.cmbFolder.Visible = ((bool)(resources.GetObject("cmbFolder.Visible")));
			// 
			// chkHibernate
			// 
			this.chkHibernate.Checked = true;
			this.chkHibernate.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkHibernate.Font = ((System.Drawing.Font)(resources.GetObject("chkHibernate.Font")));
			this.chkHibernate.ForeColor = System.Drawing.Color.Navy;
			this.chkHibernate.Location = ((System.Drawing.Point)(resources.GetObject("chkHibernate.Location")));
			this.chkHibernate.Size = ((System.Drawing.Size)(resources.GetObject("chkHibernate.Size")));
			this.chkHibernate.Text = resources.GetString("chkHibernate.Text");
			this.chkHibernate.Visible = ((bool)(resources.GetObject("chkHibernate.Visible")));
			// 
			// label5
			// 
			this.label5.Font = ((System.Drawing.Font)(resources.GetObject("label5.Font")));
			this.label5.ForeColor = System.Drawing.Color.Navy;
			this.label5.Location = ((System.Drawing.Point)(resources.GetObject("label5.Location")));
			this.label5.Size = ((System.Drawing.Size)(resources.GetObject("label5.Size")));
			this.label5.Text = resources.GetString("label5.Text");
			this.label5.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label5.TextAlign")));
			this.label5.Visible = ((bool)(resources.GetObject("label5.Visible")));
			// 
			// cmbPlaylist
			// 
			this.cmbPlaylist.BackColor = System.Drawing.Color.WhiteSmoke;
			this.cmbPlaylist.Font = ((System.Drawing.Font)(resources.GetObject("cmbPlaylist.Font")));
			this.cmbPlaylist.ForeColor = System.Drawing.Color.Navy;
			this.cmbPlaylist.Items.Add(resources.GetString("cmbPlaylist.Items"));
			this.cmbPlaylist.Items.Add(resources.GetString("cmbPlaylist.Items1"));
			this.cmbPlaylist.Location = ((System.Drawing.Point)(resources.GetObject("cmbPlaylist.Location")));
			this.cmbPlaylist.Size = ((System.Drawing.Size)(resources.GetObject("cmbPlaylist.Size")));
			this.cmbPlaylist.Visible = ((bool)(resources.GetObject("cmbPlaylist.Visible")));
			// 
			// checkBox1
			// 
			this.checkBox1.Font = ((System.Drawing.Font)(resources.GetObject("checkBox1.Font")));
			this.checkBox1.ForeColor = System.Drawing.Color.Navy;
			this.checkBox1.Location = ((System.Drawing.Point)(resources.GetObject("checkBox1.Location")));
			this.checkBox1.Size = ((System.Drawing.Size)(resources.GetObject("checkBox1.Size")));
			this.checkBox1.Text = resources.GetString("checkBox1.Text");
			this.checkBox1.Visible = ((bool)(resources.GetObject("checkBox1.Visible")));
			// 
			// chkDownloadPodcast
			// 
			this.chkDownloadPodcast.Font = ((System.Drawing.Font)(resources.GetObject("chkDownloadPodcast.Font")));
			this.chkDownloadPodcast.ForeColor = System.Drawing.Color.Navy;
			this.chkDownloadPodcast.Location = ((System.Drawing.Point)(resources.GetObject("chkDownloadPodcast.Location")));
			this.chkDownloadPodcast.Size = ((System.Drawing.Size)(resources.GetObject("chkDownloadPodcast.Size")));
			this.chkDownloadPodcast.Text = resources.GetString("chkDownloadPodcast.Text");
			this.chkDownloadPodcast.Visible = ((bool)(resources.GetObject("chkDownloadPodcast.Visible")));
			// 
			// DownloadSettingsForm
			// 
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.cmbFolder);
			this.Controls.Add(this.cmbEmtpy);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.chkDownloadPodcast);
			this.Controls.Add(this.chkHibernate);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.cmbPlaylist);
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Menu = this.mainMenu1;
			this.Text = resources.GetString("$this.Text");
		}

        /// <summary>
        /// 改変されたmuiを反映する
        /// </summary>
		private void loadMui()
		{
			// Rereads the same resource keys using the culture from LanguageManager. The
			// cmbPlaylist items are not reread, so they keep the texts set in InitializeComponent.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadSettingsForm));
			mnuDone2.Text= resources.GetString("mnuDone2.Text",LanguageManager.getInstance().GetLanguageMui());
			mnuMenu.Text= resources.GetString("mnuMenu.Text",LanguageManager.getInstance().GetLanguageMui());
			label1.Text= resources.GetString("label1.Text",LanguageManager.getInstance().GetLanguageMui());
			label2.Text= resources.GetString("label2.Text",LanguageManager.getInstance().GetLanguageMui());
			label5.Text= resources.GetString("label5.Text",LanguageManager.getInstance().GetLanguageMui());
			checkBox1.Text= resources.GetString("checkBox1.Text",LanguageManager.getInstance().GetLanguageMui());
			chkHibernate.Text= resources.GetString("chkHibernate.Text",LanguageManager.getInstance().GetLanguageMui());
			chkDownloadPodcast.Text= resources.GetString("chkDownloadPodcast.Text",LanguageManager.getInstance().GetLanguageMui());
			this.Text= resources.GetString("$this.Text",LanguageManager.getInstance().GetLanguageMui());
		}

		/// <summary>
		/// Done handler, wired to mnuDone2.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
             // Settings are written before the form reports OK, so the caller sees saved values.
             save();
            this.DialogResult = DialogResult.OK;
            this.Close();
		}

        /// <summary>
        /// Copies the controls' values into four places. The download config fields are set first
        /// and then persisted with saveConfig. The disk-space percentage changes only when an entry
        /// is selected. The playlist type is set and then saved through PlaylistManager, and the
        /// adult flag goes to UserManager last.
        /// </summary>
        private void save()
        {
            downloadConfig.blockHibernation = chkHibernate.Checked;
            // Strips the " %" suffix added in the constructor, so "15 %" parses to 15; the item
            // formats must stay in step.
            if (cmbEmtpy.SelectedItem != null)
                DiskSpaceManager.getInstance().PercentToKeepFree = int.Parse(cmbEmtpy.SelectedItem.ToString().Replace(" %", ""));
            // Text is used, so any folder shown in the box is stored.
            downloadConfig.workingFolder = cmbFolder.Text;
            downloadConfig.automaticallyDownloadPodcast = chkDownloadPodcast.Checked;
            // Runs after all three downloadConfig fields are assigned, so the saved config
            // includes every one of them.
            config.saveConfig();

            // Any text other than "ASX", including an empty one, is stored as PLS.
            if (cmbPlaylist.Text == "ASX")
                Evvaro.PlaylistManager.getInstance().PlayListGenerateType = Evvaro.PlaylistManager.PlayListType.ASX;
            else
                Evvaro.PlaylistManager.getInstance().PlayListGenerateType = Evvaro.PlaylistManager.PlayListType.PLS;

            // Follows the type assignment above, so the chosen type is the one saved.
            Evvaro.PlaylistManager.getInstance().save();
            UserManager.getInstance().setAdultAllowed(checkBox1.Checked);
        }

		/// <summary>
		/// Cancel handler, wired to mnuMenu.
		/// </summary>
		private void mnuMenu_Click(object sender, System.EventArgs e)
		{
            // Cancel writes nothing back.
            this.DialogResult = DialogResult.Cancel;
			this.Close();
		}


	}
}
