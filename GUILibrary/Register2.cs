/*
 * Collects a first name, last name and e-mail address in three text boxes and exposes each one as
 * a read-write string property, so a caller can fill them in before showing the form and read them
 * back after it closes. The two menu items close the form with Cancel or OK. There are no label
 * controls: the background image and every caption are drawn in OnPaint, with each caption's
 * position worked out from its text box's Top, so moving a box moves its caption too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;

namespace GUILibrary
{
	/// <summary>
	/// Second step of the registration wizard: first name, last name and e-mail address. Next
	/// answers OK, Back answers Cancel.
	/// </summary>
	public class Register2 : System.Windows.Forms.Form
	{
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private TextBoxEx txtFirstName;
		private TextBoxEx txtLastName;
		private TextBoxEx txtEmail;
		private MainMenu mainMenu1;

		/// <summary>
		/// The font and brush are created once with the form and reused on every paint, so they are
		/// not rebuilt on each repaint.
		/// </summary>
		private Font smallBackFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		private SolidBrush backBrush = new SolidBrush(Color.White);

		public Register2()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Hides the title-bar close box, which leaves the two menu items, each setting a
			// DialogResult, as the way out offered on screen.
			ControlBox = false;
			// Called after InitializeComponent so that every control already exists and has its
			// designer position.
			Utils.DpiHelper.AdjustAllControls(this);
		}

		public string FirstName
		{
			get { return txtFirstName.Text; }
			set { txtFirstName.Text = value; }
		}

		public string LastName
		{
			get { return txtLastName.Text; }
			set { txtLastName.Text = value; }
		}

		public string Email
		{
			get { return txtEmail.Text; }
			set { txtEmail.Text = value; }
		}

		/// <summary>
		/// The labels are painted over the wizard background, each just above its box.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// The source rectangle is the whole image and the destination is the whole form, so
			// the image is stretched to the form's current Width and Height and covers whatever
			// base.OnPaint drew.
			e.Graphics.DrawImage(Eula.getFuwBackground(), new Rectangle(0, 0, Width, Height),
				new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height),
				GraphicsUnit.Pixel);

			// lsize is the height of one line of the 8-point font, and each caption is drawn at
			// its box's Top minus lsize minus 2, so the caption ends 2 pixels above the box. For
			// example, with lsize 13 and txtFirstName.Top 55, the caption starts at y 40.
			int lsize = (int)e.Graphics.MeasureString("t", smallBackFont).Height;
			e.Graphics.DrawString("Create your account (2/3)", smallBackFont, backBrush, 5, 5);
			e.Graphics.DrawString("First name", smallBackFont, backBrush, 5, txtFirstName.Top - lsize - 2);
			e.Graphics.DrawString("Last name", smallBackFont, backBrush, 5, txtLastName.Top - lsize - 2);
			e.Graphics.DrawString("E-mail", smallBackFont, backBrush, 5, txtEmail.Top - lsize - 2);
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
			this.txtFirstName = new TextBoxEx();
			this.txtLastName = new TextBoxEx();
			this.txtEmail = new TextBoxEx();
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
			// txtFirstName
			// 
			this.txtFirstName.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtFirstName.ForeColor = System.Drawing.Color.Navy;
			this.txtFirstName.Location = new System.Drawing.Point(5, 55);
			this.txtFirstName.Size = new System.Drawing.Size(230, 22);
			// 
			// txtLastName
			// 
			this.txtLastName.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtLastName.ForeColor = System.Drawing.Color.Navy;
			this.txtLastName.Location = new System.Drawing.Point(5, 110);
			this.txtLastName.Size = new System.Drawing.Size(230, 22);
			// 
			// txtEmail
			// 
			this.txtEmail.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtEmail.ForeColor = System.Drawing.Color.Navy;
			this.txtEmail.Location = new System.Drawing.Point(5, 165);
			this.txtEmail.Size = new System.Drawing.Size(230, 22);
			// 
			// Register2
			// 
			this.BackColor = System.Drawing.Color.DarkBlue;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.txtFirstName);
			this.Controls.Add(this.txtLastName);
			this.Controls.Add(this.txtEmail);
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
