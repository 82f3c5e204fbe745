/*
 * Keeps a per-user tree of channel folders, saves it to disk with the Pickle serializer and
 * rebuilds it from a web service on a timer. Folder keeps all of its state in one Hashtable, so
 * pickling only has to write and read that table, and its private properties insert a default
 * value the first time they are read. FolderManager owns the root Folder and answers navigation
 * requests by searching the tree from the root on every call: next or previous folder in
 * pre-order, and next or previous channel, skipping adult channels when the user may not see them.
 * load restores a saved manager or creates a new one, then starts a one-shot timer. On each run,
 * sync builds a fresh tree from the web service, swaps it in as the root, puts channels that no
 * folder holds back into the root, and saves. One TemporaryFolder with ID -2 can sit beside the
 * tree, and folder navigation returns it unchanged.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using Evvaro.FolderService;
using Pickle;

namespace Evvaro {

    /// <summary>
    /// A node in the folder tree. Its ID, name, parent ID, subfolder cursor, channel IDs and
    /// subfolders all live in the properties table, so GetObjectData and SetObjectData write and
    /// read that one object.
    /// </summary>
    public class Folder : IPickleable {
        private Hashtable properties = new Hashtable();
        /// <summary>
        /// The pickle constructor leaves an empty table, and SetObjectData then replaces it with
        /// the stored table.
        /// </summary>
        public Folder(PickleToken uselessToken) {

        }
        public void GetObjectData(PickleWriter p) {
            p.Write (properties);
        }
        public void SetObjectData(PickleReader r) {
            // This replaces the whole table, so any key missing from stored data is recreated with
            // its default when first read.
            properties = (Hashtable) r.Read ();
        }
        /// <summary>
        /// Each of these accessors adds its key with a default value (-1, an empty string or a new
        /// ArrayList) when the key is absent, so reading an unset property returns that default.
        /// </summary>
        private int folderPosition {
            get {
                if (properties["folderPosition"] == null) properties.Add ("folderPosition", -1);
                return (int) properties["folderPosition"];
            }
            set {
                if (properties["folderPosition"] == null) properties.Add ("folderPosition", -1);
                properties["folderPosition"] = value;
            }
        }
        private int parentFolder {
            get {
                if (properties["parentFolder"] == null) properties.Add ("parentFolder", -1);
                return (int) properties["parentFolder"];
            }
            set {
                if (properties["parentFolder"] == null) properties.Add ("parentFolder", -1);
                properties["parentFolder"] = value;
            }
        }
        /// <summary>
        /// This property has no setter, so its value is the -1 default or whatever the deserialized
        /// table holds.
        /// </summary>
        private int position {
            get {
                if (properties["position"] == null) properties.Add("position", -1);
                return (int) properties["position"];
            }
        }
        private ArrayList m_ChannelIDs {
            get {
                if (properties["m_ChannelIDs"] == null) properties.Add ("m_ChannelIDs", new ArrayList ());
                return (ArrayList) properties["m_ChannelIDs"];
            }
        }
        private ArrayList m_subFolder {
            get {
                if (properties["m_subFolder"] == null) properties.Add("m_subFolder", new ArrayList());
                return (ArrayList) properties["m_subFolder"];
            }
        }
        private string m_Name {
            get {
                if (properties["m_Name"] == null) properties.Add ("m_Name", "");
                return (string) properties["m_Name"];
            }
            set {
                if (properties["m_Name"] == null) properties.Add ("m_Name", "");
                properties["m_Name"] = value;
            }
        }
        private int m_ID {
            get {
                if (properties["m_ID"] == null) properties.Add ("m_ID", -1);
                return (int) properties["m_ID"];
            }
            set {
                if (properties["m_ID"] == null) properties.Add ("m_ID", -1);
                properties["m_ID"] = value;
            }
        }

        public int FolderID {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public string Name {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public void removeFolder (Folder subFolderToRemove) {
            m_subFolder.Remove(subFolderToRemove);
        }
        public void addSubfolder(Folder subFolder)
        {
            // The child copies this folder's current ID as its parent ID when it is added.
            // Changing this folder's ID later does not update children that were already added.
            subFolder.parentFolder = this.FolderID;
            m_subFolder.Add(subFolder);
        }
        public void addChannel(int channelID)
        {
            // Duplicates are ignored, so a channel appears at most once per folder. Contains
            // compares boxed ints by value.
            if (!m_ChannelIDs.Contains(channelID)) m_ChannelIDs.Add(channelID);
        }
        public Folder[] getSubfolder()
        {
            return (Folder[]) m_subFolder.ToArray(typeof(Folder));
        }
        /// <summary>
        /// The search stops before the last entry, so the last channel or an unknown ID returns -1.
        /// When adult channels are not allowed and the next channel is adult, the method recurses
        /// from that channel. For example, with [3,7,9] and 7 adult, getNextChannel(3) finds 7,
        /// recurses with 7 and returns 9.
        /// </summary>
        public int getNextChannel(int channelID)
        {
            int channelIDToReturn = -1;
            for (int i = 0; i < m_ChannelIDs.Count - 1; i++)
            {
                if ( (int) m_ChannelIDs[i] == channelID)
                {
                    int currentChannelID = (int) m_ChannelIDs[i + 1];
                    bool isValid = true;
                    if (! UserManager.getInstance().isAdultAllowed())
                    {
                        if (ChannelManager.getInstance().getChannel(currentChannelID).IsAdult) isValid = false;
                    }
                    if (!isValid)
                    {
                        channelIDToReturn = getNextChannel(currentChannelID);
                    }
                    else
                    {
                        channelIDToReturn = currentChannelID;
                    }
                    break;
                }
            }
            return channelIDToReturn;
        }
        public void deleteSubFolder(Folder subFolder)
        {
            m_subFolder.Remove(subFolder);
        }
        public int getParentID()
        {
            return this.parentFolder;
        }
        /// <summary>
        /// A cursor of -1 is first moved to 0. A subfolder ID is returned only while the cursor is
        /// below Count-1, and the cursor then advances. With three subfolders, successive calls
        /// return sub[0], then sub[1], then -1. Any exception is logged and gives -1.
        /// </summary>
        public int getNextFolder()
        {
            try
            {
                if (this.folderPosition == -1)
                    this.folderPosition += 1;;
                if (this.folderPosition < this.m_subFolder.Count - 1)
                {
                    int tmp = ((Folder) m_subFolder[this.folderPosition]).FolderID;
                    this.folderPosition += 1;
                    return tmp;
                }
                else
                {
                    return -1;

                }
            }
            catch(System.Exception err)
            {
                Utils2003.DebugLogger.getInstance().writeLine("Error get Next Folder: " + err.ToString());
                return  -1;
            }
        }
        /// <summary>
        /// This returns the subfolder at the cursor and then steps the cursor back, but only when
        /// the cursor is between 1 and Count-1; otherwise it returns -1.
        /// </summary>
        public int getPreviousFolder()
        {
            if (this.folderPosition > 0 && this.folderPosition < this.m_subFolder.Count)
            {
                int tmp = ((Folder) m_subFolder[this.folderPosition]).FolderID;
                this.folderPosition -= 1;
                return tmp;
            }
            else return -1;
        }
        /// <summary>
        /// With no subfolders this returns the folder's own ID. Otherwise the cursor must already
        /// be a valid index, for example after getNextFolder has moved it off -1.
        /// </summary>
        public int getCurrentFolder()
        {
            if (m_subFolder.Count == 0)
                return this.FolderID;
            else
                return ((Folder) m_subFolder[this.folderPosition]).FolderID;
        }
        /// <summary>
        /// This mirrors getNextChannel. The search starts at index 1, so the first channel or an
        /// unknown ID returns -1, and adult predecessors are skipped by recursing backwards.
        /// </summary>
        public int getPreviousChannel(int channelID)
        {
            int channelIDToReturn = -1;
            for (int i = 1; i < m_ChannelIDs.Count; i++)
            {
                if ( (int) m_ChannelIDs[i] == channelID)
                {
                    int currentChannelID = (int) m_ChannelIDs[i - 1];
                    bool isValid = true;
                    if (! UserManager.getInstance().isAdultAllowed())
                    {
                        if (ChannelManager.getInstance().getChannel(currentChannelID).IsAdult) isValid = false;
                    }
                    if (!isValid)
                    {
                        channelIDToReturn = getPreviousChannel(currentChannelID);
                    }
                    else
                    {
                        channelIDToReturn = currentChannelID;
                    }
                    break;
                }
            }
            return channelIDToReturn;
        }
        public int getCurrentChannel()
        {
            // The read-only position property is used as the index into the channel list.
            return (int) this.m_ChannelIDs[this.position];
        }
        /// <summary>
        /// An empty list throws here. FolderManager.getLastChannel catches that and returns -1.
        /// </summary>
        public int getLastChannel()
        {
            return (int) m_ChannelIDs[m_ChannelIDs.Count - 1];
        }
        /// <summary>
        /// An empty folder returns -1. If the adult check throws, the result is -1. If the first
        /// channel is adult and not allowed, getNextChannel supplies the next allowed channel, or
        /// -1.
        /// </summary>
        public int getFirstChannel()
        {
            if (m_ChannelIDs.Count > 0)
            {
                int currentChannelID = (int) m_ChannelIDs[0];
                bool isValid = true;
                try
                {
                    if (! UserManager.getInstance().isAdultAllowed())
                    {
                        if (ChannelManager.getInstance().getChannel((int) m_ChannelIDs[0]).IsAdult) isValid = false;
                    }
                }
                catch
                {
                    currentChannelID = -1;
                }
                if (!isValid) {
                    currentChannelID = getNextChannel((int) m_ChannelIDs[0]);
                }
                return currentChannelID;
            }
            else return -1;
        }
        public int[] getChannelsIDs()
        {
            // ToArray(typeof(int)) needs every stored element to be a boxed int.
            return (int[]) m_ChannelIDs.ToArray(typeof(int));
        }
        public void removeChannel(int channelID)
        {
            m_ChannelIDs.Remove(channelID);
        }
        /// <summary>
        /// Podcast entries are collected depth-first: the results of all subfolders come first,
        /// then this folder's own channels in list order.
        /// </summary>
        public String[] getPodcast(ChannelManager cMgr)
        {
            // We must find the rss attached to one shoutcast channel.
            ArrayList retList = new ArrayList();
            for (int i=0; i<m_subFolder.Count; i++)
            {
                retList.AddRange(((Folder)m_subFolder[i]).getPodcast(cMgr));
            }
            for (int i=0; i<m_ChannelIDs.Count; i++) 
            {
                retList.AddRange(cMgr.getChannel((int)m_ChannelIDs[i]).getPodcastList());
            }
            return (string[]) retList.ToArray(typeof(string));
        }
        /// <summary>
        /// An ID of -1 marks the root. syncFolder checks it to skip adding channels to the root.
        /// </summary>
        public void setAsRoot()
        {
            m_ID = -1;
        }
        /// <summary>
        /// The argument is the parent ID. The folder's own ID stays -1 until FolderID is assigned.
        /// </summary>
        public Folder (int parentID)
        {
            this.parentFolder = parentID;
        }
    }

    /// <summary>
    /// Owns the root Folder, stored in a Hashtable for pickling. The sync timer, the temporary
    /// folder and the current folder ID are runtime fields, and GetObjectData does not write them.
    /// </summary>
    public class FolderManager : IPickleable {

        private Hashtable properties = new Hashtable ();
        /// <summary>
        /// The pickle constructor builds a default root first. SetObjectData then replaces the
        /// table, so a restored root takes over from it.
        /// </summary>
        public FolderManager (PickleToken uselessToken) {
            initRootFolder ();
        }

        private Folder rootFolder {
            get {
                if (properties["rootFolder"] == null) properties.Add ("rootFolder", new Folder (-1));
                return (Folder) properties["rootFolder"];
            }
            // Assigning null never clears the root. It only inserts a default root when the key is
            // missing.
            set {
                if (properties["rootFolder"] == null) properties.Add ("rootFolder", new Folder (-1));
                if (value != null) properties["rootFolder"] = value;
            }
        }
        /// <summary>
        /// This relative path is joined under a directory named by the user ID next to the
        /// executing assembly, for example &lt;dir&gt;/42/DataFiles/foldermanager.bin.
        /// </summary>
        public const string fileName = "DataFiles/foldermanager.bin";
        private Timer syncFolderTimer;
        private TimerCallback syncFolderTimerCallback;
        private TemporaryFolder tempFolder;

        /// <summary>
        /// Only one temporary folder is kept, and a new call replaces the previous one. Its ID is
        /// fixed at -2, which keeps it apart from the root's -1.
        /// </summary>
        public int setTemporaryFolder (string name, string[] channelNames, int[] channelIDS) {
            tempFolder = new TemporaryFolder(name, -2, channelNames, channelIDS);
            return tempFolder.ID;
        }
        public void GetObjectData(PickleWriter p) {
            p.Write(properties);
        }
        public bool isFolderTemporary(int FolderID) {
            if (tempFolder == null) return false;
            return (tempFolder.ID == FolderID);
        }

        public void SetObjectData(PickleReader r)
        {
            properties = (Hashtable) r.Read();
        }


        /// <summary>
        /// Exceptions are logged and swallowed, so callers get no signal when the write fails.
        /// </summary>
        public void save() {
            // Serialization
            try {
                string codeBase = Assembly.GetExecutingAssembly().Location;
                string directory = System.IO.Path.GetDirectoryName(codeBase);
                Serializer.serializeObject(Path.Combine(directory, System.String.Format("{0}/{1}", UserManager.getInstance().UserID, fileName)), this);
                return;
            }
            catch (System.Exception err) {
                Utils2003.DebugLogger.getInstance().writeLine("Error saving foldermanager: " + err.ToString() );
                return;
            }
        }
        /// <summary>
        /// Every channel that appears nowhere in the tree is added to the root. The file is saved
        /// once at the end, and only if at least one channel was added.
        /// </summary>
        public void AddNonReferencedChannelsToRoot (int[] ChannelIDList) {
            bool hasFlushed = false;
            for (int i = 0; i < ChannelIDList.Length; i++) {
                if (!this.isChannelInAFolder (ChannelIDList[i])) {
                    this.rootFolder.addChannel(ChannelIDList[i]);
                    hasFlushed = true;
                }
            }
            if (hasFlushed) this.save();
        }

        /// <summary>
        /// Any exception becomes -1, including the null dereference that follows when getFolder
        /// finds no folder. The three wrappers below behave the same way.
        /// </summary>
        public int getNextChannel(int folderID, int channelID)
        {
            try
            {
                return this.getFolder(folderID).getNextChannel(channelID);
            }
            catch{return -1;}
        }

        public int getPreviousChannel(int folderID, int channelID)
        {
            try
            {
                return this.getFolder(folderID).getPreviousChannel(channelID);
            }
            catch{return -1;}
        }

        public int getFirstChannel(int folderID)
        {
            try
            {
                return this.getFolder(folderID).getFirstChannel();
            }
            catch{return -1;}
        }

        public int getLastChannel(int folderID)
        {
            try
            {
                return this.getFolder(folderID).getLastChannel();
            }
            catch{return -1;}
        }
        /// <summary>
        /// This call has no catch, so an unknown folder ID throws because getFolder returns null.
        /// The tree is saved after every single add.
        /// </summary>
        public void addChannel(int folderID, int chanID)
        {
            this.getFolder(folderID).addChannel(chanID);
            this.save();
        }
        /// <summary>
        /// The return value reflects only the web-service call. The sync runs either way, its
        /// failures are ignored, and the local tree changes only through that sync.
        /// </summary>
        public bool createFolder(int folderID, string folderName)
        {
            bool isOk = false;
            try
            {
                WebServiceManager.getInstance().createFolder(UserManager.getInstance().UserID, folderID, folderName);
                isOk = true;
            }
            catch
            {

            }
            try
            {
                this.sync(null);
            }
            catch{}
            return isOk;
        }

        /// <summary>
        /// Looks in the parent's child list for the sibling after folderID. If folderID is the last
        /// child, it recurses into the parent's next sibling, climbing until one exists or the root
        /// is reached, which gives -1. Example: with root→A→{A1,A2} and root→B, the next brother of
        /// A2 is B.
        /// </summary>
        public int getFolderNextBrother(int folderID)
        {
            //Search into the parent folder the next brother...
            int nextBrother = -1;
            if (folderID != this.rootFolder.FolderID)
            {
                Folder parentFolder = this.getFolder(this.getFolder(folderID).getParentID());
                Folder[] brotherFolder = parentFolder.getSubfolder();
                for (int i = 0; i < brotherFolder.Length - 1; i++)
                {
                    if (brotherFolder[i].FolderID == folderID)
                    {
                        nextBrother = brotherFolder[i+1].FolderID;
                        break;
                    }
                }
                if (nextBrother == -1) nextBrother = this.getFolderNextBrother(parentFolder.FolderID);
            }
            return nextBrother;
        }
        /// <summary>
        /// Returns the deepest last descendant, or -1 when the folder has no subfolders. For
        /// example, A→{A1, A2→{A2a}} gives A2a.
        /// </summary>
        public int getFolderLastChildren(int folderID)
        {

            int retChildenID = -1;
            Folder currentFolder = this.getFolder(folderID);
            Folder[] subFolders = currentFolder.getSubfolder();
            if (subFolders.Length > 0)
            {
                int lastChildenID = this.getFolderLastChildren(subFolders[subFolders.Length - 1].FolderID);
                if (lastChildenID == -1) retChildenID = subFolders[subFolders.Length - 1].FolderID;
                else retChildenID = lastChildenID;

            }
            return retChildenID;
        }
        /// <summary>
        /// When folderID is found among the siblings, the result is the last descendant of the
        /// previous sibling, or that sibling itself. A first child, or a folder not found in the
        /// list, falls back to the parent. This is the reverse of the pre-order walk in
        /// getNextFolder.
        /// </summary>
        public int getFolderPreviousBrother(int folderID)
        {
            // Get the parent folder, and find the previous brother ini its children list..
            int previousBrother = -1;
            if (folderID != this.rootFolder.FolderID)
            {
                Folder parentFolder = this.getFolder(this.getFolder(folderID).getParentID());
                Folder[] brotherFolder = parentFolder.getSubfolder();
                for (int i = 1; i < brotherFolder.Length; i++)
                {
                    if (brotherFolder[i].FolderID == folderID)
                    {
                        previousBrother = brotherFolder[i-1].FolderID;
                        int tmpFolderID = getFolderLastChildren(previousBrother);
                        if (tmpFolderID != -1) previousBrother = tmpFolderID;
                    }
                }
                if (previousBrother == -1) previousBrother = parentFolder.FolderID;
            }
            return previousBrother;
        }

        /// <summary>
        /// The temporary folder maps to itself. For the root, getFolderPreviousBrother returns -1
        /// and the result becomes the root. The chosen ID is also stored as the current folder.
        /// </summary>
        public int getPreviousFolder(int folderID)
        {
            if (tempFolder != null && tempFolder.ID == folderID) return folderID; // Only one temporary folder..
            int folderIDToReturn = this.getFolderPreviousBrother(folderID);
            if ( folderIDToReturn == -1 && folderID == this.rootFolder.FolderID) folderIDToReturn = this.rootFolder.FolderID;
            currentFolder = folderIDToReturn;
            return folderIDToReturn;
        }
        /// <summary>
        /// Takes one pre-order step: the first child if there is one, otherwise the next brother
        /// further up the tree. Running off the end wraps to the root. Example: root→{A→{A1}, B}
        /// visits root, A, A1, B, then root again.
        /// </summary>
        public int getNextFolder(int folderID)
        {
                if (tempFolder != null && tempFolder.ID == folderID) return folderID; // Only one temporary folder..
                int folderIDToReturn;
                // This local Folder has the same name as the currentFolder field, which is why the
                // field is written through this. further down.
                Folder currentFolder = this.getFolder(folderID);
                if (currentFolder.getSubfolder().Length > 0)
                {
                    //The folder has Childrens..
                    folderIDToReturn = currentFolder.getSubfolder()[0].FolderID;
                }
                else
                {
                    folderIDToReturn = getFolderNextBrother(folderID);

                }
                if (folderIDToReturn == -1) folderIDToReturn = this.rootFolder.FolderID;
                this.currentFolder = folderIDToReturn;
                return folderIDToReturn;
        }
        public int getCurrentChannel(int folderID)
        {
            // The folder is recorded as current even if the lookup then fails.
            this.currentFolder = folderID;
            try
            {
                return this.getFolder(folderID).getCurrentChannel();
            }
            catch
            {
                return -1;
            }
        }
        public Folder getRootFolder()
        {
            return this.rootFolder;
        }

        /// <summary>
        /// -1 means unset, and getCurrentFolder resolves it to the root's ID on first read.
        /// </summary>
        private int currentFolder = -1;
        public int getCurrentFolder() {
            if (currentFolder == -1) currentFolder = rootFolder.FolderID;
            return this.currentFolder;
        }
        /// <summary>
        /// Counts how often the channel appears in this folder and all its descendants. Errors in
        /// either part are swallowed, so a failing branch simply adds nothing.
        /// </summary>
        private static int getFolderChannelCount(int channelID, Folder current)
        {
            int channelCount = 0;
            try
            {
                int[] channelIDS = current.getChannelsIDs();
                foreach (int testedID in channelIDS)
                {
                    if (testedID == channelID) channelCount++;
                }
            }catch{}
            try
            {
                Folder[] subFolders = current.getSubfolder();
                for (int i = 0; i < subFolders.Length; i++)
                {
                    channelCount += getFolderChannelCount(channelID, subFolders[i]);
                }
            }catch{}
            return channelCount;
        }
        /// <summary>
        /// Depth-first search that checks a folder's own channels before its subfolders and stops
        /// at the first match. Because the root's ID is -1, a match in the root leaves the result
        /// at -1 and the search goes on into the subfolders.
        /// </summary>
        private static int getFirstContaintFolderID(int channelID, Folder current)
        {
            int currentFolderID = -1;
            int[] channelIDS = current.getChannelsIDs();
            foreach (int testedID in channelIDS)
            {
                if (testedID == channelID)
                {
                    currentFolderID = current.FolderID;
                    break;
                }
            }
            if (currentFolderID == -1)
            {
                Folder[] subFolders = current.getSubfolder();
                for (int i = 0; i < subFolders.Length && currentFolderID == -1; i++)
                {
                    currentFolderID = getFirstContaintFolderID(channelID, subFolders[i]);
                }
            }
            return currentFolderID;
        }

        /// <summary>
        /// These temporary-folder methods use tempFolder without a null check, so
        /// setTemporaryFolder must have been called first.
        /// </summary>
        public int[] getTemporaryFolderChannelIDS() {
            return tempFolder.ChannelIDs;
        }
        public string getTemporaryFolderName() {
            return tempFolder.Name;
        }
        public string getTemporaryChannelName(int channelID) {
            return tempFolder.getChannelName(channelID);
        }
        /// <summary>
        /// Returns the ID that follows channelID, or channelID itself when it is last or absent, so
        /// navigation stops at the end instead of returning -1.
        /// </summary>
        public int getTemporaryFolderNextChannel(int channelID) {
            int chIDToReturn = -1;
            int[] chIDs = tempFolder.ChannelIDs;
            for (int i = 0; i < chIDs.Length-1; i++) {
                if (channelID == chIDs[i]) {
                    chIDToReturn = chIDs[i+1];
                    break;
                }
            }
            if (chIDToReturn == -1) chIDToReturn = channelID;
            return chIDToReturn;
        }
        /// <summary>
        /// Mirrors the method above: returns the preceding ID, or channelID itself at the start or
        /// when absent.
        /// </summary>
        public int getTemporaryFolderPreviousChannel(int channelID) {
            int chIDToReturn = -1;
            int[] chIDs = tempFolder.ChannelIDs;
            for (int i = 1; i < chIDs.Length; i++) {
                if (channelID == chIDs[i]) {
                    chIDToReturn = chIDs[i-1];
                    break;
                }
            }
            if (chIDToReturn == -1) chIDToReturn = channelID;
            return chIDToReturn;
        }
        /// <summary>
        /// Returns the name with a leading backslash. An unknown ID throws.
        /// </summary>
        public string getFolderName(int folderID) {
            Folder retFold = this.getFolder(folderID);
            if (retFold != null) return "\\" + retFold.Name;
            else throw new System.Exception("Invalid Folder");
        }
        /// <summary>
        /// Builds the chain of IDs from the root's child down to FolderID, leaving out the root.
        /// For example, root→A(5)→B(8) gives [5,8]. An unknown ID gives an empty array.
        /// </summary>
        public int[] getFolderIDArchitecture(int FolderID) {
            ArrayList ret = new ArrayList();
            Folder retFold = this.getFolder(FolderID);
            if (retFold != null) {
                if (retFold.getParentID() != this.rootFolder.FolderID) ret.AddRange(getFolderIDArchitecture(retFold.getParentID())); // is in root...
                if (FolderID != this.rootFolder.FolderID) ret.Add((int) FolderID);
            }
            return (int[]) ret.ToArray(typeof(int));
        }
        /// <summary>
        /// Joins names with backslashes from below the root, for example "\A\B". The root itself
        /// gives "\My Channels", the temporary folder gives its bare name, and an unknown ID gives
        /// "".
        /// </summary>
        public string getFullFolderName(int folderID) {
            if (tempFolder != null && folderID == tempFolder.ID) return tempFolder.Name;
            Folder folderIT = this.getFolder(folderID);
            string folderName ="";
            if (folderIT != null) {
                if (folderIT.getParentID() != this.rootFolder.FolderID) // is in root...
                    folderName = getFullFolderName(folderIT.getParentID()) + folderName;
                return folderName + "\\" + folderIT.Name;
            }
            else return folderName;
        }

        /// <summary>
        /// Depth-first search by ID that returns the first match or null. The loop stops as soon as
        /// one branch finds the folder. Every lookup walks the tree from the root.
        /// </summary>
        private static Folder getFolder(Folder rootFolder, int folderID)
        {
            Folder folderIT = null;
            if (rootFolder.FolderID == folderID)
            {
                folderIT = rootFolder;
            }
            else
            {
                Folder[] currentSubFolder = rootFolder.getSubfolder ();
                for (int i = 0; i < currentSubFolder.Length && folderIT == null; i++)
                {
                    folderIT = getFolder(currentSubFolder[i], folderID);
                }
            }
            return folderIT;
        }
        public int getContainingFolder(int channelID) {
            return FolderManager.getFirstContaintFolderID (channelID, this.rootFolder);
        }

        /// <summary>
        /// Throws if the folder is unknown. The change is not saved here.
        /// </summary>
        public void removeChannelFromFolder(int folderID, int channelID)
        {
            Folder currentFold = this.getFolder (folderID);
            currentFold.removeChannel(channelID);
        }
        public Folder getFolder(int FolderID) {
            return FolderManager.getFolder (this.rootFolder, FolderID);
        }
        /// <summary>
        /// The folder is deleted on the server only. The local tree changes through the sync that
        /// follows.
        /// </summary>
        public void deleteSubFolder(int FolderID)
        {
            WebServiceManager.getInstance().DeleteFolder(FolderID);
            this.sync(null);
            return;
        }
        /// <summary>
        /// addChannel already saves after each channel, so this final save writes the file one more
        /// time. The same is true of addChannelListToFolder.
        /// </summary>
        public void addChannelListToRoot (int[] channels) {
            for (int i = 0; i < channels.Length; i++) {
                this.addChannel (this.rootFolder.FolderID, channels [i]);
            }
            this.save ();
        }
        public void addChannelListToFolder (int folderID, int[] channels) {
            for (int i = 0; i < channels.Length; i++) {
                this.addChannel (folderID, channels [i]);
            }
            this.save ();
        }

        /// <summary>
        /// Runs both as the timer callback, where parm is unused, and when called directly. The
        /// timer is paused first so that it does not fire again during a sync, then re-armed as a
        /// one-shot after 5*1000*60 = 300000 ms. The new tree is built completely before flush and
        /// the swap, so a web-service failure, which is swallowed, leaves the old tree in place.
        /// </summary>
        public void sync(Object parm)
        {
            if (syncFolderTimer != null) syncFolderTimer.Change(-1, -1);
            try
            {
                if (ConnectionManager.getInstance().isConnectionAvailable("SyncFolders"))
                {
                    try
                    {
                        EvvaroFolder hF =  WebServiceManager.getInstance().getFolders(UserManager.getInstance().UserID);
                        Folder webFolder = new Folder(-1);
                        webFolder.setAsRoot();
                        webFolder.Name = "My Channels";
                        syncFolder(webFolder, hF);
                        this.flush();
                        this.rootFolder = webFolder;
                        // Channels that ChannelManager knows but that no folder in the fresh tree
                        // holds are put back into the root.
                        AddNonReferencedChannelsToRoot(ChannelManager.getInstance().getChannelIDList());
                        this.save();
                    }
                    catch
                    {
                    }
                }
            }
            catch(System.Exception err)
            {
                Utils2003.DebugLogger.getInstance().writeLine("Error Syncing folders : " + err.ToString());
            }
            if (syncFolderTimer != null) syncFolderTimer.Change(5 * 1000 * 60, -1);
        }

        /// <summary>
        /// Copies the web-service tree recursively. Each child gets its parent ID from the
        /// constructor and its own ID before the recursion, so the next level records the correct
        /// parent. Channels are added only to folders whose ID is not -1, so the root gets none
        /// here.
        /// </summary>
        private static void syncFolder(Folder folderToSync, EvvaroFolder sourceFolder)
        {
            for (int i = 0; i < sourceFolder.subFoldersList.Length; i++)
            {
                Folder newFolder = new Folder(folderToSync.FolderID);
                newFolder.Name = ((EvvaroFolder)sourceFolder.subFoldersList[i]).Name;
                newFolder.FolderID = (int)((EvvaroFolder)sourceFolder.subFoldersList[i]).ID;
                syncFolder(newFolder, (EvvaroFolder)sourceFolder.subFoldersList[i]);
                folderToSync.addSubfolder(newFolder);
            }
            if (folderToSync.FolderID != -1)
            {
                for (int i = 0; i < sourceFolder.subChannelList.Length; i++)
                {
                        folderToSync.addChannel((int)sourceFolder.subChannelList[i]);
                }
            }
        }
        public bool isChannelInAFolder(int channelID)
        {
            int channelCount = FolderManager.getFolderChannelCount(channelID, this.rootFolder);
            if (channelCount == 0) 
                return false;
            else 
                return true;
        }
        /// <summary>
        /// Assigning null leaves the existing root in place, because the setter ignores null.
        /// initRootFolder then replaces it with a fresh empty root.
        /// </summary>
        public void flush() {
            this.rootFolder = null;
            initRootFolder ();
        }

        private void initRootFolder() {
            rootFolder = new Folder (-1);
            rootFolder.setAsRoot();
            rootFolder.Name = "My Channels";
        }
        public FolderManager() {
            initRootFolder();
        }
        // Load & Saving
        public static FolderManager load (int userID) {
            // Any failure, whether a missing file, bad data or the wrong type, falls back to an
            // empty manager. In both cases the sync timer starts, so a first sync runs after 15
            // seconds.
            FolderManager fMgr;
            string codeBase = Assembly.GetExecutingAssembly().Location;
            string directory = System.IO.Path.GetDirectoryName(codeBase);
            try {
                string absolute = Path.Combine (directory, System.String.Format ("{0}/{1}", userID, fileName));
                object s = Serializer.deserializeObject (absolute);
                if (s.GetType () != typeof (FolderManager)) throw new System.Exception ("Error in file");
                fMgr = (FolderManager) s;
	        }
	        catch {
                fMgr = new FolderManager ();
	        }
            // Folder update thread..
            fMgr.initSyncTimer();
            return fMgr;
        }

        public void initSyncTimer() {
            syncFolderTimerCallback = new TimerCallback(sync);
            // A period of -1 (Timeout.Infinite) makes this timer one-shot. sync re-arms it at the
            // end of each run.
            syncFolderTimer = new Timer(syncFolderTimerCallback, null, 15000, -1); // 15 secondes
        }
    }
}
