/*
 * Holds one label, DiskSpaceUsed, with the same element name and default as in
 * ManagementChannelsQueueStrings; the classes are separate, so a value loaded into one does not
 * affect the other.
 */
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class ManagementPodcastQueueStrings{

		#region ManagementPodcastQueue Strings

		string m_DiskSpaceUsed = "Disk Space Used by Evvaro Data";

		[System.Xml.Serialization.XmlElementAttribute("DiskSpaceUsed", typeof(string))]
		public string DiskSpaceUsed
		{
			get{return m_DiskSpaceUsed;}
			set{m_DiskSpaceUsed = value;}
		}
		
		#endregion // ManagementPodcastQueue strings
		
	}
}
