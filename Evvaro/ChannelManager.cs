/*
 * Keeps the process-wide set of subscribed channels keyed by ID, plus temporary channels the user
 * has not subscribed to. Item, path and status queries look in the subscribed set first and the
 * temporary set second. Synchronization with the web service adds newly listed channels and
 * deletes local ones that are no longer listed. A background thread drains a queue of channel IDs
 * to refresh; it fills the queue with due channels when it is empty and pauses for disk space or
 * connectivity. The subscribed set, refresh queue and recent-items list live in one pickled
 * Hashtable, and finished podcast downloads reach their channel through the DownloadManager
 * observer callback.
 */
using System;
using System.Collections;
using System.IO;

using Evvaro.SubscriptionService;
using Pickle;
using Utils;
using Utils.ObservatorPattern;
using Utils2003;


namespace Evvaro
{
	public class ChannelManager : Observable, Observator, IPickleable
	{
		public const string fileName = @"DataFiles/RecentItems.bin";

		/// <summary>
		/// Raised by fastSync and SyncMyHubWithWeb before the channel's download folder, hash entry
		/// and data file are removed, so handlers can still look the channel up.
		/// </summary>
		public event channelEventHandler ChannelDeleted;
		private ConfigManager config;
		private DownloadManagerConfig downloadConfig;

		/// <summary>
		/// Channels outside the subscribed set, keyed by channel ID and created on demand by
		/// createTemporaryChannel. They live outside properties, so they are not pickled.
		/// </summary>
		private Hashtable tempChannelHash = new Hashtable();
		/// <summary>
		/// Singleton handed out by getInstance and replaced by Reload.
		/// </summary>
		private static ChannelManager instance;
		/// <summary>
		/// Set while one of the TryToFree methods is inside DeleteOldestItem; a call arriving
		/// meanwhile skips deleting and only reports the space check.
		/// </summary>
		private bool isDeleting = false;
		/// <summary>
		/// Cap used by addNewItem: when the list reaches 21 entries, index 0 is dropped, leaving
		/// 20.
		/// </summary>
		private int maxNewItemToKeep = 20;
		/// <summary>
		/// Polled at the top of each RefreshThread loop, so setting it ends the thread only after
		/// the current iteration and its sleep.
		/// </summary>
		private bool stopRefreshingChannel = false;
		/// <summary>
		/// -1 when idle, otherwise the ID RefreshThread is refreshing; read by getChannelStatus and
		/// getRefreshQueueList.
		/// </summary>
		private int currentlyRefreshingChannel = -1;
		/// <summary>
		/// ID handed to deleteQueueChannel, whose thread start takes no parameter, so the value is
		/// read only when that thread runs.
		/// </summary>
		private int channelQueuedForDelete = -1;
		/// <summary>
		/// Text set by RefreshThread: the name of the channel being refreshed, "N/A" when the queue
		/// is empty, or the reason refreshing is held back.
		/// </summary>
		private string CurrentStatus = "";

		#region Serializable

		/// <summary>
		/// The only state written by GetObjectData. It holds channelHash, refreshQueue and
		/// newItemsList under string keys, so these survive pickling while the other fields start
		/// over.
		/// </summary>
		private Hashtable properties = new Hashtable();

		#endregion

		/// <summary>
		/// Only registers the subscriptions online; channelHash gains them on a later
		/// SyncMyHubWithWeb or fastSync.
		/// </summary>
		public void subscribeToChannels(int[] channelIDs)
		{
			WebServiceManager.getInstance().SubscribeUserToChannels(UserManager.getInstance().UserID , channelIDs);
		}

		/// <summary>
		/// After registering online, drops both local copies and starts a thread deleting the
		/// channel's data file; the channel returns to channelHash on the next sync.
		/// </summary>
		public void subscribeToChannel(int channelID)
		{
			WebServiceManager.getInstance().SubscribeUserToChannel(
				UserManager.getInstance().UserID, channelID);

			removeTempChannel(channelID);
			removeChannel(channelID);
		}

		/// <summary>
		/// getChannel falls back to a temporary channel, so this also works for an unsubscribed ID;
		/// the channel is saved after checkPodcast.
		/// </summary>
		public void setChannelPodcastToDownload(int channelID, int val)
		{
			Channel channel = getChannel(channelID);
			channel.PodcastToDownload = val;
			channel.checkPodcast();
			channel.save();			
		}
		
		/// <summary>
		/// The refresh interval is changed online only when the current user is the channel's
		/// author, while the item count is always sent. A sync without a connection check then
		/// pulls the new settings into the local Channel before the podcast count is set and
		/// checked.
		/// </summary>
		public void setChannelBasicSetting(int channelID, int nbOfItems, int nbOfPodcast, int refreshInterval)
		{
			Channel channel = getChannel(channelID);
			if(channel.AuthorID == UserManager.getInstance().UserID)
				WebServiceManager.getInstance().modifyChannelRefreshInterval(channelID, refreshInterval);
			WebServiceManager.getInstance().modifyChannelItems(channelID, UserManager.getInstance().UserID, nbOfItems);

			SyncMyHubWithWeb(false, UserManager.getInstance().UserID);

			channel.PodcastToDownload = nbOfPodcast;
			channel.checkItems();
			channel.checkPodcast();
		}

