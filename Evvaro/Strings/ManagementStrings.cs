/*
 * Holds the English defaults for a management menu and its section titles, each a string property
 * that XmlSerializer binds to the XML element named in its attribute. When a language file is
 * deserialized, the field initializers run first and only the elements present in the file
 * overwrite them, so untranslated entries remain in English. The setters store values without
 * checking them, so an empty element yields empty text.
 */
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class ManagementStrings{
	
		#region Management Strings

		string m_Management = "Management";
		string m_GeneralSettings = "General Settings";
		/// <summary>
		/// The apostrophe can appear literally inside XML element text, so a translation needs no
		/// escaping for it.
		/// </summary>
		string m_ChannelsQueue = "Channel's Queue";
		string m_PodcastQueue = "Podcast Queue";
		/// <summary>
		/// The field and the element are named DiskSpaceManagement while the text reads Disk Space
		/// Manager; XML files must use the element name.
		/// </summary>
		string m_DiskSpaceManagement = "Disk Space Manager";
		string m_InternetConnection = "Internet Connection";
		string m_UserProfile = "User Profile";
		string m_About = "About";
		string m_GestureMode = "Gesture Mode";
		string m_Language = "Language";
		string m_Login = "Login";
		string m_Logout = "Logout";
		/// <summary>
		/// Close also exists in SoftKeysStrings under the same element name; the two are separate
		/// classes, so each must be set separately.
		/// </summary>
		string m_Close = "Close";

		[System.Xml.Serialization.XmlElementAttribute("Management", typeof(string))]
		public string Management
		{
			get{return m_Management;}
			set{m_Management = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("GeneralSettings", typeof(string))]
		public string GeneralSettings
		{
			get{return m_GeneralSettings;}
			set{m_GeneralSettings = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("ChannelsQueue", typeof(string))]
		public string ChannelsQueue
		{
			get{return m_ChannelsQueue;}
			set{m_ChannelsQueue = value;}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("PodcastQueue", typeof(string))]
		public string PodcastQueue
		{
			get{return m_PodcastQueue;}
			set{m_PodcastQueue= value;}
		}
		[System.Xml.Serialization.XmlElementAttribute("DiskSpaceManagement", typeof(string))]
		public string DiskSpaceManagement
		{
			get{return m_DiskSpaceManagement;}
			set{m_DiskSpaceManagement= value;}
		}
		[System.Xml.Serialization.XmlElementAttribute("InternetConnection", typeof(string))]
		public string InternetConnection
		{
			get{return m_InternetConnection;}
			set{m_InternetConnection= value;}
		}
		[System.Xml.Serialization.XmlElementAttribute("UserProfile", typeof(string))]
		public string UserProfile
		{
			get{return m_UserProfile;}
			set{m_UserProfile= value;}
		}
		[System.Xml.Serialization.XmlElementAttribute("About", typeof(string))]
		public string About
		{
			get{return m_About;}
			set{m_About = value;}
		}
		[System.Xml.Serialization.XmlElementAttribute("GestureMode", typeof(string))]
		public string GestureMode
		{
			get{return m_GestureMode;}
			set{m_GestureMode = value;}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Language", typeof(string))]
		public string Language
		{
			get{return m_Language;}
			set{m_Language= value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Login", typeof(string))]
		public string Login
		{
			get{return m_Login;}
			set{	m_Login = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Logout", typeof(string))]
		public string Logout
		{
			get{return m_Logout;}
			set{m_Logout= value;}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Close", typeof(string))]
		public string Close
		{
			get{return m_Close;}
			set{m_Close= value;}
		}
	
		#endregion
		
	}
}
