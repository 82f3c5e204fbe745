/*
 * Downloads an RSS feed over HTTP and turns it into a FeedReader holding channel metadata and a
 * list of RSSItem objects. getRSS fetches the body as UTF-8 with gzip/deflate decompression,
 * parses it with XmlDocument, reads the optional channel fields, then maps each item's children
 * onto RSSItem fields and trims the list. getFullString does the same fetch without parsing.
 * itemArrayList holds the items, and the itemArray property exposes them as a typed array for XML
 * serialization.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Collections;
using System.Text;
using Utils2003;

namespace Evvaro{
	public class FeedReader
	{
		/// <summary>
		/// Uses the connection check, because noConnectionCheck is false.
		/// </summary>
		public static FeedReader getRSS(string url,int nbOfItems){
			return getRSS(url,nbOfItems,false);
		}
		
		/// <summary>
		/// Returns the response body decoded as UTF-8, or "" on any failure, because every
		/// exception, including a non-OK status, is swallowed.
		/// </summary>
		public static string getFullString(string url){
			string result = "";
			try{
				HttpWebRequest objRequest = (HttpWebRequest)WebRequest.Create(url);
				objRequest.KeepAlive=false;
				objRequest.Method = "GET";
				objRequest.UserAgent = "evvaro";
				objRequest.Headers.Add("Accept-Encoding","gzip,deflate");
				objRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
				HttpWebResponse objResponse = (HttpWebResponse) objRequest.GetResponse();

				if(objResponse.StatusCode!=HttpStatusCode.OK) throw new Exception("Response is not ok");
				StringReader srd=null;
				TextReader tr=null;

				try{

					tr = new StreamReader(objResponse.GetResponseStream(),Encoding.GetEncoding("utf-8"));
				
					srd = new StringReader(tr.ReadToEnd());
					result=srd.ReadToEnd();
					
					tr.Close();
					srd.Close();
					objResponse.Close();
				}catch(Exception){
					objResponse.Close();
					if(tr!=null) tr.Close();
					if(srd!=null) srd.Close();
				}
			}catch(Exception){
				
			}
			return result;
		}

		/// <summary>
		/// Returns null on any parse or structural failure. A skipped or failed download leaves
		/// result as "", so LoadXml throws and null is returned.
		/// </summary>
		public static FeedReader getRSS(string url,int nbOfItems,bool noConnectionCheck){
			string result = "";
			FeedReader feed = new FeedReader();
			try{
				if(url.StartsWith("http://"))
				if(noConnectionCheck || ConnectionManager.getInstance().isConnectionAvailable("getRss") ){
					HttpWebRequest objRequest = (HttpWebRequest)WebRequest.Create(url);
					try{
						objRequest.KeepAlive=false;
						objRequest.Method = "GET";
						objRequest.UserAgent = "evvaro";
						objRequest.Headers.Add("Accept-Encoding","gzip,deflate");
						objRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
						HttpWebResponse objResponse = (HttpWebResponse) objRequest.GetResponse();

						if(objResponse.StatusCode!=HttpStatusCode.OK) throw new Exception("Response is not ok");
						StringReader srd=null;
						TextReader tr=null;

						try{
							tr = new StreamReader(objResponse.GetResponseStream(),Encoding.GetEncoding("utf-8"));
				
							srd = new StringReader(tr.ReadToEnd());
							result=srd.ReadToEnd();
					
							tr.Close();
							srd.Close();
							objResponse.Close();
						}catch{
							objResponse.Close();
							if(tr!=null) tr.Close();
							if(srd!=null) srd.Close();
						}
					}catch(Exception e){
						DebugLogger.getInstance().writeLine("Error in getRss : "+e.ToString());
					}
				}
				feed.url = url;
				XmlDocument document = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the feed are not
				// fetched.
				document.XmlResolver = null;
				document.LoadXml(result);
				
				XmlElement callEl = document.DocumentElement;

				// Each channel field is optional: a missing element throws, that exception is
				// ignored, and the field keeps its "" default.
				try{
					feed.author = callEl["channel"]["author"].InnerText;
				}
				catch{}
				try{
					feed.title = callEl["channel"]["title"].InnerText;
				}catch{}
				try{
					feed.description = callEl["channel"]["description"].InnerText;
				}catch{}
				try{
					feed.imageURL = callEl["channel"]["image"]["url"].InnerText;
				}catch{}
				// A document with no channel element fails here with a null reference, which makes
				// the method return null.
				XmlNodeList xn = callEl["channel"].ChildNodes;
				for(int i=0;i<xn.Count;++i){
					if(xn[i].Name=="item"){
						RSSItem rss = new RSSItem();
						// Once content:encoded or body has been seen, a later description is
						// ignored, and either of them overwrites an earlier description. So both
						// orders give them precedence.
						bool descriptionAtIndex0 =false;
						for(int j=0;j<xn.Item(i).ChildNodes.Count;++j){
							string ss = xn.Item(i).ChildNodes[j].Name;
							switch(ss){
								case "content:encoded": rss.description = xn.Item(i).ChildNodes[j].InnerText;
									descriptionAtIndex0 = true;
									break;
								case "title":rss.Title = xn.Item(i).ChildNodes[j].InnerText;break;
								case "link": rss.Link = xn.Item(i).ChildNodes[j].InnerText ;break;
								// InnerXml keeps the markup inside body, unlike the InnerText used
								// elsewhere.
								case "body": rss.description = xn.Item(i).ChildNodes[j].InnerXml;
									descriptionAtIndex0 = true;
									break;
								case "description": 
									if(!descriptionAtIndex0)
										rss.description = xn.Item(i).ChildNodes[j].InnerText; 
									break;
								case "dc:date":	
								case "pubDate":	
									// When both date tags are present, the later one wins. The
									// value is stored lowercased.
									rss.pubDate=xn.Item(i).ChildNodes[j].InnerText.ToLower() ;break;
								case "media:content":	
									rss.mediaLink=xn.Item(i).ChildNodes[j].Attributes["url"].InnerText ;break;
								case "media:thumbnail": 
									rss.imageThumbnail=xn.Item(i).ChildNodes[j].Attributes["url"].InnerText;break;
								case "enclosure":
									rss.mediaLink=xn.Item(i).ChildNodes[j].Attributes["url"].InnerText;break;
								case "itunes:image":
									rss.imageThumbnail=xn.Item(i).ChildNodes[j].Attributes["href"].InnerText;break;
							}
						}
						feed.itemArrayList.Add(rss);
					}
				}
				// Keeps the first nbOfItems items. For example, 25 items with nbOfItems 10 gives
				// RemoveRange(10, 15). A negative value makes RemoveRange throw, and the list is
				// then kept whole.
				try{
					if(feed.itemArrayList.Count>nbOfItems)
						feed.itemArrayList.RemoveRange(nbOfItems,feed.itemArrayList.Count-nbOfItems);
				}catch{}
			}catch(Exception e){
				DebugLogger.getInstance().writeLine("General error in getRss : "+url+" - "+e.ToString());
				return null;
			}
			return feed;
		}
		
		/// <summary>
		/// Hidden from XmlSerializer, because ArrayList is untyped. itemArray is serialized in its
		/// place.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public System.Collections.ArrayList itemArrayList = new System.Collections.ArrayList();

		public RSSItem[] itemArray{
			get{
				// Returns a new array each time, so edits to it do not change itemArrayList.
				return (RSSItem[])itemArrayList.ToArray(typeof(RSSItem));
			}
			set{
				// Replaces the whole list with the given items.
				itemArrayList.Clear();
				for(int i=0;i<value.Length;++i)
					itemArrayList.Add(value[i]);
			}
		}

		public string description = "";
		public string imageURL = "";
		public string title = "";
		public string url =""; 
		public string author="";

	}
}
