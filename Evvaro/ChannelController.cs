using System;
using System.Collections;
using System.Threading;
using DownloadManager;
using Utils2003;

namespace Evvaro {
  /// <summary>
  /// Front end for the channel manager singleton. It also owns the sync timer that pushes
  /// subscriptions to and from the web account, and it re-raises channel status and sync events to
  /// the UI.
  /// </summary>
  public class ChannelController {
    /*Channel manager publically exposed methodsw*/
    private ChannelManager chanManager;
    // A central object to access properties of logged user
    private UserManager user;
    private Timer syncTimer;
    private ChannelsSynced syncedEvent;
    
    public event ChannelsSynced synced 
	{
	  add { syncedEvent += value; }
	  remove { syncedEvent -= value; }
	}
    
    private ChannelStatusChangedHandler statusChanged;

	public delegate void ChannelsSynced(int[] channelIDS);

    // Item ID of the item read
    private int itemid = 0;
    // Current channel ID
    private int CurrentChannelID = 0;
    // the item where we were at for the today plugins
    private Item lastestTodayPluginItem;
    private string podcastPath = "";
    private int SyncMyHubInterval = 600000;
    private int SyncMyHubWhenNoChannelIsPresentInterval = 5000;
    /// <summary>
    /// Polls every 5000 ms while no channel exists, so a fresh account fills quickly. Once channels
    /// exist it uses 600000 ms (10 minutes). The value is read each time the timer is rearmed, so
    /// the switch happens on the next cycle.
    /// </summary>
    private int SyncInterval
    {
      get
      {
        if(chanManager.getChannelCount() == 0)
          return SyncMyHubWhenNoChannelIsPresentInterval;
        else
		  return SyncMyHubInterval;
      }
    }
	// Instructs the manager to check podcast of all channel
	
		
	public void checkAllChannelPodcast()
	{
		// Asks each channel to check its podcasts. A channel id that getChannel cannot resolve
		// stops the loop with an exception.
		int[] channels = chanManager.getChannelIDList();
		for(int cpt=0; cpt<channels.Length;cpt++)
			{
				chanManager.getChannel(channels[cpt]).checkPodcast();
			}
	}
        
	// Inits the channel object using the Channel
	// manager singleton
	public ChannelController() {
	  // Get ChannelManager singleton
	  chanManager = ChannelManager.getInstance();
	  // Keep this subscription in step with Reload, which subscribes again on the new manager
	  // instance.
	  chanManager.ChannelStatusChanged +=new ChannelStatusChangedHandler(chanManager_ChannelStatusChanged);
	  // Get the current userManager singleton
	  user = UserManager.getInstance();
	  // Gets notification when user does a login or a logout so 
	  // we can automate the refreshing of each channel or the stopping of refreshing queues
      user.userLoggedIn+=new Evvaro.UserManager.UserLogin(user_userLoggedIn);
      user.userLoggedOut+=new Evvaro.UserManager.UserLogout(user_userLoggedOut);
	  
	  // we initialize the image thumbnail delegate for the reparation of images that failed download after a certain amount of time
	  DownloadManager.DownloadManager.getInstance().requestFailedImages+=new EventHandler(ChannelController_requestFailedImages);
	}

    public long getPodcastSize(int channelID, int itemID)
	{
	  return chanManager.getChannel(channelID).getPodcastSize(itemID);
	}
	public void DeletePodcastAndSetToNotDownloadAgain(int channelID, int itemID)
	{
	  chanManager.getChannel(channelID).deletePodcast(itemID);
	}
	public void ForceDownload(int channelID, int itemID)
	{
	  chanManager.getChannel(channelID).ForceDownload(itemID);
	}
    /// <summary>
    /// Raised by the download manager after thumbnails have failed for a while. It requeues only
    /// images whose retry is still allowed. Any exception while scanning abandons the whole round
    /// silently.
    /// </summary>
    private void ChannelController_requestFailedImages(object sender, EventArgs e)
    {
	  // once we get a notification that a thumbnail image failed for a certain amount of time
	  // we try to redownload it, if a retry is possible
      try
      {
	    DownloadManager.Image[] failedImages = getRemainingImage();
		for(int cpt=0;cpt<failedImages.Length;cpt++)
		  if (failedImages[cpt].isRetryAllowed())
		    DownloadManager.DownloadManager.getInstance().AddImageToQueue(failedImages[cpt]);
	  }
	  catch
	  {
	  }
	}

