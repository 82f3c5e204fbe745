/*
 * Shows a checkable list of suggested channels read from a remote feed and turns the user's ticks
 * into lists of channel IDs to subscribe and to unsubscribe. The constructor fills the list. It
 * ticks entries whose ID is in the already-subscribed list or in the incoming to-subscribe list,
 * then empties the to-subscribe and to-unsubscribe lists. Those ArrayLists are the caller's own
 * objects, held by reference. When the second menu item is pressed, menuItem2_Click refills them
 * from the ticks and closes with OK, so the caller reads the result from the same lists after the
 * dialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using Evvaro;
using Microsoft.WindowsCE.Forms;

namespace GUILibrary
{
	//---------------------------------------------------------
	//  FuwSuggestion
	//---------------------------------------------------------
	public class FuwSuggestion : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.ListView lstSuggestion;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Font smallBackFont = new Font(FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Regular);
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private SolidBrush backBrush = new SolidBrush(Color.White);
        /// <summary>
        /// Caller-owned lists of channel IDs; IDs are compared through ToString, so an int and a
        /// string holding the same digits match.
        /// </summary>
        private ArrayList ChannelIdToSubscribe;
        private ArrayList ChannelIdAlreadySubscribe;
        private ArrayList ChannelIdToUnsubscribe;

        public FuwSuggestion(ArrayList prmChannelIdToSubscribe, ArrayList prmChannelIdAlreadySubscribe, ArrayList prmChannelIdToUnsubscribe)
		{
			//
			// Required for Windows Form Designer support
			//
            ComponentResourceManager resManager = new ComponentResourceManager(typeof(FuwSuggestion));
			InitializeComponent();
		    loadMui();
			
            ChannelIdToSubscribe = prmChannelIdToSubscribe;
            ChannelIdToUnsubscribe = prmChannelIdToUnsubscribe;
            ChannelIdAlreadySubscribe = prmChannelIdAlreadySubscribe;

            // A null to-subscribe list is replaced by an empty one so the pre-tick pass and
            // menuItem2_Click can work on it.
            if (ChannelIdToSubscribe == null)
                ChannelIdToSubscribe = new ArrayList();

            // Unsubscribe IDs are rebuilt from scratch in menuItem2_Click, so any old contents are
            // dropped now.
            ChannelIdToUnsubscribe.Clear();

            try
            {
                Evvaro.FeedReader rssDoc = Evvaro.FeedReader.getRSS(Evvaro.WebServiceManager.getServerUrl("http://feeds.example/nomadwebws/proposed.aspx?adult=false&pageNum=1"), 50, true);
                // A null feed is treated as no connection: the message is shown and the list stays
                // empty.
                if (rssDoc != null)
                {
                    for (int i = 0; i < rssDoc.itemArray.Length; i++)
                    {
                        // Only items whose link contains "/channel/" become rows; the rest of the
                        // feed is skipped.
                        if (rssDoc.itemArray[i].Link.IndexOf("/channel/") != -1)
                        {
                            ListViewItem itmNode = new ListViewItem(rssDoc.itemArray[i].Title.ToString());

                            // The second column holds the text after "/channel/", which is 9
                            // characters long: a link ending in "/channel/123" gives the ID "123".
                            itmNode.SubItems.Add(rssDoc.itemArray[i].Link.Substring(rssDoc.itemArray[i].Link.IndexOf("/channel/") + 9));
                            lstSuggestion.Items.Add(itmNode);

                            // Pre-ticks the row when its ID is already subscribed; the break stops
                            // at the first match.
                            for (int j = 0; j < prmChannelIdAlreadySubscribe.Count; j++)
                            {
                                if(prmChannelIdAlreadySubscribe[j].ToString() == itmNode.SubItems[1].Text)
                                {
                                    itmNode.Checked = true;
                                    break;
                                }                                
                            }
                        }
                    }
                }
                else
                {
					// The default cursor is shown while the message box is up, and the wait cursor
					// is put back afterwards.
					Cursor.Current = Cursors.Default;
                    MessageBox.Show(resManager.GetString("NoInternet", LanguageManager.getInstance().GetLanguageMui()), "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
					Cursor.Current = Cursors.WaitCursor;
                }
            }
            catch (Exception error)
            {
                // Any error while fetching or reading the feed is reported, and the form still
                // opens with whatever rows were added before it.
                MessageBox.Show("Error :\r\n" + error.Message);
            }

            try
            {
                // This pass also ticks rows listed in the incoming to-subscribe list. It then
                // clears that list so menuItem2_Click can refill it from the final ticks without
                // repeating IDs.
                if (ChannelIdToSubscribe.Count > 0)
                {
                    for (int i = 0; i < ChannelIdToSubscribe.Count; i++)
                    {
                        for (int j = 0; j < lstSuggestion.Items.Count; j++)
                        {
                            if (lstSuggestion.Items[j].SubItems[1].Text == ChannelIdToSubscribe[i].ToString())
                            {
                                lstSuggestion.Items[j].Checked = true;
                                break;
                            }
                        }
                    }
                    ChannelIdToSubscribe.Clear();
                }
            }
            catch (Exception error)
            {
                MessageBox.Show("Error :\r\n" + error.Message);
            }

            // Controls are scaled for screen DPI before the list is stretched, so the sizes below
            // start from the adjusted layout.
            Utils.DpiHelper.AdjustAllControls(this);
            Paint += new PaintEventHandler(FuwSuggestion_Paint);

            // The list fills the form less 8 pixels of width and a 4 pixel bottom margin; column 0
            // takes the whole list width, pushing the ID column past the visible area.
            lstSuggestion.Size = new Size(Size.Width - 8, Size.Height - lstSuggestion.Top - 4);
            lstSuggestion.Columns[0].Width = lstSuggestion.Width;
        }

        /// <summary>
        /// Stretches the shared background over the whole form and writes the localized title in
        /// white at (5,5). It also re-fits the list whenever its width no longer matches the form,
        /// for example after a resize.
        /// </summary>
        private void FuwSuggestion_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            ComponentResourceManager resManager = new ComponentResourceManager(typeof(FuwSuggestion));

            e.Graphics.DrawImage(Eula.getFuwBackground(),
                new Rectangle(0, 0, this.Width, this.Height),
                new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height),
                GraphicsUnit.Pixel);

            e.Graphics.DrawString(resManager.GetString("Title", LanguageManager.getInstance().GetLanguageMui()), smallBackFont, backBrush, 5, 5);

            if (lstSuggestion.Width != Size.Width - 8)
            {
                lstSuggestion.Size = new Size(Size.Width - 8, Size.Height - lstSuggestion.Top - 4);
                lstSuggestion.Columns[0].Width = lstSuggestion.Width;
            }
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Form designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FuwSuggestion));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.lstSuggestion = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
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
            // lstSuggestion
            // 
            this.lstSuggestion.CheckBoxes = true;
            this.lstSuggestion.Columns.Add(this.columnHeader1);
            this.lstSuggestion.Columns.Add(this.columnHeader2);
            this.lstSuggestion.Font = ((System.Drawing.Font)(resources.GetObject("lstSuggestion.Font")));
            this.lstSuggestion.ForeColor = System.Drawing.Color.Navy;
            this.lstSuggestion.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstSuggestion.Location = ((System.Drawing.Point)(resources.GetObject("lstSuggestion.Location")));
            this.lstSuggestion.Size = ((System.Drawing.Size)(resources.GetObject("lstSuggestion.Size")));
            this.lstSuggestion.View = System.Windows.Forms.View.Details;
            this.lstSuggestion.Visible = ((bool)(resources.GetObject("lstSuggestion.Visible")));
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = resources.GetString("columnHeader1.Text");
            this.columnHeader1.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeader1.TextAlign")));
            this.columnHeader1.Width = ((int)(resources.GetObject("columnHeader1.Width")));
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = resources.GetString("columnHeader2.Text");
            this.columnHeader2.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeader2.TextAlign")));
            this.columnHeader2.Width = ((int)(resources.GetObject("columnHeader2.Width")));
            // 
            // FuwSuggestion
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.lstSuggestion);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ForeColor = System.Drawing.Color.Black;
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");
        }
        #endregion

        /// <summary>
        /// Replaces the designer texts with the strings for the language LanguageManager reports;
        /// the constructor calls it right after InitializeComponent, so the controls already exist.
        /// </summary>
        private void loadMui()
        {
            ComponentResourceManager resManager = new ComponentResourceManager(typeof(FuwSuggestion));

            menuItem1.Text = resManager.GetString("menuItem1.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem2.Text = resManager.GetString("menuItem2.Text", LanguageManager.getInstance().GetLanguageMui());
            columnHeader1.Text = resManager.GetString("columnHeader1.Text", LanguageManager.getInstance().GetLanguageMui());
            columnHeader2.Text = resManager.GetString("columnHeader2.Text", LanguageManager.getInstance().GetLanguageMui());
            this.Text = resManager.GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());
        }

        /// <summary>
        /// Appends the ID of every ticked row, parsed as int, to the to-subscribe list. Each
        /// unticked row whose ID is in the already-subscribed list goes to the to-unsubscribe list.
        /// Example: if already-subscribed holds 42 and row "42" is unticked, 42 goes to
        /// unsubscribe; if row "7" is ticked, 7 goes to subscribe even when it was already
        /// subscribed.
        /// </summary>
        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            for (int i = 0; i < lstSuggestion.Items.Count; i++)
            {
                if (lstSuggestion.Items[i].Checked)
                    ChannelIdToSubscribe.Add(int.Parse(lstSuggestion.Items[i].SubItems[1].Text));
            }

            for (int i = 0; i < lstSuggestion.Items.Count; i++)
            {
                if (!lstSuggestion.Items[i].Checked)
                {
                    for (int j = 0; j < ChannelIdAlreadySubscribe.Count; j++)
                    {
                        if (lstSuggestion.Items[i].SubItems[1].Text == ChannelIdAlreadySubscribe[j].ToString())
                        {
                            ChannelIdToUnsubscribe.Add(int.Parse(lstSuggestion.Items[i].SubItems[1].Text));
                            break;
                        }
                    }                    
                }
            }

			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Cancel leaves the to-subscribe and to-unsubscribe lists as the constructor left them,
		/// which is empty.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
