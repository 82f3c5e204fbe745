// Stand-in for the Evvaro web services: the server's own settings, taken from its command line.
using System;
using System.IO;

namespace EvvaroServer
{
	public class ServerSettings
	{
		private static ServerSettings instance;

		private int port;
		private string dataFolder;
		private string staticFolder;
		private string version;
		private string updateFolder;

		private ServerSettings()
		{
		}

		public static ServerSettings getInstance()
		{
			return instance;
		}

		/// <summary>
		/// --port N --data FOLDER [--static FOLDER] [--version V] [--update FOLDER]; throws on a
		/// missing or unknown option.
		/// </summary>
		public static void parse(string[] args)
		{
			ServerSettings settings = new ServerSettings();
			for (int i = 0; i < args.Length; i++)
			{
				if (i + 1 >= args.Length)
					throw new ArgumentException("The option " + args[i] + " has no value.");
				string value = args[i + 1];
				switch (args[i])
				{
					case "--port": settings.port = int.Parse(value); break;
					case "--data": settings.dataFolder = Path.GetFullPath(value); break;
					case "--static": settings.staticFolder = Path.GetFullPath(value); break;
					case "--version": settings.version = value; break;
					case "--update": settings.updateFolder = Path.GetFullPath(value); break;
					default: throw new ArgumentException("Unknown option " + args[i] + ".");
				}
				i++;
			}
			if (settings.port <= 0)
				throw new ArgumentException("--port is required.");
			if (settings.dataFolder == null)
				throw new ArgumentException("--data is required.");
			instance = settings;
		}

		public int getPort()
		{
			return port;
		}

		public string getBaseUrl()
		{
			return "http://127.0.0.1:" + port;
		}

		public string getDataFolder()
		{
			return dataFolder;
		}

		/// <summary>
		/// null when none was given.
		/// </summary>
		public string getStaticFolder()
		{
			return staticFolder;
		}

		/// <summary>
		/// null when none was given.
		/// </summary>
		public string getVersion()
		{
			return version;
		}

		/// <summary>
		/// null when none was given.
		/// </summary>
		public string getUpdateFolder()
		{
			return updateFolder;
		}
	}
}
