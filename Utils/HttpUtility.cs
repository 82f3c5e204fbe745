namespace Utils
{
	/// <summary>
	/// HTML and URL encoding, handed on to the framework's System.Web.HttpUtility.
	/// </summary>
	public class HttpUtility
	{
		private HttpUtility()
		{
		}

		public static string HtmlEncode(string s)
		{
			return System.Web.HttpUtility.HtmlEncode(s);
		}

		public static string HtmlDecode(string s)
		{
			return System.Web.HttpUtility.HtmlDecode(s);
		}

		public static string UrlEncode(string s)
		{
			return System.Web.HttpUtility.UrlEncode(s);
		}

		public static string UrlDecode(string s)
		{
			return System.Web.HttpUtility.UrlDecode(s);
		}
	}
}
