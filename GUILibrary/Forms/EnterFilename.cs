/*
 * Prompts for a file name in a small dialog that has no control box. The caller may seed the text
 * with setDefaultName, shows the form, and on an OK result reads the entry with getFileName. The
 * right menu item accepts only non-blank text and otherwise shows a resource message; the left
 * item cancels. Paint stretches a shared background bitmap over the form and writes a resource
 * caption on it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GUILibrary.Forms
{
    public class EnterFilename : System.Windows.Forms.Form
    {
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MainMenu mainMenu1;
        private TextBox txtFilename;

        Font smallBackFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
        SolidBrush backBrush = new SolidBrush(Color.White);



        public EnterFilename()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the text box is already among the form's controls
            // when the form is passed on.
            Utils.DpiHelper.AdjustAllControls(this);
            this.Paint += new PaintEventHandler(EnterFilename_Paint);
        }

        /// <summary>
        /// Returns the text untrimmed: for "  report " the OK check passes on "report", but the
        /// caller also receives the spaces.
        /// </summary>
        public String getFileName()
        {
            return this.txtFilename.Text;
        }

        public void setDefaultName(String defaultName)
        {
            this.txtFilename.Text = defaultName;
        }

        void EnterFilename_Paint(object sender, PaintEventArgs e)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterFilename));
            // The source rectangle covers the whole bitmap and the destination covers the whole
            // form, so the picture is scaled to the form's size on each paint.
            e.Graphics.DrawImage(Eula.getFuwBackground(), new Rectangle(0, 0, this.Width, this.Height),
                new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height),
                GraphicsUnit.Pixel);

            e.Graphics.DrawString(resources.GetString("Enter"), smallBackFont, backBrush, 5, 5);

        }



        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterFilename));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.txtFilename = new System.Windows.Forms.TextBox();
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
            // txtFilename
            // 
            this.txtFilename.Font = ((System.Drawing.Font)(resources.GetObject("txtFilename.Font")));
            this.txtFilename.Location = ((System.Drawing.Point)(resources.GetObject("txtFilename.Location")));
            this.txtFilename.MaxLength = ((int)(resources.GetObject("txtFilename.MaxLength")));
            this.txtFilename.Multiline = ((bool)(resources.GetObject("txtFilename.Multiline")));
            this.txtFilename.PasswordChar = ((char)(resources.GetObject("txtFilename.PasswordChar")));
            this.txtFilename.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFilename.ScrollBars")));
            this.txtFilename.Size = ((System.Drawing.Size)(resources.GetObject("txtFilename.Size")));
            this.txtFilename.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFilename.TextAlign")));
            this.txtFilename.Visible = ((bool)(resources.GetObject("txtFilename.Visible")));
            this.txtFilename.WordWrap = ((bool)(resources.GetObject("txtFilename.WordWrap")));
            // 
            // EnterFilename
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.txtFilename);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");

        }
        #endregion

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            // Whitespace-only input counts as empty, so the dialog stays open and no DialogResult
            // is set.
            if (txtFilename.Text.Trim().Length != 0)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
                
            }
            else
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterFilename));
                MessageBox.Show(resources.GetString("EmptyError"));
            }
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
            
        }

    }
}
