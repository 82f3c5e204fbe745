/*
 * Ranks download urgency: Urgent is 0, Normal 1, Delayed 2.
 */
namespace DownloadManager
{
	public enum DownloadPriority : int
	{
		Delayed=2,
		Normal=1,
		Urgent=0,
	}
}
