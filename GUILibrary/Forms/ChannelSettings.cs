/*
 * Lets the user edit one channel's settings and writes them to two places: the persisted
 * per-channel config item and the live Channel object held by ChannelManager. The constructor
 * reads both objects by channel id, fills three number boxes, three check boxes and the login and
 * password boxes, then places them at fixed pixel positions inside a ScrollablePane. Done runs
 * saveSettings first, which parses the numbers, updates the config item and saves the whole
 * config. Only if that succeeds does it run affectChannel, which pushes the same values onto the
 * Channel before the form closes. Cancel closes without touching either object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Evvaro;
using OpenNETCF.ComponentModel;


namespace GUILibrary.Forms
{
    /// <summary>
    /// Summary description for ChannelSettings.
    /// </summary>
    public class ChannelSettings : System.Windows.Forms.Form
    {
        /// <summary>
        /// The text boxes hold numbers as plain text; nothing parses them until Done is chosen.
        /// </summary>
        private OpenNETCF.Windows.Forms.TextBoxEx txtItemCount;
        private System.Windows.Forms.Label lblItemCount;
        private OpenNETCF.Windows.Forms.TextBoxEx txtEnclosureCount;
        private System.Windows.Forms.Label lblEnclosureCount;
        private OpenNETCF.Windows.Forms.TextBoxEx txtRefreshRate;
        private System.Windows.Forms.Label lblRefreshRate;
        private System.Windows.Forms.CheckBox chkTodayScreen;
        private System.Windows.Forms.Label lblTodayScreen;
        private System.Windows.Forms.CheckBox chkPublic;
        private System.Windows.Forms.Label lblPublic;
        private System.Windows.Forms.CheckBox chkAdult;
        private System.Windows.Forms.Label lblAdult;
        private OpenNETCF.Windows.Forms.TextBoxEx txtLogin;
        private System.Windows.Forms.Label lblLogin;
        private OpenNETCF.Windows.Forms.TextBoxEx txtPassword;
        private System.Windows.Forms.Label lblPassword;
        /// <summary>
        /// Config side: the ConfigManager singleton, its channels config, and this channel's item.
        /// saveSettings edits that item, adds it back and saves.
        /// </summary>
        private Evvaro.ConfigManager configManager;
        private Evvaro.ChannelsConfig allChannelsConfig;
        private Evvaro.ChannelConfigItem channelConfigItem;
        /// <summary>
        /// The live channel from ChannelManager. The constructor reads its item count, enclosure
        /// count, refresh interval and adult flag, and affectChannel writes them back.
        /// </summary>
        private Evvaro.Channel channel;
        /// <summary>
        /// Initialized at declaration, so the singleton is ready before the constructor body reads
        /// the channel from it.
        /// </summary>
        private Evvaro.ChannelManager channelManager = Evvaro.ChannelManager.getInstance();
        private GUILibrary.Controls.ScrollablePane scrollableArea;

        private MainMenu bottomMenu;
        private MenuItem menuDone;
        private MenuItem menuCancel;
        

        /// <summary>
        /// Builds the settings form for one channel. It loads that channel's config item and live
        /// Channel object, fills the fields from the Channel where it holds them and from the config
        /// item otherwise, and lays out the rows by hand inside a scrollable pane. Done writes back
        /// the config item and the live Channel.
        /// </summary>
        public ChannelSettings(int channelId) {
            // Every caption set below is looked up through this manager, using the language that
            // LanguageManager returns.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelSettings));
            // Must run first: it sets ClientSize from resources, and the pane later copies
            // this.Size. The generic caption it sets is replaced further down by the localized
            // one.
            InitializeComponent();

            // Fetched before any control is built because the fields are filled from these
            // objects. The cast throws InvalidCastException if the stored entry is of another
            // type.
            this.configManager = Evvaro.ConfigManager.getInstance();
            this.allChannelsConfig = this.configManager.getChannelsConfig();
            this.channelConfigItem = (ChannelConfigItem) this.allChannelsConfig.getChannel(channelId, typeof(ChannelConfigItem));
            this.channel = this.channelManager.getChannel(channelId);

            // Initialize all the components
            this.scrollableArea = new GUILibrary.Controls.ScrollablePane();
            this.txtItemCount = new OpenNETCF.Windows.Forms.TextBoxEx();
            this.lblItemCount = new System.Windows.Forms.Label();
            this.txtEnclosureCount = new OpenNETCF.Windows.Forms.TextBoxEx();
            this.lblEnclosureCount = new System.Windows.Forms.Label();
            this.txtRefreshRate = new OpenNETCF.Windows.Forms.TextBoxEx();
            this.lblRefreshRate = new System.Windows.Forms.Label();
            this.chkTodayScreen = new System.Windows.Forms.CheckBox();
            this.lblTodayScreen = new System.Windows.Forms.Label();
            this.chkPublic = new System.Windows.Forms.CheckBox();
            this.lblPublic = new System.Windows.Forms.Label();
            this.chkAdult = new System.Windows.Forms.CheckBox();
            this.lblAdult = new System.Windows.Forms.Label();
            this.txtLogin = new OpenNETCF.Windows.Forms.TextBoxEx();
            this.lblLogin = new System.Windows.Forms.Label();
            this.txtPassword = new OpenNETCF.Windows.Forms.TextBoxEx();
            this.lblPassword = new System.Windows.Forms.Label();

            // The bottom menu
            this.bottomMenu = new System.Windows.Forms.MainMenu();
            this.menuDone = new System.Windows.Forms.MenuItem();
            this.menuCancel = new System.Windows.Forms.MenuItem();

            // Done is added first and Cancel second, and they keep that order in the menu bar.
            this.bottomMenu.MenuItems.Add(this.menuDone);
            this.bottomMenu.MenuItems.Add(this.menuCancel);
            this.Menu = this.bottomMenu;

            // Apply the correct language
            this.menuDone.Text = resources.GetString("Done", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuCancel.Text = resources.GetString("Cancel", Evvaro.LanguageManager.getInstance().GetLanguageMui());

            this.Text = resources.GetString("ChannelSettings", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblItemCount.Text = resources.GetString("HowManyItems", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblEnclosureCount.Text = resources.GetString("HowManyEnclosures", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblRefreshRate.Text = resources.GetString("RefreshRates", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblTodayScreen.Text = resources.GetString("PutToday", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblPublic.Text = resources.GetString("Public", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblAdult.Text = resources.GetString("AdultContent", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblLogin.Text = resources.GetString("FeedLogin", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblPassword.Text = resources.GetString("FeedPw", Evvaro.LanguageManager.getInstance().GetLanguageMui());

            // The numbers come from the Channel, so the form shows the values currently in force.
            // The config item supplies only the login, the password and the today-screen and
            // public flags.
            this.txtItemCount.Text = this.channel.ItemToKeep.ToString();
            this.txtEnclosureCount.Text = this.channel.PodcastToDownload.ToString();
            this.txtRefreshRate.Text = this.channel.RefreshInterval.ToString();
            // ToString on the returned login or password throws NullReferenceException if the
            // config item holds null there.
            this.txtLogin.Text = this.channelConfigItem.getLogin().ToString();
            this.txtPassword.Text = this.channelConfigItem.getPassword().ToString();
            // Masks only what is drawn. Text still returns the plain password, and saveSettings
            // stores that.
            this.txtPassword.PasswordChar = '*';

            this.chkTodayScreen.Checked = this.channelConfigItem.getTodayScreenStatus();
            this.chkPublic.Checked = this.channelConfigItem.getPublicStatus();
            this.chkAdult.Checked = this.channel.IsAdult;

            this.menuDone.Click += new System.EventHandler(this.menuDone_Click);
            this.menuCancel.Click += new System.EventHandler(this.menuCancel_Click);


            // Set components dimensions
            this.scrollableArea.Location = new System.Drawing.Point(0, 0);
            // Copies the form size set in InitializeComponent, so the pane spans the whole form.
            this.scrollableArea.Size = this.Size;

            // Number of retrieved items
            this.txtItemCount.Size = new Size(30, 20);
            // The number rows share one grid: 30-pixel boxes at x 10 and labels at x 43 (10 + 30 +
            // 3), with rows 21 pixels apart at y 10, 31 and 52.
            this.txtItemCount.Location = new System.Drawing.Point(10, 10);

            // Number of retrieved items
            this.lblItemCount.Size = new Size(150, 20);
            this.lblItemCount.Location = new System.Drawing.Point(43, 10);

            // Number of retrieved enclosures
            this.txtEnclosureCount.Size = new Size(30, 20);
            this.txtEnclosureCount.Location = new System.Drawing.Point(10, 31);

            // Number of retrieved enclosures
            this.lblEnclosureCount.Size = new Size(150, 20);
            this.lblEnclosureCount.Location = new System.Drawing.Point(43, 31);

            this.txtRefreshRate.Size = new Size(30, 20);
            this.txtRefreshRate.Location = new System.Drawing.Point(10, 52);

            this.lblRefreshRate.Size = new Size(150, 20);
            this.lblRefreshRate.Location = new System.Drawing.Point(43, 52);

            // The check box rows use 15-pixel boxes with labels at x 28 (10 + 15 + 3) and step 25
            // pixels: 78, 103, 128. The today-screen label starts 5 pixels higher and is 28 tall,
            // leaving room for a second line of text beside the box at y 78.
            this.chkTodayScreen.Size = new Size(15, 15);
            this.chkTodayScreen.Location = new System.Drawing.Point(10, 78);

            this.lblTodayScreen.Size = new Size(150, 28);
            this.lblTodayScreen.Location = new System.Drawing.Point(28, 73);

            this.chkPublic.Size = new Size(15, 15);
            this.chkPublic.Location = new System.Drawing.Point(10, 103);

            this.lblPublic.Size = new Size(150, 20);
            this.lblPublic.Location = new System.Drawing.Point(28, 103);

            this.lblAdult.Size = new Size(150, 20);
            this.lblAdult.Location = new System.Drawing.Point(28, 128);

            this.chkAdult.Size = new Size(15, 15);
            this.chkAdult.Location = new System.Drawing.Point(10, 128);

            // The login and password boxes are 50 wide, with 40-pixel-tall labels at x 65 (10 + 50
            // + 5). The password row at y 191 sits 41 pixels below login to clear that taller
            // label.
            this.txtLogin.Size = new Size(50, 20);
            this.txtLogin.Location = new System.Drawing.Point(10, 150);

            this.lblLogin.Size = new Size(100, 40);
            this.lblLogin.Location = new System.Drawing.Point(65, 150);

            this.txtPassword.Size = new Size(50, 20);
            this.txtPassword.Location = new System.Drawing.Point(10, 191);

            this.lblPassword.Size = new Size(100, 40);
            this.lblPassword.Location = new System.Drawing.Point(65, 191);


            // Add components to the layout
            this.scrollableArea.addControlToContentPane(this.lblItemCount);
            this.scrollableArea.addControlToContentPane(this.txtItemCount);
            this.scrollableArea.addControlToContentPane(this.lblEnclosureCount);
            this.scrollableArea.addControlToContentPane(this.txtEnclosureCount);
            this.scrollableArea.addControlToContentPane(this.lblRefreshRate);
            this.scrollableArea.addControlToContentPane(this.txtRefreshRate);
            this.scrollableArea.addControlToContentPane(this.lblTodayScreen);
            this.scrollableArea.addControlToContentPane(this.chkTodayScreen);
            this.scrollableArea.addControlToContentPane(this.lblPublic);
            this.scrollableArea.addControlToContentPane(this.chkPublic);
            this.scrollableArea.addControlToContentPane(this.lblAdult);
            this.scrollableArea.addControlToContentPane(this.chkAdult);
            this.scrollableArea.addControlToContentPane(this.lblLogin);
            this.scrollableArea.addControlToContentPane(this.txtLogin);
            this.scrollableArea.addControlToContentPane(this.lblPassword);
            this.scrollableArea.addControlToContentPane(this.txtPassword);

            // The pane is placed on the form, and pack is called only after all sixteen controls
            // have been added.
            this.Controls.Add(this.scrollableArea);
            this.scrollableArea.pack();

            GUILibrary.Controls.ScrollablePane.SwitchToScrollable(this);
            // Restores the normal cursor; MemoryManagement sets the wait cursor just before
            // constructing this form.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// If saveSettings throws, for example on non-numeric text, the error is shown and the
        /// form stays open with the user's input.
        /// </summary>
        private void menuDone_Click(object sender, System.EventArgs e) {
            try {
                this.saveSettings();
            } catch (Exception exc) {
                MessageBox.Show("Error : \r\n" + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }
            // Reached only when saving succeeded, so the live Channel changes only after the
            // config item has been updated and saved.
            this.affectChannel(this.channel.ID);
            this.Close();
        }
        /// <summary>
        /// Closes without saving. The fields are read only inside saveSettings and affectChannel,
        /// so the config item and the Channel keep their earlier values.
        /// </summary>
        private void menuCancel_Click(object sender, System.EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Copies the adult flag, item count, enclosure count and refresh interval from the form
        /// onto the live Channel object. The item count goes through the services, which keep it:
        /// each sync brings theirs back.
        /// </summary>
        private void affectChannel(int channelId) {
            // All three values are parsed again from the boxes, under the same Int16 range as in
            // saveSettings, and passed in item, enclosure, refresh order.
            this.channelManager.setChannelBasicSetting(channelId, (int) Convert.ToInt16(this.txtItemCount.Text.ToString()), (int) Convert.ToInt16(this.txtEnclosureCount.Text.ToString()), (int) Convert.ToInt16(this.txtRefreshRate.Text.ToString()));
            this.channel.IsAdult = this.chkAdult.Checked;
            // The same parsed refresh value also reaches setChannelBasicSetting above.
            this.channel.RefreshInterval = (int) Convert.ToInt16(this.txtRefreshRate.Text.ToString());
        }

        /// <summary>
        /// The numbers are parsed before any setter runs, so if the enclosure box holds "abc" the
        /// in-memory item is left as it was and nothing is persisted.
        /// </summary>
        private void saveSettings() {
            // Int16 parsing limits each count to -32768..32767. For example, "300" gives 300,
            // while "70000" throws OverflowException and empty text throws FormatException;
            // menuDone_Click reports either one.
            int itemCount = (int) Convert.ToInt16(this.txtItemCount.Text.ToString());
            int enclosureCount = (int) Convert.ToInt16(this.txtEnclosureCount.Text.ToString());
            int refreshRate = (int) Convert.ToInt16(this.txtRefreshRate.Text.ToString());
            this.channelConfigItem.setItemCount(itemCount);
            this.channelConfigItem.setEnclosureCount(enclosureCount);
            this.channelConfigItem.setRefreshRate(refreshRate);
            this.channelConfigItem.setTodayScreenStatus(this.chkTodayScreen.Checked);
            this.channelConfigItem.setPublicStatus(this.chkPublic.Checked);
            this.channelConfigItem.setAdultContentStatus(this.chkAdult.Checked);
            this.channelConfigItem.setLogin(this.txtLogin.Text.ToString());
            this.channelConfigItem.setPassword(this.txtPassword.Text.ToString());
            // The item fetched in the constructor is handed back to the channels config, and only
            // then does saveConfig write it out.
            this.allChannelsConfig.addChannel(this.channelConfigItem);
            this.configManager.saveConfig();
        }

        /// <summary>
        /// Reads the client size, font, location and caption from the form's resources, and turns
        /// off the caption's close box so the Done and Cancel menu items are the ways out.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChannelSettings));

            // 
            // ChannelSettings
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Text = resources.GetString("$this.Text");
        }
    }
}
