/*
 * Lets the user pick a downloaded image from a channel's items, previews it, and sets it as the
 * home or today screen background. Both constructors turn every image of every item in the channel
 * into one combo entry and one imageList slot, in the same order. Changing the selection loads the
 * chosen file as a bitmap into toShow and repaints the panel. The paint handler scales that bitmap
 * to the panel. Apply writes the path to the registry on Smartphone, or passes it to a helper on
 * other platforms, and then closes the form.
 */
using System;
using Evvaro;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using OpenNETCF.Win32;

namespace GUILibrary
{
	public class SetBackgroundForm:System.Windows.Forms.Form
	{
		/// <summary>
		/// Windows CE export, used to broadcast a settings-change message after the registry is
		/// updated.
		/// </summary>
		[DllImport("coredll.dll")]
		public static extern int SendMessage(IntPtr hwnd, uint msg, uint wParam, uint lParam );

		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblChannelName;
		private System.Windows.Forms.ComboBox cboAvailableImage;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private int m_ChannelID=-1;
		/// <summary>
		/// Parallel to the combo items: combo index i names imageList[i], so both must be appended
		/// together.
		/// </summary>
		private ArrayList imageList=new ArrayList();
		/// <summary>
		/// Bitmap currently previewed, or null when none is loaded or loading failed; the paint
		/// handler draws nothing while it is null.
		/// </summary>
		private System.Drawing.Image toShow=null;
		
		public SetBackgroundForm(int channelID)
		{
			this.InitializeComponent();

			this.m_ChannelID=channelID;
			Channel channel=ChannelManager.getInstance().getChannel(this.m_ChannelID);
			// Attached before the items are filled, so setting SelectedIndex below already loads
			// and shows the first image.
			this.cboAvailableImage.SelectedIndexChanged+=new EventHandler(cboAvailableImage_SelectedIndexChanged);

			this.lblChannelName.Text=channel.Name;

			int[] itemList=channel.getItemIDList();
			for(int i=0;i<itemList.Length;i++)
			{
				DownloadManager.Image[] imgs=channel.getItem(itemList[i]).getImages();
				for(int k=0;k<imgs.Length;k++)
				{
					this.imageList.Add(imgs[k]);
					// Entry labels number the images of one item from 1, e.g. "Title - 1", "Title
					// - 2".
					this.cboAvailableImage.Items.Add(channel.getItemTitle(itemList[i])+" - "+(k+1));
				}
			}

			if(this.cboAvailableImage.Items.Count>0)
				this.cboAvailableImage.SelectedIndex=0;
			
			this.panel1.Paint+=new PaintEventHandler(panel1_Paint);
			Utils.DpiHelper.AdjustAllControls(this);
			// Done after the DPI adjustment so the panel fills the form's full width and whatever
			// height is left below its top edge.
			this.panel1.Size=new System.Drawing.Size(this.Width, this.Height-this.panel1.Top);
		}

		public SetBackgroundForm(int channelID,int itemID)
		{
			this.InitializeComponent();

			this.m_ChannelID=channelID;
			Channel channel=ChannelManager.getInstance().getChannel(this.m_ChannelID);

			this.cboAvailableImage.SelectedIndexChanged+=new EventHandler(cboAvailableImage_SelectedIndexChanged);
			this.lblChannelName.Text=channel.Name;

			int[] itemList=channel.getItemIDList();

			// Stays 0 if itemID is not in the channel, so the first image is selected then.
			int targetIndex=0;
			for(int i=0;i<itemList.Length;i++)
			{
				if(itemList[i]==itemID)
					targetIndex=this.imageList.Count;

				DownloadManager.Image[] imgs=channel.getItem(itemList[i]).getImages();
				for(int k=0;k<imgs.Length;k++)
				{
					this.imageList.Add(imgs[k]);
					this.cboAvailableImage.Items.Add(channel.getItemTitle(itemList[i])+" - "+(k+1));
				}
			}

			// If the matching item and every item after it have no images, targetIndex equals the
			// count and nothing is selected.
			if(this.cboAvailableImage.Items.Count>targetIndex)
				this.cboAvailableImage.SelectedIndex=targetIndex;

			this.panel1.Paint+=new PaintEventHandler(panel1_Paint);

			Utils.DpiHelper.AdjustAllControls(this);
			this.panel1.Size=new System.Drawing.Size(this.Width, this.Height-this.panel1.Top);
		}

