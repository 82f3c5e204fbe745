using System.Windows.Forms;
using Utils;
using System;
using System.Drawing;
using OpenNETCF.Net.NetworkInformation;
using Evvaro;
using OpenNETCF.Windows.Forms;

namespace GUILibrary {
	public class Eula : System.Windows.Forms.Form {

		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Both statics start null and are filled lazily by getFuwBackground, then kept for the
		/// life of the process.
		/// </summary>
		private static System.Resources.ResourceManager resourceManager;
		private static System.Drawing.Image fuwBackground;

		/// <summary>
		/// Loaded once and shared by every Eula, so callers must not dispose the returned image.
		/// </summary>
		public static System.Drawing.Image getFuwBackground() {
			if (resourceManager == null)
				resourceManager = new System.Resources.ResourceManager("GUILibrary.general",typeof(Eula).Assembly);
			if (fuwBackground == null)
				fuwBackground = ((System.Drawing.Image)(resourceManager.GetObject("background")));
			return fuwBackground;
		}


		private ButtonEx btnEula = new ButtonEx();
		private Font backFont = new Font(FontFamily.GenericSansSerif,12,FontStyle.Regular);
		private Font smallBackFont = new Font(FontFamily.GenericSansSerif,8,FontStyle.Regular);
		private SolidBrush backBrush = new SolidBrush(Color.White);

		public Eula() {
			// Must run first, because panel1 is null until InitializeComponent creates it.
			InitializeComponent();
			this.Paint += new PaintEventHandler(Eula_Paint);

			// panel1 only supplies the button's size and position, then is hidden.
			this.btnEula.Size = this.panel1.ClientSize;
			this.btnEula.ForeColor = Color.Black;
			this.btnEula.BackColor = Color.Silver;
			this.btnEula.Text = "Click to view the EULA";
			this.btnEula.Location = this.panel1.Location;
			this.btnEula.Click += new EventHandler(btnEula_Click);
			this.Controls.Add(btnEula);
			panel1.Hide();
			Utils.DpiHelper.AdjustAllControls(this);
		}

		private void Eula_Paint(object sender, PaintEventArgs e) {
			// Block height is the title plus 2, six small lines plus 4, and the button. Example:
			// title 19, small 13, button 32 gives 21+82+32=135; on a 266-high form startPoint is
			// (266-135)/2=65.
			int controlHeight = 0;
			// Measuring one character gives a single line height for the font, truncated to int.
			controlHeight += (int)e.Graphics.MeasureString("h",backFont).Height+2;
			controlHeight += (int)e.Graphics.MeasureString("h",smallBackFont).Height*6+4;

			controlHeight += this.btnEula.Height;
			// If the block is taller than the form, startPoint goes negative and the text begins
			// above the top edge.
			int startPoint = (this.Height - controlHeight)/2;
			// The whole source image is scaled into the full form bounds, so its aspect ratio
			// follows the form.
			e.Graphics.DrawImage(Eula.getFuwBackground(), new Rectangle(0,0,this.Width,this.Height), new Rectangle(0,0,Eula.getFuwBackground().Width,Eula.getFuwBackground().Height), GraphicsUnit.Pixel);
			e.Graphics.DrawString("welcome to evvaro",backFont,backBrush,5,startPoint);
			// The offset repeats the title term of controlHeight, so the intro text sits just
			// below the title.
			e.Graphics.DrawString("blogs, news, music & video podcast\r\nfor Windows Mobile\r\n\r\nThis first Use Wizard will help you\r\nconfigure and get started with Evvaro.",smallBackFont,backBrush,5,startPoint+(int)e.Graphics.MeasureString("h",backFont).Height+2);
			// The bottom margin mirrors the top one: 266-65-32 puts the button at 169.
			btnEula.Location = new Point(btnEula.Location.X,this.Height - startPoint - this.btnEula.Height);
		}

		/// <summary>
		/// The browser's result is ignored; only the menu items set this dialog's result.
		/// </summary>
		private static void btnEula_Click(object sender, System.EventArgs e) {
			FuwEulaBrowser browser = new FuwEulaBrowser();
			// ShowDialog blocks until the browser closes, and a form shown this way is not
			// disposed on close, hence the explicit Dispose.
			browser.ShowDialog();
			browser.Dispose();
		}

		private void InitializeComponent() {
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Cancel";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "I agree";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// panel1
			// 
			this.panel1.Location = new System.Drawing.Point(4, 148);
			this.panel1.Size = new System.Drawing.Size(181, 32);
			// 
			// Eula
			// 
			this.ClientSize = new System.Drawing.Size(240, 266);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.ForeColor = System.Drawing.Color.Black;
			this.Menu = this.mainMenu1;
			this.Text = "Eula";
		}

	
		private void menuItem1_Click(object sender, System.EventArgs e) {
			// Setting DialogResult before Close is what the caller of ShowDialog receives.
			this.DialogResult = DialogResult.Cancel;
			this.Close();

		}

		private void menuItem2_Click(object sender, System.EventArgs e) {
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}

}
