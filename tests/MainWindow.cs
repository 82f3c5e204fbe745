using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Evvaro;
using Xunit;

namespace EvvaroTests
{
	/// <summary>
	/// The program's main window, run as Main runs it (ApplicationEx.Run) on a thread of its own,
	/// once for all the tests that drive it. Each dialog it opens is handed to answer, which may
	/// fill it in and names the soft key or button to press, as a user would (null: none; "":
	/// not ready yet).
	/// </summary>
	internal class MainWindow
	{
		public delegate string Answer(Form dialog);
		public delegate void Work();
		private delegate string Press(Form dialog, string key);

		public static Form1 form;
		public static Answer answer;
		public static ArrayList seen = new ArrayList();
		public static string[] firstStart;
		public static string firstTitle;
		public static string firstUser = ServerJobs.newName("first");
		public static string firstTree = "";
		public static bool askedOnWindowThread;
		public static bool connectionAllowed = true;
		private static Thread asker;
		private static ArrayList answered = new ArrayList();
		private static ManualResetEvent shown = new ManualResetEvent(false);

		public static Form1 start()
		{
			if (form == null)
			{
				// A first start: no user is logged in (a channel controller hears the log-out); the
				// wizard logs in an account that has two channels.
				ServerJobs.signUp(firstUser);
				for (int i = 0; i < 2; i++)
					WebServiceManager.createChannel(UserManager.getInstance().UserID, "http://127.0.0.1/" + firstUser + i + ".rss", firstUser + i, 5, false, false);
				if (UserManager.getInstance().UserID != -1)
				{
					new ChannelController();
					new UserController().LogoutUser();
				}
				answer = new Answer(firstStartAnswer);
				Thread thread = new Thread(new ThreadStart(run));
				thread.IsBackground = true;
				thread.Start();
				Assert.True(shown.WaitOne(180000));
				Assert.True(asker.Join(180000));
			}
			return form;
		}

		/// <summary>
		/// First use: agree, log in, then Next through the wizard, keeping data already there.
		/// </summary>
		private static string firstStartAnswer(Form dialog)
		{
			if (dialog.Text.StartsWith("New Internet connection found"))
				askedOnWindowThread = !dialog.InvokeRequired;
			if (dialog.Menu == null)
				return "No";
			if (dialog is GUILibrary.Eula)
				return "I agree";
			if (dialog is GUILibrary.UserStartup)
				((ComboBox)find(dialog, typeof(ComboBox))).SelectedIndex = 0;
			if (dialog is GUILibrary.UserLoginForm)
			{
				find(dialog, "txtUsername").Text = firstUser;
				find(dialog, "txtPassword").Text = "secret";
			}
			return dialog is GUILibrary.FuwTutorial ? "Finish" : "Next";
		}

		private static void run()
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += new EventHandler(answerDialogs);
			timer.Start();
			form = new Form1();
			form.Shown += new EventHandler(formShown);
			form.Load += new EventHandler(askConnection);
			OpenNETCF.Windows.Forms.ApplicationEx.Run(form);
		}

		/// <summary>
		/// While the window loads, a thread of the program's asks about a connection not yet known.
		/// </summary>
		private static void askConnection(object sender, EventArgs e)
		{
			asker = new Thread(delegate()
			{
				ConnectionManager previous = TestSupport.newConnectionManager(connectionManagerSetting.Prompt);
				connectionAllowed = ConnectionManager.getInstance().isConnectionAvailable("ChannelRefreshThread");
				TestSupport.restoreConnectionManager(previous);
			});
			asker.Start();
		}

		private static void formShown(object sender, EventArgs e)
		{
			// Leaves out the questions about data an earlier use left and a new connection.
			while (seen.Contains("MessageBoxForm"))
				seen.Remove("MessageBoxForm");
			firstStart = (string[])seen.ToArray(typeof(string));
			firstTitle = view().getTitle();
			foreach (TreeNode node in ((TreeView)find(view(), typeof(TreeView))).Nodes[0].Nodes)
				firstTree += node.Text + "; ";
			shown.Set();
		}

		private static void answerDialogs(object sender, EventArgs e)
		{
			for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
			{
				Form dialog = Application.OpenForms[i];
				if (dialog != form && dialog.Visible && !answered.Contains(dialog))
				{
					answered.Add(dialog);
					string key = answer(dialog);
					if (key == "")
					{
						// Not ready yet: asked again at the next tick.
						answered.Remove(dialog);
						return;
					}
					seen.Add(dialog.GetType().Name);
					// Pressed from the loop, not from this tick: a dialog it opens gets ticks too.
					if (key != null)
						dialog.BeginInvoke(new Press(press), new object[] { dialog, key });
					return;
				}
			}
		}

