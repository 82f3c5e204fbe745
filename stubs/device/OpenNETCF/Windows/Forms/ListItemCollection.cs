// Stand-in for OpenNETCF.Windows.Forms.ListItemCollection (OpenNETCF Smart Device Framework), the
// entries of a ListBoxEx. Each object added becomes a ListItem showing the object's text.
using System;
using System.Collections;

namespace OpenNETCF.Windows.Forms
{
	public class ListItemCollection
	{
		private ListBoxEx owner;
		private ArrayList items = new ArrayList();

		internal ListItemCollection(ListBoxEx owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Number of entries.
		/// </summary>
		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// The entry at index.
		/// </summary>
		public ListItem this[int index]
		{
			get { return (ListItem)items[index]; }
		}

		/// <summary>
		/// Adds an entry for item (a ListItem, or any object shown by its ToString) and returns its
		/// index.
		/// </summary>
		public int Add(object item)
		{
			int index = items.Add(toListItem(item));
			owner.itemsChanged();
			return index;
		}

		/// <summary>
		/// Removes every entry; a bound DataSource is dropped too.
		/// </summary>
		public void Clear()
		{
			items.Clear();
			owner.dataSourceCleared();
			owner.itemsChanged();
		}

		/// <summary>
		/// Replaces the entries with one per element of source (none for null).
		/// </summary>
		internal void fill(IList source)
		{
			items.Clear();
			if (source != null)
			{
				for (int i = 0; i < source.Count; i++)
					items.Add(toListItem(source[i]));
			}
			owner.itemsChanged();
		}

		private static ListItem toListItem(object item)
		{
			if (item is ListItem)
				return (ListItem)item;
			if (item == null)
				return new ListItem("");
			return new ListItem(item.ToString());
		}
	}
}