		/// <summary>
		/// Fits the bitmap into the panel and keeps its aspect ratio, drawing from the top-left
		/// corner.
		/// </summary>
		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			if(this.toShow!=null)
			{
				int extendedWidth=this.toShow.Width;
				int extendedHeight=this.toShow.Height;

				//no zoom in here, just zoom out
				if(extendedWidth>this.panel1.Width)
				{
					// On a 240x184 panel, a 480x200 image gives a multiple of 2 and becomes
					// 240x100.
					double multiple=(double)extendedWidth/(double)this.panel1.Width;
					extendedWidth=(int)(extendedWidth/multiple);
					extendedHeight=(int)(extendedHeight/multiple);
				}

				if(extendedHeight>this.panel1.Height)
				{
					double multiple=(double)extendedHeight/(double)this.panel1.Height;
					extendedWidth=(int)(extendedWidth/multiple);
					extendedHeight=(int)(extendedHeight/multiple);
				}
				
				//Let's start zoom in
				if(extendedWidth<this.panel1.Width && extendedHeight<this.panel1.Height)
				{
					if(extendedWidth>extendedHeight)
					{
						// A 100x50 image gives a multiple of 100/240, about 0.417, and becomes
						// 240x120.
						double multiple=(double)extendedWidth/(double)this.panel1.Width;
						extendedWidth=(int)(extendedWidth/multiple);
						extendedHeight=(int)(extendedHeight/multiple);
					}
					else
					{
						double multiple=(double)extendedHeight/(double)this.panel1.Height;
						extendedWidth=(int)(extendedWidth/multiple);
						extendedHeight=(int)(extendedHeight/multiple);
					}
				}
				e.Graphics.DrawImage(this.toShow,new System.Drawing.Rectangle(0,0,extendedWidth,extendedHeight),new System.Drawing.Rectangle(0,0,this.toShow.Width,this.toShow.Height),System.Drawing.GraphicsUnit.Pixel);
			}
		}

		private void cboAvailableImage_SelectedIndexChanged(object sender, EventArgs e)
		{
			Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				int idx=this.cboAvailableImage.SelectedIndex;
				DownloadManager.Image img=(DownloadManager.Image)this.imageList[idx];
				// Any failure, such as a missing or unreadable file, is caught below and clears
				// the preview.
				this.toShow=new System.Drawing.Bitmap(img.getFilePath());
				this.panel1.Invalidate();
			}
			catch
			{
				this.toShow=null;
				this.panel1.Invalidate();
			}
			Cursor.Current = System.Windows.Forms.Cursors.Default;
		}
		
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.lblChannelName = new System.Windows.Forms.Label();
			this.cboAvailableImage = new System.Windows.Forms.ComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Apply";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.MenuItems.Add(this.menuItem4);
			this.menuItem2.MenuItems.Add(this.menuItem3);
			this.menuItem2.Text = "Menu";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// lblChannelName
			// 
			this.lblChannelName.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.lblChannelName.ForeColor = System.Drawing.Color.Navy;
			this.lblChannelName.Location = new System.Drawing.Point(0, 32);
			this.lblChannelName.Size = new System.Drawing.Size(240, 26);
			// 
			// cboAvailableImage
			// 
			this.cboAvailableImage.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.cboAvailableImage.ForeColor = System.Drawing.Color.Navy;
			this.cboAvailableImage.Location = new System.Drawing.Point(0, 61);
			this.cboAvailableImage.Size = new System.Drawing.Size(240, 21);
			// 
			// panel1
			// 
			this.panel1.Location = new System.Drawing.Point(0, 84);
			this.panel1.Size = new System.Drawing.Size(240, 184);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Size = new System.Drawing.Size(240, 32);
			this.label1.Text = "Select the picture you want for your today\'s screen background";
			// 
			// menuItem3
			// 
			this.menuItem3.Text = "Cancel";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Text = "Help";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// SetBackgroundForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.cboAvailableImage);
			this.Controls.Add(this.lblChannelName);
			this.Menu = this.mainMenu1;
			this.Text = "Evvaro";
			this.KeyDown+=new KeyEventHandler(SetBackgroundForm_KeyDown);
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Returns with nothing done when no image is selected, such as when the channel has no
			// images.
			if(this.cboAvailableImage.SelectedIndex<0)
				return;

			if(OpenNETCF.EnvironmentEx.PlatformName.ToLower()=="smartphone")
			{
				Cursor.Current=System.Windows.Forms.Cursors.WaitCursor;

				int idx=this.cboAvailableImage.SelectedIndex;
				DownloadManager.Image img=(DownloadManager.Image)this.imageList[idx];
				// Both home-screen registry values get the same file path.
				RegistryKey hubKey=Registry.CurrentUser.OpenSubKey(@"ControlPanel\Home",true);        
				hubKey.SetValue("BgImage", img.getFilePath());        
				hubKey.SetValue ("CurBgImageName", img.getFilePath());        
				hubKey.Close();       
				// 0xFFFF is HWND_BROADCAST and 0x001A is WM_SETTINGCHANGE, telling all top-level
				// windows that settings changed so the home screen can pick up the new image.
				SendMessage(new IntPtr(65535),0x001A,0,0);        

				Cursor.Current=System.Windows.Forms.Cursors.Default;
				this.Close();
			}
			else
			{
				Cursor.Current=System.Windows.Forms.Cursors.WaitCursor;

				int idx=this.cboAvailableImage.SelectedIndex;
				DownloadManager.Image img=(DownloadManager.Image)this.imageList[idx];
				Utils2003.Background.setImageAsBackground(img.getFilePath());

				Cursor.Current=System.Windows.Forms.Cursors.Default;
				this.Close();
			}
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			
		}

		private void SetBackgroundForm_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Up)
			{
				
			}
			if(e.KeyCode==Keys.Down)
			{
				
			}
			if(e.KeyCode==Keys.Left)
			{
				
			}
			if(e.KeyCode==Keys.Right)
			{
				
			}
			if(e.KeyCode==Keys.Enter)
			{
				
			}
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
        private void menuItem4_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show(LanguageManager.getInstance().getString("SetBackgroundHelp"));
        }
	}
}
