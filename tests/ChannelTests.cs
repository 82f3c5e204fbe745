/*
 * Checks one channel's rules in memory and through a save and load round trip. It covers keeping
 * only the newest items, counting unread items and stepping between items. It also checks that
 * asking for an item's page path marks the item read.
 */
using System;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class ChannelTests
	{
		[Fact]
		public void ChannelCountsWhatIsReadAndReadsItsItemsBackFromItsFile()
		{
			Channel channel = TestSupport.subscribedChannel();
			ChannelManager manager = ChannelManager.getInstance();
			// With two items to keep, adding three drops the oldest, so only second and third
			// remain.
			channel.ItemToKeep = 2;
			TestSupport.addItem(channel, "First", "");
			int second = TestSupport.addItem(channel, "Second", "");
			int third = TestSupport.addItem(channel, "Third", "");

			Assert.Equal(new int[] { second, third }, channel.getItemIDList());
			Assert.Equal(2, channel.getNbUnreadItems());
			Assert.Equal(2, channel.NbUnreadItem);
			Assert.Equal(third, manager.getNextItem(channel.ID, second));
			// -1 means there is no next or previous item at that end of the list.
			Assert.Equal(-1, manager.getNextItem(channel.ID, third));
			Assert.Equal(second, manager.getPreviousItem(channel.ID, third));
			Assert.Equal(-1, manager.getPreviousItem(channel.ID, second));

			// Opening an item, twice, reads it once.
			Assert.Equal(channel.getItemPathTemporary(second) + ".html", manager.getItemPath(channel.ID, second));
			manager.getItemPath(channel.ID, second);
			Assert.Equal(1, channel.getNbUnreadItems());
			Assert.Equal(1, channel.NbUnreadItem);

			channel.save();
			TestSupport.saved();
			// Loading by id must restore the items, their read flags, titles, links and unread
			// count.
			Channel read = Channel.load(channel.ID);
			Assert.Equal(new int[] { second, third }, read.getItemIDList());
			Assert.True(read.isItemRead(second));
			Assert.False(read.isItemRead(third));
			Assert.Equal("Third", read.getItemTitle(third));
			Assert.Equal("http://www.example.org/Third", read.getFullLink(third));
			Assert.Equal(1, read.NbUnreadItem);
			manager.removeChannel(channel.ID);
		}
	}
}
