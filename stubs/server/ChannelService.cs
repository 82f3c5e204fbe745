// Stand-in for the Evvaro web services: the channel service (/ChannelService/Service.asmx,
// namespace http://tempuri.org/). refreshChannelProcedure reads the channel's feed and gives its
// items; PostHotItem writes the shared item to the message log.
using System;

namespace EvvaroServer
{
	public class ChannelService : SoapService
	{
		public ChannelService() : base("http://tempuri.org/")
		{
		}

		public override void call(string operation, SoapRequest request, SoapReply reply)
		{
			switch (operation)
			{
				case "refreshChannelProcedure": refreshChannelProcedure(request, reply); break;
				case "PostHotItem": postHotItem(request); break;
				default: throw unknownOperation(operation);
			}
		}

		/// <summary>
		/// Any channel can be read, subscribed or not (a channel is looked at before it is
		/// subscribed). keepOnlineLink changes nothing here: image keys are always the addresses
		/// as the description writes them.
		/// </summary>
		private void refreshChannelProcedure(SoapRequest request, SoapReply reply)
		{
			int channelID = request.getInt("channelID");
			string url;
			string name;
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerChannel channel = state.getChannel(channelID);
				if (channel == null)
					throw new ServiceException("The channel " + channelID + " does not exist.");
				url = channel.url;
				name = channel.name;
			}

			FeedContent feed = FeedFetcher.fetch(url);

			reply.startElement("refreshChannelProcedureResult");
			reply.writeString("title", name.Length > 0 ? name : feed.title);
			reply.writeString("description", feed.description);
			reply.writeString("imageUrl", feed.imageUrl);
			reply.startElement("items");
			foreach (FeedItem item in feed.items)
			{
				reply.startElement("Item");
				reply.writeString("title", item.title);
				reply.writeString("pubDate", item.pubDate);
				reply.writeString("description", item.description);
				reply.writeString("mediaLink", item.mediaLink);
				reply.writeString("webLink", item.webLink);
				reply.writeString("md5", item.md5);
				reply.startElement("images");
				foreach (FeedImage image in item.images)
				{
					reply.startElement("Image");
					reply.writeString("webUrl", image.webUrl);
					reply.writeString("key", image.key);
					reply.endElement();
				}
				reply.endElement();
				reply.endElement();
			}
			reply.endElement();
			reply.endElement();
		}

		private void postHotItem(SoapRequest request)
		{
			MessageLog.getInstance().write("PostHotItem", new string[] {
				"userID", request.getInt("userID").ToString(),
				"username", request.getString("username"),
				"channelID", request.getInt("channelID").ToString(),
				"itemTitle", request.getString("itemTitle"),
				"itemLink", request.getString("itemLink"),
				"podcastLink", request.getString("podcastLink"),
				"ItemMD5", request.getString("ItemMD5"),
				"itemHTML", request.getString("itemHTML")});
		}
	}
}
