/*
 * Runs the per-user download queue for podcast items and images as a lazily created singleton.
 * getInstance loads the saved queue and calls init, which starts one background thread running
 * download; that loop moves items from the waiting lists into the running lists and starts one
 * thread per download. Each item reports back through its finished, failed or timeout events,
 * whose handlers drop it from the running list, count bytes and failures, and may queue it again.
 * Only the properties table is written by save, so the podcast queue survives restarts while the
 * image lists start empty.
 */
using System;
using System.IO;
using System.Collections;
using System.Threading;
using Utils.ObservatorPattern;
using Pickle;
using DesktopDownloaderIntegration;
using Evvaro;
using Utils2003;
namespace DownloadManager
{
	public class DownloadManager :Observable, IPickleable
	{

		public delegate void DManager();

		public event DManager readyToExit;
		public const string fileName = "DataFiles/DownloadQueue.bin";

		/// <summary>
		/// Failure count for images, raised by both the timeout and the failed handler; compared
		/// with imageFailedRequested to see whether new failures arrived since the last retry
		/// request.
		/// </summary>
		private int imageFailed = 0;
		private int imageFailedRequested = 0;
		private DateTime nextFailedImagesRequest = DateTime.MinValue;
		private int imageSuccess = 0;
		
		/// <summary>
		/// Bytes from downloads that have already ended; getDownloadedBytes adds the bytes of
		/// running ones on top.
		/// </summary>
		private long totalBytesLoaded = 0;
		private ArrayList currentImageDownloads = new ArrayList();
		/// <summary>
		/// Images run one at a time, because the loop starts an image only while fewer than this
		/// many are running.
		/// </summary>
		private int imageThreadCount = 1;
		/// <summary>
		/// Holds the persisted state (threadCount, downloadQueue, currentDownloads); it is the only
		/// object GetObjectData writes.
		/// </summary>
		private Hashtable properties = new Hashtable();
		private ArrayList imageQueue = new ArrayList();

		/// <summary>
		/// Searches only the waiting image queue; images already running are not returned.
		/// </summary>
		public Image[] getImageForItem(int itemID, int channelID)
		{
			ArrayList imageList = new ArrayList();

			foreach(Image img in imageQueue)
			{
				if(img.getChannelId() == channelID && img.getItemId() == itemID)
					imageList.Add(img);
			}

			return (Image[])imageList.ToArray(typeof(Image));
		}


		public DownloadManager(PickleToken userlessToken){ }

		public int getImageFailed()
		{
			return imageFailed;
		}

		public int getImageSuccess()
		{
			return imageSuccess;
		}

		public int getPodcastToDownloadCount()
		{
			return currentDownloads.Count + downloadQueue.Count;
		}


		public int getImageInQueue()
		{
			return imageQueue.Count;
		}
	
		
		


		public void GetObjectData(PickleWriter p)
		{
		
			p.Write(properties);
		}

		/// <summary>
		/// Event handlers are not stored in the table, so after loading they are attached again
		/// here. Downloads that were running when the queue was saved are appended after the
		/// waiting items and restart from the queue.
		/// </summary>
		public void SetObjectData(PickleReader r)
		{
		
			properties = (Hashtable)r.Read();
			
			downloadQueue.AddRange(currentDownloads);
			currentDownloads.Clear();
			
			foreach (Image img in imageQueue)
			{
				img.downloadFailed += new DownloadableItem.Download(imageToDownload_downloadFailed);
				img.downloadFinished += new DownloadableItem.Download(imageToDownload_downloadFinished);
				img.downloadTimeout += new DownloadableItem.Download(imageToDownload_downloadTimeout);
			}

			foreach (DownloadableItem item in downloadQueue)
			{
				item.downloadFailed += new DownloadableItem.Download(itemToDownload_downloadFailed);
				item.downloadFinished += new DownloadableItem.Download(itemToDownload_downloadFinished);
				item.downloadTimeout += new DownloadableItem.Download(itemToDownload_downloadTimeout);
			}

		}

		/// <summary>
		/// The getter inserts a default of 1 if the key is missing; each setter call writes the
		/// whole queue file through save.
		/// </summary>
		private int threadCount
		{
			get
			{
				if (properties["threadCount"] == null) properties.Add("threadCount",1);
				return (int)properties["threadCount"];
			}
			set
			{
				if (properties["threadCount"] == null) properties.Add("threadCount",1);
				properties["threadCount"] = value;
				save();
			}
		} 