		/// <summary>
		/// Reads the item's stored HTML and replaces local image file paths with their original
		/// URLs. Placeholders left for pending or failed images are also swapped for the image URL,
		/// so the page loads every image from the web.
		/// </summary>
		public string getOnlineItem(int channelID , int itemID)
		{
			string path = this.getItemPath(channelID ,itemID);

			TextReader reader = new StreamReader(path );
			string itemHTML = reader.ReadToEnd();
			reader.Close();

			Channel chan = getChannel( channelID );
			Item   item =chan.getItem( itemID );

			DownloadManager.Image[] imageList = item.getImages();
			for(int i = 0 ; i < imageList.Length ;i++ )
				itemHTML = itemHTML.Replace( imageList[i].getFilePath(), imageList[i].getUrl() );

			DownloadManager.Image[] failedList = item.getFailedImage();

			for(int i = 0 ; i < failedList.Length ; i++ )
			{
				DownloadManager.Image image = failedList[i];

				// Pending images carry the wait-cursor placeholder; any other status in the failed
				// list carries the error placeholder.
				if (image.dloadStatus == DownloadManager.DownloadStatus.CurrentlyDownloading || image.dloadStatus == DownloadManager.DownloadStatus.NotDownloaded)
					itemHTML = itemHTML.Replace( getCurrentlyDownloadingPath( image.getID() ),
						image.getUrl() );	
				else
					itemHTML = itemHTML.Replace( getDownloadFailedPath( image.getID() ),
						image.getUrl() );	
			}

			return itemHTML;
		}

		/// <summary>
		/// Builds a file URL to static/cursor-wait.gif beside the executing assembly, tagged with
		/// the image ID. For image 7 the string ends in "cursor-wait.gif?imageID=7", so each
		/// image's placeholder is distinct and can be replaced individually.
		/// </summary>
		private static string getCurrentlyDownloadingPath(int imageID)
		{
			string currentAssemblyCodeBase = System.Reflection.Assembly.GetExecutingAssembly().Location;
			string execPath = Path.GetDirectoryName(currentAssemblyCodeBase );
			return string.Format( "file://{0}?imageID={1}",
				Path.Combine(execPath, "static/cursor-wait.gif") , imageID );
		}

		/// <summary>
		/// Same scheme as getCurrentlyDownloadingPath but pointing at static/Error.png, marking
		/// images whose download failed.
		/// </summary>
		private static string getDownloadFailedPath(int imageID)
		{
			string currentAssemblyCodeBase = System.Reflection.Assembly.GetExecutingAssembly().Location;
			string execPath = Path.GetDirectoryName(currentAssemblyCodeBase );
			return string.Format( "file://{0}?imageID={1}",
				Path.Combine(execPath, "static/Error.png") , imageID );
		}


		/// <summary>
		/// Free channels never count as expired; a paid channel counts as expired only when its
		/// expiration is DateTime.MinValue. An exception inside the check gives false.
		/// </summary>
		public bool isChannelSubscriptionExpired(int channelID)
		{
			Channel _channel = getChannel(channelID);

			bool hasExpired = false;

			try
			{
				if (_channel.isFree)
					hasExpired = false;
				else    // if channel is not free
					if (_channel.subscriptionExpiration == DateTime.MinValue)
						hasExpired = true;
			}
			catch
			{

			}
			return hasExpired;
		}

		/// <summary>
		/// Replaces the singleton with a fresh load and starts its refresh thread. The previous
		/// instance's refresh thread is not stopped here, but it no longer hears of finished
		/// downloads.
		/// </summary>
		public static void Reload()
		{
			if (instance != null)
				DownloadManager.DownloadManager.getInstance().removeObservator(instance);
			instance = load();
			instance.startRefreshing();
		}

		/// <summary>
		/// Compares the oldest item of each subscribed channel and keeps the earliest creation
		/// date; null when no channel has items.
		/// </summary>
		private Item getOldestItem()
		{
			Item oldestItem=null;
			
			foreach (int id in channelHash.Keys)
			{
				Channel current = (Channel)channelHash[id];
				if (current != null)
					if (oldestItem == null)
						oldestItem = current.getOldestItem();
					else
					{
						Item itm = current.getOldestItem();
						if (itm != null && itm.getCreationDate() < oldestItem.getCreationDate())
							oldestItem = itm;
					}
			}
			return oldestItem;
		}

		/// <summary>
		/// Deletes exactly one item across all subscribed channels and raises ChannelStatusChanged
		/// for its channel; returns false when there was nothing to delete.
		/// </summary>
		public bool DeleteOldestItem()
		{
			bool somethingWasDeleted = false;
			Item oldestItem = getOldestItem();
			if (oldestItem !=null)
			{
				Channel channelOfOldestItem = getChannel( oldestItem.ParentChannelID );
				channelOfOldestItem.deleteItem(oldestItem.getID());
				if (ChannelStatusChanged != null)
					ChannelStatusChanged(channelOfOldestItem.ID);
				somethingWasDeleted = true;
			}
			
			return somethingWasDeleted;
		}

		/// <summary>
		/// Deletes at most one item per call and then reports whether the required space plus
		/// morerequiredSpace is free, so freeing more room takes repeated calls.
		/// </summary>
		public bool TryToFreeDiskspaceManagerRequiredFreeDiskSpacePlusSomeMore( long morerequiredSpace)
		{
			if (!isDeleting)
			{
				isDeleting = true;

				bool somethingWasDeleted = true;
				somethingWasDeleted = DeleteOldestItem();

				isDeleting = false;
			}
			return DiskSpaceManager.getInstance().isEnoughtSpaceAvailable(morerequiredSpace);
		}

		/// <summary>
		/// Deletes at most one item, then answers with canStartDownload; RefreshThread calls it
		/// when space is short.
		/// </summary>
		public bool TryToFreeDiskspaceManagerRequiredFreeDiskSpace()
		{
			if (!isDeleting)
			{
				bool somethingWasDeleted = true;
				isDeleting = true;

				somethingWasDeleted = DeleteOldestItem();

				isDeleting = false;
			}
			return DiskSpaceManager.getInstance().canStartDownload();
		}

