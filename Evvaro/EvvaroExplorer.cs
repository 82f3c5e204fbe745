/*
 * Combines an address bar across the top with a tile view filling the rest, and turns their
 * activity into two events. Folder tiles and address bar entries raise folderSelected with their
 * ID, and all other tiles raise ChannelSelected. sendKey passes keys to whichever child holds
 * smart focus and moves focus between them when that child declines a key. The paint handler
 * refits both children to the current width and height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Evvaro
{
    /// <summary>
    /// Summary description for EvvaroExplorer.
    /// </summary>
    public class EvvaroExplorer : System.Windows.Forms.Control
    {
        private TileView tview = new TileView();
        private AdressBar addBar = new AdressBar();
        /// <summary>
        /// 32 pixels scaled by the DPI ratio, e.g. 64 at a ratio of 2; the tile view starts at this
        /// vertical offset.
        /// </summary>
        private int adressBarHeight = (int)(32f * Utils.DpiHelper.getRatio());


        public event IntDelegate folderSelected;
        public event IntDelegate ChannelSelected;

        private System.ComponentModel.IContainer components;

        public EvvaroExplorer()
        {
            InitializeComponent();
            this.addBar.Size = new Size(this.Width, this.adressBarHeight);
            this.addBar.Location = new Point(0, 0);

            this.tview.Size = new Size(this.Width, this.Height - adressBarHeight);
            this.tview.Location = new Point(0, this.adressBarHeight);

            tview.itemSelected += new EventHandler(tview_itemSelected);
            addBar.folderSelected += new IntDelegate(addBar_folderSelected);

            Controls.Add(this.tview);
            Controls.Add(this.addBar);
            this.KeyDown +=new KeyEventHandler(EvvaroExplorer_KeyDown);
            this.Paint +=new PaintEventHandler(EvvaroExplorer_Paint);
        }

        private void EvvaroExplorer_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys reach sendKey from here only when the platform name, compared in lower case,
            // isn't "pocketpc".
            if(OpenNETCF.EnvironmentEx.PlatformName.ToLower() != "pocketpc")
                this.sendKey(e.KeyCode);
        }
        private void addBar_folderSelected(int param)
        {
            if(this.folderSelected != null)
                folderSelected(param);
        }

        private void tview_itemSelected(object sender, EventArgs e)
        {
            // The sender is cast to TileViewEntry, so itemSelected must be raised with the chosen
            // entry as its sender.
            if (((TileViewEntry)sender).isFolder)
            {
                if(this.folderSelected != null)
                    this.folderSelected(((TileViewEntry)sender).ID);
            }
            else
            {
                if(this.ChannelSelected != null)
                    this.ChannelSelected(((TileViewEntry)sender).ID);

            }
             
        }


        /// <summary>
        /// The sizes set in the constructor use the control's size at construction time, so each
        /// paint recomputes them from the current size.
        /// </summary>
        private void EvvaroExplorer_Paint(object sender, PaintEventArgs e)
        {
            this.addBar.Size = new Size(this.Width, this.adressBarHeight);

            this.tview.Size = new Size(this.Width, this.Height - adressBarHeight);
            this.tview.Location = new Point(0, this.adressBarHeight);
        }


        /// <summary>
        /// A declined Up in the tile view hands focus to the address bar, and a declined Down in
        /// the address bar hands it back; other declined keys leave focus where it is. The address
        /// bar declines Down in every case, so Down while the bar has focus always moves focus to
        /// the tiles.
        /// </summary>
        public void sendKey(Keys key)
        {
            if ((this.tview.gotSmartFocus()))
            {
                if (!((this.tview.SendKey(key))))
                {
                    if (key == Keys.Up)
                    {
                        this.tview.removeSmartFocus();
                        this.addBar.giveSmartFocus();
                    }
                }
            }
            else
            {
                if (!this.addBar.sendKey(key))
                {
                    if (key == Keys.Down)
                    {
                        this.addBar.removeSmartFocus();
                        this.tview.giveSmartFocus();
                    }
                }
            }
        }
        public void setBarEntries( AdressBarEntry[] entries)
        {
            this.addBar.setBarEntries(entries);
        }
        public void addTileEntry(string name, string subTitle, int UID, System.Drawing.Image img, bool isFolder)
        {
            this.tview.addEntry(name, subTitle, UID, img, isFolder);
        }
        public void resetView()
        {
            this.tview.reset(false);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Ensure the base implementation is called.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
