// Stand-in for the Evvaro web services: the main service (/EvvaroWS/Service.asmx, namespace
// http://tempuri.org/): accounts and profiles, super channels, subscriptions, channel settings,
// OPML import and blog posting. Accounts are plain: a name and a password that GetUserID checks.
// Blog accounts are the ones the state file holds (blogAccount elements); a post is written to
// the message log.
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace EvvaroServer
{
	public class EvvaroService : SoapService
	{
		public EvvaroService() : base("http://tempuri.org/")
		{
		}

		public override void call(string operation, SoapRequest request, SoapReply reply)
		{
			switch (operation)
			{
				case "setNbOfItemsPerChanne": setNbOfItemsPerChanne(request); break;
				case "GetChannel": getChannel(request, reply); break;
				case "ModifyChannel": modifyChannel(request); break;
				case "ImportOPML": importOPML(request, reply); break;
				case "ImportOPMLFromURL": importOPMLFromURL(request, reply); break;
				case "AddUser": addUser(request); break;
				case "GetUserID": getUserID(request, reply); break;
				case "AddSuperChannel": addSuperChannel(request); break;
				case "getChannelID": getChannelID(request, reply); break;
				case "getSuperChannelId": getSuperChannelId(request, reply); break;
				case "SubscribeToChannel": subscribeToChannel(request); break;
				case "unbindChannelFromUserID": unbindChannelFromUserID(request); break;
				case "getBloggerBlogV2": getBloggerBlogV2(request, reply); break;
				case "postToBloggerV2": postToBloggerV2(request); break;
				case "isUserSubscribedToChannel": isUserSubscribedToChannel(request, reply); break;
				case "GetUserIDByUsername": getUserIDByUsername(request, reply); break;
				case "GetUserInfos": getUserInfos(request, reply); break;
				case "ModifyUserElieStyle": modifyUserElieStyle(request); break;
				default: throw unknownOperation(operation);
			}
		}

		#region Accounts

		private void addUser(SoapRequest request)
		{
			string username = request.getString("username");
			if (username.Length == 0)
				throw new ServiceException("The username is empty.");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				if (state.getUserByName(username) != null)
					throw new ServiceException("Login Informations already exist!");
				ServerUser user = new ServerUser();
				user.username = username;
				user.password = request.getString("password");
				user.firstName = request.getString("firstName");
				user.lastName = request.getString("lastName");
				user.email = request.getString("email");
				user.birth = request.getDate("birth");
				user.isMale = request.getBool("isMale");
				user.phone = request.getString("phone");
				user.device = request.getString("device");
				user.street = request.getString("street");
				user.city = request.getString("city");
				user.state = request.getString("state");
				user.country = request.getString("country");
				user.zip = request.getString("zip");
				user.registered = DateTime.Now;
				state.addUser(user);
				state.save();
			}
		}

		/// <summary>
		/// -1 for an unknown user or a wrong password.
		/// </summary>
		private void getUserID(SoapRequest request, SoapReply reply)
		{
			int id = -1;
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerUser user = state.getUserByName(request.getString("username"));
				if (user != null && user.password == request.getString("password"))
					id = user.id;
			}
			reply.writeInt("GetUserIDResult", id);
		}

		private void getUserIDByUsername(SoapRequest request, SoapReply reply)
		{
			int id = -1;
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerUser user = state.getUserByName(request.getString("username"));
				if (user != null)
					id = user.id;
			}
			reply.writeInt("GetUserIDByUsernameResult", id);
		}

		/// <summary>
		/// The account as User with its PersonalInfos (no Stats). The admin key is not checked.
		/// </summary>
		private void getUserInfos(SoapRequest request, SoapReply reply)
		{
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerUser user = getExistingUser(state, request.getInt("userID"));
				reply.startElement("GetUserInfosResult");
				reply.writeInt("UserID", user.id);
				reply.startElement("PersonalInfos");
				reply.writeString("Username", user.username);
				reply.writeString("Password", user.password);
				reply.writeString("FirstName", user.firstName);
				reply.writeString("LastName", user.lastName);
				reply.writeDate("BirthDate", user.birth);
				reply.writeInt("Age", getAge(user.birth));
				reply.writeString("Sex", user.isMale ? "Male" : "Female");
				reply.writeString("Street", user.street);
				reply.writeString("City", user.city);
				reply.writeString("State", user.state);
				reply.writeString("Country", user.country);
				reply.writeString("PostalCode", user.zip);
				reply.writeString("Email", user.email);
				reply.writeString("Device", user.device);
				reply.writeDate("RegistrationDate", user.registered);
				reply.writeBool("Active", true);
				reply.writeBool("Activated", true);
				reply.endElement();
				reply.endElement();
			}
		}

		private void modifyUserElieStyle(SoapRequest request)
		{
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerUser user = getExistingUser(state, request.getInt("userID"));
				user.password = request.getString("password");
				user.firstName = request.getString("firstName");
				user.lastName = request.getString("lastName");
				user.city = request.getString("city");
				user.country = request.getString("country");
				user.email = request.getString("email");
				user.birth = request.getDate("birth");
				user.isMale = request.getBool("isMale");
				state.save();
			}
		}

		private static int getAge(DateTime birth)
		{
			if (birth == DateTime.MinValue)
				return 0;
			DateTime today = DateTime.Today;
			int age = today.Year - birth.Year;
			if (today.Month < birth.Month || (today.Month == birth.Month && today.Day < birth.Day))
				age--;
			return age < 0 ? 0 : age;
		}

		private static ServerUser getExistingUser(ServerState state, int userID)
		{
			ServerUser user = state.getUser(userID);
			if (user == null)
				throw new ServiceException("The user " + userID + " does not exist.");
			return user;
		}

		#endregion

		#region Super channels and subscriptions

		private void addSuperChannel(SoapRequest request)
		{
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerUser user = getExistingUser(state, request.getInt("authorID"));
				ServerSuperChannel superChannel = new ServerSuperChannel();
				superChannel.authorID = user.id;
				superChannel.name = request.getString("name");
				superChannel.isPublished = request.getBool("isPublished");
				superChannel.isPrivate = request.getBool("isPrivate");
				superChannel.metadata = request.getString("metadata");
				state.addSuperChannel(superChannel);
				state.save();
			}
		}

		/// <summary>
		/// The user's super channel, -1 when the user has none.
		/// </summary>
		private void getSuperChannelId(SoapRequest request, SoapReply reply)
		{
			int id = -1;
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerSuperChannel superChannel = state.getSuperChannelOfUser(request.getInt("userID"));
				if (superChannel != null)
					id = superChannel.id;
			}
			reply.writeInt("getSuperChannelIdResult", id);
		}

		/// <summary>
		/// Subscribes the super channel's author; a second subscription to one channel is refused.
		/// </summary>
		private void subscribeToChannel(SoapRequest request)
		{
			int superChannelID = request.getInt("superChannelID");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerSuperChannel superChannel = state.getSuperChannel(superChannelID);
				if (superChannel == null)
					throw new ServiceException("The super channel " + superChannelID + " does not exist.");
				state.subscribe(superChannel.authorID, request.getInt("channelID"), request.getInt("nbItems"));
				state.save();
			}
		}

		/// <summary>
		/// Ends the subscription and takes the channel out of the user's folders.
		/// </summary>
		private void unbindChannelFromUserID(SoapRequest request)
		{
			int userID = request.getInt("userID");
			int channelID = request.getInt("channelID");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerSubscription subscription = state.getSubscription(userID, channelID);
				if (subscription != null)
					state.removeSubscription(subscription);
				state.removeChannelFromFolders(userID, channelID);
				state.save();
			}
		}

		private void isUserSubscribedToChannel(SoapRequest request, SoapReply reply)
		{
			bool subscribed;
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				subscribed = state.getSubscription(request.getInt("userID"), request.getInt("channelID")) != null;
			}
			reply.writeBool("isUserSubscribedToChannelResult", subscribed);
		}

		private void setNbOfItemsPerChanne(SoapRequest request)
		{
			int userID = request.getInt("userID");
			int channelID = request.getInt("channelID");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerSubscription subscription = state.getSubscription(userID, channelID);
				if (subscription == null)
					throw new ServiceException("The user " + userID + " is not subscribed to the channel " + channelID + ".");
				subscription.nbItems = request.getInt("nbItems");
				state.save();
			}
		}

		#endregion

		#region Channels

		private void getChannel(SoapRequest request, SoapReply reply)
		{
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerChannel channel = getExistingChannel(state, request.getInt("channelID"));
				ServerUser author = state.getUser(channel.authorID);
				ServerSuperChannel superChannel = state.getSuperChannelOfUser(channel.authorID);
				reply.startElement("GetChannelResult");
				reply.writeInt("ID", channel.id);
				reply.writeInt("AuthorID", channel.authorID);
				reply.writeString("AuthorUsername", author != null ? author.username : "");
				reply.writeString("AuthorName", author != null ? (author.firstName + " " + author.lastName).Trim() : "");
				reply.writeString("Name", channel.name);
				reply.writeString("Type", channel.type);
				reply.writeBool("IsPublished", channel.isPublished);
				reply.writeBool("IsPrivate", channel.isPrivate);
				reply.writeString("Metadata", channel.metadata);
				reply.writeInt("RefreshInterval", channel.refreshInterval);
				reply.writeInt("position", 0);
				reply.writeDate("CreationDate", channel.created);
				reply.writeInt("superChannelID", superChannel != null ? superChannel.id : 0);
				reply.endElement();
			}
		}

		private void modifyChannel(SoapRequest request)
		{
			string type = request.getString("type");
			if (type != "Journal" && type != "Images")
				throw new ServiceException("Unknown channel type " + type + ".");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerChannel channel = getExistingChannel(state, request.getInt("channelID"));
				channel.name = request.getString("name");
				channel.type = type;
				channel.metadata = request.getString("metadata");
				channel.isPublished = request.getBool("isPublished");
				channel.isPrivate = request.getBool("isPrivate");
				channel.refreshInterval = request.getInt("refreshInterval");
				state.save();
			}
		}

		/// <summary>
		/// The channel of this feed address; one is made (named after the feed) when there is
		/// none yet.
		/// </summary>
		private void getChannelID(SoapRequest request, SoapReply reply)
		{
			string url = request.getString("url");
			if (url.Length == 0)
				throw new ServiceException("The feed address is empty.");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerChannel channel = state.getChannelByUrl(url);
				if (channel != null)
				{
					reply.writeInt("getChannelIDResult", channel.id);
					return;
				}
			}
			string name = url;
			try
			{
				string title = FeedFetcher.fetch(url).title.Trim();
				if (title.Length > 0)
					name = title;
			}
			catch (ServiceException)
			{
			}
			lock (state)
			{
				ServerChannel channel = state.getChannelByUrl(url);
				if (channel == null)
				{
					channel = state.createChannel(name, url, 0, 5, false, false);
					state.save();
				}
				reply.writeInt("getChannelIDResult", channel.id);
			}
		}

		private static ServerChannel getExistingChannel(ServerState state, int channelID)
		{
			ServerChannel channel = state.getChannel(channelID);
			if (channel == null)
				throw new ServiceException("The channel " + channelID + " does not exist.");
			return channel;
		}

		#endregion

		#region OPML

		private void importOPML(SoapRequest request, SoapReply reply)
		{
			XmlDocument opml = readOpml(new StringReader(request.getString("opml")));
			reply.writeInt("ImportOPMLResult", import(opml, request.getInt("userID")));
		}

		private void importOPMLFromURL(SoapRequest request, SoapReply reply)
		{
			string url = request.getString("url");
			byte[] body;
			try
			{
				body = FeedFetcher.download(url);
			}
			catch (Exception e)
			{
				throw new ServiceException("The OPML file " + url + " could not be fetched: " + e.Message);
			}
			XmlDocument opml = readOpml(new StreamReader(new MemoryStream(body), true));
			reply.writeInt("ImportOPMLFromURLResult", import(opml, request.getInt("userID")));
		}

		private static XmlDocument readOpml(TextReader text)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.Load(text);
			}
			catch (Exception e)
			{
				throw new ServiceException("The OPML document could not be read: " + e.Message);
			}
			if (doc.DocumentElement.Name != "opml")
				throw new ServiceException("The document is not OPML.");
			return doc;
		}

		/// <summary>
		/// Subscribes the user to the channel of each outline's feed (xmlUrl, or url as this
		/// program's own export writes it), making the channels that don't exist yet. Gives the
		/// number of new subscriptions.
		/// </summary>
		private static int import(XmlDocument opml, int userID)
		{
			int count = 0;
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				getExistingUser(state, userID);
				foreach (XmlNode node in opml.SelectNodes("//outline"))
				{
					XmlElement outline = (XmlElement)node;
					string url = outline.GetAttribute("xmlUrl").Trim();
					if (url.Length == 0)
						url = outline.GetAttribute("url").Trim();
					if (url.Length == 0)
						continue;
					ServerChannel channel = state.getChannelByUrl(url);
					if (channel == null)
						channel = getPublishedChannel(state, url);
					if (channel == null)
					{
						string name = outline.GetAttribute("title");
						if (name.Length == 0)
							name = outline.GetAttribute("text");
						if (name.Length == 0)
							name = url;
						channel = state.createChannel(name, url, userID, 5, false, false);
					}
					if (state.getSubscription(userID, channel.id) == null)
					{
						state.subscribe(userID, channel.id, 5);
						count++;
					}
				}
				state.save();
			}
			return count;
		}

		/// <summary>
		/// The channel named by the address the service publishes a channel's feed at
		/// (.../c/ID/rss), which an exported OPML file lists.
		/// </summary>
		private static ServerChannel getPublishedChannel(ServerState state, string url)
		{
			try
			{
				string[] parts = new Uri(url).AbsolutePath.Split('/');
				if (parts.Length == 4 && parts[1] == "c" && parts[3].ToLower() == "rss")
					return state.getChannel(int.Parse(parts[2]));
			}
			catch (Exception)
			{
			}
			return null;
		}

		#endregion

		#region Blogs

		private void getBloggerBlogV2(SoapRequest request, SoapReply reply)
		{
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerBlogAccount account = getBlogAccount(state, request.getString("username"), request.getString("password"));
				reply.startElement("getBloggerBlogV2Result");
				foreach (string blog in account.blogs)
					reply.writeString("string", blog);
				reply.endElement();
			}
		}

		private void postToBloggerV2(SoapRequest request)
		{
			string blogTitle = request.getString("blogTitle");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerBlogAccount account = getBlogAccount(state, request.getString("username"), request.getString("password"));
				if (!account.blogs.Contains(blogTitle))
					throw new ServiceException("The blog " + blogTitle + " does not exist.");
			}
			MessageLog.getInstance().write("postToBloggerV2", new string[] {
				"username", request.getString("username"),
				"blogTitle", blogTitle,
				"authorEmail", request.getString("authorEmail"),
				"title", request.getString("title"),
				"content", request.getString("content")});
		}

		/// <summary>
		/// The blog host answers 401 to an unknown account or a wrong password.
		/// </summary>
		private static ServerBlogAccount getBlogAccount(ServerState state, string username, string password)
		{
			ServerBlogAccount account = state.getBlogAccount(username);
			if (account == null || account.password != password)
				throw new ServiceException("The remote server returned an error: (401) Unauthorized.");
			return account;
		}

		#endregion
	}
}
