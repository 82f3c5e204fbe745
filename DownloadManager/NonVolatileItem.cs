/*
 * Base class for items written to local storage. It holds the target path, opens the output file,
 * and streams an HTTP response to disk in buffered chunks. While a transfer runs, an optional
 * timer calls SystemIdleTimerReset every 30 seconds to keep the device awake. disableHibernation
 * starts that timer and reEnableHibernation halts it. doDownload ties these steps together and
 * reports through the inherited downloadSuccess and downloadFail hooks, and subclasses provide
 * their own doDownload that reuses getFileStream and writeToFile.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Pickle;
using Utils;
using Evvaro;
using System.Runtime.InteropServices; // *required* for using DllImport attribute

namespace DownloadManager
{
	/// <summary>
	/// A NonVolatileItem is an item that will be stored for sure on the client. ( a Serializable object )
	/// </summary>
    public class NonVolatileItem: DownloadableItem
	{
		/// <summary>
		/// The function is imported from coredll.dll. Where that import is missing, timerTick
		/// swallows the failure.
		/// </summary>
		[DllImport("coredll.dll")]
		private static extern void SystemIdleTimerReset();

		/// <summary>
		/// Non-null once disableHibernation has started a timer; hibernationBlocked reports exactly
		/// that.
		/// </summary>
		public System.Threading.Timer disableTimer=null;
		private static int timerStopped=0;
		public System.Threading.TimerCallback disableTimerCB;
		private static int newTimerCount=0;
        
		/// <summary>
		/// writeToFile fills this 64 KB buffer with reads of at most 16 KB and writes it to disk
		/// only when it is full.
		/// </summary>
		private static int bufferToWriteOnDisk=64*1024;// data that is continuously filled before it's flushed
        private static int packetToReadFromInternet=16*1024; //  how much bytes do we want to read at a time

		public bool hibernationBlocked
		{
			get
			{
				bool ret=false;
				if(disableTimer!=null)
					ret=true;
				return ret;
			}
		}

		private static void stopTimer()
		{
			timerStopped++;
		}

		private static void addNewTimer()
		{
			newTimerCount++;
		}


		public void disableHibernation()
		{
			if(ConfigManager.getInstance().getDownloadConfig().blockHibernation)
			{
				addNewTimer();
				disableTimerCB=new TimerCallback(timerTick);
				// The first tick comes after 1 ms, then one every 30 000 ms. The callback delegate
				// is kept in a field next to the timer.
				disableTimer=new System.Threading.Timer(disableTimerCB,null,1,30000);
			}
		}

		public void reEnableHibernation()
		{
			if(disableTimer!=null)
			{
                stopTimer();
				// Change(-1,-1) disables both due time and period, which halts the ticks without
				// disposing the timer.
				disableTimer.Change(-1,-1);
			}
		}

		private static void timerTick(object param)
		{
			try
			{
				// Any failure, such as the import being absent, is ignored, so the timer thread
				// never throws.
				SystemIdleTimerReset();
			}
			catch
			{}
		}


		#region Serialized variables
		protected string m_filePath
		{
			get
			{ 
				if(properties["m_filePath"]==null)
					properties.Add("m_filePath",(string)"");
				return (string)properties["m_filePath"];
			}
				set
			{ 
				if(properties["m_filePath"]==null)
					properties.Add("m_filePath",(string)"");
				properties["m_filePath"]=value;
			}
		}
		#endregion


		public override void SetObjectData(PickleReader r)
		{
			base.SetObjectData(r);
		}

		public override void GetObjectData(PickleWriter p)
		{
			base.GetObjectData(p);
		}

		/// <summary>
		/// Creates a persistent item
		/// </summary>
		/// <param name="filePath">full path filename (ex: c:\Windows\Start Menu\bbc.com.xml)</param>
		/// <param name="url">Download URL</param>
		public NonVolatileItem(string filePath,string url):base(url)
		{
			m_filePath=filePath;
		}

		
		/// <summary>
		/// Empty already ! dummy for pickle
		/// </summary>
		/// <param name="uselessToken"></param>
		public NonVolatileItem(PickleToken uselessToken)
		{

		}

		/// <summary>
		/// Creates a persistent item with a download priority
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="url"></param>
		/// <param name="priority"></param>
		public NonVolatileItem(string filePath,string url,DownloadPriority priority):base(url,priority)
		{
			m_filePath=filePath;
		}


		/// <summary>
		/// Returns a FileStream to be written.
		/// The function deletes the file in case it was already existing.
		/// </summary>
		/// <returns></returns>
		protected FileStream getFileStream()
		{
			// Get Directory full path
			string filename=Path.GetDirectoryName(m_filePath);

			// Make sure local disk card is here
			if(!Directory.Exists(filename))
			{
				// Wait until the memory card is back.
				while(!Directory.Exists(ConfigManager.getInstance().getDownloadConfig().workingFolder.Replace("/evvaro data","")))
				{
					// Polls once a second. The prompt appears only if the root of the configured
					// working folder is still missing, and it blocks the calling thread until
					// dismissed.
					System.Threading.Thread.Sleep(1000);
					if(!Directory.Exists(ConfigManager.getInstance().getDownloadConfig().workingFolder.Replace("/evvaro data","")))
						MessageBox.Show("Your memory card was removed, please reinsert it and hit ok","Error",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
				}

				// CreateDirectory builds every missing level, so deep host and path folders are
				// created in one call.
				Directory.CreateDirectory(filename);
			}

			// Delete the original file
			try
			{
				if(File.Exists(m_filePath))
					File.Delete(m_filePath);
			}
			catch
			{
				// Any deletion error becomes a generic exception, which the download methods'
				// catch blocks turn into a failed download.
				throw new Exception("Cannot delete existing file");
			}

			return new FileStream(m_filePath,FileMode.Create);
		}

		/// <summary>
		/// Download the file represented by NonVolatitedItem.
		/// The download action is confirm thtough the use of two events :
		///		- downloadSuccess  : function called when data is completly written. It is called at the end of this function.
		///		- downloadFail		: function called when any exception happen during the download.
		/// </summary>
		public override void download()
		{
			doDownload();
		}

		/// <summary>
		/// Download the file represented by NonVolatitedItem.
		/// The download action is confirm thtough the use of two events :
		///		- downloadSucess  : function called when data is completly written. It is called at the end of this function.
		///		- downloadFail		: function called when any exception happen during the download.
		/// </summary>
		/// <returns>whether the data was downloaded correctly or not</returns>
		public bool doDownload()
		{
			bool result=false;

			disableHibernation();

			Stream fileStream=null;
			System.Net.HttpWebResponse res=null;
			try
			{
				res=downloader.getResponseStream(m_url);
				fileSize=(int)res.ContentLength;

				// Make sure enought space is available on the storage
				if (Evvaro.DiskSpaceManager.getInstance().isEnoughtSpaceAvailable(fileSize))
				{
					fileStream=getFileStream();
					Stream responseStream=res.GetResponseStream();
					writeToFile(fileStream,responseStream);
					responseStream.Close();
					// Success here means writeToFile completed. The written length is not compared
					// to ContentLength.
					result=true;
				}
			}
			catch(Exception)
			{
			}
			finally
			{
				// The file stream, once opened, and the response are closed on every path.
				if(fileStream!=null)
					fileStream.Close();
				if(res!=null)
					res.Close();
			}

			reEnableHibernation();

			if(result)
				downloadSuccess();
			else
			{
				downloadFail();
			}

			return result;
		}

		protected void writeToFile(Stream fileStream,Stream responseStream)
		{
			int startTickCount=Environment.TickCount;
			disableHibernation();
			// downloadedBytes restarts at 0 on every call and counts the bytes received.
			// getDownloadedBytes exposes it while the loop runs.
			downloadedBytes=0;
			byte[] bData=new byte[bufferToWriteOnDisk];
			int bDataIndex=0;

			// We read a chunk from responseStream and add it to a buffer.
			// The buffer is written on disk each time it is full.
			int nbBytesToWriteInBuffer=responseStream.Read(bData,0,packetToReadFromInternet); // Blocking Read
			int maxBytesToRead;
			// The loop ends when the response reports end of stream (0) or when mustStopFlag is
			// set. After a stop, the bytes already buffered are still written below.
			while(nbBytesToWriteInBuffer>0 && mustStopFlag==false)
			{
				// Checked on every chunk, so running low on space aborts mid-file with an
				// exception.
				if(DiskSpaceManager.getInstance().canStartDownload()==false)
					throw new Exception("Not enough space left");
				downloadedBytes+=nbBytesToWriteInBuffer;
				// The buffer is full only when the index lands exactly on 64 KB. Each read asks
				// for at most the room left, so it never overshoots.
				if(bData.Length-(bDataIndex+nbBytesToWriteInBuffer)==0)
				{
                    // The buffer is full
					if(Evvaro.ConnectionManager.getInstance().isConnectionAvailable("NonVolatileItemDownloadProcess")==false)
						throw new Exception("Connection Lost");
					// We write the whole buffer on disk
					fileStream.Write(bData,0,bData.Length);
					fileStream.Flush();
					bDataIndex=0;
				}
				else
				{
					// We fill the buffer partially by adding nbBytesToWriteInBuffer bytes
					bDataIndex+=nbBytesToWriteInBuffer;
				}
				
				// determine how many bytes to read
				maxBytesToRead=bData.Length-bDataIndex;
				// For example, with 60 KB buffered only 4 KB is requested, so the next chunk fills
				// the buffer exactly.
				if(maxBytesToRead>packetToReadFromInternet)
					maxBytesToRead=packetToReadFromInternet;

				nbBytesToWriteInBuffer=responseStream.Read(bData,bDataIndex,maxBytesToRead); // Blocking Read
				Thread.Sleep(0);
				Thread.Sleep(1);
			}

			// cleanup for hibernation
			reEnableHibernation();

			// Write what is remaining in bData
			try
			{
				// Writes the partial tail, anywhere from 0 to bDataIndex bytes; a failure becomes
				// a generic exception.
				fileStream.Write(bData,0,bDataIndex);
				fileStream.Flush();
			}
			catch
			{
				throw new Exception("Write failed");
			}

			int finishTickCount=Environment.TickCount;
			Console.Write("End");
		}

		public int getDownloadedBytes()
		{
			return downloadedBytes;
		}
	}
}
