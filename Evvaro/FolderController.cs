/*
 * Keeps one folder controller per process that forwards folder and channel-filing requests to a
 * FolderManager loaded for the logged user's ID. Navigation lookups (next, previous, first, last
 * and current channel, next and previous folder) turn any exception into -1, while
 * getCurrentFolder falls back to the root folder's ID. The temporary-folder methods fetch a remote
 * listing with FeedReader, take an integer channel ID from the end of each matching link, and pass
 * parallel title and ID arrays to setTemporaryFolder. Once registered with a ChannelController,
 * every sync notification files channels that no folder references yet under the root.
 */
using System;
using System.Collections;

namespace Evvaro
{
  public class FolderController
  {
    private FolderManager folderManager;
    /// <summary>
    /// Created on the first getInstance call and then reused; Reload and clear swap the
    /// FolderManager inside it rather than making a new controller.
    /// </summary>
    private static FolderController instance;
    
    /// <summary>
    /// Loads the folders for whatever UserID the UserManager holds on first access, so a later
    /// change of user needs Reload to be seen.
    /// </summary>
    private FolderController()
    {
      folderManager = FolderManager.load(UserManager.getInstance().UserID);
    }
    public static FolderController getInstance()
    {
      if(instance == null)
        instance= new FolderController();
      return instance;
    }

    /// <summary>
    /// Replaces the loaded folders in memory with an empty manager; nothing is loaded or saved
    /// here.
    /// </summary>
    public void clear()
    {
      folderManager = new FolderManager();
    }
    public void save()
    {
      folderManager.save();
    }
    public void Sync()
    {
      folderManager.sync(null);
    }
    /// <summary>
    /// Re-reads the folders for the current UserID and drops the in-memory ones, so unsaved changes
    /// are lost unless save ran first.
    /// </summary>
    public void Reload()
    {
      folderManager = FolderManager.load(UserManager.getInstance().UserID);
    }
    public void removeChannelFromFolder(int folderID, int channelID)
    {
      folderManager.removeChannelFromFolder(folderID, channelID);
    }

    public void flush()
    {
      
      folderManager.flush();
    }

    public string getTemporaryFolderChannelName(int channelID)
    {
      return folderManager.getTemporaryChannelName(channelID);
    }
    public string getTemporaryFolderName()
    {
      return folderManager.getTemporaryFolderName();
    }
    /// <summary>
    /// Temporary folders keep their channel IDs apart from the Folder tree, so they are checked
    /// before the folder is looked up and cast.
    /// </summary>
    public int[] getFolderChannels(int folderID)
    {
  	  if(folderManager.isFolderTemporary(folderID))
  	    return folderManager.getTemporaryFolderChannelIDS();
      else
      {
        int[] channels=((Folder)folderManager.getFolder(folderID)).getChannelsIDs();
        return channels;
      }
    }

    public void removeChannelFromAllFolders(int channelID)
    {
      // Asks for the containing folder again after each removal, so a channel filed in several
      // folders is removed from all of them. The loop ends once no folder, the root included,
      // holds it (-1 is also the root's id).
      for(int folder = folderManager.getContainingFolder(channelID); folderManager.isChannelInAFolder(channelID);folder = folderManager.getContainingFolder(channelID))
      {
        folderManager.removeChannelFromFolder(folder, channelID);
      }
    }
    public int[] getFolderSubFolders(int folderID)
    {
      // A temporary folder is flat, so it always reports no subfolders.
      if(folderManager.isFolderTemporary(folderID))
        return new int[0];
  	  // Collects the FolderID of each direct subfolder only; deeper levels are not walked.
  	  ArrayList folderArray = new ArrayList();
      Folder[] folders = ((Folder)folderManager.getFolder(folderID)).getSubfolder();
      for(int cpt=0;cpt<folders.Length;cpt++)
        folderArray.Add(folders[cpt].FolderID);

      return (int[])folderArray.ToArray(typeof(int));
    }
    /// <summary>
    /// Each call adds another handler, so registering the same controller twice makes every sync
    /// run AddNonReferencedChannelsToRoot twice.
    /// </summary>
    public void registerChannelControllerEvents(ChannelController controller)
    {
      controller.synced +=new Evvaro.ChannelController.ChannelsSynced(controller_synced);
    }

