// Stand-in for the Evvaro web services: fetching and reading the RSS feeds behind the channels.
// The feed is read over HTTP each time it is asked for; its items come back newest first, each
// with an id that stays the same from one fetch to the next and the images its description
// shows.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace EvvaroServer
{
	public class FeedImage
	{
		// absolute address of the image
		public string webUrl = "";
		// the text of the description that names it
		public string key = "";
	}

	public class FeedItem
	{
		public string title = "";
		public string pubDate = "";
		public string description = "";
		public string webLink = "";
		public string mediaLink = "";
		public string md5 = "";
		// FeedImage
		public ArrayList images = new ArrayList();
		public DateTime date = DateTime.MinValue;
	}

	public class FeedContent
	{
		public string title = "";
		public string description = "";
		public string imageUrl = "";
		// FeedItem, newest first
		public ArrayList items = new ArrayList();
	}

	public class FeedFetcher
	{
		private const string ContentNamespace = "http://purl.org/rss/1.0/modules/content/";
		private const string DublinCoreNamespace = "http://purl.org/dc/elements/1.1/";

		private static Regex imageSource = new Regex("<img\\b[^>]*?\\bsrc\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase);

		private FeedFetcher()
		{
		}

		/// <summary>
		/// GETs the address and gives the body; a failed request throws.
		/// </summary>
		public static byte[] download(string url)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "GET";
			request.UserAgent = "EvvaroServer";
			request.Timeout = 30000;
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			{
				Stream input = response.GetResponseStream();
				MemoryStream output = new MemoryStream();
				byte[] buffer = new byte[8192];
				int read;
				while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
					output.Write(buffer, 0, read);
				return output.ToArray();
			}
		}

		/// <summary>
		/// Reads the feed at the address. A feed that can't be fetched or read throws.
		/// </summary>
		public static FeedContent fetch(string url)
		{
			byte[] body;
			try
			{
				body = download(url);
			}
			catch (Exception e)
			{
				throw new ServiceException("The feed " + url + " could not be fetched: " + e.Message);
			}
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.Load(new MemoryStream(body));
			}
			catch (Exception e)
			{
				throw new ServiceException("The feed " + url + " is not XML: " + e.Message);
			}

			XmlElement channel = findFirst(doc.DocumentElement, "channel");
			if (channel == null)
				throw new ServiceException("The feed " + url + " has no channel.");

			FeedContent feed = new FeedContent();
			feed.title = childText(channel, "title", null);
			feed.description = childText(channel, "description", null);
			XmlElement image = findChild(channel, "image", null);
			if (image == null)
				image = findFirst(doc.DocumentElement, "image");
			if (image != null)
				feed.imageUrl = childText(image, "url", null);

			Uri baseUri = new Uri(url);
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("//*[local-name()='item']"))
				addByDate(feed.items, readItem((XmlElement)node, baseUri));
			return feed;
		}

		private static FeedItem readItem(XmlElement e, Uri baseUri)
		{
			FeedItem item = new FeedItem();
			item.title = childText(e, "title", null);
			item.webLink = childText(e, "link", null).Trim();
			string guid = childText(e, "guid", null).Trim();
			if (item.webLink.Length == 0)
			{
				XmlElement guidElement = findChild(e, "guid", null);
				if (guidElement != null && guidElement.GetAttribute("isPermaLink") != "false")
					item.webLink = guid;
			}

			string content = childText(e, "encoded", ContentNamespace);
			if (content.Length > 0)
				item.description = content;
			else
				item.description = childText(e, "description", null);

			item.pubDate = childText(e, "pubDate", null).Trim();
			if (item.pubDate.Length == 0)
				item.pubDate = childText(e, "date", DublinCoreNamespace).Trim();
			item.date = parseDate(item.pubDate);

			XmlElement enclosure = findChild(e, "enclosure", null);
			if (enclosure == null)
				enclosure = findChild(e, "content", "http://search.yahoo.com/mrss/");
			if (enclosure != null)
				item.mediaLink = enclosure.GetAttribute("url");

			// The id: the guid when there is one, else the link, else the text.
			string identity = guid;
			if (identity.Length == 0)
				identity = item.webLink;
			if (identity.Length == 0)
				identity = item.title + "\n" + item.description;
			item.md5 = md5(identity);

			Hashtable seen = new Hashtable();
			foreach (Match m in imageSource.Matches(item.description))
			{
				string key = m.Groups[1].Success ? m.Groups[1].Value : (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
				if (key.Length == 0 || seen.Contains(key) || key.ToLower().StartsWith("data:"))
					continue;
				seen.Add(key, key);
				try
				{
					FeedImage img = new FeedImage();
					img.webUrl = new Uri(baseUri, System.Web.HttpUtility.HtmlDecode(key)).AbsoluteUri;
					img.key = key;
					item.images.Add(img);
				}
				catch (UriFormatException)
				{
				}
			}
			return item;
		}

		/// <summary>
		/// Puts the item after every item at least as new, so that items of one date keep the feed's
		/// order and a feed without dates keeps its order.
		/// </summary>
		private static void addByDate(ArrayList items, FeedItem item)
		{
			int i = items.Count;
			while (i > 0 && ((FeedItem)items[i - 1]).date < item.date)
				i--;
			items.Insert(i, item);
		}

		private static DateTime parseDate(string text)
		{
			if (text.Length == 0)
				return DateTime.MinValue;
			try
			{
				return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
			}
			catch (FormatException)
			{
				return DateTime.MinValue;
			}
		}

		public static string md5(string text)
		{
			MD5 hasher = MD5.Create();
			byte[] hash = hasher.ComputeHash(Encoding.UTF8.GetBytes(text));
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
				sb.Append(hash[i].ToString("x2"));
			return sb.ToString();
		}

		private static XmlElement findFirst(XmlElement root, string localName)
		{
			XmlNodeList list = root.SelectNodes("//*[local-name()='" + localName + "']");
			if (list.Count == 0)
				return null;
			return (XmlElement)list[0];
		}

		/// <summary>
		/// The first child element of that name; a null namespace takes any element without a
		/// prefix.
		/// </summary>
		private static XmlElement findChild(XmlElement parent, string localName, string ns)
		{
			foreach (XmlNode node in parent.ChildNodes)
			{
				XmlElement e = node as XmlElement;
				if (e == null || e.LocalName != localName)
					continue;
				if (ns == null ? e.Prefix.Length == 0 : e.NamespaceURI == ns)
					return e;
			}
			return null;
		}

		private static string childText(XmlElement parent, string localName, string ns)
		{
			XmlElement e = findChild(parent, localName, ns);
			if (e == null)
				return "";
			return e.InnerText;
		}
	}
}
