using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("StartTestOrder", "Tests")]

/// <summary>
/// Runs the test classes in name order, so that every run meets the game's singletons in the same
/// state.
/// </summary>
public class StartTestOrder : ITestCollectionOrderer
{
	public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
	{
		return collections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
	}
}
