/*
 * Holds one caption, serialized as a Version element; its English default ends in a colon, and a
 * translation replaces that punctuation along with the words.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class ManagementAboutStrings{
	
		#region ManagementAbout Strings

		string m_Version = "Version:";
			

		[System.Xml.Serialization.XmlElementAttribute("Version", typeof(string))]
		public string Version
		{
			get{return m_Version;}
			set{m_Version = value;}
		}
		
		#endregion // ManagementAbout strings

	}
}
