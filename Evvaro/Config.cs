using System;
using System.Collections;
using System.Reflection;
using Pickle;


namespace Evvaro
{
	/// <summary>
	/// Class used to store Configuration of the application
	/// </summary>
	public class Config : IPickleable
	{
		/// <summary>
		/// Holds one settings group per name, for example "ApplicationConfig"; the whole table is
		/// saved as one object.
		/// </summary>
		private Hashtable configList = new Hashtable ();
	

		public Config()
		{

		}

		public Config(PickleToken uselessToken)
		{
		}

		#region Getter & Setter
		/// <summary>
		/// Gets the config.
		/// </summary>
		/// <param name="name">Name of the config.</param>
		/// <param name="type">The type.</param>
		/// <returns></returns>
		public object getConfig ( string name , Type type)
		{
			// A missing group is created on first request through its parameterless constructor
			// and kept, so later calls return the same instance.
			if ( configList [name] == null )
			{
				try
				{
					configList[name] = type.Assembly.CreateInstance(type.FullName);
				}
				catch(MissingMethodException)
				{
				}
			}
			return configList[name];
		}

		/// <summary>
		/// Sets the config.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="name">The name.</param>
		public void setConfig (ConfigItem item , string name)
		{
			// Replaces any group already stored under the same name.
			configList [name] = item;
		}
		#endregion 

		public void GetObjectData(PickleWriter writer)
		{
			writer.Write(configList);
		}

		public void SetObjectData(PickleReader reader)
		{
			configList  = (Hashtable) reader.Read();
		}		
	}
}