		private ArrayList downloadQueue
		{
			get
			{
				if (properties["downloadQueue"] == null) properties.Add("downloadQueue",new ArrayList());
				return (ArrayList)properties["downloadQueue"];
			}
			set
			{
				if (properties["downloadQueue"] == null) properties.Add("downloadQueue",new ArrayList());
				properties["downloadQueue"] = value;
				save();
			}
		} 

		private ArrayList currentDownloads
		{
			get
			{
				if (properties["currentDownloads"] == null) properties.Add("currentDownloads",new ArrayList());
				return (ArrayList)properties["currentDownloads"];
			}
			set
			{
				if (properties["currentDownloads"] == null) properties.Add("currentDownloads",new ArrayList());
				properties["currentDownloads"] = value;
				save();
			}
		}

		/// <summary>
		/// Replaces the singleton without calling init, so the new instance has no download thread
		/// or disk-space hook of its own.
		/// </summary>
		static public void Reload()
		{
			try
			{ 
				instance = load(Evvaro.UserManager.getInstance().UserID);
			}
			catch
			{
				instance = new DownloadManager();
				
			}
		}

		/// <summary>
		/// A load failure, including a file of the wrong type, is logged and replaced by an empty
		/// manager, so callers always get an instance with its thread started.
		/// </summary>
		static public DownloadManager getInstance(){

			if (instance == null) 
			{
				try
				{
  				instance = load(Evvaro.UserManager.getInstance().UserID);
					instance.init();
				}
				catch (Exception e)
				{
					DebugLogger.getInstance().writeLine( "Error reloading Download manager : " + e.ToString() );
					instance = new DownloadManager();
					instance.init();
				}
				
			}
			return instance;
		}


		public void removeItemFromQueue(DownloadableItem item)
		{
			downloadQueue.Remove(item);
			currentDownloads.Remove(item);
			notifyAll();
		}

		/// <summary>
		/// Only the first match is acted on: a running item is stopped and removed by StopItem,
		/// otherwise the first waiting item with that URL is removed and the queue saved.
		/// </summary>
		public void removeItemFromQueue(string url)
		{
			bool found = false; 

			// A running item is stopped and leaves currentDownloads at once.
			for(int i = 0; i < currentDownloads.Count; i++)
			{
				DownloadableItem item = (DownloadableItem)currentDownloads[i];
				if (item.getUrl().Equals(url))
				{
					StopItem(item);
					found = true;
					break;
				}
			}

			if(!found)
			{
				for(int i =0 ; i < downloadQueue.Count; i++)
				{
					DownloadableItem item = (DownloadableItem)downloadQueue[i];
					if (item.getUrl().Equals(url))
					{
						downloadQueue.Remove(item);
						save();
						break;
					}
				}
			}

			notifyAll();
		}

		public bool isItemInQueue(string url)
		{
			bool found = false;
			for(int i =0 ; i< currentDownloads.Count; i++)
			{
				
				DownloadableItem item = (DownloadableItem)currentDownloads[i];
				if (item.getUrl().Equals(url))
				{
					found = true;
					break;
				}
			}
			if(!found)
			{
				for (int i=0; i < downloadQueue.Count; i++)
				{
					DownloadableItem item = (DownloadableItem)downloadQueue[i];
					if (item.getUrl().Equals(url))
					{
						found = true;
						break;
					}
				}
			}
			
			return found;
		}

		/// <summary>
		/// Writes next to the executable under a folder named by user ID; for user 42 the path is
		/// "&lt;exeDir&gt;/42/DataFiles/DownloadQueue.bin".
		/// </summary>
		public void save()
		{
			string exePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
			string exeDirName=Path.GetDirectoryName(exePath);
			
			Serializer.serializeObject(Path.Combine(exeDirName,UserManager.getInstance().UserID+"/"+fileName), this);
		}

