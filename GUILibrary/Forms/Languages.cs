/*
 * Edits the interface and search language names stored in the application config. The constructor
 * builds two labelled combo boxes offering English and French, fills their text through
 * loadSettings, and places them at fixed positions. Done copies both combo texts back into the
 * config and saves it through ConfigManager; Cancel just closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Evvaro;

namespace GUILibrary.Forms {
	/// <summary>
	/// Summary description for Languages.
	/// </summary>
	public class Languages : System.Windows.Forms.Form {
        /// <summary>
        /// Singletons plus the application config object, which loadSettings reads and saveSettings
        /// writes.
        /// </summary>
        private Evvaro.ConfigManager configManager;
        private Evvaro.LanguageManager languageManager;
        private Evvaro.ApplicationConfig config;

        private MainMenu bottomMenu;

        private MenuItem menuItemDone;
        private MenuItem menuItemCancel;


        private Label lblDescInterface;
        private Label lblDescSearch;

        private ComboBox comboInterface;
        private ComboBox comboSearch;

		public Languages() {
            this.configManager = Evvaro.ConfigManager.getInstance();
            this.languageManager = LanguageManager.getInstance();
            this.config = this.configManager.getApplicationConfig();

            // Create all the components
            this.bottomMenu = new MainMenu();
            this.menuItemDone = new MenuItem();
            this.menuItemCancel = new MenuItem();

            this.comboInterface = new ComboBox();
            this.comboSearch = new ComboBox();

            this.lblDescInterface = new Label();
            this.lblDescSearch = new Label();

            // One Font instance is shared by all four controls, all drawn in black.
            System.Drawing.Font font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);

            this.comboInterface.Font = font;
            this.comboInterface.ForeColor = System.Drawing.Color.Black;

            this.comboSearch.Font = font;
            this.comboSearch.ForeColor = System.Drawing.Color.Black;

            this.lblDescInterface.Font = font;
            this.lblDescInterface.ForeColor = System.Drawing.Color.Black;

            this.lblDescSearch.Font = font;
            this.lblDescSearch.ForeColor = System.Drawing.Color.Black;

            
            // Apply the language
            this.Text = "Language settings";
            this.menuItemDone.Text = "Done";
            this.menuItemCancel.Text = "Cancel";
            this.lblDescInterface.Text = "Interface language";
            this.lblDescSearch.Text = "Search language";

            

            // ADding components to layout
            this.bottomMenu.MenuItems.Add(this.menuItemDone);
            this.bottomMenu.MenuItems.Add(this.menuItemCancel);

            // Both lists offer the same two names, added in the same order.
            this.comboInterface.Items.Add("English");
            this.comboSearch.Items.Add("English");
            this.comboInterface.Items.Add("French");
            this.comboSearch.Items.Add("French");

            // Components layout
            this.lblDescInterface.Size = new Size(100,24);
            this.lblDescSearch.Size = new Size(100,24);
            this.comboInterface.Size = new Size(85,24);
            this.comboSearch.Size = new Size(85,24);

            this.lblDescInterface.Location = new Point(10, 10);
            this.lblDescSearch.Location = new Point(10, 73);
            this.comboInterface.Location = new Point(10, 40);
            this.comboSearch.Location = new Point(10, 113);

            this.menuItemDone.Click += new EventHandler(this.menuItemDone_Click);
            this.menuItemCancel.Click += new EventHandler(this.menuItemCancel_Click);

            // Runs after both lists have their items, so the stored values are applied to filled
            // lists.
            this.loadSettings();

            // Finish by layouting everything
            this.Menu = this.bottomMenu;
            this.Controls.Add(this.lblDescInterface);
            this.Controls.Add(this.lblDescSearch);
            this.Controls.Add(this.comboSearch);
            this.Controls.Add(this.comboInterface);
		}
        private void menuItemCancel_Click(object sender, System.EventArgs e) {
            this.Close();
        }
        /// <summary>
        /// Saves before closing, so the config is written while the form's values are still
        /// available.
        /// </summary>
        private void menuItemDone_Click(object sender, System.EventArgs e) {
            this.saveSettings();
            this.Close();
        }

        private void loadSettings() {
            // The stored names are shown as the combo texts.
            this.comboInterface.Text = this.config.interfaceLanguage;
            this.comboSearch.Text = this.config.searchLanguage;
        }

        /// <summary>
        /// Text is read rather than a selected index, so the saved value is exactly the displayed
        /// string; saveConfig runs once after both fields are set.
        /// </summary>
        private void saveSettings() {
            this.config.searchLanguage = this.comboSearch.Text.ToString();
            this.config.interfaceLanguage = this.comboInterface.Text.ToString();
            this.configManager.saveConfig();
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Sets a 176 by 200 client area, plus the same font and black text colour used by the
		/// controls.
		/// </summary>
		private void InitializeComponent()
		{
            this.ClientSize = new System.Drawing.Size(176, 200);
            this.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
            this.ForeColor = System.Drawing.Color.Black;
		}
		#endregion
	}
}
