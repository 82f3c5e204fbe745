/*
 * Models one feed entry whose state, including its image list, lives in a single Hashtable that is
 * pickled and restored as one object. Private properties read and write that table and supply
 * defaults for missing keys. The item observes its images and rebroadcasts their notifications to
 * its own observers. It queues images with the DownloadManager singleton. When an unread entry is
 * marked read, it lowers the parent channel's unread count through the ChannelManager singleton.
 */
using System;
using System.Collections;

using DownloadManager;
using Pickle;

namespace Evvaro
{
	/// <summary>
	/// Description résumée de Item.
	/// </summary>
	public class Item:Utils.ObservatorPattern.Observable,Utils.ObservatorPattern.Observator,Pickle.IPickleable
	{

		/// <summary>
		/// Returns DateTime.MaxValue when no date is stored, as with an item built from a pickle
		/// token that has no data yet.
		/// </summary>
		public DateTime getCreationDate()
		{return this.creationDate;}
		/// <summary>
		/// Keeps only images whose status is Downloaded, so the array is empty when none have
		/// finished. Its length always equals getDownloadedImageCount().
		/// </summary>
		public Image[] getImages()
		{
			ArrayList imageArray = new ArrayList();

			foreach(Image img in m_AssociatedImages)
				if(img.dloadStatus == DownloadStatus.Downloaded)
					imageArray.Add(img);

			return (Image[])imageArray.ToArray(typeof(Image));
		}

		/// <summary>
		/// Each image is taken out of the download queue first, so a retry is never queued twice;
		/// only images not yet downloaded are queued again.
		/// </summary>
		public void TryToDownloadFailedImages()
		{
			foreach(Image currentImage in m_AssociatedImages)
			{
				DownloadManager.DownloadManager.getInstance().removeImageFromQueue(currentImage);
				if(currentImage.dloadStatus != DownloadStatus.Downloaded)
					DownloadManager.DownloadManager.getInstance().AddImageToQueue(currentImage);
			}
		}

		/// <summary>
		/// Ignores the sender and the parameter, and forwards any image notification to every
		/// observer of this item.
		/// </summary>
		public void notify(object sender, object param)
		{
			this.notifyAll();
		}

		public int getDownloadedImageCount()
		{
			int count = 0;
			foreach(Image img in m_AssociatedImages)
				if(img.dloadStatus == DownloadStatus.Downloaded)
					count++;

			return count;
		}

		public int getImageCount()
		{
			return m_AssociatedImages.Count;
		}

		/// <summary>
		/// Registers this item as an observer of the image before adding it to the list, so the
		/// image's notifications reach notify().
		/// </summary>
		public void AddImage(Image newImage)
		{
			try
			{
				newImage.addObservator(this);
				m_AssociatedImages.Add(newImage);
			}
			catch(Exception )
			{
				System.Console.Write("break");
			}
		}
		public int ParentChannelID
		{
			get{ return m_ParentChannelID; }
			set{ m_ParentChannelID = value; }
		}

		public long PodcastSize
		{
			get{return m_PodcastSize;}
		}

		public bool DontDownload
		{
			get{return m_DontDownload;}
			set{m_DontDownload = value;}
		}

		public bool ForcedDownload
		{
			get{return m_ForcedDownload;}
			set{m_ForcedDownload = value;}
		}

		public string getName()
		{return this.name;}

		/// <summary>
		/// Returns every image not yet downloaded, whether or not a retry is allowed.
		/// </summary>
		public Image[] getFailedImage()
		{
			ArrayList imageArray = new ArrayList();

			foreach(Image img in m_AssociatedImages)
				if(img.dloadStatus != DownloadStatus.Downloaded)
					imageArray.Add(img);

			return (Image[])imageArray.ToArray(typeof(Image));
		}

		/// <summary>
		/// Counts only images that are not downloaded and also allow a retry. It can therefore
		/// return false while getFailedImage() is non-empty.
		/// </summary>
		public bool hasFailedImage()
		{
			bool hasFailedImage = false;

			foreach(Image img in m_AssociatedImages)
				if(img.dloadStatus != DownloadStatus.Downloaded && img.isRetryAllowed())
					hasFailedImage = true;

			return hasFailedImage;
		}
		public string getFullLink()
		{return this.fullLink;}

