/*
 * Holds the English title and column text for a per-channel disk usage list. Each property maps to
 * a same-named XML element, and any element missing from a loaded file keeps its default.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class ManagementDiskSpaceManagerStrings{

		#region ManagementDiskSpaceManager Strings

		/// <summary>
		/// There are two headings, one with a scanning suffix and one without, and each must be
		/// translated separately.
		/// </summary>
		string m_YourChannelsScanning = "Your Channels (Scanning...)";
		string m_YourChannels = "Your Channels";
		string m_ChannelName = "Channel Name";
		/// <summary>
		/// The KB unit is part of the text itself, so editing it changes only the heading and not
		/// any number.
		/// </summary>
		string m_Size = "Size (KB)";

		[System.Xml.Serialization.XmlElementAttribute("YourChannelsScanning", typeof(string))]
		public string YourChannelsScanning
		{
			get{return m_YourChannelsScanning;}
			set{m_YourChannelsScanning = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("YourChannels", typeof(string))]
		public string YourChannels
		{
			get{return m_YourChannels;}
			set{m_YourChannels = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("ChannelName", typeof(string))]
		public string ChannelName
		{
			get{return m_ChannelName;}
			set{m_ChannelName = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Size", typeof(string))]
		public string Size
		{
			get{return m_Size;}
			set{m_Size= value;}
		}
		
		#endregion // ManagementDiskSpaceManager strings

	}
}
