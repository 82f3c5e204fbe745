/*
 * A start-up form where the user chooses, from a combo box, to log in, register, or continue
 * without an account, with localized help text painted below the box. The Next menu item acts on
 * the selected index: it opens the login form, runs the registration wizard, or activates no-user
 * mode. Each of these closes the form with OK only when it succeeds. The Back menu item closes it
 * with Cancel. The localized strings are loaded before the combo box is filled, because the items
 * are those strings. The static forceNoAccount offers the no-user path without showing the form.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Evvaro;
using System.Resources;
using GUILibrary.Controls;

namespace GUILibrary
{
	public class UserStartup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;

		/// <summary>
		/// Set through setUserController and handed to the login form, so it must be assigned
		/// before Next is used with the login choice.
		/// </summary>
		private UserController uCtrl;
		private System.Windows.Forms.ComboBox cmbLogin;
		private System.Windows.Forms.MainMenu mainMenu1;
        /// <summary>
        /// Used at paint time and by startViaFuw to look up text in the current language's culture.
        /// </summary>
        private System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserStartup));
        private string LoginHelp = "";
        private string RegisterHelp = "";
        private string NoAccountHelp = "";

        /// <summary>
        /// Reads the help texts and the three combo labels for the current language; until it runs,
        /// every one of them is empty.
        /// </summary>
        private void loadMui()
        {
            ResourceManager resources = new ResourceManager(typeof(UserStartup));
            this.LoginHelp = resources.GetString("LoginHelp", LanguageManager.getInstance().GetLanguageMui());
            this.RegisterHelp=resources.GetString("RegisterHelp", LanguageManager.getInstance().GetLanguageMui());
            this.NoAccountHelp=resources.GetString("NoAccountHelp", LanguageManager.getInstance().GetLanguageMui());
            this.strComboLogin = ((ResourceManager)resources).GetString("Login", LanguageManager.getInstance().GetLanguageMui());
		    this.strComboRegister = ((ResourceManager)resources).GetString("Register", LanguageManager.getInstance().GetLanguageMui());
		    this.strComboNoAccount = ((ResourceManager)resources).GetString("NoAccount", LanguageManager.getInstance().GetLanguageMui());
        }

        private string strComboLogin = "";
        private string strComboRegister = "";
        private string strComboNoAccount = "";

        /// <summary>
        /// backFont is only measured for line height; smallBackFont draws the visible text.
        /// </summary>
        private Font backFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular);
        private Font smallBackFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
        private SolidBrush backBrush = new SolidBrush(Color.White);

        /// <summary>
        /// Help text painted under the combo box; it changes with the selection.
        /// </summary>
        private string currenthelp = "";



		public UserStartup()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            loadMui();
			// The order of these adds fixes indices 0, 1 and 2, which menuItem2_Click and
			// cmbLogin_SelectedIndexChanged depend on.
			cmbLogin.Items.Add(strComboLogin);
			cmbLogin.Items.Add(strComboRegister);
			cmbLogin.Items.Add(strComboNoAccount);

            cmbLogin.SelectedItem = strComboLogin;
            currenthelp = LoginHelp;

            this.Paint += new PaintEventHandler(UserStartup_Paint);
            bStartedViaFuw = false;

            ScrollablePane.SwitchToScrollable(this);
		}

        /// <summary>
        /// Centres a block vertically: six small-font lines plus 4 px, then the combo height plus
        /// 2. Example: with 13 px lines and a 22 px combo, spotItem is 78+4+22+2 = 106, so on a 268
        /// px form current is 81.
        /// </summary>
        void UserStartup_Paint(object sender, PaintEventArgs e)
        {
            // compute spot of first item
            int spotItem = 0;
            spotItem += (int) e.Graphics.MeasureString("h", this.smallBackFont).Height * 6 + 4;
            spotItem += this.cmbLogin.Height + 2;
            int current = (this.Height - spotItem) / 2;

            // Stretches the whole background image over the entire form.
            e.Graphics.DrawImage(Eula.getFuwBackground(),
                new Rectangle(0, 0, this.Width, this.Height),
                new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height),
                    System.Drawing.GraphicsUnit.Pixel);
            
            e.Graphics.DrawString((resources.GetString("LoginOptions", LanguageManager.getInstance().GetLanguageMui())), 
                smallBackFont, backBrush, 5f, current);
            
            // Moves the combo box one large-font line plus 2 px below the heading, only when its
            // position differs, so repeated paints do not move it again.
            if (this.cmbLogin.Location.Y != current + (int)e.Graphics.MeasureString("h", this.backFont).Height + 2)
                cmbLogin.Location = new Point(cmbLogin.Location.X,
                    current + (int)e.Graphics.MeasureString("h", this.backFont).Height + 2);

            // Drawn 2 px below the combo box, so it follows the position set just above.
            e.Graphics.DrawString(currenthelp, smallBackFont, backBrush, 5f, cmbLogin.Bottom + 2);
        }

		public void setUserController(UserController userController)
		{
			uCtrl = userController;
		}

        /// <summary>
        /// Relabels the menu items as Back and Next and records the mode so the login form is told
        /// about it as well.
        /// </summary>
        public void startViaFuw()
        {
            this.menuItem1.Text = resources.GetString("Back", LanguageManager.getInstance().GetLanguageMui());
            this.menuItem2.Text = resources.GetString("Next", LanguageManager.getInstance().GetLanguageMui());
            bStartedViaFuw = true;
        }
        private bool bStartedViaFuw;

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Form Designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            this.resources = new System.ComponentModel.ComponentResourceManager(typeof(UserStartup));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.cmbLogin = new System.Windows.Forms.ComboBox();

            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            this.menuItem1.Enabled = ((bool)(this.resources.GetObject("menuItem1.Enabled")));
            this.menuItem1.Text = this.resources.GetString("menuItem1.Text");
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            this.menuItem2.Enabled = ((bool)(this.resources.GetObject("menuItem2.Enabled")));
            this.menuItem2.Text = this.resources.GetString("menuItem2.Text");
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            this.cmbLogin.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cmbLogin.Font = ((System.Drawing.Font)(this.resources.GetObject("cmbLogin.Font")));
            this.cmbLogin.ForeColor = System.Drawing.Color.Navy;
            this.cmbLogin.Location = ((System.Drawing.Point)(this.resources.GetObject("cmbLogin.Location")));
            this.cmbLogin.Size = ((System.Drawing.Size)(this.resources.GetObject("cmbLogin.Size")));
            this.cmbLogin.Visible = ((bool)(this.resources.GetObject("cmbLogin.Visible")));
            this.cmbLogin.SelectedIndexChanged += new System.EventHandler(this.cmbLogin_SelectedIndexChanged);
            this.ClientSize = ((System.Drawing.Size)(this.resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.cmbLogin);
            this.Font = ((System.Drawing.Font)(this.resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(this.resources.GetObject("$this.Location")));
            this.Menu = mainMenu1;
            this.Text = this.resources.GetString("$this.Text");
        }
		#endregion

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Back closes the form with Cancel.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			switch(cmbLogin.SelectedIndex)
			{
				// The form closes only if login returns OK; otherwise it stays open for another
				// choice.
				case 0:
					UserLoginForm ulf = new UserLoginForm();
                    if (this.bStartedViaFuw)
                        ulf.startedViaFuw();
					ulf.setUserController(uCtrl);
					DialogResult dr = ulf.ShowDialog();
					if(dr == DialogResult.OK)
					{
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
					ulf.Dispose();
				break;
				
				case 1:
					// If the wizard is cancelled or fails, this form stays open.
					if(UserRegister.proceed())
					{
                        this.DialogResult = DialogResult.OK;
						this.Close();
					}
				break;

				case 2:				
					Cursor.Current = Cursors.WaitCursor;
					try
					{
						// If activation throws, DialogResult is never set and the form stays open.
						UserManager.getInstance().activateNoUserMode();
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
					catch(Exception ex)
					{
						Cursor.Current = Cursors.Default;
						// Compares the whole message exactly, unlike the substring checks used in
						// the registration wizard.
						if(ex.Message.Equals("WebException"))
							MessageBox.Show((resources.GetString("NoInternet", LanguageManager.getInstance().GetLanguageMui())), "Warning", 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						else
							MessageBox.Show("Error :\r\n" + ex.Message);
					}
					Cursor.Current = Cursors.Default;
				break;
			}
			// Resets the cursor on every path, including a selected index of -1 that matches no
			// case.
			Cursor.Current = Cursors.Default;								
		}

		/// <summary>
		/// Returns true only if no-user mode was activated; otherwise it shows a message and
		/// returns false. It is static, so it creates its own resource manager.
		/// </summary>
		public static bool forceNoAccount()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserStartup));
		
			bool flag = false;
			
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				UserManager.getInstance().activateNoUserMode();
				flag = true;

			}
			catch(Exception ex)
			{
				// Each branch restores the default cursor before the message box is shown.
				if(ex.Message.Equals("WebException"))
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(resources.GetString("NoInternet", LanguageManager.getInstance().GetLanguageMui()),
                        "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
				else
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("There was a problem contacting Evvaro server.\r\n" +
						"Please verify your internet connection");
				}
			}

			Cursor.Current = Cursors.Default;
			return flag;
		}

        /// <summary>
        /// Keeps the painted help text in step with the selected option.
        /// </summary>
        private void cmbLogin_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cmbLogin.SelectedIndex)
            {
                case 0:
                    this.currenthelp = this.LoginHelp;
                    break;
                case 1:
                    this.currenthelp = this.RegisterHelp;
                    break;
                case 2:
                    this.currenthelp = this.NoAccountHelp;
                    break;
            }

            // Invalidates only the area from just below the combo box down, so only the help text
            // is redrawn.
            Invalidate(new Rectangle(5, cmbLogin.Bottom + 2,this.Width-5,Height-cmbLogin.Bottom+2));
        }
	}
}