    public void AddNonReferencedChannelsToRoot(int[] channelIDS)
	{
	  folderManager.AddNonReferencedChannelsToRoot(channelIDS);
	}
    /// <summary>
    /// Receives the full channel ID list from ChannelController after a sync, so newly synced
    /// channels land in the root folder.
    /// </summary>
    private void controller_synced(int[] channelIDS)
    {
	  AddNonReferencedChannelsToRoot(channelIDS);
    }

	public int getTemporaryFolderNextChannel(int channelID)
	{
	  return folderManager.getTemporaryFolderNextChannel(channelID);
	}

	public int getTemporaryFolderPreviousChannel(int channelID)
	{
	  return folderManager.getTemporaryFolderPreviousChannel(channelID);
	}
    /// <summary>
    /// Any exception from the manager, such as an unknown folder or channel, comes back as -1.
    /// </summary>
    public int getNextChannel(int folderID, int channelID) {
    int channel;
    try
    {
      channel = folderManager.getNextChannel(folderID, channelID);
    }catch
    {
      channel = -1;
    }
    return channel;
    }

    public int getPreviousChannel(int folderID, int channelID) {
    int channel;
    try
    {
      channel = folderManager.getPreviousChannel(folderID, channelID);
    }catch
    {
      channel = -1;
    }
    return channel;
    }
    public int getFirstChannel(int folderID)
    {
      try{
        return folderManager.getFirstChannel(folderID);
      }
      catch
      {
        return -1;
      }
    }

    public int getLastChannel(int folderID)
    {
      try{
        return folderManager.getLastChannel(folderID);
        }
      catch
      {
        return -1;
      }
    }
    public int getCurrentChannel(int folderID)
    {
      try{
        return folderManager.getCurrentChannel(folderID);
        }
      catch
      {
        return -1;
      }
    }

	/// <summary>
	/// The adult flag is sent as bool.ToString().ToLower(), so the query carries "true" or "false".
	/// Only items whose link contains "id=" are kept, and the text after it is parsed as the
	/// channel ID: a link ending "?id=42" gives IndexOf plus 3 and "42", so 42. Extra characters
	/// after the digits make int.Parse throw out of this method.
	/// </summary>
	public int setTemporaryFolderAsNewestChannels()
	{
	  string path = WebServiceManager.getServerUrl("http://www.feedportal.example/NomadWebWS/Latest.aspx?adult=" + UserManager.getInstance().isAdultAllowed().ToString().ToLower() + "&pageNum=1");
	  FeedReader chanList = FeedReader.getRSS(path, 50, true);
	  ArrayList titleList = new ArrayList();
	  ArrayList chanIDList = new ArrayList();
	  for(int cpt=0;cpt<chanList.itemArray.Length;cpt++)
	  {
		// Title and ID are added under the same test, which keeps the two lists the same length
		// and in matching order for setTemporaryFolder.
		if (chanList.itemArray[cpt].Link.IndexOf("id=") != -1)
		{
		  titleList.Add(chanList.itemArray[cpt].Title);
		  chanIDList.Add(int.Parse(chanList.itemArray[cpt].Link.Substring(chanList.itemArray[cpt].Link.IndexOf("id=") + 3)));
		}
	  }

	  // The folder gets a fixed display name; the returned int is whatever setTemporaryFolder
	  // returns.
	  return folderManager.setTemporaryFolder("Newest Channels",
											  (string[])titleList.ToArray(typeof(
											  string)),
											  (int[])chanIDList.ToArray(typeof(int)));
	
	}
	
