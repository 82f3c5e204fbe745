// Stand-in for OpenNETCF.Windows.Forms.ButtonEx (OpenNETCF Smart Device Framework), a button
// that paints itself: its background colour, an image, its text placed by TextAlign and a
// one-pixel border in BorderColor. It takes the focus when tapped, and a tap or the action key
// clicks it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
	public class ButtonEx : Control
	{
		private Color borderColor = Color.Black;
		private OpenNETCF.Drawing.ContentAlignment textAlign = OpenNETCF.Drawing.ContentAlignment.MiddleCenter;
		private Image image = null;

		public ButtonEx()
			: base()
		{
			SetStyle(ControlStyles.Selectable | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			TabStop = true;
		}

		/// <summary>
		/// Colour of the one-pixel border.
		/// </summary>
		public Color BorderColor
		{
			get { return borderColor; }
			set
			{
				borderColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Where the text sits in the button.
		/// </summary>
		public OpenNETCF.Drawing.ContentAlignment TextAlign
		{
			get { return textAlign; }
			set
			{
				textAlign = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Image drawn in the middle of the button, under the text; null for none.
		/// </summary>
		public Image Image
		{
			get { return image; }
			set
			{
				image = value;
				Invalidate();
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		/// <summary>
		/// The arrow keys and the action key go to the button instead of moving the focus.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
				case Keys.Return:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// The action key clicks the button unless a KeyDown handler has handled it.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && e.KeyCode == Keys.Return)
				OnClick(EventArgs.Empty);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			base.OnMouseDown(e);
		}

		/// <summary>
		/// The background is painted by the base class; this adds the image, the text and the
		/// border.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			if (image != null)
				g.DrawImage(image, (Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);

			if (Text.Length > 0)
			{
				StringFormat format = new StringFormat();
				int row = (int)textAlign;
				if ((row & 0x0F00) > 0)
				{
					format.LineAlignment = StringAlignment.Far;
					row = row >> 8;
				}
				else if ((row & 0x00F0) > 0)
				{
					format.LineAlignment = StringAlignment.Center;
					row = row >> 4;
				}
				else
					format.LineAlignment = StringAlignment.Near;
				if ((row & 2) > 0)
					format.Alignment = StringAlignment.Center;
				else if ((row & 4) > 0)
					format.Alignment = StringAlignment.Far;
				else
					format.Alignment = StringAlignment.Near;

				SolidBrush textBrush = new SolidBrush(ForeColor);
				g.DrawString(Text, Font, textBrush, new RectangleF(2, 2, Width - 4, Height - 4), format);
				textBrush.Dispose();
				format.Dispose();
			}

			Pen borderPen = new Pen(borderColor);
			g.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
			borderPen.Dispose();

			base.OnPaint(e);
		}
	}
}
