// Stand-in for the Evvaro web services: the state the services keep (accounts, super channels,
// channels with their offers, subscriptions, folder trees and blog accounts), held in memory and
// written to an XML file after every change so that it lasts across restarts. A test may write
// the file before the server starts (for instance to add a paid channel or a blog account); any
// attribute left out takes its default.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace EvvaroServer
{
	public class ServerUser
	{
		public int id;
		public string username = "";
		public string password = "";
		public string firstName = "";
		public string lastName = "";
		public string email = "";
		public DateTime birth = DateTime.MinValue;
		public bool isMale = true;
		public string phone = "";
		public string device = "";
		public string street = "";
		public string city = "";
		public string state = "";
		public string country = "";
		public string zip = "";
		public DateTime registered = DateTime.MinValue;
	}

	public class ServerSuperChannel
	{
		public int id;
		public int authorID;
		public string name = "";
		public bool isPublished = true;
		public bool isPrivate = false;
		public string metadata = "";
	}

	public class ServerOffer
	{
		public int id;
		public string name = "";
		public double price;
	}

	public class ServerChannel
	{
		public int id;
		public string name = "";
		public string url = "";
		public int authorID;
		public int nbItems = 5;
		public int refreshInterval = 60;
		public bool isAdult = false;
		public bool isPublished = true;
		public bool isPrivate = false;
		public bool isFree = true;
		public string type = "Journal";
		public string metadata = "";
		public DateTime created = DateTime.MinValue;
		// ServerOffer
		public ArrayList offers = new ArrayList();
	}

	public class ServerSubscription
	{
		public int userID;
		public int channelID;
		public int nbItems;
	}

	public class ServerFolder
	{
		public int id;
		public int userID;
		// -1 for a folder at the top of the user's tree
		public int parentID = -1;
		public string name = "";
		// channel ids (int)
		public ArrayList channels = new ArrayList();
	}

	public class ServerBlogAccount
	{
		public string username = "";
		public string password = "";
		// blog names (string)
		public ArrayList blogs = new ArrayList();
	}

	/// <summary>
	/// The whole state. Callers lock the instance around each operation and call save() after a
	/// change.
	/// </summary>
	public class ServerState
	{
		private static ServerState instance;

		private string path;
		private ArrayList users = new ArrayList();
		private ArrayList superChannels = new ArrayList();
		private ArrayList channels = new ArrayList();
		private ArrayList subscriptions = new ArrayList();
		private ArrayList folders = new ArrayList();
		private ArrayList blogAccounts = new ArrayList();

		private ServerState(string path)
		{
			this.path = path;
		}

		public static ServerState getInstance()
		{
			return instance;
		}

		public static void load(string path)
		{
			ServerState state = new ServerState(path);
			if (File.Exists(path))
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(path);
				foreach (XmlNode node in doc.DocumentElement.ChildNodes)
				{
					XmlElement e = node as XmlElement;
					if (e == null)
						continue;
					switch (e.Name)
					{
						case "user": state.users.Add(readUser(e)); break;
						case "superChannel": state.superChannels.Add(readSuperChannel(e)); break;
						case "channel": state.channels.Add(readChannel(e)); break;
						case "subscription": state.subscriptions.Add(readSubscription(e)); break;
						case "folder": state.folders.Add(readFolder(e)); break;
						case "blogAccount": state.blogAccounts.Add(readBlogAccount(e)); break;
					}
				}
			}
			instance = state;
		}

		#region Users

		public ServerUser getUser(int userID)
		{
			foreach (ServerUser u in users)
				if (u.id == userID)
					return u;
			return null;
		}

		/// <summary>
		/// Usernames are compared without case, as the service's database did.
		/// </summary>
		public ServerUser getUserByName(string username)
		{
			foreach (ServerUser u in users)
				if (String.Compare(u.username, username, true, CultureInfo.InvariantCulture) == 0)
					return u;
			return null;
		}

		public void addUser(ServerUser user)
		{
			int max = 0;
			foreach (ServerUser u in users)
				if (u.id > max)
					max = u.id;
			user.id = max + 1;
			users.Add(user);
		}

		#endregion

		#region Super channels

		public ServerSuperChannel getSuperChannel(int superChannelID)
		{
			foreach (ServerSuperChannel s in superChannels)
				if (s.id == superChannelID)
					return s;
			return null;
		}

		/// <summary>
		/// The user's first super channel, or null.
		/// </summary>
		public ServerSuperChannel getSuperChannelOfUser(int userID)
		{
			foreach (ServerSuperChannel s in superChannels)
				if (s.authorID == userID)
					return s;
			return null;
		}

		public void addSuperChannel(ServerSuperChannel superChannel)
		{
			int max = 0;
			foreach (ServerSuperChannel s in superChannels)
				if (s.id > max)
					max = s.id;
			superChannel.id = max + 1;
			superChannels.Add(superChannel);
		}

		#endregion

		#region Channels

		public ArrayList getChannels()
		{
			return channels;
		}

		public ServerChannel getChannel(int channelID)
		{
			foreach (ServerChannel c in channels)
				if (c.id == channelID)
					return c;
			return null;
		}

		public ServerChannel getChannelByUrl(string url)
		{
			foreach (ServerChannel c in channels)
				if (String.Compare(c.url, url, true, CultureInfo.InvariantCulture) == 0)
					return c;
			return null;
		}

		public void addChannel(ServerChannel channel)
		{
			int max = 0;
			foreach (ServerChannel c in channels)
				if (c.id > max)
					max = c.id;
			channel.id = max + 1;
			channels.Add(channel);
		}

		/// <summary>
		/// A new free channel of that feed, made now.
		/// </summary>
		public ServerChannel createChannel(string name, string url, int authorID, int nbItems, bool isPrivate, bool isAdult)
		{
			ServerChannel channel = new ServerChannel();
			channel.name = name;
			channel.url = url;
			channel.authorID = authorID;
			channel.nbItems = nbItems;
			channel.isPrivate = isPrivate;
			channel.isAdult = isAdult;
			channel.created = DateTime.Now;
			addChannel(channel);
			return channel;
		}

		public ServerOffer getOffer(int offerID)
		{
			foreach (ServerChannel c in channels)
				foreach (ServerOffer o in c.offers)
					if (o.id == offerID)
						return o;
			return null;
		}

		#endregion

		#region Subscriptions

		public ServerSubscription getSubscription(int userID, int channelID)
		{
			foreach (ServerSubscription s in subscriptions)
				if (s.userID == userID && s.channelID == channelID)
					return s;
			return null;
		}

		/// <summary>
		/// The user's subscriptions in the order they were made.
		/// </summary>
		public ArrayList getSubscriptions(int userID)
		{
			ArrayList result = new ArrayList();
			foreach (ServerSubscription s in subscriptions)
				if (s.userID == userID)
					result.Add(s);
			return result;
		}

		public int getSubscriberCount(int channelID)
		{
			int count = 0;
			foreach (ServerSubscription s in subscriptions)
				if (s.channelID == channelID)
					count++;
			return count;
		}

		/// <summary>
		/// Subscribes the user to an existing channel; a second subscription to one channel is
		/// refused with the database's wording, which the client looks for.
		/// </summary>
		public void subscribe(int userID, int channelID, int nbItems)
		{
			if (getChannel(channelID) == null)
				throw new ServiceException("The channel " + channelID + " does not exist.");
			if (getSubscription(userID, channelID) != null)
				throw new ServiceException("Violation of PRIMARY KEY constraint: the user " + userID + " is already subscribed to the channel " + channelID + ".");
			ServerSubscription s = new ServerSubscription();
			s.userID = userID;
			s.channelID = channelID;
			s.nbItems = nbItems;
			subscriptions.Add(s);
		}

		public void removeSubscription(ServerSubscription subscription)
		{
			subscriptions.Remove(subscription);
		}

		#endregion

		#region Folders

		public ServerFolder getFolder(int folderID)
		{
			foreach (ServerFolder f in folders)
				if (f.id == folderID)
					return f;
			return null;
		}

		/// <summary>
		/// The user's folders directly under parentID (-1 for the top), in the order they were made.
		/// </summary>
		public ArrayList getFolders(int userID, int parentID)
		{
			ArrayList result = new ArrayList();
			foreach (ServerFolder f in folders)
				if (f.userID == userID && f.parentID == parentID)
					result.Add(f);
			return result;
		}

		public void addFolder(ServerFolder folder)
		{
			int max = 0;
			foreach (ServerFolder f in folders)
				if (f.id > max)
					max = f.id;
			folder.id = max + 1;
			folders.Add(folder);
		}

		/// <summary>
		/// Removes the folder and every folder below it.
		/// </summary>
		public void removeFolder(ServerFolder folder)
		{
			ArrayList children = getFolders(folder.userID, folder.id);
			foreach (ServerFolder child in children)
				removeFolder(child);
			folders.Remove(folder);
		}

		public bool isChannelInAFolder(int userID, int channelID)
		{
			foreach (ServerFolder f in folders)
				if (f.userID == userID && f.channels.Contains(channelID))
					return true;
			return false;
		}

		public void removeChannelFromFolders(int userID, int channelID)
		{
			foreach (ServerFolder f in folders)
				if (f.userID == userID)
					f.channels.Remove(channelID);
		}

		#endregion

		#region Blog accounts

		public ServerBlogAccount getBlogAccount(string username)
		{
			foreach (ServerBlogAccount b in blogAccounts)
				if (String.Compare(b.username, username, true, CultureInfo.InvariantCulture) == 0)
					return b;
			return null;
		}

		#endregion

		#region Saving

		/// <summary>
		/// Writes the state to a new file first and then puts it in place, so that a stop during
		/// the write leaves the previous file whole.
		/// </summary>
		public void save()
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlElement root = doc.CreateElement("evvaroServer");
			doc.AppendChild(root);
			foreach (ServerUser u in users)
			{
				XmlElement e = add(root, "user");
				e.SetAttribute("id", XmlConvert.ToString(u.id));
				e.SetAttribute("username", u.username);
				e.SetAttribute("password", u.password);
				e.SetAttribute("firstName", u.firstName);
				e.SetAttribute("lastName", u.lastName);
				e.SetAttribute("email", u.email);
				e.SetAttribute("birth", dateToString(u.birth));
				e.SetAttribute("isMale", XmlConvert.ToString(u.isMale));
				e.SetAttribute("phone", u.phone);
				e.SetAttribute("device", u.device);
				e.SetAttribute("street", u.street);
				e.SetAttribute("city", u.city);
				e.SetAttribute("state", u.state);
				e.SetAttribute("country", u.country);
				e.SetAttribute("zip", u.zip);
				e.SetAttribute("registered", dateToString(u.registered));
			}
			foreach (ServerSuperChannel s in superChannels)
			{
				XmlElement e = add(root, "superChannel");
				e.SetAttribute("id", XmlConvert.ToString(s.id));
				e.SetAttribute("authorID", XmlConvert.ToString(s.authorID));
				e.SetAttribute("name", s.name);
				e.SetAttribute("isPublished", XmlConvert.ToString(s.isPublished));
				e.SetAttribute("isPrivate", XmlConvert.ToString(s.isPrivate));
				e.SetAttribute("metadata", s.metadata);
			}
			foreach (ServerChannel c in channels)
			{
				XmlElement e = add(root, "channel");
				e.SetAttribute("id", XmlConvert.ToString(c.id));
				e.SetAttribute("name", c.name);
				e.SetAttribute("url", c.url);
				e.SetAttribute("authorID", XmlConvert.ToString(c.authorID));
				e.SetAttribute("nbItems", XmlConvert.ToString(c.nbItems));
				e.SetAttribute("refreshInterval", XmlConvert.ToString(c.refreshInterval));
				e.SetAttribute("isAdult", XmlConvert.ToString(c.isAdult));
				e.SetAttribute("isPublished", XmlConvert.ToString(c.isPublished));
				e.SetAttribute("isPrivate", XmlConvert.ToString(c.isPrivate));
				e.SetAttribute("isFree", XmlConvert.ToString(c.isFree));
				e.SetAttribute("type", c.type);
				e.SetAttribute("metadata", c.metadata);
				e.SetAttribute("created", dateToString(c.created));
				foreach (ServerOffer o in c.offers)
				{
					XmlElement oe = add(e, "offer");
					oe.SetAttribute("id", XmlConvert.ToString(o.id));
					oe.SetAttribute("name", o.name);
					oe.SetAttribute("price", XmlConvert.ToString(o.price));
				}
			}
			foreach (ServerSubscription s in subscriptions)
			{
				XmlElement e = add(root, "subscription");
				e.SetAttribute("userID", XmlConvert.ToString(s.userID));
				e.SetAttribute("channelID", XmlConvert.ToString(s.channelID));
				e.SetAttribute("nbItems", XmlConvert.ToString(s.nbItems));
			}
			foreach (ServerFolder f in folders)
			{
				XmlElement e = add(root, "folder");
				e.SetAttribute("id", XmlConvert.ToString(f.id));
				e.SetAttribute("userID", XmlConvert.ToString(f.userID));
				e.SetAttribute("parentID", XmlConvert.ToString(f.parentID));
				e.SetAttribute("name", f.name);
				string ids = "";
				foreach (int channelID in f.channels)
					ids += (ids.Length > 0 ? " " : "") + XmlConvert.ToString(channelID);
				e.SetAttribute("channels", ids);
			}
			foreach (ServerBlogAccount b in blogAccounts)
			{
				XmlElement e = add(root, "blogAccount");
				e.SetAttribute("username", b.username);
				e.SetAttribute("password", b.password);
				foreach (string blog in b.blogs)
					add(e, "blog").SetAttribute("name", blog);
			}

			string newPath = path + ".new";
			XmlTextWriter w = new XmlTextWriter(newPath, new UTF8Encoding(false));
			w.Formatting = Formatting.Indented;
			doc.Save(w);
			w.Close();
			if (File.Exists(path))
				File.Delete(path);
			File.Move(newPath, path);
		}

		private static XmlElement add(XmlElement parent, string name)
		{
			XmlElement e = parent.OwnerDocument.CreateElement(name);
			parent.AppendChild(e);
			return e;
		}

		#endregion

		#region Reading

		private static ServerUser readUser(XmlElement e)
		{
			ServerUser u = new ServerUser();
			u.id = getInt(e, "id", 0);
			u.username = getString(e, "username", "");
			u.password = getString(e, "password", "");
			u.firstName = getString(e, "firstName", "");
			u.lastName = getString(e, "lastName", "");
			u.email = getString(e, "email", "");
			u.birth = getDate(e, "birth");
			u.isMale = getBool(e, "isMale", true);
			u.phone = getString(e, "phone", "");
			u.device = getString(e, "device", "");
			u.street = getString(e, "street", "");
			u.city = getString(e, "city", "");
			u.state = getString(e, "state", "");
			u.country = getString(e, "country", "");
			u.zip = getString(e, "zip", "");
			u.registered = getDate(e, "registered");
			return u;
		}

		private static ServerSuperChannel readSuperChannel(XmlElement e)
		{
			ServerSuperChannel s = new ServerSuperChannel();
			s.id = getInt(e, "id", 0);
			s.authorID = getInt(e, "authorID", 0);
			s.name = getString(e, "name", "");
			s.isPublished = getBool(e, "isPublished", true);
			s.isPrivate = getBool(e, "isPrivate", false);
			s.metadata = getString(e, "metadata", "");
			return s;
		}

		private static ServerChannel readChannel(XmlElement e)
		{
			ServerChannel c = new ServerChannel();
			c.id = getInt(e, "id", 0);
			c.name = getString(e, "name", "");
			c.url = getString(e, "url", "");
			c.authorID = getInt(e, "authorID", 0);
			c.nbItems = getInt(e, "nbItems", 5);
			c.refreshInterval = getInt(e, "refreshInterval", 60);
			c.isAdult = getBool(e, "isAdult", false);
			c.isPublished = getBool(e, "isPublished", true);
			c.isPrivate = getBool(e, "isPrivate", false);
			c.isFree = getBool(e, "isFree", true);
			c.type = getString(e, "type", "Journal");
			c.metadata = getString(e, "metadata", "");
			c.created = getDate(e, "created");
			foreach (XmlNode node in e.ChildNodes)
			{
				XmlElement oe = node as XmlElement;
				if (oe == null || oe.Name != "offer")
					continue;
				ServerOffer o = new ServerOffer();
				o.id = getInt(oe, "id", 0);
				o.name = getString(oe, "name", "");
				o.price = XmlConvert.ToDouble(getString(oe, "price", "0"));
				c.offers.Add(o);
			}
			return c;
		}

		private static ServerSubscription readSubscription(XmlElement e)
		{
			ServerSubscription s = new ServerSubscription();
			s.userID = getInt(e, "userID", 0);
			s.channelID = getInt(e, "channelID", 0);
			s.nbItems = getInt(e, "nbItems", 5);
			return s;
		}

		private static ServerFolder readFolder(XmlElement e)
		{
			ServerFolder f = new ServerFolder();
			f.id = getInt(e, "id", 0);
			f.userID = getInt(e, "userID", 0);
			f.parentID = getInt(e, "parentID", -1);
			f.name = getString(e, "name", "");
			string[] ids = getString(e, "channels", "").Split(' ');
			foreach (string id in ids)
				if (id.Length > 0)
					f.channels.Add(XmlConvert.ToInt32(id));
			return f;
		}

		private static ServerBlogAccount readBlogAccount(XmlElement e)
		{
			ServerBlogAccount b = new ServerBlogAccount();
			b.username = getString(e, "username", "");
			b.password = getString(e, "password", "");
			foreach (XmlNode node in e.ChildNodes)
			{
				XmlElement be = node as XmlElement;
				if (be != null && be.Name == "blog")
					b.blogs.Add(getString(be, "name", ""));
			}
			return b;
		}

		private static string getString(XmlElement e, string name, string defaultValue)
		{
			if (!e.HasAttribute(name))
				return defaultValue;
			return e.GetAttribute(name);
		}

		private static int getInt(XmlElement e, string name, int defaultValue)
		{
			if (!e.HasAttribute(name))
				return defaultValue;
			return XmlConvert.ToInt32(e.GetAttribute(name));
		}

		private static bool getBool(XmlElement e, string name, bool defaultValue)
		{
			if (!e.HasAttribute(name))
				return defaultValue;
			return XmlConvert.ToBoolean(e.GetAttribute(name));
		}

		private static DateTime getDate(XmlElement e, string name)
		{
			if (!e.HasAttribute(name))
				return DateTime.MinValue;
			return XmlConvert.ToDateTime(e.GetAttribute(name), XmlDateTimeSerializationMode.RoundtripKind);
		}

		private static string dateToString(DateTime date)
		{
			return XmlConvert.ToString(date, XmlDateTimeSerializationMode.RoundtripKind);
		}

		#endregion
	}
}
