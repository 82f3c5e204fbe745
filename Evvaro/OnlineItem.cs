/*
 * Holds five text fields for one entry read online: description, link, title, date and enclosure.
 * The constructor sets them once, and they are exposed only through getters. No field is parsed or
 * validated, so the date stays as text.
 */
namespace Evvaro
{
	/// <summary>
	/// Description résumée de OnlineItem.
	/// </summary>
	public class OnlineItem
	{
		private string description;
		private string link;
		private string title;
		private string date;
		private string enclosure;
	
		/// <summary>
		/// The arguments come in the order description, link, title, date, enclosure. This differs
		/// from the order in which the fields are assigned.
		/// </summary>
		public OnlineItem(string desc, string link, string title, string date, string enclosure)
		{
			this.description = desc;
			this.date = date;
			this.link = link;
			this.title = title;
			this.enclosure = enclosure;
		}

		public string getTitle()
		{
			return this.title;
		}

		public string getDate()
		{
			return this.date;
		}

		public string getDescription()
		{
			return this.description;
		}
		
		public string getLink()
		{
			return this.link;
		}

		public string getEnclosure()
		{return this.enclosure;}

	}
}
