/*
 * Opens an HTTP GET response for a URL with a fixed timeout, waiting on the asynchronous request
 * by polling a flag its callback sets. Any failure, including a timeout, reaches the caller as an
 * exception with the message "Download failed".
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;


namespace DownloadManager
{
	
	public class Downloader
	{
	
		public Downloader()
		{
		}
		
		public System.Net.HttpWebResponse getResponseStream(string url)
		{
			int timer = 0;
			// Encodes "#" so the rest of the URL is sent in the request rather than treated as a
			// fragment.
			url = url.Replace("#","%23");
			Uri uri = new Uri(url, false);

			try 
			{
				downloadDone = false;
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
				request.Method = "GET";
				request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
				request.Headers.Add("Accept-Encoding","gzip,deflate");
				request.Timeout = 25 * 1000;
				request.AllowAutoRedirect = true;

				if(url.IndexOf("www.blogsmithmedia.com") != -1)
				{
					string host = new Uri(url).Host;
					request.Proxy = new WebProxy(host);
				}

				IAsyncResult asynReturn = request.BeginGetResponse(new AsyncCallback(webReadCallback), downloadDone);
				// Checks every 50 ms until the callback fires or the 25,000 ms timeout passes,
				// which is at most 500 checks.
				while(downloadDone == false && timer < request.Timeout)
				{
					Thread.Sleep(50);
					timer = timer + 50;
				}

				if(downloadDone == false)
				{
					request.Abort();
					throw new Exception("Download failed");
				}

				try 
				{
					HttpWebResponse response = (System.Net.HttpWebResponse) request.EndGetResponse(asynReturn);
					return  response;
					
				}
				
				catch (Exception ex) 
				{
					Console.Write(ex);
					throw ex;
				}

			}
			catch (Exception) 
			{
				throw new Exception("Download failed");
			}				
		}

		/// <summary>
		/// Shared between the waiting thread and the callback; it is reset at the start of each
		/// call.
		/// </summary>
		private bool downloadDone;
		private void webReadCallback(IAsyncResult asynchronousResult)
		{
			downloadDone = asynchronousResult.IsCompleted;
		}

	}
}
