using Pickle;
using System;
using System.IO;
using PlaylistManager;
using Evvaro;
using System.Collections;

namespace Evvaro
{
    /// <summary>
    /// A playlist is basically a file who list channels and/or folders
    /// </summary>
    public class Playlist:IPickleable
    {
        public enum PlayListType
        {
            ASX,
            PLS
        };


        #region Variables
        /// <summary>
        /// List of channel IDs who belong to this playlist
        /// </summary>
        private ArrayList m_ChannelIDs { get { if(properties["m_ChannelIDs"]==null) properties.Add("m_ChannelIDs",new ArrayList()); return (ArrayList)properties["m_ChannelIDs"]; } }
        /// <summary>
        /// Folders IDs list
        /// </summary>
        private ArrayList m_FoldersIDs { get { if(properties["m_FoldersIDs"]==null) properties.Add("m_FoldersIDs",new ArrayList()); return (ArrayList)properties["m_FoldersIDs"]; } }
        /// <summary>
        /// The name of this playlist
        /// </summary>
        private string m_Name { get { if(properties["m_Name"]==null) properties["m_Name"]=""; return (string)properties["m_Name"]; } set { if(properties["m_Name"]==null) properties["m_Name"]=""; properties["m_Name"]=value; } }
        /// <summary>
        /// Every persisted field lives in this table under its own key, so pickling writes and
        /// restores the whole object in one step; the lazy getters add missing keys on first
        /// access.
        /// </summary>
        private Hashtable properties=new Hashtable();
        #endregion

        /// <summary>
        /// Used when unpickling; the fields are filled afterwards by SetObjectData, so nothing is
        /// set up here.
        /// </summary>
        public Playlist(PickleToken uselessToken)
        {}
        public Playlist()
        {}

        /// <summary>
        /// Collects the podcast paths of every folder, then every channel, in that order, into one
        /// file named after the playlist at the root of the file system. A missing folder or
        /// channel ID lets the lookup result be dereferenced as null.
        /// </summary>
        public string generate(FolderManager fMgr,ChannelManager cMgr,PlayListType plsType)
        {
            string name;
            ArrayList channels=new ArrayList();

            for(int i=0;i<m_FoldersIDs.Count;i++)
                channels.AddRange(fMgr.getFolder((int)m_FoldersIDs[i]).getPodcast(cMgr));
            for(int i=0;i<m_ChannelIDs.Count;i++)
                channels.AddRange(cMgr.getChannel((int)m_ChannelIDs[i]).getPodcastList());
            // The conversion throws if any collected entry is not a string.
            string[] arr=(string[])channels.ToArray(typeof(string));
            // With Name "News" and PLS this gives "\News.pls"; an empty name gives "\.pls".
            name="\\"+Name+".";
            
            switch(plsType)
            {
                case PlayListType.PLS:
                    name+="pls";
                    TextWriter tw=new StreamWriter(name);
                    tw.Write("[playlist]\r\n");
                    for(int i=0;i<arr.Length;i++)
                    {
                        // PLS entries are numbered from 1, so with three paths the keys run file1
                        // to file3 and NumberOfEntries is 3.
                        tw.Write(string.Format("file{0}={1}\r\n",i+1,arr[i]));
                        tw.Write(string.Format("title{0}={1}\r\n",i+1,arr[i]));			
                        // A length of -1 leaves the duration unknown to the player.
                        tw.Write(string.Format("length{0}=-1\r\n",i+1));
                    }
                    tw.Write("NumberOfEntries="+arr.Length+"\r\n");
                    tw.Write("Version=2");
                    tw.Close();
                    break;
                case PlayListType.ASX:
                    name+="asx";
                    TextWriter tww=new StreamWriter(name);
                    tww.Write("<ASX version=\"3.0\">\r\n");
                    for(int i=0;i<arr.Length;i++)
                        tww.Write("<entry><ref href=\""+arr[i]+"\" /></entry>");
                    tww.Write("</asx>");
                    tww.Close();
                    break;
            }
            return name;
        }
        
        /// <summary>
        /// Remove a folder from the playlist
        /// </summary>
        /// <param name="folderID">The folder ID</param>
        public void removeFolder(int folderID)
        {
            // Removes only the first matching ID; duplicates added by addFolder stay.
            m_FoldersIDs.Remove(folderID);
        }

        /// <summary>
        /// Remove a channel from the playlist
        /// </summary>
        /// <param name="channelID">The channel ID</param>
        public void removeChannel(int channelID)
        {
            m_ChannelIDs.Remove(channelID);
        }

        /// <summary>
        /// Add a folder
        /// </summary>
        /// <param name="folderID">The folder ID to add</param>
        public void addFolder(int folderID)
        { m_FoldersIDs.Add(folderID); }

        /// <summary>
        /// Add a channel
        /// </summary>
        /// <param name="channelID">The channel ID to add</param>
        public void addChannel(int channelID)
        { m_ChannelIDs.Add(channelID); }

        /// <summary>
        /// The name of the playlist
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        #region IPickleable Members

        public void GetObjectData(PickleWriter p)
        {
            p.Write(properties);
        }

        public void SetObjectData(PickleReader r)
        {
            // Replaces the whole table, so any value set before unpickling is discarded.
            properties=(Hashtable) r.Read();
        }

        #endregion
    }
}
