/*
 * Builds a tree of folders from FolderController and lets the user change the folder structure
 * through menu commands. refreshTreeView asks the controller for the root folder, and fillNode
 * recurses through subfolders, storing each folder ID in its node's Tag. The menu handlers read
 * that Tag from the selected node, call the controller or open a dialog (CreateNewFolder,
 * RenameFolder, FolderEditor), and rebuild the tree when folders change. The constructor's order
 * matters: controls are created, their texts are replaced for the current language, and only after
 * the controllers are stored is the tree filled. Closing through mnuClose hands every channel ID
 * to AddNonReferencedChannelsToRoot and returns DialogResult.OK to the caller.
 */
using System;
using System.Text;
using OpenNETCF.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Windows.Forms;
using Evvaro;

namespace GUILibrary
{
    /// <summary>
    /// Modal window showing the folder hierarchy as a tree. Menu commands refresh it, create a
    /// subfolder, rename a folder, or open the channel editor for a folder.
    /// </summary>
    public class FolderManager : Form
    {
        #region componenets
        private TreeView tViewFolder;
        private MenuItem mnuClose;
        private MainMenu mainMenu1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private MenuItem menuItem1;
        private MenuItem menuItem6;
        private MenuItem menuItem7;
        private MenuItem menuItem8;
        #endregion

        /// <summary>
        /// Supplies the folder IDs, titles and subfolder lists behind every tree node, and carries
        /// out creating and renaming folders.
        /// </summary>
        FolderController fCtrl;
        /// <summary>
        /// Only used to read the full channel ID list on close and to pass on to FolderEditor.
        /// </summary>
        ChannelController cCtrl;

        /// <summary>
        /// the gui for the folder Manager
        /// </summary>
        public FolderManager(FolderController controller,ChannelController channelCtrl)
        {
            // loadMui writes to the menu items created here, so it must run after
            // InitializeComponent or it would hit null fields.
            InitializeComponent();
            loadMui();

            // Both controllers are stored before refreshTreeView, which calls fCtrl straight away;
            // storing them later would fail with a null reference.
            fCtrl = controller;
            cCtrl = channelCtrl;
            // The tree fills the whole client area.
            this.tViewFolder.Size = this.ClientSize;
            this.refreshTreeView();
        }

        /// <summary>
        /// refresh the tree view
        /// </summary>
        private void refreshTreeView()
        {
            // Each refresh rebuilds the whole tree from the root folder and expands every node.
            // Any selection is lost.
            this.tViewFolder.Nodes.Clear();
            // The tree always has exactly one top-level node, the root folder returned here.
            int rootFolder = fCtrl.getRootFolder();
            TreeNode node = new TreeNode();
            // fillNode fills the node it is given and returns that same instance, so this
            // assignment leaves node unchanged.
            node=fillNode(node, rootFolder);
            this.tViewFolder.Nodes.Add(node);
            this.tViewFolder.ExpandAll();
        }
        
