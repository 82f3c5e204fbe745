/*
 * Holds the English labels for a playlist view and its latest-media lists. XmlSerializer binds
 * each label to a same-named element, and any element a file omits keeps its default.
 */
using System.Windows.Forms;
using System.Xml;

namespace Evvaro.Strings{
	public class PlaylistStrings{
		
		#region Player Strings

		/// <summary>
		/// Each Latest label is its own element, so a file can translate some of them and leave the
		/// rest in English.
		/// </summary>
		string m_Playlist = "Playlist";
		string m_LatestAudio = "Latest Audio";
		string m_LatestVideo = "Latest Video";
		string m_LatestPictures = "Latest Pictures";

		[System.Xml.Serialization.XmlElementAttribute("Playlist", typeof(string))]
		public string Playlist
		{
			get{return m_Playlist;}
			set{m_Playlist = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("LatestAudio", typeof(string))]
		public string LatestAudio
		{
			get{return m_LatestAudio;}
			set{m_LatestAudio = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("LatestVideo", typeof(string))]
		public string LatestVideo
		{
			get{return m_LatestVideo;}
			set{m_LatestVideo = value;}
		}

		[System.Xml.Serialization.XmlElementAttribute("LatestPictures", typeof(string))]
		public string LatestPictures
		{
			get{return m_LatestPictures;}
			set{m_LatestPictures= value;}
		}
		
		#endregion // Player strings
		
	}
}
