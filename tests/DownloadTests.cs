using System;
using System.IO;
using DownloadManager;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class DownloadTests
	{
		[Fact]
		public void PodcastOfTheNewestItemIsRetriedAndDownloadedIntoTheItemFolder()
		{
			TestSupport.allowConnections();
			using (LocalSite site = new LocalSite())
			{
				Channel channel = TestSupport.subscribedChannel();
				int older = TestSupport.addItem(channel, "Older", site.add("/unsized/older.mp3", 100, 0));
				string episode = site.add("/episode.mp3", 70000, 1);
				int newer = TestSupport.addItem(channel, "Newer", episode);
				// "Download one": the channel keeps one podcast.
				channel.PodcastToDownload = 1;

				channel.checkPodcast();

				TestSupport.waitUntil(delegate { return channel.getItem(newer).gotLocalPodcast(); }, 30);
				string expected = Path.Combine(Path.Combine(channel.getItemPathTemporary(newer), "Podcast"), "episode.mp3");
				Assert.Equal(expected, channel.getPodcastUrl(newer));
				Assert.Equal(LocalSite.content(70000), File.ReadAllBytes(expected));
				Assert.Equal(70000, channel.getPodcastSize(newer));
				Assert.Equal(2, site.count("/episode.mp3"));
				Assert.Equal(0, site.count("/unsized/older.mp3"));
				Assert.False(channel.getItem(older).gotLocalPodcast());
				Assert.False(DownloadManager.DownloadManager.getInstance().isItemInQueue(episode));

				// The user asks for the older one too, which its server sends with no length.
				channel.ForceDownload(older);
				TestSupport.waitUntil(delegate { return channel.getItem(older).gotLocalPodcast(); }, 30);
				Assert.Equal(Path.Combine(Path.Combine(channel.getItemPathTemporary(older), "Podcast"), "older.mp3"), channel.getPodcastUrl(older));
				ChannelManager.getInstance().removeChannel(channel.ID);
			}
		}

		[Fact]
		public void QueueStartsUrgentThenNormalThenDelayedItems()
		{
			TestSupport.allowConnections();
			DownloadManager.DownloadManager manager = DownloadManager.DownloadManager.getInstance();
			int threads = manager.getThreadCount();
			manager.setThreadCount(1);
			string folder = Path.Combine(Path.GetTempPath(), "evvaro-queue-" + Guid.NewGuid().ToString("N"));
			string[] names = new string[] { "running", "delayed", "normal", "urgent" };
			DownloadPriority[] priorities = new DownloadPriority[] { DownloadPriority.Normal, DownloadPriority.Delayed, DownloadPriority.Normal, DownloadPriority.Urgent };
			string[] urls = new string[names.Length];
			using (LocalSite site = new LocalSite())
			{
				try
				{
					site.hold("/running");
					for (int i = 0; i < names.Length; i++)
					{
						urls[i] = site.add("/" + names[i], 10, 0);
						manager.downloadItem(new NonVolatileItem(Path.Combine(folder, names[i]), urls[i], priorities[i]));
						if (i == 0)
							TestSupport.waitUntil(delegate { return site.count("/running") == 1; }, 30);
					}
					string view = "";
					foreach (DownloadableItem waiting in manager.getDownloadView())
						view += waiting.getUrl() + " ";
					site.releaseHeld();

					Assert.Matches("^" + urls[0] + " .*/urgent .*/normal .*/delayed ", view);
					TestSupport.waitUntil(delegate { return !manager.isItemInQueue(urls[1]); }, 60);
					Assert.Equal(new object[] { "/running", "/urgent", "/normal", "/delayed" }, site.requests.ToArray());
					Assert.Equal(LocalSite.content(10), File.ReadAllBytes(Path.Combine(folder, "delayed")));
				}
				finally
				{
					// Failed items would be tried again for ever.
					for (int i = 0; i < urls.Length; i++)
						if (urls[i] != null)
							manager.removeItemFromQueue(urls[i]);
					manager.setThreadCount(threads);
					TestSupport.saved();
				}
			}
		}

		[Fact]
		public void FailedImageIsRetriedAndItsPageShowsTheLocalCopy()
		{
			TestSupport.allowConnections();
			using (LocalSite site = new LocalSite())
			{
				Channel channel = TestSupport.subscribedChannel();
				// The program's controller retries the failed images of the hub's channels.
				new ChannelController();
				int itemID = TestSupport.addItem(channel, "Photos", "");
				string itemPath = channel.getItemPathTemporary(itemID);
				DownloadManager.Image image = new DownloadManager.Image(itemPath, site.add("/photo.png", 300, 100), channel.ID, itemID, itemPath + ".html");
				toSave page = new toSave();
				page.path = itemPath + ".html";
				page.content = "<img src=\"" + HtmlDownloader.getCurrentlyDownloadingPath(image.getID()) + "\">";
				page.addImage(image);
				channel.getItem(itemID).AddImage(image);

				page.save();
				page.download();

				// The failed image is offered again now and then, not every time the queue is idle.
				TestSupport.waitUntil(delegate { return site.count("/photo.png") > 0; }, 30);
				System.Threading.Thread.Sleep(9000);
				Assert.InRange(site.count("/photo.png"), 1, 2);

				// Download Failed Images Again puts it in the queue; now it answers.
				site.add("/photo.png", 300, 0);
				site.hold("/photo.png");
				channel.getItem(itemID).TryToDownloadFailedImages();
				Assert.True(DownloadManager.DownloadManager.getInstance().isImageInQueue(image));
				site.releaseHeld();
				TestSupport.waitUntil(delegate { return File.ReadAllText(page.path).IndexOf(image.getFilePath()) != -1; }, 30);
				Assert.Equal(DownloadStatus.Downloaded, image.dloadStatus);
				Assert.Equal(LocalSite.content(300), File.ReadAllBytes(image.getFilePath()));
				Assert.Equal("<html><body><img src=\"" + image.getFilePath() + "\"></body></html>", File.ReadAllText(page.path));
				Assert.Equal(1, channel.getItem(itemID).getDownloadedImageCount());
				ChannelManager.getInstance().removeChannel(channel.ID);
			}
		}
	}
}
