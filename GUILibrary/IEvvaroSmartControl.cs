/*
 * Base Windows Forms control that keeps a list of action entries, a smart-focus flag and a link to
 * an outer control, with virtual hooks for key moves, sizing and focus that derived controls may
 * override. By default the hooks act on the control itself: the inner and current control are
 * this, SendKey returns false, and focusing the inner control only sets the flag.
 */
using System;
using System.Collections;
using System.Windows.Forms;











namespace GUILibrary
{
	public class IEvvaroSmartControl : System.Windows.Forms.Control
	{
		private ArrayList leftActionList = new ArrayList();

		public void addAction(ActionEntry entry)
		{			
			leftActionList.Add(entry);
		}

		public virtual void clearActions()
		{
			leftActionList.Clear();
		}

		public virtual ActionEntry[] getLeftActions()
		{

			// ToArray copies the list into a new typed array, so changes to the returned array
			// leave the list untouched.
			return(ActionEntry[])(leftActionList.ToArray(typeof(ActionEntry)));
		}

		public virtual Boolean SendKey(MoveDirection direction)
		{
			return false;
		}

		public virtual void setSize(int width, int height)
		{
			this.Width = width;
			this.Height = height;
		}

		public virtual event EventHandler getNext;
		public virtual event EventHandler getPrevious;

		public virtual void giveSmartFocus()
		{			
			m_HaveSmartFocus = true;			
		}	

		public virtual void FocusInner()
		{
			giveSmartFocus();
		}

		public virtual IEvvaroSmartControl getInnerControl()
		{
			return this;
		}

		protected IEvvaroSmartControl outerControl;
		/// <summary>
		/// The stored control is what getOuterControl returns; it stays null until this is called.
		/// </summary>
		public virtual void setPreviousControl(IEvvaroSmartControl control)
		{
			this.outerControl = control;
		}

		public virtual IEvvaroSmartControl getOuterControl()
		{
			return outerControl;
		}

		public virtual IEvvaroSmartControl getCurrentControl()
		{
			return this;
		}

		public virtual Boolean gotSmartFocus()
		{			
			return m_HaveSmartFocus;			
		}		
		
		public virtual void RemoveSmartFocusRecursive()
		{
			removeSmartFocus();			
		}

		public virtual void removeSmartFocus()
		{			
			m_HaveSmartFocus = false;			
		}

		public virtual event MoveHandler MoveRequest;

		protected bool m_HaveSmartFocus=false;

	}

}
