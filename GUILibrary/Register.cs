/*
 * First wizard screen: a form with two text boxes whose values the caller reads and sets through
 * Username and Password. The constructor builds the controls, removes the control box so only the
 * two menu commands close the form, and rescales the controls for the screen's DPI. OnPaint then
 * draws the background image and places the captions according to where the boxes ended up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;

namespace GUILibrary
{
	/// <summary>
	/// First step of the registration wizard: user name and password. Next answers OK, Back
	/// answers Cancel.
	/// </summary>
	public class Register : System.Windows.Forms.Form
	{
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private TextBoxEx txtUsername;
		private TextBoxEx txtPassword;
		private MainMenu mainMenu1;

		/// <summary>
		/// Created once per form and reused by every paint, rather than allocated on each OnPaint
		/// call.
		/// </summary>
		private Font smallBackFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		private SolidBrush backBrush = new SolidBrush(Color.White);

		public Register()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ControlBox = false;
			Utils.DpiHelper.AdjustAllControls(this);
		}

		public string Username
		{
			get { return txtUsername.Text; }
			// The setter lets a caller refill the box, for example when the user comes back to
			// this step.
			set { txtUsername.Text = value; }
		}

		public string Password
		{
			get { return txtPassword.Text; }
			set { txtPassword.Text = value; }
		}

		/// <summary>
		/// The labels are painted over the wizard background, each just above its box.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Stretches the whole source image over the full form size, so the background follows
			// any Width and Height.
			e.Graphics.DrawImage(Eula.getFuwBackground(), new Rectangle(0, 0, Width, Height),
				new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height),
				GraphicsUnit.Pixel);

			// lsize is the height of one line in the small font. Each caption is drawn that height
			// plus 2 pixels above its box: with a 13-pixel line and txtUsername at Top 70, the
			// caption lands at y 55. Top is read at paint time, so the captions stay aligned after
			// the DPI adjustment moves the boxes.
			int lsize = (int)e.Graphics.MeasureString("t", smallBackFont).Height;
			e.Graphics.DrawString("Create your account (1/3)", smallBackFont, backBrush, 5, 5);
			e.Graphics.DrawString("User name", smallBackFont, backBrush, 5, txtUsername.Top - lsize - 2);
			e.Graphics.DrawString("Password", smallBackFont, backBrush, 5, txtPassword.Top - lsize - 2);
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
			this.txtUsername = new TextBoxEx();
			this.txtPassword = new TextBoxEx();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Back";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Next";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// txtUsername
			// 
			this.txtUsername.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtUsername.ForeColor = System.Drawing.Color.Navy;
			this.txtUsername.Location = new System.Drawing.Point(5, 70);
			this.txtUsername.Size = new System.Drawing.Size(230, 22);
			// 
			// txtPassword
			// 
			this.txtPassword.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtPassword.ForeColor = System.Drawing.Color.Navy;
			this.txtPassword.Location = new System.Drawing.Point(5, 125);
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(230, 22);
			// 
			// Register
			// 
			this.BackColor = System.Drawing.Color.DarkBlue;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.txtUsername);
			this.Controls.Add(this.txtPassword);
			this.ForeColor = System.Drawing.Color.White;
			this.Menu = this.mainMenu1;
			this.Text = "Register";
		}
		#endregion

		private void menuItem1_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void menuItem2_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
