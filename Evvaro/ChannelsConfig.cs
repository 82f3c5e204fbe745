using System;
using Pickle;

namespace Evvaro
{
	/// <summary>
	/// Configuration of a single channel.
	/// </summary>
	public class ChannelConfigItem : ConfigItem
	{
		/// <summary>
		/// Set only by the int constructor; an item restored from the data file keeps 0 here, since
		/// the pickle constructor leaves it unset, and getChannelId reads the stored id instead.
		/// </summary>
		public int channelId;
		public ChannelConfigItem(int cId)
		{
			channelId = cId;
			setChannelId(cId);
		}

		
		public ChannelConfigItem(PickleToken pk)
		{
		}
		///this function returns the channelId
		public int getChannelId()
		{
			return (int) getValue("channelID",channelId);
		}

		///this function set the channelId
		public void setChannelId(int cId)
		{
			// Stores the id in the settings table under "channelID", which is written to the data
			// file; getChannelId reads it from there.
			setValue("channelID",cId);
		}

		//this function return the item rendered count
		public int getItemCount()
		{
			return (int) getValue("itemCount",10);
		}
		//this function set the item rendered count
		public void setItemCount(int count)
		{
			setValue("itemCount",count);
		}


		//this function return the enclosure rendered count
		public int getEnclosureCount()
		{
			return (int) getValue("enclosureCount",10);
		}
		//this function set the enclosure rendered count
		public void setEnclosureCount(int count)
		{
			setValue("enclosureCount",count);
		}

		public int getRefreshRate()
		{
			// Defaults apply per channel until set: 10 items, 10 enclosures, refresh rate 100.
			return (int) getValue("refreshRate",100);
		}

		public void setRefreshRate(int rate)
		{
			setValue("refreshRate",rate);
		}

		public bool getTodayScreenStatus()
		{
			return (bool) getValue("todayScreen",false);
		}

		public void setTodayScreenStatus(bool status)
		{
			setValue("todayScreen",status);
		}

		public bool getPublicStatus()
		{
			return (bool) getValue("public",true);
		}

		public void setPublicStatus(bool status)
		{
			setValue("public",status);
		}

		public bool getAdultContentStatus()
		{
			return (bool) getValue("adult",false);
		}

		public void setAdultContentStatus(bool status)
		{
			setValue("adult",status);
		}

		public string getLogin()
		{
			return (string) getValue("login","");
		}

		public void setLogin(string login)
		{
			setValue("login",login);
		}

		public string getPassword()
		{
			// The login and password are kept in the settings table and written to the data file
			// with the rest.
			return (string) getValue("password","");
		}

		public void setPassword(string password)
		{
			setValue("password",password);
		}
		
	}

		/// <summary>
		/// Configuration of the channel manager.
		/// </summary>
	public class ChannelManagerConfig : ConfigItem
	{
		public int nbItems
		{
			get
			{
				return (int) getValue("nbItems",5);
			}
			set
			{
				setValue("nbItems",value);
			}
		}
		public ChannelManagerConfig()
		{
		}
	}

		/// <summary>
		/// Summary description for ChannelsConfig.
		/// </summary>
	public class ChannelsConfig : ConfigItem
	{
		
		public ChannelsConfig()
		{
		}
		public ChannelsConfig(PickleToken pt)
		{
		}

		public void addChannel(ChannelConfigItem c)
		{
			// The channel is keyed by its id as text, for example 42 becomes "42"; adding the same
			// id again replaces the earlier item.
			setValue(c.getChannelId().ToString(),c);
		}

		public ChannelConfigItem getChannel(int channelId, Type type )
		{
			// An unknown id yields a new item that is not stored, so changes to it are lost unless
			// it is passed to addChannel. The type argument is not used.
			ChannelConfigItem res = (ChannelConfigItem) getValue(channelId.ToString(),new ChannelConfigItem(channelId));
			return res;
		}
		
	}
	
}
