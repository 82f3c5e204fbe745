/*
 * Holds the English labels for a user profile form as XmlSerializer-bound string properties. Each
 * label is read from the matching XML element when one is present and otherwise keeps its default.
 * The defaults are captions such as Email or Old Password, not user data.
 */
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class ManagementUserProfileStrings{
	
		#region ManagementUserProfile Strings

		string m_Email = "Email";
		string m_OldPassword = "Old Password";
		string m_NewPassword = "New Password";
		/// <summary>
		/// The element is named ReEnterPassword, but the default text is only Re-enter; that
		/// shorter label is used unless a file supplies another.
		/// </summary>
		string m_ReEnterPassword = "Re-enter";
		string m_FirstName = "First Name";
		string m_LastName = "Last Name";
		string m_City = "City";
		string m_Country = "Country";
		string m_Sex = "Sex";
		/// <summary>
		/// The m/d/y order is part of the label text only; nothing in this class reads or checks
		/// dates.
		/// </summary>
		string m_Birthdate = "Birthdate(m/d/y)";

		[System.Xml.Serialization.XmlElementAttribute("Email", typeof(string))]
		public string Email
		{
			get{return m_Email;}
			set{m_Email = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("OldPassword", typeof(string))]
		public string OldPassword
		{
			get{return m_OldPassword;}
			set{m_OldPassword = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("NewPassword", typeof(string))]
		public string NewPassword
		{
			get{return m_NewPassword;}
			set{m_NewPassword = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("ReEnterPassword", typeof(string))]
		public string ReEnterPassword
		{
			get{return m_ReEnterPassword;}
			set{m_ReEnterPassword = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("FirstName", typeof(string))]
		public string FirstName
		{
			get{return m_FirstName;}
			set{m_FirstName = value;}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("LastName", typeof(string))]
		public string LastName
		{
			get{return m_LastName;}
			set{m_LastName= value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("City", typeof(string))]
		public string City
		{
			get{return m_City;}
			set{m_City= value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Country", typeof(string))]
		public string Country
		{
			get{return m_Country;}
			set{m_Country= value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Sex", typeof(string))]
		public string Sex
		{
			get{return m_Sex;}
			set{m_Sex= value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("Birthdate", typeof(string))]
		public string Birthdate
		{
			get{return m_Birthdate;}
			set{m_Birthdate= value;}
		}

		
		#endregion // ManagementUserProfile strings

	}
}
