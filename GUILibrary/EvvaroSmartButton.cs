/*
 * An abstract button that turns hardware key presses into direction and center events and keeps a
 * selected flag for subclasses. The constructor subscribes to KeyDown. The handler maps the Left,
 * Up, Right and Down arrow virtual-key codes (37 to 40) and Enter (13) to the matching event. Each
 * event fires only when a subscriber exists. Subclasses build their selection visuals on Select
 * and UnSelect. ForceClick lets code trigger the center action without a key press.
 */
using System;
using System.Windows.Forms;
using OpenNETCF.Drawing;
using OpenNETCF.Windows.Forms;

namespace GUILibrary
{
    public abstract class EvvaroSmartButton : ButtonEx
    {
        protected bool isSelected = false;

        /// <summary>
        /// Direction events use this parameterless delegate, so their handlers receive no sender or
        /// arguments.
        /// </summary>
        public delegate void Button();
        
        #region events
        
        public event Button leftClick;
        public event Button rightClick;
        public event Button upClick;
        public event Button downClick;
        public event Button centerClick;
        /// <summary>
        /// This is the center event with EventHandler arguments. It is raised both from the Enter
        /// key and from ForceClick.
        /// </summary>
        public event EventHandler centerClicked;

        #endregion

        public EvvaroSmartButton()
            : base()
        {
            base.KeyDown += new KeyEventHandler(evvaroSmartButton_KeyDown);
        }

        /// <summary>
        /// Raises centerClicked with a null sender and null arguments, so handlers must not rely on
        /// either. centerClick is not raised here.
        /// </summary>
        public void ForceClick()
        {
            if(centerClicked != null)
                centerClicked(null, null);
        }

        /// <summary>
        /// Key events are passed on to the matching direction event
        /// </summary>
        private void evvaroSmartButton_KeyDown(object sender, KeyEventArgs e)
        {
            // e.Handled is set only when a handler exists, so a key with no subscriber still
            // reaches other KeyDown listeners.
            switch (e.KeyValue)
            {
                case 37://left
                    if (leftClick != null)
                    {
                        e.Handled = true;
                        leftClick();
                    }
                    break;
                case 38: //up
                    if (upClick != null)
                    {
                        e.Handled = true;
                        upClick();
                    }
                    break;
                case 39://right
                    if (rightClick != null)
                    {
                        e.Handled = true;
                        rightClick();
                    }
                    break;
                case 40://down
                    if (downClick != null)
                    {
                        e.Handled = true;
                        downClick();
                    }
                    break;
                // Enter can raise both center events, centerClick first and then centerClicked
                // with this button as sender.
                case 13://center
                    if (centerClick != null)
                    {
                        e.Handled = true;
                        centerClick();
                    }
                    if (centerClicked != null)
                    {
                        e.Handled = true;
                        centerClicked(this, new EventArgs());
                    }
                    break;
            }
            // Runs after every key, including keys no case matches, so the button repaints on each
            // key press.
            Invalidate();
        }

        public virtual void Select()
        {
            isSelected = true;
        }

        /// <summary>
        /// Returns whether the state changed. After Select the first UnSelect returns true, and a
        /// second call returns false.
        /// </summary>
        public virtual bool UnSelect()
        {
            bool selectionChanged=false;
            if (isSelected)
                selectionChanged = true;
            isSelected = false;
            return selectionChanged;
        }

        public bool IsSelected()
        {
            return isSelected;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
    }
}
