/*
 * Downloads one page image to local storage and reports the outcome. Its state (status, attempt
 * count, owning HTML file, IDs) lives in the inherited properties table, and each accessor adds a
 * default the first time a key is missing. doDownload fetches the response and renames the target
 * after the server's file name, prefixed with the image ID. It skips the transfer when a file of
 * the same size already exists, streams the data through the inherited writeToFile, and then
 * raises success or failure. Callers read getFilePath afterwards, because the final path may
 * differ from the one given to the constructor.
 */
using System;
using System.IO;
using System.Text;
using Pickle;
using Utils;
using Evvaro;

namespace DownloadManager
{
	/// <summary>
	/// Image is a representation of an image on the file system.
	/// Autoamtically take care of its download and of the modification of the user requester html file.
	/// </summary>
	public class Image: NonVolatileItem
	{
		/// <summary>
		/// isRetryAllowed returns true while fewer than this many attempts have started.
		/// </summary>
		private const int MaxRetryNumber=5;
		/// <summary>
		/// Static counter shared by every Image created in the process. It starts at 0 when the
		/// type loads, so IDs are unique only within one run.
		/// </summary>
		private static int ID=0;

		public override void GetObjectData(PickleWriter p)
		{
			base.GetObjectData (p);
		}


		#region Properties
		public DownloadStatus dloadStatus
		{
			get
			{ 
				// A missing key is seeded with 0, which reads as NotDownloaded. Values are always
				// stored as plain int.
				if(properties["dloadStatus"]==null)
					properties.Add("dloadStatus",0);
				return (DownloadStatus)properties["dloadStatus"];
			}
				set
			{ 
				if(properties["dloadStatus"]==null)
					properties.Add("dloadStatus",0);
				properties["dloadStatus"]=(int)value;
			}
		}
		
		private int CurrentTry
		{
			get
			{ 
				if(properties["CurrentTry"]==null)
					properties.Add("CurrentTry",(int)0);
				return (int)properties["CurrentTry"];
			}
				set
			{ 
				if(properties["CurrentTry"]==null)
					properties.Add("CurrentTry",(int)0);
				properties["CurrentTry"]=value;
			}
		}

		private string m_HtmlPath
		{
			get
			{ 
				if(properties["m_HtmlPath"]==null)
					properties.Add("m_HtmlPath",(string)"");
				return (string)properties["m_HtmlPath"];
			}
				set
			{ 
				if(properties["m_HtmlPath"]==null)
					properties.Add("m_HtmlPath",(string)"");
				properties["m_HtmlPath"]=value;
			}
		}

