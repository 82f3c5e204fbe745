/*
 * Lightweight controls that hold a rectangle and paint themselves onto a Graphics supplied by the
 * caller. GDISelectableColor adds foreground and background colors with a transparency flag,
 * GDILabel draws text with them, and GDIPanel groups other controls. A panel shifts each child by
 * its own position when the child is added, then paints the children in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace GUILibrary.Controls.GDI
{
    public abstract class GDIControl
    {
        /// <summary>
        /// Holds absolute coordinates on the target Graphics; for a panel's child this is rewritten
        /// when the child is added.
        /// </summary>
        protected Rectangle location;             
        public abstract void paint(Graphics gfx);     
        
        public void setLocationAndSize(Rectangle rect) { location = rect; }
        public int width { get { return location.Width; } }
        public int height { get { return location.Height; } }
        public int x { get { return location.X; } }
        public int y { get { return location.Y; } }                                     
    }
    
    public abstract class GDISelectableColor : GDIControl
    {
        protected Color mforeColor = Color.Black;        
        protected Color mbackColor = Color.White;
        /// <summary>
        /// While true, the default, no background is filled and only the text is drawn.
        /// </summary>
        protected bool m_TransparentBackground = true;

        public Color ForeColor   { get { return mforeColor; } set { mforeColor = value; } }
        public Color BackColor   { get { return mbackColor; } set { mbackColor = value; } }   
        public bool TransparentBackground { get { return m_TransparentBackground; } set { m_TransparentBackground = value; } }        

        public GDISelectableColor() { }
    }

    public class GDILabel : GDISelectableColor
    {
        private Font mFont = new Font("calibri", 7.0f, FontStyle.Regular);        
        private string m_Text = "";
        public Font Font { get { return mFont; } set { mFont = value; } }
        public string Text { get { return m_Text; } set { m_Text = value; } }

        public GDILabel() {}

        public override void paint(Graphics gfx)
        {
            // The fill covers the whole rectangle, but the text is drawn from its top-left corner
            // without being clipped to its width or height.
            if (!m_TransparentBackground)
                gfx.FillRectangle(new SolidBrush(mbackColor), location);
            gfx.DrawString(m_Text, mFont, new SolidBrush(mforeColor), x, y);
        }           
    }

    // class panelGDI
    public class GDIPanel : GDIControl
    {      
        private ArrayList GDIControlsList = new ArrayList();
        
        public GDIPanel() { }

        public void AddControl(GDIControl ctrl)
        {
            if (!GDIControlsList.Contains(ctrl)) { 
                GDIControlsList.Add(ctrl);
                // The offset is applied once, at add time: with the panel at (10,20) a child at
                // (5,5) becomes (15,25). Moving the panel later does not move its children, and
                // re-adding the same control is ignored, so the offset is never applied twice.
                ctrl.setLocationAndSize(new Rectangle(this.x+ctrl.x, this.y+ctrl.y, ctrl.width, ctrl.height)); 
            }
        }

        /// <summary>
        /// The child keeps its shifted position after removal.
        /// </summary>
        public void RemoveControl(GDIControl ctrl) { GDIControlsList.Remove(ctrl);  }
         
        public override void paint(Graphics gfx)
        {           
            // Only the children are drawn, and later ones paint over earlier ones; the panel's own
            // rectangle is not drawn.
            foreach (GDIControl ctrl in GDIControlsList)
                ctrl.paint(gfx);
        }
    }
}
