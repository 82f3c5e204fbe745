/*
 * Keeps one playlist manager per user, holding audio, video and image items in three lists inside
 * a Hashtable that is pickled whole to a per-user file. getInstance loads it lazily for the
 * current user and falls back to an empty manager when the file can't be read. Every load hooks
 * the download manager, so each finished podcast download becomes a playlist item. Items are
 * sorted into a list by media type and saved on each add. On request, a list loses the entries
 * whose files no longer exist and is written out as an ASX or PLS file, whose path is returned for
 * a player to open.
 */
using System;
using Pickle;
using System.IO;
using System.Collections;
using Evvaro;
using PlaylistManager;
using DownloadManager;
using Utils2003;
using System.Reflection;

namespace Evvaro
{
	/// <summary>
	/// This class creates and manages the playlist xml/asx file
	/// </summary>
	public class PlaylistManager : IPickleable
	{
        public enum PlayListType
        {
            ASX,
            PLS
        };

        /// <summary>
        /// Setting this also saves the manager, through the private property's setter.
        /// </summary>
        public PlayListType PlayListGenerateType { set { m_generationType = value; } get { return m_generationType; } }
        #region Private variables
		/// <summary>
		/// Relative to a folder named after the user ID under the executable's directory, so user 3
		/// gives the application folder followed by 3/DataFiles/playlistmanager.bin.
		/// </summary>
		public const string fileName="DataFiles/playlistmanager.bin";
		/// <summary>
		/// Stored as an int in the Hashtable and read back as ASX when the key is absent, for
		/// example after SetObjectData has replaced the table; the setter persists at once with
		/// save().
		/// </summary>
		private PlayListType m_generationType { get { if(properties["m_generationType"]==null) properties.Add("m_generationType",(int)PlayListType.ASX); return (PlayListType)(int)properties["m_generationType"]; } set { if(properties["m_generationType"]==null) properties.Add("m_generationType",(int)PlayListType.ASX); properties["m_generationType"]=(int)value; save(); } }
        /// <summary>
        /// Each list getter creates and stores an empty list on first access, so callers never get
        /// null and items added to the returned list land in the table that gets pickled.
        /// </summary>
        private ArrayList imagePlaylist { get { if(properties["imagePlaylist"]==null) properties.Add("imagePlaylist",new ArrayList()); return (ArrayList)properties["imagePlaylist"]; } set { if(properties["imagePlaylist"]==null) properties.Add("imagePlaylist",new ArrayList()); properties["imagePlaylist"]=value; save(); } }
        private ArrayList videoPlaylist { get { if(properties["videoPlaylist"]==null) properties.Add("videoPlaylist",new ArrayList()); return (ArrayList)properties["videoPlaylist"]; } set { if(properties["videoPlaylist"]==null) properties.Add("videoPlaylist",new ArrayList()); properties["videoPlaylist"]=value; save(); } }
        private ArrayList audioPlaylist { get { if(properties["audioPlaylist"]==null) properties.Add("audioPlaylist",new ArrayList()); return (ArrayList)properties["audioPlaylist"]; } set { if(properties["audioPlaylist"]==null) properties.Add("audioPlaylist",new ArrayList()); properties["audioPlaylist"]=value; save(); } }
        private Hashtable properties=new Hashtable();

        #endregion
		#region Singleton impl

		/// <summary>
		/// Cached manager for the user whose ID was current at the last load; Reload replaces it.
		/// </summary>
		private static PlaylistManager instance=null;
        #endregion
        #region singleton like part
        /// <summary>
        /// Reached when load cannot read a saved file, giving an empty manager with default
        /// settings.
        /// </summary>
        private PlaylistManager()
		{
            // ensure to preload lists
			if(audioPlaylist==null) audioPlaylist=new ArrayList();
			if(videoPlaylist==null) videoPlaylist=new ArrayList();
			if(imagePlaylist==null) imagePlaylist=new ArrayList();
        }
        
        /// <summary>
        /// Pickles the whole manager to the current user's file; any exception is logged and
        /// swallowed, so callers get no sign that nothing was written.
        /// </summary>
        public void save()
		{
			try
			{                
                string localPath = Assembly.GetExecutingAssembly().Location;
                string applicationPath = Path.GetDirectoryName(localPath);
                Serializer.serializeObject(Path.Combine(applicationPath,UserManager.getInstance().UserID.ToString()+"/"+fileName),this);
			}
			catch(Exception ex)
			{
				DebugLogger.getInstance().writeLine("Error saving playlist : " + ex.ToString());
			}
        }
        /// <summary>
        /// Called by load on each instance it returns, so both a loaded and a fresh manager receive
        /// download notifications.
        /// </summary>
        internal void RegisterDownloadEvents()
        {
            DownloadManager.DownloadManager.getInstance().PodcastDownloaded += new DownloadableItem.Download(PlaylistManager_PodcastDownloaded);
        }

