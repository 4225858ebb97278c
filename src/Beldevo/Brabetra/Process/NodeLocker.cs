using System;
using System.Collections.Generic;
using System.Threading;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的锁: 写节点输出的资源时, 同一节点一次只有一个线程
    /// </summary>
    public static class NodeLocker
    {
        private sealed class Held : IDisposable
        {
            private object _lock;

            public Held(object obj)
            {
                Monitor.Enter(obj);
                _lock = obj;
            }

            public void Dispose()
            {
                var obj = Interlocked.Exchange(ref _lock, null);
                if (obj != null)
                {
                    Monitor.Exit(obj);
                }
            }
        }

        private static readonly Dictionary<int, object> _outLocks = new Dictionary<int, object>();

        public static IDisposable LockResOut(int nodeID)
        {
            object obj;
            lock (_outLocks)
            {
                if (!_outLocks.TryGetValue(nodeID, out obj))
                {
                    _outLocks[nodeID] = obj = new object();
                }
            }
            return new Held(obj);
        }
    }
}
