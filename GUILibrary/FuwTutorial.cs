/*
 * Shows a page from a local HTML file in a browser control that stays hidden until the page has
 * loaded, painting a loading message over the shared background until then. The constructor builds
 * the browser, hooks Navigated and starts navigation; wb_Navigated reveals it, after which Paint
 * only keeps its size matched to the client area. The same form serves as a help viewer once
 * setAsHelp is called, which changes the menu texts, the loading message and what the menu items
 * do.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Evvaro;

namespace GUILibrary
{
	//---------------------------------------------------------
	//  FuwTutorial
	//---------------------------------------------------------
	public class FuwTutorial : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Font smallBackFont = new Font(FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Regular);
		private SolidBrush backBrush = new SolidBrush(Color.White);
		private OpenNETCF.Windows.Forms.WebBrowser wb;
		/// <summary>
		/// True once setAsHelp has run; switches the loading text and the menu behaviour.
		/// </summary>
		private bool isHelp=false;
		
		public FuwTutorial()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		    loadMui();
			
			// The browser starts hidden so Paint draws the loading message until wb_Navigated
			// reveals it.
			wb = new OpenNETCF.Windows.Forms.WebBrowser();
			wb.Visible=false;
			try
			{
				wb.Location = new Point(0,0);
				this.Controls.Add(wb);
	
				wb.EnableNotify();
				// The handler is attached before Navigate so the first page load is caught.
				wb.Navigated += new OpenNETCF.Windows.Forms.WebBrowserNavigatedEventHandler(wb_Navigated);
				string exePath = System.Reflection.Assembly.GetExecutingAssembly().Location.ToString();
				// The page path is built from the folder of the running assembly, so
				// static/EvvaroTutorial.htm must sit beside it.
				wb.Navigate("file://" + System.IO.Path.Combine( System.IO.Path.GetDirectoryName(exePath),"static/EvvaroTutorial.htm"));

				Utils.DpiHelper.AdjustAllControls(this);

				wb.Size = new Size(this.ClientSize.Width, this.ClientSize.Height);
				Paint += new PaintEventHandler(FuwTutorial_Paint);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Call after construction and before showing the form. It blanks the first menu item,
		/// whose click then does nothing, and relabels the second as Close.
		/// </summary>
		public void setAsHelp()
		{
            ComponentResourceManager resManager = new ComponentResourceManager(typeof(FuwTutorial));
			isHelp=true;
			menuItem1.Text= " ";
			menuItem2.Text= resManager.GetString("Close", LanguageManager.getInstance().GetLanguageMui());
			this.Text = resManager.GetString("Help", LanguageManager.getInstance().GetLanguageMui());
		}

		private void FuwTutorial_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            ComponentResourceManager resManager = new ComponentResourceManager(typeof(FuwTutorial));

			e.Graphics.DrawImage(Eula.getFuwBackground(),
				new Rectangle(0, 0, this.Width, this.Height),
				new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height),
				GraphicsUnit.Pixel);

			int textHeight = (int)e.Graphics.MeasureString("h", smallBackFont).Height;
			
			if (wb.Visible)
			{
				// Resizes only when the height has drifted from the client area, not on every
				// paint.
				if (wb.Size.Height != this.ClientSize.Height)
					wb.Size = new Size(this.ClientSize.Width, this.ClientSize.Height);
			}
			else
			{
				// Centres the text vertically: for a 320 pixel form and 14 pixel text, y is
				// (320-14)/2 = 153.
				int y = (this.Height - textHeight) / 2;
				if (!isHelp)
					e.Graphics.DrawString(resManager.GetString("TutorialLoading", LanguageManager.getInstance().GetLanguageMui()), smallBackFont, backBrush, 5, y);
				else
                    e.Graphics.DrawString(resManager.GetString("HelpLoading", LanguageManager.getInstance().GetLanguageMui()), smallBackFont, backBrush, 5, y);
			}
		}

		private void wb_Navigated(object sender, OpenNETCF.Windows.Forms.WebBrowserNavigatedEventArgs e)
		{
			wb.Visible = true;
			wb.Show();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Form designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FuwTutorial));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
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
            // FuwTutorial
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ForeColor = System.Drawing.Color.Black;
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");
        }
        #endregion

        private void loadMui()
        {
            ComponentResourceManager resManager = new ComponentResourceManager(typeof(FuwTutorial));
            menuItem1.Text = resManager.GetString("menuItem1.Text", LanguageManager.getInstance().GetLanguageMui());
            this.Text = resManager.GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem2.Text = resManager.GetString("menuItem2.Text", LanguageManager.getInstance().GetLanguageMui());
        }

		/// <summary>
		/// In tutorial mode the wait cursor is turned on and left on after closing; help mode just
		/// closes with OK.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			if (!isHelp)
				Cursor.Current = Cursors.WaitCursor;
			DialogResult=DialogResult.OK;
			Close();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			if (!isHelp)
			{
				DialogResult=DialogResult.Cancel;
				Close();
			}
		}
	}
}
