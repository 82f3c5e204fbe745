/*
 * Supplies the captions for actions on an item or channel, each a string property that
 * XmlSerializer binds to the child element named in its attribute. The English defaults stay in
 * effect for any element an XML file leaves out, while an element that is present but empty sets
 * the text to an empty string. No setter checks its value, so a null assigned in code is returned
 * unchanged.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace Evvaro.Strings{
	public class ItemActionStrings{

		
		#region Item Action Strings

		string m_Action = "Action";
		string m_OpenWeb = "Open Web";
		string m_BlogThis = "Blog This";
		string m_EmailThis = "Email This";
		/// <summary>
		/// PlayPodcast and StreamPodcast have separate element names, so a translation must supply
		/// both for both labels to change.
		/// </summary>
		string m_PlayPodcast = "Play Podcast";
		string m_StreamPodcast = "Stream Podcast";
		string m_RefreshNow = "Refresh Now";
		/// <summary>
		/// The field and the element are named DogIt while the default text reads Subscribe;
		/// translation files must use the DogIt tag, even though the label says something else.
		/// </summary>
		string m_DogIt = "Subscribe";
		string m_SaveEnclosure = "Save Enclosure";
		string m_DeleteItem = "Delete Item";
		string m_PlayChannel = "Play Channel";
		string m_PreviousItem = "Previous Item";
		string m_NextItem = "Next Item";
		string m_EditChannel = "Edit Channel";
		string m_ForceDownload = "Force Download";

		[System.Xml.Serialization.XmlElementAttribute("Action", typeof(string))]
		public string Action
		{
			get{return m_Action;}
			set{m_Action = value;}
		}


		[System.Xml.Serialization.XmlElementAttribute("DogIt", typeof(string))]
		public string DogIt
		{
			get{return m_DogIt;}
			set{m_DogIt = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("RefreshNow", typeof(string))]
		public string RefreshNow
		{
			get{return m_RefreshNow;}
			set{m_RefreshNow = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("OpenWeb", typeof(string))]
		public string OpenWeb
		{
			get{return m_OpenWeb;}
			set{m_OpenWeb = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("BlogThis", typeof(string))]
		public string BlogThis
		{
			get{return m_BlogThis;}
			set{m_BlogThis = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("EmailThis", typeof(string))]
		public string EmailThis
		{
			get{return m_EmailThis;}
			set{m_EmailThis = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("PlayPodcast", typeof(string))]
		public string PlayPodcast
		{
			get{return m_PlayPodcast;}
			set{m_PlayPodcast = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("StreamPodcast", typeof(string))]
		public string StreamPodcast
		{
			get{return m_StreamPodcast;}
			set{m_StreamPodcast = value;}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("SaveEnclosure", typeof(string))]
		public string SaveEnclosure
		{
			get{return m_SaveEnclosure;}
			set{m_SaveEnclosure = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("DeleteItem", typeof(string))]
		public string DeleteItem
		{
			get{return m_DeleteItem;}
			set{m_DeleteItem = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("PlayChannel", typeof(string))]
		public string PlayChannel
		{
			get{return m_PlayChannel;}
			set{m_PlayChannel= value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("PreviousItem", typeof(string))]
		public string PreviousItem
		{
			get{return m_PreviousItem;}
			set{m_PreviousItem= value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("NextItem", typeof(string))]
		public string NextItem
		{
			get{return m_NextItem;}
			set{m_NextItem= value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("EditChannel", typeof(string))]
		public string EditChannel
		{
			get{return m_EditChannel;}
			set{m_EditChannel= value;}
		}
		/// <summary>
		/// The setters only store the field and notify nothing, so changing a value here does not
		/// by itself update a caption that was already read from it.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("ForceDownload", typeof(string))]
		public string ForceDownload
		{
			get{return m_ForceDownload;}
			set{m_ForceDownload= value;}
		}
		
		#endregion // enditem Action Strings

	}
}
