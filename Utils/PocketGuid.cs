using System;

namespace Utils
{
	/// <summary>
	/// Guids, and the names of the temporary accounts of the no-account mode.
	/// </summary>
	public class PocketGuid
	{
		private const string temporaryPrefix = "TemporaryUser";

		private PocketGuid()
		{
		}

		public static Guid NewGuid()
		{
			return Guid.NewGuid();
		}

		/// <summary>
		/// A new temporary user name: the prefix followed by 32 hexadecimal digits.
		/// </summary>
		public static string generateTemporaryUsername()
		{
			return temporaryPrefix + NewGuid().ToString("N");
		}

		/// <summary>
		/// True for a name made by generateTemporaryUsername.
		/// </summary>
		public static bool IsTemporaryUser(string username)
		{
			if (username == null || username.Length != temporaryPrefix.Length + 32 || !username.StartsWith(temporaryPrefix))
				return false;
			foreach (char c in username.Substring(temporaryPrefix.Length))
			{
				if (Uri.IsHexDigit(c) == false)
					return false;
			}
			return true;
		}
	}
}
