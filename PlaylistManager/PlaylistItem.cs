/*
 * Holds one playlist entry, a file path and the media type derived from its extension, both kept
 * in a Hashtable that is pickled as a whole.
 */
using System;
using Pickle;
using Utils;
using System.IO;
using PlaylistManager;
using System.Collections;

namespace PlaylistManager
{
	public class PlayListItem : IPickleable
	{
		#region Inner Enums
		public enum MediaType
		{
			Audio,
			Video,
			Image,
			Unknow
		}
		#endregion

		#region Variables
		private string filePath { get { if(properties["filePath"]==null) properties["filePath"]=""; return (string)properties["filePath"]; } set { if(properties["filePath"]==null) properties["filePath"]=""; properties["filePath"]=value; } }
		/// <summary>
		/// Stored as an int; reads as Unknow when the key is absent.
		/// </summary>
		private MediaType type { get { if(properties["type"]==null) properties.Add("type",(int)MediaType.Unknow); return (MediaType)(int)properties["type"]; } set { if(properties["type"]==null) properties.Add("type",(int)MediaType.Unknow); properties["type"]=(int)value; } }
		private Hashtable properties=new Hashtable();
		#endregion

		#region Constructor


		/// <summary>
		/// Leaves the path empty and the type Unknow until SetObjectData replaces the table.
		/// </summary>
		public PlayListItem(PickleToken token)
		{}

		public PlayListItem(string fPath)
		{
			filePath=fPath;
			type=findMediaType(fPath);
		}

		/// <summary>
		/// Matches on the lower-cased extension, so clip.MP4 gives .mp4 and Video, while a path
		/// without an extension gives an empty string and Unknow.
		/// </summary>
		private static MediaType findMediaType(string filePath)
		{
			string ext=System.IO.Path.GetExtension(filePath).ToLower();
			if(ext.Equals(".mov") || ext.Equals(".flv") || ext.Equals(".wmv")|| ext.Equals(".mp4")|| ext.Equals(".m4v"))
				return MediaType.Video;
			else if(ext.Equals(".mp3") || ext.Equals(".wma"))
				return MediaType.Audio;
			else if(ext.Equals(".jpg")||ext.Equals(".gif")||ext.Equals(".png"))
				return MediaType.Image;
			return MediaType.Unknow;
		}
		#endregion
		#region public methods
		public string getFilePath()
		{return filePath;}

		public MediaType getMediaType()
		{return type;}
		#endregion
		#region IPickleable Members

		public void GetObjectData(PickleWriter writer)
		{
			writer.Write(properties);
		}

		public void SetObjectData(PickleReader reader)
		{
			properties=(Hashtable)reader.Read();
		}

		#endregion
	}
}