	public void DeleteChannel(int channelID)
	{
	  chanManager.removeChannel(channelID);
	}

	public string getChannelName(int channelID)
	{
	  return chanManager.getChannelName(channelID);
	}

	public void subscribeToChannel(int channelID)
	{
	  chanManager.subscribeToChannel(channelID);
	}

	/* Returns the disk usage of every channel, sorted by size */
	public ChannelMemoryInfo[] getChannelMemoryInfos(bool descending)
	{
	  int[] channels = chanManager.getChannelIDList();
	  ChannelMemoryInfo[] infos = new ChannelMemoryInfo[channels.Length];
	  for(int cpt=0;cpt<channels.Length;cpt++)
	    infos[cpt] = chanManager.get1ChannelMemoryInfos(channels[cpt]);
	  ChannelMemoryInfoComparer comparer = new ChannelMemoryInfoComparer();
	  comparer.SetOrder(descending);
	  Array.Sort(infos, comparer);
	  return infos;
	}
    
    // Expose the refreshAll internal manager method
    /* This method refresh all channels using the Channel Manager's method */
    public void refreshAllChannels()
    {
	  chanManager.refreshAllChannels();
	}

	/* This method returns the channel image from the channel item specified
	*/
	public String getChannelImagePath(int channelID)
	{
	  // Returns an empty path instead of throwing for an unknown channel or a failed lookup.
	  try
	  {
	    return chanManager.getChannel(channelID).getImagePath();
	  }
	  catch
	  {
	    return "";
	  }
	}

	/* Returns the channel itemto keep */
	public int getChannelItemToKeep(int channelID)
	{
	  return chanManager.getChannel(channelID).ItemToKeep;
	}

	/* Return the channel podcast to download */
	public int getChannelPodcastToDownload(int channelID)
	{
	  return chanManager.getChannel(channelID).PodcastToDownload;
	}

	/* Returns the channel refresh interval */
	public int getChannelRefreshInterval(int channelID)
	{
	  return chanManager.getChannel(channelID).RefreshInterval;
	}

	/* Sets the channel item to keep value */
	public void setChannelItemToKeep(int channelID, int val)
	{
      chanManager.getChannel(channelID).ItemToKeep = val;
	}

	/* Sets the channel refresh interval */
	public void getChannelRefreshInterval(int channelID, int val)
	{
	  chanManager.getChannel(channelID).RefreshInterval  = val;
	}

	public event ChannelStatusChangedHandler channelStatusChanged
	{
	  add { statusChanged += value; }
	  remove { statusChanged -= value; }
	}

	public bool isChannelAuthor(int channelID)
	{
	  return (UserManager.getInstance().UserID == chanManager.getChannel(channelID).AuthorID);
	}

    /// <summary>
    /// Forwards manager status changes to this controller's subscribers. The null check covers the
    /// case where nobody subscribed.
    /// </summary>
    private void chanManager_ChannelStatusChanged(int channelID)
    {
      if(statusChanged != null)
        statusChanged(channelID);
    }

    /// <summary>
    /// Replaces the manager singleton, so the handler has to be attached to the new instance.
    /// Without that, status events stop reaching the UI.
    /// </summary>
    public void Reload()
	{
	  ChannelManager.Reload();
	  chanManager = ChannelManager.getInstance();
	  chanManager.ChannelStatusChanged +=new ChannelStatusChangedHandler(chanManager_ChannelStatusChanged);
	}

    public bool isItemRead(int channelID, int itemID)
    {
      return chanManager.getChannel(channelID).isItemRead(itemID);
    }

