/*
 * Builds a form for editing the user profile. The constructor creates the labels and inputs,
 * stacks them in two fixed columns, applies localized text and shared styling, and fills the
 * inputs from the profile that userController returns. It then moves every control into a
 * scrolling pane. The first menu item checks the e-mail shape and the three birth-date fields, and
 * then saveSettings builds a new User from the inputs and passes it to the same controller. If
 * saving throws, the message is shown and the form stays open. On a Pocket PC, showing or hiding
 * the soft input panel resizes the scrolling pane.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GUILibrary.Controls;
using Utils;
using Evvaro;
using OpenNETCF.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace GUILibrary.Forms
{
	public class UserProfile : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu bottomMenu;
		private System.Windows.Forms.MenuItem menuItemDone;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.Label lblOldPassword;
		private System.Windows.Forms.Label lblNewPassword;
		private System.Windows.Forms.Label lblPasswordRepeat;
		private System.Windows.Forms.Label lblFirstName;
		private System.Windows.Forms.Label lblLastName;
		private System.Windows.Forms.Label lblCity;
		private System.Windows.Forms.Label lblCountry;
		private System.Windows.Forms.Label lblSex;
		private System.Windows.Forms.Label lblBirthDate;
		private System.Windows.Forms.Label lblBirthDateLegend;
		
		private System.Windows.Forms.ComboBox comboSex;
		
		private TextBoxEx txtEmail;
		private TextBoxEx txtOldPassword;
		private TextBoxEx txtNewPassword;
		private TextBoxEx txtPasswordRepeat;
		private TextBoxEx txtFirstName;
		private TextBoxEx txtLastName;
		private TextBoxEx txtCity;
		private TextBoxEx txtCountry;
		private TextBoxEx txtBirthDay;
		private TextBoxEx txtBirthMonth;
		private TextBoxEx txtBirthYear;
		/// <summary>
		/// Reads the profile in loadSettings and receives the edited one in saveSettings.
		/// </summary>
		private Evvaro.UserController userController;
        /// <summary>
        /// Used only by the constructor, where list order is row order in the stacked layout.
        /// </summary>
        private System.Collections.ArrayList labels;
		private System.Collections.ArrayList textBoxes;
		private ScrollablePane scrollableArea = new ScrollablePane();
        /// <summary>
        /// Menu height in unscaled pixels, subtracted from the working area when the input panel is
        /// hidden.
        /// </summary>
        private int iBottomMenuHeight ;
		/// <summary>
		/// Created only on a Pocket PC platform, so it stays null elsewhere.
		/// </summary>
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;

		public UserProfile()
		{
            // Kept as a wait cursor for the whole constructor and reset near its end.
            Cursor.Current = Cursors.WaitCursor; 
			
            // Looks up every localized string below, with the culture supplied by LanguageManager.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserProfile));
            
            iBottomMenuHeight = 26;

				this.lblTitle = new System.Windows.Forms.Label();
				this.lblEmail = new System.Windows.Forms.Label();
				this.lblOldPassword = new System.Windows.Forms.Label();
				this.lblNewPassword = new System.Windows.Forms.Label();
				this.lblPasswordRepeat = new System.Windows.Forms.Label();
				this.lblFirstName = new System.Windows.Forms.Label();
				this.lblLastName = new System.Windows.Forms.Label();
				this.lblCity = new System.Windows.Forms.Label();
				this.lblCountry = new System.Windows.Forms.Label();
				this.lblSex = new System.Windows.Forms.Label();
				this.lblBirthDate = new System.Windows.Forms.Label();
				this.lblBirthDateLegend = new System.Windows.Forms.Label();
				
				this.comboSex = new System.Windows.Forms.ComboBox();
				
				this.txtEmail = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.txtOldPassword = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.txtNewPassword = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.txtPasswordRepeat = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.txtFirstName = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.txtLastName = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.txtCity = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.txtCountry = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.txtBirthDay = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.txtBirthMonth = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.txtBirthYear = new OpenNETCF.Windows.Forms.TextBoxEx();
				this.bottomMenu = new System.Windows.Forms.MainMenu();
				this.menuItemDone = new System.Windows.Forms.MenuItem();
				this.menuItemCancel = new System.Windows.Forms.MenuItem();

            // Must exist before loadSettings runs later in this constructor.
            userController = new Evvaro.UserController();

			// Labels and inputs share row positions by index, so reordering one list without the
			// other misaligns the rows.
			labels = new System.Collections.ArrayList();
			textBoxes = new System.Collections.ArrayList();
			labels.Add(lblFirstName);
			labels.Add(lblLastName);
			labels.Add(lblEmail);
			labels.Add(lblOldPassword);
			labels.Add(lblNewPassword);
			labels.Add(lblPasswordRepeat);
			labels.Add(lblCity);
			labels.Add(lblCountry);
			labels.Add(lblSex);
			labels.Add(lblBirthDate);
			labels.Add(lblBirthDateLegend);
			
			textBoxes.Add(this.txtFirstName);
			textBoxes.Add(this.txtLastName);
			textBoxes.Add(this.txtEmail);
			textBoxes.Add(this.txtOldPassword);
			textBoxes.Add(this.txtNewPassword);
			textBoxes.Add(this.txtPasswordRepeat);
			textBoxes.Add(this.txtCity);
			textBoxes.Add(this.txtCountry);
			textBoxes.Add(this.comboSex);
			// Rows are 23 pixels apart, starting below the 18-pixel title: lblFirstName at 23,
			// lblLastName at 46, lblBirthDate (index 9) at 230 and lblBirthDateLegend at 253.
			int y = 23;
			foreach (Control c in labels)
			{
				c.Size = new System.Drawing.Size(95, 22);
				c.Location = new System.Drawing.Point(4, y);
				y += 23;
			}
			// Starts again at 23 so each input sits beside the label with the same index;
			// comboSex, the ninth entry, lands at 207 beside lblSex.
			y = 23;
			foreach (Control t in textBoxes)
			{
				t.Size = new System.Drawing.Size(118, 22);
				t.Location = new System.Drawing.Point(102, y);
				y += 23;
			}
			this.Text = "Evvaro";
			
			
			// loadSettings later replaces this title with the stored username.
			lblTitle.Text = resources.GetString("Profile", LanguageManager.getInstance().GetLanguageMui());
			
			lblEmail.Text = resources.GetString("Email", LanguageManager.getInstance().GetLanguageMui());
			lblOldPassword.Text = resources.GetString("OldPw", LanguageManager.getInstance().GetLanguageMui());
			lblNewPassword.Text = resources.GetString("NewPw", LanguageManager.getInstance().GetLanguageMui());
			lblPasswordRepeat.Text = resources.GetString("ReEnter", LanguageManager.getInstance().GetLanguageMui());
			lblFirstName.Text = resources.GetString("FirstName", LanguageManager.getInstance().GetLanguageMui());
			lblLastName.Text = resources.GetString("LastName", LanguageManager.getInstance().GetLanguageMui());
			lblCity.Text = resources.GetString("City", LanguageManager.getInstance().GetLanguageMui());
			lblCountry.Text = resources.GetString("Country", LanguageManager.getInstance().GetLanguageMui());
			lblSex.Text = resources.GetString("Sex", LanguageManager.getInstance().GetLanguageMui());
			lblBirthDate.Text = resources.GetString("Birthdate", LanguageManager.getInstance().GetLanguageMui());
			menuItemDone.Text = resources.GetString("Apply", LanguageManager.getInstance().GetLanguageMui());
			menuItemCancel.Text = resources.GetString("Cancel", LanguageManager.getInstance().GetLanguageMui());
			// Male must stay at index 0 and Female at index 1, because loadSettings and
			// saveSettings map the sex to and from these indexes.
			comboSex.Items.Add(resources.GetString("Male", LanguageManager.getInstance().GetLanguageMui()));
			comboSex.Items.Add(resources.GetString("Female", LanguageManager.getInstance().GetLanguageMui()));
            

			Font fonTextBox = new Font("Segoe Condensed", 9, FontStyle.Regular);
			
			this.lblTitle.Font = fonTextBox;
			this.lblEmail.Font = fonTextBox;
			this.lblOldPassword.Font = fonTextBox;
			this.lblNewPassword.Font = fonTextBox;
			this.lblPasswordRepeat.Font = fonTextBox;
			this.lblFirstName.Font = fonTextBox;
			this.lblLastName.Font = fonTextBox;
			this.lblCity.Font = fonTextBox;
			this.lblCountry.Font = fonTextBox;
			this.lblSex.Font = fonTextBox;
			this.lblBirthDate.Font = fonTextBox;
			this.comboSex.Font = fonTextBox;
			
			lblTitle.ForeColor = Color.Navy;
			lblEmail.ForeColor = Color.Navy;
			lblOldPassword.ForeColor = Color.Navy;
			lblNewPassword.ForeColor = Color.Navy;
			lblPasswordRepeat.ForeColor = Color.Navy;
			lblFirstName.ForeColor = Color.Navy;
			lblLastName.ForeColor = Color.Navy;
			lblCity.ForeColor = Color.Navy;
			lblCountry.ForeColor = Color.Navy;
			lblSex.ForeColor = Color.Navy;
			lblBirthDate.ForeColor = Color.Navy;
			comboSex.ForeColor = Color.Navy;
			comboSex.BackColor = Color.WhiteSmoke;
            
			
			txtBirthDay.Font = fonTextBox;
			txtBirthDay.ForeColor = Color.Navy;
			txtBirthDay.BackColor =  Color.WhiteSmoke;
			txtBirthMonth.Font = fonTextBox;
			txtBirthMonth.ForeColor = Color.Navy;
			txtBirthMonth.BackColor =  Color.WhiteSmoke;
			txtBirthYear.Font = fonTextBox;
			txtBirthYear.ForeColor = Color.Navy;
			txtBirthYear.BackColor =  Color.WhiteSmoke;
			
			txtCity.Font = fonTextBox;
			txtCity.ForeColor = Color.Navy;
			txtCity.BackColor =  Color.WhiteSmoke;
			txtCountry.Font = fonTextBox;
			txtCountry.ForeColor = Color.Navy;
			txtCountry.BackColor =  Color.WhiteSmoke;

			txtEmail.Font = fonTextBox;
			txtEmail.ForeColor = Color.Navy;
			txtEmail.BackColor =  Color.WhiteSmoke;
			
			txtFirstName.Font = fonTextBox;
			txtFirstName.ForeColor = Color.Navy;
			txtFirstName.BackColor =  Color.WhiteSmoke;
			txtLastName.Font = fonTextBox;
			txtLastName.ForeColor = Color.Navy;
			txtLastName.BackColor =  Color.WhiteSmoke;

			txtNewPassword.Font = fonTextBox;
			txtNewPassword.ForeColor = Color.Navy;
			txtNewPassword.BackColor =  Color.WhiteSmoke;
			txtOldPassword.Font = fonTextBox;
			txtOldPassword.ForeColor = Color.Navy;
			txtOldPassword.BackColor =  Color.WhiteSmoke;
			txtPasswordRepeat.Font = fonTextBox;
			txtPasswordRepeat.ForeColor = Color.Navy;
			txtPasswordRepeat.BackColor =  Color.WhiteSmoke;
			

			// Masks all three password inputs.
			txtNewPassword.PasswordChar = '*';
			txtOldPassword.PasswordChar = '*';
			txtPasswordRepeat.PasswordChar = '*';
			
            this.bottomMenu.MenuItems.Add(menuItemDone);
            this.bottomMenu.MenuItems.Add(menuItemCancel);
            this.Menu = bottomMenu;

			lblTitle.BackColor = Color.LightSteelBlue;
			lblTitle.ForeColor = Color.Black;
            

			lblTitle.Location = new Point(0, 0);
			// Spans the form width as it is while the constructor runs, and is not resized
			// afterwards.
			lblTitle.Size = new Size(this.Size.Width, 18);

			// Taller than the other 22-pixel labels.
			lblBirthDate.Size = new Size(100,32);

			txtBirthDay.Size = new Size(25, 22);
			txtBirthMonth.Size = new Size(25, 22);
			txtBirthYear.Size = new Size(48, 22);
				
			// The birth inputs fill the lblBirthDate row (y 230) in month, day, year order:
			// 118–143, 144–169 and 170–218.
			txtBirthMonth.Location = new Point(118, lblBirthDate.Location.Y);
			txtBirthDay.Location = new Point(144, lblBirthDate.Location.Y );
			txtBirthYear.Location = new Point(170, lblBirthDate.Location.Y );
            
			// Everything is added to the form first so the loop further down can move all of it
			// into the scrolling pane in one pass.
			this.Controls.Add(lblTitle);
			this.Controls.Add(lblFirstName);
			this.Controls.Add(lblLastName);
			this.Controls.Add(lblEmail);
			this.Controls.Add(lblOldPassword);
			this.Controls.Add(lblNewPassword);
			this.Controls.Add(lblPasswordRepeat);
			this.Controls.Add(lblBirthDate);
			this.Controls.Add(lblCity);
			this.Controls.Add(lblCountry);
			this.Controls.Add(lblSex);
			this.Controls.Add(txtFirstName);
			this.Controls.Add(txtLastName);
			this.Controls.Add(txtEmail);
			this.Controls.Add(txtOldPassword);
			this.Controls.Add(txtNewPassword);
			this.Controls.Add(txtPasswordRepeat);
			this.Controls.Add(txtCity);
			this.Controls.Add(txtCountry);
			this.Controls.Add(comboSex);
			this.Controls.Add(txtBirthMonth);
			this.Controls.Add(txtBirthDay);
			this.Controls.Add(txtBirthYear);
            this.Controls.Add(lblTitle);
            
            // Chargement des paramettres
            loadSettings();
            
            // Wired after loadSettings has filled the inputs from the stored profile.
            menuItemDone.Click += new EventHandler(this.menuItemDone_Click);
            menuItemCancel.Click += new EventHandler(this.menuItemCancel_Click);
			
			// Each pass moves Controls[0], so the loop ends only because each call takes that
			// control out of the form's collection.
			scrollableArea.Size = this.ClientSize;
			while (this.Controls.Count > 0)
				this.scrollableArea.addControlToContentPane(this.Controls[0]);
			
			this.Controls.Add(scrollableArea);

            string currentPlatform = OpenNETCF.EnvironmentEx.PlatformName;


            // The comparison ignores case; other platforms get no input panel and no resize
            // handler.
            if (currentPlatform.ToLower().Equals("pocketpc"))
            {
                this.inputPanel1 = new InputPanel();

                this.inputPanel1.EnabledChanged +=
                  new System.EventHandler(this.inputPanel1_EnabledChanged);
            }


            // Scaling runs once the pane holds all controls, and before pack.
            DpiHelper.AdjustAllControls(this);
            Cursor.Current = Cursors.Default;
			scrollableArea.pack();
            
		}



        /// <summary>
        /// Keeps the scrolling pane above the soft input panel; it is subscribed only when
        /// inputPanel1 exists.
        /// </summary>
        private void inputPanel1_EnabledChanged(object sender, System.EventArgs e)
        {
          
            // When the panel is hidden, the pane height is the working area less the scaled menu
            // height (a ratio of 2 subtracts 52). When shown, it matches the visible desktop.
            if (!inputPanel1.Enabled)
                scrollableArea.Height = Screen.PrimaryScreen.WorkingArea.Height - Convert.ToInt32(iBottomMenuHeight * DpiHelper.getRatio());
            else
                scrollableArea.Height = inputPanel1.VisibleDesktop.Height ; 
        }


        /// <summary>
        /// Closes without saving anything.
        /// </summary>
        private void menuItemCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        private void menuItemDone_Click(object sender, System.EventArgs e)
        {
			
			
			if (txtEmail.Text.IndexOf("@") < txtEmail.Text.LastIndexOf(".") && txtEmail.Text.IndexOf("@") != -1)
			{
				// MinValue marks a birth date that could not be built.
				DateTime realbirthdate = DateTime.MinValue; 
				try
				{
					
					// Non-numeric text or an impossible date such as year 2001, month 2, day 30
					// throws here, leaves MinValue and leads to the InvalidBirthdate message.
					realbirthdate = new DateTime(Int32.Parse(txtBirthYear.Text),Int32.Parse(txtBirthMonth.Text), Int32.Parse(txtBirthDay.Text));
					
				}
				catch
				{
					
				}
				// Only a valid date reaches saving.
				if ( realbirthdate != DateTime.MinValue ) 
				{
					Cursor.Current = Cursors.WaitCursor;
					try
					{
						// Sauvegarde des paramettres
						this.saveSettings();

						// Restores the cursor before closing, because Close ends the form.
						Cursor.Current = Cursors.Default;

						this.Close();
					}
					catch (Exception exc)
					{
						// Saving failed, so the form stays open with the inputs intact.
						Cursor.Current = Cursors.Default;
						
							// Also shows the password-mismatch text that saveSettings throws.
							MessageBox.Show("Error : \r\n" + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        
					}
				}
				else
				{
					// Builds its own resource manager to look up the localized error text.
					System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserProfile));
					MessageBox.Show(resources.GetString("InvalidBirthdate", LanguageManager.getInstance().GetLanguageMui()), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}
				
			}
			else
			{
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserProfile));
				MessageBox.Show(resources.GetString("InvalideEmail", LanguageManager.getInstance().GetLanguageMui()), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}

        }
		/// <summary>
		/// Builds a new User from the inputs and passes it to userController; any exception
		/// propagates to menuItemDone_Click.
		/// </summary>
		private void saveSettings()
		{
			User u = new User(); 
            u.PersonalInfos = new UserPersonalInfos();

			u.PersonalInfos.Email = this.txtEmail.Text.ToString();
			u.PersonalInfos.FirstName = this.txtFirstName.Text.ToString();
            u.PersonalInfos.LastName = this.txtLastName.Text.ToString();
			u.PersonalInfos.City = this.txtCity.Text.ToString();
			u.PersonalInfos.Country = this.txtCountry.Text.ToString();
			// Checked before the controller call, so a mismatch saves nothing.
			if (this.txtNewPassword.Text != this.txtPasswordRepeat.Text)
				throw new Exception("The new password and its repetition do not match.");
			// An empty new password keeps the old one, e.g. new "" with old "abc" saves "abc".
			u.PersonalInfos.Password = this.txtNewPassword.Text.Length > 0 ? this.txtNewPassword.Text : this.txtOldPassword.Text.ToString();
            // Index 0 maps to Male. Any other index, including -1 when nothing is selected, maps
            // to Female.
            if (this.comboSex.SelectedIndex == 0)
                u.PersonalInfos.Sex = UserPersonalInfos.UserSex.Male;
            else
                u.PersonalInfos.Sex = UserPersonalInfos.UserSex.Female ;
            
            // Parses the birth fields again; menuItemDone_Click has already confirmed they form a
            // valid date.
            DateTime time = new System.DateTime( System.Convert.ToInt32(this.txtBirthYear.Text.ToString()),
                System.Convert.ToInt32(this.txtBirthMonth.Text.ToString()), 
                System.Convert.ToInt32(this.txtBirthDay.Text.ToString()));

			time.ToFileTimeUtc();
			u.PersonalInfos.BirthDate = time;
			
				// The only step that stores the profile, reached after every input is read.
				userController.saveUserProfile( u );
			
		}

		
        /// <summary>
        /// Copies the stored profile into the inputs; it needs the sex items from the constructor,
        /// because it selects index 0 or 1.
        /// </summary>
        private void loadSettings()
        {
			User u = userController.getUserProfile();
			lblTitle.Text = u.PersonalInfos.Username;
			txtEmail.Text = u.PersonalInfos.Email ;
            txtFirstName.Text = u.PersonalInfos.FirstName;
			txtLastName.Text = u.PersonalInfos.LastName;
			txtCity.Text = u.PersonalInfos.City;
			txtCountry.Text = u.PersonalInfos.Country;
            
			// Any value other than Male selects index 1, Female.
			comboSex.SelectedIndex = (u.PersonalInfos.Sex == UserPersonalInfos.UserSex.Male) ? 0 : 1;
			// With the stored password here, saving without a new one sends it back unchanged.
			txtOldPassword.Text = u.PersonalInfos.Password;
            
            DateTime tm = u.PersonalInfos.BirthDate;
            tm.ToFileTimeUtc();
            // Formats the date and parses it back with the current culture before its parts are
            // read.
            tm = DateTime.Parse(tm.ToString());
            
            // Written without padding, e.g. March becomes "3", which Int32.Parse reads back
            // unchanged.
            txtBirthYear.Text = tm.Year.ToString();
            txtBirthMonth.Text = tm.Month.ToString();
            txtBirthDay.Text = tm.Day.ToString();
           
        }
    }
}
