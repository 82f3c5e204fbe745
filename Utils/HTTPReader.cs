using System;
using System.Collections;
using System.IO;
using System.Net;

namespace Utils
{
	/// <summary>
	/// Reads a page over HTTP.
	/// </summary>
	public class HTTPReader
	{
		private HTTPReader()
		{
		}

		/// <summary>
		/// GETs the address and returns the body's lines; a failed request throws.
		/// </summary>
		public static string[] read(Uri address)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
			ArrayList lines = new ArrayList();
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			{
				StreamReader reader = new StreamReader(response.GetResponseStream());
				string line;
				while ((line = reader.ReadLine()) != null)
					lines.Add(line);
			}
			return (string[])lines.ToArray(typeof(string));
		}
	}
}