		private int m_ImageID
		{
			get
			{ 
				if(properties["m_ImageID"]==null)
					properties.Add("m_ImageID",(int)-1);
				return (int)properties["m_ImageID"];
			}
				set
			{ 
				if(properties["m_ImageID"]==null)
					properties.Add("m_ImageID",(int)-1);
				properties["m_ImageID"]=value;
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

		private int channelId
		{
			get
			{ 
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

		#endregion

		public bool isRetryAllowed()
		{
			// For example, after the fifth doDownload CurrentTry is 5, 5<5 fails, and no further
			// retry is allowed.
			if(CurrentTry<MaxRetryNumber)
				return true;
			else
				return false;
		}


		public override void SetObjectData(PickleReader r)
		{
			base.SetObjectData (r);
		}

		/// <summary>
		/// Returns this image's ID.
		/// </summary>
		/// <returns>this images ID</returns>
		public int getID()
		{
			return m_ImageID;
		}

		/// <summary>
		/// Create an Image.
		/// </summary>
		/// <param name="filePath">local full path (c:\mydir\filename.ext)</param>
		/// <param name="url">path to the image on the internet</param>
		/// <param name="chanId">the id of the channel to wich the image belongs (newsitem,downloaditem...) </param>
		/// <param name="itemId">to what item the image belongs</param>
		/// <param name="htmlPath">the path to the html file which includes the image</param>
		public Image(string filePath,string url,int chanId,int itemId,string htmlPath):base(filePath,url)
		{
			// numerote les images pour leur affecter un nom unique (notamment lorsque les images ont le meme nom (avec des chemins differents)).
			m_ImageID=ID;
			// The ID also prefixes the stored file name and tags the HTML placeholder, so two
			// images both named pic.jpg become 4pic.jpg and 5pic.jpg.
			ID++;

			channelId=chanId;
			m_itemId=itemId;
			// htmlPath is the page file that HtmlDownloader's handlers rewrite when this image
			// finishes.
			m_HtmlPath=htmlPath;
		}

		/// <summary>
		/// Dummy as always
		/// </summary>
		/// <param name="uselessToken"></param>
		public Image(PickleToken uselessToken):base(uselessToken)
		{}

		/// <summary>
		/// Returns the path to the html file containing this image (htmlfile.html)
		/// </summary>
		/// <returns>the path to the html file containing this image</returns>
		public string getHtmlPath()
		{ 
			return m_HtmlPath;
		}

		/// <summary>
		/// Raise the download sucess event.
		/// </summary>
		public void ThrowDownloadFinished()
		{
			// Raises the success hook without any transfer.
			downloadSuccess();
		}

		/// <summary>
		/// Downloads the image.
		/// </summary>
		public override void download()
		{
			// The bool result is dropped, so callers see the outcome only through dloadStatus and
			// the success or fail hooks.
			doDownload();
		}


		public bool doDownload()
		{
			StringBuilder msg=new StringBuilder();
			msg.Append("Started at "+Environment.TickCount+"\r\n");

			// Keeps the device awake during the transfer when configured. reEnableHibernation
			// below runs on every path because exceptions are caught inside.
			disableHibernation();

			// The attempt is counted before it runs, so a try that throws still uses up a retry.
			CurrentTry++;
			bool result=false;

			if(downloader==null)
				downloader=new Downloader();

			dloadStatus=DownloadStatus.CurrentlyDownloading;
			msg.Append("1 - "+Environment.TickCount+"\r\n");

			// Image are not provided by BBC on the first try and require redownload !
			if(!result)
			{
			
				System.Net.HttpWebResponse res=null;
				try
				{
					// Web response
					res=downloader.getResponseStream(m_url);
					msg.Append("2 - "+Environment.TickCount+"\r\n");
					// ContentLength is -1 when the server sends no length. In that case the
					// same-size shortcut cannot match, and any written length is accepted.
					fileSize=(int)res.ContentLength;

					// we can't always get the filename (it can be customized like "5563TDGF")
					string strFilename;
					string strDirname;
					try
					{
						// ResponseUri is the address after redirects. For example, ID 7 and
						// /a/pic.jpg give 7pic.jpg in the folder of the planned path. If this
						// throws, the planned path is kept.
						strFilename=m_ImageID+System.IO.Path.GetFileName(res.ResponseUri.AbsolutePath);
						strDirname=System.IO.Path.GetDirectoryName(m_filePath);

						m_filePath=System.IO.Path.Combine(strDirname,strFilename);
					}
					catch
					{

					}
					msg.Append("3 - "+Environment.TickCount+"\r\n");


					// Add an extension to images with no extensions.
					if(System.IO.Path.GetExtension(m_filePath).Length==0)
						m_filePath=m_filePath+safeQuery(new Uri(this.m_url).Query)+".bin"; // Note that this doesn't guarantee a unique filename.

					
					// URL of this image potentially contains escape characters.
					// In most cases, unescaping the URL would be adequate,
					// but occasionally they are unescaped more than once.
					// So unescape it until it stops changing.
					string newFilePath = HttpUtility.UrlDecode(m_filePath);
					// For example, %2520 decodes to %20, then to a space, and then stops changing.
					while( newFilePath != m_filePath )
					{
						m_filePath = newFilePath;
						newFilePath = HttpUtility.UrlDecode(m_filePath);
					}
					// A segment made only of dots and spaces with two or more dots, such as ..,
					// throws into the catch below and marks the image Failed.
					if(hasParentSegment(m_filePath))
						throw new Exception("Invalid image path");
					msg.Append("4 - "+Environment.TickCount+"\r\n");


					bool fileOK=true;

					// Has the file already been downloaded?
					if ((!File.Exists(m_filePath)) == false)
					{
						// Yes -- determine the size of the local file.
						try
						{
							// Reached when a file already exists at the final path. If it cannot
							// be opened, its size counts as 0.
							long localFileSize=0;
							try
							{
								FileStream fs=new FileStream(m_filePath,System.IO.FileMode.Open);
								localFileSize = fs.Length;
								fs.Close();
							}
							catch
							{
							
							}

							// Is the local file the same size as the remote file?
							if(localFileSize == fileSize)
							{
								// Yes -- stop downloading.
								fileOK=false;
								// An existing file of the same size counts as success without a
								// transfer, and fileOK=false skips the write block.
								result = true;
							}

						}
						catch
						{
						}
					}
					msg.Append("5 - "+Environment.TickCount+"\r\n");

					// When space is short the block is skipped, and a fresh download ends as
					// Failed.
					if (Evvaro.DiskSpaceManager.getInstance().isEnoughtSpaceAvailable(fileSize)
						&& fileOK!=false)
					{
						// We must get the file stream
						msg.Append("6 - "+Environment.TickCount+"\r\n");
						// getFileStream deletes any existing file at this path and may block until
						// the storage folder is present.
						Stream fileStream=getFileStream();
						msg.Append("7 - "+Environment.TickCount+"\r\n");
						
						Stream  responseStream = null;
						int realSize;
						try
						{
							responseStream = res.GetResponseStream();
							msg.Append("8 - "+Environment.TickCount+"\r\n");
						
							writeToFile(fileStream,responseStream);
							msg.Append("9 - "+Environment.TickCount+"\r\n");
							// Reading Length after writeToFile gives the bytes actually stored,
							// including the flushed final partial buffer.
							realSize=(int)fileStream.Length;
							msg.Append("10 - "+Environment.TickCount+"\r\n");
						}
						finally
						{
							// The streams are closed in finally so that a failed transfer leaves
							// the file unlocked. The exception still reaches the outer catch.
							fileStream.Close();
							msg.Append("11 - "+Environment.TickCount+"\r\n");
							if(responseStream!=null)
								responseStream.Close();
						}
						msg.Append("12 - "+Environment.TickCount+"\r\n");
						// A short file counts as failure, e.g. 500 of 1000 bytes after a stop. An
						// unknown length (-1) accepts any size.
						if(realSize==fileSize || fileSize==-1)
							result=true;
						else
							result=false;
					}
					
					msg.Append("13 - "+Environment.TickCount+"\r\n");
				}
				catch (Exception)
				{
					result=false;
				}
				finally
				{
					if(res!=null)
						res.Close();
				}
			}

			reEnableHibernation();

			msg.Append("14 - "+Environment.TickCount+"\r\n");
			if(result)
			{
				// The status is set before the hook fires, so handlers already see Downloaded or
				// Failed.
				dloadStatus=DownloadStatus.Downloaded;
				downloadSuccess();
			}
			else
			{
				dloadStatus=DownloadStatus.Failed;
				downloadFail();
			}
			msg.Append("15 - "+Environment.TickCount+"\r\n");

			return result;
		}

		/// <summary>
		/// Replaces every character that is not a letter or digit with '_'. For example, ?id=1
		/// becomes _id_1, which turns an extensionless name such as 7img into 7img_id_1.bin.
		/// </summary>
		private static string safeQuery(string query)
		{
			StringBuilder sb=new StringBuilder();
			foreach(char c in query)
				sb.Append(char.IsLetterOrDigit(c)?c:'_');
			return sb.ToString();
		}

		private static bool hasParentSegment(string path)
		{
			// Splits on both separators. A lone '.' has one dot and passes, while '..' or '. .' is
			// rejected. Empty parts from doubled separators contain no dot and pass.
			foreach(string part in path.Split('\\','/'))
				if(part.Trim(' ','.').Length==0 && part.IndexOf('.')!=part.LastIndexOf('.'))
					return true;
			return false;
		}

		public void setFilePath(string newPath)
		{
			// Replaces the stored target path; the next doDownload still renames it from the
			// server response.
			m_filePath=newPath;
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
