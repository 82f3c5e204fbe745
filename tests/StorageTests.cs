/*
 * Tests that the Serializer writes an object graph to a file and reads it back, that its save
 * queue keeps a change made while the same object is being written, and that it gives null for a
 * missing or unreadable file. They also test that ConfigManager and LanguageManager keep their
 * settings through a reload. PickledNode carries its whole state in one Hashtable. HeldNode copies
 * its value, signals the test and then blocks, so the test can act while a write is in progress.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using Evvaro;
using Pickle;
using Xunit;

namespace EvvaroTests
{
	/// <summary>
	/// An object that pickles one table, as the program's own types do.
	/// </summary>
	public class PickledNode : IPickleable
	{
		/// <summary>
		/// The node's whole state: it is pickled as one value, so any lists, dates, tables and
		/// other nodes stored in it travel with it.
		/// </summary>
		public Hashtable properties = new Hashtable();

		public PickledNode()
		{
		}

		public PickledNode(PickleToken token)
		{
		}

		public void GetObjectData(PickleWriter p)
		{
			p.Write(properties);
		}

		public void SetObjectData(PickleReader p)
		{
			properties = (Hashtable)p.Read();
		}
	}

	/// <summary>
	/// An object whose writing waits, once it has taken its value, until the test lets it go on.
	/// </summary>
	public class HeldNode : IPickleable
	{
		/// <summary>
		/// Value read by GetObjectData; the test changes it while a write is blocked.
		/// </summary>
		public int value;
		/// <summary>
		/// Auto-reset, so it signals once for each GetObjectData call, after the value has been
		/// copied.
		/// </summary>
		public AutoResetEvent writing = new AutoResetEvent(false);
		/// <summary>
		/// Manual-reset: once the test sets it, this write and every later write of the node go
		/// through without waiting.
		/// </summary>
		public ManualResetEvent proceed = new ManualResetEvent(false);

		public HeldNode()
		{
		}

		public HeldNode(PickleToken token)
		{
		}

		public void GetObjectData(PickleWriter p)
		{
			// Copied before signalling, so this write keeps the value it had at that moment even
			// if the test changes the field while the write is held.
			int written = value;
			writing.Set();
			proceed.WaitOne();
			p.Write(written);
		}

		public void SetObjectData(PickleReader p)
		{
			value = (int)p.Read();
		}
	}

	/// <summary>
	/// Runs in the server collection, so ServerFixture has already removed earlier data folders
	/// before these tests use the program's files.
	/// </summary>
	[Collection("server")]
	public class StorageTests
	{
		[Fact]
		public void SerializerReadsBackAnObjectGraph()
		{
			PickledNode shared = new PickledNode();
			shared.properties["name"] = "shared";
			PickledNode root = new PickledNode();
			ArrayList children = new ArrayList();
			children.Add(shared);
			// A null entry and a second reference to the same node check that nulls survive and
			// that shared objects come back as one instance (Assert.Same below).
			children.Add(null);
			children.Add(shared);
			root.properties["children"] = children;
			root.properties["count"] = 3;
			root.properties["when"] = new DateTime(2007, 5, 4, 10, 30, 0);
			Hashtable nested = new Hashtable();
			nested["inner"] = new PickledNode();
			root.properties["nested"] = nested;
			// The test does not create the random folder in this path before serializing to it.
			string path = Path.Combine(Path.GetTempPath(), "evvaro-graph-" + Guid.NewGuid().ToString("N"), "graph.bin");

			Serializer.serialize(path, root);
			PickledNode read = (PickledNode)Serializer.deserializeObject(path);

			ArrayList readChildren = (ArrayList)read.properties["children"];
			Assert.Equal(3, readChildren.Count);
			Assert.Null(readChildren[1]);
			Assert.Same(readChildren[0], readChildren[2]);
			Assert.Equal("shared", ((PickledNode)readChildren[0]).properties["name"]);
			Assert.Equal(3, read.properties["count"]);
			Assert.Equal(new DateTime(2007, 5, 4, 10, 30, 0), read.properties["when"]);
			Assert.IsType<PickledNode>(((Hashtable)read.properties["nested"])["inner"]);
		}

		[Fact]
		public void AChangeQueuedWhileItsObjectIsBeingWrittenIsSavedToo()
		{
			HeldNode node = new HeldNode();
			node.value = 1;
			string path = Path.Combine(Path.GetTempPath(), "evvaro-queue-" + Guid.NewGuid().ToString("N") + ".bin");

			Serializer.getInstance().faster();
			Serializer.serializeObject(path, node);
			// Bounded wait of 60 s; the result is asserted only at the end, and proceed is set
			// either way, so a missed signal cannot leave the writer blocked.
			bool written = node.writing.WaitOne(60000);
			node.value = 2;
			// Queued while the first write holds the value 1; reading back 2 shows this second
			// save was not lost behind the one in progress.
			Serializer.serializeObject(path, node);
			node.proceed.Set();
			Serializer.getInstance().waitUntilEmpty();

			Assert.True(written);
			Assert.Equal(2, ((HeldNode)Serializer.deserializeObject(path)).value);
		}

		[Fact]
		public void SerializerAnswersNullForAMissingOrBrokenFile()
		{
			string path = Path.Combine(Path.GetTempPath(), "evvaro-broken-" + Guid.NewGuid().ToString("N") + ".bin");
			Assert.Null(Serializer.deserializeObject(path));
			// A file that is not a pickle must give null, just as the missing file did.
			File.WriteAllText(path, "not a pickle");
			Assert.Null(Serializer.deserializeObject(path));
		}

		[Fact]
		public void ConfigManagerReadsBackTheSavedConfig()
		{
			ConfigManager config = ConfigManager.getInstance();
			config.getApplicationConfig().FullScreenKey = 193;
			config.getChannelsConfig().addChannel(new ChannelConfigItem(42));
			config.saveConfig();
			// Changed after saving and never saved, so Reload must bring back 193 and drop the 7.
			config.getApplicationConfig().FullScreenKey = 7;

			config.Reload();

			Assert.Equal(193, ConfigManager.getInstance().getApplicationConfig().FullScreenKey);
			Assert.Equal(42, ConfigManager.getInstance().getChannelsConfig().getChannel(42, null).getChannelId());
			// The config file lives in DataFiles beside the assemblies, the same folder
			// ServerFixture deletes before the tests start.
			Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(ConfigManager).Assembly.Location), Path.Combine("DataFiles", "EvvaroConfig.bin"))));
		}

		[Fact]
		public void LanguageManagerSwitchesLanguageAndKeepsTheChoice()
		{
			Assert.Contains("French", LanguageManager.getAvailableLanguage());
			LanguageManager languages = LanguageManager.getInstance();

			languages.SetLanguageMui("French");

			Assert.Equal("fr", languages.GetLanguageMui().Name);
			Assert.True(languages.isCurrentLanguage("French"));
			// Reloading from the saved file shows that the language choice was written, not just
			// held in memory.
			ConfigManager.getInstance().Reload();
			Assert.Equal("fr", ConfigManager.getInstance().getApplicationConfig().CurrentLanguage);
			Assert.Equal("Do you really want to log out?", languages.getString("LogoutConfirm"));
			// Puts English back so later tests sharing the program's state see English again.
			languages.SetLanguageMui("English");
		}
	}
}
