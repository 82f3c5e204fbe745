using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Threading;

namespace Evvaro
{
	public partial class TileView
	{
		/// <summary>
		/// Folder and channel tiles take the tree's icons, the back entry the action bar's back
		/// arrow. The selection frame and the more/less strips are drawn here.
		/// </summary>
		public TileView()
		{
			InitializeComponent();

			this.itemArray = new ArrayList();
			this.currentSelected = 0;
			this.BackColor = Color.White;

			System.Resources.ResourceManager treeIcons = new System.Resources.ResourceManager("GUILibrary.TreeIcon", typeof(TileView).Assembly);
			System.Resources.ResourceManager actionItems = new System.Resources.ResourceManager("GUILibrary.ActionItems", typeof(TileView).Assembly);
			this.folderImage = (Image) treeIcons.GetObject("folder");
			this.defaultChannelImage = (Image) treeIcons.GetObject("file");
			this.previousFolderImage = (Image) actionItems.GetObject("backVista");

			this.selectedItemImage = createSelectionImage();
			this.moreUpPortrait = createMoreImage(240, 8, true);
			this.moreDownPortrait = createMoreImage(240, 8, false);
			this.moreUpLandscape = createMoreImage(320, 8, true);
			this.moreDownLandscape = createMoreImage(320, 8, false);

			this.titleFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
			this.titleSelectedBrush = new SolidBrush(Color.Black);
			this.titleBrush = new SolidBrush(Color.FromArgb(24, 65, 153));
			this.subtitleBrush = new SolidBrush(Color.Gray);

			this.mnuOpen = new MenuItem();
			this.mnuOpen.Text = "Open";
			this.mnuOpen.Click += new EventHandler(mnuOpen_Click);
			this.mnuRename = new MenuItem();
			this.mnuRename.Text = "Rename";
			this.mnuRename.Click += new EventHandler(mnuRename_Click);
			this.ctxMnu = new ContextMenu();
			this.ctxMnu.Popup += new EventHandler(ctxMnu_Popup);
			this.ContextMenu = this.ctxMnu;

			// The timer is started by each paint and runs animate once.
			this.callBack = new TimerCallback(animate);
			this.timer = new System.Threading.Timer(callBack, null, Timeout.Infinite, Timeout.Infinite);

			this.Paint += new PaintEventHandler(TileView_Paint);
			this.MouseDown += new MouseEventHandler(TileView_MouseDown);
		}

		/// <summary>
		/// Moves currentSelectionPosition a third of the way to destinationRectangle (at least one
		/// pixel on each side that differs) and sets toRedraw to the area the move touches. Returns
		/// false once the selection is in place.
		/// </summary>
		private bool moveRectangle()
		{
			if (currentSelectionPosition == destinationRectangle)
				return false;

			Rectangle previous = currentSelectionPosition;
			currentSelectionPosition = new Rectangle(
				moveValue(previous.X, destinationRectangle.X),
				moveValue(previous.Y, destinationRectangle.Y),
				moveValue(previous.Width, destinationRectangle.Width),
				moveValue(previous.Height, destinationRectangle.Height));

			// Same margins as the redraw areas of SendKey and the focus methods.
			Rectangle moved = Rectangle.Union(previous, currentSelectionPosition);
			toRedraw = new Rectangle(moved.X - 10, moved.Y - 5, moved.Width + 20, moved.Height + 10);
			return true;
		}

		private static int moveValue(int from, int to)
		{
			int step = (to - from) / 3;
			if (step == 0)
			{
				if (to > from)
					step = 1;
				else if (to < from)
					step = -1;
			}
			return from + step;
		}

		/// <summary>
		/// The selection frame: 224x60, so a cell keeps that aspect ratio. Its corners take the
		/// transparent colour.
		/// </summary>
		private static Image createSelectionImage()
		{
			Bitmap bmp = new Bitmap(224, 60);
			Graphics g = Graphics.FromImage(bmp);
			g.Clear(Color.FromArgb(255, 0, 245));
			g.FillRectangle(new SolidBrush(Color.FromArgb(245, 197, 1)), 2, 0, 220, 60);
			g.FillRectangle(new SolidBrush(Color.FromArgb(245, 197, 1)), 0, 2, 224, 56);
			g.Dispose();
			return bmp;
		}

		/// <summary>
		/// A strip with a small arrow in its middle, pointing up or down.
		/// </summary>
		private static Image createMoreImage(int width, int height, bool up)
		{
			Bitmap bmp = new Bitmap(width, height);
			Graphics g = Graphics.FromImage(bmp);
			g.Clear(Color.FromArgb(239, 239, 239));
			int middle = width / 2;
			Point[] arrow;
			if (up)
				arrow = new Point[] { new Point(middle - height, height - 1), new Point(middle + height, height - 1), new Point(middle, 0) };
			else
				arrow = new Point[] { new Point(middle - height, 0), new Point(middle + height, 0), new Point(middle, height - 1) };
			g.FillPolygon(new SolidBrush(Color.FromArgb(24, 65, 153)), arrow);
			g.Dispose();
			return bmp;
		}
	}
}
