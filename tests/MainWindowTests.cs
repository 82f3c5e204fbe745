using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Evvaro;
using Microsoft.CSharp;
using Xunit;

namespace EvvaroTests
{
	[Collection("server")]
	public class MainWindowTests
	{
		private ServerFixture server;

		public MainWindowTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void FirstStartRunsTheWizardThenShowsMyHub()
		{
			MainWindow.start();
			Assert.Equal(new string[] { "Eula", "UserStartup", "FuwSettings", "FuwSuggestion", "FuwImportOpml", "FuwTutorial" }, MainWindow.firstStart);
			Assert.Equal("My Hub", MainWindow.firstTitle);
			Assert.True(UserManager.getInstance().UserID != -1);
		}

		/// <summary>
		/// Starts the program again in a process of its own, which prints the dialogs it shows
		/// and the view's title, then chooses Close.
		/// </summary>
		[Fact]
		public void ALaterStartLogsTheSavedUserInAndCloseSavesThenEnds()
		{
			MainWindow.start();
			Serializer.getInstance().waitUntilEmpty();
			string update = Path.Combine(server.ProgramFolder, "update");
			if (Directory.Exists(update))
				Directory.Delete(update, true);
			CompilerParameters options = new CompilerParameters(new string[] { "System.dll", "System.Windows.Forms.dll", Path.Combine(server.ProgramFolder, "Evvaro.exe"), Path.Combine(server.ProgramFolder, "EvvaroLibrary.dll") });
			options.GenerateExecutable = true;
			options.OutputAssembly = Path.Combine(server.ProgramFolder, "later.exe");
			Assert.False(new CSharpCodeProvider().CompileAssemblyFromSource(options,
				"using System.Windows.Forms; using System.Reflection; class Later { static Evvaro.Form1 form; static bool closing;" +
				"static void Main() { Timer timer = new Timer(); timer.Interval = 200; timer.Tick += tick; timer.Start(); form = new Evvaro.Form1(); OpenNETCF.Windows.Forms.ApplicationEx.Run(form); }" +
				"static object field(string name) { return typeof(Evvaro.Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form); }" +
				"static void tick(object sender, System.EventArgs e) { foreach (Form open in Application.OpenForms) if (open != form) System.Console.WriteLine(\"dialog \" + open.GetType().Name);" +
				"if (form.Visible && !closing) { closing = true; System.Console.WriteLine(\"title \" + ((GUILibrary.MainView)field(\"mainView\")).getTitle()); form.BeginInvoke(new MethodInvoker(((MenuItem)field(\"mnuClose\")).PerformClick)); } } }").Errors.HasErrors);
			File.Copy(Path.Combine(server.ProgramFolder, "EvvaroTests.dll.config"), Path.Combine(server.ProgramFolder, "later.exe.config"), true);

			ProcessStartInfo info = new ProcessStartInfo("mono", "later.exe");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.WorkingDirectory = server.ProgramFolder;
			Process later = Process.Start(info);
			string output = later.StandardOutput.ReadToEnd();
			Assert.True(later.WaitForExit(120000));
			// No log-in was asked: the first dialog is the saving screen, after My Hub was shown.
			int title = output.IndexOf("title My Hub");
			Assert.True(title >= 0);
			Assert.True(output.IndexOf("dialog ") > title);
			Assert.Equal(output.IndexOf("dialog Saving"), output.IndexOf("dialog "));
		}
	}
}
