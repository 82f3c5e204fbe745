/*
 * Downloads one podcast file over HTTP and records its channel and item ids in the inherited
 * properties table. doDownload counts the attempt and fetches the response. It renames the target
 * from the response URI, checks disk space, writes the body and compares the written length with
 * the announced size. It then clears the busy and stop flags and reports success, or failure
 * unless a stop was requested.
 */
using System;
using System.IO;
using Pickle;
using Evvaro ;
using Utils2003;

namespace DownloadManager
{

	/// <summary>
	/// A podcast file to be downloaded and stored on the client.
	/// </summary>
	public class Podcast: NonVolatileItem
	{
		/// <summary>
		/// Raised at the start of each doDownload, so after three attempts (0→3) isRetryAllowed
		/// returns false.
		/// </summary>
		private int CurrentTry=0;
		private const int MaxRetryNumber=3;

		public bool isRetryAllowed()
		{
			if(CurrentTry<MaxRetryNumber)
				return true;
			else
				return false;
		}

		public override void GetObjectData(PickleWriter p)
		{
			base.GetObjectData (p);
		}


		public override void SetObjectData(PickleReader r)
		{
			base.SetObjectData (r);
		}

		private int channelId
		{
			get
			{ 
				// A missing key is first seeded with -1, so a Podcast built from a token without
				// this id reads -1.
				if(properties["channelId"]==null)
					properties.Add("channelId",(int)-1);
				return (int)properties["channelId"];
			}
				set
			{ 
				if(properties["channelId"]==null)
					properties.Add("channelId",(int)-1);
				properties["channelId"]=value;
			}
		}
		
		private int m_itemId
		{
			get
			{ 
				if(properties["m_itemId"]==null)
					properties.Add("m_itemId",(int)-1);
				return (int)properties["m_itemId"];
			}
				set
			{ 
				if(properties["m_itemId"]==null)
					properties.Add("m_itemId",(int)-1);
				properties["m_itemId"]=value;
			}
		}

		public Podcast(string filePath,string url,DownloadPriority priority,int chanId,int itemId):base(filePath,url,priority)
		{
			channelId=chanId;
			m_itemId=itemId;
		}

		public override void download()
		{
			doDownload();
		}

		public bool doDownload()
		{
			CurrentTry++;

			isCurrentlyDownloading=true;
			bool result=false;

			Stream fileStream=null;
			System.Net.HttpWebResponse res=null;
			try
			{
				res= (System.Net.HttpWebResponse)downloader.getResponseStream(m_url);

				// HttpWebResponse reports -1 when the server sends no Content-Length, which the
				// size check below accepts.
				fileSize=(int)res.ContentLength;

				// truncate path with extension received coming from server
				// ex : http://server/podcasts.php?id=1 ("podcast.php?id=1.mp3")
				// To avoid that I'm forcing the path here.
				try
				{
					// The name comes from the final response URI, so a redirect's file name wins.
					// Any path error keeps the old m_filePath.
					string strFilename=System.IO.Path.GetFileName(res.ResponseUri.AbsolutePath);
					string strDirname=System.IO.Path.GetDirectoryName(m_filePath);

					m_filePath=System.IO.Path.Combine(strDirname,strFilename);
				}
				catch
				{
				}



				if (Evvaro.DiskSpaceManager.getInstance().isEnoughtSpaceAvailable(fileSize))
				{
					fileStream=getFileStream();
					Stream responseStream=res.GetResponseStream();

					try
					{
						// Write errors are swallowed on purpose: a short file then fails the
						// length comparison instead.
						writeToFile(fileStream,responseStream);
					}
					catch
					{
					}
					fileStream.Flush();
					int realSize=(int)fileStream.Length;
					// With no content length the size is -1, and any written size is taken.
					if(realSize==fileSize || fileSize==-1)
						result=true;
					else
						result=false;
				}
			}
			catch(Exception e)
			{
				Utils2003.DebugLogger.getInstance().writeLine("Podcast download from "+m_url +" error : "+e.ToString());
			}
			finally
			{
				if(fileStream!=null)
					fileStream.Close();
				if(res!=null)
					res.Close();
			}

			// Read and reset before reporting, so a download stopped on request is not reported
			// through downloadFail.
			bool stopped=mustStopFlag;
			mustStopFlag=false;

			isCurrentlyDownloading=false;

			reEnableHibernation();

			if(result)
				downloadSuccess();
			else if(!stopped)
				downloadFail();

			return result;
		}

		/// <summary>
		/// New Constructor that doest'use Podcast priority
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="url"></param>
		public Podcast(string filePath,string url,int chanId,int itemId):base(filePath,url)
		{
			channelId=chanId;
			m_itemId=itemId;
		}

		public Podcast(PickleToken uselessToken):base(uselessToken)
		{

		}

		public string getFilePath()
		{
			return m_filePath;
		}

		public int getChannelId()
		{
			return channelId;
		}
		public int getItemId()
		{
			return m_itemId;
		}
	}


}
