// Stand-in for the Evvaro web services: the subscription service
// (/subscriptionservice/service.asmx, namespace http://tempuri.org/). It describes channels with
// their terms: a free channel has no end date (DateTime.MaxValue); a paid channel is never paid
// for here, so its date is DateTime.MinValue, which the client reads as expired.
using System;

namespace EvvaroServer
{
	public class SubscriptionService : SoapService
	{
		public SubscriptionService() : base("http://tempuri.org/")
		{
		}

		public override void call(string operation, SoapRequest request, SoapReply reply)
		{
			switch (operation)
			{
				case "getChannelWithOffer": getChannelWithOffer(request, reply); break;
				case "getSubscriptionWithOffers": getSubscriptionWithOffers(request, reply); break;
				default: throw unknownOperation(operation);
			}
		}

		private void getChannelWithOffer(SoapRequest request, SoapReply reply)
		{
			int channelID = request.getInt("channelID");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ServerChannel channel = state.getChannel(channelID);
				if (channel == null)
					throw new ServiceException("The channel " + channelID + " does not exist.");
				reply.startElement("getChannelWithOfferResult");
				writeChannel(reply, channel, channel.nbItems);
				reply.endElement();
			}
		}

		private void getSubscriptionWithOffers(SoapRequest request, SoapReply reply)
		{
			int userID = request.getInt("userID");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				reply.startElement("getSubscriptionWithOffersResult");
				foreach (ServerSubscription subscription in state.getSubscriptions(userID))
				{
					ServerChannel channel = state.getChannel(subscription.channelID);
					if (channel == null)
						continue;
					reply.startElement("SubscribedChannelWithOffers");
					writeChannel(reply, channel, subscription.nbItems);
					reply.endElement();
				}
				reply.endElement();
			}
		}

		/// <summary>
		/// The members of SubscribedChannelWithOffers; offers is always written, empty for a free
		/// channel.
		/// </summary>
		private static void writeChannel(SoapReply reply, ServerChannel channel, int nbItems)
		{
			reply.startElement("offers");
			foreach (ServerOffer offer in channel.offers)
			{
				reply.startElement("ChannelOffer");
				reply.writeString("name", offer.name);
				reply.writeDouble("price", offer.price);
				reply.writeInt("offerID", offer.id);
				reply.endElement();
			}
			reply.endElement();
			reply.writeInt("refreshIntervalInMinutes", channel.refreshInterval);
			reply.writeBool("isAdult", channel.isAdult);
			reply.writeInt("id", channel.id);
			reply.writeString("name", channel.name);
			reply.writeInt("nbItems", nbItems);
			reply.writeBool("isFree", channel.isFree);
			reply.writeDate("expirationDate", channel.isFree ? DateTime.MaxValue : DateTime.MinValue);
		}
	}
}
