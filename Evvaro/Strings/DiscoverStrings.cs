/*
 * Holds the English default captions for one screen as string properties that XmlSerializer reads
 * from and writes to XML. On deserialization the field initializers run first, and only elements
 * present in the file overwrite them, so a partial translation keeps English for the rest.
 */
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class DiscoverStrings{
	
		#region Discover Strings

		string m_Discover = "Discover";
		string m_NewestChannels = "Newest Channels";
		string m_MostPopular = "Most Popular";
		string m_Suggestions = "Suggestions";
		string m_Fetch = "Fetch";
		string m_Search = "Search";
			

		/// <summary>
		/// XML files must use the element name given in this attribute; if it is renamed, existing
		/// files no longer match and the default text stays in place.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("Discover", typeof(string))]
		public string Discover
		{
			get{return m_Discover;}
			set{m_Discover = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("NewestChannels", typeof(string))]
		public string NewestChannels
		{
			get{return m_NewestChannels;}
			set{m_NewestChannels = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("MostPopular", typeof(string))]
		public string MostPopular
		{
			get{return m_MostPopular;}
			set{m_MostPopular = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Suggestions", typeof(string))]
		public string Suggestions
		{
			get{return m_Suggestions;}
			set{m_Suggestions = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Fetch", typeof(string))]
		public string Fetch
		{
			get{return m_Fetch;}
			set{m_Fetch = value;}
		}
		
		
		[System.Xml.Serialization.XmlElementAttribute("Search", typeof(string))]
		public string Search
		{
			get{return m_Search;}
			set{m_Search = value;}
		}
		
		#endregion // Discover strings

		
	}
}