		/// <summary>
		/// Also assigns the static instance as a side effect. A missing file gives an empty
		/// manager, while a file holding another type throws, which getInstance catches.
		/// </summary>
		private static DownloadManager load (int UserID)
		{
			string exePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
			string exeDirName=Path.GetDirectoryName(exePath);
			
			if (File.Exists(Path.Combine(exeDirName, UserID+"/"+fileName)))
			{
				object tmp = Serializer.deserializeObject(Path.Combine(exeDirName, UserID+"/"+fileName));
				if (tmp.GetType() != typeof(DownloadManager)) throw new Exception("Error in file");
				instance = (DownloadManager)tmp;
			}
			else
				instance = new DownloadManager();
			return instance;
		}
		
		
		static private DownloadManager instance;
		private bool active = false;
		
		/// <summary>
		/// The assignments go through the property setters, so building a fresh manager saves the
		/// queue file several times.
		/// </summary>
		private DownloadManager()
		{
			
			threadCount = 1;
			imageThreadCount = 1;
			downloadQueue = new ArrayList();
			currentDownloads = new ArrayList();
			currentImageDownloads = new ArrayList();
			imageQueue = new ArrayList();
		}

		public void flush()
		{
			imageQueue.Clear();
			downloadQueue.Clear();
			notifyAll();
		}
		/// <summary>
		/// Must run once per instance: it sets active, registers the remaining-size callback with
		/// the disk space manager, and starts the polling thread.
		/// </summary>
		public void init(){
			active = true;
			DiskSpaceManager.getInstance().getQueueSize +=new getQueueSizeDeletegate(DownloadManager_getQueueSize);
			ThreadStart ts = new ThreadStart(download);
			Thread thr = new Thread(ts);
			thr.Start();
		}


		/// <summary>
		/// Gives an image its path from desktop download event args, drops it from the queue, and
		/// then hands images from the end of the queue to the desktop downloader while it reports
		/// empty spots and is idle.
		/// </summary>
		private void DownloadManager_DownloadDone(object sender, EventArgs e)
		{

			if (sender != null)
			{
				if(sender.GetType() == typeof(Image) && e.GetType()== typeof(DesktopDownloadEventArgs))
					((Image)sender).setFilePath(((DesktopDownloadEventArgs)e).getPath());
				if (sender.GetType() == typeof(Image))
				{
					imageQueue.Remove(sender);
					((Image)sender).downloadSuccess();
					save();

				}
				
				int k = DesktopDownloaderIntegration.Manager.getInstance().getNbEmptySpot();

				for(int i = 0; i < k; i++)
				{
					if (imageQueue.Count > i+1 && !DesktopDownloaderIntegration.Manager.getInstance().isDownloading())
					{
						Image img = (Image)imageQueue[imageQueue.Count-1-i];
						DesktopDownloaderIntegration.Manager.getInstance().setCurrentDownload(img, img.getUrl(),Path.GetDirectoryName(img.getFilePath()));
					}
				}
			}
			notifyAll();
		}


		
		/// <summary>
		/// Sums the bytes still to come for running podcasts and images; the disk space manager
		/// calls it to judge free space.
		/// </summary>
		private long DownloadManager_getQueueSize()
		{
			long result = 0;
			foreach (DownloadableItem item in currentDownloads)
			{
				result += item.getRemainingSize();
			}
			foreach (Image img in currentImageDownloads)
			{
				result += img.getRemainingSize();
			}
			return result;
		}


		/// <summary>
		/// Starts the item at once on its own thread, even when threadCount items are already
		/// running; the polling loop counts it among the running ones, so it holds back automatic
		/// starts.
		/// </summary>
		public void ManuallyStartDownload(DownloadableItem itemtoDownload)
		{
			if(!itemtoDownload.isCurrentlyDownloading)
			{
				lock (downloadQueue)
				{
					downloadQueue.Remove(itemtoDownload);				
				}
				lock (currentDownloads)
				{
					currentDownloads.Add(itemtoDownload);				
				}
				ThreadStart ts = new ThreadStart(itemtoDownload.download);
				Thread thr = new Thread(ts);
				thr.Start();
				notifyAll();
			}
		}
		
