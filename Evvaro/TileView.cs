/*
 * Shows a scrollable grid of tiles, two columns when the form is portrait and three when it is
 * landscape, each tile an icon with a title and subtitle taken from the TileViewEntry list that
 * reset and addEntry fill. TileView_Paint and TileView_MouseDown repeat the same layout math and
 * share currentStartIndex, the first visible index, and currentSelected. Paint shifts the window
 * so the selection stays visible, and taps or SendKey keys move the selection or activate it.
 * Activating the entry whose image is previousFolderImage raises backSelected, and activating any
 * other entry raises itemSelected. The context menu popup replays the tap under the pointer before
 * it builds its items.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Evvaro;
using System.Threading;

namespace Evvaro
{
	public partial class TileView : System.Windows.Forms.Control
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// folderImage and defaultChannelImage are used when addEntry gets no image.
		/// previousFolderImage marks the back entry, which every activation path recognises by
		/// comparing an entry's Image reference with this field. selectedItemImage is the
		/// highlight, and its aspect ratio sets the cell height.
		/// </summary>
		private System.Drawing.Image folderImage;
		private System.Drawing.Image previousFolderImage;
		private System.Drawing.Image defaultChannelImage;
		private System.Drawing.Image selectedItemImage;

		/// <summary>
		/// Arrow strips drawn across the top and bottom edges when items lie above or below the
		/// visible window; the form's orientation picks which pair is used.
		/// </summary>
		private System.Drawing.Image moreUpLandscape;
		private System.Drawing.Image moreUpPortrait;
		private System.Drawing.Image moreDownLandscape;
		private System.Drawing.Image moreDownPortrait;


		/// <summary>
		/// Entries in display order, cast to TileViewEntry on every read; currentSelected indexes
		/// into it, so with an empty list any read of the selection throws.
		/// </summary>
		private System.Collections.ArrayList itemArray;
		private int currentSelected;

		private Font titleFont;
		private Brush titleSelectedBrush;
		private Brush titleBrush;
		private Brush subtitleBrush;

		ContextMenu ctxMnu;
		TimerCallback callBack;
		System.Threading.Timer timer;
		/// <summary>
		/// Moves only in steps of colCount, in MouseDown's strip handling and in Paint's loop that
		/// brings the selection into view.
		/// </summary>
		int currentStartIndex = 0;
		bool animating = false;

		/// <summary>
		/// Has the TimerCallback signature. While moveRectangle keeps returning true it invalidates
		/// toRedraw about every millisecond. The animating flag turns away a call that arrives
		/// while a loop is running, and any exception ends the loop and clears the flag.
		/// </summary>
		public void animate(object param)
		{
			if (!animating)
			{
				animating = true;
				try 
				{
					while (moveRectangle())
					{
						this.Invalidate(toRedraw);
						Thread.Sleep(1);
					}
				}
				catch {}
				animating=false;
			}
		}

		MenuItem mnuOpen;
		MenuItem mnuRename;

		/// <summary>
		/// Only shows the selected entry's name in a message box; nothing is renamed here.
		/// </summary>
		private void mnuRename_Click(object sender, EventArgs e)
		{
			TileViewEntry selectedElement = getCurrentSelected();
			MessageBox.Show("Rename " + selectedElement.Name);
		}

		/// <summary>
		/// Raises itemSelected with the selected entry as sender; the popup offers this item only
		/// when the selection is not the back entry.
		/// </summary>
		private void mnuOpen_Click(object sender, EventArgs e)
		{
			TileViewEntry selectedElement = getCurrentSelected();
			if (itemSelectedHandler != null)
				itemSelectedHandler(selectedElement, null);
		}

		bool cancelNextClick = false;
		/// <summary>
		/// The replayed MouseDown has a null sender, so it selects the tile under the pointer
		/// without activating it. cancelNextClick then makes the next MouseDown only clear the
		/// flag. The menu is rebuilt each time: for the back entry it stays empty, otherwise Open
		/// and Rename are added, with the rename text chosen by isFolder.
		/// </summary>
		private void ctxMnu_Popup(object sender, EventArgs e)
		{
			//We want to consider the click on the contextMenu as a clic for the rest...
			Point clientPos = this.PointToClient(Control.MousePosition);
			this.TileView_MouseDown(null, new MouseEventArgs(MouseButtons.None, 0, clientPos.X, clientPos.Y, 0));

			cancelNextClick = true;

			TileViewEntry selectedElement = getCurrentSelected();

			ctxMnu.MenuItems.Clear();
			if(selectedElement.isFolder)
				mnuRename.Text = "Rename folder";
			else
				mnuRename.Text = "Rename Channel";

			if (selectedElement.Image != previousFolderImage)
			{
				ctxMnu.MenuItems.Add(mnuOpen);
				ctxMnu.MenuItems.Add(mnuRename);
			}
		}


		/// <summary>
		/// Throws from the ArrayList indexer when currentSelected is out of range, as with an empty
		/// list.
		/// </summary>
		private TileViewEntry getCurrentSelected()
		{
			return (TileViewEntry) this.itemArray[currentSelected];
		}

		/// <summary>
		/// Maps a tap to a tile or to the up or down strip, using the same layout as
		/// TileView_Paint. When cancelNextClick is set the tap is ignored and the flag is cleared.
		/// </summary>
		private void TileView_MouseDown(object sender, MouseEventArgs e)
		{
			int x = e.X;
			int y = e.Y;

			if (!this.cancelNextClick)
			{
				System.Drawing.Imaging.ImageAttributes imgAttrib = new System.Drawing.Imaging.ImageAttributes();
				imgAttrib.SetColorKey(Color.FromArgb(255,0,245), Color.FromArgb(255,0,245));

				int colCount = 2;
				if (FindForm().ClientSize.Width > FindForm().ClientSize.Height)
					colCount = 3;

				// Cell width fills the window's width (the screen's on the device) minus 5 px margins
				// and 5 px gaps. Example: 240 wide, 2 columns gives (240-10-5)/2 = 112.
				int cellWidth = (FindForm().ClientSize.Width - 10 - (5*(colCount-1))) / colCount; //width
				// Keeps selectedItemImage's aspect ratio: cellWidth 112 and a 224 by 80 image give
				// 112/224*80 = 40.
				int cellHeight = (int) ( ((float)(cellWidth) / (float)selectedItemImage.Width) * (float)selectedItemImage.Height); //height

				int tmpIndex = -1;

				//Checking for clic

				int rowCount = 0;
				{
					bool hadEnded = false;
					// Counts whole rows of cellHeight plus a 5 px gap, with a strict comparison:
					// cellHeight 40 and Height 200 give 4 rows, since 4*45 = 180 < 200 but 5*45 =
					// 225 is not.
					while (!hadEnded)
					{
						if (((rowCount+1) *(cellHeight+5)) < this.Height)
							rowCount++;
						else
							hadEnded = true;
					}
				}

				int itemCountOnScreen = colCount * rowCount;
				
				int maxIndex = currentStartIndex + itemCountOnScreen;

				// Only the visible slice is tested, from currentStartIndex through rowCount full
				// rows, ending early at the end of the list.
				for (int index = currentStartIndex; (index < maxIndex) && (index < this.itemArray.Count); index ++)
				{
					// The column comes from the absolute index and the row from the offset into
					// the window. With cellWidth 112, cellHeight 40, col 1 and row 2, the cell
					// starts at x = 5+117 = 122 and y = 8+90 = 98.
					int col = index % colCount;
					int row = (index - currentStartIndex) / colCount;
					
					Rectangle destinationRectangle = new Rectangle(5 + (col * (cellWidth + 5)), (row * (cellHeight + 5)) + 8, cellWidth, cellHeight);
            
					// The tap position is tested as given, in client coordinates.
					// This layout math must match TileView_Paint.
					if (destinationRectangle.Contains(x,y))
					{
						tmpIndex = index;
						break;
					}
				}


				// tmpIndex stays -1 when no visible cell contains the point, and the tap then goes
				// to the scroll strips.
				if (tmpIndex != -1)
				{
					// Tapping the already selected tile activates it: the back entry raises
					// backSelected, and any other entry raises itemSelected with the entry as
					// sender. The tap that the popup replays, with no sender, only selects.
					if (tmpIndex == currentSelected && sender != null)
					{
						if (((TileViewEntry) this.itemArray[currentSelected]).Image != previousFolderImage)
						{
							if (itemSelectedHandler != null)
								itemSelectedHandler(this.itemArray[currentSelected], null);
						}
						else
						{
							if (folderSelected != null)
								folderSelected(null, null);
						}
					}
					else
					{	
						currentSelected = tmpIndex;
					
						// Repaints currentSelectionPosition widened by 10 px left and right and 5
						// px above and below, the same area SmartFocus and SendKey repaint.
						Rectangle redraw = new Rectangle(currentSelectionPosition.X - 10, currentSelectionPosition.Y - 5, currentSelectionPosition.Width + 20, currentSelectionPosition.Height + 10);
						this.Invalidate(redraw);
					}
				}
					//Checking for click on more/less
				else
				{
					// showUp is set when items are scrolled off the top. showDown is set when
					// Count > maxIndex. These match the arrows Paint draws.
					bool showUp = false;
					if(this.currentStartIndex > 0)
						showUp = true;

					bool showDown = false;
					if((this.itemArray.Count - 1) >= (maxIndex))
						showDown = true;
 
					if (FindForm().ClientSize.Width > FindForm().ClientSize.Height)
					{
						if(showUp)
						{
							// The strip height is a share of the control's width, 0.0234375 in
							// landscape, so 320 px wide gives 7 px.
							Rectangle rUp = new Rectangle(0,0, this.Width, (int)((double)this.Width * 0.0234375));
							if (rUp.Contains(x,y))
							{
								// Scrolls one row and moves the selection with it so it stays on
								// screen; the full invalidate makes Paint redraw everything.
								this.currentStartIndex -= colCount;
								this.currentSelected -= colCount;
								this.Invalidate();
							}
						}

						if(showDown)
						{
							int downHeight = (int)((double)this.Width * 0.0234375);
							Rectangle rDown = new Rectangle(0,this.Height - downHeight, this.Width, downHeight);
							if (rDown.Contains(x,y))
							{
								// In a short last row the moved selection can pass the end of the
								// list, so it is clamped to the last item; Paint then realigns the
								// window on it.
								this.currentStartIndex += colCount;
								this.currentSelected += colCount;
								if (this.currentSelected >= this.itemArray.Count)
									this.currentSelected = this.itemArray.Count - 1;
								this.Invalidate();
							}
						}
					}
					else
					{
						if(showUp)
						{
							// Portrait uses 0.03125 of the width: 240 px gives 7 px, with 7.5
							// truncated.
							Rectangle rUp = new Rectangle(0,0, this.Width, (int)((double)this.Width * 0.03125));
							if (rUp.Contains(x,y))
							{
								this.currentStartIndex -= colCount;
								this.currentSelected -= colCount;
								this.Invalidate();
							}
						}

						if(showDown)
						{
							int downHeight = (int)((double)this.Width * 0.03125);
							Rectangle rDown = new Rectangle(0,this.Height - downHeight, this.Width, downHeight);
							if (rDown.Contains(x,y))
							{
								this.currentStartIndex += colCount;
								this.currentSelected += colCount;
								if (this.currentSelected >= this.itemArray.Count)
									this.currentSelected = this.itemArray.Count - 1;
								this.Invalidate();
							}
						}
					}
				}
			}
			else
				this.cancelNextClick = false;
		}

		#region EventHandlers
		/// <summary>
		/// Backing delegate for backSelected, raised with null sender and null args when the back
		/// entry is activated.
		/// </summary>
		EventHandler folderSelected;
		public event System.EventHandler backSelected
		{
			add
			{
				folderSelected += value;
			}
			remove
			{
				folderSelected -= value;
			}

		}

		/// <summary>
		/// Backing delegate for itemSelected, raised with the activated TileViewEntry as sender and
		/// null args.
		/// </summary>
		EventHandler itemSelectedHandler;
		public event System.EventHandler itemSelected
		{
			add
			{
				this.itemSelectedHandler += value;
			}
			remove
			{
				this.itemSelectedHandler -= value;
			}
		}

		#endregion

		#region SmartFocus
		/// <summary>
		/// SmartFocus decides whether Paint draws the highlight image; giving or removing it
		/// repaints only the area around currentSelectionPosition.
		/// </summary>
		public void giveSmartFocus()
		{
			this.SmartFocus = true;
			Rectangle redraw = new Rectangle(currentSelectionPosition.X - 10, currentSelectionPosition.Y - 5, currentSelectionPosition.Width + 20, currentSelectionPosition.Height + 10);
			this.Invalidate(redraw);
		}

		public void removeSmartFocus()
		{
			this.SmartFocus = false;
			Rectangle redraw = new Rectangle(currentSelectionPosition.X - 10, currentSelectionPosition.Y - 5, currentSelectionPosition.Width + 20, currentSelectionPosition.Height + 10);
			this.Invalidate(redraw);
		}

		public bool gotSmartFocus()
		{
			return SmartFocus;
		}

		/// <summary>
		/// Returns whether the key was used. Up and Down step by colCount and undo the move if it
		/// leaves the list. Left and Right step by one across row ends and clamp to the first or
		/// last item. Example: with 5 items, 2 columns and selection 3, Down reaches 5, goes back
		/// to 3 and returns false. Unlisted keys change nothing and return true. Any exception,
		/// such as Enter on an empty list, returns false. The selection area is repainted in every
		/// case.
		/// </summary>
		public bool SendKey(System.Windows.Forms.Keys pressedKey)
		{
			bool wasUsed = true;
			try
			{
				int colCount = 2;
				if (FindForm().ClientSize.Width > FindForm().ClientSize.Height)
					colCount = 3;
		

				switch (pressedKey)
				{
					case Keys.Enter:
					{
						if (((TileViewEntry) this.itemArray[currentSelected]).Image != previousFolderImage)
						{
							if (itemSelectedHandler != null)
								itemSelectedHandler(this.itemArray[currentSelected], null);
						}
						else
						{
							if (folderSelected != null)
								folderSelected(null, null);
						}
						break;
					}
					case Keys.Down:
					{
						currentSelected += colCount;
						if (currentSelected >= this.itemArray.Count)
						{
							currentSelected -= colCount;
							wasUsed = false;
						}
						break;
					}
					case Keys.Right:
					{
						currentSelected ++;
						if (currentSelected >= this.itemArray.Count)
						{
							currentSelected = this.itemArray.Count -1;
							wasUsed = false;
						}
						break;
					}
					case Keys.Up:
					{
						currentSelected -= colCount;
						if (currentSelected < 0)
						{
							currentSelected += colCount;
							wasUsed = false;
						}
						break;
					}
					case Keys.Left:
					{
						currentSelected --;
						if (currentSelected < 0)
						{
							currentSelected = 0;
							wasUsed = false;
						}
						break;
					}
				}
			}
			catch
			{
				wasUsed = false;
			}

			Rectangle redraw = new Rectangle(currentSelectionPosition.X - 10, currentSelectionPosition.Y - 5, currentSelectionPosition.Width + 20, currentSelectionPosition.Height + 10);
			this.Invalidate(redraw);

			return wasUsed;
		}
		#endregion

		/// <summary>
		/// Compares only the location, so rectangles with the same X and Y but different sizes
		/// count as equal.
		/// </summary>
		private static bool AreRectangleEquals(Rectangle rect1, Rectangle rect2)
		{
			bool isTrue = false;
			if ((rect1.X==rect2.X)&&(rect1.Y==rect2.Y))
				isTrue = true;

			return isTrue;
		}

		private void TileView_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Imaging.ImageAttributes imgAttrib = new System.Drawing.Imaging.ImageAttributes();
			// Pixels of exactly this colour become transparent in the highlight and the tile
			// icons; the arrow images are drawn with plain attributes.
			imgAttrib.SetColorKey(Color.FromArgb(255,0,245), Color.FromArgb(255,0,245));

			int colCount = 2;
			if (FindForm().ClientSize.Width > FindForm().ClientSize.Height)
				colCount = 3;

			int cellWidth = (FindForm().ClientSize.Width - 10 - (5*(colCount-1))) / colCount; //width
			int cellHeight = (int) ( ((float)(cellWidth) / (float)selectedItemImage.Width) * (float)selectedItemImage.Height); //height


			// Drawn before the tiles, so icons and text sit on top of the highlight.
			if (SmartFocus)
				e.Graphics.DrawImage(selectedItemImage, this.currentSelectionPosition, 0,0,selectedItemImage.Width, selectedItemImage.Height, GraphicsUnit.Pixel, imgAttrib);
		
			int rowCount = 0;
			{
				bool hadEnded = false;
				while (!hadEnded)
				{
					if (((rowCount+1) *(cellHeight+5)) < this.Height)
						rowCount++;
					else
						hadEnded = true;
				}
			}

			// Until the explorer has sized the view no row fits, and there is nothing to draw.
			if (rowCount == 0)
				return;
			int itemCountOnScreen = colCount * rowCount;

			int maxIndex = currentStartIndex + itemCountOnScreen;
			
			// hadBeenSet records whether the selection lies in [currentStartIndex, maxIndex). The
			// loop below moves the window one row at a time toward it. With 2 columns, 4 rows,
			// start 0 and maxIndex 8, selection 9 gives start 2 and maxIndex 10. Each step
			// invalidates the whole control, so another full paint follows.
			bool hadBeenSet = false;
			if ((currentSelected < maxIndex) && (currentSelected >= currentStartIndex))
				hadBeenSet = true;

			//	If the user clic on the down one and we don't have this item
			while (!hadBeenSet)
			{	
				if ((currentSelected < maxIndex) && (currentSelected >= currentStartIndex))
					hadBeenSet = true;
				else if (currentSelected < currentStartIndex)
				{
					currentStartIndex -= colCount;
					maxIndex -= colCount;
					this.Invalidate();
				}
				else if (currentSelected >= maxIndex)
				{
					currentStartIndex += colCount;
					maxIndex += colCount;
					this.Invalidate();
				}
			}
			
			//Show more
			bool showUp = false;
			if(this.currentStartIndex > 0)
				showUp = true;

			bool showDown = false;
			if((this.itemArray.Count - 1) >= (maxIndex))
				showDown = true;

			if (FindForm().ClientSize.Width > FindForm().ClientSize.Height)
			{
				if(showUp)
				{
					Rectangle rUp = new Rectangle(0,0, this.Width, (int)((double)this.Width * 0.0234375));
					e.Graphics.DrawImage(moreUpLandscape, rUp, 0,0,moreUpLandscape.Width,moreUpLandscape.Height, GraphicsUnit.Pixel, new System.Drawing.Imaging.ImageAttributes());
				}

				if(showDown)
				{
					int downHeight = (int)((double)this.Width * 0.0234375);
					Rectangle rDown = new Rectangle(0,this.Height - downHeight, this.Width, downHeight);
					e.Graphics.DrawImage(moreDownLandscape, rDown, 0,0,moreDownLandscape.Width,moreDownLandscape.Height, GraphicsUnit.Pixel, new System.Drawing.Imaging.ImageAttributes());
				}
			}
			else
			{
				if(showUp)
				{
					Rectangle rUp = new Rectangle(0,0, this.Width, (int)((double)this.Width * 0.03125));
					e.Graphics.DrawImage(moreUpPortrait, rUp, 0,0,moreUpPortrait.Width,moreUpPortrait.Height, GraphicsUnit.Pixel, new System.Drawing.Imaging.ImageAttributes());
				}

				if(showDown)
				{
					int downHeight = (int)((double)this.Width * 0.03125);
					Rectangle rDown = new Rectangle(0,this.Height - downHeight, this.Width, downHeight);
					e.Graphics.DrawImage(moreDownPortrait, rDown, 0,0,moreDownPortrait.Width,moreDownPortrait.Height, GraphicsUnit.Pixel, new System.Drawing.Imaging.ImageAttributes());
				}
			}

			for (int index = currentStartIndex; (index < maxIndex) && (index < this.itemArray.Count); index ++)
			{
					int col = index % colCount;
					int row = (index - currentStartIndex) / colCount;
				
					Rectangle destinationRectangle = new Rectangle(5 + (col * (cellWidth + 5)), (row * (cellHeight + 5)) + 8, cellWidth, cellHeight);

					// Stores the selected tile's cell in the destinationRectangle field.
					if (index == currentSelected)
						this.destinationRectangle = destinationRectangle;

					//image to draw compute
					Rectangle imageRect = new Rectangle(4 + destinationRectangle.X, 4 + destinationRectangle.Y, destinationRectangle.Height -8, destinationRectangle.Height - 8);
				
					Image source = ((TileViewEntry) itemArray[index]).Image;

					// The icon box is a square of side cellHeight-8, inset 4 px into the cell. For
					// a non-square source, the longer side fills the box and the shorter side is
					// scaled and centred: a 32 px box and a 64 by 32 source give height 16, with Y
					// moved down 8.
					int oldWidth = imageRect.Width;
					int oldHeight = imageRect.Height;

					if ( source.Width != source.Height )
					{
						if (source.Width > source.Height)
						{
							imageRect.Height = (int) ( (float) imageRect.Height * ( (float)source.Height / (float) source.Width) );
							imageRect.Y += (oldHeight - imageRect.Height) / 2;
						}
						else
						{
							imageRect.Width = (int) ( (float) imageRect.Width * ( (float)source.Width / (float) source.Height) );
							imageRect.X += (oldWidth - imageRect.Width) / 2;
						}
					}
				
					//Draw the thing... the image need to be < or = to the rectangle
					e.Graphics.DrawImage(source, imageRect, 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, imgAttrib);

					//Title
					
					// compute los 2 positions
					float titleSize = e.Graphics.MeasureString("x", titleFont).Height;
					// titleSize is one line of titleFont. The title and subtitle lines sit one
					// above the other, centred together on the icon's height and starting 4 px
					// right of it.
					RectangleF titleRect = new RectangleF((float) (imageRect.X + imageRect.Width +4), (float) ( imageRect.Y + ((imageRect.Height - (2.0*titleSize)) /2) )  , (float) (destinationRectangle.X + destinationRectangle.Width -imageRect.X -8), titleSize);
					RectangleF subtitleRect = new RectangleF((float) (imageRect.X + imageRect.Width +4), (float) ( imageRect.Y + ((imageRect.Height - (2.0*titleSize)) /2) + titleSize), (float) (destinationRectangle.X + destinationRectangle.Width -imageRect.X -8), titleSize);
					
					// Only the selected tile's title changes brush; subtitles always use
					// subtitleBrush with titleFont.
					if(index == currentSelected)
						e.Graphics.DrawString(((TileViewEntry) itemArray[index]).Name, titleFont, titleSelectedBrush, titleRect);
					else
						e.Graphics.DrawString(((TileViewEntry) itemArray[index]).Name, titleFont, titleBrush, titleRect);

					e.Graphics.DrawString(((TileViewEntry) itemArray[index]).subTitle, titleFont, subtitleBrush, subtitleRect);
					
			}

			// After each paint that gets this far, the timer is set to fire once at once; the
			// early return when no row fits skips this.
			this.timer.Change(0, Timeout.Infinite);
		}

		#region Methods To Be Called

		/// <summary>
		/// Selects index 0, which is the back entry when haveBackFolder is true; that entry gets id
		/// -1 and previousFolderImage, the image every activation path checks. currentStartIndex is
		/// left as it is, and the next paint steps it back until index 0 is in the window.
		/// </summary>
		public void reset(bool haveBackFolder)
		{
			this.itemArray.Clear();
			this.currentSelected = 0;

			if(haveBackFolder)
			{
				TileViewEntry backEntry = new TileViewEntry("Back", -1, true, previousFolderImage, "");
				this.itemArray.Add(backEntry);
			}

			this.Invalidate();
		}

		/// <summary>
		/// A null image falls back to folderImage or defaultChannelImage according to isFolder, and
		/// one leading backslash is removed from the name. Entries show in the order they are
		/// added, and each call repaints the whole control.
		/// </summary>
		public void addEntry(string name, string subtitle, int id, Image img, bool isFolder)
		{
			Image tmpImg;
			if (img == null)
			{
				if (isFolder)
					tmpImg = this.folderImage;
				else
					tmpImg = this.defaultChannelImage;
			}
			else
				tmpImg = img;


			if (name.StartsWith("\\"))
				name = name.Substring(1);

			TileViewEntry entry = new TileViewEntry(name, id, isFolder, tmpImg, subtitle);
			this.itemArray.Add(entry);

			this.Invalidate();
		}

		//Hack to refresh without need to be visible
		public void forceDraw()
		{
			this.Invalidate();
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// toRedraw is the area animate repaints on each step. SmartFocus decides whether the
		/// highlight is drawn.
		/// </summary>
		Rectangle toRedraw = new Rectangle(0,0,0,0);
		bool SmartFocus = false;
		/// <summary>
		/// Where the highlight is drawn, and the base of the area that selection changes repaint.
		/// </summary>
		Rectangle currentSelectionPosition = new Rectangle(0,0,0,0);
		/// <summary>
		/// The selected tile's cell from the last paint that showed it.
		/// </summary>
		Rectangle destinationRectangle = new Rectangle(0,0,0,0);

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
