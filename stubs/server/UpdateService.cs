// Stand-in for the Evvaro web services: the update service (/TorteToService/Service.asmx,
// namespace http://www.evvaro.example/TorteToService). It publishes the version and the files
// given on the server's command line (--version, --update); the files are served under
// /update/. The same version and files answer every release type and platform.
using System;
using System.Collections;
using System.IO;

namespace EvvaroServer
{
	public class UpdateService : SoapService
	{
		public UpdateService() : base("http://www.evvaro.example/TorteToService")
		{
		}

		public override void call(string operation, SoapRequest request, SoapReply reply)
		{
			switch (operation)
			{
				case "getLatestVersionName": getLatestVersionName(reply); break;
				case "getUrl": getUrl(reply); break;
				case "getFilesToDownload": getFilesToDownload(reply); break;
				default: throw unknownOperation(operation);
			}
		}

		private void getLatestVersionName(SoapReply reply)
		{
			string version = ServerSettings.getInstance().getVersion();
			if (version == null)
				throw new ServiceException("No version is published on this server.");
			reply.writeString("getLatestVersionNameResult", version);
		}

		private void getUrl(SoapReply reply)
		{
			getUpdateFolder();
			reply.writeString("getUrlResult", ServerSettings.getInstance().getBaseUrl() + "/update");
		}

		/// <summary>
		/// The files of the update folder and its subfolders, named from that folder with "/".
		/// </summary>
		private void getFilesToDownload(SoapReply reply)
		{
			string folder = getUpdateFolder();
			ArrayList files = new ArrayList();
			listFiles(folder, "", files);
			files.Sort();
			reply.startElement("getFilesToDownloadResult");
			foreach (string file in files)
				reply.writeAnyTypeString(file);
			reply.endElement();
		}

		private static string getUpdateFolder()
		{
			string folder = ServerSettings.getInstance().getUpdateFolder();
			if (folder == null || !Directory.Exists(folder))
				throw new ServiceException("No update files are published on this server.");
			return folder;
		}

		private static void listFiles(string folder, string prefix, ArrayList files)
		{
			foreach (string file in Directory.GetFiles(folder))
				files.Add(prefix + Path.GetFileName(file));
			foreach (string sub in Directory.GetDirectories(folder))
				listFiles(sub, prefix + Path.GetFileName(sub) + "/", files);
		}
	}
}