		/// <summary>
		/// Runs work on the window's thread; dialogs it opens are answered meanwhile.
		/// </summary>
		public static void run(Work work)
		{
			IAsyncResult done = form.BeginInvoke(work);
			if (!done.AsyncWaitHandle.WaitOne(180000))
			{
				string open = "";
				for (int i = 0; i < Application.OpenForms.Count; i++)
					open += Application.OpenForms[i].GetType().Name + " ";
				Assert.True(false, "The window's thread is still busy; open: " + open);
			}
			form.EndInvoke(done);
		}

		/// <summary>
		/// Opens the main menu along path, as the menus pop up, and clicks its last entry.
		/// </summary>
		public static void click(params string[] path)
		{
			run(delegate
			{
				Menu menu = form.Menu;
				MenuItem item = null;
				for (int i = 0; i < path.Length; i++)
				{
					if (item != null)
						typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, new object[] { EventArgs.Empty });
					item = null;
					string entries = "";
					foreach (MenuItem entry in menu.MenuItems)
					{
						entries += entry.Text + "; ";
						if (entry.Text == path[i])
							item = entry;
					}
					Assert.True(item != null, path[i] + " is not among " + entries);
					menu = item;
				}
				item.PerformClick();
			});
		}

		/// <summary>
		/// Presses the soft key, menu entry (at any depth) or button of the dialog named key.
		/// </summary>
		public static string press(Form dialog, string key)
		{
			MenuItem item = dialog.Menu == null ? null : findItem(dialog.Menu.MenuItems, key);
			if (item != null)
				item.PerformClick();
			else
				((Button)find(dialog, key)).PerformClick();
			return key;
		}

		private static MenuItem findItem(Menu.MenuItemCollection items, string text)
		{
			foreach (MenuItem item in items)
			{
				if (item.Text == text)
					return item;
				MenuItem inner = findItem(item.MenuItems, text);
				if (inner != null)
					return inner;
			}
			return null;
		}

		/// <summary>
		/// The first control under parent of the given type, or with the given name or text.
		/// </summary>
		public static Control find(Control parent, object typeOrText)
		{
			foreach (Control control in parent.Controls)
			{
				if (typeOrText is Type ? ((Type)typeOrText).IsInstanceOfType(control) : control.Name == (string)typeOrText || control.Text.Replace("&", "") == (string)typeOrText)
					return control;
				Control inner = find(control, typeOrText);
				if (inner != null)
					return inner;
			}
			return null;
		}

		/// <summary>
		/// A field of a screen, such as a list that has no name.
		/// </summary>
		public static object field(object owner, string name)
		{
			return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		public static GUILibrary.MainView view()
		{
			return (GUILibrary.MainView)field(form, "mainView");
		}

		/// <summary>
		/// Logs out and in again as name (password "secret") through the menu and the log-in
		/// screens.
		/// </summary>
		public static void logIn(string name)
		{
			answer = delegate(Form dialog)
			{
				if (dialog is GUILibrary.UserLoginForm)
				{
					find(dialog, "txtUsername").Text = name;
					find(dialog, "txtPassword").Text = "secret";
					return "Login";
				}
				if (dialog is GUILibrary.UserStartup)
					return "Next";
				return dialog is GUILibrary.Forms.Saving ? null : "Yes";
			};
			// The save queue at full speed, as at exit: the log-out's Saving dialog waits for it.
			Serializer.getInstance().faster();
			click("Menu", "Management", "Logout");
		}

		/// <summary>
		/// Presses a device key, through the message filters.
		/// </summary>
		public static void key(int code)
		{
			run(delegate { send(form, 0x100, code, 0, 0); });
		}

		/// <summary>
		/// The text of the page the view shows.
		/// </summary>
		public static string page()
		{
			return pageIn(form);
		}

		private static string pageIn(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				if (control is OpenNETCF.Windows.Forms.WebBrowser && control.Visible)
					return ((OpenNETCF.Windows.Forms.WebBrowser)control).DocumentText;
				string inner = pageIn(control);
				if (inner != null)
					return inner;
			}
			return null;
		}

		/// <summary>
		/// Hands the device's message (a key or a tap at a point of target) to the message filters,
		/// as the device's message loop does.
		/// </summary>
		public static void send(Control target, int msg, int wParam, int x, int y)
		{
			object[] args = new object[] { Microsoft.WindowsCE.Forms.Message.Create(target.Handle, msg, new IntPtr(wParam), new IntPtr((y << 16) | x)) };
			typeof(OpenNETCF.Windows.Forms.ApplicationEx).GetMethod("filterMessage", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
		}

		/// <summary>
		/// Hands a message for target (null: no window) to the window's message loop as it comes
		/// from the screen: to the message filters, then, unless one drops it, to target.
		/// </summary>
		public static void post(Control target, int msg, int wParam, int x, int y)
		{
			run(delegate
			{
				Message m = Message.Create(target == null ? IntPtr.Zero : target.Handle, msg, new IntPtr(wParam), new IntPtr((y << 16) | x));
				if (!Application.FilterMessage(ref m) && target != null)
					typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { m });
			});
		}
	}
}
