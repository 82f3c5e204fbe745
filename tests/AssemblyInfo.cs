using System.Collections.Generic;
using Xunit;
using Xunit.Abstractions;

// The program keeps its state in singletons and files beside its assemblies: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("EvvaroTests.StatusMonitorsLast", "EvvaroTests")]

namespace EvvaroTests
{
	/// <summary>
	/// A view's status monitor polls the disk from then on and warns once it runs low: the disk
	/// space tests, which make it run low, come before any view, and the main window, which stays
	/// open, comes after all the others.
	/// </summary>
	public class StatusMonitorsLast : ITestCollectionOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
		{
			List<ITestCollection> first = new List<ITestCollection>();
			List<ITestCollection> middle = new List<ITestCollection>();
			List<ITestCollection> last = new List<ITestCollection>();
			foreach (ITestCollection collection in testCollections)
			{
				if (collection.DisplayName == "disk space")
					first.Add(collection);
				else if (collection.DisplayName == "main window")
					last.Add(collection);
				else
					middle.Add(collection);
			}
			first.AddRange(middle);
			first.AddRange(last);
			return first;
		}
	}
}
