/*
 * A login form that sends the entered username and password to a UserController. It closes with OK
 * when the login succeeds and with Cancel when the user backs out. It also offers a download
 * folder, chosen from each storage card or the application folder, and saves any change to the
 * config at once. The Paint handler lays out the form: it draws the captions on a stretched
 * background and centres the fields vertically. startedViaFuw hides the folder picker and renames
 * the menu items, and setUserController must be called before Next can log in.
 */
using System;
using System.IO;
using System.Reflection;
using Evvaro;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using OpenNETCF.IO;
using System.ComponentModel;


namespace GUILibrary
{
	public class UserLoginForm : System.Windows.Forms.Form
	{
		private MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private TextBoxEx txtUsername;
		private TextBoxEx txtPassword;
		private UserController userCtrl;
		private System.Windows.Forms.ComboBox cboDownload;
		private MainMenu mainMenu1;
		/// <summary>
		/// The font and white brush for the captions drawn in Paint.
		/// </summary>
		System.Drawing.Font smallBackFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		SolidBrush backBrush = new SolidBrush(System.Drawing.Color.White);
		ConfigManager config;
		DownloadManagerConfig downloadConfig;
		/// <summary>
		/// When false, Paint leaves out the download caption and its space. startedViaFuw clears
		/// it.
		/// </summary>
		private bool showDownloadLocation = true;


		public UserLoginForm()
		{
			InitializeComponent();

			this.loadMui();
			txtUsername.GotFocus += new EventHandler(txtUsername_GotFocus);
			txtPassword.GotFocus += new EventHandler(txtPassword_GotFocus);

			// Storage cards
			config = ConfigManager.getInstance();
			// Changes to the combo are written into this object and saved through config.
			downloadConfig = config.getDownloadConfig();
			string[] storageCards = StorageCard.GetStorageCardNames();
			for( int i = 0; i < storageCards.Length; ++i )
			{
				// Adds one entry per storage card in the form "\<card>\evvaro data". The
				// application-folder entry is added last.
				cboDownload.Items.Add( String.Format( @"\{0}\evvaro data", storageCards[ i ] ) );
			}
			cboDownload.Items.Add( System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location ) + @"/evvaro data" );
			cboDownload.SelectedItem = downloadConfig.workingFolder;
			// The handler is attached only after the initial selection, so restoring the stored
			// folder does not save the config again.
			cboDownload.SelectedIndexChanged += new EventHandler(cboDownload_SelectedIndexChanged);

			this.Paint += new PaintEventHandler(UserLoginForm_Paint);


			// Since we've subclassed all the form's controls, remove and re-add them to the
			// form to ensure they "stick".
			//
			this.Controls.Remove( txtUsername );
			this.Controls.Remove( txtPassword );
			this.Controls.Remove( cboDownload );
			this.Controls.Add( txtUsername );
			this.Controls.Add( txtPassword );
			this.Controls.Add( cboDownload );

			// Scaling runs after the controls are re-added, so it covers the controls in their
			// final parent.
			Utils.DpiHelper.AdjustAllControls(this);
		}

