// Stand-in for OpenNETCF.Windows.Forms.ApplicationEx (OpenNETCF Smart Device Framework), the
// message loop that hands every message to the filters added with AddMessageFilter. Here the
// WinForms message loop runs, and one WinForms message filter passes the messages of the form
// that Run shows to those filters.
using System;
using System.Collections;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
	public class ApplicationEx
	{
		private static ArrayList messageFilters = new ArrayList();
		private static FilterBridge bridge = null;
		private static Form runForm = null;

		private ApplicationEx()
		{
		}

		/// <summary>
		/// Shows mainForm and runs the message loop until it closes.
		/// </summary>
		public static void Run(Form mainForm)
		{
			runForm = mainForm;
			if (bridge == null)
			{
				bridge = new FilterBridge();
				Application.AddMessageFilter(bridge);
			}
			Application.Run(mainForm);
		}

		/// <summary>
		/// Adds a filter that sees every message of the loop from now on, before it is dispatched.
		/// </summary>
		public static void AddMessageFilter(IMessageFilter filter)
		{
			lock (messageFilters)
			{
				messageFilters.Add(filter);
			}
		}

		/// <summary>
		/// Asks the filters in the order they were added; the first one that returns true drops
		/// the message.
		/// </summary>
		private static bool filterMessage(ref Microsoft.WindowsCE.Forms.Message m)
		{
			IMessageFilter[] filters;
			lock (messageFilters)
			{
				filters = (IMessageFilter[])messageFilters.ToArray(typeof(IMessageFilter));
			}
			for (int i = 0; i < filters.Length; i++)
			{
				if (filters[i].PreFilterMessage(ref m))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The WinForms filter that turns each message of the loop into the device's message type.
		/// </summary>
		private class FilterBridge : System.Windows.Forms.IMessageFilter
		{
			public bool PreFilterMessage(ref System.Windows.Forms.Message m)
			{
				// On the device, dialogs and menus run loops of their own, which the filters never
				// see: only messages for the form that Run shows reach them, and none while one of
				// its menus is open (the menu then holds the form's capture). Keys whose window is
				// gone or was taken off the form are the form's while it is the only one open.
				Control target = Control.FromHandle(m.HWnd);
				bool lostKey = (m.Msg == 0x100 || m.Msg == 0x101) && (target == null || target.TopLevelControl == null) && Application.OpenForms.Count == 1;
				if (!lostKey && (target == null || target.TopLevelControl != runForm) || runForm.Capture)
					return false;
				Microsoft.WindowsCE.Forms.Message ceMessage = Microsoft.WindowsCE.Forms.Message.Create(m.HWnd, m.Msg, m.WParam, m.LParam);
				return ApplicationEx.filterMessage(ref ceMessage);
			}
		}
	}
}
