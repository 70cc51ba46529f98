using System.Linq;
using Calrito.Opc.Client.UIModel.AdvancedCollections;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    public class UIModelTests
    {
        [Fact]
        public void ObservableQueueKeepsNewestFirstAndDropsOldestPastItsSize()
        {
            var queue = new ObservableQueue<int>(3);
            foreach (var i in new[] { 1, 2, 3, 4 })
            {
                queue.Enqueue(i);
            }
            Assert.Equal(new[] { 4, 3, 2 }, queue.ToArray());
        }
    }
}
