/*
 * Collects a birth date through three drop-down lists (day, month, year), plus a city, a country
 * and a gender, and exposes each one as a property that a caller can preset and read back. The
 * constructor fills the lists after InitializeComponent has created them. The Register item checks
 * that the three date parts were chosen and form a real day before it closes the form with OK,
 * while Back closes it with Cancel at once. As on the previous step, the background and captions
 * are drawn in OnPaint, each caption placed against the Top of its control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;

namespace GUILibrary
{
	/// <summary>
	/// Last step of the registration wizard: birth date, city, country and gender ("Male" or
	/// "Female"). Register answers OK once the date exists, Back answers Cancel.
	/// </summary>
	public class Register3 : System.Windows.Forms.Form
	{
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private ComboBox cboDay;
		private ComboBox cboMonth;
		private ComboBox cboYear;
		private TextBoxEx txtCity;
		private TextBoxEx txtCountry;
		private ComboBox cboGender;
		private MainMenu mainMenu1;

		private Font smallBackFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		private SolidBrush backBrush = new SolidBrush(Color.White);

		public Register3()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ControlBox = false;

			// The day list always runs from 1 to 31, whatever month is chosen, so an impossible
			// day is caught only when Register is pressed. The items are boxed ints, which the int
			// properties cast back.
			for (int i = 1; i <= 31; i++)
				cboDay.Items.Add(i);
			for (int i = 1; i <= 12; i++)
				cboMonth.Items.Add(i);
			// Years are listed newest first, from the current year down to 1900, so the list gains
			// one entry each new year and 1900 is always last.
			for (int i = DateTime.Now.Year; i >= 1900; i--)
				cboYear.Items.Add(i);
			cboGender.Items.Add("Male");
			cboGender.Items.Add("Female");
			Utils.DpiHelper.AdjustAllControls(this);
		}

		public int BirthDateDay
		{
			// SelectedItem is null until a choice is made, and casting null to int throws. The
			// three date properties should therefore be read only once something is selected,
			// which is why menuItem2_Click tests SelectedItem before using them.
			get { return (int)cboDay.SelectedItem; }
			set { cboDay.SelectedItem = value; }
		}

		public int BirthDateMonth
		{
			get { return (int)cboMonth.SelectedItem; }
			set { cboMonth.SelectedItem = value; }
		}

		public int BirthDateYear
		{
			get { return (int)cboYear.SelectedItem; }
			set { cboYear.SelectedItem = value; }
		}

		public string City
		{
			get { return txtCity.Text; }
			set { txtCity.Text = value; }
		}

		public string Country
		{
			get { return txtCountry.Text; }
			set { txtCountry.Text = value; }
		}

		public string Gender
		{
			// When no gender is chosen this returns null rather than throwing, because a null
			// reference casts to string without error.
			get { return (string)cboGender.SelectedItem; }
			set { cboGender.SelectedItem = value; }
		}

		/// <summary>
		/// The labels are painted over the wizard background, each just above its field.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			e.Graphics.DrawImage(Eula.getFuwBackground(), new Rectangle(0, 0, Width, Height),
				new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height),
				GraphicsUnit.Pixel);

			// The three date lists share one Top, so the single birth-date caption is placed
			// against cboDay alone.
			int lsize = (int)e.Graphics.MeasureString("t", smallBackFont).Height;
			e.Graphics.DrawString("Create your account (3/3)", smallBackFont, backBrush, 5, 5);
			e.Graphics.DrawString("Birth date (day, month, year)", smallBackFont, backBrush, 5, cboDay.Top - lsize - 2);
			e.Graphics.DrawString("City", smallBackFont, backBrush, 5, txtCity.Top - lsize - 2);
			e.Graphics.DrawString("Country", smallBackFont, backBrush, 5, txtCountry.Top - lsize - 2);
			e.Graphics.DrawString("Gender", smallBackFont, backBrush, 5, cboGender.Top - lsize - 2);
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
			this.cboDay = new System.Windows.Forms.ComboBox();
			this.cboMonth = new System.Windows.Forms.ComboBox();
			this.cboYear = new System.Windows.Forms.ComboBox();
			this.txtCity = new TextBoxEx();
			this.txtCountry = new TextBoxEx();
			this.cboGender = new System.Windows.Forms.ComboBox();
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
			this.menuItem2.Text = "Register";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// cboDay
			// 
			this.cboDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDay.Location = new System.Drawing.Point(5, 45);
			this.cboDay.Size = new System.Drawing.Size(50, 22);
			// 
			// cboMonth
			// 
			this.cboMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboMonth.Location = new System.Drawing.Point(60, 45);
			this.cboMonth.Size = new System.Drawing.Size(50, 22);
			// 
			// cboYear
			// 
			this.cboYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboYear.Location = new System.Drawing.Point(115, 45);
			this.cboYear.Size = new System.Drawing.Size(70, 22);
			// 
			// txtCity
			// 
			this.txtCity.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtCity.ForeColor = System.Drawing.Color.Navy;
			this.txtCity.Location = new System.Drawing.Point(5, 100);
			this.txtCity.Size = new System.Drawing.Size(230, 22);
			// 
			// txtCountry
			// 
			this.txtCountry.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtCountry.ForeColor = System.Drawing.Color.Navy;
			this.txtCountry.Location = new System.Drawing.Point(5, 155);
			this.txtCountry.Size = new System.Drawing.Size(230, 22);
			// 
			// cboGender
			// 
			this.cboGender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboGender.Location = new System.Drawing.Point(5, 210);
			this.cboGender.Size = new System.Drawing.Size(100, 22);
			// 
			// Register3
			// 
			this.BackColor = System.Drawing.Color.DarkBlue;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.cboDay);
			this.Controls.Add(this.cboMonth);
			this.Controls.Add(this.cboYear);
			this.Controls.Add(this.txtCity);
			this.Controls.Add(this.txtCountry);
			this.Controls.Add(this.cboGender);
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

		/// <summary>
		/// The caller builds a DateTime from the three values, so a day the month does not have
		/// (30 February) keeps the dialog open.
		/// </summary>
		private void menuItem2_Click(object sender, EventArgs e)
		{
			// Because || stops at the first true test, the null checks run before the int
			// properties are read, so an empty list never reaches a cast. As an example, day 31
			// with month 4 gives DaysInMonth 30, and since 31 is greater than 30 the date is
			// refused; day 29 with month 2 passes only in a leap year.
			if (cboDay.SelectedItem == null || cboMonth.SelectedItem == null || cboYear.SelectedItem == null
				|| BirthDateDay > DateTime.DaysInMonth(BirthDateYear, BirthDateMonth))
			{
				MessageBox.Show("Please enter a valid birth date.", "Register", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				// Returning here leaves the form open and its DialogResult unchanged, so the user
				// can correct the date.
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
