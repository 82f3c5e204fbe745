/*
 * Checks the account round trip against the shared test server. A fresh name is registered, and
 * the session is logged out. Logging back in must then succeed only with the exact name and
 * password, both through the controller and through the web service.
 */
using System;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class AccountTests
	{
		private ServerFixture server;

		public AccountTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void RegisterThenLogInAgainAndRefuseAWrongPassword()
		{
			object ws2 = typeof(WebServiceManager).GetField("ws2", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(WebServiceManager.getInstance());
			// The random eight-character hex suffix keeps repeated runs against the same server
			// from colliding on a name.
			string name = "reader" + Guid.NewGuid().ToString("N").Substring(0, 8);
			UserManager users = UserManager.getInstance();
			new ChannelController();

			users.register(name, "secret", "Ann", "Reader", name + "@example.org", new DateTime(1980, 1, 2), false, "", "", "Paris", "France", "75001", "");
			int id = users.UserID;
			// -1 is the id that means no user, so any other value shows the registration took
			// effect.
			Assert.NotEqual(-1, id);

			UserController controller = new UserController();
			controller.LogoutUser();
			Assert.False(controller.isLoggedIn());
			Assert.False(users.login(name + "x", "secret"));
			Assert.True(controller.performLogin(name, "secret"));
			Assert.Equal(id, users.UserID);
			Assert.Equal(id, WebServiceManager.getInstance().getUserID(name, "secret"));
			// A wrong password gives -1 rather than an exception.
			Assert.Equal(-1, WebServiceManager.getInstance().getUserID(name, "wrong"));
		}
	}
}
