/*
 * Lets the user browse folders as tiles in an EvvaroExplorer control and pick a channel, returning
 * its id in RequestedChannel with DialogResult Yes. Choosing a folder tile refills the same
 * explorer with that folder's contents instead of opening another form, and key presses on the
 * form are forwarded to the explorer. fillViewWithFolder clears the view, adds folder tiles and
 * then channel tiles, and rebuilds the address bar from the root folder down. The Close menu item
 * returns Cancel and leaves RequestedChannel at -1.
 */
using System;
using System.Drawing;
using Evvaro;
using OpenNETCF.Windows.Forms;
using OpenNETCF.ComponentModel;
using System.Windows.Forms;
using System.Collections;

namespace GUILibrary.Forms
{
    public class ChannelExplorer : System.Windows.Forms.Form
    {
        private MenuItem menuItem1;
        private MainMenu mainMenu1;
        private EvvaroExplorer explorer;
        private ChannelController channelCtrl;
        private FolderController folderCtrl;

        /// <summary>
        /// Holds -1 until a channel tile is chosen; callers read it after a Yes result.
        /// </summary>
        public int RequestedChannel = -1;

        public ChannelExplorer(ChannelController cCtrl, FolderController fCtrl)
        {
            InitializeComponent();
            explorer = new EvvaroExplorer();
            // Sized to the whole form; the Paint handler repeats this so the explorer follows
            // later size changes.
            explorer.Size = new Size(this.Width, this.Height);
            explorer.Location = new Point(0, 0);

            channelCtrl = cCtrl;
            folderCtrl = fCtrl;

            this.ControlBox = false;

            // The root folder is shown before the explorer is added to the form, so it is
            // populated when first displayed.
            fillViewWithFolder(folderCtrl.getRootFolder());

            this.Paint += new PaintEventHandler(ChannelExplorer_Paint);
            this.KeyDown += new KeyEventHandler(ChannelExplorer_KeyDown);
            explorer.folderSelected += new IntDelegate(explorer_folderSelected);
            explorer.ChannelSelected += new IntDelegate(explorer_ChannelSelected);


            this.Controls.Add(explorer);
        }

        void explorer_ChannelSelected(int param)
        {
            this.RequestedChannel = param;
            // Yes, not OK, signals a chosen channel to the caller.
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        void explorer_folderSelected(int param)
        {
            // Navigation stays inside this form: the view is rebuilt for the chosen folder.
            this.fillViewWithFolder(param);
        }

        void ChannelExplorer_KeyDown(object sender, KeyEventArgs e)
        {
            // Forwards every key to the explorer, which handles its own tile navigation.
            explorer.sendKey(e.KeyCode);
        }

        void ChannelExplorer_Paint(object sender, PaintEventArgs e)
        {
            explorer.Size = new Size(this.Width, this.Height);
            explorer.Location = new Point(0, 0);

        }


        /// <summary>
        /// Resets the view, adds one tile per subfolder, then one per channel, and rebuilds the
        /// address bar for folderID; the wait cursor covers the whole rebuild.
        /// </summary>
        private void fillViewWithFolder(int folderID)
        {
            Cursor.Current = Cursors.WaitCursor;
            explorer.resetView();

            int[] subFolder = folderCtrl.getFolderSubFolders(folderID);
            for (int i = 0; i < subFolder.Length; i++)
            {
                // The subtitle counts only the subfolder's direct channels; the final true marks a
                // folder tile, false below marks a channel tile.
                explorer.addTileEntry(folderCtrl.getFolderTitle(subFolder[i]), folderCtrl.getFolderChannels(subFolder[i]).Length.ToString() + " channels", subFolder[i], null, true);

            }

            int[] channel = folderCtrl.getFolderChannels(folderID);
            for (int i = 0; i < channel.Length; i++)
            {
                string path = channelCtrl.getChannelImagePath(channel[i]);
                Image ico = null;
                // An empty image path leaves the tile without an icon.
                if (path.Length > 0) ico = new Bitmap(path);

                explorer.addTileEntry(ChannelManager.getInstance().getChannelName(channel[i]),
                    (ChannelManager.getInstance().getChannel(channel[i]).NbUnreadItem).ToString() + " new items", channel[i], ico, false);
            }
            int[] addr = folderCtrl.getFolderArchitechture(folderID);
            ArrayList addressBarEntries = new ArrayList();
            // The address bar always starts with the root folder, followed by each id
            // getFolderArchitechture returns, in that order.
            addressBarEntries.Add(new AdressBarEntry(folderCtrl.getFolderTitle(folderCtrl.getRootFolder()), folderCtrl.getRootFolder()));
            for (int i = 0; i < addr.Length; i++)
            {
                addressBarEntries.Add(new AdressBarEntry(folderCtrl.getFolderTitle(addr[i]), addr[i]));
            }
            this.explorer.setBarEntries((AdressBarEntry[])addressBarEntries.ToArray(typeof(AdressBarEntry)));

            Cursor.Current = Cursors.Default;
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
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Close";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // ChannelExplorer
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Menu = this.mainMenu1;
            this.Text = "ChannelExplorer";

        }
        #endregion

        private void menuItem1_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