        /// <summary>
        /// Only Podcast items, subclasses included, are added; other downloadable items are
        /// ignored. The new item's media type comes from the file extension, and addPlayListItem
        /// saves right away.
        /// </summary>
        private void PlaylistManager_PodcastDownloaded(DownloadableItem sender)
        {
            if(typeof(DownloadManager.Podcast).IsAssignableFrom(sender.GetType()))
            {
                // add to current playlist
                  this.addPlayListItem(new global::PlaylistManager.PlayListItem(((DownloadManager.Podcast)sender).getFilePath()));
                 
            }
        }
		/// <summary>
		/// Any failure while reading, including a file holding some other type, yields a new empty
		/// manager instead of an exception; the exact type comparison also rejects subclasses.
		/// </summary>
		public static PlaylistManager load(int userID)
		{
			PlaylistManager retval;
            string localPath = Assembly.GetExecutingAssembly().Location;
            string applicationPath = Path.GetDirectoryName(localPath);            
			try
			{
                object o = Serializer.deserializeObject(Path.Combine(applicationPath, userID.ToString() + "/" + fileName));
				if(o.GetType()!=typeof(PlaylistManager)) throw new Exception("Error in file");
				retval=(PlaylistManager) o;
			}
			catch
			{
				retval=new PlaylistManager();
			}
			retval.RegisterDownloadEvents();
			return retval;
		}
        /// <summary>
        /// The user ID is read only on the first call; a later user change takes effect only
        /// through Reload.
        /// </summary>
        public static PlaylistManager getInstance()
		{
			if(instance==null)
				instance=load(UserManager.getInstance().UserID);
			return instance;
        }
		public static void Reload()
		{
			instance=load(UserManager.getInstance().UserID);
		}
		#endregion 

		#region Props
		/// <summary>
		/// Each getter cleans its list and writes a playlist in the current format, returning its
		/// path, or an empty string when nothing remains or writing fails.
		/// </summary>
		public string getAudioPlaylist()
		{ return generatePlaylist(audioPlaylist,m_generationType);	}

		public string getVideoPlaylist()
		{ return generatePlaylist(videoPlaylist,m_generationType); }

		public string getImagePlaylist()
		{return generatePlaylist(imagePlaylist,m_generationType);}
		#endregion

		#region private methods
		/// <summary>
		/// Cleaning happens in place on the stored list, so removed entries are gone from memory
		/// too and drop out of the file at the next save.
		/// </summary>
		private static string generatePlaylist(ArrayList list,PlayListType type)
		{
			list=cleanPlayList(list);
			string wpath="";
			try
			{
				#region generate
				switch(type)
				{
					case PlayListType.ASX:
						wpath=generateAsxPlaylist(list);
						break;
					case PlayListType.PLS:
						wpath=generatePlsPlaylist(list);
						break;
				}
				#endregion
			}
			catch(Exception ex)
			{
				DebugLogger.getInstance().writeLine("Error generation playlist : " + ex.ToString());
			}
			return wpath;
		}
		/// <summary>
		/// Works in two passes: missing files are collected first and removed afterwards, so the
		/// first loop's indices stay valid while it walks the list. An item whose path lookup
		/// throws is logged and kept. The same list object is returned.
		/// </summary>
		private static ArrayList cleanPlayList(ArrayList list)
		{
			try
			{
                ArrayList itemsToBeDeleted = new ArrayList();
				for(int i=0;i<list.Count;i++)
				{
					PlayListItem pli=(PlayListItem)list[i];
					try
					{
						if(!File.Exists(pli.getFilePath()))
						{
							try
							{
							    itemsToBeDeleted.Add(pli);
							}
							catch(Exception ex)
							{
								DebugLogger.getInstance().writeLine("Error cleaning playlist : " + ex.ToString());
							}
						}
					}
					catch(Exception ex)
					{
						DebugLogger.getInstance().writeLine("Error getting playlist item filepath : " + ex.ToString());
					}
                }
                for (int i = 0; i < itemsToBeDeleted.Count; i++)
				{
					try
					{
						list.Remove(itemsToBeDeleted[i]);
					}
					catch(Exception ex)
					{
						DebugLogger.getInstance().writeLine("Error removing item from playlist : " + ex.ToString());
					}
                }
            }
			catch(Exception ex)
			{
				DebugLogger.getInstance().writeLine("Error cleaning playlist : " + ex.ToString());
			}
			return list;
		}

		/// <summary>
		/// Every call writes the same stream.pls in the running folder, so audio, video and image
		/// playlists overwrite one another. For two items the body is file1, title1, file2, title2,
		/// then NumberOfEntries=2. An empty list writes nothing and returns an empty string.
		/// </summary>
		private static string generatePlsPlaylist(ArrayList list)
		{
			if(list.Count==0) return "";
			string retval=Utils.SoftwareInfos.getApplicationRunningPath();
            retval += "stream.pls";
			TextWriter tw=new StreamWriter(retval);
			tw.Write("[playlist]\r\n");
			for(int i=0;i<list.Count;i++)
			{
				PlayListItem pli=(PlayListItem)list[i];
				tw.Write("file"+(i+1)+"="+pli.getFilePath()+"\r\n");
				tw.Write("title"+(i+1)+"=streaming\r\n");
			}
			tw.Write("NumberOfEntries="+list.Count+"\r\n");
			tw.Write("Version=2");
			tw.Close();
			return retval;
		}

