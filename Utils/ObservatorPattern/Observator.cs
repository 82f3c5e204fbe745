namespace Utils.ObservatorPattern
{
	/// <summary>
	/// Told by an Observable when it changes: sender is the Observable, param what changed (or null).
	/// </summary>
	public interface Observator
	{
		void notify(object sender, object param);
	}
}
