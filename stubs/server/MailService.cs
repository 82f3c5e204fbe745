// Stand-in for the Evvaro web services: the mail service (/mailws/service.asmx, namespace
// EvvaRoWS). No mail leaves this machine: sendItemEmail writes the message to the message log.
using System;

namespace EvvaroServer
{
	public class MailService : SoapService
	{
		public MailService() : base("EvvaRoWS")
		{
		}

		public override void call(string operation, SoapRequest request, SoapReply reply)
		{
			switch (operation)
			{
				case "sendItemEmail": sendItemEmail(request); break;
				default: throw unknownOperation(operation);
			}
		}

		private void sendItemEmail(SoapRequest request)
		{
			MessageLog.getInstance().write("sendItemEmail", new string[] {
				"subject", request.getString("subject"),
				"userName", request.getString("userName"),
				"userID", request.getInt("userID").ToString(),
				"fromEmail", request.getString("fromEmail"),
				"channelID", request.getInt("channelID").ToString(),
				"link", request.getString("link"),
				"stream", request.getString("stream"),
				"comment", request.getString("comment"),
				"email", request.getString("email"),
				"TextWithHTML", request.getString("TextWithHTML")});
		}
	}
}