		/// <summary>
		/// Works out the total content height and centres it. That height is two captions + 4, two
		/// text boxes at the username box's height + 4, and, when the folder is shown, a caption +
		/// 2 plus the combo. For example, with a 12 px caption, 20 px boxes and a 22 px combo, the
		/// total is 28+44+14+22=108. On a 268 px form, ypos is then 80.
		/// </summary>
		private void UserLoginForm_Paint(object sender, PaintEventArgs e)
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (UserLoginForm));
			int smallFontHeight = (int)e.Graphics.MeasureString("h", smallBackFont).Height;
			e.Graphics.DrawImage(
				Eula.getFuwBackground(),
				new Rectangle(0, 0, this.Width, this.Height),
				new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height),
				GraphicsUnit.Pixel);

			int contentsHeight = 0;
			contentsHeight += (smallFontHeight * 2) + 4;
			contentsHeight += txtUsername.Height *2 + 4;
			if( showDownloadLocation == true )
			{
				contentsHeight += smallFontHeight + 2;
				contentsHeight += cboDownload.Height;
			}

			int ypos = (this.Height - contentsHeight) / 2;

			e.Graphics.DrawString(resources.GetString("Username",LanguageManager.getInstance().GetLanguageMui()), smallBackFont, backBrush, 5, ypos);
			// Only the Y positions are computed here; the X positions set by the designer and DPI
			// scaling are kept.
			txtUsername.Location = new Point(txtUsername.Location.X, ypos + smallFontHeight + 2);
			e.Graphics.DrawString(resources.GetString("Password",LanguageManager.getInstance().GetLanguageMui()), smallBackFont, backBrush, 5, txtUsername.Bottom + 2);
			txtPassword.Location = new Point(txtPassword.Location.X, txtUsername.Bottom + 2 + smallFontHeight + 2);

			if( showDownloadLocation == true )
			{
				e.Graphics.DrawString(resources.GetString("DownloadLocation",LanguageManager.getInstance().GetLanguageMui()), smallBackFont, backBrush, 6, txtPassword.Bottom + 2);
				cboDownload.Location = new Point( cboDownload.Location.X, txtPassword.Bottom + 2 + smallFontHeight + 2 );
			}
		}

		/// <summary>
		/// Selecting all on focus means that typing replaces the previous entry.
		/// </summary>
		private void txtPassword_GotFocus(object sender, EventArgs e)
		{
			txtPassword.SelectAll ();
		}

		private void txtUsername_GotFocus(object sender, EventArgs e)
		{
			txtUsername.SelectAll ();
		}

		/// <summary>
		/// Saves the config on every change, with no separate confirm step.
		/// </summary>
		private void cboDownload_SelectedIndexChanged(object sender, EventArgs e)
		{
			downloadConfig.workingFolder = (string)cboDownload.SelectedItem;
			config.saveConfig();
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Next shows an error until a controller has been set here.
		/// </summary>
		public void setUserController(UserController userController)
		{
			userCtrl = userController;
			txtUsername.Focus();
		}

		/// <summary>
		/// Can be called after construction. It hides the combo and clears the flag, so Paint
		/// reserves no space for it, and relabels the menu items Back and Next.
		/// </summary>
		public void startedViaFuw()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (UserLoginForm));
			showDownloadLocation = false;
			this.cboDownload.Visible = false;

			menuItem1.Text = resources.GetString("Back",LanguageManager.getInstance().GetLanguageMui());
			menuItem2.Text = resources.GetString("Next",LanguageManager.getInstance().GetLanguageMui());
		}
	
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (UserLoginForm));
			this.mainMenu1 = new MainMenu();
			this.menuItem1 = new MenuItem();
			this.menuItem2 = new MenuItem();
			this.txtUsername = new TextBoxEx();
			this.txtPassword = new TextBoxEx();
			this.cboDownload = new ComboBox();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Enabled = ((bool) (resources.GetObject("menuItem1.Enabled")));
			this.menuItem1.Text = resources.GetString("menuItem1.Text");
			this.menuItem1.Click += new EventHandler(menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Enabled = ((bool) (resources.GetObject("menuItem2.Enabled")));
			this.menuItem2.Text = resources.GetString("menuItem2.Text");
			this.menuItem2.Click += new EventHandler(menuItem2_Click);
			// 
			// txtUsername
			// 
			this.txtUsername.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtUsername.Font = ((System.Drawing.Font) (resources.GetObject("txtUsername.Font")));
			this.txtUsername.ForeColor = System.Drawing.Color.Navy;
			this.txtUsername.Location = ((System.Drawing.Point) (resources.GetObject("txtUsername.Location")));
			this.txtUsername.MaxLength = ((int) (resources.GetObject("txtUsername.MaxLength")));
			this.txtUsername.Multiline = ((bool) (resources.GetObject("txtUsername.Multiline")));
			this.txtUsername.Name = "txtUsername";
			this.txtUsername.PasswordChar = ((char) (resources.GetObject("txtUsername.PasswordChar")));
			this.txtUsername.ScrollBars = ((System.Windows.Forms.ScrollBars) (resources.GetObject("txtUsername.ScrollBars")));
			this.txtUsername.Size = ((System.Drawing.Size) (resources.GetObject("txtUsername.Size")));
			this.txtUsername.Tag = null;
			this.txtUsername.TextAlign = ((System.Windows.Forms.HorizontalAlignment) (resources.GetObject("txtUsername.TextAlign")));
			this.txtUsername.Visible = ((bool) (resources.GetObject("txtUsername.Visible")));
			this.txtUsername.WordWrap = ((bool) (resources.GetObject("txtUsername.WordWrap")));
			// 
			// txtPassword
			// 
			this.txtPassword.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtPassword.Font = ((System.Drawing.Font) (resources.GetObject("txtPassword.Font")));
			this.txtPassword.ForeColor = System.Drawing.Color.Navy;
			this.txtPassword.Location = ((System.Drawing.Point) (resources.GetObject("txtPassword.Location")));
			this.txtPassword.MaxLength = ((int) (resources.GetObject("txtPassword.MaxLength")));
			this.txtPassword.Multiline = ((bool) (resources.GetObject("txtPassword.Multiline")));
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = ((char) (resources.GetObject("txtPassword.PasswordChar")));
			this.txtPassword.ScrollBars = ((System.Windows.Forms.ScrollBars) (resources.GetObject("txtPassword.ScrollBars")));
			this.txtPassword.Size = ((System.Drawing.Size) (resources.GetObject("txtPassword.Size")));
			this.txtPassword.Tag = null;
			this.txtPassword.TextAlign = ((System.Windows.Forms.HorizontalAlignment) (resources.GetObject("txtPassword.TextAlign")));
			this.txtPassword.Visible = ((bool) (resources.GetObject("txtPassword.Visible")));
			this.txtPassword.WordWrap = ((bool) (resources.GetObject("txtPassword.WordWrap")));
			// 
			// cboDownload
			// 
			this.cboDownload.BackColor = System.Drawing.Color.WhiteSmoke;
			this.cboDownload.Font = ((System.Drawing.Font) (resources.GetObject("cboDownload.Font")));
			this.cboDownload.ForeColor = System.Drawing.Color.Navy;
			this.cboDownload.Location = ((System.Drawing.Point) (resources.GetObject("cboDownload.Location")));
			this.cboDownload.Size = ((System.Drawing.Size) (resources.GetObject("cboDownload.Size")));
			this.cboDownload.Visible = ((bool) (resources.GetObject("cboDownload.Visible")));
			// 
			// UserLoginForm
			// 
			this.ClientSize = ((System.Drawing.Size) (resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.txtUsername);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.cboDownload);
			this.Font = ((System.Drawing.Font) (resources.GetObject("$this.Font")));
			this.ForeColor = System.Drawing.Color.Black;
			this.Location = ((System.Drawing.Point) (resources.GetObject("$this.Location")));
			this.Menu = mainMenu1;
			this.Text = resources.GetString("$this.Text");
		}
		#endregion

		private void loadMui()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (UserLoginForm));
			this.menuItem2.Text = resources.GetString("menuItem2.Text",LanguageManager.getInstance().GetLanguageMui());
			this.menuItem1.Text = resources.GetString("menuItem1.Text",LanguageManager.getInstance().GetLanguageMui());
			this.Text = resources.GetString("$this.Text",LanguageManager.getInstance().GetLanguageMui());
		}

		private void menuItem1_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// The empty override skips the base processing that raises Resize; control positions are
		/// set in Paint instead.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
		}

		/// <summary>
		/// A true result from performLogin calls setRememberMyPassword with false, then closes with
		/// OK. A false result shows ErrorLogin. Any exception is reported as NoInternet. The wait
		/// cursor is reset before each message box.
		/// </summary>
		private void menuItem2_Click(object sender, EventArgs e)
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (UserLoginForm));
			if (userCtrl != null)
			{
				Cursor.Current = Cursors.WaitCursor;
				// Both fields must be non-empty. If either is blank, the NoUsername message is
				// shown and no login is attempted.
				if ( (txtPassword.Text != "") && (txtUsername.Text != "") )
				{
					try
					{
						if (userCtrl.performLogin(txtUsername.Text, txtPassword.Text))
						{
							userCtrl.setRememberMyPassword (txtUsername.Text, false);
							Cursor.Current = Cursors.Default;
							this.DialogResult = DialogResult.OK;
							this.Close();
						}
						else
						{
							Cursor.Current = Cursors.Default;
							MessageBox.Show( resources.GetString("ErrorLogin",LanguageManager.getInstance().GetLanguageMui()), "Error", MessageBoxButtons.OK,MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
						}
					}
					catch
					{
						Cursor.Current = Cursors.Default;
						MessageBox.Show( resources.GetString("NoInternet",LanguageManager.getInstance().GetLanguageMui()), "Login", MessageBoxButtons.OK,MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				}		
				else
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(resources.GetString("NoUsername",LanguageManager.getInstance().GetLanguageMui()));
				}
			}
			else
			{
				MessageBox.Show("User controller is null", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}

		}
	}
}
