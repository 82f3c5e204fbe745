using System.Collections;

namespace Utils.ObservatorPattern
{
	/// <summary>
	/// Keeps the observers of an object and notifies them. Notifications run on download threads
	/// while the UI thread adds and removes observers, so the list is used under a lock and
	/// observers are called outside it. The list is not part of what subclasses pickle.
	/// </summary>
	public abstract class Observable
	{
		private ArrayList observators = new ArrayList();

		public void addObservator(Observator o)
		{
			lock (observators)
			{
				if (!observators.Contains(o))
					observators.Add(o);
			}
		}

		public void removeObservator(Observator o)
		{
			lock (observators)
			{
				observators.Remove(o);
			}
		}

		public bool isCurrentObservator(Observator o)
		{
			lock (observators)
			{
				return observators.Contains(o);
			}
		}

		/// <summary>
		/// Calls notify(this, null) on each observer.
		/// </summary>
		public void notifyAll()
		{
			notifyAllWithParameter(null);
		}

		/// <summary>
		/// Calls notify(this, param) on each observer once; one removed during the round is not
		/// called after its removal.
		/// </summary>
		public void notifyAllWithParameter(object param)
		{
			Observator[] current;
			lock (observators)
			{
				current = (Observator[])observators.ToArray(typeof(Observator));
			}
			foreach (Observator o in current)
			{
				if (isCurrentObservator(o))
					o.notify(this, param);
			}
		}
	}
}
