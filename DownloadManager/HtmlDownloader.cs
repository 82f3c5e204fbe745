/*
 * Rewrites a fetched HTML page so that its images can be stored and shown locally. download maps
 * each image URL to a local file under a per-host folder. It replaces the URL in the text with a
 * wait-icon placeholder that carries the image's ID, and collects the Image objects in a toSave.
 * After EnsureInit has subscribed the two static handlers to the DownloadManager singleton, each
 * image outcome reopens the saved HTML file. The handler then swaps that placeholder for the real
 * file path or for an error-icon placeholder. makeOnline works the other way and turns local image
 * paths back into http URLs.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Text.RegularExpressions;


using utl=Utils;
using Evvaro;

namespace DownloadManager
{
	public class HtmlDownloader
	{
		/// <summary>
		/// Only static members are used, and the private constructor blocks instances.
		/// </summary>
		private HtmlDownloader()
		{
		}
		/// <summary>
		/// Make sure all events are rightly initialized.
		/// </summary>
		public static void EnsureInit()
		{
			// Each call adds another pair of subscriptions, so calling it twice makes every image
			// outcome rewrite the HTML file twice.
			DownloadManager.getInstance().ImageDownloadSuccess+=
				new DownloadableItem.Download(HtmlDownloader_ImageDownloadSuccess);
			DownloadManager.getInstance().ImageDownloadFailed+=
				new DownloadableItem.Download(HtmlDownloader_ImageDownloadFailed);
		}


		/// <summary>
		/// Called when an image fails to load from the web.
		/// </summary>
		/// <param name="sender"></param>
		public static void HtmlDownloader_ImageDownloadFailed(DownloadableItem sender)
		{
			// This line is outside the try, so a sender that is not an Image throws to the caller
			// instead of being swallowed.
			string htmlPath=((Image)sender).getHtmlPath();

			try
			{
				TextReader tr=new StreamReader(htmlPath);
				string html=tr.ReadToEnd();
				tr.Close();

				// The placeholder must match exactly what download inserted. That holds while the
				// executable's folder stays the same. The imageID query leaves other images'
				// placeholders untouched.
				string newHtml=html.Replace(getCurrentlyDownloadingPath(((Image)sender).getID()),
					getDownloadFailedPath(((Image)sender).getID()));

				// The whole file is overwritten as UTF-8. Any read or write error is swallowed,
				// and the wait icon stays in the page.
				TextWriter tw=new StreamWriter(htmlPath,false,System.Text.Encoding.UTF8);
				tw.Write(newHtml);
				tw.Close();
			}
			catch
			{
			}
		}


		/// <summary>
		/// Called when an image is succesfully downloaded.
		/// </summary>
		/// <param name="sender"></param>
		public static void HtmlDownloader_ImageDownloadSuccess(DownloadableItem sender)
		{
			try
			{
				// The inner catch swallows I/O errors silently, so only a failure here, such as a
				// bad cast, reaches the log.
				string htmlPath=((Image)sender).getHtmlPath();

				try
				{
					TextReader tr=new StreamReader(htmlPath);
					string html=tr.ReadToEnd();
					tr.Close();

					// getFilePath can differ from the path chosen in download, because
					// Image.doDownload renames the file to its ID-prefixed server name before
					// writing.
					string newHtml=html.Replace(getCurrentlyDownloadingPath(((Image)sender).getID()),((Image)sender).getFilePath());
					// An image that failed before shows the error picture until its retry succeeds.
					newHtml=newHtml.Replace(getDownloadFailedPath(((Image)sender).getID()),((Image)sender).getFilePath());

					TextWriter tw=new StreamWriter(htmlPath,false,System.Text.Encoding.UTF8);
					tw.Write(newHtml);
					tw.Close();
				}
				catch
				{
				}
			}
			catch(Exception e)
			{
				Utils2003.DebugLogger.getInstance().writeLine("Item image download success error : "+e.ToString());
			}
		}
		
		/// <summary>
		/// Modify the html code so all references to images are replaced with default pictures.
		/// (PREVIEW MODE)
		/// </summary>
		/// <param name="text">html document</param>
		/// <param name="itemPath">the itempath</param>
		/// <returns>html document modified</returns>
		public static string makeOnline(string text,string itemPath)
		{
			text=text.Replace(itemPath.Replace(".html","")+"\\","http://");

			ArrayList al = new ArrayList();

			// Search for http://[^"]+ in the page:
			Regex httpRegExp=new Regex(@"^https*://\w+",RegexOptions.IgnoreCase); 
			// Captures the value of each src or background attribute. Key is the text as written,
			// quotes included, and Value is the bare text. A double-quoted value is normally taken
			// by the last, unquoted branch, which runs up to the next whitespace.
			Regex getImage = new Regex(@"(\ssrc|\sbackground)\s*=\s*((?<Key>'(?<Value>[^']+)')|(?<Key>""""(?<Value>[^""""]+)"""")|(?<Key>(?<Value>[^ \n\r\f]+)))",RegexOptions.IgnoreCase| RegexOptions.Multiline| RegexOptions.ExplicitCapture);		
			
			// Deal with pages with syntax problem (bad tag terminaison >" instead of " />)
			text=text.Replace("\"/>","\" />");
			// The added space stops the unquoted branch, which ends only at whitespace, from
			// pulling the tag's closing bracket into the value.
			text=text.Replace("\">","\" >");

			MatchCollection imgs=getImage.Matches(text);
			for(int i=0;i<imgs.Count;i++)
			{
				fileInformation fi=new fileInformation();
				fi.key=imgs[i].Groups["Key"].ToString();
				fi.value=imgs[i].Groups["Value"].ToString();
				// Strips the quotes that the unquoted branch picked up, so the http test sees the
				// URL itself while key keeps the exact text for replacement.
				fi.value=fi.value.Replace("\"","");
				// Only absolute http or https values are kept. Duplicates are detected by key, so
				// the same URL quoted differently is kept twice.
				if(httpRegExp.IsMatch(fi.value))
					if(!isFileInfoAlreadyExist(fi.key,(fileInformation[])al.ToArray(typeof(fileInformation))))
						al.Add(fi);
			}

			for(int i=0;i<al.Count;i++)
			{
				try
				{
					text=text.Replace(((fileInformation)al[i]).key,((fileInformation)al[i]).key.Replace("\\","/"));
				}
				catch(Exception)
				{
                    text=text.Replace(((fileInformation)al[i]).key,"");
				}
			}

			return text;
		}

		/// <summary>
		/// Download the document and the images inside it at the path given in parameter.
		/// Create a toSave object containing di.html
		/// </summary>
		/// <param name="text">.html document to modify</param>
		/// <param name="localPath">the path where the the document will be stored
		/// (ex : d:\mydir\filename     ,     d:\mydir\filename.html containing the download document)</param>
		/// <param name="downloadImages">should the images be downloaded too</param>
		/// <param name="channelID">the id of the channel to which the item belongs</param>
		/// <param name="itemID">the id of the item</param>
		/// <param name="itemName">the name of the item</param>
		/// <param name="channelName">the name of the channel to which the item belongs</param>
		/// <returns></returns>
		public static toSave download(string text,string localPath,bool downloadImages,
			int channelID,int itemID,string itemName,string channelName)
		{
			// Each returned entry has to appear verbatim in text, or the Replace calls below find
			// nothing to swap.
			string[] imgList = WebServiceManager.getInstance().extractImageFromHtml(text);
			toSave newone=new toSave();

			try
			{
				if(downloadImages)
				{
					for(int i=0;i<imgList.Length;i++)
					{
						try
						{
							// url keeps the original spelling because the text is searched with it
							// after imgList[i] has been altered below.
							string url=imgList[i];
							// In order not to overwrite file when 2 images have a same filename, we use server, path & filename for the local filename
							// ex : "http://server.example/test/image.jpg" will be representated by "\server.example\test\image.jpg"
							string img;
							string img2="";

							try
							{
								try
								{
									img=new Uri(url).AbsolutePath;
									img2=new Uri(url).Host;
									img=img.Replace("/","\\");

									if(img.StartsWith("\\")==false)
										img="\\"+img;
									if(img2.StartsWith("\\")==false)
										img2="\\"+img2;
								}
								catch
								{
									// The code above failed on something, maybe we didn't recognize the protocol (ed2k:// etc
									img=Path.GetFileName(url);
								}
							}
							catch
							{
								// This catch is reached only if the fallback inside the inner
								// catch throws; the query string is then cut off. When the Uri
								// parse fails, img2 stays empty and img has no leading backslash,
								// so the name is appended straight to localPath.
								img=Path.GetFileName(imgList[i]);
								if(img.IndexOf("?")!=-1)
									img=img.Substring(0,img.IndexOf("?"));
							}
							
							// Is the path containing language parameters? (in that case the download will fail)
                            imgList[i]=imgList[i].Replace("amp;","");
							// URLs with any of the four listed host prefixes are not downloaded.
							// Their occurrences in the text are replaced by two quote characters.
							if(imgList[i].IndexOf("imageads.googleadservices.com")==-1 &&
								!imgList[i].ToLower().StartsWith("http://feeds.feedburner.com/~") &&
								!imgList[i].ToLower().StartsWith("http://feeds.engadget.com/~") &&
								!imgList[i].ToLower().StartsWith("http://feeds.gawker.com/~"))
							{
								string imagePath=localPath+img2+img;
								// The Image records localPath plus .html as the file to patch
								// later, which matches newone.path below. It takes the next ID
								// from Image's static counter.
								Image im=new Image(imagePath,imgList[i],channelID,itemID,localPath+".html");
								im.Name=itemName+"@"+channelName;
								int iid=im.getID();
 

								// Every occurrence of url is replaced, so an image used several
								// times on the page shares one placeholder.
								string currentlyDownloading=getCurrentlyDownloadingPath(iid);
								string newtext=text.Replace(url,currentlyDownloading);
								text=newtext;

								newone.addImage(im);
							}
							else
								text=text.Replace(url,"\"\"");
						}
						catch(Exception)
						{
							// On any failure for this entry, its URL is erased from the page text.
							text=text.Replace(imgList[i],"");

						}

					
					}
				}
			}
			catch
			{
			}
			
			//  Create the toSave (html doc path , content , images...)
			try
			{
				// path and content are set even when image handling failed, so the caller always
				// receives a document it can save.
				newone.path=localPath+".html";
				newone.content=text;
			}
			catch(Exception)
			{
			}


			return newone;
		}

		public static string getCurrentlyDownloadingPath(int imageID)
		{
			string directory=System.Reflection.Assembly.GetExecutingAssembly().Location;
			string fullPath=System.IO.Path.GetDirectoryName(directory);
			return string.Format("file://{0}?imageID={1}",System.IO.Path.Combine(fullPath,"static/cursor-wait.gif"),imageID);
		}

		/// <summary>
		/// Has the same shape as the wait placeholder but points at the error icon. The success
		/// handler looks for it too.
		/// </summary>
		public static string getDownloadFailedPath(int imageID)
		{
			string directory=System.Reflection.Assembly.GetExecutingAssembly().Location;
			string fullPath=System.IO.Path.GetDirectoryName(directory);
			return string.Format("file://{0}?imageID={1}",System.IO.Path.Combine(fullPath,"static/Error.png"),imageID);
		}

		/// <summary>
		/// Linear scan for an equal key; the loop does not stop at the first hit.
		/// </summary>
		private static bool isFileInfoAlreadyExist(string key,fileInformation[] searchFileInfoArray)
		{
			bool ret=false;
			int size=searchFileInfoArray.Length;
			for(int i=0;i<size;i++)
				if(searchFileInfoArray[i].key==key)
					ret=true;
			return ret;
		}
	}
	/// <summary>
	/// Pairs an attribute value as written (key, quotes included) with its quote-free form (value).
	/// </summary>
	public class fileInformation
	{
		public fileInformation()
		{

		}
		public string key="";
		public string value="";
	}

}