	/// <summary>
	/// Same flow as the newest-channels folder, with the premium listing and the same "id=" link
	/// rule.
	/// </summary>
	public int setTemporaryFolderAsPremiumChannels()
	{
	  string path = WebServiceManager.getServerUrl("http://www.feedportal.example/payment/PremiumList.aspx?adult=" + UserManager.getInstance().isAdultAllowed().ToString().ToLower() + "&pageNum=1");
	  FeedReader chanList = FeedReader.getRSS(path, 50, true);
	  ArrayList titleList = new ArrayList();
	  ArrayList chanIDList = new ArrayList();
	  for(int cpt=0;cpt<chanList.itemArray.Length;cpt++)
	  {
		if (chanList.itemArray[cpt].Link.IndexOf("id=") != -1)
		{
		  titleList.Add(chanList.itemArray[cpt].Title);
		  chanIDList.Add(int.Parse(chanList.itemArray[cpt].Link.Substring(chanList.itemArray[cpt].Link.IndexOf("id=") + 3)));
		}
	  }

	  return folderManager.setTemporaryFolder("Premium Channels",
											  (string[])titleList.ToArray(typeof(
											  string)),
											  (int[])chanIDList.ToArray(typeof(int)));
	
	}
    
	
	/// <summary>
	/// The keyword goes into both the query string and the folder name, giving "Search : " plus the
	/// keyword. If getRSS returns null, the loop is skipped and an empty temporary folder is still
	/// created.
	/// </summary>
	public int setTemporaryFolderAsSearch(string keyword)
	{
	  string path = WebServiceManager.getServerUrl("http://www.feedportal.example/service/ChannelSearch.aspx?keyword=" + keyword + "&adult=" + UserManager.getInstance().isAdultAllowed().ToString().ToLower());
	  FeedReader chanList = FeedReader.getRSS(path, 50, true);
	  ArrayList titleList = new ArrayList();
	  ArrayList chanIDList = new ArrayList();
      if(chanList != null)
      {
	    for(int cpt=0;cpt<chanList.itemArray.Length;cpt++)
	    {
		  if (chanList.itemArray[cpt].Link.IndexOf("/channel/") != -1)
		  { 
		    titleList.Add(chanList.itemArray[cpt].Title);
		    // "/channel/" is 9 characters long, so adding 9 starts at the ID: a link ending
		    // "/channel/17" gives 17.
		    chanIDList.Add(int.Parse(chanList.itemArray[cpt].Link.Substring(chanList.itemArray[cpt].Link.IndexOf("/channel/") + 9)));
		  }
	    }
      }
	  return folderManager.setTemporaryFolder("Search : " + keyword,
											  (string[])titleList.ToArray(typeof(
											  string)),
											  (int[])chanIDList.ToArray(typeof(int)));
	  
	}
    
    
	
	public int setTemporaryFolderAsMostPopularChannels()
	{
	  string path = WebServiceManager.getServerUrl("http://www.feedportal.example/nomadwebws/mostpopular.aspx?adult=" + UserManager.getInstance().isAdultAllowed().ToString().ToLower() + "&pageNum=1");
	  FeedReader chanList = FeedReader.getRSS(path, 50, true);
	  ArrayList titleList = new ArrayList();
	  ArrayList chanIDList = new ArrayList();
	  for(int cpt=0;cpt<chanList.itemArray.Length;cpt++)
	  {
		// "/c/" is 3 characters long, so a link ending "/c/5" yields 5.
		if (chanList.itemArray[cpt].Link.IndexOf("/c/") != -1)
		{
		  titleList.Add(chanList.itemArray[cpt].Title);
		  chanIDList.Add(int.Parse(chanList.itemArray[cpt].Link.Substring(chanList.itemArray[cpt].Link.IndexOf("/c/") + 3)));
		}
	  }

	  return folderManager.setTemporaryFolder("Most Popular Channels",
											  (string[])titleList.ToArray(typeof(
											  string)),
											  (int[])chanIDList.ToArray(typeof(int)));
	  
	}


