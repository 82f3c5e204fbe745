/*
 * A dialog that takes a blog username and password and, on confirmation, asks WebServiceManager
 * for that user's blogs and registers each one with OutboxManager under the same credentials. The
 * constructor builds the controls from the form's resources, then loadMui replaces the menu, label
 * and title texts with strings for the language from LanguageManager, and DpiHelper then adjusts
 * the controls. The caller learns the outcome from DialogResult: OK after a successful lookup,
 * Cancel from the second menu item. On any failure a message box is shown and the form stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Evvaro;
using Utils;
using OpenNETCF.Windows.Forms;
using System.Resources;

namespace GUILibrary
{
    /// <summary>
    /// Summary description for AddBlog.
    /// </summary>
    public class AddBlog : System.Windows.Forms.Form
    {
        private OpenNETCF.Windows.Forms.TextBoxEx txtBlogusername;
        private OpenNETCF.Windows.Forms.TextBoxEx txtBlogPassword;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;

        public AddBlog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must follow InitializeComponent, since it writes to the controls created there and
            // overwrites the texts just loaded from the default resources.
            loadMui();
            DpiHelper.AdjustAllControls(this);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddBlog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtBlogusername = new OpenNETCF.Windows.Forms.TextBoxEx();
            this.txtBlogPassword = new OpenNETCF.Windows.Forms.TextBoxEx();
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
            // txtBlogusername
            // 
            this.txtBlogusername.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtBlogusername.Font = ((System.Drawing.Font)(resources.GetObject("txtBlogusername.Font")));
            this.txtBlogusername.ForeColor = System.Drawing.Color.Navy;
            this.txtBlogusername.Location = ((System.Drawing.Point)(resources.GetObject("txtBlogusername.Location")));
            this.txtBlogusername.MaxLength = ((int)(resources.GetObject("txtBlogusername.MaxLength")));
            this.txtBlogusername.Multiline = ((bool)(resources.GetObject("txtBlogusername.Multiline")));
            this.txtBlogusername.Name = "txtBlogusername";
            this.txtBlogusername.PasswordChar = ((char)(resources.GetObject("txtBlogusername.PasswordChar")));
            this.txtBlogusername.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtBlogusername.ScrollBars")));
            this.txtBlogusername.Size = ((System.Drawing.Size)(resources.GetObject("txtBlogusername.Size")));
            this.txtBlogusername.Tag = null;
            this.txtBlogusername.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtBlogusername.TextAlign")));
            this.txtBlogusername.Visible = ((bool)(resources.GetObject("txtBlogusername.Visible")));
            this.txtBlogusername.WordWrap = ((bool)(resources.GetObject("txtBlogusername.WordWrap")));
            // 
            // txtBlogPassword
            // 
            this.txtBlogPassword.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtBlogPassword.Font = ((System.Drawing.Font)(resources.GetObject("txtBlogPassword.Font")));
            this.txtBlogPassword.ForeColor = System.Drawing.Color.Navy;
            this.txtBlogPassword.Location = ((System.Drawing.Point)(resources.GetObject("txtBlogPassword.Location")));
            this.txtBlogPassword.MaxLength = ((int)(resources.GetObject("txtBlogPassword.MaxLength")));
            this.txtBlogPassword.Multiline = ((bool)(resources.GetObject("txtBlogPassword.Multiline")));
            this.txtBlogPassword.Name = "txtBlogPassword";
            this.txtBlogPassword.PasswordChar = ((char)(resources.GetObject("txtBlogPassword.PasswordChar")));
            this.txtBlogPassword.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtBlogPassword.ScrollBars")));
            this.txtBlogPassword.Size = ((System.Drawing.Size)(resources.GetObject("txtBlogPassword.Size")));
            this.txtBlogPassword.Tag = null;
            this.txtBlogPassword.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtBlogPassword.TextAlign")));
            this.txtBlogPassword.Visible = ((bool)(resources.GetObject("txtBlogPassword.Visible")));
            this.txtBlogPassword.WordWrap = ((bool)(resources.GetObject("txtBlogPassword.WordWrap")));
            // 
            // AddBlog
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtBlogusername);
            this.Controls.Add(this.txtBlogPassword);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Text = resources.GetString("$this.Text");

        }
        #endregion

        private void loadMui() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddBlog));
            // Each lookup passes the culture from GetLanguageMui; only the two menu items, both
            // labels and the title are localized, while the text boxes keep their resource
            // settings.
            menuItem1.Text = resources.GetString("menuItem1.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem2.Text = resources.GetString("menuItem2.Text", LanguageManager.getInstance().GetLanguageMui());
            label1.Text = resources.GetString("label1.Text", LanguageManager.getInstance().GetLanguageMui());
            label2.Text = resources.GetString("label2.Text", LanguageManager.getInstance().GetLanguageMui());            
            this.Text = resources.GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            // The caller reads DialogResult to tell a cancel from a successful add.
            DialogResult = DialogResult.Cancel;
            Close();            
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddBlog));
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                String[] Bloglist;
                // An empty array adds nothing, but the form still closes with OK.
                Bloglist = WebServiceManager.getInstance().getUserBlog(txtBlogusername.Text, txtBlogPassword.Text);
                // A username with three blogs gives three addBlog calls with the same username and
                // password; blogs added before an exception are not undone here.
                for (int i = 0; i < Bloglist.Length; i++)
                    OutboxManager.getInstance().addBlog(txtBlogusername.Text, txtBlogPassword.Text, Bloglist[i]);

                Cursor.Current = Cursors.Default;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ee)
            {
                // An authorization failure is recognized only by "(401)" appearing in the
                // exception message; any other error shows its raw message instead.
                if (ee.Message.IndexOf("(401)") != -1)
                {
                    // The cursor is reset in each branch because the reset inside the try is
                    // skipped once an exception is thrown.
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(resources.GetString("BadUsername", LanguageManager.getInstance().GetLanguageMui()), "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Error : \r\n" + ee.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
            }
        }       
    }
}
