// Stand-in for OpenNETCF.Windows.Forms.ProgressBarEx (OpenNETCF Smart Device Framework), a
// progress bar that paints itself: the filled part for Value between Minimum and Maximum, a
// marker at BarValue percent, and a caption made of Explanation and the percentage.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
	public class ProgressBarEx : Control
	{
		private int minimum = 0;
		private int maximum = 100;
		private int value = 0;
		private int barValue = 0;
		private string explanation = "";
		private bool showExplanation = false;
		private bool showPercentValueText = false;

		public ProgressBarEx()
			: base()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			BackColor = Color.White;
			ForeColor = Color.Black;
		}

		public int Minimum
		{
			get { return minimum; }
			set
			{
				minimum = value;
				Invalidate();
			}
		}

		public int Maximum
		{
			get { return maximum; }
			set
			{
				maximum = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The position between Minimum and Maximum. It is kept as given; the drawing stops at the
		/// ends.
		/// </summary>
		public int Value
		{
			get { return this.value; }
			set
			{
				this.value = value;
				Invalidate();
			}
		}

		/// <summary>
		/// A second mark on the bar, in percent of its length (0-100); 0 draws none.
		/// </summary>
		public int BarValue
		{
			get { return barValue; }
			set
			{
				barValue = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Text shown on the bar while ShowExplanation is set.
		/// </summary>
		public string Explanation
		{
			get { return explanation; }
			set
			{
				explanation = value;
				Invalidate();
			}
		}

		public bool ShowExplanation
		{
			get { return showExplanation; }
			set
			{
				showExplanation = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Shows the filled part as a percentage on the bar, e.g. "65%".
		/// </summary>
		public bool ShowPercentValueText
		{
			get { return showPercentValueText; }
			set
			{
				showPercentValueText = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Filled share of the bar, 0 to 100.
		/// </summary>
		private int getPercent()
		{
			if (maximum <= minimum)
				return 0;
			int percent = (int)((long)(value - minimum) * 100 / (maximum - minimum));
			if (percent < 0)
				return 0;
			if (percent > 100)
				return 100;
			return percent;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int percent = getPercent();

			SolidBrush barBrush = new SolidBrush(SystemColors.Highlight);
			g.FillRectangle(barBrush, 0, 0, (Width - 1) * percent / 100, Height - 1);
			barBrush.Dispose();

			if (barValue > 0 && barValue <= 100)
			{
				Pen markPen = new Pen(Color.Red, 2);
				int x = (Width - 1) * barValue / 100;
				g.DrawLine(markPen, x, 0, x, Height - 1);
				markPen.Dispose();
			}

			string caption = "";
			if (showExplanation && explanation != null)
				caption = explanation;
			if (showPercentValueText)
			{
				if (caption.Length > 0)
					caption += " ";
				caption += percent.ToString() + "%";
			}
			if (caption.Length > 0)
			{
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				SolidBrush textBrush = new SolidBrush(ForeColor);
				g.DrawString(caption, Font, textBrush, new RectangleF(0, 0, Width, Height), format);
				textBrush.Dispose();
				format.Dispose();
			}

			Pen borderPen = new Pen(ForeColor);
			g.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
			borderPen.Dispose();

			base.OnPaint(e);
		}
	}
}
