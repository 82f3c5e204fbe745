/*
 * Builds a form for emailing a feed item to someone, with a recipient box and a comments box. The
 * constructor fills both boxes from the last recipient and comments kept in the send-email
 * settings. It also builds a submenu of addresses from the outbox manager; picking one, or a
 * contact on Windows Mobile 5 or later, fills the recipient. The caller passes the item through
 * setItemInformation. Sending checks the address, queues the email with the current user's details
 * and that item data, stores the recipient and comments as the new recent values, and closes the
 * form.
 */
using System;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using Evvaro;
using Microsoft.WindowsMobile.Forms;

using Microsoft.WindowsMobile.Forms;
using System.Resources;
using System.Drawing;
namespace GUILibrary
{
	public class SendEmail : Form
	{
		private Label lblSend;
		private Label lblItemTitle;
		private Label lblTo;
		private MenuItem mnuSend;
		private MenuItem mnuMenu;
		private OpenNETCF.Windows.Forms.TextBoxEx txtDest;
		private Label lblComments;
		private OpenNETCF.Windows.Forms.TextBoxEx txtComments;
		private MenuItem menuItem5;
		private MenuItem menuItem4;
		private MenuItem mnuCancel;
		
		private string m_stream="";
		private string m_content="";
		private string m_link="";
		private int m_channelID=-1;
		private ConfigManager config;
		private MenuItem mnuRecent;
		/// <summary>
		/// Holds the recent recipient and comments; the constructor reads them and a successful
		/// send overwrites them.
		/// </summary>
		private Evvaro.SendEmailConfig sendEmailConfig;

		private MainMenu mainMenu1;

		/// <summary>
		/// The content and links are kept only in fields, and only the send handler reads them; the
		/// title is also shown on screen and sent from the label's text.
		/// </summary>
		public void setItemInformation(int channelID,string itemtitle,string itemContent,string medialink,string fulllink)
		{
			m_channelID=channelID;
			lblItemTitle.Text=itemtitle;
			m_content=itemContent;
			m_link=fulllink;
			m_stream=medialink;

			txtComments.Invalidate();
		}
		
		public SendEmail()
		{
			this.config=ConfigManager.getInstance();
			
			this.sendEmailConfig=this.config.getSendEmailConfig();
	
			// The controls must exist before loadMui and the DPI adjustment touch them, and before
			// the recent values are written into the text boxes.
			this.InitializeComponent();
			this.loadMui();
			Utils.DpiHelper.AdjustAllControls(this);
	
			this.txtDest.Text=this.sendEmailConfig.RecentRecipient;
			this.txtComments.Text=this.sendEmailConfig.RecentComments;
			
			
			// Each address becomes one submenu entry whose click copies its text into the
			// recipient box.
			string[] availableEmailAddress=OutboxManager.getInstance().getAvailableEmailAdress();
			for(int i=0;i<availableEmailAddress.Length;i++)
			{
				MenuItem itm=new MenuItem();
				itm.Text=availableEmailAddress[i];
				itm.Click+=new EventHandler(itm_Click);
				this.mnuRecent.MenuItems.Add(itm);
			}
		}