	/// <summary>
	/// Uses the same "/channel/" link rule as search, but has no null check on the feed.
	/// </summary>
	public int setTemporaryFolderAsSuggestedChannels()
	{
	  string path = WebServiceManager.getServerUrl("http://www.feedportal.example/nomadwebws/proposed.aspx?adult=" + UserManager.getInstance().isAdultAllowed().ToString().ToLower() + "&pageNum=1");
	  FeedReader chanList = FeedReader.getRSS(path, 50, true);
	  ArrayList titleList = new ArrayList();
	  ArrayList chanIDList = new ArrayList();
	  for(int cpt=0;cpt<chanList.itemArray.Length;cpt++)
	  {
		if (chanList.itemArray[cpt].Link.IndexOf("/channel/") != -1)
		{
		  titleList.Add(chanList.itemArray[cpt].Title);
		  chanIDList.Add(int.Parse(chanList.itemArray[cpt].Link.Substring(chanList.itemArray[cpt].Link.IndexOf("/channel/") + 9)));
		}
	  }

	  return folderManager.setTemporaryFolder("Suggested channels",
											  (string[])titleList.ToArray(typeof(
											  string)),
											  (int[])chanIDList.ToArray(typeof(int)));
	  
	}

	public int getPreviousFolder(int folderID)
	{
	  try{
	    return folderManager.getPreviousFolder(folderID);
	    }catch
	    {
	      return -1;
	    }
    }
	
	/// <summary>
	/// If the manager throws, the root folder's ID stands in as the current folder.
	/// </summary>
	public int getCurrentFolder()
	{
	  try{
        return folderManager.getCurrentFolder();
	    }catch
	    {
	      return folderManager.getRootFolder().FolderID;
	    }
	}
    /// <summary>
    /// Any exception from the manager is reported as false instead of being thrown to the caller.
    /// </summary>
    public bool addChannelToFolder(int folderID, int chanID)
    {
      try{
      folderManager.addChannel(folderID,chanID);
      return true;
      }
      catch
      {
        return false;
      }
    }

	public int getContainingFolder(int channelID)
	{
	  return folderManager.getContainingFolder(channelID);
	}
    public bool isChannelInFolder(int chanID)
    {
      return (folderManager.isChannelInAFolder(chanID));
    }
    public int getRootFolder() {return folderManager.getRootFolder().FolderID;}
    /// <summary>
    /// Uses the same manager call as the sync handler, so channels already filed in a folder are
    /// passed over.
    /// </summary>
    public void addChannelListToRoot(int[] channels)
    {
      folderManager.AddNonReferencedChannelsToRoot(channels);
    }
    public void addChannelListToFolder(int folderID, int[] channels)
    {
	  folderManager.addChannelListToFolder(folderID, channels);
    }
	public bool createFolder(int parentFolderID, string folderName)
	{
	  return folderManager.createFolder(parentFolderID, folderName);
	}
	/// <summary>
	/// Renames the folder on the web service, then locally. A web failure leaves the local name
	/// as it was.
	/// </summary>
	public void renameFolder(int folderID, string name)
	{
	  WebServiceManager.getInstance().RenameFolder(folderID, name);
	  ((Folder)folderManager.getFolder(folderID)).Name = name;
	}

    public int getNextFolder(int folderID) {
    try{
    return folderManager.getNextFolder(folderID);
    }
    catch{
		return -1;
	 }
    }
	/// <summary>
	/// Delegates to deleteSubFolder; what happens to the folder's channels is decided there.
	/// </summary>
	public void deleteFolder(int folderID)
	{
	  folderManager.deleteSubFolder(folderID);
	}
   public bool isFolderTemporary(int folderID){ return folderManager.isFolderTemporary(folderID);}
    
  public int[] getFolderArchitechture(int folderID) {return folderManager.getFolderIDArchitecture(folderID);}
  public string getFullFolderTitle(int folderID) {return folderManager.getFullFolderName(folderID);}
  public string getFolderTitle(int folderID){return folderManager.getFolderName(folderID);}

  }
}
