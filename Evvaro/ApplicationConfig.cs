/*
 * Holds the application-wide settings as typed properties over the inherited items table, which
 * ConfigItem writes to and reads from the data file as a whole. Most properties add their default
 * to the table the first time they are read or written, so that default is then stored and saved
 * with the file. minutesBetweenChecks, autoUpdateActive, interfaceLanguage and searchLanguage
 * instead go through getValue and setValue, which return the default without storing it. Some
 * defaults depend on other settings or on the device: versionType and showStatusMonitor read
 * OEMBuild, and EnlargeTitleBar asks DpiHelper.
 */
using System.IO;
using System.Reflection;
using System.Globalization;

using Utils;
using Pickle;


namespace Evvaro
{
	/// <summary>
	/// Summary description for ApplicationConfig.
	/// </summary>
	public sealed class ApplicationConfig : ConfigItem
	{
		public ApplicationConfig()
		{
		}
		/// <summary>
		/// The token is ignored; the implicit base() call still gives the instance an empty items
		/// table.
		/// </summary>
		public ApplicationConfig(PickleToken uselessToken)
		{}
		#region Value Properties
		public bool DisplayHotItemHelp
		{
			get
			{
				// Hashtable returns null for a missing key, so the default true is added once on
				// the first read and from then on is saved like a user-set value.
				if ( items["DisplayHotItemHelp"] == null)
					items.Add("DisplayHotItemHelp",true);
				// The cast requires the stored value to be a bool; a value of another type read
				// from the data file would make it throw InvalidCastException.
				return (bool) items["DisplayHotItemHelp"];
			}
			set
			{
				// Adding the default only makes sure the key exists; the assignment on the next
				// line overwrites it with value.
				if ( items["DisplayHotItemHelp"] == null)
					items.Add("DisplayHotItemHelp",true);
				items["DisplayHotItemHelp"] = value;  
			}
		}
		public bool FirstHotItem
		{
			get
			{
				if ( items["FirstHotItem"] == null)
					items.Add("FirstHotItem",true);
				return (bool) items["FirstHotItem"];
			}
			set
			{
				if ( items["FirstHotItem"] == null)
					items.Add("FirstHotItem",true);
				items["FirstHotItem"] = value;  
			}
		}
		public bool DisplayImageViewerHelp
		{
			get
			{
				if ( items["DisplayImageViewerHelp"] == null)
					items.Add("DisplayImageViewerHelp",true);
				return (bool) items["DisplayImageViewerHelp"];
			}
			set
			{
				if ( items["DisplayImageViewerHelp"] == null)
					items.Add("DisplayImageViewerHelp",true);
				items["DisplayImageViewerHelp"] = value;  
			}
		}
		public bool FastNavigation
		{
			get
			{
				if ( items["FastNavigation"] == null)
					items.Add("FastNavigation",true);
				return (bool) items["FastNavigation"];
			}
			set
			{
				if ( items["FastNavigation"] == null)
					items.Add("FastNavigation",true);
				items["FastNavigation"] = value;  
			}
		}
		public bool OEMBuild
		{
			get
			{
				// OEMBuild defaults to false; versionType and showStatusMonitor read it to choose
				// their own defaults, so reading either of them can also add this key.
				if ( items["OEMBuild"] == null)
					items.Add("OEMBuild",false);
				return (bool) items["OEMBuild"];
			}
			set
			{
				if ( items["OEMBuild"] == null)
					items.Add("OEMBuild",false);
				items["OEMBuild"] = value;  
			}
		}
		public string CurrentLanguage
		{
			get
			{
				// The culture name, for example "en-US", is captured on first access and stored,
				// so later changes to the current culture no longer affect this value.
				if (items["CurrentLanguage"] == null)
					items.Add("CurrentLanguage",CultureInfo.CurrentCulture.Name);
				return (string) items["CurrentLanguage"];
			}
			set
			{
				if ( items["CurrentLanguage"] == null)
					items.Add("CurrentLanguage",CultureInfo.CurrentCulture.Name);
				items["CurrentLanguage"] = value;  
			}
		}
		public int  FullScreenKey
		{
			get
			{
				if ( items["FullScreenKey"] == null)
					items.Add("FullScreenKey",-1);
				return (int) items["FullScreenKey"];
			}
			set
			{
				if ( items["FullScreenKey"] == null)
					items.Add("FullScreenKey",-1);
				items["FullScreenKey"] = value;  
			}
		}

