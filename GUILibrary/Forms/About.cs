/*
 * Shows a fixed-layout About dialog. It lists the localized "Version" and "Build" captions, each
 * next to its value, and below them a contact block that starts with the runtime version.
 * Everything is built in the constructor: controls are created, given one shared font and navy
 * colour, filled with text, placed at fixed pixel positions, added to the form and then passed to
 * the DPI helper. The single Done menu item closes the form.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using Evvaro;
namespace GUILibrary.Forms
{
	/// <summary>
	/// Summary description for About.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
	
		/// <summary>
		/// Each caption label pairs with a value label on the same row: lblDescVersion with
		/// lblVersion at y=10, and lblDescBuild with lblBuild at y=33.
		/// </summary>
		private System.Windows.Forms.Label lblDescVersion;
		private System.Windows.Forms.Label lblDescBuild;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblBuild;
		private System.Windows.Forms.Label lblContact;
		private System.Windows.Forms.MainMenu bottomMenu;
		private System.Windows.Forms.MenuItem menuItemDone;
	
		public About()
		{
			// String lookups use this resource manager with the culture returned by
			// LanguageManager, so the captions follow the application's chosen language rather
			// than the device's culture.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblContact = new System.Windows.Forms.Label();
			this.lblDescVersion = new System.Windows.Forms.Label();
			this.lblDescBuild = new System.Windows.Forms.Label();
			this.lblBuild = new System.Windows.Forms.Label();
			this.bottomMenu = new System.Windows.Forms.MainMenu();
			this.menuItemDone = new System.Windows.Forms.MenuItem();

			// One Font instance is shared by all five labels.
			System.Drawing.Font wmlvsbFont = new System.Drawing.Font("Segoe Condensed", 9F, FontStyle.Regular);
			this.lblVersion.Font = wmlvsbFont;
			this.lblVersion.ForeColor = Color.Navy;
            this.lblContact.Font = wmlvsbFont;
			this.lblContact.ForeColor = Color.Navy;
            this.lblDescVersion.Font = wmlvsbFont;
			this.lblDescVersion.ForeColor = Color.Navy;
            this.lblBuild.Font = wmlvsbFont;
			this.lblBuild.ForeColor = Color.Navy;
            this.lblDescBuild.Font = wmlvsbFont;
			this.lblDescBuild.ForeColor = Color.Navy;

            this.Text = resources.GetString("Title", LanguageManager.getInstance().GetLanguageMui());
            this.menuItemDone.Text = resources.GetString("Close", LanguageManager.getInstance().GetLanguageMui());
            this.lblDescVersion.Text = resources.GetString("Version", LanguageManager.getInstance().GetLanguageMui());
            this.lblDescBuild.Text = resources.GetString("Build", LanguageManager.getInstance().GetLanguageMui());              
            // The contact text uses "\n" to break into three lines. The 200x100 size below gives
            // room for the wrapped lines.
            this.lblContact.Text = ".NetCF :       " + Environment.Version.ToString() + "\nExample Media Inc.\nwww.radiovendor.example";
            // The version and build values come from two separate sources: a constant on
            // UpdateManager and the executing assembly's version number.
            this.lblVersion.Text = UpdateManager.APPLICATION_VERSION;
            this.lblBuild.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            


            // Positions are unscaled pixels. Rows sit at y 10, 33 and 56, so each 22-px label
            // leaves a 1-px gap. Values start at x=87, clear of captions that begin at x=10 and
            // are at most 60 px wide.
            this.lblDescBuild.Size = new System.Drawing.Size(50, 22);
            this.lblDescVersion.Size = new System.Drawing.Size(60, 22);
            this.lblContact.Size = new System.Drawing.Size(200, 100);
            this.lblVersion.Size = new System.Drawing.Size(150, 22);
            this.lblBuild.Size = new System.Drawing.Size(150, 22);
            this.lblDescVersion.Location = new System.Drawing.Point(10, 10);
            this.lblDescBuild.Location = new System.Drawing.Point(10, 33);
            this.lblBuild.Location = new System.Drawing.Point(87, 33);
            this.lblContact.Location = new System.Drawing.Point(10, 56);
            this.lblVersion.Location = new System.Drawing.Point(87, 10);


			// 
			// menuItemDone
			// 
			this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
		
			//
			//Add Controls to the form
			//
			this.Controls.Add(this.lblDescVersion);
			this.Controls.Add(this.lblDescBuild);
			this.Controls.Add(this.lblBuild);
            this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblContact);
			this.bottomMenu.MenuItems.Add(this.menuItemDone);
			this.Menu = this.bottomMenu; 
            // This runs last, after every label has its final size, location and place in
            // Controls, so the adjustment works on the finished layout.
            Utils.DpiHelper.AdjustAllControls(this);
		}

		/// <summary>
		/// Closes the form without setting a DialogResult.
		/// </summary>
		private void menuItemDone_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
