// Stand-in for the Evvaro web services: the mail, blog and hot-item services send nothing; each
// call is appended to messages.log in the data folder as one line, the operation followed by
// its values as name="value" (backslash, quote, CR and LF escaped).
using System;
using System.IO;
using System.Text;

namespace EvvaroServer
{
	public class MessageLog
	{
		private static MessageLog instance;
		private string path;

		private MessageLog(string path)
		{
			this.path = path;
		}

		public static void open(string path)
		{
			instance = new MessageLog(path);
		}

		public static MessageLog getInstance()
		{
			return instance;
		}

		/// <summary>
		/// names and values alternate: name, value, name, value...
		/// </summary>
		public void write(string operation, string[] namesAndValues)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"));
			sb.Append(' ');
			sb.Append(operation);
			for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
			{
				sb.Append(' ');
				sb.Append(namesAndValues[i]);
				sb.Append("=\"");
				sb.Append(escape(namesAndValues[i + 1]));
				sb.Append('"');
			}
			lock (this)
			{
				StreamWriter w = new StreamWriter(path, true, new UTF8Encoding(false));
				w.WriteLine(sb.ToString());
				w.Close();
			}
		}

		private static string escape(string value)
		{
			if (value == null)
				return "";
			return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n");
		}
	}
}