		/// <summary>
		/// Builds a manager from the files in &lt;exe dir&gt;/&lt;UserID&gt;/DataFiles/channel/,
		/// where each file name without extension is a channel ID; "42.bin" loads Channel 42. A
		/// non-numeric name, or two files with the same ID, throws and yields an empty manager.
		/// Podcast-check failures are ignored.
		/// </summary>
		public static ChannelManager load()
		{
			try 
			{	
				string currentAssemblyCodeBase = System.Reflection.Assembly.GetExecutingAssembly().Location;
				string execPath = Path.GetDirectoryName(currentAssemblyCodeBase );

				string[] files = Directory.GetFiles(Path.Combine(execPath,@UserManager.getInstance().UserID + @"/DataFiles/channel/")); 
			
				ChannelManager chanMngr = new ChannelManager();

				for(int i = 0;i< files.Length ; i++ )
				{
					string channelIDstr = Path.GetFileNameWithoutExtension(files[i]);
					chanMngr.channelHash.Add(  Int32.Parse(channelIDstr) , 
						Channel.load(Int32.Parse(channelIDstr)));
				}

				try
				{
                    chanMngr.CheckAllPodcasts();
				}
				catch{}

				return chanMngr;
			}
			catch
			{
				return new ChannelManager();
			}
		}
		
		/// <summary>
		/// Runs checkPodcast for each subscribed channel; the first exception stops the loop and
		/// propagates.
		/// </summary>
		public void CheckAllPodcasts()
		{
			int[] channelIDList = getChannelIDList();

			for (int i = 0; i < channelIDList.Length; i++)
				this.getChannel(channelIDList[i]).checkPodcast();
		}

		/// <summary>
		/// A null list is refused by the setter and only logged.
		/// </summary>
		public void setNewItemsList(ArrayList itemList)
		{
			newItemsList = itemList;
		}

		/// <summary>
		/// Lazily loads the singleton but does not start its refresh thread; Reload does that.
		/// </summary>
		public  static ChannelManager getInstance()
		{
			if ( null == instance )
			{
				// load state
				try
				{
					instance = load();
				}
				catch   
				{
					// something horrible happened and we couldn't read the bits,
					//	or there were not bits - just create an empty hub
					instance = new ChannelManager();

				}
			}

			return instance;
		}

		/// <summary>
		/// Registers with DownloadManager so that notify receives finished downloads.
		/// </summary>
		public ChannelManager()
		{
			DownloadManager.DownloadManager.getInstance().addObservator(this);
		}

		/// <summary>
		/// Constructor for the pickle reader; the token is ignored and properties is filled
		/// afterwards by SetObjectData.
		/// </summary>
		public ChannelManager(PickleToken uselessToken)
		{
			DownloadManager.DownloadManager.getInstance().addObservator(this);
		}
		
		/// <summary>
		/// Handles only parameters whose exact type is Podcast and routes them to the owning
		/// channel. getChannel creates a temporary channel when the ID is not subscribed.
		/// </summary>
		public void notify(object sender, object param)
		{
			if (param != null && 
				param.GetType().Equals(typeof(DownloadManager.Podcast)))
			{
				Channel parentChannel = getChannel(
					(( DownloadManager.Podcast)param).getChannelId());
				
				parentChannel.item_downloadFinished( (DownloadManager.Podcast)param);
			}
		}

		/// <summary>
		/// Maps int channel ID to Channel, created lazily inside properties so that it is pickled.
		/// </summary>
		private Hashtable channelHash
		{
			get
			{
				if(properties[@"channelHash"] == null)
					properties.Add(@"channelHash" , new Hashtable());

				return (Hashtable)properties[@"channelHash"];
			}
		}

		#region IPickleable Members

		public void  GetObjectData(PickleWriter p)
		{
			p.Write(properties);
		}

		public void  SetObjectData(PickleReader r)
		{
			properties = (Hashtable)r.Read ();
		}

		#endregion

		/// <summary>
		/// Clears subscribed channels and the refresh queue in memory only; files on disk and
		/// temporary channels are left as they are.
		/// </summary>
		public void flush()
		{
			try
			{
				this.channelHash.Clear();
				this.refreshQueue.Clear();
			}
			catch{}
		}

		public int getChannelCount()
		{
			return channelHash.Count;
		}

		/// <summary>
		/// Returns a copy of the keys, so callers can remove entries from channelHash while walking
		/// the array.
		/// </summary>
		public int[] getChannelIDList()
		{
			try
			{
				int[] result = new int[channelHash.Count];
				channelHash.Keys.CopyTo(result , 0);
				return result;
			}
			catch(Exception)
			{
				return new int[0];
			}
		}

		public bool isUserSubscribed(int id)
		{
			bool isSubscribed = false;
			if(channelHash.ContainsKey(id))
				isSubscribed = true;
			return isSubscribed;
		}

		/// <summary>
		/// An unknown ID triggers a web-service fetch and a temporary channel keeping 5 items. If
		/// that creation throws, nothing is stored and null is returned.
		/// </summary>
		public Channel getChannel(int id)
		{
			if(channelHash.Contains(id))
				return (Channel)channelHash[id];
			else
			{
				// make sure the item is not already downloaded
				if(tempChannelHash[id] == null )
					this.createTemporaryChannel(id , 5 );
				
				return (Channel)tempChannelHash[id];
			}
		}

		/// <summary>
		/// Same lookup order as getChannel; if temporary creation fails, the cast yields null and
		/// .Name throws.
		/// </summary>
		public string getChannelName(int chanID)
		{
			if(channelHash.Contains(chanID))
				return ((Channel)channelHash[chanID]).Name;
			else
				if(tempChannelHash.Contains(chanID))
				return ((Channel)tempChannelHash[chanID]).Name;
			else
			{
				this.createTemporaryChannel(chanID  ,  5 );
				return ((Channel)tempChannelHash[chanID]).Name;
			}
		}

