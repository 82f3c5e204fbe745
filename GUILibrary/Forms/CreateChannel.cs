/*
 * Runs a two-step dialog that creates a channel from a feed URL. In the first step, menuItem1 asks
 * WebServiceManager.getFeedInfo about the entered URL. If the feed has items, it pre-fills the
 * name and item count, locks the URL box and unlocks the other fields. In the second step,
 * menuItem1 calls WebServiceManager.createChannel, stores the returned ID and closes with
 * DialogResult.OK. Whether txtFeedUrl is enabled is the only state that tells the two steps apart:
 * menuItem2 cancels in the first step and steps back in the second. A caller reads
 * getCreatedChannelID after the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Evvaro;

namespace GUILibrary.Forms
{
    public class CreateChannel : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        public System.Windows.Forms.Label label1;
        private OpenNETCF.Windows.Forms.TextBoxEx txtFeedUrl;
        private System.Windows.Forms.CheckBox chkAdult;
        private System.Windows.Forms.CheckBox chkPrivate;
        private System.Windows.Forms.ComboBox cboNbItems;
        private System.Windows.Forms.Label label3;
        private OpenNETCF.Windows.Forms.TextBoxEx txtChannelName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.MainMenu mainMenu1;

        /// <summary>
        /// Gives the ID set by a successful createChannel call, or -1 if the dialog closed without
        /// creating a channel.
        /// </summary>
        public int getCreatedChannelID()
        {
            return createdChannelID;
        }
        private int createdChannelID = -1;
        public CreateChannel()
        {
            // InitializeComponent must run first because loadMui writes into the controls it
            // creates. loadMui then replaces the default resource texts with those for the
            // LanguageManager culture.
            this.InitializeComponent();
            this.loadMui();
           
            // Removing and re-adding these four controls moves them to the end of the Controls
            // collection. The final order is label3, label2, label1, txtFeedUrl, txtChannelName,
            // cboNbItems, chkPrivate, chkAdult.
            this.Controls.Remove(this.txtChannelName);
            this.Controls.Remove(this.cboNbItems);
            this.Controls.Remove(this.chkPrivate);
            this.Controls.Remove(this.chkAdult);
            this.Controls.Add(this.txtChannelName);
            this.Controls.Add(this.cboNbItems);
            this.Controls.Add(this.chkPrivate);
            this.Controls.Add(this.chkAdult);

            Utils.DpiHelper.AdjustAllControls(this);
        }
        private void CreateChannel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }

        /// <summary>
        /// Layout, fonts, default texts and each field's initial Enabled and Visible state all come
        /// from the form's resources. The fields' starting state for the first step therefore
        /// depends on those resource values.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateChannel));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFeedUrl = new OpenNETCF.Windows.Forms.TextBoxEx();
            this.chkAdult = new System.Windows.Forms.CheckBox();
            this.chkPrivate = new System.Windows.Forms.CheckBox();
            this.cboNbItems = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtChannelName = new OpenNETCF.Windows.Forms.TextBoxEx();
            this.label2 = new System.Windows.Forms.Label();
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
            // txtFeedUrl
            // 
            this.txtFeedUrl.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtFeedUrl.Font = ((System.Drawing.Font)(resources.GetObject("txtFeedUrl.Font")));
            this.txtFeedUrl.ForeColor = System.Drawing.Color.Navy;
            this.txtFeedUrl.Location = ((System.Drawing.Point)(resources.GetObject("txtFeedUrl.Location")));
            this.txtFeedUrl.MaxLength = ((int)(resources.GetObject("txtFeedUrl.MaxLength")));
            this.txtFeedUrl.Multiline = ((bool)(resources.GetObject("txtFeedUrl.Multiline")));
            this.txtFeedUrl.Name = "txtFeedUrl";
            this.txtFeedUrl.PasswordChar = ((char)(resources.GetObject("txtFeedUrl.PasswordChar")));
            this.txtFeedUrl.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFeedUrl.ScrollBars")));
            this.txtFeedUrl.Size = ((System.Drawing.Size)(resources.GetObject("txtFeedUrl.Size")));
            this.txtFeedUrl.Tag = null;
            this.txtFeedUrl.Text = resources.GetString("txtFeedUrl.Text");
            this.txtFeedUrl.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFeedUrl.TextAlign")));
            this.txtFeedUrl.Visible = ((bool)(resources.GetObject("txtFeedUrl.Visible")));
            this.txtFeedUrl.WordWrap = ((bool)(resources.GetObject("txtFeedUrl.WordWrap")));
            // 
            // chkAdult
            // 
            this.chkAdult.Enabled = ((bool)(resources.GetObject("chkAdult.Enabled")));
            this.chkAdult.Font = ((System.Drawing.Font)(resources.GetObject("chkAdult.Font")));
            this.chkAdult.ForeColor = System.Drawing.Color.Navy;
            this.chkAdult.Location = ((System.Drawing.Point)(resources.GetObject("chkAdult.Location")));
            this.chkAdult.Size = ((System.Drawing.Size)(resources.GetObject("chkAdult.Size")));
            this.chkAdult.Text = resources.GetString("chkAdult.Text");
            this.chkAdult.Visible = ((bool)(resources.GetObject("chkAdult.Visible")));
            // 
            // chkPrivate
            // 
            this.chkPrivate.Enabled = ((bool)(resources.GetObject("chkPrivate.Enabled")));
            this.chkPrivate.Font = ((System.Drawing.Font)(resources.GetObject("chkPrivate.Font")));
            this.chkPrivate.ForeColor = System.Drawing.Color.Navy;
            this.chkPrivate.Location = ((System.Drawing.Point)(resources.GetObject("chkPrivate.Location")));
            this.chkPrivate.Size = ((System.Drawing.Size)(resources.GetObject("chkPrivate.Size")));
            this.chkPrivate.Text = resources.GetString("chkPrivate.Text");
            this.chkPrivate.Visible = ((bool)(resources.GetObject("chkPrivate.Visible")));
            // 
            // cboNbItems
            // 
            this.cboNbItems.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cboNbItems.Enabled = ((bool)(resources.GetObject("cboNbItems.Enabled")));
            this.cboNbItems.Font = ((System.Drawing.Font)(resources.GetObject("cboNbItems.Font")));
            this.cboNbItems.ForeColor = System.Drawing.Color.Navy;
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items1"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items2"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items3"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items4"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items5"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items6"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items7"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items8"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items9"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items10"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items11"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items12"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items13"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items14"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items15"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items16"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items17"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items18"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items19"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items20"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items21"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items22"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items23"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items24"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items25"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items26"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items27"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items28"));
            this.cboNbItems.Items.Add(resources.GetString("cboNbItems.Items29"));
            this.cboNbItems.Location = ((System.Drawing.Point)(resources.GetObject("cboNbItems.Location")));
            this.cboNbItems.Size = ((System.Drawing.Size)(resources.GetObject("cboNbItems.Size")));
            this.cboNbItems.Visible = ((bool)(resources.GetObject("cboNbItems.Visible")));
            // 
            // label3
            // 
            this.label3.Font = ((System.Drawing.Font)(resources.GetObject("label3.Font")));
            this.label3.ForeColor = System.Drawing.Color.Navy;
            this.label3.Location = ((System.Drawing.Point)(resources.GetObject("label3.Location")));
            this.label3.Size = ((System.Drawing.Size)(resources.GetObject("label3.Size")));
            this.label3.Text = resources.GetString("label3.Text");
            this.label3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.TextAlign")));
            this.label3.Visible = ((bool)(resources.GetObject("label3.Visible")));
            // 
            // txtChannelName
            // 
            this.txtChannelName.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtChannelName.Enabled = ((bool)(resources.GetObject("txtChannelName.Enabled")));
            this.txtChannelName.Font = ((System.Drawing.Font)(resources.GetObject("txtChannelName.Font")));
            this.txtChannelName.ForeColor = System.Drawing.Color.Navy;
            this.txtChannelName.Location = ((System.Drawing.Point)(resources.GetObject("txtChannelName.Location")));
            this.txtChannelName.MaxLength = ((int)(resources.GetObject("txtChannelName.MaxLength")));
            this.txtChannelName.Multiline = ((bool)(resources.GetObject("txtChannelName.Multiline")));
            this.txtChannelName.Name = "txtChannelName";
            this.txtChannelName.PasswordChar = ((char)(resources.GetObject("txtChannelName.PasswordChar")));
            this.txtChannelName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtChannelName.ScrollBars")));
            this.txtChannelName.Size = ((System.Drawing.Size)(resources.GetObject("txtChannelName.Size")));
            this.txtChannelName.Tag = null;
            this.txtChannelName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtChannelName.TextAlign")));
            this.txtChannelName.Visible = ((bool)(resources.GetObject("txtChannelName.Visible")));
            this.txtChannelName.WordWrap = ((bool)(resources.GetObject("txtChannelName.WordWrap")));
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
            // CreateChannel
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.chkAdult);
            this.Controls.Add(this.chkPrivate);
            this.Controls.Add(this.cboNbItems);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtChannelName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFeedUrl);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");
        }
        /// <summary>
        /// Re-reads only the text keys, with an explicit culture; layout and the combo items stay
        /// as InitializeComponent loaded them.
        /// </summary>
        private void loadMui()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateChannel));
            this.menuItem1.Text = resources.GetString("menuItem1.Text", LanguageManager.getInstance().GetLanguageMui());
            this.menuItem2.Text = resources.GetString("menuItem2.Text", LanguageManager.getInstance().GetLanguageMui());
            this.label1.Text = resources.GetString("label1.Text", LanguageManager.getInstance().GetLanguageMui());
            this.txtFeedUrl.Text = resources.GetString("txtFeedUrl.Text", LanguageManager.getInstance().GetLanguageMui());
            this.chkAdult.Text = resources.GetString("chkAdult.Text", LanguageManager.getInstance().GetLanguageMui());
            this.chkPrivate.Text = resources.GetString("chkPrivate.Text", LanguageManager.getInstance().GetLanguageMui());
            this.label3.Text = resources.GetString("label3.Text", LanguageManager.getInstance().GetLanguageMui());
            this.label2.Text = resources.GetString("label2.Text", LanguageManager.getInstance().GetLanguageMui());
            this.Text = resources.GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());
        }
       
        /// <summary>
        /// Returns true only when the feed reports at least one item. Any exception from
        /// getFeedInfo reaches the caller, because nothing here catches it.
        /// </summary>
        public static bool validateFeed(string url)
        {
            bool retValue = false;
           
              FeedInfo info = Evvaro.WebServiceManager.getFeedInfo(url);
              if (info.nbOfItem > 0) retValue = true;

            return retValue;
        }
        private void menuItem1_Click(object sender, EventArgs e)
        {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateChannel));

            // An enabled URL box means the form is still in the first step, so this click
            // validates the feed instead of creating the channel.
            if (this.txtFeedUrl.Enabled)
            {
               // The wait cursor covers the web call. Because the catch block never rethrows, the
               // reset after the try always runs.
               System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                try
                {

                    FeedInfo info = Evvaro.WebServiceManager.getFeedInfo(this.txtFeedUrl.Text);
                    if (info.nbOfItem > 0)
                    {
                        this.txtChannelName.Text = info.name;
                        // The combo box holds 30 entries and the index is the count minus one. A
                        // feed with 45 items clamps to 30, giving index 29; a feed with 5 gives
                        // index 4. The check above keeps the index at 0 or more.
                        if (info.nbOfItem > 30) info.nbOfItem = 30;
                        this.cboNbItems.SelectedIndex = info.nbOfItem - 1;
                            
                            
                        // Switches to the second step. The URL is frozen, so the URL that was
                        // validated is the one sent to createChannel.
                        this.txtFeedUrl.Enabled = false;
                        this.txtChannelName.Enabled = true;
                        this.cboNbItems.Enabled = true;
                        this.chkPrivate.Enabled = true;
                        this.chkAdult.Enabled = true;
                        this.txtChannelName.Focus();
                        this.menuItem1.Text = resources.GetString("CreateChannel",LanguageManager.getInstance().GetLanguageMui());
                    }
                    else {
                        // The cursor is reset before the modal box. The form stays in the first
                        // step so the user can edit the URL.
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        MessageBox.Show(resources.GetString("NoItem",LanguageManager.getInstance().GetLanguageMui()), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
                catch (System.Exception ex)
                {
                    // Restores the full first-step state. This also undoes a partial switch if the
                    // exception came after txtFeedUrl was disabled.
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                    this.menuItem1.Text = resources.GetString("ValidateUrl", LanguageManager.getInstance().GetLanguageMui());
                    this.txtFeedUrl.Enabled = true;
                    this.txtChannelName.Enabled = false;
                    this.cboNbItems.Enabled = false;
                    this.chkPrivate.Enabled = false;
                    this.chkAdult.Enabled = false;
                    System.Windows.Forms.MessageBox.Show("Error : \r\n" + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
            else
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // Names longer than 150 characters are cut to 149 (a 200-character name
                    // becomes 149); a name of exactly 150 is kept.
                    if (this.txtChannelName.Text.Length > 150) this.txtChannelName.Text = this.txtChannelName.Text.Substring(0, 149);
           
                    // The public flag is the inverse of chkPrivate. int.Parse requires the
                    // selected item to be numeric text; an empty selection or non-numeric item
                    // throws and ends in the generic error box below.
                    int channelId = Evvaro.WebServiceManager.createChannel(Evvaro.UserManager.getInstance().UserID, this.txtFeedUrl.Text, this.txtChannelName.Text, int.Parse(this.cboNbItems.SelectedItem.ToString()), !this.chkPrivate.Checked, this.chkAdult.Checked);
                    // The ID is stored before Close so getCreatedChannelID returns it once the
                    // dialog has returned.
                    createdChannelID = channelId;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                catch (System.Exception ex)
                {
                    // A duplicate subscription is recognized only by finding the database
                    // key-violation phrase in the lower-cased exception message. In both branches
                    // the form stays open in the second step.
                    if (ex.Message.ToLower().IndexOf("violation of primary key constraint") != -1)
                        System.Windows.Forms.MessageBox.Show(resources.GetString("AlreadySubscribed", LanguageManager.getInstance().GetLanguageMui()));
                    else
                        System.Windows.Forms.MessageBox.Show("Error : \r\n" + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// In the first step this cancels the dialog. In the second it returns to the first step
        /// and keeps the entered values. The next successful validation overwrites the name and
        /// item count but leaves both check boxes as they were.
        /// </summary>
        private void menuItem2_Click(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateChannel));

            if (this.txtFeedUrl.Enabled)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
            else
            { 
                this.menuItem1.Text = resources.GetString("ValidateUrl", LanguageManager.getInstance().GetLanguageMui());
                this.txtFeedUrl.Enabled = true;
                this.txtChannelName.Enabled = false;
                this.cboNbItems.Enabled = false;
                this.chkPrivate.Enabled = false;
                this.chkAdult.Enabled = false;
            }
        }




    }
}
