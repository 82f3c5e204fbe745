/*
 * Tests small shared helpers: notification order and removal in Utils.ObservatorPattern,
 * PocketGuid's temporary user names, and HTTPReader reading a page from a local HttpListener that
 * answers a single request.
 */
using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Threading;
using Utils.ObservatorPattern;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class HelperTests
	{
		private class Subject : Observable
		{
		}

		/// <summary>
		/// Stores each notification as a sender and parameter pair; with toRemove set, it takes
		/// removed off that subject from inside the notification.
		/// </summary>
		private class Recorder : Observator
		{
			public ArrayList calls = new ArrayList();
			public Observable toRemove;
			public Observator removed;

			public void notify(object sender, object param)
			{
				calls.Add(new object[] { sender, param });
				if (toRemove != null)
					toRemove.removeObservator(removed);
			}
		}

		[Fact]
		public void ObservableNotifiesEachObserverOnceWithSenderAndParameter()
		{
			Subject subject = new Subject();
			Recorder first = new Recorder();
			Recorder second = new Recorder();
			subject.addObservator(first);
			subject.addObservator(second);
			// first is added twice yet gets two calls for two rounds, so a repeated add does not
			// register it twice; notifyAll passes a null parameter.
			subject.addObservator(first);

			subject.notifyAllWithParameter("done");
			subject.notifyAll();

			Assert.Equal(2, first.calls.Count);
			Assert.Same(subject, ((object[])first.calls[0])[0]);
			Assert.Equal("done", ((object[])first.calls[0])[1]);
			Assert.Null(((object[])first.calls[1])[1]);
			Assert.Equal(2, second.calls.Count);
		}

		[Fact]
		public void ObserverRemovedDuringARoundIsNotNotifiedAgain()
		{
			Subject subject = new Subject();
			Recorder remover = new Recorder();
			Recorder removed = new Recorder();
			remover.toRemove = subject;
			remover.removed = removed;
			subject.addObservator(remover);
			subject.addObservator(removed);

			// remover was added first and drops removed during the round, before removed's turn
			// comes.
			subject.notifyAll();

			Assert.Single(remover.calls);
			Assert.Empty(removed.calls);
			Assert.False(subject.isCurrentObservator(removed));
			Assert.True(subject.isCurrentObservator(remover));
		}

		[Fact]
		public void PocketGuidTellsTemporaryNamesFromRealOnes()
		{
			string temporary = Utils.PocketGuid.generateTemporaryUsername();

			Assert.True(Utils.PocketGuid.IsTemporaryUser(temporary));
			Assert.NotEqual(temporary, Utils.PocketGuid.generateTemporaryUsername());
			Assert.False(Utils.PocketGuid.IsTemporaryUser("alice"));
			Assert.False(Utils.PocketGuid.IsTemporaryUser("TemporaryUser"));
		}

		[Fact]
		public void HTTPReaderReturnsTheLinesOfThePage()
		{
			int port;
			HttpListener listener = LocalSite.listen(out port);
			Thread server = new Thread(new ThreadStart(delegate
			{
				HttpListenerContext context = listener.GetContext();
				byte[] body = Encoding.UTF8.GetBytes("12\r\n7\nlast");
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}));
			server.Start();

			string[] lines = Utils.HTTPReader.read(new Uri("http://127.0.0.1:" + port + "/SubscriptionService/ChannelList.aspx?userid=3"));

			// Joining before Stop lets the serving thread finish closing its response before the
			// listener closes.
			server.Join();
			listener.Stop();
			// The body ends its lines with CRLF, then LF, and has no final line end; all three
			// lines come back without their line-end characters.
			Assert.Equal(new string[] { "12", "7", "last" }, lines);
		}
	}
}