		/// <summary>
		/// Each pass starts at most one podcast and one image, so with threadCount 3 and five
		/// waiting items three passes are needed before three run. Exceptions in a pass are logged
		/// and the loop goes on until stopDownloader clears active.
		/// </summary>
		private void download(){
			
			HtmlDownloader.EnsureInit();
			
			while (active)
			{
				try
				{
					// '!Connecticon' bug fix: Prevent users from downloading if not connected to the web (even if download queue has items in it)
					if (Evvaro.ConnectionManager.getInstance().isConnectionAvailable("StartDownloads"))
					{
						// Download Podcasts
						if (currentDownloads.Count < threadCount)
						{
							// The disk space manager can hold back new downloads even when a
							// thread slot is free.
							if (downloadQueue.Count > 0 && DiskSpaceManager.getInstance().canStartDownload())
							{
								DownloadableItem item = (DownloadableItem)downloadQueue[0];
								lock (downloadQueue)
								{
									downloadQueue.RemoveAt(0);
								}
								lock (currentDownloads)
								{
									currentDownloads.Add(item);
								}
								ThreadStart ts = new ThreadStart(item.download);
								Thread thr = new Thread(ts);
								thr.Start();
							}
							// Yields briefly between checks so the loop does not hold the
							// processor.
							Thread.Sleep(0);
							Thread.Sleep(1);
						}
						

						
						// Download Images
						if (currentImageDownloads.Count < imageThreadCount)
							if (imageQueue.Count > 0)
						{
							Image img;
							lock (imageQueue)
							{
								img = (Image)imageQueue[0];
								imageQueue.RemoveAt(0);
							}

							lock (currentImageDownloads)
							{
								currentImageDownloads.Add(img);
							}
							ThreadStart ts = new ThreadStart(img.download);
							Thread thr = new Thread(ts);
							thr.Start();
						}



					}
				}
				catch (Exception e)
				{
					DebugLogger.getInstance().writeLine( "Error in download manager download queue : " + e.ToString() );
				}
				
				
				// Waits longer when no images are pending to cut down on polling. Once the images
				// are done, those that failed since the last request are offered again, at most
				// every five minutes.
				if (imageQueue.Count == 0)
				{
					if (imageFailed != imageFailedRequested && currentImageDownloads.Count == 0 && requestFailedImages != null && DateTime.Now >= nextFailedImagesRequest)
					{
						imageFailedRequested = imageFailed;
						nextFailedImagesRequest = DateTime.Now.AddMinutes(5);
						requestFailedImages(this, EventArgs.Empty);
					}
					Thread.Sleep(2000);
				}
				
				Thread.Sleep(0);
				Thread.Sleep(1);
			}

			DebugLogger.getInstance().writeLine( "Download queue closed " );
			
		}

		public event EventHandler requestFailedImages;
		public void removeImageFromQueue(Image imgToRemove)
		{
			imageQueue.Remove(imgToRemove);
			notifyAll();
		}

		/// <summary>
		/// Adding an image that is already waiting does nothing, so the queue holds no duplicates.
		/// </summary>
		private void EnqueueImage(Image imageToDownload, bool notify)
		{
			if(!imageQueue.Contains(imageToDownload))
			{
				imageQueue.Add(imageToDownload);
				if(notify)
					notifyAll();
			}
		}

		private void EnqueueImage(Image imageToDownload)
		{
			EnqueueImage(imageToDownload, true);
		}

		/// <summary>
		/// True when the image is either running or waiting.
		/// </summary>
		public bool isImageInQueue(Image testImage)
		{
			bool found = false;

			if(currentImageDownloads.Contains(testImage))
				found = true;
			else if(imageQueue.Contains(testImage))
				found = true;
			return found;
		}
		
		/// <summary>
		/// Handlers are attached only when the item has no downloadFinished subscriber yet, so
		/// adding the same image again does not make its events fire twice into this manager.
		/// </summary>
		public void AddImageToQueue(Image imageToDownload, bool Notify)
		{
			if (!imageToDownload.IsEventRegistred())  
			{
				imageToDownload.downloadFailed += new DownloadableItem.Download(imageToDownload_downloadFailed);
				imageToDownload.downloadFinished += new DownloadableItem.Download(imageToDownload_downloadFinished);
				imageToDownload.downloadTimeout += new DownloadableItem.Download(imageToDownload_downloadTimeout);
			}

			EnqueueImage(imageToDownload, Notify);
		}