		/// <summary>
		/// Like the PLS writer, but it uses Encoding.Default and writes one entry element per item,
		/// each holding the raw file path as its href.
		/// </summary>
		private static string generateAsxPlaylist(ArrayList list)
		{
			if(list.Count==0) return "";
			string retval=Utils.SoftwareInfos.getApplicationRunningPath() ;
			retval+="stream.asx";
			TextWriter tw=new StreamWriter(retval, false, System.Text.Encoding.Default);
			tw.Write("<ASX version=\"3.0\">\r\n");
			foreach(PlayListItem pli in list)
				tw.Write("<entry><ref href=\""+pli.getFilePath()+"\" /></entry>");
			tw.Write("</asx>");
			tw.Close();
			return retval;
		}




		#endregion
		#region Evvaro specific
		/// <summary>
		/// Writes a one-entry playlist for the given address to the same stream file the list
		/// playlists use, then starts that file so the application registered for its extension
		/// plays it.
		/// </summary>
		public void stream(string webpath)
		{
			string retval=Utils.SoftwareInfos.getApplicationRunningPath()+"stream.";
			switch(m_generationType)
			{
				case PlayListType.PLS:
					retval+="pls";
					TextWriter tw=new StreamWriter(retval);
					tw.Write("[playlist]\r\n");
					tw.Write("file1="+webpath+"\r\n");
					tw.Write("title1=streaming\r\n");
					tw.Write("NumberOfEntries=1\r\n");
					tw.Write("Version=2");
					tw.Close();
					break;
				case PlayListType.ASX:
					retval+="asx";
					TextWriter tw2=new StreamWriter(retval);
					tw2.Write("<ASX version=\"3.0\">\r\n");
					tw2.Write("<entry><ref href=\""+webpath+"\" /></entry>");
					tw2.Write("</asx>");
					tw2.Close();
					break;
			}
			OpenNETCF.Diagnostics.Process.Start(retval);
        }

        /// <summary>
        /// Builds the playlist from the channel's podcast list rather than from the stored items,
        /// and does not check that the files exist. Channel 7 gives channel7.pls or channel7.asx in
        /// the running folder. PLS entries repeat the address as the title and give length -1.
        /// </summary>
        public string generateChannelPlaylist(int channelID)
        {
            string[] channels = ChannelManager.getInstance().getChannel(channelID).getPodcastList();
           string retval = string.Format("{0}channel{1}.", Utils.SoftwareInfos.getApplicationRunningPath(), channelID);
            switch (m_generationType)
            {
                case PlayListType.PLS:
                    retval += "pls";
                    TextWriter tw = new StreamWriter(retval);
                    tw.Write("[playlist]\r\n");
                    for (int i = 0; i < channels.Length; i++)
                    {
                        tw.Write("file" + (i + 1) + "=" + channels[i] + "\r\n");
                        tw.Write("title" + (i + 1) + "=" + channels[i] + "\r\n");
                        tw.Write("length" + (i + 1) + "=-1\r\n");
                    }
                    tw.Write("NumberOfEntries=" + channels.Length + "\r\n");
                    tw.Write("Version=2");
                    tw.Close();
                    break;
                case PlayListType.ASX:
                    retval += "asx";
                    TextWriter tw2 = new StreamWriter(retval, false, System.Text.Encoding.Default);
                    tw2.Write("<ASX version=\"3.0\">\r\n");
                    for (int i = 0; i < channels.Length; i++)
                        tw2.Write("<entry><ref href=\"" + channels[i] + "\" /></entry>");
                    tw2.Write("</asx>");
                    tw2.Close();
                    break;
            }
			return retval;
		}

		#endregion
		#region IPickleable Members

		void IPickleable.GetObjectData(PickleWriter writer)
		{
			// Cleaning before writing means entries whose files are gone are dropped both from the
			// file and from the live lists.
			cleanPlayList(audioPlaylist);
			cleanPlayList(videoPlaylist);
			cleanPlayList(imagePlaylist);
			writer.Write(properties);
		}

		void IPickleable.SetObjectData(PickleReader reader)
		{
			// The loaded table replaces the current one wholesale; keys it lacks come back as
			// defaults through the property getters.
			properties=(Hashtable)reader.Read();
		}

		/// <summary>
		/// Leaves properties empty until SetObjectData replaces it.
		/// </summary>
		public PlaylistManager(PickleToken uselessToken)
		{}
		#endregion
		/// <summary>
		/// Items of Unknow type go into no list, yet save still runs, so every call rewrites the
		/// file.
		/// </summary>
		public void addPlayListItem(PlayListItem pli)
		{
			switch(pli.getMediaType())
			{
				case PlayListItem.MediaType.Audio:
					audioPlaylist.Add(pli);
					break;
				case PlayListItem.MediaType.Video:
					videoPlaylist.Add(pli);
					break;
				case PlayListItem.MediaType.Image:
					imagePlaylist.Add(pli);
					break;
			}
			save();
		}
	}
}
