/*
 * Keeps an offer's ID, price and name in one Hashtable, and pickles and restores that table as a
 * single object. Each property getter or setter first stores a default when its key is missing: -1
 * for the ID, 0.0 for the price and an empty string for the name.
 */
using Pickle;
using System.Collections;

namespace Evvaro
{
	/// <summary>
	/// Summary description for ChannelOffer.
	/// </summary>
	public class ChannelOffer : IPickleable
	{
		public ChannelOffer ()
		{
		}

		/// <summary>
		/// Builds an offer with an empty table. SetObjectData then replaces that table with the one
		/// read back.
		/// </summary>
		public ChannelOffer(PickleToken token)
		{

		}

		public void GetObjectData(PickleWriter p)
		{
			p.Write(properties);
		}

		public void SetObjectData(PickleReader r)			
		{
			properties = (Hashtable)r.Read();
		}

		public int offerID
		{
			get
			{
				if(properties["offerID"]==null)
					properties.Add("offerID", -1);
				return (int)properties["offerID"];

			}
			set
			{
				if(properties["offerID"]==null)
					properties.Add("offerID", -1);
				properties["offerID"] = value;
			}
		}

		public double price
		{
			get
			{
				if(properties["price"]==null)
					properties.Add("price", 0.0);
				return (double)properties["price"];

			}
			set
			{
				if(properties["price"]==null)
					properties.Add("price", 0.0);
				properties["price"] = value;
			}
		}

		public string name
		{
			get
			{
				if(properties["name"]==null)
					properties["name"] = "";
				return (string)properties["name"];

			}
			set
			{
				if(properties["name"]==null)
					properties["name"] = "";
				properties["name"] = value;
			}
		}

		Hashtable properties = new Hashtable();
	}
}
