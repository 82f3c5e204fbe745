// Stand-in for OpenNETCF.Windows.Forms.ListItem (OpenNETCF Smart Device Framework), one entry of
// a ListBoxEx, shown by its Text.
using System;

namespace OpenNETCF.Windows.Forms
{
	public class ListItem
	{
		private string text;

		public ListItem(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// The text the list shows for this entry.
		/// </summary>
		public string Text
		{
			get { return text; }
		}
	}
}
