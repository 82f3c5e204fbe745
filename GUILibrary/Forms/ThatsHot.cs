/*
 * Shows a one-time help screen painted over the shared background image, with a "don't show again"
 * checkbox. OnPaint draws a title and an explanation looked up as helpName + "Title" and helpName
 * + "Explanation", and the localized checkbox caption. Continue stores the inverse of the checkbox
 * through setDisplayHelp and saves the configuration; Cancel closes without changing anything.
 * Subclasses can change helpName and override setDisplayHelp to show other help texts under a
 * different setting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUILibrary.Forms
{
	/// <summary>
	/// Summary description for ThatsHot.
	/// </summary>
	public class ThatsHot : System.Windows.Forms.Form
	{
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private CheckBox chkDontShow;

        private Font smallBackFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
        private SolidBrush backBrush = new SolidBrush(Color.White);
        private MainMenu mainMenu1;

        /// <summary>
        /// The start of the names of the help's title and explanation in the language resources.
        /// </summary>
        protected string helpName = "ThatsHot";

        public ThatsHot()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            ControlBox = false;
            Utils.DpiHelper.AdjustAllControls(this);
            // Placed after the DPI adjustment: 2 px from the left, two checkbox heights above the
            // bottom of the client area.
            chkDontShow.Location = new System.Drawing.Point(2, ClientSize.Height - 2 * chkDontShow.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            
            e.Graphics.DrawImage(Eula.getFuwBackground(), new Rectangle(0, 0, Width, Height),
                    new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height),
                    GraphicsUnit.Pixel);

            e.Graphics.DrawString(Evvaro.LanguageManager.getInstance().getString(helpName + "Title"),
                    smallBackFont, backBrush, 2,2);
            
            // The height of one line of text; the explanation starts two lines down, leaving a
            // blank line after the title (a 12 px line puts it at y = 26).
            int lsize = (int)e.Graphics.MeasureString("t",smallBackFont).Height;
            e.Graphics.DrawString(Evvaro.LanguageManager.getInstance().getString(helpName + "Explanation"),
                    smallBackFont, backBrush, new RectangleF(2, 2 + 2 * lsize,
                        ClientSize.Width, Height));

            // The caption is painted 4 px to the right of the checkbox from the language
            // resources, instead of using the checkbox's own Text.
            e.Graphics.DrawString(Evvaro.LanguageManager.getInstance().getString("DontShowAgain"), smallBackFont,
                backBrush, chkDontShow.Right + 4, chkDontShow.Top);
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.chkDontShow = new System.Windows.Forms.CheckBox();
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Continue";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Cancel";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // chkDontShow
            // 
            this.chkDontShow.ForeColor = System.Drawing.Color.White;
            this.chkDontShow.Location = new System.Drawing.Point(3, 164);
            this.chkDontShow.Size = new System.Drawing.Size(15, 15);
            this.chkDontShow.Text = "Don\'t show again";
            // 
            // ThatsHot
            // 
            this.BackColor = System.Drawing.Color.DarkBlue;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.chkDontShow);
            this.ForeColor = System.Drawing.Color.White;
            this.Menu = this.mainMenu1;
            this.Text = "ThatsHot";

        }
        #endregion

        private void menuItem2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// A checked box turns the help off; the config is saved right away so the choice persists.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            setDisplayHelp(!chkDontShow.Checked);
            Evvaro.ConfigManager.getInstance().saveConfig();
            this.DialogResult = DialogResult.OK;
            this.Close();

        }

        protected virtual void setDisplayHelp(bool display)
        {
            Evvaro.ConfigManager.getInstance().getApplicationConfig().DisplayHotItemHelp = display;
        }
	}
}
