/*
 * Holds the English labels for viewing allowed and blocked connections and for moving a selected
 * one between them. Each label is bound by XmlSerializer to a same-named element, and omitted
 * elements keep these defaults.
 */
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class ManagementInternetConnectionStrings{

		#region ManagementInternetConnection Strings

		/// <summary>
		/// Only this label ends in a colon; each string is replaced wholesale by a loaded value, so
		/// punctuation is part of what a translation supplies.
		/// </summary>
		string m_ViewAllowedConnections = "View Allowed Connections:";
		string m_ViewBlockedConnections = "View Blocked Connections";
		string m_BlockSelected = "Block Selected Connection";
		string m_AllowSelected = "Allow Selected Connection";

		[System.Xml.Serialization.XmlElementAttribute("ViewAllowedConnections", typeof(string))]
		public string ViewAllowedConnections
		{
			get{return m_ViewAllowedConnections;}
			set{m_ViewAllowedConnections = value;}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("ViewBlockedConnections", typeof(string))]
		public string ViewBlockedConnections
		{
			get{return m_ViewBlockedConnections;}
			set{m_ViewBlockedConnections= value;}
		}
		[System.Xml.Serialization.XmlElementAttribute("BlockSelected", typeof(string))]
		public string BlockSelected
		{
			get{return m_BlockSelected;}
			set{m_BlockSelected= value;}
		}
		[System.Xml.Serialization.XmlElementAttribute("AllowSelected", typeof(string))]
		public string AllowSelected
		{
			get{return m_AllowSelected;}
			set{m_AllowSelected= value;}
		}

		
		#endregion // ManagementInternetConnection strings

	}
}