		/// <summary>
		/// Does nothing when the ID is already present. Otherwise it builds, syncs and refreshes
		/// the channel before storing it, so a failure at any step leaves no entry behind.
		/// </summary>
		public void createTemporaryChannel(int channelID , int nbItems)
		{
			Channel tmpChan = null;

			if ( tempChannelHash[channelID] != null )
				tmpChan = (Channel)tempChannelHash[channelID];
			else
			{
				tmpChan= new Channel(channelID , true );
				Channel.SyncChannel(tmpChan, WebServiceManager.getInstance().getOnlineChannel(channelID));
				tmpChan.ItemToKeep = nbItems;
				tmpChan.refreshChannel( false );
				tempChannelHash.Add(channelID, tmpChan);
			}
		}

		/// <summary>
		/// Throws when chanID has no temporary channel.
		/// </summary>
		public string getChannelNameTemp(int chanID)
		{
			return ((Channel)tempChannelHash[chanID]).Name;
		}


		/// <summary>
		/// Does not create temporary channels, so an ID in neither hash throws. An empty path
		/// becomes message text instead of a file path; otherwise ".html" is appended, so ".../123"
		/// becomes ".../123.html".
		/// </summary>
		public string getItemPath(int chanID ,int itemID)
		{
			string path = "";
			if(channelHash.Contains(chanID))
				path = ((Channel)channelHash[chanID]).getItemPath(itemID);
			else
				path = ((Channel)tempChannelHash[chanID]).getItemPath(itemID);

			if(path.Length == 0)
				path = "There is no item.";
			else
				path +=".html";

			return path;
		}

		/// <summary>
		/// Temporary channels only; otherwise the same as getItemPath.
		/// </summary>
		public string getItemPathTemp(int chanID ,int itemID)
		{
			string path = ((Channel)tempChannelHash[chanID]).getItemPath(itemID);
			if(path.Length == 0)
				path = "There is no item, this is maybe due to a internet connection problem";
			else
				path +=".html";

			return path;
		}

		public int getFolderSizeInKB(int channelID)
		{
			return Utils.DirectoryInfos.getDirectorySizeInKB(this.getChannel(channelID).getFolder());
		}