		public bool EnlargeTitleBar
		{
			get
			{
				// The stored key is spelled enlargeTitleBar rather than the property name, so
				// saved files carry that key; the default is true when DpiHelper reports a Pocket
				// PC and false otherwise.
				if ( items["enlargeTitleBar"] == null)
					if ( DpiHelper.isPocketPC())
						items.Add("enlargeTitleBar",true);
					else
						items.Add("enlargeTitleBar",false);
				return (bool)items["enlargeTitleBar"];
			}
			set
			{
				if ( items["enlargeTitleBar"] == null)
					if ( DpiHelper.isPocketPC())
						items.Add("enlargeTitleBar",true);
					else
						items.Add("enlargeTitleBar",false);
				items["enlargeTitleBar"] = value;  
			}
		}
		public string versionInfo
		{
			get
			{
				// The default is the string "false", not a bool, since the value is read back with
				// a string cast.
				if ( items["versionInfo"] == null)
					items.Add("versionInfo","false");
				return (string)items["versionInfo"];
			}
			set
			{
				if ( items["versionInfo"] == null)
					items.Add("versionInfo",value);
				items["versionInfo"] = value;  
			}
		}
		public string versionType
		{
			get
			{
				// The default follows OEMBuild, giving an OEM build its own type string and any
				// other build "Release"; once stored, later changes to OEMBuild no longer alter
				// it.
				if ( items["versionType"] == null)
					if ( OEMBuild )
						items.Add("versionType","braribex");
					else
						items.Add("versionType","Release");
				return (string)items["versionType"];
			}
			set
			{
				if ( items["versionType"] == null)
					items.Add("versionType",value);
				items["versionType"] = value;  
			}
		}

		public bool showStatusMonitor
		{
			get
			{
				// Stored under statusMonitor; the monitor is off by default for OEM builds and on
				// otherwise.
				if ( items["statusMonitor"] == null)
					if (OEMBuild)
						items.Add("statusMonitor",false);
					else
						items.Add("statusMonitor",true);
				return (bool)items["statusMonitor"];
			}
			set
			{
				if ( items["statusMonitor"] == null)
					items.Add("statusMonitor",value);
				items["statusMonitor"] = value;  
			}
		}

		public string platformInfo
		{
			get
			{
				if ( items["platformInfo"] == null)
					items.Add("platformInfo","pocketpc");
				return (string)items["platformInfo"];
			}
			set
			{
				if ( items["platformInfo"] == null)
					items.Add("platformInfo",value);
				items["platformInfo"] = value;  
			}
		}
		
		public int minutesBetweenChecks
		{
			get
			{
				// getValue returns 60 when the key is absent but does not store it, so the value
				// is only written to the file after a set.
				return (int) getValue("minutesBetweenChecks",60);
			}
			set
			{
				setValue("minutesBetweenChecks",value);
			}

		}
		public bool autoUpdateActive
		{
			get
			{
				return (bool) getValue("autoUpdate",true);
			}
			set
			{
				setValue("autoUpdate",value);
			}

		}


		public string interfaceLanguage
		{
			get
			{
				return (string) getValue ("interfaceLanguage","english");
			}
			set
			{
				setValue("interfaceLanguage",value);
			}
		}

		public string searchLanguage
		{
			get
			{
				return (string) getValue ("searchLanguage","english");
			}
			set
			{
				setValue("searchLanguage",value);
			}
		}
		
		public string homeTextColor
		{
			get
			{
				if ( items["homeTextColor"] == null)
					items.Add("homeTextColor","WhiteSmoke");
				
				return (string)items["homeTextColor"];
				
			}
			set
			{
				if ( items["homeTextColor"] == null)
					items.Add("homeTextColor",value);
				items["homeTextColor"] = value; 
			}
		}
		
		public string homeBorderColor
		{
			get
			{
				if ( items["homeBorderColor"] == null)
					items.Add("homeBorderColor","Black");
				
				return (string)items["homeBorderColor"];
				
			}
			set
			{
				if ( items["homeBorderColor"] == null)
					items.Add("homeBorderColor",value);
				items["homeBorderColor"] = value; 
			}
		}
		
		public string homeSelectedColor
		{
			get
			{
				if ( items["homeSelectedColor"] == null)
					items.Add("homeSelectedColor","DarkCyan");
				
				return (string)items["homeSelectedColor"];
				
			}
			set
			{
				if ( items["homeSelectedColor"] == null)
					items.Add("homeSelectedColor",value);
				items["homeSelectedColor"] = value; 
			}
		}
		
		public string homeClickedColor
		{
			get
			{
				if ( items["homeClickedColor"] == null)
					items.Add("homeClickedColor","LightCyan");
				
				return (string)items["homeClickedColor"];
				
			}
			set
			{
				if ( items["homeClickedColor"] == null)
					items.Add("homeClickedColor",value);
				items["homeClickedColor"] = value; 
			}
		}
		
		public string homeImagePath
		{
			get
			{
				// The default is built from the folder holding the running assembly: with the
				// assembly in \Program Files\Evvaro it becomes \Program
				// Files\Evvaro/static/images/Background.jpg, separators mixed as concatenated.
				if ( items["homeImagePath"] == null)
					items.Add("homeImagePath",Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"/static/images/Background.jpg");
				
				return (string)items["homeImagePath"];
				
			}
			set
			{
				if ( items["homeImagePath"] == null)
					items.Add("homeImagePath",value);
				items["homeImagePath"] = value; 
			}
		}

		#endregion
	}
}
