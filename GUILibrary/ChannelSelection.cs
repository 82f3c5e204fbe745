/*
 * Shows the folder and channel hierarchy as an expanded tree and lets the user pick one channel,
 * returning DialogResult OK and the id through getSelectedChannel. The constructor builds the
 * controls, applies localized texts, stores both controllers, sizes the tree to the client area
 * and fills it recursively from the root folder. Folder nodes carry no Tag and channel nodes carry
 * the channel id in Tag, which is how menuItem1_Click tells a pickable channel from a folder.
 * Because OK is only set when the selected node has a Tag, getSelectedChannel's cast holds after
 * an OK result.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Evvaro;

using OpenNETCF.ComponentModel;
using OpenNETCF.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using GUILibrary.Controls;

namespace GUILibrary
{
    public class ChannelSelection : System.Windows.Forms.Form
    {
        private TreeView treeView1;
        private MainMenu mainMenu1;
        private FolderController fCtrl;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private ChannelController cCtrl;

        public ChannelSelection(FolderController controller, ChannelController channelCtrl)
        {
            InitializeComponent();
            // loadMui writes to menu items created by InitializeComponent, so it must run after
            // it.
            loadMui();
            this.fCtrl = controller;
            this.cCtrl = channelCtrl;
            // The tree is stretched over the whole client area before it is filled.
            treeView1.Size = this.ClientSize;
            refreshTreeView();
            ScrollablePane.SwitchToScrollable(this);
        }

        /// <summary>
        /// Rebuilds the tree from scratch: the old nodes are cleared, one root node is filled
        /// recursively, then every level is expanded so all channels are visible at once.
        /// </summary>
        private void refreshTreeView()
        {
            this.treeView1.Nodes.Clear();
            int root = fCtrl.getRootFolder();

            TreeNode rootNode = new TreeNode();
            rootNode = fillNode(rootNode, root);

            treeView1.Nodes.Add(rootNode);
            treeView1.ExpandAll();
        }

        /// <summary>
        /// Depth-first recursion: within each folder, subfolder nodes are added before channel
        /// nodes. Example: root with subfolder A holding channel 7, plus channel 3 directly, gives
        /// root → [A → [7], 3]. Recursion stops at folders whose subfolder array is empty.
        /// </summary>
        private TreeNode fillNode(TreeNode node, int folderID)
        {
            node.Text = fCtrl.getFolderTitle(folderID);
            int[] subFld = fCtrl.getFolderSubFolders(folderID);
            for (int i = 0; i < subFld.Length; i++)
            {
                TreeNode subNode = new TreeNode();
                subNode = fillNode(subNode, subFld[i]);
                node.Nodes.Add(subNode);
            }
            int[] chID = fCtrl.getFolderChannels(folderID);
            for (int i = 0; i < chID.Length; i++)
            {
                TreeNode subNode = new TreeNode();
                subNode.Text = ChannelManager.getInstance().getChannelName(chID[i]);
                // The boxed channel id in Tag marks this node as selectable; folder nodes leave
                // Tag null.
                subNode.Tag = chID[i];
                node.Nodes.Add(subNode);
            }
            return node;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelSelection));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.treeView1 = new System.Windows.Forms.TreeView();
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
            // treeView1
            // 
            this.treeView1.Font = ((System.Drawing.Font)(resources.GetObject("treeView1.Font")));
            this.treeView1.ForeColor = System.Drawing.Color.Black;
            this.treeView1.ImageIndex = ((int)(resources.GetObject("treeView1.ImageIndex")));
            this.treeView1.Indent = ((int)(resources.GetObject("treeView1.Indent")));
            this.treeView1.Location = ((System.Drawing.Point)(resources.GetObject("treeView1.Location")));
            this.treeView1.SelectedImageIndex = ((int)(resources.GetObject("treeView1.SelectedImageIndex")));
            this.treeView1.Size = ((System.Drawing.Size)(resources.GetObject("treeView1.Size")));
            this.treeView1.Visible = ((bool)(resources.GetObject("treeView1.Visible")));
            // 
            // ChannelSelection
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.treeView1);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");
        }
        #endregion

        private void loadMui()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelSelection));
            // Re-reads the same resource keys for the language LanguageManager reports, replacing
            // the default texts InitializeComponent set.
            menuItem1.Text = resources.GetString("menuItem1.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem2.Text = resources.GetString("menuItem2.Text", LanguageManager.getInstance().GetLanguageMui());
            this.Text = resources.GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());
        }
        private void menuItem2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        public int getSelectedChannel()
        {
            // Unboxes the id stored by fillNode; intended for use after an OK result.
            return (int)treeView1.SelectedNode.Tag;
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelSelection));
            // A null Tag means a folder node, so the dialog stays open and shows the localized
            // warning instead.
            if (treeView1.SelectedNode != null && treeView1.SelectedNode.Tag != null)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
                MessageBox.Show(resources.GetString("Warning", LanguageManager.getInstance().GetLanguageMui()), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }
    }
}
