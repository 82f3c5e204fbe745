using System;
using System.IO;

namespace Utils2003
{
	/// <summary>
	/// Writes trace lines to debug.log in the program's folder. Lines come from the UI thread and
	/// from worker threads at once, so every write is done under one lock.
	/// </summary>
	public class DebugLogger
	{
		private static DebugLogger instance;
		private static object padlock = new object();
		private StreamWriter writer;
		private string path;

		private DebugLogger()
		{
			path = Path.Combine(Path.GetDirectoryName(typeof(DebugLogger).Assembly.Location), "debug.log");
		}

		public static DebugLogger getInstance()
		{
			lock (padlock)
			{
				if (instance == null)
					instance = new DebugLogger();
				return instance;
			}
		}

		/// <summary>
		/// Appends the line with the time it was written; the file is opened again after close().
		/// </summary>
		public void writeLine(string line)
		{
			lock (padlock)
			{
				try
				{
					if (writer == null)
					{
						writer = new StreamWriter(path, true);
						writer.AutoFlush = true;
					}
					writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + line);
				}
				catch (IOException)
				{
				}
			}
		}

		/// <summary>
		/// Ends the log: the file is flushed and closed.
		/// </summary>
		public void close()
		{
			lock (padlock)
			{
				if (writer != null)
				{
					writer.Close();
					writer = null;
				}
			}
		}
	}
}
