// Stand-in for OpenNETCF.Windows.Forms.ListBoxEx (OpenNETCF Smart Device Framework), a list that
// paints its own entries, filled through Items or a DataSource, with a vertical scroll bar that
// can be hidden. Up on the first entry raises requestNextUp and Down on the last raises
// requestNextDown, so a form can move the focus on to its next control.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
	public class ListBoxEx : Control
	{
		private ListItemCollection items;
		private object dataSource = null;
		private int selectedIndex = -1;
		private int topIndex = 0;
		private int updateCount = 0;
		private bool showScrollbar = true;
		private VScrollBar vScroll;

		/// <summary>
		/// Raised when SelectedIndex changes, -1 included.
		/// </summary>
		public event EventHandler SelectedIndexChanged;

		/// <summary>
		/// Raised when Up is pressed on the first entry (or with nothing selected).
		/// </summary>
		public event EventHandler requestNextUp;

		/// <summary>
		/// Raised when Down is pressed on the last entry (or in an empty list).
		/// </summary>
		public event EventHandler requestNextDown;

		public ListBoxEx()
			: base()
		{
			SetStyle(ControlStyles.Selectable | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			TabStop = true;
			BackColor = SystemColors.Window;
			items = new ListItemCollection(this);

			vScroll = new VScrollBar();
			vScroll.Dock = DockStyle.Right;
			vScroll.Visible = false;
			vScroll.TabStop = false;
			vScroll.ValueChanged += new EventHandler(vScroll_ValueChanged);
			Controls.Add(vScroll);
		}

		/// <summary>
		/// The entries; each has the Text the list shows.
		/// </summary>
		public ListItemCollection Items
		{
			get { return items; }
		}

		/// <summary>
		/// A list (an array, an ArrayList) whose elements become the entries, shown by their
		/// ToString. Setting it again reloads the entries and keeps the selection where it still
		/// fits.
		/// </summary>
		public object DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				items.fill(value as IList);
			}
		}

		/// <summary>
		/// Index of the selected entry, -1 for none.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if (value < -1 || value >= items.Count)
					throw new ArgumentOutOfRangeException("SelectedIndex");
				if (value == selectedIndex)
					return;
				selectedIndex = value;
				if (selectedIndex != -1)
					ensureVisible(selectedIndex);
				Invalidate();
				if (SelectedIndexChanged != null)
					SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Whether the vertical scroll bar shows when the entries do not fit.
		/// </summary>
		public bool ShowScrollbar
		{
			get { return showScrollbar; }
			set
			{
				showScrollbar = value;
				updateScrollbar();
			}
		}

		/// <summary>
		/// Hides the scroll bar; the list still scrolls with the selection and the wheel.
		/// </summary>
		public void HideScrollElieStyle()
		{
			ShowScrollbar = false;
		}

		/// <summary>
		/// Holds back repainting until the matching EndUpdate.
		/// </summary>
		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if (updateCount > 0)
				updateCount--;
			if (updateCount == 0)
				Invalidate();
		}

		/// <summary>
		/// Called by Items.Clear: the entries no longer come from the DataSource.
		/// </summary>
		internal void dataSourceCleared()
		{
			dataSource = null;
		}

		/// <summary>
		/// Called by Items after each change: keeps the selection and the first shown entry in
		/// range and repaints.
		/// </summary>
		internal void itemsChanged()
		{
			if (selectedIndex >= items.Count)
			{
				selectedIndex = items.Count - 1;
				if (SelectedIndexChanged != null)
					SelectedIndexChanged(this, EventArgs.Empty);
			}
			setTopIndex(topIndex);
			if (updateCount == 0)
				Invalidate();
		}

		private int getItemHeight()
		{
			return Font.Height + 2;
		}

		/// <summary>
		/// Number of entries that fit in the list's height, at least 1.
		/// </summary>
		private int getVisibleCount()
		{
			int count = ClientSize.Height / getItemHeight();
			if (count < 1)
				count = 1;
			return count;
		}

		private void setTopIndex(int index)
		{
			int last = items.Count - getVisibleCount();
			if (index > last)
				index = last;
			if (index < 0)
				index = 0;
			topIndex = index;
			updateScrollbar();
		}

		private void ensureVisible(int index)
		{
			if (index < topIndex)
				setTopIndex(index);
			else if (index >= topIndex + getVisibleCount())
				setTopIndex(index - getVisibleCount() + 1);
		}

		private void updateScrollbar()
		{
			int visibleCount = getVisibleCount();
			bool needed = showScrollbar && items.Count > visibleCount;
			if (needed)
			{
				vScroll.Minimum = 0;
				vScroll.Maximum = items.Count - 1;
				vScroll.LargeChange = visibleCount;
				vScroll.SmallChange = 1;
				if (vScroll.Value != topIndex)
					vScroll.Value = topIndex;
			}
			if (vScroll.Visible != needed)
				vScroll.Visible = needed;
		}

		private void vScroll_ValueChanged(object sender, EventArgs e)
		{
			if (vScroll.Value != topIndex)
			{
				topIndex = vScroll.Value;
				Invalidate();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			setTopIndex(topIndex);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			setTopIndex(topIndex);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			if (keyData == Keys.Up || keyData == Keys.Down)
				return true;
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// Up and Down move the selection; past the first or last entry they raise requestNextUp
		/// or requestNextDown instead.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled)
				return;
			if (e.KeyCode == Keys.Up)
			{
				e.Handled = true;
				if (selectedIndex <= 0)
				{
					if (requestNextUp != null)
						requestNextUp(this, EventArgs.Empty);
				}
				else
					SelectedIndex = selectedIndex - 1;
			}
			else if (e.KeyCode == Keys.Down)
			{
				e.Handled = true;
				if (selectedIndex >= items.Count - 1)
				{
					if (requestNextDown != null)
						requestNextDown(this, EventArgs.Empty);
				}
				else
					SelectedIndex = selectedIndex + 1;
			}
		}

		/// <summary>
		/// A tap takes the focus and selects the entry under it.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			int index = topIndex + e.Y / getItemHeight();
			if (index < items.Count)
				SelectedIndex = index;
			base.OnMouseDown(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			setTopIndex(topIndex - e.Delta / 120 * 3);
			Invalidate();
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// The background (colour and image) is painted by the base class; this draws the shown
		/// entries, the selected one highlighted.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int itemHeight = getItemHeight();
			int width = ClientSize.Width;
			if (vScroll.Visible)
				width -= vScroll.Width;

			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			SolidBrush textBrush = new SolidBrush(ForeColor);
			SolidBrush selectedBrush = new SolidBrush(SystemColors.Highlight);
			SolidBrush selectedTextBrush = new SolidBrush(SystemColors.HighlightText);

			int y = 0;
			for (int i = topIndex; i < items.Count && y < ClientSize.Height; i++)
			{
				RectangleF bounds = new RectangleF(0, y, width, itemHeight);
				if (i == selectedIndex)
				{
					g.FillRectangle(selectedBrush, 0, y, width, itemHeight);
					g.DrawString(items[i].Text, Font, selectedTextBrush, bounds, format);
				}
				else
					g.DrawString(items[i].Text, Font, textBrush, bounds, format);
				y += itemHeight;
			}

			selectedTextBrush.Dispose();
			selectedBrush.Dispose();
			textBrush.Dispose();
			format.Dispose();
			base.OnPaint(e);
		}
	}
}
