// Stand-in for the Evvaro web services: the payment service (/PaymentWS/PaymentWS.asmx,
// namespace http://www.evvaro.example/). Nothing can be paid for here: every account has no
// balance and no paid subscription, no channel offers a trial, and a purchase or a trial is
// refused.
using System;

namespace EvvaroServer
{
	public class PaymentService : SoapService
	{
		public PaymentService() : base("http://www.evvaro.example/")
		{
		}

		public override void call(string operation, SoapRequest request, SoapReply reply)
		{
			switch (operation)
			{
				case "getUserNonExpiredSubscriptions":
					reply.startElement("getUserNonExpiredSubscriptionsResult");
					reply.endElement();
					break;
				case "getUserAccountUsableBalance":
					reply.writeDouble("getUserAccountUsableBalanceResult", 0);
					break;
				case "suscribeUserToOffer":
					suscribeUserToOffer(request);
					break;
				case "isChannelTrialAvailable":
					reply.writeBool("isChannelTrialAvailableResult", false);
					break;
				case "isCurrentlyInTrialMode":
					reply.writeBool("isCurrentlyInTrialModeResult", false);
					break;
				case "SetTrialBegin":
					throw new ServiceException("No trial is available for the channel " + request.getInt("channelID") + ".");
				case "GetChannelTrialOffers":
					reply.writeInt("GetChannelTrialOffersResult", 0);
					break;
				default:
					throw unknownOperation(operation);
			}
		}

		private void suscribeUserToOffer(SoapRequest request)
		{
			int offerID = request.getInt("offerID");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				if (state.getOffer(offerID) == null)
					throw new ServiceException("The offer " + offerID + " does not exist.");
			}
			throw new ServiceException("The account balance (0) does not allow buying the offer " + offerID + ".");
		}
	}
}
