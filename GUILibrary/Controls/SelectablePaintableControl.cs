/*
 * A plain control that stretches an optional image over its whole area and draws a one-pixel
 * border while selected. setImage supplies both the image and the click handler. clicked() runs
 * that handler only while the control is selected, so Select must come before a click has any
 * effect.
 */
using System;
using OpenNETCF.Drawing;
using OpenNETCF.Windows.Forms;
using System.Drawing;
using System.Windows.Forms;

namespace GUILibrary.Controls
{
    public class SelectablePaintableControl : Control
    {
        Image m_BackImage;

        bool isSelected=false;

        EventHandler clickEvent;

        Color selectedBorderColor=Color.Red;
        public SelectablePaintableControl()
            : base()
        {
        }

        /// <summary>
        /// An unselected control ignores the call; a selected one runs the stored handler through
        /// Control.Invoke.
        /// </summary>
        public void clicked()
        {
                if(isSelected)
                    base.Invoke(clickEvent);
        }

        public void setImage(Image background,EventHandler clickedEvent)
        {
            m_BackImage = background;
            clickEvent = clickedEvent;
        }

        /// <summary>
        /// The source rectangle covers the whole image and the target covers the whole control, so
        /// the image is scaled to fit. A 100x50 image on a 200x100 control is drawn at twice its
        /// size.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.m_BackImage != null)
            {
                e.Graphics.DrawImage(m_BackImage, new Rectangle(0, 0, this.Width, this.Height), new Rectangle(0, 0, m_BackImage.Width, m_BackImage.Height), GraphicsUnit.Pixel);
            }
            if (isSelected)
            {
                // DrawRectangle covers width plus one pixels, so Width - 1 and Height - 1 keep the
                // right and bottom edges inside the control.
                e.Graphics.DrawRectangle(new Pen(selectedBorderColor), 0, 0, Width - 1, Height - 1);
            }
        }

        /// <summary>
        /// This method hides the non-virtual Control.Select. Calls through a Control-typed
        /// reference reach the base method instead and leave isSelected unchanged.
        /// </summary>
        public void Select()
        {
            // Repaints only when the state actually changes, so repeated calls cost nothing.
            if(!isSelected)
            {
                isSelected=true;
                this.Invalidate();
            }
        }

        public bool IsSelected()
        {
            return isSelected;
        }

        public void UnSelect()
        {
            if(isSelected)
            {
                isSelected=false;
                this.Invalidate();

            }
        }

    }
}
