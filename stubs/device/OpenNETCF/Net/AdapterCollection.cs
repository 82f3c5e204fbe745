// Stand-in for OpenNETCF.Net.AdapterCollection (OpenNETCF Smart Device Framework), the list of
// adapters Networking.GetAdapters returns.
using System;
using System.Collections;

namespace OpenNETCF.Net
{
	public class AdapterCollection
	{
		private ArrayList adapters = new ArrayList();

		internal AdapterCollection()
		{
		}

		internal void add(Adapter adapter)
		{
			adapters.Add(adapter);
		}

		public int Count
		{
			get { return adapters.Count; }
		}

		public Adapter this[int index]
		{
			get { return (Adapter)adapters[index]; }
		}
	}
}
