/*
 * Prompts for a keyword. The two menu items close the form with an OK or Cancel dialog result, and
 * the caller then reads the typed text through getKeyword. Control texts come from resources and
 * are then reloaded for the current language.
 */
using System;
using OpenNETCF.WindowsCE;
using System.Windows.Forms;
using System.ComponentModel;
using OpenNETCF.Windows.Forms;
using Microsoft.Win32;
using Evvaro;
namespace GUILibrary {
	public class EnterKeyword : System.Windows.Forms.Form {

		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label label1;
		private OpenNETCF.Windows.Forms.TextBoxEx txtKeyword;
		private System.Windows.Forms.MainMenu mainMenu1;

		public EnterKeyword() {
			InitializeComponent();
			// loadMui must run after InitializeComponent because it overwrites the texts that
			// method set, using the culture from LanguageManager.
			loadMui();
			GUILibrary.Controls.ScrollablePane.SwitchToScrollable(this);
		}
		
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterKeyword));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.txtKeyword = new OpenNETCF.Windows.Forms.TextBoxEx();
			// 
			// mainMenu1
			// 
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
			// label1
			// 
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.ForeColor = System.Drawing.Color.Navy;
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// txtKeyword
			// 
			this.txtKeyword.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtKeyword.Font = ((System.Drawing.Font)(resources.GetObject("txtKeyword.Font")));
			this.txtKeyword.ForeColor = System.Drawing.Color.Black;
			this.txtKeyword.Location = ((System.Drawing.Point)(resources.GetObject("txtKeyword.Location")));
			this.txtKeyword.MaxLength = ((int)(resources.GetObject("txtKeyword.MaxLength")));
			this.txtKeyword.Multiline = ((bool)(resources.GetObject("txtKeyword.Multiline")));
			this.txtKeyword.Name = "txtKeyword";
			this.txtKeyword.PasswordChar = ((char)(resources.GetObject("txtKeyword.PasswordChar")));
			this.txtKeyword.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtKeyword.ScrollBars")));
			this.txtKeyword.Size = ((System.Drawing.Size)(resources.GetObject("txtKeyword.Size")));
			this.txtKeyword.Tag = null;
			this.txtKeyword.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtKeyword.TextAlign")));
			this.txtKeyword.Visible = ((bool)(resources.GetObject("txtKeyword.Visible")));
			this.txtKeyword.WordWrap = ((bool)(resources.GetObject("txtKeyword.WordWrap")));
			// 
			// EnterKeyword
			// 
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtKeyword);
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Menu = this.mainMenu1;
			this.Text = resources.GetString("$this.Text");
		}

		private void loadMui() {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterKeyword));
			this.menuItem1.Text = resources.GetString("menuItem1.Text",LanguageManager.getInstance().GetLanguageMui());
			this.menuItem2.Text = resources.GetString("menuItem2.Text",LanguageManager.getInstance().GetLanguageMui());
			this.label1.Text = resources.GetString("label1.Text",LanguageManager.getInstance().GetLanguageMui());
			this.Text = resources.GetString("$this.Text",LanguageManager.getInstance().GetLanguageMui());
		}


		/// <summary>
		/// Returns the box's text whichever menu item closed the form, so callers should check
		/// DialogResult first.
		/// </summary>
		public string getKeyword() {
			return txtKeyword.Text;
		}

		private void menuItem1_Click(object sender, System.EventArgs e) {
			// DialogResult is set before Close so the caller can tell confirmation from
			// cancellation.
			this.DialogResult = DialogResult.OK;
			this.Close();

		}

		private void menuItem2_Click(object sender, System.EventArgs e) {
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}

}
