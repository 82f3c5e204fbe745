/*
 * Asks the user for a URL in a single text box and hands the text back through getURL. Texts come
 * from the resources in the current language. On every paint the form draws the background and a
 * localized prompt, then centres the prompt and text box as a block vertically. The dialog closes
 * from either menu item with a DialogResult the caller checks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace GUILibrary.Forms
{
	/// <summary>
	/// Summary description for UrlRequest.
	/// </summary>
	public class UrlRequest : System.Windows.Forms.Form
	{
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private OpenNETCF.Windows.Forms.TextBoxEx txtUrl;
        private MainMenu mainMenu1;

        private Font smallBackFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
        private SolidBrush backBrush = new SolidBrush(Color.White);

        public UrlRequest()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            loadMui();

            Utils.DpiHelper.AdjustAllControls(this);
            Paint += new PaintEventHandler(UrlRequest_Paint);
        }
        private void UrlRequest_Paint(object sender, PaintEventArgs e)
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UrlRequest));

            int lineHeight = (int)e.Graphics.MeasureString("h",smallBackFont).Height;

            e.Graphics.DrawImage(Eula.getFuwBackground(), new Rectangle(0, 0, Width, Height),
                    new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height), GraphicsUnit.Pixel);
            // Block height is two lines of text with 2 px spacing plus the text box and 2 px: with
            // 12 px lines and a 20 px box, that is 28 + 22 = 50.
            int startDrawingY = 0;
            startDrawingY += (lineHeight +2) * 2;
            startDrawingY += txtUrl.Height + 2;
            // The top margin that centres the block: on a 200 px tall form, (200 - 50) / 2 = 75,
            // so the prompt is drawn at y = 75.
            int center = (Height - startDrawingY)/2;

            e.Graphics.DrawString(resources.GetString("UrlImport",Evvaro.LanguageManager.getInstance().GetLanguageMui()),
                        smallBackFont, backBrush, 5, center);
            // The text box goes two lines plus 4 px below the top of the block (103 in the
            // example) and is moved only when its Y differs. Its final position is therefore set
            // by the first paint, not by the constructor.
            if (txtUrl.Location.Y != lineHeight + lineHeight + center + 4)
                txtUrl.Location = new Point(txtUrl.Location.X, lineHeight + lineHeight + center + 4);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UrlRequest));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.txtUrl = new OpenNETCF.Windows.Forms.TextBoxEx();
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
            // txtUrl
            // 
            this.txtUrl.Font = ((System.Drawing.Font)(resources.GetObject("txtUrl.Font")));
            this.txtUrl.ForeColor = System.Drawing.Color.Navy;
            this.txtUrl.Location = ((System.Drawing.Point)(resources.GetObject("txtUrl.Location")));
            this.txtUrl.MaxLength = ((int)(resources.GetObject("txtUrl.MaxLength")));
            this.txtUrl.Multiline = ((bool)(resources.GetObject("txtUrl.Multiline")));
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.PasswordChar = ((char)(resources.GetObject("txtUrl.PasswordChar")));
            this.txtUrl.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtUrl.ScrollBars")));
            this.txtUrl.Size = ((System.Drawing.Size)(resources.GetObject("txtUrl.Size")));
            this.txtUrl.Tag = null;
            this.txtUrl.Text = resources.GetString("txtUrl.Text");
            this.txtUrl.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtUrl.TextAlign")));
            this.txtUrl.Visible = ((bool)(resources.GetObject("txtUrl.Visible")));
            this.txtUrl.WordWrap = ((bool)(resources.GetObject("txtUrl.WordWrap")));
            // 
            // UrlRequest
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.txtUrl);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");

        }
        #endregion
        private void loadMui()
        {
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UrlRequest));
                 this.Text = ((System.Resources.ResourceManager)resources).GetString("$this.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
                // The text box starts with the localized default text, which getURL returns if the
                // user leaves it unchanged.
                this.txtUrl.Text = ((System.Resources.ResourceManager)resources).GetString("txtUrl.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
             this.menuItem2.Text = ((System.Resources.ResourceManager)resources).GetString("menuItem2.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
             this.menuItem1.Text = ((System.Resources.ResourceManager)resources).GetString("menuItem1.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }
        public string getURL()
        {
            return txtUrl.Text;
        }
        private void menuItem2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
	}
}