		/// <summary>
		/// Set path (full) of file that localy contain Podcast file
		/// and remember its size.
		/// </summary>
		/// <param name="localPath"></param>
		public void setPodcastLocal(string localPath)
		{
			podcastLocal = localPath;
			// If the file cannot be opened, the path is still stored and the size keeps its
			// previous value.
			try
			{
				System.IO.FileStream fS = new System.IO.FileStream(localPath, System.IO.FileMode.Open);
				m_PodcastSize = fS.Length;
				fS.Close();
			}
			catch(Exception )
			{
			}

		}

		public void setRead(bool isRead)
		{
			bool hadJustMarkedAsUnRead = !read;
			read = isRead;
			// True only when an unread entry is marked read, so each item read lowers the
			// parent's unread count once.
			if(hadJustMarkedAsUnRead && isRead)
			{
				ChannelManager cM = ChannelManager.getInstance();
				Channel parentChannel = cM.getChannel(ParentChannelID);
				parentChannel.NbUnreadItem --;
			}
		}

		public int getID()
		{return this.id;}


		public string getOnlinePodcast()
		{return this.podcastOnline;}

		/// <summary>
		/// Treats an empty string as no local file. The podcastLocal getter defaults to an empty
		/// string, and deletePodcast() resets it to one.
		/// </summary>
		public bool gotLocalPodcast()
		{
			if(this.podcastLocal.Length == 0)
				return false;
			else return true;
		}

		public bool gotStreamingPodcast()
		{
			if(this.podcastOnline.Length == 0)
				return false;
			else return true;
		}

		public string getItemPath()
		{return this.itemPath;}

		/// <summary>
		/// Prefers the local file. Otherwise it returns the online address with one fixed redirect
		/// prefix removed. For example, an address made of that prefix followed by a host and file
		/// yields just the host and file.
		/// </summary>
		public string getPodcastPath()
		{
			if(podcastLocal!="")
				return this.podcastLocal;
			else return podcastOnline.Replace("http://www.podtrac.com/pts/redirect.mp4?", "");

		}

		public bool getRead()
		{return this.read;}

		public void setItemPath(string path)
		{
			this.itemPath = path;
		}

		/// <summary>
		/// Returns true only when a local file existed and File.Delete did not throw.
		/// </summary>
		public bool deletePodcast()
		{
			bool success = false;

			if(this.podcastLocal != "" && System.IO.File.Exists(this.podcastLocal))
			{
				try
				{
					System.IO.File.Delete(podcastLocal);

					success = true;
				}
				catch(Exception)
				{
					
				}
			}

			// Cleared even when deletion failed or no file existed. After this, gotLocalPodcast()
			// is false and getPodcastPath() falls back to the online address.
			this.podcastLocal = "";

			return success;
		}

		public string getMD5()
		{return this.MD5;}


		/// <summary>
		/// Each private property reads and writes a key of the properties table. On first access,
		/// the getter or setter inserts a default (false, 0, -1, an empty string or a new list)
		/// before using the key.
		/// </summary>
		private bool  m_DontDownload     
		{
			get
			{
				if(properties["m_DontDownload"]==null)
					properties.Add("m_DontDownload", false);
				return (bool)properties["m_DontDownload"];

			}
			set
			{
				if(properties["m_DontDownload"]==null)
					properties.Add("m_DontDownload", false);
				properties["m_DontDownload"] = value;
			}
		}

		private bool  m_ForcedDownload   
		{
			get
			{
				if(properties["m_ForcedDownload"]==null)
					properties.Add("m_ForcedDownload", false);
				return (bool)properties["m_ForcedDownload"];

			}
			set
			{
				if(properties["m_ForcedDownload"]==null)
					properties.Add("m_ForcedDownload", false);
				properties["m_ForcedDownload"] = value;
			}
		}
		private bool read
		{
			get
			{
				if(properties["read"]==null)
					properties.Add("read", false);
				return (bool)properties["read"];

			}
			set
			{
				if(properties["read"]==null)
					properties.Add("read", false);
				properties["read"] = value;
			}
		}
		/// <summary>
		/// Defaults to DateTime.MaxValue. The public constructor replaces this with DateTime.Now.
		/// </summary>
		private System.DateTime creationDate
		{
			get
			{
				if(properties["creationDate"]==null)
					properties.Add("creationDate", DateTime.MaxValue);
				return (System.DateTime)properties["creationDate"];

			}
			set
			{
				if(properties["creationDate"]==null)
					properties.Add("creationDate",DateTime.MaxValue);
				properties["creationDate"] = value;
			}
		}
		private long m_PodcastSize
		{
			get
			{
				if(properties["m_PodcastSize"]==null)
					properties.Add("m_PodcastSize",0L);
				return (long)properties["m_PodcastSize"];

			}
			set
			{
				if(properties["m_PodcastSize"]==null)
					properties.Add("m_PodcastSize",0L);
				properties["m_PodcastSize"] = value;
			}
		}


