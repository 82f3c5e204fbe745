using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Utils;
using Pickle;


namespace Evvaro
{
	/// <summary>
	/// Class handling the download management options
	/// </summary>
	public class DownloadManagerConfig : ConfigItem
	{
		public DownloadManagerConfig()
		{}

		public DownloadManagerConfig(PickleToken uselessToken)
		{}

		/// <summary>
		/// Gets or sets a value indicating whether [automatically download podcast].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [automatically download podcast]; otherwise, <c>false</c>.
		/// </value>
		public bool automaticallyDownloadPodcast
		{
			get
			{
				return (bool) getValue("automaticallyDownloadPodcast",true);
			}
			set
			{
				setValue("automaticallyDownloadPodcast",value);
			}
		}
		public bool blockHibernation
		{
			get
			{
				return (bool) getValue("hibernation",false);
			}
			set
			{
				setValue("hibernation",value);
			}
		}

		public string playlist
		{
			get
			{
				return (string) getValue("playlist",".pls");
			}
			set
			{
				setValue("playlist",value);
			}
		}

		///method that gets the download path of the download manager, depending on the user's settings
		public string getDownloadPath()
		{
			//the download folder holds the user id in its name
			string s = this.workingFolder;
			// Each user gets a subfolder, for example "\Storage Card\evvaro data" becomes
			// "\Storage Card\evvaro data\<UserID>".
			s = s + "/" + UserManager.getInstance().UserID;
			return s;
		}

		public string workingFolder
		{
			get
			{
				// Defaults beside the running assembly; the default is not stored until the
				// property is set.
				return (string) getValue ("workingFolder", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"/evvaro data");
			}
			set
			{
				setValue("workingFolder",value);
			}
		}
		
		public int freeSpaceToKeep
		{
			get
			{
				// Default is 15; the unit is set by the code that reads this value.
				return (int) getValue("freeSpace",15);
			}
			set
			{
				setValue("freeSpace",value);
			}
		}
	}
}
