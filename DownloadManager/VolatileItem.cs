/*
 * Describes a download item kept in memory instead of on disk. Its data sits in the properties
 * table as a byte array, and download does nothing.
 */
using System;
using Pickle;

namespace DownloadManager
{
	/// <summary>
	/// A VolatileItem is an item that will not be stored on the client ( Non Serializable )
	/// </summary>
	public class VolatileItem : DownloadableItem
	{
		public override void GetObjectData(PickleWriter p)
		{
			base.GetObjectData (p);
		}


		public override void SetObjectData(PickleReader r)
		{
			base.SetObjectData (r);
		}

		private byte[] itemData
		{
			get
			{ 
				// The first read seeds an empty array; this type has no setter.
				if(properties["itemData"]==null)
					properties.Add("itemData",(byte[])new byte[]{});
				return (byte[])properties["itemData"];
			}
		}
		
		public VolatileItem(string url):base(url)
		{
        
		}
		public VolatileItem(string url,DownloadPriority dp):base(url,dp)
		{
		}

		public override void download()
		{

		}

		public byte[] getItemData()
		{
			return itemData;
		}
	}
}
