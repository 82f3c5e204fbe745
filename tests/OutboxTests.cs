using System;
using System.IO;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	public class OutboxTests
	{
		[Fact]
		public void EmailWaitsInTheOutboxFileWhileNoConnectionIsAllowed()
		{
			ConnectionManager previous = TestSupport.newConnectionManager(connectionManagerSetting.Block);
			try
			{
				OutboxManager outbox = OutboxManager.getInstance();
				string address = "friend" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";

				outbox.addEmail("A shared item", "reader", UserManager.getInstance().UserID, "reader@example.org", 12, "http://www.example.org/item", "", "Worth a read", address, "<p>The item</p>");

				Assert.True(outbox.haveItemInQueue());
				Assert.Contains(address, outbox.getAvailableEmailAdress());
				TestSupport.saved();
				OutboxManager read = (OutboxManager)Serializer.deserializeObject(Path.Combine(TestSupport.programFolder(), OutboxManager.fileName));
				Assert.True(read.haveItemInQueue());
				Assert.Contains(address, read.getAvailableEmailAdress());
			}
			finally
			{
				TestSupport.restoreConnectionManager(previous);
			}
		}
	}
}
