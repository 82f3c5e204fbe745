/*
 * A GDIControl that paints its image stretched into its location rectangle and outlines it in red
 * while selected. clicked hands out the stored click handler only while the button is selected. A
 * caller therefore hit-tests with contain, calls Select, and then invokes what clicked returns.
 */
using System;
using System.Drawing;

namespace GUILibrary.Controls.GDI
{
	/// <summary>
	/// Summary description for GDIButton.
	/// </summary>
	public class GDIButton : GDIControl
	{
	    private bool isSelected = false;
        private Image m_BackImage;

        private EventHandler clickEvent; 
        private Color selectedBorderColor = Color.Red;
		public GDIButton()
		{
		}

        /// <summary>
        /// Compares by reference, so an equal but separate image gives false.
        /// </summary>
        public bool isThisImage(Image toCompare)
        {
            return m_BackImage == toCompare ? true : false;
        }
		public override void paint(Graphics gfx)
		{
            if(m_BackImage != null)
                gfx.DrawImage(m_BackImage, location ,
                    new Rectangle(0,0,m_BackImage.Width,m_BackImage.Height),GraphicsUnit.Pixel);
            if(this.isSelected)
                gfx.DrawRectangle(new Pen(this.selectedBorderColor), location);

		}

        public bool contain(Point pts)
        {
            return this.location.Contains(pts.X, pts.Y);
        }
        /// <summary>
        /// Returns null while the button is unselected, so callers must check the result before
        /// invoking it.
        /// </summary>
        public EventHandler clicked()
        {
            return this.isSelected ? this.clickEvent : null;
        }

        public void setImage(Image background, EventHandler clickedEvent)
        {
            m_BackImage = background;
            this.clickEvent = clickedEvent;
        }
        public void Select()
        {
            if(!this.isSelected)
                this.isSelected = true;
        }
        public bool IsSelected()
        {
            return this.isSelected;
        }
        public void UnSelect()
        {
            if(this.isSelected)
                this.isSelected = false;
        }
	}
}
