// Stand-in for the Evvaro web services: the plain pages the client GETs (channel creation, feed
// information, the list of subscribed channels, filing a channel in a folder), the channel
// directory lists as RSS 2.0, the connectivity check page, the update files and the static
// files (feeds, images, enclosures) of the folder given with --static.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace EvvaroServer
{
	public class Pages
	{
		private Pages()
		{
		}

		/// <summary>
		/// Answers a GET; a refused request answers 500 with the reason as status text and body.
		/// </summary>
		public static void handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.ToLower();
			Hashtable query = parseQuery(context.Request.Url.Query);
			try
			{
				switch (path)
				{
					case "/channelservice/createchannel.aspx": sendText(context, createChannel(query)); break;
					case "/channelservice/feedinfo.aspx": sendText(context, feedInfo(query)); break;
					case "/subscriptionservice/channellist.aspx": sendText(context, channelList(query)); break;
					case "/folderservice/addchanneltofolder.aspx": sendText(context, addChannelToFolder(query)); break;
					case "/nomadwebws/latest.aspx": sendList(context, "Newest channels", "/NomadWebWS/Channel.aspx?id=", latest(query)); break;
					case "/payment/premiumlist.aspx": sendList(context, "Premium channels", "/payment/Channel.aspx?id=", premium(query)); break;
					case "/service/channelsearch.aspx": sendList(context, "Search", "/channel/", search(query)); break;
					case "/nomadwebws/mostpopular.aspx": sendList(context, "Most popular channels", "/c/", mostPopular(query)); break;
					case "/nomadwebws/proposed.aspx": sendList(context, "Suggested channels", "/channel/", proposed(query)); break;
					case "/simplepage.html": send(context, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><body>OK</body></html>")); break;
					default: sendFile(context); break;
				}
			}
			catch (ServiceException e)
			{
				sendError(context, e.Message);
			}
		}

		#region Pages

		/// <summary>
		/// Makes the channel of the feed when there is none yet and subscribes the user; line 0 is
		/// the channel id.
		/// </summary>
		private static string createChannel(Hashtable query)
		{
			int userID = getInt(query, "userid");
			string name = getString(query, "channelname").Trim();
			string url = getString(query, "url").Trim();
			int nbItems = getInt(query, "nbitems");
			bool isPublic = getBool(query, "ispublic");
			bool isAdult = getBool(query, "isadult");
			if (url.Length == 0)
				throw new ServiceException("The feed address is empty.");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				if (state.getUser(userID) == null)
					throw new ServiceException("The user " + userID + " does not exist.");
				ServerChannel channel = state.getChannelByUrl(url);
				if (channel == null)
					channel = state.createChannel(name.Length > 0 ? name : url, url, userID, nbItems, !isPublic, isAdult);
				state.subscribe(userID, channel.id, nbItems);
				state.save();
				return channel.id.ToString();
			}
		}

		/// <summary>
		/// Line 0 the feed's title, line 1 its item count; a feed that can't be read has none.
		/// </summary>
		private static string feedInfo(Hashtable query)
		{
			try
			{
				FeedContent feed = FeedFetcher.fetch(getString(query, "url").Trim());
				return feed.title.Replace("\r", " ").Replace("\n", " ").Trim() + "\r\n" + feed.items.Count;
			}
			catch (ServiceException)
			{
				return "\r\n0";
			}
		}

		/// <summary>
		/// One subscribed channel id per line.
		/// </summary>
		private static string channelList(Hashtable query)
		{
			int userID = getInt(query, "userid");
			StringBuilder sb = new StringBuilder();
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				foreach (ServerSubscription subscription in state.getSubscriptions(userID))
					sb.Append(subscription.channelID).Append("\r\n");
			}
			return sb.ToString();
		}

		private static string addChannelToFolder(Hashtable query)
		{
			int channelID = getInt(query, "channelid");
			int folderID = getInt(query, "folderid");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerFolder folder = state.getFolder(folderID);
				if (folder == null)
					throw new ServiceException("The folder " + folderID + " does not exist.");
				if (state.getChannel(channelID) == null)
					throw new ServiceException("The channel " + channelID + " does not exist.");
				if (!folder.channels.Contains(channelID))
					folder.channels.Add(channelID);
				state.save();
			}
			return "OK";
		}

		#endregion

		#region Directory lists

		/// <summary>
		/// The published public channels, without the adult ones unless adult=true.
		/// </summary>
		private static ArrayList getListedChannels(Hashtable query)
		{
			bool adult = query.Contains("adult") && getBool(query, "adult");
			ArrayList result = new ArrayList();
			foreach (ServerChannel channel in ServerState.getInstance().getChannels())
				if (channel.isPublished && !channel.isPrivate && (adult || !channel.isAdult))
					result.Add(channel);
			return result;
		}

		/// <summary>
		/// Newest first.
		/// </summary>
		private static ArrayList latest(Hashtable query)
		{
			lock (ServerState.getInstance())
			{
				ArrayList channels = getListedChannels(query);
				channels.Sort(new NewestFirst());
				return channels;
			}
		}

		/// <summary>
		/// The paid channels.
		/// </summary>
		private static ArrayList premium(Hashtable query)
		{
			lock (ServerState.getInstance())
			{
				ArrayList result = new ArrayList();
				foreach (ServerChannel channel in getListedChannels(query))
					if (!channel.isFree)
						result.Add(channel);
				return result;
			}
		}

		/// <summary>
		/// The channels whose name holds the keyword, in any case.
		/// </summary>
		private static ArrayList search(Hashtable query)
		{
			string keyword = getString(query, "keyword").Trim().ToLower();
			lock (ServerState.getInstance())
			{
				ArrayList result = new ArrayList();
				foreach (ServerChannel channel in getListedChannels(query))
					if (channel.name.ToLower().IndexOf(keyword) != -1)
						result.Add(channel);
				return result;
			}
		}

		/// <summary>
		/// Most subscribers first.
		/// </summary>
		private static ArrayList mostPopular(Hashtable query)
		{
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ArrayList channels = getListedChannels(query);
				Hashtable counts = new Hashtable();
				foreach (ServerChannel channel in channels)
					counts[channel.id] = state.getSubscriberCount(channel.id);
				channels.Sort(new MostSubscribersFirst(counts));
				return channels;
			}
		}

		/// <summary>
		/// Every listed channel: the request names no user, and the first-use wizard shows the
		/// user's own channels in this list already checked.
		/// </summary>
		private static ArrayList proposed(Hashtable query)
		{
			lock (ServerState.getInstance())
			{
				return getListedChannels(query);
			}
		}

		/// <summary>
		/// An RSS 2.0 list: one item per channel, titled with its name and linked by an address
		/// that ends with its id.
		/// </summary>
		private static void sendList(HttpListenerContext context, string title, string linkPath, ArrayList channels)
		{
			string baseUrl = ServerSettings.getInstance().getBaseUrl();
			MemoryStream stream = new MemoryStream();
			XmlTextWriter w = new XmlTextWriter(stream, new UTF8Encoding(false));
			w.WriteStartDocument();
			w.WriteStartElement("rss");
			w.WriteAttributeString("version", "2.0");
			w.WriteStartElement("channel");
			w.WriteElementString("title", title);
			w.WriteElementString("link", baseUrl + "/");
			w.WriteElementString("description", title);
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				foreach (ServerChannel channel in channels)
				{
					w.WriteStartElement("item");
					w.WriteElementString("title", channel.name);
					w.WriteElementString("link", baseUrl + linkPath + channel.id);
					w.WriteElementString("description", state.getSubscriberCount(channel.id) + " subscribers");
					w.WriteEndElement();
				}
			}
			w.WriteEndElement();
			w.WriteEndElement();
			w.WriteEndDocument();
			w.Flush();
			send(context, 200, "text/xml; charset=utf-8", stream.ToArray());
		}

		private class NewestFirst : IComparer
		{
			public int Compare(object x, object y)
			{
				ServerChannel a = (ServerChannel)x;
				ServerChannel b = (ServerChannel)y;
				if (a.created != b.created)
					return b.created.CompareTo(a.created);
				return b.id.CompareTo(a.id);
			}
		}

		private class MostSubscribersFirst : IComparer
		{
			private Hashtable counts;

			public MostSubscribersFirst(Hashtable counts)
			{
				this.counts = counts;
			}

			public int Compare(object x, object y)
			{
				ServerChannel a = (ServerChannel)x;
				ServerChannel b = (ServerChannel)y;
				int countA = (int)counts[a.id];
				int countB = (int)counts[b.id];
				if (countA != countB)
					return countB.CompareTo(countA);
				return a.id.CompareTo(b.id);
			}
		}

		#endregion

		#region Files

		/// <summary>
		/// /update/... from the update folder, anything else from the static folder.
		/// </summary>
		private static void sendFile(HttpListenerContext context)
		{
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
			string root = ServerSettings.getInstance().getStaticFolder();
			if (path.ToLower().StartsWith("/update/") && ServerSettings.getInstance().getUpdateFolder() != null)
			{
				root = ServerSettings.getInstance().getUpdateFolder();
				path = path.Substring("/update".Length);
			}
			string file = null;
			if (root != null)
			{
				string[] parts = path.Split('/');
				file = root;
				foreach (string part in parts)
				{
					if (part == "..")
					{
						file = null;
						break;
					}
					if (part.Length > 0 && part != ".")
						file = Path.Combine(file, part);
				}
			}
			if (file == null || !File.Exists(file))
			{
				send(context, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Not found"));
				return;
			}

			HttpListenerResponse response = context.Response;
			response.StatusCode = 200;
			response.ContentType = getContentType(file);
			FileStream input = File.OpenRead(file);
			try
			{
				response.ContentLength64 = input.Length;
				byte[] buffer = new byte[65536];
				int read;
				while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
					response.OutputStream.Write(buffer, 0, read);
			}
			finally
			{
				input.Close();
				response.OutputStream.Close();
			}
		}

		private static string getContentType(string file)
		{
			switch (Path.GetExtension(file).ToLower())
			{
				case ".xml":
				case ".rss":
				case ".opml": return "text/xml; charset=utf-8";
				case ".htm":
				case ".html": return "text/html; charset=utf-8";
				case ".txt": return "text/plain; charset=utf-8";
				case ".png": return "image/png";
				case ".gif": return "image/gif";
				case ".jpg":
				case ".jpeg": return "image/jpeg";
				case ".bmp": return "image/bmp";
				case ".mp3": return "audio/mpeg";
				case ".wav": return "audio/wav";
				case ".wma": return "audio/x-ms-wma";
				case ".mp4": return "video/mp4";
				case ".wmv": return "video/x-ms-wmv";
				default: return "application/octet-stream";
			}
		}

		#endregion

		#region Answers and parameters

		public static void send(HttpListenerContext context, int status, string contentType, byte[] body)
		{
			send(context, status, null, contentType, body);
		}

		/// <summary>
		/// A null description keeps the standard text of the status.
		/// </summary>
		private static void send(HttpListenerContext context, int status, string description, string contentType, byte[] body)
		{
			HttpListenerResponse response = context.Response;
			response.StatusCode = status;
			if (description != null)
				response.StatusDescription = description;
			response.ContentType = contentType;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.OutputStream.Close();
		}

		private static void sendText(HttpListenerContext context, string text)
		{
			send(context, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
		}

		/// <summary>
		/// The reason goes in the status text too, where the client's error message shows it.
		/// </summary>
		private static void sendError(HttpListenerContext context, string message)
		{
			send(context, 500, message.Replace("\r", " ").Replace("\n", " "), "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(message));
		}

		/// <summary>
		/// The query's values by lower-case name.
		/// </summary>
		private static Hashtable parseQuery(string query)
		{
			Hashtable result = new Hashtable();
			if (query.StartsWith("?"))
				query = query.Substring(1);
			foreach (string pair in query.Split('&'))
			{
				if (pair.Length == 0)
					continue;
				int equals = pair.IndexOf('=');
				string name = equals == -1 ? pair : pair.Substring(0, equals);
				string value = equals == -1 ? "" : pair.Substring(equals + 1);
				result[System.Web.HttpUtility.UrlDecode(name, Encoding.UTF8).ToLower()] = System.Web.HttpUtility.UrlDecode(value, Encoding.UTF8);
			}
			return result;
		}

		private static string getString(Hashtable query, string name)
		{
			if (!query.Contains(name))
				throw new ServiceException("The parameter " + name + " is missing.");
			return (string)query[name];
		}

		private static int getInt(Hashtable query, string name)
		{
			try
			{
				return int.Parse(getString(query, name).Trim());
			}
			catch (FormatException)
			{
				throw new ServiceException("The parameter " + name + " is not a number.");
			}
		}

		private static bool getBool(Hashtable query, string name)
		{
			try
			{
				return bool.Parse(getString(query, name).Trim());
			}
			catch (FormatException)
			{
				throw new ServiceException("The parameter " + name + " is not true or false.");
			}
		}

		#endregion
	}
}
