/*
 * Holds the English labels for a general settings page, each a string property that XmlSerializer
 * binds to a same-named XML element. When a file is deserialized, the defaults from the field
 * initializers remain for every element the file omits.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class ManagementGeneralSettingStrings{

		#region ManagementGeneralSetting Strings

		string m_DownloadLocation = "Download Location";
		string m_MinimumDiskSpace = "Minimum disk space to be kept free";
		string m_AllowAdultContent = "Allow Adult Content";
		/// <summary>
		/// The field, the property and the XML element all use the spelling NeverHybernate; a
		/// translation file must match that exact element name, or its value is ignored and the
		/// default remains.
		/// </summary>
		string m_NeverHybernate = "Never hybernate while downloading";
		string m_PlaylistType = "Playlist Type";

		[System.Xml.Serialization.XmlElementAttribute("DownloadLocation", typeof(string))]
		public string DownloadLocation
		{
			get{return m_DownloadLocation;}
			set{m_DownloadLocation = value;}
		}


		[System.Xml.Serialization.XmlElementAttribute("MinimumDiskSpace", typeof(string))]
		public string MinimumDiskSpace
		{
			get{return m_MinimumDiskSpace;}
			set{m_MinimumDiskSpace = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("AllowAdultContent", typeof(string))]
		public string AllowAdultContent
		{
			get{return m_AllowAdultContent;}
			set{m_AllowAdultContent = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("NeverHybernate", typeof(string))]
		public string NeverHybernate
		{
			get{return m_NeverHybernate;}
			set{m_NeverHybernate = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("PlaylistType", typeof(string))]
		public string PlaylistType
		{
			get{return m_PlaylistType;}
			set{m_PlaylistType = value;}
		}


		
		#endregion // ManagementGeneralSetting strings

	}
}
