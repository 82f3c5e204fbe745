using Pickle;

namespace Evvaro
{
	/// <summary>
	/// Summary description for SendEmailConfig.
	/// </summary>
	public class SendEmailConfig : ConfigItem
	{
		/// <summary>
		/// Both values fall back to an empty string when no e-mail has yet been sent.
		/// </summary>
		public SendEmailConfig()
		{
		}

		public SendEmailConfig ( PickleToken uselessToken)
		{
		}

		
		/// <summary>
		/// Gets or sets the recent recipient.
		/// </summary>
		/// <value>The recent recipient.</value>
		public string RecentRecipient
		{
			get
			{
				// The default is returned but not stored until the property is set.
				return (string) getValue("recentRecipient","");
			}
			set
			{
				setValue("recentRecipient",value);
			}
		}

		/// <summary>
		/// Gets or sets the recent comments.
		/// </summary>
		/// <value>The recent comments.</value>
		public string RecentComments
		{
			get
			{
				return (string) getValue("recentComments","");
			}
			set
			{
				setValue("recentComments",value);
			}
		}
	}
}
