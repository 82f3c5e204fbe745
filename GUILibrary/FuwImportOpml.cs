/*
 * Shows a dialog for choosing how to import an OPML outline, using a combo box with three entries,
 * and carries out the chosen import. The constructor stores the caller's folder and channel
 * controllers, builds the controls, and replaces their texts with strings for the current
 * language. The paint handler draws a background image and a label, and keeps the combo box
 * positioned just below the label. The right menu item dispatches on the combo box index: a file
 * or URL import goes through the web service, then resyncs channels and folders and reports the
 * channel count.
 */
using System;
using System.IO;
using System.Resources;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Evvaro;
using Utils;
using GUILibrary.Forms;

namespace GUILibrary
{
	public class FuwImportOpml : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		/// <summary>
		/// Supplied by the caller; after an import they refresh the hub and attach newly imported
		/// channels that no folder references to the root folder.
		/// </summary>
		Evvaro.ChannelController cController;
		Evvaro.FolderController fController;

		/// <summary>
		/// Used only in the paint handler, which draws white label text over the background image.
		/// </summary>
		private Font smallBackFont=new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		private SolidBrush backBrush=new SolidBrush(Color.White);
		private ComboBox cmbImportChoice;


		public FuwImportOpml(FolderController folderController, ChannelController channelController)
		{
			fController=folderController;
			cController=channelController;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must run after InitializeComponent, because it overwrites those texts and rebuilds
			// the combo items. SelectedIndex is set only afterwards because clearing the items
			// drops any selection.
			loadMui();
			this.cmbImportChoice.SelectedIndex=0;
			DpiHelper.AdjustAllControls(this);
			this.Paint += new PaintEventHandler(FuwImportOpml_Paint);
		}

