// Stand-in for Microsoft.WindowsMobile.PocketOutlook.Contact (Windows Mobile 5 managed API), an
// entry of the device's address book. The desktop has no such address book, so no contact is ever
// made; the type is what ChooseContactDialog.SelectedContact returns.
using System;

namespace Microsoft.WindowsMobile.PocketOutlook
{
	public class Contact
	{
		private string email1Address = "";

		internal Contact()
		{
		}

		/// <summary>
		/// The contact's first e-mail address.
		/// </summary>
		public string Email1Address
		{
			get { return email1Address; }
		}
	}
}
