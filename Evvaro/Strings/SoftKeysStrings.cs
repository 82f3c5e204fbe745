/*
 * Holds the English defaults for short button captions such as Menu, Done, Yes and No.
 * XmlSerializer binds each one to a same-named XML element, and a loaded file overrides only the
 * elements it includes.
 */
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class SoftKeysStrings{
	
#region SoftKeys Strings

		/// <summary>
		/// The property and the element are named MyHub, but the default text is My Channels; files
		/// must use the MyHub tag to change it.
		/// </summary>
		string m_MyHub = "My Channels";
		string m_Menu = "Menu";
		string m_Done = "Done";
		string m_Cancel = "Cancel";
		string m_Close = "Close";
		string m_Save = "Save";
		string m_Yes = "Yes";
		string m_No = "No";

		[System.Xml.Serialization.XmlElementAttribute("MyHub", typeof(string))]
		public string MyHub
		{
			get{return m_MyHub;}
			set{m_MyHub = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Menu", typeof(string))]
		public string Menu
		{
			get{return m_Menu;}
			set{m_Menu = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Done", typeof(string))]
		public string Done
		{
			get{return m_Done;}
			set{m_Done = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Cancel", typeof(string))]
		public string Cancel
		{
			get{return m_Cancel;}
			set{m_Cancel = value;}
		}
		

		/// <summary>
		/// ManagementStrings has a separate Close entry, and setting one does not change the other.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("Close", typeof(string))]
		public string Close
		{
			get{return m_Close;}
			set{m_Close = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Save", typeof(string))]
		public string Save
		{
			get{return m_Save;}
			set{m_Save = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Yes", typeof(string))]
		public string Yes
		{
			get{return m_Yes;}
			set{m_Yes = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("No", typeof(string))]
		public string No
		{
			get{return m_No;}
			set{m_No = value;}
		}

		#endregion // SoftKeys strings
	}
}
