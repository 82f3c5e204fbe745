/*
 * Adds vertical scrolling to a container whose children extend below its height.
 * SwitchToScrollable moves all children of such a container into a ScrollablePane, which puts them
 * on an inner content panel and scrolls by moving that panel's Top to minus the scrollbar value.
 * pack sizes the content panel to the lowest child bottom and configures the scrollbar, and
 * OnResize repeats the scrollbar setup. Each added child's GotFocus scrolls it into view, and the
 * last focused child is scrolled into view again after a resize.
 */
using System.Windows.Forms;
using System;
using System.Drawing;

namespace GUILibrary.Controls
{
	public class ScrollablePane : Panel
	{
		/// <summary>
		/// Holds every moved child; scrolling sets its Top to minus the scrollbar value.
		/// </summary>
		Panel contentPane;    
		//Scrollbar
		VScrollBar scrollBar;
		/// <summary>
		/// Last child to receive focus; null until one does.
		/// </summary>
		Control currentFocussed;

		public static void SwitchToScrollable(Control toSwith)
		{
			Utils.DpiHelper.AdjustAllControls(toSwith);
			// Lowest bottom edge among the direct children, after DPI scaling.
			int Max = 0;
			for (int i = 0; i < toSwith.Controls.Count;i++)
			{
				if (toSwith.Controls[i].Bottom > Max) Max = toSwith.Controls[i].Bottom;
			}
			if (Max > toSwith.Height)
			{
				ScrollablePane ScrP = new ScrollablePane();
				// Adding a control to another parent removes it from its old collection, so index
				// 0 always names the next child and the loop ends at zero.
				while (toSwith.Controls.Count > 0)
					ScrP.addControlToContentPane(toSwith.Controls[0]);
				ScrP.Size = toSwith.Size;

				toSwith.Controls.Add(ScrP);
				// Called after the pane is added and sized, because pack reads the pane's own
				// Width and Height.
				ScrP.pack();
			}
		}

		public ScrollablePane()
		{
			contentPane = new Panel();
			scrollBar = new VScrollBar();
			scrollBar.Minimum = 0;
			scrollBar.ValueChanged += new EventHandler(scrollBar_ValueChanged);

			this.Controls.Add(contentPane);
			this.Controls.Add(scrollBar);
		}

		private void DisplayScollBar()
		{
			if (contentPane.Size.Height > this.ClientSize.Height)
				scrollBar.Visible = true;
			else
				scrollBar.Visible = false;
		}

        private void SetScrollBarValue()
        {
            scrollBar.Minimum = 0;
            scrollBar.Size = new System.Drawing.Size(scrollBar.Width, this.ClientSize.Height);
            scrollBar.Location = new Point(this.ClientSize.Width - scrollBar.Width, 0);
            contentPane.Width = this.ClientSize.Width - scrollBar.Width;
            int Max = 0;
            foreach (Control c in contentPane.Controls)
            {
                if (c.Bottom > Max)
                    Max = c.Bottom;
                if (c.GetType() == typeof(TextBox) ||
                c.GetType() == typeof(ComboBox) ||
                c.GetType() == typeof(OpenNETCF.Windows.Forms.TextBoxEx))
                    c.BringToFront();
            }

            // Example: content bottom 500, client height 300 gives Maximum 200, LargeChange 20,
            // SmallChange 10, then Maximum 220; the highest value a user can scroll to is Maximum
            // - LargeChange + 1, here 201, just past the 200-pixel overflow.
            if ((Max - this.ClientSize.Height) > 0)
                scrollBar.Maximum = Max - this.ClientSize.Height;
            scrollBar.LargeChange = scrollBar.Maximum / 10;
            scrollBar.SmallChange = scrollBar.Maximum / 20;
            scrollBar.Maximum += scrollBar.LargeChange;
        }
		
		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);
			contentPane.Location = new Point(0, 0);
			DisplayScollBar();
			SetScrollBarValue();
			validateCurrentFocus();
		}

		private void validateCurrentFocus()
		{
			if(currentFocussed!=null)
				SetScrollPosition(currentFocussed);
		}

		//Event Listeners

		void scrollBar_ValueChanged(object sender, EventArgs e)
		{
			contentPane.Top = -scrollBar.Value;
			contentPane.Refresh();
		}

		public void addControlToContentPane(Control c)
		{
			c.GotFocus += new EventHandler(c_GotFocus);
			contentPane.Controls.Add(c);
			// Each call focuses the first child in the panel, not the control just added.
			contentPane.Controls[0].Focus();
		}

		public void pack() 
		{
			scrollBar.Height = this.Height;       
			scrollBar.Left = this.Width - this.scrollBar.Width;

			int Max = 0;
			foreach (Control c in contentPane.Controls)
			{
				if (c.Bottom > Max)
					Max = c.Bottom;
				if (c.GetType() == typeof(TextBox) ||
				    c.GetType() == typeof(ComboBox) ||
				    c.GetType() == typeof(OpenNETCF.Windows.Forms.TextBoxEx))
					c.BringToFront();
			}
			
			// The content panel is as tall as the lowest child, which DisplayScollBar compares
			// with the client height.
			contentPane.Size = new Size(this.Width - scrollBar.Width, Max);
			contentPane.Location = new Point(0, 0);

			DisplayScollBar();
			SetScrollBarValue();
		}

		//handles focussed event.
		void c_GotFocus(object sender, EventArgs e)
		{
			currentFocussed = (Control)sender;
			SetScrollPosition((Control)sender);
		}

		public void clearControls()
		{
			contentPane.Controls.Clear();
		}

		private void SetScrollPosition(Control focussed)
		{
			// Example: top 400, bottom 420, value 0, client height 300: the control is not fully
			// visible and not above the view, but 420 > 300, so the value becomes 420-300+5 = 125.
			int top = focussed.Top;
			int bottom = focussed.Bottom;
			int size = bottom - top;
			int currentTop= scrollBar.Value;
			//If we need to scroll ?
			if (currentTop < top)
			{
				if (bottom < currentTop + this.ClientSize.Height)
				{
					return;
				}
			}
			if (bottom < (currentTop + size))
			{
				// When the control lies above the view, it is shown with a 30-pixel DPI-scaled
				// margin above, clamped at 0.
				int Result = top - (int)(Utils.DpiHelper.getRatio() * 30);
				if (Result < 0) Result = 0;
				scrollBar.Value = Result;
			}
			if (bottom > (currentTop + this.ClientSize.Height))
			{
				try
				{
					// Any exception from setting this value is caught, and the pane keeps its
					// previous scroll position.
					scrollBar.Value = bottom - this.ClientSize.Height+5;
				}
				catch { }
			}

			contentPane.Top = -scrollBar.Value;
		}
		/*Set controls at top*/
		public void moveToTop()
		{
			contentPane.Top = 0;
			contentPane.Refresh();
		}

		public Size getContentPaneSize()
		{
			return contentPane.Size;
		}
	}
}