    /// <summary>
    /// Replaces any existing timer with a one-shot one (period -1). Each sync callback rearms it,
    /// so two syncs never run back to back from the timer.
    /// </summary>
    public void startSync()
	{
	  
	  if (syncTimer != null)
	  {
	    try
	    {
	      // Stops the old timer first so it cannot fire alongside the new one.
	      syncTimer.Change(-1,-1);
	    }
	    catch
	    {
	    }
	  }
	  syncTimer = new Timer(new TimerCallback(SyncMyHub),
							null,
							SyncInterval, -1);
	}

    /// <summary>
    /// Manual full sync. The timer is paused during the sync and rearmed afterward with the
    /// interval recomputed.
    /// </summary>
    public void forceSyncMyHub(bool checkForConnection)
	{
	  if (syncTimer != null)
	    syncTimer.Change(-1, -1);
	  try
	  {
		chanManager.SyncMyHubWithWeb(checkForConnection, user.UserID);
	  }
	  catch
	  {
	  }
	  try
	  {
	    // Invoked without a null check. Any exception here, including when nobody subscribed, is
	    // swallowed so the timer still gets rearmed.
	    syncedEvent(getChannelIdList());
	  }
	  catch
	  {
	  }
	  if (syncTimer != null)
	    syncTimer.Change(SyncInterval,-1);
	}

	/* Return the refresh status of the channel specified as an argument using 
	   the channelRefreshStatus enumeration 
	*/
	public ChannelStatus getChannelRefreshStatus(int channelID)
	{
	  return chanManager.getChannelStatus(channelID);
	}

	
	public String getRefreshQueueCurrentStatus()
	{
	  return chanManager.getRefreshQueueCurrentStatus();
	}

	/* return whether the channel is included in the today screen */
	public bool isIncludedInTodayScreen(int channelID)
	{
      return chanManager.getChannel(channelID).IsInNewItemList;
	}

	/* Set the inclusion flag for the channel specified by channelID id */
	public void setIncludedInTodayScreen(int channelID, bool val)
	{
	  chanManager.getChannel(channelID).IsInNewItemList = val;
	  // The flag is persisted right away through save(); the item-to-keep and refresh-interval
	  // setters do not save.
	  chanManager.getChannel(channelID).save();
	}

	/* Does the channel allow automatic download of podcast ? */
	public bool isAutomaticDownloadAllowed(int channelID)
	{
      return chanManager.getChannel(channelID).AllowAutomaticDownload;
	}

	/* sets whether the channel allow automatic download or not */
	public void setAutomaticDownloadAllowed(int channelID, bool val)
	{
      chanManager.getChannel(channelID).AllowAutomaticDownload = val;
	  chanManager.getChannel(channelID).save();
	}
     
	/* Do the channel since the user last viewed channels ? */
	public bool isPlaylistAvailable(int channelID)
	{
	  bool returnVal = false;
	  try
	  {
        // Returns false when the channel lookup or the check throws.
        returnVal = chanManager.getChannel(channelID).isPodcastAvailable();
	  }
	  catch
	  {}
	      return returnVal;
	}

