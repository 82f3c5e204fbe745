using System;
using System.Collections;
using Pickle;

namespace Evvaro
{
	/// <summary>
	/// Base class for a group of configuration values.
	/// </summary>
	public abstract class ConfigItem : IPickleable
	{
		/// <summary>
		/// Maps setting names to their values; this table is what gets written to and read back
		/// from the data file.
		/// </summary>
		protected Hashtable items;


		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigItem"/> class.
		/// Default Constructor for ConfigItem
		/// 
		/// </summary>
		public ConfigItem()
		{
			items = new Hashtable();
		}

		/// <summary>
		/// The token only selects the constructor the Pickle reader calls; SetObjectData then
		/// replaces the table.
		/// </summary>
		public ConfigItem(PickleToken uselessToken)
		{
			items = new Hashtable();
		}

		/// <summary>
		/// Sets the value.
		/// This method sets the value of a saved item
		/// </summary>
		/// <param name="itemName">Name of the item.</param>
		/// <param name="value">The value.</param>
		public void setValue(string itemName, object value)
		{
			// Overwrites an existing name or adds a new one, so a name is never stored twice.
			if ( items.ContainsKey(itemName))
				items[itemName] = value;
			else
				items.Add(itemName, value);
		}
		/// <summary>
		/// Gets the value.
		/// This method gets the value of a configuration item if existing
		/// , otherwise returns a default value
		/// </summary>
		/// <param name="itemName">Name of the item.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		public object getValue(string itemName,object defaultValue)
		{
			// Guards against a table left null after SetObjectData read no table.
			if ( items == null )
				items = new Hashtable();
			if ( items.ContainsKey(itemName))
				return items[itemName];
			else
			{
				if ( itemName == "workingFolder")
					System.Console.Write("Test");
				// The default is returned but not stored, so it is not saved until setValue is
				// called.
				return defaultValue;
			}
		}

		public void GetObjectData(PickleWriter writer)
		{
			writer.Write(items);
		}

		public void SetObjectData(PickleReader reader)
		{
			items = (Hashtable) reader.Read();
		}		
	}
}
