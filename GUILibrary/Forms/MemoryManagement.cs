/*
 * Lists the channels returned by ChannelController with their size in KB, and lets the user pick
 * one and open its settings. The constructor builds an 18-pixel title strip with a ScrollablePane
 * below it, then populateChannels stacks one ManageChannelControl per returned entry in the pane.
 * Clicking or focusing a row stores it in selectedChannel and marks it; losing focus only unmarks
 * it. Modify channel settings opens ChannelSettings as a modal dialog for the stored channel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Evvaro;

namespace GUILibrary.Forms {
	/// <summary>
	/// Summary description for MemoryManagement.
	/// </summary>
	public class MemoryManagement : System.Windows.Forms.Form {
        private MainMenu bottomMenu;
        private MenuItem menuItemDone;
        private MenuItem menuItemMenu;
        private MenuItem menuItemDeleteAllItems;
        private MenuItem menuItemDeleteChannel;
        private MenuItem menuItemModifySettings;

        private ChannelController channelCtrl;
		/// <summary>
		/// The row last clicked or focused. It is null until the user picks one and is not cleared
		/// when focus leaves the row.
		/// </summary>
		private ManageChannelControl selectedChannel;
        private GUILibrary.Controls.ScrollablePane scrollableArea;
        private Label title;

		public MemoryManagement(ChannelController channelController) {
            // The wait cursor stays on while the rows are built and is reset at the end of the
            // constructor.
            Cursor.Current = Cursors.WaitCursor;

            this.bottomMenu = new MainMenu();
            this.menuItemDone = new MenuItem();
            this.menuItemMenu = new MenuItem();
            this.menuItemDeleteAllItems = new MenuItem();
            this.menuItemDeleteChannel = new MenuItem();
            this.menuItemModifySettings = new MenuItem();
            this.scrollableArea = new GUILibrary.Controls.ScrollablePane();
            this.title = new Label();
            
            this.selectedChannel = null;
			this.channelCtrl = channelController;


            // *** Apply labels ***

            // Form
            this.Text = "Evvaro";
            // Items
            this.title.Text = "Memory management";
            this.title.Font = new Font("Segoe Condensed", 9F, FontStyle.Regular);

            // Menu
            this.menuItemDone.Text = "Close";
            this.menuItemMenu.Text = "Menu";
            this.menuItemDeleteAllItems.Text = "Delete all items";
            this.menuItemDeleteChannel.Text = "Delete channel";
            this.menuItemModifySettings.Text = "Modify channel settings";


            // *** Apply components configuration ***

            // Items
            this.title.BackColor = Color.LightSteelBlue;
            this.title.ForeColor = Color.Black;

            // Menu
            this.menuItemDone.Click += new EventHandler(this.menuItemDone_Click);
            this.menuItemDeleteAllItems.Click += new EventHandler(this.menuItemDeleteAllItems_Click);
            this.menuItemDeleteChannel.Click += new EventHandler(this.menuItemDeleteChannel_Click);
            this.menuItemModifySettings.Click += new EventHandler(this.menuItemModifySettings_Click);


            // *** Apply all components ***

            // Menu
            this.bottomMenu.MenuItems.Add(this.menuItemDone);
            this.bottomMenu.MenuItems.Add(this.menuItemMenu);
            this.menuItemMenu.MenuItems.Add(this.menuItemDeleteAllItems);
            this.menuItemMenu.MenuItems.Add(this.menuItemDeleteChannel);
            this.menuItemMenu.MenuItems.Add(this.menuItemModifySettings);

            // Final layouting
            this.Menu = this.bottomMenu;
            this.Controls.Add(this.title);
            this.Controls.Add(this.scrollableArea);

            // *** Set components dimension ***

            // Items
            this.title.Location = new Point(0, this.ClientRectangle.Left);
            // The title strip takes the top 18 pixels of the form's width.
            this.title.Size = new Size(this.Size.Width, 18);

            // ChannelItemList
            this.scrollableArea.Location = new Point(0, 18);
            this.scrollableArea.Size = new Size(this.Size.Width, this.Size.Height-18);

            // Functions
            this.populateChannels();

            GUILibrary.Controls.ScrollablePane.SwitchToScrollable(this);
            Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Populate the ChannelItemList
		/// </summary>
		private void populateChannels() {
            // Rows are stacked 40 pixels apart; three channels land at y 0, 40 and 80.
            Point nextItemLocation = new System.Drawing.Point(0, 0);

            DateTime dtStart = DateTime.Now;
            // Each returned entry becomes one row. An empty array leaves the pane with no rows.
            Evvaro.ChannelMemoryInfo[] channelMemoryInfos = this.channelCtrl.getChannelMemoryInfos(true);
            DateTime dtEnd = DateTime.Now;

            foreach (Evvaro.ChannelMemoryInfo cmi in channelMemoryInfos) {
                // Each row is given the channel's id, name and size in KB.
                ManageChannelControl newControl = new ManageChannelControl(cmi.id, cmi.name, cmi.sizeInKB);

                newControl.Size = new System.Drawing.Size(this.scrollableArea.getContentPaneSize().Width, 40);
                newControl.Location = nextItemLocation;
                newControl.Visible = true;

                // Click and GotFocus share one handler, so tapping a row or moving focus onto it
                // both select it.
                newControl.Click += new EventHandler(this.channelControl_Click);
                newControl.GotFocus += new EventHandler(this.channelControl_Click);
                newControl.LostFocus += new EventHandler(this.channelControl_LostFocus);
                this.scrollableArea.addControlToContentPane(newControl);

                nextItemLocation = new Point(0, nextItemLocation.Y + 40);
            }

            dtStart = DateTime.Now;
            // Called once, after every row has been added to the pane.
            scrollableArea.pack();
            dtEnd = DateTime.Now;

            Console.Write("Done");
        }

	
		private int[] getChannelList() {
            return this.channelCtrl.getChannelIdList();
		}

		private int[] sortChannelList(int[] list) {
			return list;
		}
	
	

		public void menuItemDone_Click(object sender, System.EventArgs e) {
			this.Close();
		}

		public void menuItemDeleteAllItems_Click(object sender, System.EventArgs e) {

		}
		public void menuItemDeleteChannel_Click(object sender, System.EventArgs e) {

		}
		/// <summary>
		/// Requires a prior selection. The wait cursor set here is reset at the end of the
		/// ChannelSettings constructor, and the dialog is disposed once ShowDialog returns.
		/// </summary>
		public void menuItemModifySettings_Click(object sender, System.EventArgs e) {
            
            if (this.selectedChannel == null) {
                MessageBox.Show("Please select a channel", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            else {
                Cursor.Current = Cursors.WaitCursor;
                // Opens the channel kept in selectedChannel, which may be a row that has since
                // lost focus.
                Forms.ChannelSettings channelSettings = new ChannelSettings(this.selectedChannel.getChannelId());
                channelSettings.ShowDialog();
                channelSettings.Dispose();
            }
		}


		/// <summary>
		/// The sender is cast to ManageChannelControl because only rows are wired to this handler.
		/// The previously marked row is unmarked by its own LostFocus handler, not here.
		/// </summary>
		public void channelControl_Click(object sender, System.EventArgs e) {
			ManageChannelControl control = (ManageChannelControl) sender;
			control.setSelected();
			this.selectedChannel = control;
		}
		
		/// <summary>
		/// Only the row's look changes; selectedChannel keeps pointing at this row.
		/// </summary>
		public void channelControl_LostFocus(object sender, System.EventArgs e) {
			ManageChannelControl control = (ManageChannelControl) sender;
			control.setUnselected();
		}

		private void channelControl_rightClick() {

		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Sets a 176 by 200 client area, removes the caption's close box and routes key presses to
		/// MemoryManagement_KeyDown.
		/// </summary>
		private void InitializeComponent()
		{ 
            this.ClientSize = new System.Drawing.Size(176, 200);
            this.ControlBox = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MemoryManagement_KeyDown);
            
		}
		#endregion

		private void MemoryManagement_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if(e.KeyCode == Keys.F1) {
			
			}
			else if(e.KeyCode == Keys.F2) {
				
			}
			else if (e.KeyCode == Keys.Up) {
				
			}
			else if (e.KeyCode == Keys.Down) {
				
			}
			else if(e.KeyCode == Keys.Left) {
				
			}
			else if(e.KeyCode == Keys.Right) {
				
			}
			else if(e.KeyCode == Keys.Enter) {	
				
			}
			else if(e.KeyCode == Keys.D1) {		

			}
			else if(e.KeyCode == Keys.D2) {

			}
			else if(e.KeyCode == Keys.D3) {

			}
			else if(e.KeyCode == Keys.D4) {
			}
			else if(e.KeyCode == Keys.D5) {
			}
			else if(e.KeyCode == Keys.D6) {
			}
			else if(e.KeyCode == Keys.D7) {
			}
			else if(e.KeyCode == Keys.D8) {
			}
			else if(e.KeyCode == Keys.D9) {
			}
			else if(e.KeyCode == Keys.F8) {
			}
			else if(e.KeyCode == Keys.D0) {
			}
			else if(e.KeyCode == Keys.F9) {
			}
		}
	}
}
