using System;
using System.Drawing;
using System.Windows.Forms;
using Evvaro;

namespace GUILibrary
{
	/// <summary>
	/// Asks to confirm the removal of a channel. It only answers OK or Cancel; the caller does the
	/// unlinking.
	/// </summary>
	public class DeleteChannel : System.Windows.Forms.Form
	{
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private Label lblQuestion;
		private MainMenu mainMenu1;

		public DeleteChannel(int channelID)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ControlBox = false;

			lblQuestion.Text = "Do you really want to remove the channel \"" + ChannelManager.getInstance().getChannelName(channelID) + "\" from your folders?";
			Utils.DpiHelper.AdjustAllControls(this);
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
			this.lblQuestion = new System.Windows.Forms.Label();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Delete";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Cancel";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// lblQuestion
			// 
			this.lblQuestion.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.lblQuestion.ForeColor = System.Drawing.Color.Navy;
			this.lblQuestion.Location = new System.Drawing.Point(8, 16);
			this.lblQuestion.Size = new System.Drawing.Size(224, 120);
			// 
			// DeleteChannel
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblQuestion);
			this.Menu = this.mainMenu1;
			this.Text = "Delete channel";
		}
		#endregion

		private void menuItem1_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void menuItem2_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}
}