    /// <summary>
    /// Same pause, notify and rearm sequence as SyncMyHub, but uses the manager's fast sync.
    /// Failures are logged, not thrown.
    /// </summary>
    public void fastSync()
    {
	  if(syncTimer != null)
	    syncTimer.Change(-1,-1);
      try
      {
        chanManager.fastSync(user.UserID);
      }
	  catch(Exception e)
	  {DebugLogger.getInstance().writeLine("Error fast syncing : " + e.ToString());}
	  try
	  {
	    if(syncedEvent != null)
	      syncedEvent(getChannelIdList());
	  }
	  catch(Exception e)
	  {DebugLogger.getInstance().writeLine("Error sending sync event : " + e.ToString());}
      if(syncTimer != null)
        syncTimer.Change(SyncInterval, -1);
    }
    /// <summary>
    /// Timer callback. Pausing first keeps a slow sync from overlapping the next tick. Rearming
    /// last, with SyncInterval, keeps the one-shot timer going, because nothing else reschedules
    /// it.
    /// </summary>
    public void SyncMyHub(Object param)
    {
	  if(syncTimer != null)
	    syncTimer.Change(-1,-1);
      try
      {
		chanManager.SyncMyHubWithWeb(true, user.UserID);
	  }
	  catch(Exception e)
	  {DebugLogger.getInstance().writeLine("Error syning hub with web : " + e.ToString());}
	  try
	  {
	    if(syncedEvent != null)
	      syncedEvent(getChannelIdList());
	  }
	  catch(Exception e)
	  {DebugLogger.getInstance().writeLine("Error sending synced event in full sync : " + e.ToString());}
      if(syncTimer != null)
        syncTimer.Change(SyncInterval, -1);
    }

    private void user_userLoggedOut()
    {
      chanManager.stopRefreshing();
    }

    public bool isChannelAdult(int channelID)
    {
	  try
	  {
	    return chanManager.getChannel(channelID).IsAdult;
	  }
	  catch
	  {
	    return false;
	  }
    }

	/* Start the channel refreshing queue(stopped at logout) */
	public void startRefreshingChannels()
	{
      chanManager.startRefreshing();
	}
    /// <summary>
    /// A timer is created only on the first login. A later login keeps the running timer, but the
    /// refresh queue is restarted every time.
    /// </summary>
    private void user_userLoggedIn(int userID)
    {
	  if(syncTimer == null)
	    startSync();

	  chanManager.startRefreshing();
    }
	/* Return the nexyt item inside the specified channel */
	public int getNextItem(int chanID, int itemID)
	{
	  // Also records the current channel and item as the reading position.
	  CurrentChannelID = chanID;
	  itemid = chanManager.getNextItem(chanID, itemID);
	  return itemid;
	}
	/* Return the ID's of all channels*/
	public int[] getChannelIdList()
	{
		return chanManager.getChannelIDList();		
	}
	/* Return the previous item inside the specified channel */
	public int getPreviousItem(int chanID, int itemID)
	{
	  CurrentChannelID = chanID;
	  itemid = chanManager.getPreviousItem(chanID, itemID);
	  return itemid;
	}
	/* Returns the number of item for the specified channel */
	public int getChannelItemCount(int channelID)
	{
    // Returns 0 when the channel is unknown instead of throwing.
    Channel chan = chanManager.getChannel(channelID);
	if(chan != null)
      return chan.getItemIDList().Length;
	else
		return 0;
	}
	/* Returns the number of unread subjects inside the specified channel*/
	public int getChannelUnreadCount(int channelID)
	{
	  return chanManager.getNBOfUnreadItem(channelID);
	}
	/* Return a item ID list for the specified channel Id*/
	public int[] getItemIDList(int chanID)
	{
		return chanManager.getItemIDList(chanID);
	}
	/* Returns the channel ID of the lastest item read during the latest today
	   plugin use */
	public int getTodayPluginChannelID()
	{
	  // -1 means no item has been shown by the today plugin yet.
	  if (lastestTodayPluginItem == null)
	    return -1;
	  else
	    return lastestTodayPluginItem.ParentChannelID;
	}
	/* Returns the item ID of the latest item read in the App today plugins */
	public int getTodayPluginItemID()
	{
	  if(lastestTodayPluginItem == null)
	    return -1;
	  else
	    return lastestTodayPluginItem.getID();
	}
	// Attempts to redownload a failed image 
	public void redownloadFailedItemImages(int chanID, int itemID)
	{
	  chanManager.getChannel(chanID).getItem(itemID).TryToDownloadFailedImages();
	}
	// returns a listing of failedImages
	 public DownloadManager.Image[] getRemainingImage()
	 {
	   ArrayList imageList = new ArrayList();
	   int[] channelIDS = chanManager.getChannelIDList();
	   for(int channelCpt = 0; channelCpt < channelIDS.Length; channelCpt++)
	   {
	     Channel chan = chanManager.getChannel(channelIDS[channelCpt]);
	     int[] itemList = chan.getItemIDList();
		 for(int itemCpt = 0; itemCpt < itemList.Length; itemCpt++)
		 {
		   if(chan.getItem(itemList[itemCpt]) != null)
		     imageList.AddRange(chan.getItem(itemList[itemCpt]).getFailedImage());
		   // Yields the time slice on each item so other threads keep running during a long scan.
		   System.Threading.Thread.Sleep(0);
		 }
		}
		return (DownloadManager.Image[]) imageList.ToArray(typeof(DownloadManager.Image));
	 }
	 // returns true if the specified item had a thumbnail downloded that failed to finish
	 public bool doesItemHasFailedImage(int chanID, int itemID)
	 {
	 try
	 {
	   // Returns false if the channel or item cannot be resolved.
	   return chanManager.getChannel(chanID).getItem(itemID).hasFailedImage();
	 }
	 catch
	 {
	   return false;
	 }
	 }
		