        /// <summary>
        /// helper to fill the treenodes
        /// </summary>
        private TreeNode fillNode(TreeNode node, int folderID)
        {
            // Only folders become nodes; channels are not shown in this tree.
            node.Text = fCtrl.getFolderTitle(folderID);
            // Tag holds the folder ID as a boxed int, which the menu handlers unbox with (int) to
            // act on the selected folder.
            node.Tag = folderID;
            // Recurses depth first into each subfolder. Expects the subfolder links to form a tree
            // without cycles.
            int[] subFolderIDS = fCtrl.getFolderSubFolders(folderID);
            // Worked example: if root 1 has subfolders {2, 3} and folder 2 has {4}, the result is
            // 1 with children 2 and 3, and 2 has child 4. An empty array leaves the node as a
            // leaf.
            for (int i = 0; i < subFolderIDS.Length; i++)
            {
                TreeNode subNode = new TreeNode();
                subNode = fillNode(subNode, subFolderIDS[i]);
                node.Nodes.Add(subNode);
            }
            return node;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderManager));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuClose = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.tViewFolder = new System.Windows.Forms.TreeView();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuClose);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // mnuClose
            // 
            this.mnuClose.Enabled = ((bool)(resources.GetObject("mnuClose.Enabled")));
            this.mnuClose.Text = resources.GetString("mnuClose.Text");
            this.mnuClose.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.MenuItems.Add(this.menuItem6);
            this.menuItem2.MenuItems.Add(this.menuItem7);
            this.menuItem2.MenuItems.Add(this.menuItem4);
            this.menuItem2.MenuItems.Add(this.menuItem8);
            this.menuItem2.Text = resources.GetString("menuItem2.Text");
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Enabled = ((bool)(resources.GetObject("menuItem3.Enabled")));
            this.menuItem3.Text = resources.GetString("menuItem3.Text");
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Enabled = ((bool)(resources.GetObject("menuItem6.Enabled")));
            this.menuItem6.Text = resources.GetString("menuItem6.Text");
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Enabled = ((bool)(resources.GetObject("menuItem7.Enabled")));
            this.menuItem7.Text = resources.GetString("menuItem7.Text");
            this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click_1);
            // 
            // menuItem4
            // 
            this.menuItem4.Enabled = ((bool)(resources.GetObject("menuItem4.Enabled")));
            this.menuItem4.Text = resources.GetString("menuItem4.Text");
            // 
            // menuItem8
            // 
            this.menuItem8.Enabled = ((bool)(resources.GetObject("menuItem8.Enabled")));
            this.menuItem8.Text = resources.GetString("menuItem8.Text");
            this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
            // 
            // tViewFolder
            // 
            this.tViewFolder.Font = ((System.Drawing.Font)(resources.GetObject("tViewFolder.Font")));
            this.tViewFolder.ImageIndex = ((int)(resources.GetObject("tViewFolder.ImageIndex")));
            this.tViewFolder.Indent = ((int)(resources.GetObject("tViewFolder.Indent")));
            this.tViewFolder.Location = ((System.Drawing.Point)(resources.GetObject("tViewFolder.Location")));
            this.tViewFolder.SelectedImageIndex = ((int)(resources.GetObject("tViewFolder.SelectedImageIndex")));
            this.tViewFolder.Size = ((System.Drawing.Size)(resources.GetObject("tViewFolder.Size")));
            this.tViewFolder.Visible = ((bool)(resources.GetObject("tViewFolder.Visible")));
            // 
            // menuItem1
            // 
            this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
            this.menuItem1.Text = resources.GetString("menuItem1.Text");
            // 
            // FolderManager
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.tViewFolder);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FolderManager_KeyDown);

        }

        private void loadMui()
        {
            // The two-argument GetString looks up the entry for the culture returned by
            // LanguageManager, and ResourceManager falls back to the neutral resources when that
            // culture has no entry.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderManager));
            // Replaces the default menu texts with those for the language chosen in
            // LanguageManager.
            this.mnuClose.Text = resources.GetString("mnuClose.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());

            this.menuItem2.Text = resources.GetString("menuItem2.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem3.Text = resources.GetString("menuItem3.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem6.Text = resources.GetString("menuItem6.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem7.Text = resources.GetString("menuItem7.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem4.Text = resources.GetString("menuItem4.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem8.Text = resources.GetString("menuItem8.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem1.Text = resources.GetString("menuItem1.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());

            // The window title is localized the same way as the menu texts.
            this.Text = resources.GetString("$this.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }

        private void FolderManager_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
            }
            if (e.KeyCode == Keys.F2)
            {
            }
            if (e.KeyCode == Keys.Up)
            {
            }
            if (e.KeyCode == Keys.Down)
            {
            }
            if (e.KeyCode == Keys.Left)
            {
            }
            if (e.KeyCode == Keys.Right)
            {
            }
            if (e.KeyCode == Keys.Enter)
            {
            }
            if (e.KeyCode == Keys.D1)
            {

            }
            if (e.KeyCode == Keys.D2)
            {
            }
            if (e.KeyCode == Keys.D3)
            {
            }
            if (e.KeyCode == Keys.D4)
            {
            }
            if (e.KeyCode == Keys.D5)
            {
            }
            if (e.KeyCode == Keys.D6)
            {
            }
            if (e.KeyCode == Keys.D7)
            {
            }
            if (e.KeyCode == Keys.D8)
            {
            }
            if (e.KeyCode == Keys.D9)
            {
            }
            if (e.KeyCode == Keys.F8)
            {
            }
            if (e.KeyCode == Keys.D0)
            {
            }
            if (e.KeyCode == Keys.F9)
            {
            }
        }

        /// <summary>
        /// Wired to mnuClose. Before closing, it passes the full channel ID list to
        /// AddNonReferencedChannelsToRoot, and the caller then receives DialogResult.OK.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // The controller receives every channel ID known to cCtrl; which of them end up in the
            // root folder is decided inside AddNonReferencedChannelsToRoot.
            fCtrl.AddNonReferencedChannelsToRoot(cCtrl.getChannelIdList());
            Cursor.Current = Cursors.Default;
            // Setting DialogResult before Close makes the caller's ShowDialog return OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void menuItem5_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the tree from the controller, picking up changes made elsewhere.
        /// </summary>
        private void menuItem3_Click(object sender, EventArgs e)
        {
            this.refreshTreeView();
        }

        private void menuItem6_Click(object sender, EventArgs e)
        {
            // The resource manager is only needed for the warning text in the else branch.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderManager));
            // A parent folder must be selected. Otherwise only a warning is shown.
            if (this.tViewFolder.SelectedNode != null)
            {
                // The folder name is read through getFinalText only when the dialog returns OK; a
                // cancel creates nothing.
                CreateNewFolder cnf = new CreateNewFolder();
                if (cnf.ShowDialog() == DialogResult.OK)
                {
                    // The Tag is read after the dialog returns OK, so the new folder goes under
                    // the node selected at that moment.
                    int FIDSelected = (int)this.tViewFolder.SelectedNode.Tag;
                    // The new folder goes under the selected parent. The following rebuild clears
                    // the tree, so the selection is lost.
                    fCtrl.createFolder(FIDSelected, cnf.getFinalText());
                    refreshTreeView();
                }
                // Forms shown with ShowDialog are not disposed on close, so the dialog is disposed
                // here after both OK and cancel.
                cnf.Dispose();
            }
            else
            {
                // Rename and channel editing show the same SelectFolder warning when no node is
                // selected.
                MessageBox.Show(resources.GetString("SelectFolder", LanguageManager.getInstance().GetLanguageMui()), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        private void menuItem7_Click_1(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderManager));
            if (this.tViewFolder.SelectedNode != null)
            {
                // The unboxing cast works because fillNode stores an int in every node's Tag.
                int folderID = (int)this.tViewFolder.SelectedNode.Tag;
                // The rename dialog starts from the folder's current title.
                RenameFolder rf = new RenameFolder(fCtrl.getFolderTitle(folderID));
                if (rf.ShowDialog() == DialogResult.OK)
                {
                        // The entered text is passed to the controller as returned by the dialog,
                        // keyed by the folder ID.
                        fCtrl.renameFolder(folderID, rf.getFinalText());
                        // Refreshing makes the node show the new title.
                        this.refreshTreeView();
                }
                // As with CreateNewFolder, the dialog is disposed after both outcomes.
                rf.Dispose();
                
            }
            else
            {
                MessageBox.Show(resources.GetString("SelectFolder", LanguageManager.getInstance().GetLanguageMui()), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        private void menuItem8_Click(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderManager));
            if (this.tViewFolder.SelectedNode != null)
            {
                // The folder ID comes from the selected node's Tag, as in the other handlers.
                int folderID = (int)this.tViewFolder.SelectedNode.Tag;
                // The editor works on the selected folder and shares both controllers. The tree is
                // not rebuilt afterwards, because it shows folders only.
                FolderEditor editor = new FolderEditor(folderID, fCtrl, cCtrl);
                // Blocks until the editor closes. The editor changes channel membership through
                // the same controller instances held here.
                editor.ShowDialog();
                // Disposed here because ShowDialog leaves the closed form undisposed.
                editor.Dispose();
            }
            else
            {
                MessageBox.Show(resources.GetString("SelectFolder", LanguageManager.getInstance().GetLanguageMui()), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        private void menuItem2_Click(object sender, EventArgs e)
        {

        }
    }
}
