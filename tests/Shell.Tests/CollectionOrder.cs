using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("Shell.Tests.CollectionOrder", "Shell.Tests")]

namespace Shell.Tests
{
    /// <summary>
    /// Runs DocumentTests last: after its Execute test, explorer trees of connections added later in the same process
    /// don't finish loading (an open point, not found yet), which the other classes' jobs wait on.
    /// </summary>
    public class CollectionOrder : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(collection => collection.DisplayName.EndsWith(".DocumentTests") ? 1 : 0);
        }
    }
}