		public void AddImageToQueue(Image imageToDownload)
		{
			AddImageToQueue(imageToDownload, true);
		}

		/// <summary>
		/// Handled like a failure: it counts toward imageFailed and raises ImageDownloadFailed, so
		/// the image becomes eligible for the next failed-image request.
		/// </summary>
		private void imageToDownload_downloadTimeout(DownloadableItem sender )
		{
			totalBytesLoaded += sender.getDownloadedBytes();
			imageFailed++;
			lock (currentImageDownloads)
			{
				currentImageDownloads.Remove(sender);				
			}


			if(ImageDownloadFailed != null)
				ImageDownloadFailed(sender);
			
		}

		/// <summary>
		/// A failure reading the byte count is logged, so the image still leaves the running list
		/// and the success event is still raised.
		/// </summary>
		private void imageToDownload_downloadFinished(DownloadableItem sender)
		{

			try
			{
				totalBytesLoaded += sender.getDownloadedBytes();
				imageSuccess++;
			}
			catch(System.Exception ex)
			{
				DebugLogger.getInstance().writeLine( "Error getting sender downloaed bytes : " + ex.ToString() );
			}
			lock (currentImageDownloads)
			{
				currentImageDownloads.Remove(sender);				
			}

			if(ImageDownloadSuccess != null)
				 ImageDownloadSuccess(sender);

			notifyAll();
		}

		/// <summary>
		/// Stop only sets the item's flags; the item leaves currentDownloads here at once, so its
		/// thread may still be ending.
		/// </summary>
		public void StopItem(DownloadableItem item)
		{
			item.Stop();
			currentDownloads.Remove(item);
			notifyAll();

		}
		public event DownloadableItem.Download ImageDownloadFailed;
		public event DownloadableItem.Download ImageDownloadSuccess;

		private void imageToDownload_downloadFailed(DownloadableItem sender)
		{
			totalBytesLoaded+= sender.getDownloadedBytes();
			imageFailed++;
			lock (currentImageDownloads)
			{
				currentImageDownloads.Remove(sender);	
			}

			if(ImageDownloadFailed != null)
				ImageDownloadFailed(sender);
			
			notifyAll();

		}

		public void downloadItem(DownloadableItem item)
		{
			downloadItem(item, true);
		}
		/// <summary>
		/// Handlers are attached on every call, so passing the same item twice makes each of its
		/// events reach this manager twice.
		/// </summary>
		public void downloadItem(DownloadableItem item, bool notify)
		{
			item.downloadFailed += new DownloadableItem.Download(itemToDownload_downloadFailed);
			item.downloadFinished += new DownloadableItem.Download(itemToDownload_downloadFinished);
			item.downloadTimeout += new DownloadableItem.Download(itemToDownload_downloadTimeout);
			enqueueItem(item, notify);
		}

		/// <summary>
		/// Keeps the queue ordered Urgent, Normal, Delayed. With priorities [U, N, D, D], a new
		/// Normal item stops at the first Delayed entry, index 2, giving [U, N, new, D, D]. Every
		/// call saves and notifies observers.
		/// </summary>
		private void enqueueItem(DownloadableItem item, bool notify)
		{
			lock (downloadQueue)
			{
				switch (item.getDownloadPriority())
				{
					// Urgent items go to the front and start before all others; Normal items go
					// before the first Delayed one, and Delayed items go to the back.
					case DownloadPriority.Urgent: 
						if (downloadQueue.Count > 0)
							downloadQueue.Insert(0, item);
						else
							downloadQueue.Add(item);
						break;
					case DownloadPriority.Normal: 
						int index = 0;
						while (index < downloadQueue.Count && ((DownloadableItem)downloadQueue[index]).getDownloadPriority() != DownloadPriority.Delayed)
							index++;
						downloadQueue.Insert(index, item);
						break;
					case DownloadPriority.Delayed: 
						downloadQueue.Add(item);
						break;
				}
			}
			save();
			notifyAll();
		}

		/// <summary>
		/// Used by the failure and timeout handlers, so a retried item goes back to the place its
		/// priority gives it rather than to the end.
		/// </summary>
		private void enqueueItem(DownloadableItem item)
		{
			enqueueItem(item, true);
		}
		/// <summary>
		/// Notify to the donwload manager that all item has been enqueued
		/// </summary>
		public void doneEnqueue()
		{
			notifyAll();
		}