		private void itm_Click(object sender, EventArgs e)
		{
			this.txtDest.Text=((MenuItem)sender).Text;
		}
		 		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendEmail));
			this.mainMenu1 = new MainMenu();
			this.mnuSend = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.lblSend = new System.Windows.Forms.Label();
			this.lblItemTitle = new System.Windows.Forms.Label();
			this.lblTo = new System.Windows.Forms.Label();
			this.txtDest = new OpenNETCF.Windows.Forms.TextBoxEx();
			this.lblComments = new System.Windows.Forms.Label();
			this.txtComments = new OpenNETCF.Windows.Forms.TextBoxEx();
			this.mnuRecent = new System.Windows.Forms.MenuItem();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuSend);
			this.mainMenu1.MenuItems.Add(this.mnuMenu);
			// 
			// mnuSend
			// 
			this.mnuSend.Enabled = ((bool)(resources.GetObject("mnuSend.Enabled")));
			this.mnuSend.Text = resources.GetString("mnuSend.Text");
			this.mnuSend.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// mnuMenu
			// 
			this.mnuMenu.Enabled = ((bool)(resources.GetObject("mnuMenu.Enabled")));
			this.mnuMenu.MenuItems.Add(this.menuItem5);
			this.mnuMenu.MenuItems.Add(this.mnuRecent);
			this.mnuMenu.MenuItems.Add(this.menuItem4);
			this.mnuMenu.MenuItems.Add(this.mnuCancel);
			this.mnuMenu.Text = resources.GetString("mnuMenu.Text");
			// 
			// menuItem5
			// 
			this.menuItem5.Enabled = ((bool)(resources.GetObject("menuItem5.Enabled")));
			this.menuItem5.Text = resources.GetString("menuItem5.Text");
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Enabled = ((bool)(resources.GetObject("menuItem4.Enabled")));
			this.menuItem4.Text = resources.GetString("menuItem4.Text");
			// 
			// mnuCancel
			// 
			this.mnuCancel.Enabled = ((bool)(resources.GetObject("mnuCancel.Enabled")));
			this.mnuCancel.Text = resources.GetString("mnuCancel.Text");
			this.mnuCancel.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// lblSend
			// 
			this.lblSend.Font = ((System.Drawing.Font)(resources.GetObject("lblSend.Font")));
			this.lblSend.ForeColor = System.Drawing.Color.Navy;
			this.lblSend.Location = ((System.Drawing.Point)(resources.GetObject("lblSend.Location")));
			this.lblSend.Size = ((System.Drawing.Size)(resources.GetObject("lblSend.Size")));
			this.lblSend.Text = resources.GetString("lblSend.Text");
			this.lblSend.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSend.TextAlign")));
			this.lblSend.Visible = ((bool)(resources.GetObject("lblSend.Visible")));
			// 
			// lblItemTitle
			// 
			this.lblItemTitle.Font = ((System.Drawing.Font)(resources.GetObject("lblItemTitle.Font")));
			this.lblItemTitle.ForeColor = System.Drawing.Color.Navy;
			this.lblItemTitle.Location = ((System.Drawing.Point)(resources.GetObject("lblItemTitle.Location")));
			this.lblItemTitle.Size = ((System.Drawing.Size)(resources.GetObject("lblItemTitle.Size")));
			this.lblItemTitle.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblItemTitle.TextAlign")));
			this.lblItemTitle.Visible = ((bool)(resources.GetObject("lblItemTitle.Visible")));
			// 
			// lblTo
			// 
			this.lblTo.Font = ((System.Drawing.Font)(resources.GetObject("lblTo.Font")));
			this.lblTo.ForeColor = System.Drawing.Color.Navy;
			this.lblTo.Location = ((System.Drawing.Point)(resources.GetObject("lblTo.Location")));
			this.lblTo.Size = ((System.Drawing.Size)(resources.GetObject("lblTo.Size")));
			this.lblTo.Text = resources.GetString("lblTo.Text");
			this.lblTo.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblTo.TextAlign")));
			this.lblTo.Visible = ((bool)(resources.GetObject("lblTo.Visible")));
			// 
			// txtDest
			// 
			this.txtDest.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtDest.Font = ((System.Drawing.Font)(resources.GetObject("txtDest.Font")));
			this.txtDest.ForeColor = System.Drawing.Color.Navy;
			this.txtDest.Location = ((System.Drawing.Point)(resources.GetObject("txtDest.Location")));
			this.txtDest.MaxLength = ((int)(resources.GetObject("txtDest.MaxLength")));
			this.txtDest.Multiline = ((bool)(resources.GetObject("txtDest.Multiline")));
			this.txtDest.Name = "txtDest";
			this.txtDest.PasswordChar = ((char)(resources.GetObject("txtDest.PasswordChar")));
			this.txtDest.Size = ((System.Drawing.Size)(resources.GetObject("txtDest.Size")));
			this.txtDest.Tag = null;
			this.txtDest.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtDest.TextAlign")));
			this.txtDest.Visible = ((bool)(resources.GetObject("txtDest.Visible")));
			this.txtDest.WordWrap = ((bool)(resources.GetObject("txtDest.WordWrap")));
			// 
			// lblComments
			// 
			this.lblComments.Font = ((System.Drawing.Font)(resources.GetObject("lblComments.Font")));
			this.lblComments.ForeColor = System.Drawing.Color.Navy;
			this.lblComments.Location = ((System.Drawing.Point)(resources.GetObject("lblComments.Location")));
			this.lblComments.Size = ((System.Drawing.Size)(resources.GetObject("lblComments.Size")));
			this.lblComments.Text = resources.GetString("lblComments.Text");
			this.lblComments.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblComments.TextAlign")));
			this.lblComments.Visible = ((bool)(resources.GetObject("lblComments.Visible")));
			// 
			// txtComments
			// 
			this.txtComments.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtComments.Font = ((System.Drawing.Font)(resources.GetObject("txtComments.Font")));
			this.txtComments.ForeColor = System.Drawing.Color.Navy;
			this.txtComments.Location = ((System.Drawing.Point)(resources.GetObject("txtComments.Location")));
			this.txtComments.MaxLength = ((int)(resources.GetObject("txtComments.MaxLength")));
			this.txtComments.Multiline = ((bool)(resources.GetObject("txtComments.Multiline")));
			this.txtComments.Name = "txtComments";
			this.txtComments.PasswordChar = ((char)(resources.GetObject("txtComments.PasswordChar")));
			this.txtComments.Size = ((System.Drawing.Size)(resources.GetObject("txtComments.Size")));
			this.txtComments.Tag = null;
			this.txtComments.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtComments.TextAlign")));
			this.txtComments.Visible = ((bool)(resources.GetObject("txtComments.Visible")));
			this.txtComments.WordWrap = ((bool)(resources.GetObject("txtComments.WordWrap")));
			// 
			// mnuRecent
			// 
			this.mnuRecent.Enabled = ((bool)(resources.GetObject("mnuRecent.Enabled")));
			this.mnuRecent.Text = resources.GetString("mnuRecent.Text");
			// 
			// SendEmail
			// 
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.lblSend);
			this.Controls.Add(this.lblItemTitle);
			this.Controls.Add(this.lblTo);
			this.Controls.Add(this.txtDest);
			this.Controls.Add(this.lblComments);
			this.Controls.Add(this.txtComments);
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Menu = this.mainMenu1;
			this.Text = resources.GetString("$this.Text");

		}
		
		/// <summary>
		/// Re-reads the visible captions from the resources in the language the language manager
		/// reports, replacing the default texts InitializeComponent set.
		/// </summary>
		private void loadMui()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendEmail));
			this.mnuSend.Text=(string)resources.GetString("mnuSend.Text",LanguageManager.getInstance().GetLanguageMui());
			this.mnuMenu.Text=(string)resources.GetString("mnuMenu.Text",LanguageManager.getInstance().GetLanguageMui());
			this.menuItem5.Text=(string)resources.GetString("menuItem5.Text",LanguageManager.getInstance().GetLanguageMui());		
			this.mnuCancel.Text=(string)resources.GetString("mnuCancel.Text",LanguageManager.getInstance().GetLanguageMui());
			this.lblTo.Text=(string)resources.GetString("lblTo.Text",LanguageManager.getInstance().GetLanguageMui());							
			this.lblSend.Text=(string)resources.GetString("lblSend.Text",LanguageManager.getInstance().GetLanguageMui());
			this.lblComments.Text=(string)resources.GetString("lblComments.Text",LanguageManager.getInstance().GetLanguageMui());
			this.Text=(string)resources.GetString("$this.Text",LanguageManager.getInstance().GetLanguageMui());
		}
		
		private void menuItem1_Click(object sender, EventArgs e)
		{
            
			//Send notification
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendEmail));

			if (this.txtDest.Text.IndexOf("@")!=-1 && this.txtDest.Text.IndexOf(".")!=-1 && this.txtDest.Text.IndexOf("@")<this.txtDest.Text.LastIndexOf("."))
			{
				Cursor.Current=Cursors.WaitCursor;					
				OutboxManager.getInstance().addEmail(lblItemTitle.Text,UserManager.getInstance().Username,UserManager.getInstance().UserID,UserManager.getInstance().Email,m_channelID,m_link,m_stream,this.txtComments.Text,this.txtDest.Text,m_content);
				
				// The recent values are updated only after addEmail returns, so an invalid address
				// leaves them unchanged.
				this.sendEmailConfig.RecentRecipient=this.txtDest.Text;
				this.sendEmailConfig.RecentComments=this.txtComments.Text;
                
				Cursor.Current=Cursors.Default;
				this.Close();
				
			}
			else
			{
				System.Windows.Forms.MessageBox.Show(LanguageManager.getInstance().getString("InvalidEmail"));
			}
		}

		private void menuItem3_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void menuItem5_Click(object sender, EventArgs e)
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendEmail));
			try
			{
				// The contact picker is used only on OS major version 5 or later; older systems
				// get a message instead.
				if(OpenNETCF.EnvironmentEx.OSVersion.Version.Major >= 5)
				{
					Microsoft.WindowsMobile.Forms.ChooseContactDialog cc=new Microsoft.WindowsMobile.Forms.ChooseContactDialog();
					cc.ChooseContactOnly=true;
					if(cc.ShowDialog()==System.Windows.Forms.DialogResult.OK)
					{
						this.txtDest.Text=cc.SelectedContact.Email1Address;
					}
				}
				else
				{
					MessageBox.Show((string)resources.GetString("WM5Only",LanguageManager.getInstance().GetLanguageMui()));	
				}
			}
			catch
			{
				MessageBox.Show((string)resources.GetString("ErrorContact",LanguageManager.getInstance().GetLanguageMui()),"Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}	
	}
}
