/*
 * Holds one feed channel and its items, and persists them. Every value lives in the properties
 * Hashtable, and each property setter re-serializes the whole channel to a per-user .bin file;
 * GetObjectData and SetObjectData write and read only that table. refreshChannel drives the main
 * flow: it trims items with checkItems, fetches the feed through WebServiceManager, and adds
 * entries not yet stored (matched by MD5) through addItem. It then writes their HTML, queues their
 * images, stamps LastUpdate, queues or drops podcasts with checkPodcast and rewrites the separator
 * page. Item ids come from the rising lastID counter, the position cursor walks them, and
 * observers hear of changes through notifyAll.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Threading;
using Evvaro.ChannelService;
using Evvaro.SubscriptionService;
using Utils;
using Utils.ObservatorPattern;
using Pickle;
using Utils2003;
using DownloadManager;

namespace Evvaro
{
	/// <summary>
	/// Implements IPickleable so the Pickle serializer can store it. The PickleToken constructor
	/// makes an empty shell that SetObjectData then fills.
	/// </summary>
	public class Channel : Observable, IPickleable
	{
		/// <summary>
		/// Text of the refresh step in progress, set by refreshChannel and reset to Idle at its
		/// end. It is a plain field, so changing it neither saves nor notifies.
		/// </summary>
		public string currentStatus="Idle";
		/// <summary>
		/// The same relative folder that save and load spell out inline.
		/// </summary>
		public const string fileName="DataFiles/channel/";
		/// <summary>
		/// When true, save writes nothing and refreshChannel asks the service for the temporary
		/// feed and takes its title. Image keys in item descriptions are not rewritten and no files
		/// are queued for download.
		/// </summary>
		public bool isTemp=false;
		#region Properties
		/// <summary>
		/// Backing store for every persisted value. The private properties below read and write it
		/// by string key, and it is the only object GetObjectData writes, so any new persisted
		/// value must go through it.
		/// </summary>
		private System.Collections.Hashtable properties = new System.Collections.Hashtable();
		/// <summary>
		/// Cached download settings, not persisted. addItem and deleteItem reload it, getFolder and
		/// getSeparatorPath load it only when null, and refreshChannel reads it right after addItem
		/// has set it.
		/// </summary>
		private DownloadManagerConfig downloadConfig=null;

		/// <summary>
		/// Every accessor in this region follows one pattern: a missing key is first stored with
		/// its default (true here), then read or written. Each setter then calls save, so a plain
		/// assignment rewrites the channel file.
		/// </summary>
		public bool isFree
		{
			get
			{
				if(properties["isFree"]==null)
					properties.Add("isFree",true);
				return (bool) properties["isFree"];
			}
			set
			{
				if(properties["isFree"]==null)
					properties.Add("isFree",true);
				properties["isFree"]=value;
				save();
			}
		}

		/// <summary>
		/// How many of the newest items checkPodcast keeps podcasts for; defaults to 1.
		/// </summary>
		private int m_PodcastToDownload 
		{
			get
			{
				if(properties["m_PodcastToDownload"]==null)
					properties.Add("m_PodcastToDownload",1);
				return (int) properties["m_PodcastToDownload"];
			}
			set
			{
				if(properties["m_PodcastToDownload"]==null)
					properties.Add("m_PodcastToDownload",1);
				properties["m_PodcastToDownload"]=value;
				save();
			}

		}

		/// <summary>
		/// Stored like the other values, so a save made during a refresh records true. nextItem,
		/// previousItem and currentItem return -1 while it is set.
		/// </summary>
		private bool isRefreshing 
		{
			get
			{
				if(properties["isRefreshing"]==null)
					properties.Add("isRefreshing",false);
				return (bool) properties["isRefreshing"];
			}
			set
			{
				if(properties["isRefreshing"]==null)
					properties.Add("isRefreshing",false);
				properties["isRefreshing"]=value;
				save();
			}

		}


		
		private ConfigManager config;

		/// <summary>
		/// Has no setter. Callers change the list in place and then save, as addOffer and
		/// clearOffer do.
		/// </summary>
		private System.Collections.ArrayList offerList 
		{
			get
			{
				if(properties["offerList"]==null)
					properties.Add("offerList",new System.Collections.ArrayList());
				return (System.Collections.ArrayList) properties["offerList"];
			}
		}

		/// <summary>
		/// String values default to an empty string. Assigning through the indexer inserts the key
		/// with the same effect as Add.
		/// </summary>
		private string m_ImageURL 
		{
			get
			{
				if(properties["m_ImageURL"]==null)
					properties["m_ImageURL"]="";
				return (string) properties["m_ImageURL"];
			}
			set
			{
				if(properties["m_ImageURL"]==null)
					properties["m_ImageURL"]="";
				properties["m_ImageURL"]=value;
				save();
			}
		}

		private string m_Descrition
		{
			get
			{
				if(properties["m_Descrition"]==null)
					properties["m_Descrition"]="";
				return (string) properties["m_Descrition"];
			}
			set
			{
				if(properties["m_Descrition"]==null)
					properties["m_Descrition"]="";
				properties["m_Descrition"]=value;
				save();
			}
		}

		/// <summary>
		/// getUnreadItems returns nothing while this is false; defaults to true.
		/// </summary>
		private bool m_IsInNewItemList
		{
			get
			{
				if(properties["m_IsInNewItemList"]==null)
					properties.Add("m_IsInNewItemList",true);
				return (bool) properties["m_IsInNewItemList"];
			}
			set
			{
				if(properties["m_IsInNewItemList"]==null)
					properties.Add("m_IsInNewItemList",true);
				properties["m_IsInNewItemList"]=value;
				save();
			}
		}

		private bool m_AllowAutomaticDownload 
		{
			get
			{
				if(properties["m_AllowAutomaticDownload"]==null)
					properties.Add("m_AllowAutomaticDownload",true);
				return (bool) properties["m_AllowAutomaticDownload"];
			}
			set
			{
				if(properties["m_AllowAutomaticDownload"]==null)
					properties.Add("m_AllowAutomaticDownload",true);
				properties["m_AllowAutomaticDownload"]=value;
				save();
			}
		}

		/// <summary>
		/// Defaults to DateTime.MaxValue. isSubscriptionExpired treats MinValue as expired, and
		/// generateSeparator shows MaxValue as an unlimited subscription.
		/// </summary>
		public System.DateTime subscriptionExpiration 
		{
			get
			{
				if(properties["subscriptionExpiration"]==null)
					properties.Add("subscriptionExpiration",System.DateTime.MaxValue);
				return (System.DateTime) properties["subscriptionExpiration"];
			}
			set
			{
				if(properties["subscriptionExpiration"]==null)
					properties.Add("subscriptionExpiration",System.DateTime.MaxValue);
				properties["subscriptionExpiration"]=value;
				save();
			}
		}

		private string m_LocalImagePath
		{
			get
			{
				if(properties["m_LocalImagePath"]==null)
					properties["m_LocalImagePath"]="";
				return (string) properties["m_LocalImagePath"];
			}
			set
			{
				if(properties["m_LocalImagePath"]==null)
					properties["m_LocalImagePath"]="";
				properties["m_LocalImagePath"]=value;
				save();
			}
		}
		/// <summary>
		/// Item limit, default 5. addItem evicts when the count reaches it, checkItems evicts while
		/// the count exceeds it, and refreshChannel reads at most this many feed entries.
		/// </summary>
		private int m_ItemToKeep 
		{
			get
			{
				if(properties["m_ItemToKeep"]==null)
					properties.Add("m_ItemToKeep",5);
				return (int) properties["m_ItemToKeep"];
			}
			set
			{
				if(properties["m_ItemToKeep"]==null)
					properties.Add("m_ItemToKeep",5);
				properties["m_ItemToKeep"]=value;
				save();
			}

		}
		/// <summary>
		/// Defaults to MinValue, so isRefreshDue returns true for a channel that has never been
		/// refreshed.
		/// </summary>
		private System.DateTime LastUpdate
		{
			get
			{
				if(properties["LastUpdate"]==null)
					properties.Add("LastUpdate",System.DateTime.MinValue);
				return (System.DateTime) properties["LastUpdate"];
			}
			set
			{
				if(properties["LastUpdate"]==null)
					properties.Add("LastUpdate",System.DateTime.MinValue);
				properties["LastUpdate"]=value;
				save();
			}

		}
		/// <summary>
		/// Next id addItem hands out. It starts at 1 and is only ever incremented, so ids are not
		/// reused after deletions.
		/// </summary>
		private int lastID 
		{
			get
			{
				if(properties["lastID"]==null)
					properties.Add("lastID",1);
				return (int) properties["lastID"];
			}
			set
			{
				if(properties["lastID"]==null)
					properties.Add("lastID",1);
				properties["lastID"]=value;
				save();
			}
		}

		/// <summary>
		/// Maps an int item id to its Item. Keys of any other type are dropped by SetObjectData and
		/// getItemIDList.
		/// </summary>
		private System.Collections.Hashtable itemHash 
		{
			get
			{
				if(properties["itemHash"]==null)
					properties.Add("itemHash",new System.Collections.Hashtable());
				return (System.Collections.Hashtable) properties["itemHash"];
			}
			set
			{
				if(properties["itemHash"]==null)
					properties.Add("itemHash",new System.Collections.Hashtable());
				properties["itemHash"]=value;
				save();
			}

		}
		/// <summary>
		/// On first read the default comes from getNBOfUnreadItem counting the current items. The
		/// setter's -1 default is overwritten at once by the assigned value.
		/// </summary>
		private int m_NBUnreadItems
		{
			get
			{
				if(properties["m_NBUnreadItems"]==null)
					properties.Add("m_NBUnreadItems",getNBOfUnreadItem());
				return (int) properties["m_NBUnreadItems"];
			}
			set
			{
				if(properties["m_NBUnreadItems"]==null)
					properties.Add("m_NBUnreadItems",-1);
				properties["m_NBUnreadItems"]=value;
				save();
			}

		}
		/// <summary>
		/// Minutes between refreshes. The -1 default is raised to 1 by isRefreshDue, and saved,
		/// before use.
		/// </summary>
		private int m_RefreshInterval  
		{
			get
			{
				if(properties["m_RefreshInterval"]==null)
					properties.Add("m_RefreshInterval",-1);
				return (int) properties["m_RefreshInterval"];
			}
			set
			{
				if(properties["m_RefreshInterval"]==null)
					properties.Add("m_RefreshInterval",-1);
				properties["m_RefreshInterval"]=value;
				save();
			}
		}
		private int m_AuthorID  
		{
			get
			{
				if(properties["m_AuthorID"]==null)
					properties.Add("m_AuthorID",-1);
				return (int) properties["m_AuthorID"];
			}
			set
			{
				if(properties["m_AuthorID"]==null)
					properties.Add("m_AuthorID",-1);
				properties["m_AuthorID"]=value;
				save();
			}
		}

		private bool m_Adult
		{
			get
			{
				if(properties["m_Adult"]==null)
					properties.Add("m_Adult",false);
				return (bool) properties["m_Adult"];
			}
			set
			{
				if(properties["m_Adult"]==null)
					properties.Add("m_Adult",false);
				properties["m_Adult"]=value;
				save();
			}
		}
		/// <summary>
		/// Set by generateSeparator to the downloaded channel image's path, or to empty when the
		/// built-in image is used.
		/// </summary>
		private string m_ImagePath 
		{
			get
			{
				if(properties["m_ImagePath"]==null)
					properties["m_ImagePath"]="";
				return (string) properties["m_ImagePath"];
			}
			set
			{
				if(properties["m_ImagePath"]==null)
					properties["m_ImagePath"]="";
				properties["m_ImagePath"]=value;
				save();
			}
		}



		/// <summary>
		/// Defaults to -1. save and refreshChannel treat -1 as no channel, so nothing is written or
		/// refreshed.
		/// </summary>
		private int m_ID 
		{
			get
			{
				if(properties["m_ID"]==null)
					properties.Add("m_ID",-1);
				return (int) properties["m_ID"];
			}
			set
			{
				if(properties["m_ID"]==null)
					properties.Add("m_ID",-1);
				properties["m_ID"]=value;
				save();
			}
		}

		private string m_Name 
		{
			get
			{
				if(properties["m_Name"]==null)
					properties["m_Name"]="";
				return (string) properties["m_Name"];
			}
			set
			{
				if(properties["m_Name"]==null)
					properties["m_Name"]="";
				properties["m_Name"]=value;
				save();
			}
		}

		#endregion
		/// <summary>
		/// Cursor over item ids for nextItem, previousItem and currentItem. It is not in
		/// properties, so it restarts at 0 whenever the channel is loaded.
		/// </summary>
		private int position=0;
		#region Constructor
		/// <summary>
		/// Constructor used when creating new channels
		/// </summary>
		public Channel(int ID,bool temp) 
		{
			// isTemp is set first so that the setters below, each of which calls save, write
			// nothing for a temporary channel.
			isTemp=temp;
			this.m_ID=ID;
			LastUpdate=System.DateTime.MinValue;
			// Replaces any table with a fresh empty one. Each assignment here saves once when not
			// temporary, and the explicit save covers the final state.
			itemHash=new System.Collections.Hashtable();
			position=0;
			if(!temp)
				save();
		}

		/// <summary>
		/// Constructor used when creating new channels
		/// </summary>
		public Channel(int ID) 
		{
			if(ID==-1)
				Console.Write("?");
			// This form never marks the channel temporary, so once ID is set each assignment below
			// writes the file.
			this.m_ID=ID;
			LastUpdate=System.DateTime.MinValue;
			itemHash=new System.Collections.Hashtable();
			position=0;
			save();
		}
		#endregion

		/// <summary>
		/// Serializes the whole channel to &lt;assembly
		/// folder&gt;/&lt;UserID&gt;/DataFiles/channel/&lt;ID&gt;.bin; for example, user 7 and
		/// channel 42 give 7/DataFiles/channel/42.bin. Temporary channels and ID -1 are skipped.
		/// Because every setter calls this, a method that sets several values writes the file
		/// several times.
		/// </summary>
		public void save()
		{
			if(!isTemp)
			{
				if(ID!=-1)
				{
					string path = Assembly.GetExecutingAssembly().Location;
					string dir = Path.GetDirectoryName(path);
					Serializer.serializeObject(Path.Combine(dir,UserManager.getInstance().UserID+"/DataFiles/channel/"+ID+".bin"),this);
				}				
			}
		}
		/// <summary>
		/// Reads the file that save writes for this ID under the current user. It throws if the
		/// object read back is not exactly a Channel, and a null result makes the GetType call
		/// throw; errors from Serializer are not caught here.
		/// </summary>
		public static Channel load(int ID)
		{
			// Read file
			string path = Assembly.GetExecutingAssembly().Location;
			string dir = Path.GetDirectoryName(path);

			// Recreate object
			object obj = Serializer.deserializeObject(Path.Combine(dir,UserManager.getInstance().UserID+"/DataFiles/channel/"+ID+".bin"));
			if (obj.GetType() != typeof(Channel))
				throw new System.Exception("Error in file");

			// Return object
			return (Channel) obj;
		}


		/// <summary>
		/// The Pickle reader creates an empty instance with this. Field initializers still run, so
		/// properties is an empty table until SetObjectData replaces it.
		/// </summary>
		public Channel(PickleToken uselessToken)
		{
			;
		}


		public void SetObjectData(PickleReader r)
		{
			// Replaces the table wholesale with the one GetObjectData wrote, then removes itemHash
			// keys that are not int. The keys are copied to an array first because removing
			// entries while enumerating Keys would throw.
			properties=(System.Collections.Hashtable) r.Read();
		    object[] toDelete=new Object[itemHash.Keys.Count]; 
			itemHash.Keys.CopyTo(toDelete,0);
			for(int i=0;i<toDelete.Length;i++)
			{
				if(toDelete[i].GetType()!=typeof(int))
					itemHash.Remove(toDelete[i]);
			}
		}
		public void GetObjectData(PickleWriter p)
		{
			p.Write(properties); 
		}

		/// <summary>
		/// Each step after the first checkItems has its own catch that logs and carries on, so one
		/// failing step does not stop the later ones. An exception outside them, such as from the
		/// web service call, skips to the outer catch. checkInternet only gates the feed download;
		/// the first checkItems runs even when offline.
		/// </summary>
		public void refreshChannel(bool checkInternet)
		{			
			int userID = UserManager.getInstance().UserID;
			if(m_ID!=-1)
			{
				// Sets isRefreshing, which blocks the cursor methods, saves, and notifies
				// observers.
				this.SetRefreshStatus(true);				
				try 
				{
					try
					{
						currentStatus="Validating items";
						// The first pass trims to ItemToKeep and drops items whose HTML file is
						// gone, before new ones are added.
						checkItems();
					}
					catch(System.Exception e)
					{
						DebugLogger.getInstance().writeLine("Error checking items : "+e.ToString());
					}

					currentStatus="Downloading feed";

					bool doDownload=true;
					if(checkInternet)
					{
						if(!ConnectionManager.getInstance().isConnectionAvailable("Channel Refresh"))
							doDownload=false;
					}
					if(doDownload)
					{
						Evvaro.ChannelService.Channel rsschannel;
						if(!isTemp)
							rsschannel = WebServiceManager.getInstance().refreshChannel(ID,UserManager.getInstance().UserID,UserManager.getInstance().Username,UserManager.getInstance().Password,false);
						else
						{
							rsschannel = WebServiceManager.getInstance().refreshChannel(ID,UserManager.getInstance().UserID,UserManager.getInstance().Username,UserManager.getInstance().Password,true);
							// A temporary channel has no stored name, so it takes the feed title.
							Name=rsschannel.title;
						}

						try
						{
							ImageURL=rsschannel.imageUrl;
							Descrition=rsschannel.description;
						}
						catch(System.Exception ec)
						{
							DebugLogger.getInstance().writeLine("Error retreiving channel image and description : "+ec.ToString());
						}
						System.Collections.ArrayList toSave = new System.Collections.ArrayList();
						// On run la liste des items trouvée dans la channel donnée

						int end = rsschannel.items.Length-1;
						if(ItemToKeep-1<end)
							end=ItemToKeep-1;

						for(int i=end;i>=0;i--)
						{
							try
							{
								// Entries are matched by MD5, so one already stored keeps its id
								// and files.
								if(doesItemExist(rsschannel.items[i].md5))
								{
									// S'il existe déjà, on laisse faire
								}
								else
								{ 
									// S'il n'existe pas,
									// ... on l'ajoute à la liste
									int itemId = addItem(rsschannel.items[i].md5,rsschannel.items[i].mediaLink,rsschannel.items[i].webLink,rsschannel.items[i].title);
									DownloadManager.toSave toFile = new DownloadManager.toSave();
									toFile.content = rsschannel.items[i].description;
									toFile.md5 = rsschannel.items[i].md5;
									toFile.medialink = rsschannel.items[i].mediaLink;
									// Item files live at <download path>/<channel id>/<item id>.
									// The HTML file sits beside that folder as <item id>.html, and
									// the images go inside it.
									string sampath = generatePath(downloadConfig.getDownloadPath(),itemId,ID);
									toFile.path = sampath+".html";
									toFile.title = rsschannel.items[i].title;
									toFile.webLink = rsschannel.items[i].webLink;

									// on queue toutes les images 
									// on se prépare à ajouter la liste des images a cet item (Premet de savoir comment supprimer toutes les images lorsqu'on supprime l'item)
									foreach(Evvaro.ChannelService.Image img in rsschannel.items[i].images)
									{
										try
										{
											// Each image is registered on the toSave record, which
											// later downloads it, and on the Item, so deleting the
											// item can find its images. For a non-temporary
											// channel, the image's key in the description is
											// replaced with the local path the download manager
											// reports for its id.
											if(img.webUrl!="")
											{
												DownloadManager.Image test = new DownloadManager.Image(sampath+"/",Utils.HttpUtility.HtmlDecode(img.webUrl),ID,itemId,sampath+".html");
												((DownloadManager.DownloadableItem)test).Name=rsschannel.items[i].title+"@"+this.Name;
												int IDD = test.getID();
												if(!isTemp)
												{
													string currentlyDownloadingPath = DownloadManager.HtmlDownloader.getCurrentlyDownloadingPath(IDD);
													toFile.content=toFile.content.Replace(img.key,currentlyDownloadingPath);
												}
												toFile.addImage(test);
												this.getItem(itemId).AddImage(test);
											}
										}
										catch(System.Exception images)
										{
											DebugLogger.getInstance().writeLine("Error adding image to item : "+images.ToString());
										}
									}

									getItem(itemId).ParentChannelID=ID;

									toSave.Add(toFile);
								}
							}
							catch(System.Exception e)
							{
								DebugLogger.getInstance().writeLine("Error adding item to channel : "+e.ToString());
							}
						}

						currentStatus="Writing files to disk";
						// On save tous les items
						try
						{
							// Every HTML file is written in this pass before any image is queued
							// in the next, so each item page is on disk before downloads start.
							foreach(DownloadManager.toSave save in toSave)
							{
								save.save();
							}
						}
						catch(System.Exception e)
						{
							DebugLogger.getInstance().writeLine("Error writing items to disk : "+e.ToString());
						}

						currentStatus="Enqueue Images";
						try
						{
							foreach(DownloadManager.toSave save in toSave)
							{
								if(!isTemp)
								{
									save.download();
								}
							}
						}
						catch(System.Exception e)
						{
							DebugLogger.getInstance().writeLine("Error writing items to disk : "+e.ToString());
						}
						try
						{
							// Called once after the batch; any exception from it is ignored.
							DownloadManager.DownloadManager.getInstance().doneEnqueue();
						}
						catch{}

						try
						{
							// LastUpdate is stamped only when the feed was fetched, so a skipped
							// download leaves the channel due.
							setLastUpdate();
						}
						catch(System.Exception e)
						{
							DebugLogger.getInstance().writeLine("Error setting item last update : "+e.ToString());
						}

						currentStatus="Checking podcast status";
						try
						{
							checkPodcast();
						}
						catch(System.Exception e)
						{
							DebugLogger.getInstance().writeLine("Error checking podcasts : "+e.ToString());
						}
						try
						{
							currentStatus="Validating";
							// The second pass removes items whose HTML file is missing, such as
							// those whose write failed above.
							checkItems();
						}
						catch(System.Exception e)
						{
							DebugLogger.getInstance().writeLine("Error checking items : "+e.ToString());
						}
						// The OEMBuild setting suppresses the separator page.
						if(ConfigManager.getInstance().getApplicationConfig().OEMBuild)
						{
						}
						else
						{
							currentStatus="Generating separator";
							generateSeparator(generateSeparartorPath(ConfigManager.getInstance().getDownloadConfig().getDownloadPath(),ID));
						}
						try
						{
							save();
						}
						catch(System.Exception e)
						{
							DebugLogger.getInstance().writeLine("Error writing items data to disk : "+e.ToString());
						}
					}
				}
				catch(System.Exception e)
				{
					DebugLogger.getInstance().writeLine("Error channel refresh: "+e.ToString());
				}
				this.SetRefreshStatus(false);
				currentStatus="Idle";
			}
			// Also reached when ID is -1 and nothing else ran.
			this.SetRefreshStatus(false);
		}

		/// <summary>
		/// Podcasts of the newest PodcastToDownload items (the highest ids) are queued, into the
		/// item's folder. For older items, any queued download is cancelled and the local file is
		/// deleted unless the user forced it.
		/// </summary>
		public void checkPodcast()
		{
			try
			{
				// getItemIDList sorts ascending. With 8 ids and PodcastToDownload 2, indexes 6 and
				// 7 (the two highest ids) take the first branch, and indexes 0 to 5 take the
				// second.
				int[] list = getItemIDList();
				for(int i=0;i<list.Length;i++)
				{
					if(i>=list.Length-PodcastToDownload)
					{
						// Only remote URLs are queued. Once a download finishes,
						// item_downloadFinished stores a local path that no longer starts with
						// http.
						if(getPodcastUrl(list[i]).StartsWith("http"))
						{
							if(!getItem(list[i]).DontDownload)
							{
								// Checking the queue by URL keeps repeated refreshes from queueing
								// the same podcast twice.
								if(!DownloadManager.DownloadManager.getInstance().isItemInQueue(getPodcastUrl(list[i])))
								{
									DownloadManager.DownloadableItem item = new DownloadManager.Podcast(getItemPathTemporary(list[i])+"/Podcast/",getPodcastUrl(list[i]),ID,list[i]);
									item.Name=getItemTitle(list[i]);
									DownloadManager.DownloadManager.getInstance().downloadItem(item,false);
								}
							}
						}
					}
					else
					{
						if(getPodcastUrl(list[i]).StartsWith("http"))
						{
							if(!getItem(list[i]).DontDownload)
							{
								if(DownloadManager.DownloadManager.getInstance().isItemInQueue(getPodcastUrl(list[i])))
								{
									DownloadManager.DownloadManager.getInstance().removeItemFromQueue(getPodcastUrl(list[i]));
								}
							}
						}
						if(!getItem(list[i]).ForcedDownload)
							getItem(list[i]).deletePodcast();
					}
				}
				DownloadManager.DownloadManager.getInstance().doneEnqueue();
			}
			catch{}
		}

		/// <summary>
		/// Free channels never expire. A paid channel counts as expired only when its expiration is
		/// MinValue; the date itself is not compared with the current time.
		/// </summary>
		public bool isSubscriptionExpired()
		{
			bool isExpired=false;
			try
			{
				if(isFree)
				{
					isExpired=false;
				}
				else
				{
					if(subscriptionExpiration==System.DateTime.MinValue){
						isExpired=true;}
				}
			}
			catch{}
			return isExpired;
		}

		/// <summary>
		/// Stops at the first item with at least one downloaded image.
		/// </summary>
		public bool containImage()
		{
			bool hasImage=false;
			int[] list = getItemIDList();
			for(int i=0;i<list.Length;i++)
			{
				if(getItem(list[i]).getDownloadedImageCount()>0)
				{
					hasImage=true;
					break;
				}
			}
			return hasImage;
		}

		/// <summary>
		/// Returns unread items in ascending id order, or an empty array when IsInNewItemList is
		/// false. An item whose read check throws is left out.
		/// </summary>
		public Item[] getUnreadItems()
		{
			System.Collections.ArrayList unreaditems = new System.Collections.ArrayList();
			if(ID==81262)
				Console.Write("Break");
			if(IsInNewItemList)
			{
				try
				{
					int[] list = getItemIDList();
					for(int i=0;i<list.Length;i++)
					{
						Item item=this.getItem(list[i]);
						if(item!=null)
						{
							try
							{
								if(!item.getRead())
								{
									unreaditems.Add(item);
								}
							}
							catch(System.Exception)
							{
								Console.Write("Error");
							}
						}
					}
				}
				catch(System.Exception)
				{
					Console.Write("Error");
				}
			}
			return (Item[])unreaditems.ToArray(typeof(Item));
		}

		/// <summary>
		/// Compares creation dates, not ids. A tie keeps the first item met in Hashtable order, and
		/// an empty table gives null.
		/// </summary>
		public Item getOldestItem()
		{
			Item storedItem = null;
			try
			{
				foreach(object key in itemHash.Keys)
				{
					Item item = (Item)itemHash[key];
					if(item!=null)
					{
						if(storedItem==null)
							storedItem=item;
						else
						{
							if(item.getCreationDate()<storedItem.getCreationDate())
								storedItem=item;
						}

					}
				}
			}
			catch(System.Exception)
			{
			}
			return storedItem;
		}

		/// <summary>
		/// Counts afresh on each call, unlike NbUnreadItem, which is a stored counter that addItem
		/// adjusts.
		/// </summary>
		public int getNbUnreadItems()
		{
			int nbUnread=0;
			try
			{
				int[] intList = getItemIDList();
				for(int i=0;i<intList.Length;i++)
				{
					Item item=this.getItem(intList[i]);
					if(item!=null)
					{
						try
						{
							if(!item.getRead())
								nbUnread++;
						}
						catch(System.Exception)
						{
							Console.Write("Error");
						}
					}
				}
			}
			catch(System.Exception)
			{
				Console.Write("Error");
			}
			return nbUnread;
		}
		/// <summary>
		/// Stops at the first item whose podcast path is local, so the walk order does not change
		/// the result.
		/// </summary>
		public bool isPodcastAvailable()
		{
			bool isPodcastAvailWindow=false;
			int[] list = new int[this.itemHash.Keys.Count];
			itemHash.Keys.CopyTo(list,0);
			for(int i=itemHash.Count-1;i>=0;i--)
			{   
				// Podcast paths starting with the separator are local files. Online ones start with
				// http.
				if(((Item)itemHash[list[i]]).getPodcastPath().Trim().ToLower().StartsWith("/"))
				{
					isPodcastAvailWindow=true;
					break;
				}
			}
			return isPodcastAvailWindow;
		}
		public System.DateTime getLastUpdate()
		{
			return LastUpdate;
		}

		/// <summary>
		/// Collects local podcast paths in reverse Hashtable key order, which is not sorted by id.
		/// </summary>
		public string[] getPodcastList()
		{
			System.Collections.ArrayList toReturn = new System.Collections.ArrayList();
			int[] list = new int[this.itemHash.Keys.Count];
			itemHash.Keys.CopyTo(list,0);
			for(int i=itemHash.Count-1;i>=0;i--)
			{   
				if(((Item)itemHash[list[i]]).getPodcastPath().Trim().ToLower().StartsWith("/"))
				{
					toReturn.Add(((Item)itemHash[list[i]]).getPodcastPath());
				}
			}
			return (string[])toReturn.ToArray(typeof(string));
		}

		/// <summary>
		/// Verify if a refresh is due.
		/// </summary>
		/// <returns>true if a refresh is due, otherwise false.</returns>
		public bool isRefreshDue()
		{
			// For example, LastUpdate 10:00 with RefreshInterval 30 gives 10:30, and a refresh is
			// due any time after that. Any exception counts as due.
			bool returnV=false;
			try
			{
				// Raising the interval goes through the setter and saves the channel.
				if(m_RefreshInterval<1)
					m_RefreshInterval=1;
				System.DateTime refreshtime = LastUpdate.AddMinutes(m_RefreshInterval);
				if(refreshtime<System.DateTime.Now)
					returnV=true;
			}
			catch
			{
				returnV=true;
			}
			return returnV;
		}

		/// <summary>
		/// clearOffer and addOffer each save, so SyncChannel writes the file once for the clear and
		/// once per offer.
		/// </summary>
		public void clearOffer()
		{
			this.offerList.Clear();
			save();
		}

		public ChannelOffer[] getOffers()
		{
			return (ChannelOffer[])offerList.ToArray(typeof(ChannelOffer));
		}

		public void addOffer(ChannelOffer offerToAdd)
		{
			offerList.Add(offerToAdd);
			save();
		}

		/// <summary>
		/// Drops item entries only. Files on disk and lastID stay, so new items continue numbering
		/// after the old ones.
		/// </summary>
		public void flushItems()
		{
			itemHash.Clear();
			save();
			notifyAll();
		}

		/// <summary>
		/// The setter saves first; observers are notified afterwards.
		/// </summary>
		public void SetRefreshStatus(bool value)
		{
			this.isRefreshing=value;
			notifyAll();
		}
		/// <summary>
		/// Seeds m_NBUnreadItems on its first read.
		/// </summary>
		public int getNBOfUnreadItem()
		{
			int count=0;			
			int[] list = getItemIDList();
			for(int i=0;i<list.Length;i++)
			{
				if(getItem(list[i])!=null)
				{
					if(!getItem(list[i]).getRead())				
						count++;
				}
				else
				{
					try
					{
						deleteItem(list[i]);
					}
					catch(System.Exception e)
					{
						DebugLogger.getInstance().writeLine("Error deleting item : "+e.ToString());
						Console.Write(e.ToString());
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Saves twice, once in the setter and once explicitly, then notifies observers.
		/// </summary>
		public void setLastUpdate()
		{
			LastUpdate=System.DateTime.Now;
			save();
			notifyAll();
		}

		/// <summary>
		/// First evicts the oldest item by creation date until no more than ItemToKeep remain. Then
		/// it removes every item whose HTML file is missing, along with its podcast and folder.
		/// While the working folder, with that suffix stripped, is absent, it sleeps a second and
		/// shows a blocking message box, looping until the folder returns.
		/// </summary>
		public void checkItems()
		{
			
			while(this.itemHash.Count>m_ItemToKeep)
			{
				Item item = getOldestItem();
				deleteItem(item.getID());
			}
			int[] intList = getItemIDList();
			for(int i=0;i<intList.Length;i++)
			{
				while(!System.IO.Directory.Exists(ConfigManager.getInstance().getDownloadConfig().workingFolder.Replace("/evvaro data","")))
				{
					System.Threading.Thread.Sleep(1000);
					if(!System.IO.Directory.Exists(ConfigManager.getInstance().getDownloadConfig().workingFolder.Replace("/evvaro data","")))
						MessageBox.Show("Your memory card was removed, please reinsert it and hit ok","Error",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
				if(!File.Exists(this.getItemPathTemporary(intList[i])+".html"))
				{
					try
					{
						Item item = (Item)this.itemHash[intList[i]];
						item.deletePodcast();
						
						// If the cursor sits on a removed item, it moves one id up.
						if(position==item.getID())
						{
							position++;
						}
						try
						{
							if(Directory.Exists(getItemPathTemporary(intList[i])))
							{
								Directory.Delete(getItemPathTemporary(intList[i]),true);
							}
						}
						catch{}
					}
					catch{}
					// The entry is removed even if the file cleanup threw.
					this.itemHash.Remove(intList[i]);
				}
			}
		}
		/// <summary>
		/// Returns the existing id when the MD5 is already present, -1 when adding fails, and the
		/// new id otherwise.
		/// </summary>
		public int addItem(string MD5, string podcastOnline,string fullItemLink,string name)
		{
			bool alreadyExists=false;
			int origID=-1;
			foreach(int key in itemHash.Keys)
			{
				if(((Item)itemHash[key]).getMD5()==MD5)
				{
					origID=key;
					alreadyExists=true;
				}
			}
			if(!alreadyExists)
			{
				try
				{
					config = ConfigManager.getInstance();
					downloadConfig=config.getDownloadConfig();

					string path;
					// When the table is full, the evicted id is lastID-ItemToKeep. For example,
					// lastID 13 with ItemToKeep 5 holds ids 8 to 12, so id 8 goes and the new item
					// gets 13.
					if(itemHash.Count==m_ItemToKeep)
					{
						// ON supprime le plus vieux
						Item itemToBeDeleted = (Item) itemHash[lastID-m_ItemToKeep];
						path = Path.Combine(downloadConfig.getDownloadPath(),m_ID+"/"+(lastID-m_ItemToKeep));

						itemToBeDeleted.deletePodcast();
						
						if(position==itemToBeDeleted.getID())
							position++;
						try
						{
							if(Directory.Exists(path))
								Directory.Delete(path,true);
							if(File.Exists(path+".html"))
							{
								File.Delete(path+".html");
							}
						}
						catch{}
						
						// The unread counter drops only if the evicted item was unread, which
						// keeps NbUnreadItem in step.
						if(!itemToBeDeleted.getRead())
							NbUnreadItem--;
						itemHash.Remove(lastID-m_ItemToKeep);
					}

					path = Path.Combine(downloadConfig.getDownloadPath(),m_ID+"/");
					path+=lastID.ToString();
					// Counted before the item is in, so a first count of the items does not take
					// it twice.
					NbUnreadItem++;
					itemHash.Add(lastID,new Item(lastID,MD5,podcastOnline,path,fullItemLink,name));
					lastID++;
					save();
					// The value lastID had before the increment.
					return lastID-1;
				}
				catch(System.Exception e)
				{
					DebugLogger.getInstance().writeLine("Error adding item : "+e.ToString());
					return -1;
				}
			}
			else
			{
				return origID;
			}
		}
		/// <summary>
		/// Deletes the podcast and the item folder, then removes the entry. The .html file beside
		/// the folder and the unread counter are not touched, and an unknown id does nothing.
		/// </summary>
		public void deleteItem(int itemID)
		{
			Item currentItem = (Item) itemHash[itemID];
			if(currentItem!=null)
			{
				config = ConfigManager.getInstance();
				downloadConfig=config.getDownloadConfig();
				string basePath = downloadConfig.getDownloadPath();
				string path = Path.Combine(basePath,m_ID+"/"+itemID+"/");
				currentItem.deletePodcast();

				// ON supprime l'item
				try
				{
					if(Directory.Exists(path))
						Directory.Delete(path,true);
				}
				catch{}
				this.itemHash.Remove(itemID);
			}
		}
		/// <summary>
		/// The id the next added item will get.
		/// </summary>
		public int getNextID()
		{
			return lastID;
		}
		public int getItemCount()
		{
			return itemHash.Count;
		}
		/// <summary>
		/// Besides listing the ids, it removes any non-int keys from itemHash. Sorting gives
		/// ascending ids, so index 0 is the oldest id and the last index the newest.
		/// </summary>
		public int[] getItemIDList()
		{
			object[] array = new Object[itemHash.Keys.Count]; 
			itemHash.Keys.CopyTo(array,0);
			System.Collections.ArrayList ints = new System.Collections.ArrayList();
			// for now we only care about ints
			for(int i=0;i<array.Length;i++)
			{
				if(array[i].GetType()!=typeof(int))
					itemHash.Remove(array[i]);
				else
					ints.Add(array[i]);
			}
			try
			{
				ints.Sort();
			}
			catch(System.Exception e)
			{
				Console.Write(e);
			}
			return (int[])ints.ToArray(typeof(int));
		}
		/// <summary>
		/// Unlike the other overload, this one neither checks MD5 nor evicts. The path is
		/// &lt;download path&gt;&lt;path&gt;&lt;id&gt;/&lt;id&gt;; for example, "42/" with id 9
		/// gives &lt;download path&gt;42/9/9.
		/// </summary>
		public int addItem(string MD5, string podcastOnline,string link,string path,string name)
		{
			config = ConfigManager.getInstance();
			downloadConfig=config.getDownloadConfig();
			path = downloadConfig.getDownloadPath()+path+lastID+"/"+lastID;

			itemHash.Add(lastID,new Item(lastID,MD5,podcastOnline,path,link,name));
			lastID++;
			NbUnreadItem++;
			save();
			return lastID-1;
		}

		/// <summary>
		/// Moves the cursor one id up and marks that item read. When no item has that id, the null
		/// cast throws, and the catch parks the cursor on lastID-1, the newest id, and returns -1.
		/// </summary>
		public int nextItem()
		{
			if(this.isRefreshing)
				return -1;
			if(itemHash.Count==0)
			{
				return -1;
			}
			else
			{
				try
				{
					position++;
					((Item)itemHash[position]).setRead(true);
					return ((Item)itemHash[position]).getID();
				}
				catch
				{
					position=lastID-1;
					return -1;
				}
			}
		}
		public int previousItem()
		{
			if(this.isRefreshing)
				return -1;
			if(itemHash.Count==0)
			{
				return -1;
			}
			else
			{
				// The lower bound is lastID-ItemToKeep, the oldest id addItem keeps. Going past it
				// parks the cursor just below it and returns -1, as does each press after that.
				if(position>lastID-m_ItemToKeep && position!=-1)
				{
					position--;
				}
				else
				{
					// Example: lastID 13 with ItemToKeep 5 moves the cursor from 9 to 8, and from
					// 8 parks it at 7 and returns -1.
					position=lastID-m_ItemToKeep-1;
					return -1;
				}
				return ((Item)itemHash[position]).getID();
			}
		}
		/// <summary>
		/// Unknown ids report false.
		/// </summary>
		public bool isItemRead(int itemID)
		{
			bool read=false;
			if(itemHash.Contains(itemID))
				read=((Item)itemHash[itemID]).getRead();
			return read;
		}

		public int currentItem()
		{
			if(this.isRefreshing)
				return -1;
			// The cursor starts at 0 and parks off the ends, where there is no item.
			if(itemHash.Count==0 || !itemHash.Contains(position))
			{
				return -1;
			}
			else
			{
				((Item)itemHash[position]).setRead(true);
				return ((Item)itemHash[position]).getID();
			}
		}
		/// <summary>
		/// Returns the highest id, the newest item, while lastItem returns the lowest. The id list
		/// is built twice, and each pass also prunes non-int keys.
		/// </summary>
		public int firstItem()
		{
			int returnV=0;
			if(itemHash.Count==0)
				returnV=-1;
			else
				returnV=getItemIDList()[getItemIDList().Length-1];
			return returnV;
		}
		/// <summary>
		/// The Hashtable indexer gives null for an unknown id.
		/// </summary>
		public Item getItem(int itemID)
		{
			return (Item) itemHash[itemID];
		}

		public int lastItem()
		{
			int returnV=0;
			if(itemHash.Count==0)
				returnV=-1;
			else
				returnV=getItemIDList()[0];
			return returnV;
		}

		public string getImagePath()
		{
			return m_ImagePath;
		}
		public void generateSeparator()
		{
			generateSeparator(generateSeparartorPath(ConfigManager.getInstance().getDownloadConfig().getDownloadPath(),this.ID));
		}

		/// <summary>
		/// Builds the channel's overview page and writes it to path as UTF-8, replacing any
		/// existing file. The name and description are HTML-encoded. The page ends with the item
		/// count and the numbers of local and streaming podcasts.
		/// </summary>
		public void generateSeparator(string path)
		{
			StringBuilder separator = new StringBuilder();
			separator.Append("<html><body><center>");
			separator.Append("<font color=\"#2f3699\"><small>Press enter or click here to go to the items</font></small><hr>"+
				"<b>"+System.Net.WebUtility.HtmlEncode(m_Name)+"</b><br>");
			if(isFree)
			{
			}
			else
			{
				// Paid channels show one of three lines: pay required for MinValue, unlimited for
				// MaxValue, or the expiration date itself.
				if(subscriptionExpiration==System.DateTime.MinValue)
					separator.Append("<small>Premium Channel, you must pay for this one</small><br>");
				else

					if(subscriptionExpiration==System.DateTime.MaxValue)
					separator.Append("<small>You got an unlimited subscription to this channel</small><br>");
				else
					separator.Append("<small>Subscription valid until : "+subscriptionExpiration+"</small><br>");
			}
			separator.Append("<table width=\"100%\"><tr><td width=\"50%\" valign=\"top\"><br>");


			// The channel image is downloaded into the separator's own folder, the channel folder.
			string imagePath = System.IO.Path.GetDirectoryName(path);
			// Three image outcomes: the built-in placeholder when there is no URL or the download
			// fails, the local file when it succeeds, or the encoded remote URL when the
			// downloader throws. The width is a third of the DpiHelper width.
			if(m_ImageURL.Length==0)
			{
				m_ImagePath="";
				separator.Append("<img src=\"file://"+System.IO.Path.Combine(Utils.SoftwareInfos.getApplicationRunningPath(),"static/images/H.jpg")+"\" width=\""+(Utils.DpiHelper.getWidth()/3)+"\"><br>");
			}
			else
			{
				try
				{
					DownloadManager.Podcast downloader = new DownloadManager.Podcast(imagePath,this.ImageURL,-1,-1);
					if(downloader.doDownload())
					{
						separator.Append("<img src=\""+downloader.getFilePath()+"\" width=\""+(Utils.DpiHelper.getWidth()/3)+"\"><br>");
						m_ImagePath=downloader.getFilePath();
					}
					else
					{
						m_ImagePath="";
						separator.Append("<img src=\"file://"+System.IO.Path.Combine(Utils.SoftwareInfos.getApplicationRunningPath(),"static/images/H.jpg")+"\" width=\""+(Utils.DpiHelper.getWidth()/3)+"\"><br>");
					}
				}
				catch
				{
					separator.Append("<img src=\""+System.Net.WebUtility.HtmlEncode(ImageURL)+"\" width=\""+(Utils.DpiHelper.getWidth()/3)+"\"><br>");
				}
			}
			separator.Append("<hr>");
			separator.Append(itemHash.Count+" items<hr>");

			int nbPodcastLocal=0,nbPodcastOnline=0;
			int[] list = getItemIDList();
			for(int i=0;i<list.Length;i++)
			{   
				// An item with a local podcast is not also counted as streaming.
				if(((Item)itemHash[list[i]]).gotLocalPodcast())
					nbPodcastLocal++;
				else if(((Item)itemHash[list[i]]).gotStreamingPodcast())
					nbPodcastOnline++;
			}
			if(nbPodcastLocal>0)
				separator.Append(nbPodcastLocal+" local enclosure<br>");
			if(nbPodcastOnline>0)
				separator.Append(nbPodcastOnline+" online enclosure");
			separator.Append("</td><td witdh=\"50%\" valign=\"top\"><br>"+System.Net.WebUtility.HtmlEncode(Descrition)+
				"<br><br><small>Updated at "+LastUpdate+"</small></td></tr></table>");
			separator.Append("</center></body></html>");
			try
			{
				// The folder is created only after the storage root exists, waiting for it as
				// checkItems does.
				if(!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(path)))
				{
					while(!System.IO.Directory.Exists(ConfigManager.getInstance().getDownloadConfig().workingFolder.Replace("/evvaro data","")))
					{
						System.Threading.Thread.Sleep(1000);
						if(!System.IO.Directory.Exists(ConfigManager.getInstance().getDownloadConfig().workingFolder.Replace("/evvaro data","")))
							MessageBox.Show("Your memory card was removed, please reinsert it and hit ok","Error",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
				}
			}
			catch{}
			
			try
			{
				System.IO.TextWriter file = new System.IO.StreamWriter(path,false,System.Text.Encoding.GetEncoding("utf-8"));
				file.Write(separator.ToString());
				file.Close();
			}
			catch(System.Exception e)
			{
				DebugLogger.getInstance().writeLine("Error writing separator : "+e.ToString());
			}
		}
		/// <summary>
		/// The public properties below forward to the private ones above, so each assignment saves
		/// the channel.
		/// </summary>
		public int AuthorID
		{
			get
			{
				return m_AuthorID;
			}
			set
			{
				m_AuthorID=value;
			}
		}
		public int RefreshInterval
		{
			get
			{
				return m_RefreshInterval;
			}
			set
			{
				m_RefreshInterval=value;
			}
		}

		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name=value;
			}
		}

		public int ID
		{
			get
			{
				return m_ID;
			}
			set
			{
				m_ID=value;
			}
		}

		public bool IsAdult
		{
			get
			{
				return m_Adult;
			}
			set
			{
				m_Adult=value;
			}
		}
		public bool AllowAutomaticDownload
		{
			get
			{
				return m_AllowAutomaticDownload;
			}
			set
			{
				m_AllowAutomaticDownload=value;
			}
		}
		/// <summary>
		/// Lowering the limit removes nothing at once; checkItems trims down to it on the next
		/// refresh. The extra save here writes the file a second time.
		/// </summary>
		public int ItemToKeep
		{
			get
			{
				return m_ItemToKeep;
			}
			set
			{
				m_ItemToKeep=value;
				save();
			}
		}

		public int PodcastToDownload
		{
			get
			{
				return m_PodcastToDownload;
			}
			set
			{
				m_PodcastToDownload=value;
			}
		}

		public bool IsInNewItemList
		{
			get
			{
				return m_IsInNewItemList;
			}
			set
			{
				m_IsInNewItemList=value;
			}
		}
		/// <summary>
		/// A stored counter adjusted by addItem; getNbUnreadItems counts afresh instead.
		/// </summary>
		public int NbUnreadItem
		{
			get
			{
				return m_NBUnreadItems;
			}
			set
			{
				m_NBUnreadItems=value;
			}
		}

		public string Descrition
		{
			get
			{
				return m_Descrition;
			}
			set
			{
				m_Descrition=value;
			}
		}

		public string ImageURL
		{
			get
			{
				return m_ImageURL;
			}
			set
			{
				m_ImageURL=value;
			}
		}

		public string localImagePath
		{
			get
			{
				return m_LocalImagePath;
			}
			set
			{
				m_LocalImagePath=value;
			}
		}

		/// <summary>
		/// Returns &lt;download path&gt;/&lt;channel id&gt;, loading the download config only if
		/// none is cached.
		/// </summary>
		public string getFolder()
		{
			if(downloadConfig==null)
				downloadConfig=ConfigManager.getInstance().getDownloadConfig();
			return Path.Combine(downloadConfig.getDownloadPath(),this.m_ID.ToString());
		}
		/// <summary>
		/// Linear scan over the sorted ids, comparing MD5 strings.
		/// </summary>
		public bool doesItemExist(string md5)
		{
			bool exist=false;
			int[] intList = getItemIDList();
			for(int i=0;i<intList.Length;i++)
			{
				Item item = this.getItem(intList[i]);
				if(item.getMD5()==md5)
				{
					exist=true;
					break;
				}
			}
			return exist;
		}

		/// <summary>
		/// Same as getItemPath but does not mark the item read. An id of -1 or an unknown id gives
		/// an empty string.
		/// </summary>
		public string getItemPathTemporary(int itemID)
		{
			if(itemID!=-1)
			{
				if(itemHash.Contains(itemID))
					return ((Item)itemHash[itemID]).getItemPath();
				else
					return "";
			}
			else
				return "";
		}
		/// <summary>
		/// Marks the item read as a side effect of returning its path.
		/// </summary>
		public string getItemPath(int itemID)
		{
			if(itemID!=-1)
			{
				if(itemHash.Contains(itemID))
				{
					((Item)itemHash[itemID]).setRead(true);
					return ((Item)itemHash[itemID]).getItemPath();
				}
				else
					return "";
			}
			else
				return "";
		}
		/// <summary>
		/// An unknown id makes the null cast throw.
		/// </summary>
		public string getItemTitle(int itemID)
		{
			return ((Item)itemHash[itemID]).getName();
		}

		/// <summary>
		/// The separator.html file that refreshChannel and item_downloadFinished regenerate.
		/// </summary>
		public string getSeparatorPath()
		{
			if(downloadConfig==null)
				downloadConfig=ConfigManager.getInstance().getDownloadConfig();
			return generateSeparartorPath(downloadConfig.getDownloadPath(),ID);
		}

		/// <summary>
		/// Lowercase hex, two digits per byte. ToString("x") drops a leading zero, so one is added
		/// back; for example, bytes 10 and 255 give 0aff.
		/// </summary>
		private static string ArrayToString(byte[] buf)
		{
			string retStr="";
			for(int i=0;i<buf.Length;i++)
			{
				string str = buf[i].ToString("x");
				if(str.Length>1)
					retStr=retStr+str;
				else
					retStr=retStr+"0"+str;
			}
			return retStr;
		}
		/// <summary>
		/// Example: folder D with channel 42 gives D/42/separator.html.
		/// </summary>
		private static string generateSeparartorPath(string workingFolder,int channelID)
		{
			string toReturn = Path.Combine(workingFolder,string.Format("{0}/separator.html",channelID));
			return toReturn;
		}
		/// <summary>
		/// Example: folder D, item 7 and channel 42 give D/42/7 with no extension; callers append
		/// .html or a trailing slash.
		/// </summary>
		private static string generatePath(string WorkingFolder,int itemId,int channelID)
		{
			string toReturn = Path.Combine(WorkingFolder,string.Format("{0}/",channelID));
			toReturn+=itemId.ToString();
			return toReturn;
		}

		/// <summary>
		/// Copies the service's terms and author onto the channel and returns true only when one
		/// of them differed. Offers are always cleared and re-added, and that saves on its own
		/// whatever the return value is.
		/// </summary>
		internal static bool SyncChannel(Channel currentChannel, SubscribedChannelWithOffers onlineChannelToSync)
		{
			bool didSave=false;
			if(currentChannel.ItemToKeep!=onlineChannelToSync.nbItems)
			{
				didSave=true;
				// Each setter already saves, so a change also leads to one more save at the end.
				currentChannel.ItemToKeep=onlineChannelToSync.nbItems;
			}
			if(currentChannel.IsAdult!=onlineChannelToSync.isAdult)
			{
				didSave=true;
				currentChannel.IsAdult=onlineChannelToSync.isAdult;
			}
			if(currentChannel.Name!=onlineChannelToSync.name)
			{
				didSave=true;
				currentChannel.Name=onlineChannelToSync.name;
			}
			if(currentChannel.RefreshInterval!=onlineChannelToSync.refreshIntervalInMinutes)
			{
				didSave=true;
				currentChannel.RefreshInterval=onlineChannelToSync.refreshIntervalInMinutes;
			}
			if(currentChannel.isFree!=onlineChannelToSync.isFree)
			{
				didSave=true;
				currentChannel.isFree=onlineChannelToSync.isFree;
			}
			if(currentChannel.subscriptionExpiration!=onlineChannelToSync.expirationDate)
			{
				didSave=true;
				currentChannel.subscriptionExpiration=onlineChannelToSync.expirationDate;
			}
			// The author id needs a separate getChannel call to the service, and its failures are
			// not caught here.
			int authorID=WebServiceManager.getInstance().getChannel(onlineChannelToSync.id).AuthorID;
			if(currentChannel.AuthorID!=authorID)
			{
				didSave=true;
				currentChannel.AuthorID=authorID;
			}
			currentChannel.clearOffer();
			for(int i=0;i<onlineChannelToSync.offers.Length;i++)
			{
				ChannelOffer offer = new ChannelOffer();
				offer.name=onlineChannelToSync.offers[i].name;
				offer.price=onlineChannelToSync.offers[i].price;
				offer.offerID=onlineChannelToSync.offers[i].offerID;
				currentChannel.addOffer(offer);
			}
			if(didSave)
				currentChannel.save();
			return didSave;
		}

		/// <summary>
		/// Handles only senders whose type is exactly Podcast, so image downloads are ignored. It
		/// records the finished file's path on the item, or deletes the file if the item is gone,
		/// and rebuilds the separator so its podcast counts update.
		/// </summary>
		public void item_downloadFinished(DownloadableItem sender)
		{
			if(sender.GetType()==typeof(DownloadManager.Podcast))
			{
				DownloadManager.Podcast podcast = (DownloadManager.Podcast) sender;
				int chanid = podcast.getChannelId();
				int itemid = podcast.getItemId();
				string path = podcast.getFilePath();
				try
				{
					setPodcastPath(itemid,path);
				}
				catch{}
				try
				{
					if(!ConfigManager.getInstance().getApplicationConfig().OEMBuild)
						generateSeparator();
				}
				catch{}
				save();
			}
		}

		public void deletePodcast(int itemID)
		{
			// Get hold of the item
			Item currentItem = (Item) itemHash[itemID];
			((Item)itemHash[itemID]).DontDownload=true;
			// DontDownload makes checkPodcast skip this item from then on, so the podcast is not
			// queued again.
			currentItem.deletePodcast();
			save();
		}

		public long getPodcastSize(int itemID)
		{
			return ((Item)this.itemHash[itemID]).PodcastSize;
		}
		public void ForceDownload(int itemID)
		{
			if(this.getPodcastUrl(itemID).StartsWith("http"))
			{
				if(!DownloadManager.DownloadManager.getInstance().isItemInQueue(getPodcastUrl(itemID)))
				{
					// getItemPath marks the item read as a side effect. The file goes to the
					// item's folder, as checkPodcast's do. ForcedDownload keeps checkPodcast from
					// deleting the file once the item falls outside PodcastToDownload.
					DownloadManager.DownloadableItem item = new DownloadManager.Podcast(getItemPath(itemID)+"/Podcast/",getPodcastUrl(itemID),ID,itemID);
					item.setDownloadPriority(DownloadPriority.Urgent);
					this.getItem(itemID).ForcedDownload=true;
					item.Name=getItemTitle(itemID);
					DownloadManager.DownloadManager.getInstance().downloadItem(item);
				}
			}
		}
		/// <summary>
		/// Returns the item's current podcast path, which stays the remote URL until
		/// item_downloadFinished stores a local file. checkPodcast and ForceDownload tell the two
		/// apart by the http prefix.
		/// </summary>
		public string getPodcastUrl(int itemID)
		{
			try
			{
				if(itemHash.Contains(itemID))
					return ((Item)itemHash[itemID]).getPodcastPath();
				else
					return "";
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Any exception, including the one an unknown id causes, yields an empty string.
		/// </summary>
		public string getOnlinePodcast(int itemID)
		{
			try
			{
				return ((Item)itemHash[itemID]).getOnlinePodcast();
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// As getOnlinePodcast: any exception, including an unknown id, yields an empty string.
		/// </summary>
		public string getFullLink(int itemID)
		{
			try
			{
				return ((Item)itemHash[itemID]).getFullLink();
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// When the item was removed while its podcast downloaded, the finished file is deleted so
		/// it does not stay on disk unowned.
		/// </summary>
		public void setPodcastPath(int itemID,string path)
		{
			// sets podcast path
			if(itemHash.Contains(itemID))
				((Item)itemHash[itemID]).setPodcastLocal(path);
			else
			{
				try
				{
					File.Delete(path);
				}
				catch{}
			}
			save();
		}

		private static System.Security.Cryptography.HashAlgorithm x_hash_alg = System.Security.Cryptography.HashAlgorithm.Create("MD5");
		
	}
}
