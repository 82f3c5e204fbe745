using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Evvaro;
using Microsoft.CSharp;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class UpdateTests
	{
		private delegate object Step(string name, object[] args);

		private ServerFixture server;

		public UpdateTests(ServerFixture server)
		{
			this.server = server;
		}

		/// <summary>
		/// Runs one of the steps of UpdateManager's check loop.
		/// </summary>
		private static object call(string name, object[] args)
		{
			return typeof(UpdateManager).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(UpdateManager.getInstance(), args);
		}

		[Fact]
		public void CheckFindsANewerVersionAndDownloadsItsFilesIntoTheUpdateFolder()
		{
			// The loop takes the ConnectionManager as it starts; its steps are run here one by one.
			typeof(UpdateManager).GetField("connectionManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(UpdateManager.getInstance(), ConnectionManager.getInstance());
			Assert.Equal("2.2.0", UpdateManager.APPLICATION_VERSION);
			Assert.False((bool)call("checkNewVersionOnline", null));

			Directory.CreateDirectory(Path.Combine(server.UpdateFolder, "static"));
			File.WriteAllText(Path.Combine(server.UpdateFolder, "notes.txt"), "2.3.0 notes");
			File.WriteAllText(Path.Combine(server.UpdateFolder, "static/help.htm"), "2.3.0 help");
			server.start("2.3.0");
			// Downloads start only when the disk of the working folder (made by the first saved
			// channel) is known to have room; its free space is read again after a minute.
			Directory.CreateDirectory(ConfigManager.getInstance().getDownloadConfig().workingFolder);
			try
			{
				Assert.True((bool)call("checkNewVersionOnline", null));
				call("flushCurrentDownloadedFiles", null);
				string url = WebServiceManager.getInstance().getFileLocationUrl("Release", "pocketpc");
				Step step = new Step(call);
				IAsyncResult download = step.BeginInvoke("downloadAllFiles", new object[] { url, call("getFileListToDownload", null) }, null, null);
				Assert.True(download.AsyncWaitHandle.WaitOne(90000));
				Assert.True((bool)step.EndInvoke(download));
			}
			finally
			{
				server.start("2.2.0");
			}
			string update = Path.Combine(server.ProgramFolder, "update");
			Assert.Equal(new string[] { "notes.txt", "static/help.htm" }, File.ReadAllLines(Path.Combine(update, "files.lst")));
			Assert.Equal("2.3.0 notes", File.ReadAllText(Path.Combine(update, "notes.txt")));
			Assert.Equal("2.3.0 help", File.ReadAllText(Path.Combine(update, "static/help.htm")));
		}

		/// <summary>
		/// Runs TorteTo, as Evvaro starts it, in a new program folder whose update folder holds
		/// a new notes.txt and a files.lst with the given lines, while a process stands for the
		/// running Evvaro; a stand-in Evvaro.exe writes started.txt. Returns the folder.
		/// </summary>
		private string runTorteTo(string[] listed)
		{
			string folder = Path.Combine(Path.GetTempPath(), "evvaro-program-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(folder, "update"));
			File.Copy(Path.Combine(server.ProgramFolder, "TorteTo.exe"), Path.Combine(folder, "TorteTo.exe"));
			File.Copy(Path.Combine(server.ProgramFolder, "TorteTo.exe.config"), Path.Combine(folder, "TorteTo.exe.config"));
			File.Copy(Path.Combine(server.ProgramFolder, "libcoredll.so"), Path.Combine(folder, "libcoredll.so"));
			CompilerParameters options = new CompilerParameters();
			options.GenerateExecutable = true;
			options.OutputAssembly = Path.Combine(folder, "Evvaro.exe");
			Assert.False(new CSharpCodeProvider().CompileAssemblyFromSource(options, "class Started { static void Main() { System.IO.File.WriteAllText(System.AppDomain.CurrentDomain.BaseDirectory + \"started.txt\", \"\"); } }").Errors.HasErrors);
			File.WriteAllText(Path.Combine(folder, "notes.txt"), "old");
			File.WriteAllText(Path.Combine(folder, "update/notes.txt"), "new");
			File.WriteAllLines(Path.Combine(folder, "update/files.lst"), listed);

			Process evvaro = Process.Start("sleep", "60");
			ProcessStartInfo info = new ProcessStartInfo("mono", "TorteTo.exe /p " + evvaro.Id);
			info.UseShellExecute = false;
			info.WorkingDirectory = folder;
			Assert.True(Process.Start(info).WaitForExit(60000));
			Assert.True(evvaro.WaitForExit(10000));
			for (int i = 0; i < 200 && !File.Exists(Path.Combine(folder, "started.txt")); i++)
				Thread.Sleep(100);
			Assert.True(File.Exists(Path.Combine(folder, "started.txt")));
			Assert.False(Directory.Exists(Path.Combine(folder, "update")));
			return folder;
		}

		[Fact]
		public void TorteToEndsEvvaroPutsTheUpdateInPlaceAndStartsEvvaro()
		{
			Assert.Equal("new", File.ReadAllText(Path.Combine(runTorteTo(new string[] { "notes.txt" }), "notes.txt")));
		}

		[Fact]
		public void TorteToLeavesTheProgramWhenAListedFileIsMissing()
		{
			Assert.Equal("old", File.ReadAllText(Path.Combine(runTorteTo(new string[] { "notes.txt", "readme.txt" }), "notes.txt")));
		}
	}
}