		/// <summary>
		/// Completed totals plus the live counts of every running podcast and image.
		/// </summary>
		public long getDownloadedBytes()
		{
			long dlb = totalBytesLoaded;
			
			for (int i=0; i< currentDownloads.Count; i++){
				dlb+= ((DownloadableItem)currentDownloads[i]).getDownloadedBytes();
			}
			for (int i=0; i< currentImageDownloads.Count; i++)
				dlb+= ((DownloadableItem)currentImageDownloads[i]).getDownloadedBytes();
			return dlb;
		
		}

		/// <summary>
		/// Builds at most 15 lines, running images first with their percent and then waiting images
		/// by name; "..." is appended once 15 lines are taken.
		/// </summary>
		public string[] getImageDownloadView()
		{
			ArrayList result = new ArrayList();
			int cc = 0;

			lock (currentImageDownloads)
			{
				for (int i=0; i < currentImageDownloads.Count && cc < 15; cc++, i++)
					result.Add(((DownloadableItem)currentImageDownloads[i]).getDownloadPercent()+"% - "+((DownloadableItem)currentImageDownloads[i]).Name);
			}
            
			lock (imageQueue)
			{
				for (int i= 0 ;i < imageQueue.Count  && cc< 15; cc++, i++ )
					result.Add(((DownloadableItem)imageQueue[i]).Name);
			}	
			
			if (cc >= 15)
				result.Add("...");
                
			return (string[])result.ToArray(typeof(string));
		}

		/// <summary>
		/// Returns every running item plus at most the first ten waiting ones.
		/// </summary>
		public DownloadableItem[] getDownloadView()
		{
			ArrayList result = new ArrayList();

			lock (currentDownloads)
			{
				for (int i=0; i< currentDownloads.Count; i++)
					result.Add(currentDownloads[i]);
			}

			lock (downloadQueue)
			{
				for (int i=0; i < downloadQueue.Count && i< 10; i++)
					result.Add(downloadQueue[i]);
			}	

			
			return (DownloadableItem[])result.ToArray(typeof(DownloadableItem));
		}

		/// <summary>
		/// The item is queued again unless its exact type is Podcast and it reports that no retry
		/// is allowed.
		/// </summary>
		public void itemToDownload_downloadTimeout(DownloadableItem sender)
		{
			totalBytesLoaded += sender.getDownloadedBytes();

			lock (currentDownloads)
			{
				currentDownloads.Remove(sender);				
			}
			bool reenqueue = true;
			if(sender.GetType() == typeof(Podcast))
				if(!((Podcast)sender).isRetryAllowed())
					reenqueue = false;
			
			if(reenqueue)
				enqueueItem(sender);
			notifyAll();
		}

		public event DownloadableItem.Download PodcastDownloaded;

		/// <summary>
		/// Unlike failures, a finished item is saved out of the queue and observers receive the
		/// item itself.
		/// </summary>
		public void itemToDownload_downloadFinished(DownloadableItem sender){

			totalBytesLoaded += sender.getDownloadedBytes();
			lock (currentDownloads)
			{
				currentDownloads.Remove(sender);				
			}

			if(PodcastDownloaded != null)
				PodcastDownloaded(sender);
		
			save();
			notifyAllWithParameter(sender);
		}

		public void itemToDownload_downloadFailed(DownloadableItem sender){
			totalBytesLoaded += sender.getDownloadedBytes();
			lock (currentDownloads)
			{
				currentDownloads.Remove(sender);				
			}

			bool reenqueue = true;
			if(sender.GetType() == typeof(Podcast))
				if(!((Podcast)sender).isRetryAllowed())
					reenqueue = false;
			
			if(reenqueue)
				enqueueItem(sender);
			notifyAll();
		}

		public void setThreadCount(int count){
			threadCount = count;
		}
		public int getThreadCount(){
			return threadCount;
		}

		/// <summary>
		/// The loop ends only after its current pass and sleep; readyToExit is raised at once on
		/// the calling thread and does not wait for that.
		/// </summary>
		public void stopDownloader()
		{
			active = false;
			if(readyToExit != null)
				readyToExit();
		}
	}
}
