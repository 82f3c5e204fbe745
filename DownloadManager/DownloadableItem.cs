/*
 * Base class for anything the download manager can queue, with its URL, name and priority kept in
 * a persisted properties table. Subclasses implement download and report the outcome through the
 * finished, failed and timeout events. Progress comes from downloadedBytes and fileSize, which
 * feed the percent, the remaining size and the display text.
 */
using System;
using System.Collections;

using Utils.ObservatorPattern;
using Pickle;
using Utils2003;

namespace DownloadManager
{
	public abstract class DownloadableItem: Observable, IPickleable
	{
		public delegate void Download(DownloadableItem sender);
		public event Download downloadFinished;
		public event Download downloadTimeout;
		public event Download downloadFailed;

		/// <summary>
		/// Only downloadFinished is checked; the manager treats a subscriber there as a sign that
		/// all three of its handlers are attached.
		/// </summary>
		public bool IsEventRegistred()
		{
			return !(downloadFinished == null);
		}
		
		
		protected bool mustStopFlag;
		public bool IsStopping
		{
			get
			{
				return mustStopFlag;
			}
		}
		/// <summary>
		/// Sets the flags only; ToString then shows "Stopping - Name" instead of a percent.
		/// </summary>
		public void Stop()
		{
			mustStopFlag = true;
			isCurrentlyDownloading = false;
		}
		public override string ToString()
		{
			if(isCurrentlyDownloading)
				return getDownloadPercent()+"% - "+Name;
			if(mustStopFlag)
				return "Stopping - "+Name;
			return Name;
		}

		protected Downloader downloader;
	
		/// <summary>
		/// Only this table is written by GetObjectData, so the downloader and the progress counters
		/// are rebuilt or reset after loading.
		/// </summary>
		protected Hashtable properties = new Hashtable();
		
		protected DownloadableItem (){
			
		}

		protected DownloadableItem(string url){
			m_url = url;
			m_priority = DownloadPriority.Normal;
            downloader = new Downloader();
 		}

		public virtual void GetObjectData(PickleWriter p)
		{
		
			p.Write(properties);
		}

		public virtual void SetObjectData(PickleReader r)
		{
		
			properties = (Hashtable)r.Read();
			if (downloader == null)
				downloader = new Downloader();
		}

		public string Name {
			get{
				if (properties["Name"] == null) properties["Name"]="";
				return (string)properties["Name"];
			}
			set{
				if (properties["Name"] == null) properties["Name"]="";
				properties["Name"] = value;
			}
		} 

		protected string m_url
		{
			get{
				if (properties["m_url"] == null) properties["m_url"]="";
				return (string)properties["m_url"];
			}
			set{
				if (properties["m_url"] == null) properties["m_url"]="";
				properties["m_url"] = value;
			}
		} 

		/// <summary>
		/// Stored as int in the table; a missing entry reads back as Normal.
		/// </summary>
		protected DownloadPriority m_priority
		{
			get{
				if (properties["m_priority"] == null) properties.Add("m_priority",(int)DownloadPriority.Normal);
				return (DownloadPriority)(int)properties["m_priority"];
			}
			set{
				if (properties["m_priority"] == null) properties.Add("m_priority",(int)DownloadPriority.Normal);
				properties["m_priority"] = (int)value;
			}
		} 

		/// <summary>
		/// Used when the item is being loaded; the table is filled afterwards by SetObjectData.
		/// </summary>
		public DownloadableItem(PickleToken uselessToken)
		{
			downloader = new Downloader();
		}


		protected DownloadableItem(string url, DownloadPriority priority){
			m_url = url;
			m_priority = priority;
			downloader = new Downloader();
		}

		public DownloadPriority getDownloadPriority(){
			return m_priority;
		}

		public void setDownloadPriority(DownloadPriority priority){
			m_priority = priority;
		}

		public string getUrl(){
			return m_url;
		}


		public abstract void download();


		public bool isDownloadFinishedRegistred(){
			return !(downloadFinished == null);
		}

		public bool isDownloadTimeoutRegistred(){
			return !(downloadTimeout == null);
		}

		public bool isDownloadFailedRegistred(){
			return !(downloadFailed == null);
		}

		public bool isCurrentlyDownloading = false;

		protected int downloadedBytes = 0;
		protected int fileSize;

		public int getDownloadedBytes(){
			return downloadedBytes;
		}

		public int getDownloadPercent() 
		{
			return getPercentDone();			
		}

		
		protected void downloadFail(){
			if (downloadFailed != null){
				downloadFailed(this);
			}
		}

		/// <summary>
		/// A throwing subscriber is logged, so observers are still notified; errors from notifyAll
		/// are ignored.
		/// </summary>
		public void downloadSuccess(){
			try
			{
				if (downloadFinished != null)
				{
					downloadFinished(this);
				}
			}
			catch (System.Exception ex)
			{
				DebugLogger.getInstance().writeLine("Error sending downloadFinished event : "+ ex.ToString());
			}
			try{
			
				notifyAll();
			
			}catch{
			
			}
		}


		/// <summary>
		/// Zero when fileSize was never set and nothing was loaded.
		/// </summary>
		public long getRemainingSize(){
			return fileSize - downloadedBytes;
		}



		// Return the percent
		private int getPercentDone()
		{
			// A zero fileSize gives 0 rather than a division by zero. With 30,000,000 of
			// 60,000,000 bytes the result is 50, and doing the math in double keeps large byte
			// counts from going past the int range.
			if(fileSize != 0){
			int percentDone = (int)((((downloadedBytes*1.0)/(fileSize*1.0))*100.0));	// fix for big file size bug
			
			return percentDone;}
			return 0;
		}


	}
}
