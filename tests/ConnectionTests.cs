using System;
using System.Threading;
using System.Windows.Forms;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class ConnectionTests
	{
		private int asked = 0;
		private volatile bool watching = true;

		/// <summary>
		/// Plays the user: answers No to each "New Internet connection found" box, on whichever
		/// thread shows it.
		/// </summary>
		private void answerNo()
		{
			while (watching)
			{
				try
				{
					for (int i = 0; i < Application.OpenForms.Count; i++)
					{
						Form box = Application.OpenForms[i];
						if (box.Text.StartsWith("New Internet connection found") && box.Visible)
						{
							box.Invoke(new MethodInvoker(delegate { box.DialogResult = DialogResult.No; }));
							asked++;
						}
					}
				}
				catch (ArgumentOutOfRangeException)
				{
					// A form closed while the list was read.
				}
				Thread.Sleep(100);
			}
		}

		[Fact]
		public void NewConnectionIsAskedAboutOnceThenAllowedOrBlockedAsTold()
		{
			ConnectionManager previous = TestSupport.newConnectionManager(connectionManagerSetting.Prompt);
			Thread user = new Thread(new ThreadStart(answerNo));
			user.Start();
			try
			{
				ConnectionManager connections = ConnectionManager.getInstance();

				Assert.False(connections.isConnectionAvailable("StartDownloads"));
				string name = ConnectionManager.getConnectionsName()[0];
				Assert.Equal(new string[] { name }, connections.getBlockedConnection());
				Assert.False(connections.isConnectionAvailable("SendEmail"));
				Assert.Equal(1, asked);

				connections.allow(name);
				Assert.True(connections.isConnectionAvailable("StartDownloads"));
				Assert.Empty(connections.getBlockedConnection());
				connections.block(name);
				Assert.False(connections.isConnectionAvailable("StartDownloads"));
				Assert.Empty(connections.getAllowedConnection());
				Assert.Equal(1, asked);
			}
			finally
			{
				watching = false;
				user.Join();
				TestSupport.restoreConnectionManager(previous);
			}
		}
	}
}
