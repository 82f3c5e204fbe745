/*
 * Gives each distinct non-null object an id equal to its list index, so a repeated object gets its
 * earlier id and null gets -1.
 */
using System.Collections;

namespace Pickle {
	internal class ReferenceList {
		internal const int NullReferenceId = -1;
		private readonly IList items;
		internal ReferenceList() {
			this.items = new ArrayList();
		}
		internal bool Add(object value, out int id) {
			if (value == null) {
				id = NullReferenceId;
				return false;
			}
			for (int i = 0; i < this.items.Count; i++) {
				// object == compares references, so two equal but separate objects get separate
				// ids.
				if (this.items[i] == value) {
					id = i;
					return false;
				}
			}
			id = this.items.Add(value);
			return true;
		}
	}
}
