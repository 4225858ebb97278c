using System;
using System.Linq;
using Brabetra.Cache;
using EventSys;
using Xunit;

namespace Brabetra.Tests
{
    public class QueueAndCacheTests
    {
        [Serializable]
        private class Stamp : Event
        {
        }

        [Fact]
        public void EventQueuePeeksFromAnIdAndClearMovesTheHead()
        {
            var queue = new EventQueue();
            var first = new Stamp();
            var second = new Stamp();
            queue.Push(first);
            queue.Push(second);

            QueuedEvent[] peek = queue.Peek(1);
            Assert.Equal(new[] { 1 }, peek.Select(e => e.EventID));
            Assert.Same(second, peek[0].Event);

            queue.Clear();
            queue.Push(new Stamp());
            Assert.Equal(2, queue.HeadID);
            Assert.Equal(new[] { 2 }, queue.Peek(0).Select(e => e.EventID));
        }

        [Fact]
        public void NamedIntKeyCacheIsFilledFetchedByNameAndSnapshot()
        {
            ICacheManager manager = new CacheManager();
            manager.CreateIntKeyCache<string>("JTPS").Add(100, "Norm");

            var cache = manager.Fetch<IIntKeyCache<string>>("JTPS");
            cache.Set(18, "Trap");

            Assert.True(manager.Constains("JTPS"));
            Assert.Equal("Norm", cache.Get(100));
            Assert.Equal(new[] { "Norm", "Trap" }, cache.Snapshot().OrderBy(s => s));
        }
    }
}