		private void FuwImportOpml_Paint(object sender, PaintEventArgs e)
		{
			ResourceManager resources =
				new ResourceManager(typeof(FuwImportOpml));
			// The height of one line in the small font drives the whole vertical layout below.
			int smallBackFontHeight=(int)e.Graphics.MeasureString("h",smallBackFont).Height;
			e.Graphics.DrawImage(
				Eula.getFuwBackground(),
				new Rectangle(0, 0, this.Width, this.Height),
				new Rectangle(0,0,Eula.getFuwBackground().Width,Eula.getFuwBackground().Height),
				GraphicsUnit.Pixel );
			int usedHeight=0;
			// The block is two text lines plus the combo box, centred vertically. For example,
			// with a font height of 13, a combo height of 22 and a form height of 320: usedHeight
			// is 15*2 + 24 = 54, and leftHeight is (320 - 54)/2 = 133.
			usedHeight+=(smallBackFontHeight+2)*2;
			usedHeight+=this.cmbImportChoice.Height+2;
			int leftHeight=(this.Height-usedHeight)/2;
			e.Graphics.DrawString(resources.GetString("ImportOpml", Evvaro.LanguageManager.getInstance().GetLanguageMui()),smallBackFont,backBrush,5,leftHeight);
			// The combo box sits two font lines plus 4 below the label top, 13 + 13 + 133 + 4 =
			// 163 in the example. The position is compared first, so an unchanged position is not
			// reassigned on every paint.
			if(this.cmbImportChoice.Location.Y!=(smallBackFontHeight+smallBackFontHeight+leftHeight+4))
				this.cmbImportChoice.Location=new Point(this.cmbImportChoice.Location.X, smallBackFontHeight+smallBackFontHeight+leftHeight+4);
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources =
				new ResourceManager(typeof(FuwImportOpml));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.cmbImportChoice = new System.Windows.Forms.ComboBox();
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
			// cmbImportChoice
			// 
			this.cmbImportChoice.BackColor = Color.WhiteSmoke;
			this.cmbImportChoice.Font = ((System.Drawing.Font)(resources.GetObject("cmbImportChoice.Font")));
			this.cmbImportChoice.ForeColor=Color.Navy;
			this.cmbImportChoice.Items.Add(resources.GetString("cmbImportChoice.Items"));
			this.cmbImportChoice.Items.Add(resources.GetString("cmbImportChoice.Items1"));
			this.cmbImportChoice.Items.Add(resources.GetString("cmbImportChoice.Items2"));
			this.cmbImportChoice.Location = ((System.Drawing.Point)(resources.GetObject("cmbImportChoice.Location")));
			this.cmbImportChoice.Size = ((System.Drawing.Size)(resources.GetObject("cmbImportChoice.Size")));
			this.cmbImportChoice.Visible = ((bool)(resources.GetObject("cmbImportChoice.Visible")));
			// 
			// FuwImportOpml
			// 
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.cmbImportChoice);
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ForeColor = System.Drawing.Color.Black;
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Menu = this.mainMenu1;
			this.Text = resources.GetString("$this.Text");

		}

		private void loadMui()
		{
			ResourceManager resources =
				new ResourceManager(typeof(FuwImportOpml));
			this.menuItem1.Text = resources.GetString("menuItem1.Text" , Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.menuItem2.Text = resources.GetString("menuItem2.Text" , Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.Text = resources.GetString("$this.Text" , Evvaro.LanguageManager.getInstance().GetLanguageMui());
			// The count is captured before the loop because each RemoveAt(0) shrinks Items. The
			// three entries are re-added in the same order, so indexes 0, 1 and 2 still match the
			// switch in menuItem2_Click.
			int ItemCount=this.cmbImportChoice.Items.Count;
			for (int i=0;i<ItemCount;i++)
				this.cmbImportChoice.Items.RemoveAt(0);
			this.cmbImportChoice.Items.Add(resources.GetString("cmbImportChoice.Items" , Evvaro.LanguageManager.getInstance().GetLanguageMui()));
			this.cmbImportChoice.Items.Add(resources.GetString("cmbImportChoice.Items1" , Evvaro.LanguageManager.getInstance().GetLanguageMui()));
			this.cmbImportChoice.Items.Add(resources.GetString("cmbImportChoice.Items2" , Evvaro.LanguageManager.getInstance().GetLanguageMui()));
		}

		/// <summary>
		/// Returns true only when the web service call returns without throwing; cancelling the URL
		/// dialog returns false without contacting the service.
		/// </summary>
		private bool ImportOPMLFromURL()
		{
			ResourceManager resources =
				new ResourceManager(typeof(FuwImportOpml));
			UrlRequest frmUrlRequest=new UrlRequest();
			bool sucessfullyImported=false;
			if(frmUrlRequest.ShowDialog() == DialogResult.OK)
			{
				string url = frmUrlRequest.getURL();
				Cursor.Current = Cursors.WaitCursor;
				// Stays 0 when the service throws, so the count message that follows still appears
				// and shows 0.
				int channel_count=0;
				try
				{
					channel_count=WebServiceManager.getInstance().ImportOPMLFromURL(url , UserManager.getInstance().UserID);
					sucessfullyImported=true;
				}
				catch(Exception)
				{
					MessageBox.Show(resources.GetString("UrlNotValid" , Evvaro.LanguageManager.getInstance().GetLanguageMui()),"Import OPML" , MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				}
				Cursor.Current = Cursors.Default;
				// The hub sync and root attachment run whether the import succeeded or failed.
				this.cController.SyncMyHub(null);
				this.fController.AddNonReferencedChannelsToRoot(cController.getChannelIdList());
				MessageBox.Show(channel_count.ToString()
					+resources.GetString("ChannelCreated" , Evvaro.LanguageManager.getInstance().GetLanguageMui())
					,"Import opml"
					, MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
			}
			frmUrlRequest.Dispose();
			return sucessfullyImported;
		}

		private bool ImportOPMLFromFile()
		{
			ResourceManager resources =
				new ResourceManager(typeof(FuwImportOpml));
			System.Windows.Forms.OpenFileDialog openFileDialog=new System.Windows.Forms.OpenFileDialog();
			bool sucessfullyImported=false;

			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				int channel_count=0;
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					// A failure while reading the file, or during the syncs below, lands in the
					// outer catch and shows the NotOpml text. A service failure is handled by the
					// inner catch, and the syncs still run afterwards.
					TextReader tr = File.OpenText(openFileDialog.FileName);
					string opmlFile = tr.ReadToEnd();
					tr.Close();
					try{
						channel_count=WebServiceManager.getInstance().ImportOpmlFromFile(opmlFile, Evvaro.UserManager.getInstance().UserID);
						sucessfullyImported=true;
						}
					catch(Exception)
					{
						MessageBox.Show(resources.GetString("FileNotValid" , Evvaro.LanguageManager.getInstance().GetLanguageMui()),"Import OPML" , MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
					}
					cController.SyncMyHub(null);
					// Unlike the URL path, this path also syncs the folder controller before
					// attaching unreferenced channels.
					this.fController.Sync();
					this.fController.AddNonReferencedChannelsToRoot(cController.getChannelIdList());
					Cursor.Current = Cursors.Default;
					MessageBox.Show(channel_count.ToString() + resources.GetString("ChannelCreated" , Evvaro.LanguageManager.getInstance().GetLanguageMui()),"Import opml", MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				}
				catch
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show(resources.GetString("NotOpml" , Evvaro.LanguageManager.getInstance().GetLanguageMui()));
				}
			}
			return sucessfullyImported;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Left menu item: closes with Cancel and imports nothing.
			this.DialogResult=DialogResult.Cancel;
			this.Close();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// The form closes after every choice; DialogResult is set to OK only for index 0 or
			// for an import that returned true.
			switch(this.cmbImportChoice.SelectedIndex)
			{
				// Index 0 closes with OK without importing anything.
				case 0:
					this.DialogResult=DialogResult.OK;
					break;
				case 1:
					if(ImportOPMLFromFile())
						this.DialogResult=DialogResult.OK;
					break;
				case 2:
					if(ImportOPMLFromURL())
						this.DialogResult=DialogResult.OK;
					break;
				default:
					break;
			}
			this.Close();
		}
	}
}
