/*
 * Modal dialog with one text box for a new folder name and two menu commands: one closes it with
 * OK and the other with Cancel. The constructor builds the controls from the form's resources and
 * then swaps in the texts for the current language. The caller reads the typed text back after the
 * dialog closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using GUILibrary.Controls;

namespace GUILibrary
{
	/// <summary>
	/// Dialog asking the name of a new folder, read back with getFinalText.
	/// </summary>
	public class CreateNewFolder : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private OpenNETCF.Windows.Forms.TextBoxEx txtFinal;
		private System.Windows.Forms.MainMenu mainMenu1;

		public CreateNewFolder()
		{
			InitializeComponent();

			// Runs after InitializeComponent so the texts for the chosen language replace the
			// designer defaults.
			loadMui();

			ScrollablePane.SwitchToScrollable(this);
			// Focus goes to the box so that typing can start at once.
			this.txtFinal.Focus();
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateNewFolder));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.txtFinal = new OpenNETCF.Windows.Forms.TextBoxEx();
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
			// txtFinal
			// 
			this.txtFinal.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtFinal.Font = ((System.Drawing.Font)(resources.GetObject("txtFinal.Font")));
			this.txtFinal.ForeColor = System.Drawing.Color.Navy;
			this.txtFinal.Location = ((System.Drawing.Point)(resources.GetObject("txtFinal.Location")));
			this.txtFinal.MaxLength = ((int)(resources.GetObject("txtFinal.MaxLength")));
			this.txtFinal.Multiline = ((bool)(resources.GetObject("txtFinal.Multiline")));
			this.txtFinal.Name = "txtFinal";
			this.txtFinal.PasswordChar = ((char)(resources.GetObject("txtFinal.PasswordChar")));
			this.txtFinal.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtFinal.ScrollBars")));
			this.txtFinal.Size = ((System.Drawing.Size)(resources.GetObject("txtFinal.Size")));
			this.txtFinal.Tag = null;
			this.txtFinal.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtFinal.TextAlign")));
			this.txtFinal.Visible = ((bool)(resources.GetObject("txtFinal.Visible")));
			this.txtFinal.WordWrap = ((bool)(resources.GetObject("txtFinal.WordWrap")));
			// 
			// CreateNewFolder
			// 
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtFinal);
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Menu = this.mainMenu1;
			this.Text = resources.GetString("$this.Text");
		}
		#endregion


		private void loadMui()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateNewFolder));
			// The second argument selects the culture, so ResourceManager looks in that language's
			// resources and falls back to the neutral ones when an entry is missing. Only these
			// four texts are re-read; fonts, sizes and positions keep the values from
			// InitializeComponent.
			this.menuItem1.Text = resources.GetString("menuItem1.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.menuItem2.Text = resources.GetString("menuItem2.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.label1.Text = resources.GetString("label1.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.Text = resources.GetString("$this.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
		}
	
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult records the answer that ShowDialog returns, and Close ends the
			// modal loop. The control box is off, so these two handlers are the only way out.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Returns the typed name even after Cancel, so callers check DialogResult first.
		/// </summary>
		public string getFinalText()
		{
			return this.txtFinal.Text;
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}
}
