/*
 * A plain data holder for one parsed feed item, with fields defaulting to "".
 */
namespace Evvaro{
	public class RSSItem
	{
		public string Title = "";
		public string Link = "";
		public string pubDate = "";
		public string description = "";
		public string mediaLink ="";
		public string imageThumbnail = "";

		public override string ToString(){
			// Concatenates four fields with no separator.
			return Title+pubDate+mediaLink+imageThumbnail;
		}
		
	}
}
