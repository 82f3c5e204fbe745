/*
 * Lets the user pick one folder from a tree built from a FolderController. The constructor walks
 * the folder hierarchy recursively from the controller's root folder, storing each folder's id in
 * its node's Tag, and expands the whole tree. OK copies the selected node's id into selectedFolder
 * and closes with DialogResult.OK; Cancel closes with DialogResult.Cancel and leaves it at -1.
 * Callers read the choice through getSelectedFolder after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Evvaro;

namespace GUILibrary.Forms
{
	/// <summary>
	/// Summary description for SelectFolder.
	/// </summary>
	public class SelectFolder : System.Windows.Forms.Form
	{
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private TreeView treeView1;
        private MainMenu mainMenu1;
        private FolderController fCtrl;
        /// <summary>
        /// Stays -1 unless OK is pressed with a node selected.
        /// </summary>
        private int selectedFolder = -1;
        private Label label1;

        public SelectFolder(FolderController folderController)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            loadMui();
            
            fCtrl = folderController;
            int rootFolder = fCtrl.getRootFolder();


            // Shares TOC's image list and fills it only when it has no images yet.
            treeView1.ImageList = TOC.getImageList();
            if (treeView1.ImageList.Images.Count == 0)
                TOC.FillImageList();
            // The root node is a real folder too, so the root itself can be selected.
            TreeNode root = new TreeNode();


            FillNode(root, rootFolder);
            treeView1.Nodes.Add(root);
            treeView1.ExpandAll();

            Utils.DpiHelper.AdjustAllControls(this);
            // Done after the DPI adjustment so the tree fills exactly from its scaled top down to
            // the form's bottom edge.
            treeView1.Size = new Size(Width, Height - treeView1.Top);
        }

        /// <summary>
        /// Depth-first recursion: sets this node's title, id and icon, then builds and appends one
        /// child node per subfolder id in controller order.
        /// </summary>
        private void FillNode(TreeNode node, int CurrentFolderID)
        {
            //
            //Fill the current folder
            //

            node.Text = fCtrl.getFolderTitle(CurrentFolderID);
            // A single leading backslash is dropped from the title, so "\Inbox" is shown as
            // "Inbox".
            if (node.Text.StartsWith("\\"))
                node.Text = node.Text.Substring(1);

            // Every node gets an int folder id here, which lets menuItem1_Click cast Tag straight
            // back to int.
            node.Tag = CurrentFolderID;
            node.ImageIndex = 0;


            //
            //Fill sub folders
            //
            foreach (int subfolderId in fCtrl.getFolderSubFolders(CurrentFolderID))
            {
                TreeNode subFolder = new TreeNode();
                FillNode(subFolder, subfolderId);
                node.Nodes.Add(subFolder);
            }
        }
        /// <summary>
        /// The folder selected when OK was pressed: a closed dialog's tree has lost its selection.
        /// </summary>
        public int getSelectedFolder()
        {
            return selectedFolder;
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectFolder));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.label1 = new System.Windows.Forms.Label();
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
            // treeView1
            // 
            this.treeView1.Font = ((System.Drawing.Font)(resources.GetObject("treeView1.Font")));
            this.treeView1.ImageIndex = ((int)(resources.GetObject("treeView1.ImageIndex")));
            this.treeView1.Indent = ((int)(resources.GetObject("treeView1.Indent")));
            this.treeView1.Location = ((System.Drawing.Point)(resources.GetObject("treeView1.Location")));
            this.treeView1.SelectedImageIndex = ((int)(resources.GetObject("treeView1.SelectedImageIndex")));
            this.treeView1.Size = ((System.Drawing.Size)(resources.GetObject("treeView1.Size")));
            this.treeView1.Visible = ((bool)(resources.GetObject("treeView1.Visible")));
            // 
            // label1
            // 
            this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
            this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
            this.label1.Text = resources.GetString("label1.Text");
            this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
            this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
            // 
            // SelectFolder
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.treeView1);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ForeColor = System.Drawing.Color.Black;
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");

        }
        #endregion
        /// <summary>
        /// Replaces the designer texts with strings for the current language from LanguageManager.
        /// </summary>
        private void loadMui()
        {
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectFolder));
             this.menuItem2.Text = ((System.Resources.ResourceManager)resources).GetString("menuItem2.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
                this.label1.Text = ((System.Resources.ResourceManager)resources).GetString("label1.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
             this.Text = ((System.Resources.ResourceManager)resources).GetString("$this.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
             this.menuItem1.Text = ((System.Resources.ResourceManager)resources).GetString("menuItem1.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }
        private void menuItem2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// With no selection it only shows a localized warning and the dialog stays open.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectFolder));
            if (treeView1.SelectedNode != null)
            {
                selectedFolder = (int)treeView1.SelectedNode.Tag;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
                MessageBox.Show(resources.GetString("Warning",Evvaro.LanguageManager.getInstance().GetLanguageMui()),
                    "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }
	}
}
