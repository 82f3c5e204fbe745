/*
 * A form that lists the channels in one folder. It lets the user add a channel through a
 * ChannelSelection dialog or remove the selected one, then closes from the first menu item. Folder
 * and channel data come from the FolderController and ChannelController passed to the constructor.
 * After each change fillListView rebuilds the list. The channelIDS list is kept parallel to the
 * list view rows, so a selected row index maps straight to a channel ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Evvaro;

namespace GUILibrary
{
    public class FolderEditor : Form
    {
        #region componenets
        private MenuItem menuItem1;
        private ListView listView1;
        private MainMenu mainMenu1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        #endregion

        /// <summary>
        /// Starts at -1 and is replaced by the constructor before any folder lookup.
        /// </summary>
        int folderID = -1;
        FolderController fCtrl;
        /// <summary>
        /// Entry i holds the channel ID for list view row i. Only fillListView adds to it, together
        /// with the rows.
        /// </summary>
        List<int> channelIDS = new List<int>();
        ChannelController cCtrl;

        /// <summary>
        /// gui for the folder editor
        /// </summary>
        public FolderEditor(int fID, FolderController controller,ChannelController channController)
        {
            // loadMui must run after InitializeComponent because it overwrites the text of the
            // menu items that method creates.
            InitializeComponent();
            loadMui();

            folderID = fID;
            fCtrl = controller;
            cCtrl = channController;

            // The list view is stretched to the form's full size, overriding the size loaded from
            // resources.
            this.listView1.Width = this.Width;
            this.listView1.Height = this.Height;
            // Runs only after folderID and both controllers are set, since fillListView uses all
            // three.
            fillListView();
        }

        /// <summary>
        /// fills the list item
        /// </summary>
        public void fillListView()
        {
            // Both collections are cleared together so row indices and channelIDS stay aligned
            // after every rebuild. A folder with no channels leaves both empty.
            listView1.Items.Clear();
            channelIDS.Clear();
            int[] channelIDs = fCtrl.getFolderChannels(folderID);
            for (int i = 0; i < channelIDs.Length; i++)
            {
                channelIDS.Add(channelIDs[i]);
                ListViewItem item = new ListViewItem(cCtrl.getChannelName(channelIDs[i]));
                listView1.Items.Add(item);
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// wizard generated code
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderEditor));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.listView1 = new System.Windows.Forms.ListView();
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
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.MenuItems.Add(this.menuItem4);
            this.menuItem2.Text = resources.GetString("menuItem2.Text");
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Enabled = ((bool)(resources.GetObject("menuItem3.Enabled")));
            this.menuItem3.Text = resources.GetString("menuItem3.Text");
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Enabled = ((bool)(resources.GetObject("menuItem4.Enabled")));
            this.menuItem4.Text = resources.GetString("menuItem4.Text");
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // listView1
            // 
            this.listView1.Font = ((System.Drawing.Font)(resources.GetObject("listView1.Font")));
            this.listView1.Location = ((System.Drawing.Point)(resources.GetObject("listView1.Location")));
            this.listView1.Size = ((System.Drawing.Size)(resources.GetObject("listView1.Size")));
            this.listView1.View = System.Windows.Forms.View.List;
            this.listView1.Visible = ((bool)(resources.GetObject("listView1.Visible")));
            // 
            // FolderEditor
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.listView1);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");

        }

        /// <summary>
        /// Replaces the default resource texts with strings for the culture returned by
        /// LanguageManager. The form title is included along with the four menu items.
        /// </summary>
        private void loadMui()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderEditor));
            this.menuItem1.Text = resources.GetString("menuItem1.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem2.Text = resources.GetString("menuItem2.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem3.Text = resources.GetString("menuItem3.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem4.Text = resources.GetString("menuItem4.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.Text = resources.GetString("$this.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void menuItem4_Click(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderEditor));
            if (listView1.SelectedIndices.Count > 0)
            {
                // The first selected row's index looks up the channel ID. This works only because
                // channelIDS and the rows share order.
                int chanId = (int)channelIDS[listView1.SelectedIndices[0]];
                fCtrl.removeChannelFromFolder(folderID, chanId);
                fillListView();
            }
            else
            {
                // The message text is localized, but the caption stays the literal "Warning".
                MessageBox.Show(resources.GetString("SelectItem", LanguageManager.getInstance().GetLanguageMui()), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        private void menuItem3_Click(object sender, EventArgs e)
        {
            ChannelSelection selection = new ChannelSelection(fCtrl, cCtrl);
            if (selection.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                int channId = selection.getSelectedChannel();

                // Removing the channel from every folder before adding it here leaves it in this
                // folder only, even if it was already listed here.
                fCtrl.removeChannelFromAllFolders(channId);
                fCtrl.addChannelToFolder(folderID, channId);

                fillListView();

                // The cursor is restored only on the OK path, and the wait cursor is set only on
                // that path as well.
                Cursor.Current = Cursors.Default;
            }
            // The dialog is disposed whether or not the user confirmed.
            selection.Dispose();
        }

        /// <summary>
        /// menuItem2 is the parent of the add and remove items, and its own click does nothing.
        /// </summary>
        private void menuItem2_Click(object sender, EventArgs e)
        {

        }

    }
}
