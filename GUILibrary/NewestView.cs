/*
 * Web browser view that turns Right and Left keys into getNext and getPrevious events when a
 * handler is attached. It passes every other key, or an arrow with no handler, to the base
 * SmartWebbrowser.
 */
using System;
using System.Windows.Forms;

namespace GUILibrary
{
	/// <summary>
	/// Summary description for NewestView.
	/// </summary>
	public class NewestView: SmartWebbrowser
	{
		private EventHandler NextEvent;
		private EventHandler PreviousEvent;

		#region Constructor
		public NewestView()
		{
		}
		#endregion

		#region Miscellaneous overrides
		public override bool SendKey(MoveDirection direction) 
		{
			bool isHandled = false;
			
			switch(direction)
			{
				case MoveDirection.Right:
					if (NextEvent != null)
					{
						isHandled = true;
						// The view itself is the sender so a handler can tell which browser asked
						// for the next page.
						NextEvent(this,null);
					}
					break;

				case MoveDirection.Left:
					if (PreviousEvent != null)
					{
						isHandled = true;
						PreviousEvent(this,null);
					}
					break;
			}

			// An arrow with no subscriber is also passed on to the base browser.
			if (isHandled == false) isHandled = base.SendKey(direction);

			return isHandled;
		}
		#endregion

		#region Events
		public override event EventHandler getNext
		{
			add { NextEvent += value; }
			remove { NextEvent -= value; }
		}

		public override event EventHandler getPrevious
		{
			add { PreviousEvent += value; }
			remove { PreviousEvent -= value; }
		}
		#endregion
	}
}
