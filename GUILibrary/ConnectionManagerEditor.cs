/*
 * Shows the connection manager's allowed and blocked connections in two stacked lists and lets the
 * user move the selected entry from one list to the other. Both lists are filled from the
 * connection manager singleton and refilled after every block or allow. The second softkey's
 * caption is set to the localized "Block" or "Allow" by the focus, selection and navigation
 * handlers, and its click handler compares that caption to decide which action to take. On the
 * Pocket PC platform each list also gets a one-item context menu for the same action. Final list
 * sizes are set in the Paint handler, once the form's client size is known.
 */
using OpenNETCF.Windows.Forms;
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace GUILibrary
{
    public class ConnectionManagerEditor : Form
    {
        private System.Windows.Forms.Label lblCurrent;
        private OpenNETCF.Windows.Forms.ListBoxEx lstAllowed;
        /// <summary>
        /// Closes the form without calling the connection manager.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItem1;
        /// <summary>
        /// Its caption doubles as state: menuItem2_Click blocks when the caption equals the
        /// localized "Block" string and allows otherwise, so every handler that moves focus or
        /// selection rewrites it.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.Label label1;
        private OpenNETCF.Windows.Forms.ListBoxEx lstBlocked;
        /// <summary>
        /// Holds menuItem3, which allows the selected blocked entry; it is attached to lstBlocked.
        /// </summary>
        private System.Windows.Forms.ContextMenu ctxAllow;
        private System.Windows.Forms.MenuItem menuItem3;
        /// <summary>
        /// Holds menuItem4, which blocks the selected allowed entry; it is attached to lstAllowed.
        /// </summary>
        private System.Windows.Forms.ContextMenu ctxBlock;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MainMenu mainMenu1;

        //Ctor
        public ConnectionManagerEditor()
        {
            // Must run first, because every later step touches controls created here.
            InitializeComponent();

            // Replaces the designer captions with strings looked up in the language manager's
            // culture; menuItem2's caption set here is overwritten at the end of the constructor.
            this.loadMui();

            // Moving down past the allowed list hands focus to the blocked list, and moving up
            // past the blocked list hands it back.
            this.lstAllowed.requestNextDown += new EventHandler(lstAllowed_requestNextDown);
            this.lstBlocked.requestNextUp += new EventHandler(lstBlocked_requestNextUp);

            this.lstAllowed.SelectedIndexChanged += new EventHandler(lstAllowed_SelectedIndexChanged);
            this.lstBlocked.SelectedIndexChanged += new EventHandler(lstBlocked_SelectedIndexChanged);

            this.lstAllowed.GotFocus += new EventHandler(lstAllowed_GotFocus);
            this.lstBlocked.GotFocus += new EventHandler(lstBlocked_GotFocus);

            // Scales controls for the screen DPI before the Paint handler computes sizes from
            // them.
            Utils.DpiHelper.AdjustAllControls(this);

            // Compared lower-cased, so any casing of the platform name matches.
            if (OpenNETCF.EnvironmentEx.PlatformName.ToLower().Equals("pocketpc"))
            {
                this.lstAllowed.ContextMenu = ctxBlock;
                this.lstBlocked.ContextMenu = ctxAllow;
            }

            // Both lists are filled before the first paint, so the form opens with current data.
            fillAllowed();
            fillBlocked();

            this.Paint += new PaintEventHandler(ConnectionManagerEditor_Paint);

            // Focus starts in the allowed list, whose GotFocus handler sets the caption to
            // "Block".
            this.lstAllowed.Focus();

            // Setting "Block" here ensures that a click before any focus event takes the block
            // branch of menuItem2_Click.
            System.ComponentModel.ComponentResourceManager ComponentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManagerEditor));

            //init menu
            this.menuItem2.Text=ComponentResourceManager.GetString("Block",Evvaro.LanguageManager.getInstance().GetLanguageMui());


        }

        //When the form is shown
        private void ConnectionManagerEditor_Paint(object sender, PaintEventArgs e)
        {
            //After the paint, the form size should be stabilized
            //So we can move the controls.
            if (this.lstAllowed.Width != this.ClientSize.Width)
            {
                //Reposition all controls
                this.lstAllowed.Size = new Size(this.ClientSize.Width, (this.ClientSize.Height - lblCurrent.Height - label1.Height - (int)(14*Utils.DpiHelper.getRatio())) / 2);
                // Each list gets half of the height left after both labels and a 14-pixel
                // DPI-scaled gap, e.g. client height 268, labels 20 each, ratio 1:
                // (268-20-20-14)/2 = 107. The width check makes this run only until the lists
                // match the client width.
                this.lstBlocked.Size = new Size(this.ClientSize.Width, (this.ClientSize.Height - lblCurrent.Height - label1.Height - (int)(14 * Utils.DpiHelper.getRatio())) / 2);
                // lstAllowed keeps its designer location; label1 and lstBlocked are stacked
                // directly below it.
                this.label1.Location = new Point(4, lstAllowed.Bottom);
                this.lstBlocked.Location = new Point(0, label1.Bottom);
            }
        }

        //When the focus is given to the lstBlocked
        void lstBlocked_GotFocus(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager ComponentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManagerEditor));
            this.menuItem2.Text = ComponentResourceManager.GetString("Allow", Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }

        //When the focus is given to the lstAllowed
        void lstAllowed_GotFocus(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager ComponentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManagerEditor));
            this.menuItem2.Text = ComponentResourceManager.GetString("Block", Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }

        //When the index change in the blocked list
        void lstBlocked_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager ComponentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManagerEditor));
            // SelectedIndex is -1 when the selection is cleared, such as by the navigation
            // handlers; the caption is then left unchanged.
            if (this.lstBlocked.SelectedIndex != -1)
                this.menuItem2.Text = ComponentResourceManager.GetString("Allow", Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }

        //Whe the index change in the allowed list
        void lstAllowed_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager ComponentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManagerEditor));
            if (this.lstAllowed.SelectedIndex != -1)
                this.menuItem2.Text = ComponentResourceManager.GetString("Block", Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }

        //Management of upper and lower request - So we can select first item of
        //each lists and deselect others
        void lstBlocked_requestNextUp(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager ComponentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManagerEditor));
            // Focus moves first, the old selection is cleared and the list repainted, then the
            // last allowed item is selected so navigation continues from the bottom edge; an empty
            // list leaves nothing selected.
            this.lstAllowed.Focus();
            lstBlocked.SelectedIndex = -1;
            lstBlocked.Invalidate();
            if (this.lstAllowed.Items.Count > 0)
                lstAllowed.SelectedIndex = lstAllowed.Items.Count - 1;

            this.menuItem2.Text = ComponentResourceManager.GetString("Block", Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }
        void lstAllowed_requestNextDown(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager ComponentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManagerEditor));
            this.lstBlocked.Focus();
            lstAllowed.SelectedIndex = -1;
            lstAllowed.Invalidate();
            // Selects the top blocked item, the entry next to the boundary being crossed.
            if (this.lstBlocked.Items.Count > 0)
                lstBlocked.SelectedIndex = 0;

            this.menuItem2.Text = ComponentResourceManager.GetString("Allow", Evvaro.LanguageManager.getInstance().GetLanguageMui());

        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Reads every designer property from the resources for this form type; the text values are
        /// replaced afterwards by loadMui.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManagerEditor));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.lblCurrent = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lstBlocked = new OpenNETCF.Windows.Forms.ListBoxEx();
            this.lstAllowed = new OpenNETCF.Windows.Forms.ListBoxEx();
            this.ctxAllow = new System.Windows.Forms.ContextMenu();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.ctxBlock = new System.Windows.Forms.ContextMenu();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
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
            // lblCurrent
            // 
            this.lblCurrent.Font = ((System.Drawing.Font)(resources.GetObject("lblCurrent.Font")));
            this.lblCurrent.ForeColor = System.Drawing.Color.Navy;
            this.lblCurrent.Location = ((System.Drawing.Point)(resources.GetObject("lblCurrent.Location")));
            this.lblCurrent.Size = ((System.Drawing.Size)(resources.GetObject("lblCurrent.Size")));
            this.lblCurrent.Text = resources.GetString("lblCurrent.Text");
            this.lblCurrent.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCurrent.TextAlign")));
            this.lblCurrent.Visible = ((bool)(resources.GetObject("lblCurrent.Visible")));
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
            // lstBlocked
            // 
            this.lstBlocked.BackgroundImage = null;
            this.lstBlocked.Font = ((System.Drawing.Font)(resources.GetObject("lstBlocked.Font")));
            this.lstBlocked.ForeColor = System.Drawing.Color.Black;
            this.lstBlocked.Location = ((System.Drawing.Point)(resources.GetObject("lstBlocked.Location")));
            this.lstBlocked.Size = ((System.Drawing.Size)(resources.GetObject("lstBlocked.Size")));
            this.lstBlocked.Visible = ((bool)(resources.GetObject("lstBlocked.Visible")));
            // 
            // lstAllowed
            // 
            this.lstAllowed.BackgroundImage = null;
            this.lstAllowed.Font = ((System.Drawing.Font)(resources.GetObject("lstAllowed.Font")));
            this.lstAllowed.ForeColor = System.Drawing.Color.Black;
            this.lstAllowed.Location = ((System.Drawing.Point)(resources.GetObject("lstAllowed.Location")));
            this.lstAllowed.Size = ((System.Drawing.Size)(resources.GetObject("lstAllowed.Size")));
            this.lstAllowed.Visible = ((bool)(resources.GetObject("lstAllowed.Visible")));
            // 
            // ctxAllow
            // 
            this.ctxAllow.MenuItems.Add(this.menuItem3);
            // 
            // menuItem3
            // 
            this.menuItem3.Enabled = ((bool)(resources.GetObject("menuItem3.Enabled")));
            this.menuItem3.Text = resources.GetString("menuItem3.Text");
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // ctxBlock
            // 
            this.ctxBlock.MenuItems.Add(this.menuItem4);
            // 
            // menuItem4
            // 
            this.menuItem4.Enabled = ((bool)(resources.GetObject("menuItem4.Enabled")));
            this.menuItem4.Text = resources.GetString("menuItem4.Text");
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // ConnectionManagerEditor
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.lstBlocked);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblCurrent);
            this.Controls.Add(this.lstAllowed);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");
            this.ResumeLayout(false);

        }

        //Language
        private void loadMui() {
            //Get Language
            System.ComponentModel.ComponentResourceManager ComponentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManagerEditor));
            
            // Each caption is fetched with the language manager's culture, so these resource keys
            // must exist for every supported language or the lookup falls back to the neutral
            // resources.
            this.menuItem1.Text=ComponentResourceManager.GetString("menuItem1.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem2.Text = ComponentResourceManager.GetString("menuItem2.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.lblCurrent.Text = ComponentResourceManager.GetString("lblCurrent.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.label1.Text = ComponentResourceManager.GetString("label1.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem3.Text = ComponentResourceManager.GetString("menuItem3.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem4.Text = ComponentResourceManager.GetString("menuItem4.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            // Uses the overload without a culture argument, so the title follows the thread's
            // current UI culture.
            this.Text=ComponentResourceManager.GetString("$this.Text");
        }

        #endregion

        //Fill allowed connections from ConnectionManager
        private void fillAllowed()
        {
            // Cleared first so a refill after block or allow does not append duplicates.
            lstAllowed.Items.Clear();
            Evvaro.ConnectionManager cm = Evvaro.ConnectionManager.getInstance();
            // Each string returned becomes one list item, in the order returned.
            string[] evenementsAllow = cm.getAllowedConnection();
            for (int x = 0; x < evenementsAllow.Length; x++)
                lstAllowed.Items.Add(evenementsAllow[x]);
        }

        //Fill blocked connections from ConnectionManager
        private void fillBlocked()
        {
            lstBlocked.Items.Clear();
            Evvaro.ConnectionManager cm = Evvaro.ConnectionManager.getInstance();
            string[] evenementsBlocked = cm.getBlockedConnection();
            for (int x = 0; x < evenementsBlocked.Length; x++)
                lstBlocked.Items.Add(evenementsBlocked[x]);
        }

        //************ MENUS ************

        //Exit & Discard changes
        private void menuItem1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        //Block or allow
        private void menuItem2_Click(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager ComponentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManagerEditor));
            // The caption is compared with the same localized lookup that set it, so both must use
            // the same culture.
            if (menuItem2.Text == ComponentResourceManager.GetString("Block", Evvaro.LanguageManager.getInstance().GetLanguageMui()))
            {
                // Acts only when an item is selected and the index is still within the item count;
                // otherwise nothing is sent.
                if (lstAllowed.SelectedIndex != -1)
                    if (lstAllowed.Items.Count > lstAllowed.SelectedIndex)
                        Evvaro.ConnectionManager.getInstance().block(lstAllowed.Items[lstAllowed.SelectedIndex].Text);
            }
            else
            {
                if (lstBlocked.SelectedIndex != -1)
                    if (lstBlocked.Items.Count > lstBlocked.SelectedIndex)
                        Evvaro.ConnectionManager.getInstance().allow(lstBlocked.Items[lstBlocked.SelectedIndex].Text);
            }
            // Both lists are refilled after either branch, even when nothing was selected.
            fillAllowed();
            fillBlocked();
        }

        //ALLOW --> ContextMenu allowed
        private void menuItem3_Click(object sender, EventArgs e)
        {
            // Same guard as menuItem2_Click; the lists are reloaded only when an allow was
            // actually sent.
            if (lstBlocked.SelectedIndex != -1)
                if (lstBlocked.Items.Count > lstBlocked.SelectedIndex)
                {
                    Evvaro.ConnectionManager.getInstance().allow(lstBlocked.Items[lstBlocked.SelectedIndex].Text);
                    fillAllowed();
                    fillBlocked();
                }
        }

        //BLOCK --> ContextMenu blocked
        private void menuItem4_Click(object sender, EventArgs e)
        {
            // Mirrors menuItem3_Click for blocking an entry of the allowed list.
            if (lstAllowed.SelectedIndex != -1)
                if (lstAllowed.Items.Count > lstAllowed.SelectedIndex)
                {
                    Evvaro.ConnectionManager.getInstance().block(lstAllowed.Items[lstAllowed.SelectedIndex].Text);
                    fillAllowed();
                    fillBlocked();
                }
        }
    }
}