		private string name
		{
			get
			{
				if(properties["name"]==null)
					properties["name"] = "";
				return (string)properties["name"];

			}
			set
			{
				if(properties["name"]==null)
					properties["name"] = "";
				properties["name"] = value;
			}
		}
		private string fullLink
		{
			get
			{
				if(properties["fullLink"]==null)
					properties["fullLink"] = "";
				return (string)properties["fullLink"];

			}
			set
			{
				if(properties["fullLink"]==null)
					properties["fullLink"] = "";
				properties["fullLink"] = value;
			}
		}
		private string itemPath
		{
			get
			{
				if(properties["itemPath"]==null)
					properties["itemPath"] = "";
				return (string)properties["itemPath"];

			}
			set
			{
				if(properties["itemPath"]==null)
					properties["itemPath"] = "";
				properties["itemPath"] = value;
			}
		}
		private string   podcastOnline    
		{
			get
			{
				if(properties["podcastOnline"]==null)
					properties["podcastOnline"] = "";
				return (string)properties["podcastOnline"];

			}
			set
			{
				if(properties["podcastOnline"]==null)
					properties["podcastOnline"] = "";
				properties["podcastOnline"] = value;
			}
		}
		private string   podcastLocal     
		{
			get
			{
				if(properties["podcastLocal"]==null)
					properties["podcastLocal"] = "";
				return (string)properties["podcastLocal"];

			}
			set
			{
				if(properties["podcastLocal"]==null)
					properties["podcastLocal"] = "";
				properties["podcastLocal"] = value;
			}
		}
		private string   MD5              
		{
			get
			{
				if(properties["MD5"]==null)
					properties["MD5"] = "";
				return (string)properties["MD5"];

			}
			set
			{
				if(properties["MD5"]==null)
					properties["MD5"] = "";
				properties["MD5"] = value;
			}
		}

		/// <summary>
		/// Creates the list on first access and stores it in the table. Every caller therefore
		/// works on the same list, and that list is pickled with the item.
		/// </summary>
		private ArrayList m_AssociatedImages
		{
			get
			{
				if(properties["m_AssociatedImages"]==null)
					properties.Add("m_AssociatedImages", new ArrayList());
				return (ArrayList)properties["m_AssociatedImages"];

			}
		}
		/// <summary>
		/// Defaults to -1. setRead uses this ID to look up the channel whose unread count it
		/// lowers.
		/// </summary>
		private int m_ParentChannelID        
		{
			get
			{
				if(properties["m_ParentChannelID"]==null)
					properties.Add("m_ParentChannelID", -1);
				return (int)properties["m_ParentChannelID"];

			}
			set
			{
				if(properties["m_ParentChannelID"]==null)
					properties.Add("m_ParentChannelID", -1);
				properties["m_ParentChannelID"] = value;
			}
		}
		private int id
		{
			get
			{
				if(properties["id"]==null)
					properties.Add("id", -1);
				return (int)properties["id"];

			}
			set
			{
				if(properties["id"]==null)
					properties.Add("id", -1);
				properties["id"] = value;
			}
		}

		
		/// <summary>
		/// Holds all item state. GetObjectData writes the whole table, and SetObjectData replaces
		/// it with the table read back.
		/// </summary>
		Hashtable properties = new Hashtable();
		/// <summary>
		/// Sets the creation time to the moment of construction. The remaining fields come from the
		/// arguments, and later getters return them unchanged.
		/// </summary>
		public Item(int id, string MD5, string podcastOnline, string path, string fullItemLink, string Name)
		{
			this.creationDate = DateTime.Now;
			this.id = id;
			this.MD5 = MD5;
			this.podcastOnline = podcastOnline;
			this.itemPath = path;
			this.fullLink = fullItemLink;
			this.name = Name;
		}
		#region IPickleable Implementation 
		/// <summary>
		/// Leaves the table empty. SetObjectData fills it afterwards.
		/// </summary>
		public Item(PickleToken uselessToken) 
		{}
		public void GetObjectData(PickleWriter p)
		{
			p.Write(properties);
		}
		public void SetObjectData(PickleReader r)
		{
			properties = (Hashtable)r.Read();

			// Registers this item again as an observer of each restored image, so image
			// notifications reach notify() after loading.
			foreach(Image newImage in m_AssociatedImages)
				newImage.addObservator(this);			
		}
		#endregion
		

	}
}
