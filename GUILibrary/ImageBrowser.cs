/*
 * Modal form that shows one local image inside an OpenNETCF web browser, built as a small HTML
 * page, with a single Close menu item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUILibrary
{
	/// <summary>
	/// Summary description for ImageBrowser.
	/// </summary>
	public class ImageBrowser : Form
	{
		private OpenNETCF.Windows.Forms.WebBrowser webBrowser1;
		private MenuItem menuItem1;
		private MainMenu mainMenu1;

		public ImageBrowser()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.webBrowser1 = new OpenNETCF.Windows.Forms.WebBrowser();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// webBrowser1
			// 
			this.webBrowser1.Location = new System.Drawing.Point(0, 0);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size(176, 180);
			this.webBrowser1.Tag = null;
			this.webBrowser1.Text = "webBrowser1";
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Close";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// ImageBrowser
			// 
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.webBrowser1);
			this.Menu = this.mainMenu1;
			this.Text = "ImageBrowser";
		}
		#region Public functions
		public void openImage(string path) 
		{
			webBrowser1.DocumentText = "<html><body><img src=\"file://" + path + "\"></body></html>";
		}
		#endregion

		#region Functions
		public void resizeBrowser()
		{
			// The browser starts at a fixed 176 by 180, so callers must invoke this after the form
			// size changes.
			webBrowser1.Size = ClientSize;
		}

		private void menuItem1_Click(object sender, EventArgs e)
		{
			Close();
		}
		#endregion
	}
}
