/*
 * Carries one channel's ID, name, locally stored podcast count and folder size.
 * ChannelMemoryInfoComparer sorts these records by sizeInKB for non-generic collections.
 */
using System;
using System.Collections;


namespace Evvaro
{
	public class ChannelMemoryInfo
	{
		public string name;
		public int id=-1;
		public int nbPodcasts=0;
		public int sizeInKB=0;
		public ChannelMemoryInfo()
		{
			
		}
	}

	/// <summary>
	/// Orders ChannelMemoryInfo by sizeInKB. The default is ascending order.
	/// </summary>
	public class ChannelMemoryInfoComparer : IComparer
	{
		public void SetOrder(bool descending)
		{
			this.descending = descending;
		}

		private bool descending = false;

		#region IComparer Members

		public int Compare(object x, object y)
		{
			// Stays 0 when either argument is null or not a ChannelMemoryInfo, so such pairs
			// compare equal.
			int result=0;
			try
			{

				if (descending == false)
					result = ( ( ChannelMemoryInfo )x ).sizeInKB.CompareTo( ( ( ChannelMemoryInfo )y ).sizeInKB );
				else
					result = ( ( ChannelMemoryInfo )y ).sizeInKB.CompareTo( ( ( ChannelMemoryInfo )x ).sizeInKB );
			}
			catch
			{}

			return result;
		}

		#endregion
	}
}
