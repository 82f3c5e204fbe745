using System;
using System.Drawing;
using System.Windows.Forms;
using Evvaro;

namespace GUILibrary
{
	/// <summary>
	/// Asks to confirm the deletion of a folder. On OK the folder is deleted here, through the
	/// folder controller; the caller then puts the channels it held back into the root.
	/// </summary>
	public class DeleteFolder : System.Windows.Forms.Form
	{
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private Label lblQuestion;
		private MainMenu mainMenu1;

		private FolderController fController;
		private int m_FolderID;

		public DeleteFolder(FolderController folderController, int folderID)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ControlBox = false;

			fController = folderController;
			m_FolderID = folderID;

			// Folder names come with a leading backslash.
			string name = fController.getFolderTitle(folderID);
			if (name.StartsWith("\\"))
				name = name.Substring(1);
			lblQuestion.Text = "Do you really want to delete the folder \"" + name + "\"?\r\n\r\nThe channels it holds will be moved to My Channels.";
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
			// DeleteFolder
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblQuestion);
			this.Menu = this.mainMenu1;
			this.Text = "Delete folder";
		}
		#endregion

		/// <summary>
		/// A failed deletion (for example without a connection) is reported and closes the dialog
		/// as cancelled, so the caller leaves the tree as it was.
		/// </summary>
		private void menuItem1_Click(object sender, EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				fController.deleteFolder(m_FolderID);
				Cursor.Current = Cursors.Default;
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Error :\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				this.DialogResult = DialogResult.Cancel;
			}
			this.Close();
		}

		private void menuItem2_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}
}
