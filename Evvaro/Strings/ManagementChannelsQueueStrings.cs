/*
 * Holds English default labels for a refresh-queue display as XmlSerializer-bound properties; a
 * loaded XML file replaces only the elements it contains.
 */
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class ManagementChannelsQueueStrings{
	
		#region ManagementChannelsQueue Strings

		/// <summary>
		/// The first two defaults end in a colon and the third has none; a loaded value replaces
		/// the whole string, punctuation included.
		/// </summary>
		string m_CurrentlyRefreshing = "Channel Currently Refreshing :";
		string m_RemainingToRefresh = "Channels To Refresh :";
		string m_DiskSpaceUsed = "Disk Space Used by Evvaro Data";
			

		[System.Xml.Serialization.XmlElementAttribute("CurrentlyRefreshing", typeof(string))]
		public string CurrentlyRefreshing
		{
			get{return m_CurrentlyRefreshing;}
			set{m_CurrentlyRefreshing = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("RemainingToRefresh", typeof(string))]
		public string RemainingToRefresh
		{
			get{return m_RemainingToRefresh;}
			set{m_RemainingToRefresh = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("DiskSpaceUsed", typeof(string))]
		public string DiskSpaceUsed
		{
			get{return m_DiskSpaceUsed;}
			set{m_DiskSpaceUsed = value;}
		}
		
		#endregion // ManagementChannelsQueue strings

	}
}
