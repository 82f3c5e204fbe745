// Stand-in for Microsoft.WindowsMobile.Forms.ChooseContactDialog (Windows Mobile 5 managed API),
// the device's address-book picker. The desktop has no device address book to pick from, so the
// dialog answers Cancel and no contact is selected.
using System;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.Forms
{
	public class ChooseContactDialog
	{
		private bool chooseContactOnly = false;
		private Contact selectedContact = null;

		public ChooseContactDialog()
		{
		}

		/// <summary>
		/// Pick a whole contact rather than one of its properties.
		/// </summary>
		public bool ChooseContactOnly
		{
			get { return chooseContactOnly; }
			set { chooseContactOnly = value; }
		}

		/// <summary>
		/// The contact picked by the last ShowDialog that answered OK; null otherwise.
		/// </summary>
		public Contact SelectedContact
		{
			get { return selectedContact; }
		}

		/// <summary>
		/// With no address book to choose from, the answer is Cancel.
		/// </summary>
		public DialogResult ShowDialog()
		{
			selectedContact = null;
			return DialogResult.Cancel;
		}
	}
}
