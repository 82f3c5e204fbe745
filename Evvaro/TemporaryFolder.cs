/*
 * Holds a named, read-only list of channel IDs and their names in two parallel arrays whose
 * indexes match, for lists that do not belong to the saved folder tree.
 */
using System;

namespace Evvaro {
    /// <summary>
    /// This object is adapt to represent a playlist from a webservice, a client player..
    /// </summary>
    public class TemporaryFolder {
        private string[] m_ChannelNames;
        private int[] m_ChannelIDS;
        private string m_Name;
        private int m_ID = -1;
        /// <summary>
        /// The two arrays must have the same length so that names[i] belongs to IDs[i]; a mismatch
        /// throws. The arrays are stored by reference.
        /// </summary>
        public TemporaryFolder(string name, int ID, string[] ChannelNames, int[] ChannelIDS)
        {
            if (ChannelNames.Length == ChannelIDS.Length)
            {
                m_Name = name;
                m_ID = ID;
                this.m_ChannelNames = ChannelNames;
                this.m_ChannelIDS = ChannelIDS;

            }
            else throw new System.Exception("There must be an equal number of channel names and ids");
        }
        /// <summary>
        /// Linear scan that returns the name at the first matching index, or "" when the ID is
        /// absent.
        /// </summary>
        public string getChannelName (int channelID) {
            string retChannelName = "";
            for (int i = 0; i < m_ChannelIDS.Length; i++) {
                if (m_ChannelIDS[i] == channelID) {
                    retChannelName = m_ChannelNames[i];
                    break;
                }
            }
            return retChannelName;
        }
        public string Name {
            get {
                return this.m_Name;
            }
        }
        public int ID {
            get {
                return this.m_ID;
            }
        }
        public string[] ChannelNames {
            get {
                return this.m_ChannelNames;
            }
        }
        /// <summary>
        /// Returns the stored array itself, so a caller that changes it also changes this folder's
        /// contents.
        /// </summary>
        public int[] ChannelIDs {
            get {
                return this.m_ChannelIDS;
            }
        }
    }
}