		/// <summary>
		/// Returns -1 when chanID has no temporary channel or firstItem throws.
		/// </summary>
		public int getFirstItemTemp(int chanID)
		{
			try
			{
				return ((Channel)tempChannelHash[chanID]).firstItem();
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Counts unread items. As a side effect, IDs whose getItem returns null are deleted from
		/// the channel, and delete failures are logged and skipped.
		/// </summary>
		public int getNBOfUnreadItem(int channelID)
		{
			int nbOfUnread=0;
			Channel chan = getChannel(channelID);
			if(chan!=null)
			{
				int[] arrayItemID = chan.getItemIDList();
				for(int i=0; i<arrayItemID.Length;i++)
				{
					if(chan.getItem(arrayItemID[i])!=null)
					{
						if(!chan.getItem(arrayItemID[i]).getRead()) nbOfUnread++;
					}
					else
					{
						try
						{
							chan.deleteItem(arrayItemID[i]);
						}
						catch (Exception ex)
						{
							DebugLogger.getInstance().writeLine("Error deleting item in getNBOfUnreadItem : " + ex.ToString());
							System.Console.Write(ex.ToString());
						}
					}
				}
			}
			return nbOfUnread;
		}

		public void flushTempChannels()
		{
			this.tempChannelHash.Clear();
		}

		/// <summary>
		/// Throws for an ID found in neither hash.
		/// </summary>
		public int[] getItemIDList(int channelID)
		{
			if(channelHash.Contains(channelID))
				return ((Channel)channelHash[channelID]).getItemIDList();
			else
				return ((Channel)tempChannelHash[channelID]).getItemIDList();
		}

		/// <summary>
		/// Returns the empty string while no channel is refreshing.
		/// </summary>
		public string getCurrentlyRefreshingStatus()
		{
			int channelID = this.getCurrentlyRefreshingID();

			string result ="";

			if (channelID != -1)
				result = getChannel(channelID).currentStatus;

			return result;
		}

		/// <summary>
		/// Each lookup here may create a temporary channel for an unsubscribed ID.
		/// </summary>
		public ChannelMemoryInfo get1ChannelMemoryInfos(int channelID)
		{
			ChannelMemoryInfo info = new ChannelMemoryInfo();

			info.id = channelID;
			info.nbPodcasts = this.getChannelPodcastCount(channelID);

			info.name = getChannelName(channelID);
			info.sizeInKB = getFolderSizeInKB(channelID);
			return info;
		}


		public int getChannelPodcastCount(int chanID) 
		{
			int count = 0;

			Channel c = getChannel(chanID);
			int[] itemIDList = c.getItemIDList();

			for(int i=0 ; i< itemIDList.Length ; i++)
			{
				string podcastPath = c.getItem(itemIDList[i]).getPodcastPath();
				
				if (podcastPath.StartsWith("http:") == false &&
					podcastPath !="")
					count++;
			}
			return count;
		}


		/// <summary>
		/// Refreshes synchronously on the caller's thread, then drops any queued copy so
		/// RefreshThread does not refresh it again.
		/// </summary>
		public void refreshChannel(int channelID)
		{
			getChannel(channelID).refreshChannel(true);
			if(refreshQueue.Contains(channelID))
				refreshQueue.Remove(channelID);
		}

		/// <summary>
		/// Fetches only the subscribed IDs. Local channels missing from that list are removed
		/// first, and IDs not yet held locally are then fetched and added. Channels already held
		/// are not re-synced, unlike in SyncMyHubWithWeb. Each channel has its own try, so one
		/// failure is logged and the rest continue.
		/// </summary>
		public void fastSync(int userID)
		{
			ArrayList idList = WebServiceManager.getSubscribedIDS(userID);
			
			int[] intIDList=getChannelIDList();
			for(int i=0; i<intIDList.Length;i++)
			{
				try
				{
					// ArrayList.Contains uses Equals, so a boxed int key matches a boxed int in
					// idList.
					if(!idList.Contains(intIDList[i]))
					{
						// Channel deleted
						if(ChannelDeleted != null)
							ChannelDeleted(intIDList[i]);
						deleteChannelDataFolder(intIDList[i]);
						this.channelHash.Remove( intIDList[i] );
						deleteChannelDataFile( intIDList[i] );
					}
				}
				catch(Exception ex)
				{
					DebugLogger.getInstance().writeLine("Error deleting channel in fastsync : " + ex.ToString() );
				}
			}

			for(int i=0; i<idList.Count;i++)
			{
				try
				{
					if (!this.channelHash.Contains(idList[i] ))
					{
						Evvaro.SubscriptionService.SubscribedChannelWithOffers chan =
							WebServiceManager.getInstance().getOnlineChannel((int)idList[i]);

						Channel onlineChannel = new Channel(chan.id);
						if (ConfigManager.getInstance().getDownloadConfig().automaticallyDownloadPodcast)
							onlineChannel.PodcastToDownload = chan.nbItems;
						else
							onlineChannel.PodcastToDownload = 0;

						Channel.SyncChannel(onlineChannel  , chan) ;
						this.channelHash.Add(onlineChannel.ID , onlineChannel );
						onlineChannel.save();
					}
				}
				catch(Exception ex)
				{
					DebugLogger.getInstance().writeLine("Error syncing channel in fast sync : " + ex.ToString() );
				}
			}
		}


		/// <summary>
		/// isConnectionAvailable is always called, but its answer is ignored when
		/// checkForConnection is false. The first pass updates or adds each online channel, and the
		/// second removes local channels missing online. Per-channel failures are skipped silently;
		/// only an outer failure is logged.
		/// </summary>
		public void SyncMyHubWithWeb(bool checkForConnection , int userID)
		{
			try
			{
				config = ConfigManager.getInstance();
				downloadConfig = config.getDownloadConfig();

				if( ConnectionManager.getInstance().isConnectionAvailable("SyncMyHubWithWeb") || 
					! checkForConnection )
				{
					Evvaro.SubscriptionService.SubscribedChannelWithOffers[] chanList =
						WebServiceManager.getInstance().getSubscribedChannels(userID);

					for(int i=0; i<chanList.Length;i++)
					{
						try
						{
							if (this.channelHash.ContainsKey(chanList[i].id))
							{
								Channel.SyncChannel( ( Channel ) this.channelHash[chanList[i].id] , chanList[i]);
							}
							else
							{
								// New channels pre-set PodcastToDownload to the channel's item
								// count only when automatic podcast download is configured,
								// otherwise 0.
								Channel onlineChannel = new Channel(chanList[i].id);
								if (config.getDownloadConfig().automaticallyDownloadPodcast)
									onlineChannel.PodcastToDownload = chanList[i].nbItems;
								else
									onlineChannel.PodcastToDownload = 0;

								Channel.SyncChannel(onlineChannel  , chanList[i]) ;
								this.channelHash.Add(onlineChannel.ID , onlineChannel );
								onlineChannel.save();
							}
						}
						catch(Exception)
						{
						}
					}

					// Keys are copied first because the loop removes entries, which would
					// invalidate a live enumerator over channelHash.
					int[] channelIDList= new int[channelHash.Keys.Count];
					channelHash.Keys.CopyTo(channelIDList,0);

					for(int i=0;i<channelIDList.Length;i++)
					{
						try
						{
							bool found=false;

							for(int j=0;j<chanList.Length;j++)
								if (chanList[j].id == channelIDList[i])
								{
									found= true;
									break;
								}

							if (!found) // channel does'nt exist anymore
							{
								// Channel deleted
								if(ChannelDeleted != null)
									ChannelDeleted(channelIDList[i]);

								deleteChannelDataFolder(channelIDList[i]);
								this.channelHash.Remove( channelIDList[i] );
								deleteChannelDataFile( channelIDList[i] );							
							}
						}
						catch(Exception)
						{
						}
					}
				}
			}
			catch(Exception ex)
			{
				Utils2003.DebugLogger.getInstance().writeLine("Error Syncing my hub : " + ex.ToString());
			}
		}

		/// <summary>
		/// Recursively deletes &lt;download path&gt;/&lt;channelID&gt;, the channel's downloaded
		/// content.
		/// </summary>
		private static void deleteChannelDataFolder( int channelID)
		{
			string directory = Path.Combine(ConfigManager.getInstance().getDownloadConfig().getDownloadPath(), channelID.ToString());
			if (Directory.Exists(directory))
				Directory.Delete(directory, true);
		}

		/// <summary>
		/// Deletes the file that load reads back, so the channel does not return on the next load.
		/// </summary>
		private static void deleteChannelDataFile( int channelID )
		{
			string currentAssemblyCodeBase = System.Reflection.Assembly.GetExecutingAssembly().Location;
			string execPath = Path.GetDirectoryName(currentAssemblyCodeBase );

			string fileName = Path.Combine(
				execPath,
				@UserManager.getInstance().UserID + @"/DataFiles/channel/" 
				+ channelID + ".bin" );

			if (File.Exists(fileName))
			{
				try
				{
					File.Delete( fileName );
				}
					// could be that the file is opened so we can't change that.
				catch{}
			}
		}

		/// <summary>
		/// Returns the ID after itemID in the channel's list. With [5,8,9], itemID 8 gives 9, while
		/// 9 gives -1 because the loop stops before the last index. Unknown channels and absent
		/// items also give -1, and no temporary channel is created.
		/// </summary>
		public int getNextItem(int chanID ,int itemID)
		{
			try
			{
				if (this.channelHash.Contains(chanID) )
				{
					Channel chan = (Channel)channelHash[chanID];
					if (chan!=null)
					{
						int[] itemIDList = chan.getItemIDList();
						int nextID = -1;

						for (int i=0; i<itemIDList.Length-1;i++)
							if (itemIDList[i] == itemID)
							{
								nextID = itemIDList[i+1];
								break;
							}
						return nextID;
					}
					else // should never be null!!
						return -1;
				}
				else
				{
					Channel chan = (Channel)tempChannelHash[chanID];
					if(chan != null)
					{
						int[] itemIDList = chan.getItemIDList();
						int nextID = -1;

						for (int i=0; i<itemIDList.Length-1;i++)
							if (itemIDList[i] == itemID)
							{
								nextID = itemIDList[i+1];
								break;
							}
						return nextID;
					}
					else
						return -1;
				}
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// -1 for an ID in neither hash or when lastItem throws.
		/// </summary>
		public int getLastItem(int chanID )
		{
			try
			{
				if(channelHash.Contains(chanID))
					return ((Channel)channelHash[chanID]).lastItem();
				else 
					return ((Channel)tempChannelHash[chanID]).lastItem();
			}
			catch
			{
				return -1;
			}
		}

		#region newItemList


		/// <summary>
		/// Adds an empty list to properties on first access so that it is pickled; if that add
		/// fails, the getter returns null.
		/// </summary>
		private ArrayList newItemsList
		{
			get
			{
				try
				{
					if(!this.properties.Contains("newItemsList"))
					{
						try
						{
							properties.Add("newItemsList" , new ArrayList());
						}
						catch(Exception ex)
						{
							DebugLogger.getInstance().writeLine("Error adding new item list to properties : " + ex.ToString());
						}
					}
				}
				catch(Exception ex)
				{
					DebugLogger.getInstance().writeLine("Error validating if new Items list exist : " + ex.ToString());
				}
				
				return (ArrayList)properties["newItemsList"];
			}
			set
			{
				if (value != null)
				{
					if (properties["newItemsList"] == null )
						properties.Add("newItemsList" , value);
					properties["newItemsList"] = value;
				}
				else
					DebugLogger.getInstance().writeLine("Error Setting new item list as null");
			}
		}

		/// <summary>
		/// Rolling window: items are appended at the end and the oldest, at index 0, is dropped
		/// beyond maxNewItemToKeep.
		/// </summary>
		public void addNewItem(Item newItem)
		{
			try
			{
				newItemsList.Add(newItem);
				if(newItemsList.Count > maxNewItemToKeep )
					newItemsList.RemoveAt(0);
			}
			catch(Exception ex)
			{
				DebugLogger.getInstance().writeLine("Error adding new item to new item list : " + ex.ToString());
			}
		}

		/// <summary>
		/// Rebuilds the list from the unread items of all subscribed channels. It keeps only exact
		/// Item instances whose channel is subscribed and flagged IsInNewItemList, appending
		/// directly without the 20-item cap. If none qualify, each flagged channel contributes its
		/// last item through addNewItem, which does apply the cap. The stored list itself is
		/// returned.
		/// </summary>
		public ArrayList getlatestItemList()
		{
			

			ArrayList _newItemsList = new ArrayList();
			foreach(Channel chan in channelHash.Values )
				_newItemsList.AddRange( chan.getUnreadItems() );		
			
			this.newItemsList.Clear();
			for(int i = 0 ;i < _newItemsList.Count ; i++)
			{
				try
				{
					if(_newItemsList[i].GetType().Equals( typeof(Item) ) &&
						this.channelHash.Contains (((Item)_newItemsList[i]).ParentChannelID) &&
						this.getChannel( ((Item)_newItemsList[i]).ParentChannelID ).IsInNewItemList)
						this.newItemsList.Add( _newItemsList[i]);
				}
				catch{}
			}

			if(newItemsList.Count == 0)
			{
				int[] idList = this.getChannelIDList();

				for(int i=0 ; i < idList.Length ; i++)
				{
					if( this.getChannel( idList[i] ).IsInNewItemList &&
						this.getChannel( idList[i]).lastItem() != -1)
						this.addNewItem( 
							this.getChannel(idList[i]).getItem( 
							this.getChannel(idList[i]).lastItem()));
				}
			}

			return this.newItemsList;
		}

		#endregion

		/// <summary>
		/// No temporary channel is created; an ID in neither hash throws inside the try and yields
		/// "".
		/// </summary>
		public string getItemTitle(int chanID , int itemID)
		{
			try
			{
				if(channelHash.Contains(chanID))
					return ((Channel)channelHash[chanID]).getItemTitle(itemID);
				else
					return ((Channel)tempChannelHash[chanID]).getItemTitle(itemID);
			}
			catch
			{
				return "";
			}
		}
		
		public string getFullItemLink(int chanID , int itemID)
		{
			try
			{
				if(channelHash.Contains(chanID))
					return ((Channel)channelHash[chanID]).getFullLink(itemID);
				else
					return ((Channel)tempChannelHash[chanID]).getFullLink(itemID);
			}
			catch
			{
				return "";
			}
		}

		public string getOnlinePodcast(int chanID , int itemID)
		{
			try
			{
				if(channelHash.Contains(chanID))
					return ((Channel)channelHash[chanID]).getOnlinePodcast(itemID);
				else
					return ((Channel)tempChannelHash[chanID]).getOnlinePodcast(itemID);
			}
			catch
			{
				return "";
			}
		}

		public string getPodcastPath(int chanID , int itemID)
		{
			try
			{
				if(channelHash.Contains(chanID))
					return ((Channel)channelHash[chanID]).getPodcastUrl(itemID);
				else
					return ((Channel)tempChannelHash[chanID]).getPodcastUrl(itemID);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Mirror of getNextItem with the loop starting at 1. With [5,8,9], itemID 8 gives 5, and 5
		/// gives -1.
		/// </summary>
		public int getPreviousItem(int chanID ,int itemID)
		{
			try
			{
				if (this.channelHash.Contains(chanID) )
				{
					Channel chan = (Channel)channelHash[chanID];
					if (chan!=null)
					{
						int[] itemIDList = chan.getItemIDList();
						int previousID = -1;

						for (int i=1; i<itemIDList.Length;i++)
							if (itemIDList[i] == itemID)
							{
								previousID = itemIDList[i-1];
								break;
							}
						return previousID;
					}
					else // should never be null!!
						return -1;
				}
				else
				{
					Channel chan = (Channel)tempChannelHash[chanID];
					if(chan != null)
					{
						int[] itemIDList = chan.getItemIDList();
						int previousID = -1;

						for (int i=1; i<itemIDList.Length;i++)
							if (itemIDList[i] == itemID)
							{
								previousID = itemIDList[i-1];
								break;
							}
						return previousID;
					}
					else
						return -1;
				}
			}
			catch
			{
				return -1;
			}
		}

		#region ProcessNewChannel

		/// <summary>
		/// FIFO of channel IDs stored in properties, so pending refreshes are pickled with the
		/// channel set.
		/// </summary>
		private ArrayList refreshQueue
		{
			get
			{
				if(properties[@"refreshQueue"] == null)
					properties.Add(@"refreshQueue" , new ArrayList());

				return (ArrayList)properties[@"refreshQueue"];
			}
		}
		
		// Channel Refresh Thread
		private System.Threading.Thread channelRefreshThread;
		
		/// <summary>
		/// Starts at most one thread per instance; the field is never cleared, so calling again
		/// after stopRefreshing does not start a new one.
		/// </summary>
		public void startRefreshing()
		{
			if (channelRefreshThread == null)
			{
				stopRefreshingChannel=false;

				channelRefreshThread = new System.Threading.Thread(new System.Threading.ThreadStart(RefreshThread));
				channelRefreshThread.Start();
			}
		}
		public int getCurrentlyRefreshingID()
		{
			return currentlyRefreshingChannel;
		}

		/// <summary>
		/// Does not wait for or interrupt the thread; it exits after its current sleep, which can
		/// take up to 15 seconds.
		/// </summary>
		public void stopRefreshing()
		{
			
			stopRefreshingChannel = true;
			
		}

		public int getNbItemInQueue()
		{
			return refreshQueue.Count;
		}

		public string getRefreshQueueCurrentStatus()
		{
			return CurrentStatus;
		}

		/// <summary>
		/// Removes the temporary channel and deletes its data file on a separate thread.
		/// </summary>
		public void removeTempChannel(int channelID)
		{
			tempChannelHash.Remove(channelID);

			channelQueuedForDelete = channelID;

			System.Threading.Thread deleteChannelsThread ;
			deleteChannelsThread= new System.Threading.Thread(deleteQueueChannel);

			deleteChannelsThread.Start();
		}

		public void removeChannel(int channelID)
		{
			channelHash.Remove(channelID);

			channelQueuedForDelete = channelID;

			System.Threading.Thread deleteChannelsThread ;
			deleteChannelsThread= new System.Threading.Thread(deleteQueueChannel);

			deleteChannelsThread.Start();
		}

		private void deleteQueueChannel()
		{
			deleteChannelDataFile(channelQueuedForDelete);
		}

		/// <summary>
		/// Deletes the downloaded folder, clears the channel's items and queues it, so
		/// RefreshThread downloads it again.
		/// </summary>
		public void flushChannel(int channelID)
		{
			deleteChannelDataFolder(channelID);
			this.getChannel(channelID).flushItems();
			this.addChannelToRefreshQueue(channelID);
		}

		/// <summary>
		/// The current channel is prefixed with "&gt; ", followed by at most 20 queued names.
		/// Refreshing 3 with queue [4,5] gives ["&gt; Name3", "Name4", "Name5"].
		/// </summary>
		public string[] getRefreshQueueList()
		{
			ArrayList array = new ArrayList();

			if(getCurrentlyRefreshingID() != -1)
				array.Add("> " + getChannelName( getCurrentlyRefreshingID() ));

			for(int i=0 ; i<refreshQueue.Count && i<20 ; i++)
				array.Add( getChannelName( (int)refreshQueue[i] )  );

			return (string[])array.ToArray(typeof(string));
		}

		/// <summary>
		/// Observers are notified even when the ID was already queued.
		/// </summary>
		public void addChannelToRefreshQueue(int channelID)
		{
			if(!refreshQueue.Contains(channelID))
				refreshQueue.Add(channelID);
			base.notifyAll();
		}

		/// <summary>
		/// Each channel added to the queue raises ChannelStatusChanged and notifies observers;
		/// channels already queued are skipped.
		/// </summary>
		public void refreshAllChannels()
		{
			int[] channelIDList = getChannelIDList();
			for (int i=0; i<channelIDList.Length;i++)
			{
				if(!refreshQueue.Contains(channelIDList[i]))
				{
					refreshQueue.Add(channelIDList[i]);
					if (ChannelStatusChanged != null)
						ChannelStatusChanged(channelIDList[i]);
					base.notifyAll();
				}
			}
		}

		/// <summary>
		/// Among channels last updated more than 20 minutes ago, picks the one updated earliest;
		/// null when none qualify.
		/// </summary>
		private Channel getChannelToRefresh()
		{
			Channel channelToRefresh = null;
			foreach(int id in channelHash.Keys)
				if (((Channel)channelHash[id]).getLastUpdate() < DateTime.Now.Subtract( new TimeSpan(0 , 20 ,0)))
					if (channelToRefresh == null)
						channelToRefresh = (Channel)channelHash[id];
				else if (((Channel)channelHash[id]).getLastUpdate() < channelToRefresh.getLastUpdate())
					channelToRefresh = (Channel)channelHash[id];
			
			return channelToRefresh;
		}

		public event  ChannelStatusChangedHandler ChannelStatusChanged;
		
		/// <summary>
		/// Each pass refills an empty queue with subscribed channels that allow automatic download
		/// and are due. When space can be made and a connection exists, it refreshes the head of
		/// the queue, then sleeps about 1 ms if work remains and a connection exists, 10 s without
		/// a connection, or 15 s when the queue is empty.
		/// </summary>
		private void RefreshThread()
		{
			while(!this.stopRefreshingChannel)
			{
				if (this.refreshQueue.Count == 0)
				{
					int[] channelIDList = getChannelIDList();
					for (int i=0; i<channelIDList.Length;i++)
						if(!refreshQueue.Contains(channelIDList[i]))
						{
							Channel current =(Channel)channelHash[channelIDList[i]];
							if (current != null && current.AllowAutomaticDownload && current.isRefreshDue())
							{
								refreshQueue.Add(channelIDList[i]);
								if (ChannelStatusChanged != null)
									ChannelStatusChanged(channelIDList[i]);
								base.notifyAll();
							}
						}
				}

				if (DiskSpaceManager.getInstance().canStartDownload() || this.TryToFreeDiskspaceManagerRequiredFreeDiskSpace())
					if (ConnectionManager.getInstance().isConnectionAvailable("ChannelRefreshThread"))
					{
						if (this.refreshQueue.Count > 0)
						{
							int channelID = -1;
							try
							{
								// Dequeued before refreshing, so getChannelStatus reports
								// Refreshing through currentlyRefreshingChannel rather than
								// Outdated.
								channelID = ((int)refreshQueue[0]);
								refreshQueue.RemoveAt(0);
								base.notifyAll();
							}
							catch{}

							if(channelID != -1)
							{
								try
								{
									CurrentStatus = getChannelName( channelID );
									currentlyRefreshingChannel = channelID;

                                    if (ChannelStatusChanged != null)
                                        ChannelStatusChanged(channelID);

									// Refresh failures are caught and logged here and are not
									// retried; the outer catch re-queues only for failures in the
									// surrounding name lookup or event handlers.
									try
									{
										getChannel(channelID).refreshChannel(true);
									}
									catch(Exception ex)
									{
										DebugLogger.getInstance().writeLine("Error refreshing channel in refresh queue : " + ex.ToString()) ;
									}


                                    currentlyRefreshingChannel = -1;
                                    if (ChannelStatusChanged != null)
                                        ChannelStatusChanged(channelID);

								}
								catch(Exception)
								{
									try
									{
										if(getChannel(channelID) != null)
										{
											// The retry goes to the back of the queue, behind
											// channels already waiting.
											refreshQueue.Add(channelID);
											if (ChannelStatusChanged != null)
												ChannelStatusChanged(channelID);
											base.notifyAll();
										}
									}
									catch(Exception ex)
									{
										DebugLogger.getInstance().writeLine("Error adding channel to refresh queue : " + ex.ToString()) ;
									}
								}
							}
						}
						else
							CurrentStatus = "N/A";
					}
					else
						// notify that we are out of connection
						CurrentStatus = "No connection available";
				else
					CurrentStatus = "Not enough space to refresh channels";

				// notify that there is no channel refreshing anymore
				currentlyRefreshingChannel = -1;
				// While work remains and a connection exists, the thread only yields briefly
				// before the next pass.
				if(this.refreshQueue.Count > 0)
					if(ConnectionManager.getInstance().isConnectionAvailable("refreshqueue"))
					{
						System.Threading.Thread.Sleep(0);
						System.Threading.Thread.Sleep(1);
					}
					else
						System.Threading.Thread.Sleep(10000);
				else
					System.Threading.Thread.Sleep(15000);

			}
		
			Utils2003.DebugLogger.getInstance().writeLine("Channel Refresh queue ended! ");

		}

		/// <summary>
		/// Refreshing overrides Outdated. A channel that would report Fresh but is due gets queued
		/// as a side effect and reported Outdated.
		/// </summary>
		public ChannelStatus getChannelStatus(int channelID)
		{
			ChannelStatus status=ChannelStatus.Fresh;
			if(refreshQueue.Contains(channelID))
				status=ChannelStatus.Outdated;
			if(channelID== this.getCurrentlyRefreshingID())
				status = ChannelStatus.Refreshing;
			if(status == ChannelStatus.Fresh)
				if(getChannel(channelID).isRefreshDue())
				{
					this.addChannelToRefreshQueue(channelID);
					status = ChannelStatus.Outdated;
				}

			return status;
		}
		#endregion

		#region getChannels
		/// <summary>
		/// Resolves each subscribed ID through getChannel into one array.
		/// </summary>
		private Channel[] channels
		{
			get
			{
				ArrayList result = new ArrayList();

				int[] channelIDList = getChannelIDList();
				
				for(int i=0 ; i < channelIDList.Length ;i++)
					result.Add( getChannel(channelIDList[i]) );

				return (Channel[])result.ToArray(typeof(Channel));
			}
		}
		#endregion
	}
}
