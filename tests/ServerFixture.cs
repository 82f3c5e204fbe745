using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace EvvaroTests
{
	/// <summary>
	/// Starts the stand-in server (EvvaroServer.exe, beside the tests) on the port the tests'
	/// App.config names, with its state, static files and update folder in a new temporary
	/// folder, and removes the program's own data files left by an earlier run. Every test class
	/// is in its collection, so that this happens before any test.
	/// </summary>
	public class ServerFixture : IDisposable
	{
		public const int Port = 18431;
		public string DataFolder;
		public string StaticFolder;
		public string UpdateFolder;
		public string ProgramFolder;
		private Process server;

		public ServerFixture()
		{
			// Under Mono, a test domain's settings (EvvaroTests.dll.config) are only read once its
			// setup has been asked for.
			if (AppDomain.CurrentDomain.SetupInformation.ConfigurationFile == null)
				throw new Exception("The tests' configuration file is missing.");
			ProgramFolder = Path.GetDirectoryName(typeof(ServerFixture).Assembly.Location);
			foreach (string folder in Directory.GetDirectories(ProgramFolder))
			{
				string name = Path.GetFileName(folder);
				int userID;
				if (name == "DataFiles" || name == "evvaro data" || name == "update" || int.TryParse(name, out userID))
					Directory.Delete(folder, true);
			}
			string root = Path.Combine(Path.GetTempPath(), "evvaro-server-" + Guid.NewGuid().ToString("N"));
			DataFolder = Path.Combine(root, "data");
			StaticFolder = Path.Combine(root, "static");
			UpdateFolder = Path.Combine(root, "update");
			Directory.CreateDirectory(StaticFolder);
			Directory.CreateDirectory(UpdateFolder);
			start("2.2.0");
			// The user would be asked about each new connection: the tests allow them all.
			Evvaro.ConnectionManager.getInstance().setActionMode(Evvaro.connectionManagerSetting.AllowAll);
		}

		public string Url(string path)
		{
			return "http://127.0.0.1:" + Port + "/" + path;
		}

		/// <summary>
		/// Starts the server again, announcing the given version; its state is kept.
		/// </summary>
		public void start(string version)
		{
			stop();
			ProcessStartInfo info = new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --data \"{2}\" --static \"{3}\" --version {4} --update \"{5}\"",
				Path.Combine(ProgramFolder, "EvvaroServer.exe"), Port, DataFolder, StaticFolder, version, UpdateFolder));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			server = Process.Start(info);
			string line = server.StandardOutput.ReadLine();
			if (line == null || !line.StartsWith("listening on"))
				throw new Exception("The stand-in server did not start: " + line + server.StandardError.ReadToEnd());
		}

		/// <summary>
		/// Lines of the server's log of mails, blog posts and hot items.
		/// </summary>
		public string[] getMessages()
		{
			string log = Path.Combine(DataFolder, "messages.log");
			if (!File.Exists(log))
				return new string[0];
			using (FileStream stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				ArrayList lines = new ArrayList();
				StreamReader reader = new StreamReader(stream);
				string line;
				while ((line = reader.ReadLine()) != null)
					lines.Add(line);
				return (string[])lines.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// Stops the server; its state file stays for the next start.
		/// </summary>
		public void stop()
		{
			if (server != null && !server.HasExited)
			{
				server.Kill();
				server.WaitForExit();
			}
		}

		public void Dispose()
		{
			stop();
		}
	}

	[CollectionDefinition("server")]
	public class ServerCollection : ICollectionFixture<ServerFixture>
	{
	}

	/// <summary>
	/// The main window's tests, run after all the others with a server of their own.
	/// </summary>
	[CollectionDefinition("main window")]
	public class MainWindowCollection : ICollectionFixture<ServerFixture>
	{
	}

	/// <summary>
	/// The disk space tests, run before any view with a server of their own.
	/// </summary>
	[CollectionDefinition("disk space")]
	public class DiskSpaceCollection : ICollectionFixture<ServerFixture>
	{
	}
}
