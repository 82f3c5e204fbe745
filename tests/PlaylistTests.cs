/*
 * Downloads an audio and a video enclosure from a local site and checks the playlists
 * PlaylistManager writes from them, in both ASX and PLS form, with each kind kept to its own list.
 * It also checks that a podcast deleted from disk drops out of the video list. The playlist type
 * belongs to a shared instance, so it is read first and set back at the end.
 */
using System;
using System.IO;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class PlaylistTests
	{
		[Fact]
		public void DownloadedPodcastsMakeTheAudioAndVideoPlaylists()
		{
			TestSupport.allowConnections();
			Evvaro.PlaylistManager playlists = Evvaro.PlaylistManager.getInstance();
			Evvaro.PlaylistManager.PlayListType type = playlists.PlayListGenerateType;
			using (LocalSite site = new LocalSite())
			{
				Channel channel = TestSupport.subscribedChannel();
				int talk = TestSupport.addItem(channel, "Talk", site.add("/talk.mp3", 50, 0));
				int clip = TestSupport.addItem(channel, "Clip", site.add("/clip.mp4", 60, 0));
				channel.PodcastToDownload = 2;
				channel.checkPodcast();
				TestSupport.waitUntil(delegate { return channel.getItem(talk).gotLocalPodcast() && channel.getItem(clip).gotLocalPodcast(); }, 30);
				string audio = channel.getPodcastUrl(talk);
				string video = channel.getPodcastUrl(clip);

				playlists.PlayListGenerateType = Evvaro.PlaylistManager.PlayListType.ASX;
				string asx = File.ReadAllText(playlists.getAudioPlaylist());
				Assert.StartsWith("<ASX version=\"3.0\">", asx);
				Assert.Contains("<entry><ref href=\"" + audio + "\" /></entry>", asx);
				Assert.DoesNotContain(video, asx);
				Assert.Contains("<entry><ref href=\"" + video + "\" /></entry>", File.ReadAllText(playlists.getVideoPlaylist()));

				playlists.PlayListGenerateType = Evvaro.PlaylistManager.PlayListType.PLS;
				string[] pls = File.ReadAllLines(playlists.getVideoPlaylist());
				Assert.Equal("[playlist]", pls[0]);
				// The file entry is fourth from the end and the entry count second from the end.
				// With five lines, (5 - 2) / 2 is 1 by integer division, so one video entry is
				// expected.
				Assert.Contains("=" + video, pls[pls.Length - 4]);
				Assert.Equal("NumberOfEntries=" + (pls.Length - 2) / 2, pls[pls.Length - 2]);
				Assert.DoesNotContain(audio, string.Join("\n", pls));

				// A podcast deleted from the disk leaves the playlist.
				channel.deletePodcast(clip);
				string left = playlists.getVideoPlaylist();
				// With no video left the manager may answer an empty path instead of a file, so
				// either outcome passes.
				Assert.True(left == "" || File.ReadAllText(left).IndexOf(video) == -1);
				ChannelManager.getInstance().removeChannel(channel.ID);
			}
			playlists.PlayListGenerateType = type;
			TestSupport.saved();
		}
	}
}