	/* Return the specfied item title */
	public String getItemName(int chanID, int itemID)
	{
		return chanManager.getItemTitle(chanID, itemID);
	}
	/* Returns the specified item link */
	public String getFullItemLink(int chanID, int itemID)
	{
		string strURL = chanManager.getFullItemLink(chanID, itemID);
		return strURL;
	}
	// Returns whether the user is subscribed to the specified channel
	public bool isUserSubscribedToChannel(int chanID)
	{
		bool isSubbed = chanManager.isUserSubscribed(chanID);
		return isSubbed;
	}
	/* Returns the podacast path */
	public String getPodcastPath()
	{
		return podcastPath;
	}
	/* Return the specified item podcast URL */
	public String getOnlinePodcast(int chanID, int itemID)
	{
		return chanManager.getOnlinePodcast(chanID, itemID);
	}
	/* Return the specified item podcast PATH */
	public String getPodcastPath(int chanID, int itemID)
	{
		return chanManager.getPodcastPath(chanID, itemID);
	}
    /* Returns the last item ID read */
	public int getLastItem(int chanID)
	{
		CurrentChannelID = chanID;
		itemid = chanManager.getLastItem(chanID);
		return itemid;
	}
	
	public String getChannelStatus(int channelID)
	{
	  return chanManager.getChannel(channelID).currentStatus;
	}
    /* Return the first item ID read */
	public int getFirstItem(int chanID)
	{
		CurrentChannelID = chanID;
		itemid = chanManager.getChannel(chanID).firstItem();
		return itemid;
	}
	/* Return the next item ID to read in the Today pluggins */
	public string[] getNextTodayItem()
	{
	  // Element 0 holds the channel name (or a message), element 1 the item name.
	  string [] returnVal = new string[2];
	  ArrayList latestItemList = chanManager.getlatestItemList();
	  // IndexOf returns -1 when no item was shown yet, or when that item has left the list, so the
	  // cycle restarts at 0. Example: with 3 items and the last shown at index 2, this gives 3,
	  // which wraps to 0.
	  int currItem = latestItemList.IndexOf(lastestTodayPluginItem) + 1;
	  if(currItem >= latestItemList.Count)
	    currItem = 0;
	  // Still out of range after the wrap only when the list is empty.
	  if(currItem >= latestItemList.Count)
	  {
	    returnVal[0] = "There's currently no item to display";
		returnVal[1] = "";
	  }
	  else
	  {
		 lastestTodayPluginItem = (Item)latestItemList[currItem];
		 returnVal[0]="No channel name";
		 try
		 {
		   // The channel name lookup may throw; the placeholder name is then kept.
		   returnVal[0] = ChannelManager.getInstance().getChannelName(lastestTodayPluginItem.ParentChannelID);
		 }catch{}
		 returnVal[1] = lastestTodayPluginItem.getName(); 
	  }
	  return returnVal;
	}
  }
}
