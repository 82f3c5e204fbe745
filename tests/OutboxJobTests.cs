/*
 * Checks that OutboxManager hands emails, blog posts and hot items to the test server, which logs
 * each request it gets. The first test expects all three jobs to be sent at once while the send
 * connection is available. The second blocks every connection and queues an email while the server
 * is down. It then checks that the queue is written to disk and held back until the connections
 * are allowed again.
 */
using System;
using System.IO;
using System.Threading;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class OutboxJobTests
	{
		private ServerFixture server;

		public OutboxJobTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void EmailBlogPostAndHotItemReachTheServer()
		{
			string name = ServerJobs.newName("reader");
			ServerJobs.signUp(name);
			string blogger = ServerJobs.newName("blogger");
			// The blog account goes into the server's state so that addBlogPost below has an
			// account with that blogger name and password to post to.
			ServerJobs.addToState(server, "<blogAccount username=\"" + blogger + "\" password=\"pw\"><blog name=\"Diary\"/></blogAccount>");
			Assert.True(ConnectionManager.getInstance().isConnectionAvailable("SendEmail"));
			OutboxManager outbox = OutboxManager.getInstance();

			outbox.addEmail("Mail " + name, name, UserManager.getInstance().UserID, name + "@example.org", 3, "http://example.org/a", "", "Look", "friend@example.org", "<p>item</p>");
			outbox.addBlogPost("Diary", blogger, "pw", "Post " + name, "<p>post</p>");
			HotItem hot = new HotItem();
			hot.channelID = 3;
			hot.itemTitle = "Hot " + name;
			hot.itemLink = "http://example.org/hot";
			hot.itemMD5 = "0123";
			Assert.True(outbox.addHotItem(hot));

			// No wait comes before this check, so with SendEmail available the test expects each
			// job to be sent by the time its add call returns.
			Assert.False(outbox.haveItemInQueue());
			string log = String.Join("\n", server.getMessages());
			Assert.Contains("sendItemEmail subject=\"Mail " + name + "\"", log);
			Assert.Contains("blogTitle=\"Diary\" authorEmail=\"" + name + "@example.org\" title=\"Post " + name + "\"", log);
			Assert.Contains("PostHotItem userID=\"" + UserManager.getInstance().UserID + "\" username=\"" + name + "\"", log);
		}

		[Fact]
		public void AnEmailQueuedOfflineIsSentOnceTheConnectionIsAllowed()
		{
			string name = ServerJobs.newName("reader");
			ServerJobs.signUp(name);
			ConnectionManager connections = ConnectionManager.getInstance();
			Assert.True(connections.isConnectionAvailable("SendEmail"));
			string[] active = ConnectionManager.getConnectionsName();
			OutboxManager outbox = OutboxManager.getInstance();
			string subject = "subject=\"Later " + name + "\"";
			try
			{
				foreach (string connection in active)
					connections.block(connection);
				// The email is added with every connection blocked and the server stopped, so it
				// can only be queued.
				server.stop();
				outbox.addEmail("Later " + name, name, UserManager.getInstance().UserID, name + "@example.org", 3, "http://example.org/a", "", "", "friend@example.org", "<p>item</p>");
				server.start("2.2.0");
				Assert.True(outbox.haveItemInQueue());
				TestSupport.saved();
				OutboxManager read = (OutboxManager)Serializer.deserializeObject(Path.Combine(TestSupport.programFolder(), OutboxManager.fileName));
				Assert.True(read.haveItemInQueue());
				Thread.Sleep(4000);
				Assert.DoesNotContain(subject, String.Join("\n", server.getMessages()));
			}
			finally
			{
				// Unblocking in finally keeps a failing assertion from leaving every connection
				// blocked for the later tests of this shared server collection.
				foreach (string connection in active)
					connections.allow(connection);
			}
			// Polls up to 100 times at 200 ms, about 20 seconds, and stops as soon as the server
			// has logged the email.
			for (int i = 0; i < 100 && String.Join("\n", server.getMessages()).IndexOf(subject) == -1; i++)
				Thread.Sleep(200);
			Assert.Contains(subject, String.Join("\n", server.getMessages()));
			Assert.False(outbox.haveItemInQueue());
		}
	}
}
