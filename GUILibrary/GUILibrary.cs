/*
 * Hosts an OpenNETCF web browser under a strip of GDI-drawn action buttons, and drives both from
 * directional keys and taps. SmartWebbrowser keeps a selected field that says whether keys go to
 * the button strip or to the browser. refreshBorders turns that field and the focus flag into
 * button highlights and background colors, so the 2-pixel gaps around the strip and the browser
 * act as a colored frame. setHtml clears the strip, so buttons must be added with addAction or
 * addRightAlignedAction after it runs. ItemView adds getNext and getPrevious events for Left and
 * Right presses the base SendKey does not consume.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using GUILibrary.Controls;
using GUILibrary.Controls.GDI;
using Utils;

namespace GUILibrary
{
    /// <summary>
    /// Two-part control: actionPanel holds actionPanelBorder, on which the buttons in gdiBtnList
    /// are painted by hand rather than hosted as child controls, and webBrowser1 fills the rest.
    /// Key and tap handling switch between the two parts through the selected field.
    /// </summary>
    public class SmartWebbrowser : IEvvaroSmartControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Backing delegate for MoveRequest; it is raised with MoveDirection.Up when the user moves
        /// up out of this control, either from the browser's RequestUp or from Up on the action
        /// strip.
        /// </summary>
        private MoveHandler v = null;
        private OpenNETCF.Windows.Forms.WebBrowser webBrowser1;
        /// <summary>
        /// Which part receives arrow keys; refreshBorders reads it to decide what gets the border
        /// color.
        /// </summary>
        private selectedLocation selected = selectedLocation.actionPanel;

        
        private System.Windows.Forms.Panel actionPanel;
        private System.Windows.Forms.Panel actionPanelBorder;
        private static System.Resources.ResourceManager resourceManager;
        private static System.Drawing.Image actionPnlBackground;
        /// <summary>
        /// Gap in pixels between the control edge and the browser. It is not DPI-scaled, and the
        /// control's own BackColor shows through it as the browser's frame.
        /// </summary>
        private int webBrowserBorderSize = 2;
        /// <summary>
        /// Static, so the cache is shared by every instance: a GDIButton is created once per
        /// handler delegate and reused whenever the same delegate is added again, on this or any
        /// other instance.
        /// </summary>
        private static System.Collections.Hashtable ActionButtonHash = new Hashtable();

        private System.Collections.ArrayList gdiBtnList = new ArrayList();
        /// <summary>
        /// Highlight color, applied to the strip or to the control background, whichever part is
        /// selected.
        /// </summary>
        private System.Drawing.Color borderColor = Color.FromArgb(245, 197, 1);
        /// <summary>
        /// Index into gdiBtnList of the highlighted button; -1 means none. giveSmartFocus writes it
        /// directly to avoid a second refresh.
        /// </summary>
        private int m_SelectedActionItemIndex = -1;

        /// <summary>
        /// Every assignment through this property calls refreshBorders, so changing the index
        /// immediately re-highlights the buttons and repaints.
        /// </summary>
        private int SelectedActionItemIndex
        {
            get
            {
                return m_SelectedActionItemIndex;
            }
            set
            {
                m_SelectedActionItemIndex = value;
                refreshBorders();
            }
        }

        public override event MoveHandler MoveRequest
        {
            add
            {
                v = (MoveHandler)System.Delegate.Combine(v, value);
            }
            remove
            {
                v = (MoveHandler)System.Delegate.Remove(v, value);
            }
        }

        /// <summary>
        /// Loads the "toWhite" image from the GUILibrary.general resources on first use and caches
        /// it in static fields, so all instances share one loaded image.
        /// </summary>
        public static Image getActionPnlBackground()
        {
            if (resourceManager == null)
                resourceManager = new System.Resources.ResourceManager("GUILibrary.general", typeof(SmartWebbrowser).Assembly);

            if (actionPnlBackground == null)
                actionPnlBackground = ((System.Drawing.Image)(resourceManager.GetObject("toWhite")));

            return actionPnlBackground;
        }

        /// <summary>
        /// Lays out the parts for the new size, and assigns a size or location only when it
        /// differs, which avoids needless relayout. At ratio 1 with width 240 and height 300: strip
        /// 240x30, inner border 236x26, browser at (2,32) with size 236x266.
        /// </summary>
        public override void setSize(int width, int height)
        {
            if (this.actionPanel.Size.Width != width || this.actionPanel.Size.Height != (int)(30 * DpiHelper.getRatio()))
                this.actionPanel.Size = new Size(width, (int)(30 * DpiHelper.getRatio()));

            if (this.actionPanelBorder.Size.Width != width - 4 || this.actionPanelBorder.Size.Height != (int)(26 * DpiHelper.getRatio()))
                this.actionPanelBorder.Size = new Size(width - 4, (int)(26 * DpiHelper.getRatio()));

            if (this.webBrowser1.Location.X != this.webBrowserBorderSize || this.webBrowser1.Location.Y != this.webBrowserBorderSize + this.actionPanel.Height)
                this.webBrowser1.Location = new System.Drawing.Point(this.webBrowserBorderSize, this.actionPanel.Height + this.webBrowserBorderSize);

            if (this.webBrowser1.Size.Width != width - this.webBrowserBorderSize * 2 || this.webBrowser1.Size.Height != height - this.actionPanel.Height - this.webBrowserBorderSize * 2)
                this.webBrowser1.Size = new System.Drawing.Size(width - this.webBrowserBorderSize * 2, height - this.actionPanel.Height - this.webBrowserBorderSize * 2);

            base.setSize(width, height);
        }

        /// <summary>
        /// Starts at the primary screen's working-area size with unscaled heights. The DPI-scaled
        /// heights and the browser's 2-pixel inset come only from a later setSize call.
        /// </summary>
        public SmartWebbrowser()
        {

            InitializeComponent();

            this.Height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            this.Width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;

            this.actionPanel = new System.Windows.Forms.Panel();
            this.actionPanel.Location = new System.Drawing.Point(0, 0);
            this.actionPanel.Size = new System.Drawing.Size((int)(this.Width), 30);

            this.actionPanelBorder = new System.Windows.Forms.Panel();
            this.actionPanelBorder.Location = new System.Drawing.Point(2, 2);
            this.actionPanelBorder.Size = new System.Drawing.Size((int)(this.Width) - 4, 26);

            this.actionPanel.Controls.Add(actionPanelBorder);
            this.Controls.Add(this.actionPanel);
            this.actionPanelBorder.BackColor = Color.White;
            actionPanelBorder.Show();
            // Buttons are drawn in actionPanelBorder's Paint, so any change to them needs
            // actionPanelBorder.Invalidate to appear.
            actionPanelBorder.Paint += new PaintEventHandler(actionPanelBorder_Paint);
            actionPanel.Paint += new PaintEventHandler(actionPanel_Paint);
            actionPanelBorder.BringToFront();

            this.webBrowser1 = new OpenNETCF.Windows.Forms.WebBrowser();
            this.webBrowser1.Location = new System.Drawing.Point(0, this.actionPanel.Height);
            this.webBrowser1.Size = new System.Drawing.Size(this.Width, this.Height - this.actionPanel.Height);
            webBrowser1.RequestDown +=new EventHandler(webBrowser1_RequestDown);
            this.webBrowser1.RequestUp += new EventHandler(webBrowser1_RequestUp);
            webBrowser1.EnableClearType = true;
            webBrowser1.EnableShrink = true;
            this.Controls.Add(this.webBrowser1);
        }

        /// <summary>
        /// Covers the strip with the background image only while its BackColor is white. When
        /// refreshBorders sets the border color instead, the image is skipped and the 2-pixel rim
        /// around actionPanelBorder shows that color.
        /// </summary>
        private void actionPanel_Paint(object sender, PaintEventArgs e)
        {
            if (actionPanel.BackColor == Color.White)
                e.Graphics.DrawImage(getActionPnlBackground(), new System.Drawing.Rectangle(0, 0, this.actionPanel.Width, this.actionPanel.Height), new System.Drawing.Rectangle(0, 0, getActionPnlBackground().Width, getActionPnlBackground().Height), GraphicsUnit.Pixel);    
        }

        /// <summary>
        /// Draws the stretched background image and then every button over it, in list order.
        /// </summary>
        private void actionPanelBorder_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(getActionPnlBackground(), new System.Drawing.Rectangle(0, 0, this.actionPanelBorder.Width, this.actionPanelBorder.Height), new System.Drawing.Rectangle(0, 0, getActionPnlBackground().Width, getActionPnlBackground().Height), GraphicsUnit.Pixel);

            foreach (GDIButton w in gdiBtnList)
            {
                w.paint(e.Graphics);
            }
        }

        /// <summary>
        /// Empties the strip but leaves the selected index unchanged.
        /// </summary>
        public override void clearActions()
        {
            gdiBtnList.Clear();
        }

        /// <summary>
        /// Passes the browser's request to leave upward on to MoveRequest subscribers.
        /// </summary>
        void webBrowser1_RequestUp(object sender, EventArgs e)
        {
            if (v != null )
                v(MoveDirection.Up);
        }

        void webBrowser1_RequestDown(object sender, EventArgs e)
        {
        }

        public void setHtml(string filePath)
        {
            
            // Buttons are cleared before the index is reset, because the index setter runs
            // refreshBorders, which walks the list.
            gdiBtnList.Clear();

            SelectedActionItemIndex = -1;

            try
            {
                if (System.IO.File.Exists(filePath))
                    webBrowser1.Navigate("file://" + filePath);
                else
                    webBrowser1.DocumentText = filePath;
            }
            catch
            {
                this.webBrowser1.DocumentText = filePath;
            }
        }

        /// <summary>
        /// Each time focus arrives, the strip is selected and the highlight starts on the hot
        /// button, or on index 0 when there is none.
        /// </summary>
        public override void giveSmartFocus()
        {
            base.giveSmartFocus();
            selected = selectedLocation.actionPanel;
            m_SelectedActionItemIndex = getHotItemIndex();
            refreshBorders();
            Invalidate();
            
        }

        /// <summary>
        /// Does nothing unless focused. Otherwise it drops every button highlight and repaints with
        /// the unfocused colors.
        /// </summary>
        public override void removeSmartFocus()
        {
            if (this.gotSmartFocus())
            {
                base.removeSmartFocus();

                

                foreach (GUILibrary.Controls.GDI.GDIButton gdiElement in gdiBtnList)
                {
                    gdiElement.UnSelect();
                }

                
                actionPanelBorder.Invalidate();
                refreshBorders();
            }
        }

        public void setActionPanelBackgroundColor(Color backcolor)
        {
            refreshBorders();
        }

        /// <summary>
        /// X position of the last slot before the right edge: the border width minus 28 scaled
        /// pixels, e.g. 236 - 28 = 208 at ratio 1. addAction uses it as the limit for left-packed
        /// buttons.
        /// </summary>
        public int getRigthAlignedX()
        {
            return actionPanelBorder.Width - (int)(28 * DpiHelper.getRatio());
        }

        /// <summary>
        /// Adds a button at the right-aligned slot only if no existing button covers that slot's
        /// top-left point. A second right-aligned action is therefore ignored until the strip is
        /// cleared, though the strip is still repainted.
        /// </summary>
        public void addRightAlignedAction(Image image, EventHandler actionDelegate)
        {

            if (!isRectangleInUse(actionPanelBorder.Width - (int)(28 * DpiHelper.getRatio()), 0))
            {
                if (ActionButtonHash.Contains(actionDelegate))
                {
                    GDIButton w = (GDIButton)ActionButtonHash[actionDelegate];
                    w.setLocationAndSize(new System.Drawing.Rectangle(actionPanelBorder.Width - (int)(28 * DpiHelper.getRatio()), 0, (int)(DpiHelper.getRatio() * 26), (int)(DpiHelper.getRatio() * 26)));
                    w.setImage(image, actionDelegate);
                    gdiBtnList.Add(w);
                    

                }
                else
                {
                    GDIButton w = new GDIButton();
                    w.setImage(image, actionDelegate);
                    w.setLocationAndSize (new System.Drawing.Rectangle(actionPanelBorder.Width - (int)(28 * DpiHelper.getRatio()), 0, (int)(26 * DpiHelper.getRatio()), (int)(26 * DpiHelper.getRatio())));
                    ActionButtonHash.Add(actionDelegate, w);
                    gdiBtnList.Add(w);
                    
                }


            }

            actionPanelBorder.Invalidate();
        }

        /// <summary>
        /// Hit-tests a single point, not a rectangle, against every button; true if any button
        /// contains it.
        /// </summary>
        public bool isRectangleInUse(int x, int y)
        {
            bool isInUse = false;

            foreach (GDIButton gdiElement in gdiBtnList)
            {
                if (gdiElement.contain(new Point(x, y)))
                    isInUse = true;
            }

            return isInUse;
        }

        /// <summary>
        /// Packs buttons left to right at 30 scaled pixels each, 26 wide with a 4-pixel gap. At
        /// ratio 1 the button added when the list holds 2 lands at x=60. A button whose x would
        /// reach getRigthAlignedX (208 for a 236-wide border) is dropped, so the seventh, at x=210,
        /// is not added.
        /// </summary>
        public void addAction(Image image, EventHandler actionDelegate)
        {
            if (ActionButtonHash.Contains(actionDelegate))
            {
                GDIButton w = (GDIButton)ActionButtonHash[actionDelegate];
                // A cached button is repositioned for its new slot and its image replaced, since
                // its previous position came from another layout.
                int xPos = gdiBtnList.Count * (int)(DpiHelper.getRatio() * 30);
                if (xPos < getRigthAlignedX())
                {
                    w.setLocationAndSize(new System.Drawing.Rectangle(xPos, 0, (int)(DpiHelper.getRatio() * 26), (int)(DpiHelper.getRatio() * 26)));
                    w.setImage(image, actionDelegate);
                    gdiBtnList.Add(w);
                }
            }
            else
            {
                GDIButton w = new GDIButton();
                int xPos = gdiBtnList.Count * (int)(DpiHelper.getRatio() * 30);
                if (xPos < getRigthAlignedX())
                {
                    w.setLocationAndSize(new System.Drawing.Rectangle(xPos, 0, (int)(DpiHelper.getRatio() * 26), (int)(DpiHelper.getRatio() * 26)));
                    w.setImage(image, actionDelegate);
                    ActionButtonHash.Add(actionDelegate, w);
                    gdiBtnList.Add(w);
                }
            }

            actionPanelBorder.Invalidate();
        }

        /// <summary>
        /// Resets selection to the strip before dropping focus, so the next focus starts on the
        /// buttons.
        /// </summary>
        public override void RemoveSmartFocusRecursive()
        {
            selected = selectedLocation.actionPanel;
            removeSmartFocus();
            this.Invalidate();
        }

        /// <summary>
        /// Three states: focused with the strip selected highlights the chosen button and colors
        /// the strip, focused with the browser selected colors the control background so the
        /// browser gets the frame, and unfocused makes everything white.
        /// </summary>
        protected void refreshBorders()
        {
            if (gotSmartFocus())
                if (selected == selectedLocation.actionPanel)
                {
                    for (int i = 0; i < gdiBtnList.Count; i++)
                    {
                        if (i == m_SelectedActionItemIndex && m_HaveSmartFocus && selected == selectedLocation.actionPanel)
                            ((GDIButton)gdiBtnList[i]).Select();
                        else
                            ((GDIButton)gdiBtnList[i]).UnSelect();
                    }

                    actionPanel.BackColor = borderColor;
                    actionPanel.Invalidate();
                    BackColor = Color.White;
                    actionPanelBorder.Invalidate();
                    
                }
                else
                {
                    for (int i = 0; i < gdiBtnList.Count ; i++)
                        ((GDIButton)gdiBtnList[i]).UnSelect();

                    BackColor = borderColor;
                    actionPanel.BackColor = Color.White;
                    actionPanel.Invalidate();
                }
            else
            {
                for (int i = 0; i < actionPanelBorder.Controls.Count; i++)
                    ((GDIButton)gdiBtnList[i]).UnSelect();

                BackColor = Color.White;
                actionPanel.BackColor = Color.White;
                
                    
                actionPanel.Invalidate();

                actionPanelBorder.Invalidate();
            }
        }

        /// <summary>
        /// Enters focus directly on the browser instead of the strip. It sets the inherited focus
        /// flag itself rather than calling giveSmartFocus.
        /// </summary>
        public override void FocusInner()
        {
            m_HaveSmartFocus = true;
            this.selected = selectedLocation.WebBrowser;
            refreshBorders();
        }

        /// <summary>
        /// Handles a tap. A tap above the inner border's bottom selects the strip; if the strip was
        /// already selected, the tap is converted to border coordinates and the button hit is
        /// selected and its handler run. Returns false for taps in the browser area.
        /// </summary>
        public bool SendMouseMove(Point mouseMove)
        {
            bool sendBack = true;

            giveSmartFocus();

            if (mouseMove.Y < this.actionPanelBorder.Bottom)
            {
                if (this.selected != selectedLocation.actionPanel)
                {
                    selected = selectedLocation.actionPanel;
                    Invalidate();
                }
                else
                {
                    // At ratio 1, a tap at (40,10) becomes (38,8) because the border sits at (2,2)
                    // in the strip at (0,0), and that point falls in the second button, which
                    // spans x 30 to 56.
                    Point rel = new Point(mouseMove.X - this.actionPanel.Location.X - this.actionPanelBorder.Location.X,
                        mouseMove.Y - this.actionPanel.Location.Y - this.actionPanelBorder.Location.Y);

                    for (int i = 0; i < gdiBtnList.Count; i++)
                    {
                        GDIButton gdiBtn = (GDIButton)gdiBtnList[i];
                        if (gdiBtn.contain(rel))
                        {
                            this.SelectedActionItemIndex = i;

                            EventHandler deleg = gdiBtn.clicked();

                            if (deleg != null)
                                Invoke(deleg);

                            break;
                        }
                    }
                }

            }
            else
            {
                this.selected = selectedLocation.WebBrowser;
                this.Invalidate();
                sendBack = false;
            }



            refreshBorders();
            return sendBack;
        }

        /// <summary>
        /// Returns the index of the first button whose image is NavigationControl.imgHot, or 0 when
        /// none matches, including when the list is empty.
        /// </summary>
        private int getHotItemIndex()
        {
            int rIndex = 0;

            // find hot item
            for (int i = 0; i < gdiBtnList.Count; i++)
            {
                GDIButton gdiButton = (GDIButton)gdiBtnList[i];
                if (gdiButton.isThisImage(NavigationControl.imgHot))
                {
                    rIndex = i;
                    break;
                }
            }

            return rIndex;
        }

        /// <summary>
        /// Returns whether the key was consumed. Held left and right scroll the page and return
        /// false. Left and Right move along the strip only while it is selected, and return false
        /// at the ends, which leaves the press to a subclass. Down and Up always return true, and
        /// Center returns true only on the strip.
        /// </summary>
        public override bool SendKey(MoveDirection direction)
        {
            bool sent = false;

            switch (direction)
            {
                case MoveDirection.LeftHolded:
                    webBrowser1.PageLeft();
                    break;
                case MoveDirection.RightHolded:
                    webBrowser1.PageRight();
                    break;
                // From index 0 or -1, Left sets the index to 0 and returns false.
                case MoveDirection.Left:
                    if (selected == selectedLocation.actionPanel)
                    {
                        if (SelectedActionItemIndex != 0 && SelectedActionItemIndex != -1)
                        {
                            sent = true;
                            SelectedActionItemIndex--;
                        }

                        if (!sent)
                            SelectedActionItemIndex = 0;

                    }
                    break;

                // At the last index, Right wraps the index to 0 and still returns false. From -1
                // it goes to 0 and returns true.
                case MoveDirection.Right:


                    if (selected == selectedLocation.actionPanel)
                    {
                        if (SelectedActionItemIndex != (gdiBtnList.Count - 1) && SelectedActionItemIndex != -1)
                        {
                            if ((gdiBtnList.Count - 1) > SelectedActionItemIndex)
                            {
                                sent = true;
                                SelectedActionItemIndex++;
                            }
                        }
                        else
                        {
                            if (SelectedActionItemIndex == -1)
                            {
                                SelectedActionItemIndex = 0;
                                sent = true;
                            }
                        }

                        if (!sent)
                            SelectedActionItemIndex = 0;
                    }

                    break;
                // From the strip, Down moves selection into the browser without scrolling. In the
                // browser it pages down. The result of NotifyDown is overwritten, so Down is
                // always reported as consumed.
                case MoveDirection.Down:
                    if (selected == selectedLocation.WebBrowser)
                    {
                        webBrowser1.PageDown();
                        sent = webBrowser1.NotifyDown();
                    }
                    else
                    {
                        selected = selectedLocation.WebBrowser;
                        refreshBorders();
                    }
                    sent = true;
                    break;
                // In the browser, Up pages up; when NotifyUp returns false, selection moves back
                // to the strip at the hot button. From the strip, Up raises MoveRequest so the
                // owner can move focus elsewhere.
                case MoveDirection.Up:
                    if (selected == selectedLocation.WebBrowser)
                    {
                        webBrowser1.PageUp();
                        sent = webBrowser1.NotifyUp();

                        if (!sent)
                        {
                            this.selected = selectedLocation.actionPanel;
                            this.SelectedActionItemIndex = getHotItemIndex();

                        }
                        sent = true;
                    }
                    else
                    {
                        if (v != null)
                            v(MoveDirection.Up);

                        refreshBorders();
                        actionPanelBorder.Invalidate();
                        sent = true;
                    }

                    break;
                // Runs the handler of the indexed button. With no index, it runs the last button
                // in the list that reports itself selected. Any exception from the handler is
                // swallowed and the key still counts as consumed.
                case MoveDirection.Center:
                    if (selected == selectedLocation.actionPanel)
                    {
                        try
                        {


                            if (this.SelectedActionItemIndex != -1)
                            {
                                EventHandler deleg = ((GDIButton)gdiBtnList[SelectedActionItemIndex]).clicked();

                                if (deleg != null)
                                    Invoke(deleg);
                            }
                            else
                            {
                                for (int i = gdiBtnList.Count - 1; i >= 0; i--)
                                {
                                    GDIButton gdiButton = (GDIButton)gdiBtnList[i];
                                    if (gdiButton.IsSelected())
                                    {
                                        EventHandler deleg = gdiButton.clicked();

                                        if (deleg != null)
                                            Invoke(deleg);

                                        break;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        sent = true;
                    }
                    break;
            }

            return sent;
        }

        /// <summary>
        /// Loads the URL directly; unlike setHtml it does not clear the action buttons.
        /// </summary>
        public void navigate(String url)
        {
            webBrowser1.Navigate(url);
        }

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }


    /// <summary>
    /// Item page that uses Left and Right for paging between items once the base SendKey declines
    /// them. This happens when the browser is selected, or at either end of the strip.
    /// </summary>
    public class ItemView : SmartWebbrowser
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Backing delegate for getNext.
        /// </summary>
        private System.EventHandler w = null;
        /// <summary>
        /// Backing delegate for getPrevious.
        /// </summary>
        private System.EventHandler z = null;

        public ItemView()
        {
            InitializeComponent();
        }

        public override event System.EventHandler getNext
        {
            add
            {
                w = (System.EventHandler)System.Delegate.Combine(w, value);
            }
            remove
            {
                w = (System.EventHandler)System.Delegate.Remove(w, value);
            }
        }
        public override event System.EventHandler getPrevious
        {
            add
            {
                z = (EventHandler)System.Delegate.Combine(z, value);
            }
            remove
            {
                z = (EventHandler)System.Delegate.Remove(z, value);
            }
        }

        /// <summary>
        /// Raises getNext for an unconsumed Right and getPrevious for an unconsumed Left, counting
        /// the key as consumed only when a subscriber exists. Handlers receive this as sender and
        /// null event arguments.
        /// </summary>
        public override bool SendKey(MoveDirection direction)
        {
            bool sent = base.SendKey(direction);

            if (!sent)
            {
                switch (direction)
                {
                    case MoveDirection.Right:
                        if (w != null)
                        {
                            sent = true;
                            w(this, null);
                        }
                        break;

                    case MoveDirection.Left:
                        if (z != null)
                        {
                            sent = true;
                            z(this, null);
                        }
                        break;
                }
            }

            return sent;
        }

        /// <summary>
        /// Same path-or-markup handling as setHtml, including clearing the action buttons.
        /// </summary>
        public void setItemHtml(String itemHtml)
        {
            setHtml(itemHtml);
        }

        /// <summary>
        /// Disposes this class's own container, then lets SmartWebbrowser dispose its container and
        /// the rest of the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
