using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	/// <summary>
	/// A web site on 127.0.0.1 for the downloads: it serves the files it is given, answers 500 to
	/// the first requests of a file set to fail, holds a file's answer until released, and keeps
	/// the paths asked for in order.
	/// </summary>
	public class LocalSite : IDisposable
	{
		public ArrayList requests = ArrayList.Synchronized(new ArrayList());
		private Hashtable files = Hashtable.Synchronized(new Hashtable());
		private Hashtable failures = Hashtable.Synchronized(new Hashtable());
		private ManualResetEvent release = new ManualResetEvent(false);
		private string heldPath = "";
		private HttpListener listener;
		private int port;

		public LocalSite()
		{
			listener = listen(out port);
			listener.BeginGetContext(new AsyncCallback(received), null);
		}

		/// <summary>
		/// An HTTP listener started on a free port of 127.0.0.1.
		/// </summary>
		public static HttpListener listen(out int port)
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			return listener;
		}

		/// <summary>
		/// Serves size bytes at path after failing times requests; returns its address. A path
		/// under /unsized/ is sent with no length.
		/// </summary>
		public string add(string path, int size, int failing)
		{
			files[path] = content(size);
			failures[path] = failing;
			return "http://127.0.0.1:" + port + path;
		}

		public static byte[] content(int size)
		{
			byte[] body = new byte[size];
			for (int i = 0; i < size; i++)
				body[i] = (byte)(i % 251);
			return body;
		}

		/// <summary>
		/// The answer for path waits until release is called.
		/// </summary>
		public void hold(string path)
		{
			heldPath = path;
		}

		public void releaseHeld()
		{
			release.Set();
		}

		public int count(string path)
		{
			int found = 0;
			foreach (string asked in requests.ToArray())
				if (asked == path)
					found++;
			return found;
		}

		private void received(IAsyncResult result)
		{
			HttpListenerContext context;
			try
			{
				context = listener.EndGetContext(result);
				listener.BeginGetContext(new AsyncCallback(received), null);
			}
			catch
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(answer), context);
		}

		private void answer(object state)
		{
			HttpListenerContext context = (HttpListenerContext)state;
			string path = context.Request.Url.AbsolutePath;
			requests.Add(path);
			if (path == heldPath)
				release.WaitOne();
			byte[] body = (byte[])files[path];
			if (body == null || (int)failures[path] > 0)
			{
				if (body != null)
					failures[path] = (int)failures[path] - 1;
				context.Response.StatusCode = body == null ? 404 : 500;
				context.Response.Close();
				return;
			}
			if (!path.StartsWith("/unsized/"))
				context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			release.Set();
			listener.Close();
		}
	}

	public delegate bool Condition();

	public class TestSupport
	{
		private static Random random = new Random();

		/// <summary>
		/// The program's folder: its data files live beside its assemblies.
		/// </summary>
		public static string programFolder()
		{
			return Path.GetDirectoryName(typeof(ChannelManager).Assembly.Location);
		}

		/// <summary>
		/// A user data file of the current user, as the program names it.
		/// </summary>
		public static string userFile(string name)
		{
			return Path.Combine(Path.Combine(Path.Combine(programFolder(), UserManager.getInstance().UserID.ToString()), "DataFiles"), name);
		}

		/// <summary>
		/// Waits until the program's save queue has written everything.
		/// </summary>
		public static void saved()
		{
			Serializer.getInstance().waitUntilEmpty();
		}

		public static void waitUntil(Condition condition, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition() && DateTime.Now < end)
				Thread.Sleep(100);
			Assert.True(condition(), "Still waiting after " + seconds + " s");
		}

		private static string opened;

		/// <summary>
		/// Puts a stand-in for the desktop's opener, xdg-open, first on the PATH (once): a script
		/// that writes down each file or address the program hands it, from this call on.
		/// </summary>
		public static void fakeOpener()
		{
			if (opened == null)
			{
				string folder = Path.Combine(Path.GetTempPath(), "evvaro-opener-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(folder);
				opened = Path.Combine(folder, "opened");
				File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + opened + "'\n");
				System.Diagnostics.ProcessStartInfo chmod = new System.Diagnostics.ProcessStartInfo("chmod", "+x xdg-open");
				chmod.WorkingDirectory = folder;
				chmod.UseShellExecute = false;
				System.Diagnostics.Process.Start(chmod).WaitForExit();
				Environment.SetEnvironmentVariable("PATH", folder + ":" + Environment.GetEnvironmentVariable("PATH"));
			}
			File.WriteAllText(opened, "");
		}

		/// <summary>
		/// Waits until the program has handed what to the opener of fakeOpener.
		/// </summary>
		public static void handedOver(string what)
		{
			waitUntil(delegate { return Array.IndexOf(File.ReadAllLines(opened), what) != -1; }, 10);
		}

		/// <summary>
		/// Downloads, refreshes, folder syncs and the outbox ask the ConnectionManager, which would
		/// ask the user about a new connection: the tests allow them all, as the server tests do.
		/// </summary>
		public static void allowConnections()
		{
			ConnectionManager.getInstance().setActionMode(connectionManagerSetting.AllowAll);
		}

		/// <summary>
		/// Puts a new ConnectionManager, as on the first start but in the given mode, in the place
		/// of the program's one, which is returned to be put back by restoreConnectionManager.
		/// </summary>
		public static ConnectionManager newConnectionManager(connectionManagerSetting mode)
		{
			ConnectionManager previous = ConnectionManager.getInstance();
			saved();
			string file = Path.Combine(programFolder(), ConnectionManager.fileName);
			connectionFile = File.Exists(file) ? File.ReadAllBytes(file) : null;
			ConnectionManager fresh = (ConnectionManager)Activator.CreateInstance(typeof(ConnectionManager), true);
			fresh.setActionMode(mode);
			connectionInstance().SetValue(null, fresh);
			return previous;
		}

		public static void restoreConnectionManager(ConnectionManager previous)
		{
			connectionInstance().SetValue(null, previous);
			saved();
			string file = Path.Combine(programFolder(), ConnectionManager.fileName);
			if (connectionFile == null)
				File.Delete(file);
			else
				File.WriteAllBytes(file, connectionFile);
		}

		private static byte[] connectionFile;

		private static FieldInfo connectionInstance()
		{
			return typeof(ConnectionManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
		}

		/// <summary>
		/// A channel of the user's hub as a sync leaves it: saved to its file, then read by the
		/// channel manager when it reloads. It is not refreshed automatically (that needs the web
		/// service).
		/// </summary>
		public static Channel subscribedChannel()
		{
			// The managers start threads that ask for the connection.
			allowConnections();
			// The manager the program made at its start, before the reload.
			ChannelManager.getInstance();
			Channel channel = new Channel(800000 + random.Next(100000));
			channel.AllowAutomaticDownload = false;
			saved();
			ChannelManager.Reload();
			Assert.True(ChannelManager.getInstance().isUserSubscribed(channel.ID));
			return ChannelManager.getInstance().getChannel(channel.ID);
		}

		/// <summary>
		/// Adds an item the way a channel refresh does.
		/// </summary>
		public static int addItem(Channel channel, string title, string podcast)
		{
			int itemID = channel.addItem("md5-" + title, podcast, "http://www.example.org/" + title, title);
			channel.getItem(itemID).ParentChannelID = channel.ID;
			return itemID;
		}
	}
}
