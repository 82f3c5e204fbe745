// Stand-in for the Evvaro web services: a small HTTP server on 127.0.0.1 that answers the SOAP
// services and the pages the client calls, from state it keeps in its data folder.
//
//   mono EvvaroServer.exe --port 8080 --data FOLDER [--static FOLDER] [--version 2.2.0] [--update FOLDER]
//
// The client names several hosts; pointed at this server, each address keeps its path, so paths
// are matched without case and the host is ignored. Once ready it prints
// "listening on http://127.0.0.1:PORT/".
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace EvvaroServer
{
	public class Program
	{
		public static int Main(string[] args)
		{
			try
			{
				ServerSettings.parse(args);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine("usage: EvvaroServer.exe --port N --data FOLDER [--static FOLDER] [--version V] [--update FOLDER]");
				return 2;
			}
			ServerSettings settings = ServerSettings.getInstance();
			Directory.CreateDirectory(settings.getDataFolder());
			ServerState.load(Path.Combine(settings.getDataFolder(), "state.xml"));
			MessageLog.open(Path.Combine(settings.getDataFolder(), "messages.log"));

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(settings.getBaseUrl() + "/");
			listener.Start();
			Console.WriteLine("listening on " + settings.getBaseUrl() + "/");
			Console.Out.Flush();

			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				Thread thread = new Thread(new ThreadStart(new RequestWorker(context).run));
				thread.IsBackground = true;
				thread.Start();
			}
		}
	}

	/// <summary>
	/// Answers one request on its own thread, so that a call that fetches a feed from this same
	/// server does not wait on itself.
	/// </summary>
	public class RequestWorker
	{
		private HttpListenerContext context;

		public RequestWorker(HttpListenerContext context)
		{
			this.context = context;
		}

		public void run()
		{
			try
			{
				string method = context.Request.HttpMethod;
				if (method == "POST")
					answerSoap();
				else if (method == "GET")
					Pages.handle(context);
				else
					Pages.send(context, 405, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Method not allowed"));
			}
			catch (Exception e)
			{
				Console.WriteLine("Error answering " + context.Request.Url + ": " + e.ToString());
				try
				{
					context.Response.Abort();
				}
				catch (Exception)
				{
				}
			}
		}

		private static SoapService getService(string path)
		{
			switch (path.ToLower())
			{
				case "/channelservice/service.asmx": return new ChannelService();
				case "/mailws/service.asmx": return new MailService();
				case "/subscriptionservice/service.asmx": return new SubscriptionService();
				case "/tortetoservice/service.asmx": return new UpdateService();
				case "/evvarows/service.asmx": return new EvvaroService();
				case "/folderservice/service.asmx": return new FolderService();
				case "/paymentws/paymentws.asmx": return new PaymentService();
				default: return null;
			}
		}

		private void answerSoap()
		{
			SoapService service = getService(context.Request.Url.AbsolutePath);
			if (service == null)
			{
				Pages.send(context, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Not found"));
				return;
			}

			XmlElement operation = null;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(context.Request.InputStream);
				XmlNodeList bodies = doc.GetElementsByTagName("Body", SoapReply.SoapNamespace);
				if (bodies.Count > 0)
					foreach (XmlNode node in bodies[0].ChildNodes)
						if (node is XmlElement)
						{
							operation = (XmlElement)node;
							break;
						}
			}
			catch (XmlException)
			{
			}
			if (operation == null)
			{
				Pages.send(context, 500, "text/xml; charset=utf-8", SoapReply.fault("The request is not a SOAP message."));
				return;
			}

			bool isFault;
			byte[] answer;
			if (operation.NamespaceURI != service.getNamespace())
			{
				isFault = true;
				answer = SoapReply.fault("Server did not recognize the value of HTTP Header SOAPAction: " + operation.NamespaceURI + operation.LocalName + ".");
			}
			else
				answer = SoapReply.answer(service, operation.LocalName, new SoapRequest(operation), out isFault);
			Pages.send(context, isFault ? 500 : 200, "text/xml; charset=utf-8", answer);
		}
	}
}
