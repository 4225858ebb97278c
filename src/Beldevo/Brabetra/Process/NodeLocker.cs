using System;
using System.Collections.Generic;
using System.Threading;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的锁: 写节点输出的资源(或输入)时, 同一节点一次只有一个线程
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
        private static readonly Dictionary<int, object> _inLocks = new Dictionary<int, object>();

        private static IDisposable Lock(Dictionary<int, object> locks, int nodeID)
        {
            object obj;
            lock (locks)
            {
                if (!locks.TryGetValue(nodeID, out obj))
                {
                    locks[nodeID] = obj = new object();
                }
            }
            return new Held(obj);
        }

        public static IDisposable LockResOut(int nodeID)
        {
            return Lock(_outLocks, nodeID);
        }

        /// <summary>写节点的输入(NodeResIn)时, 同一节点一次只有一个线程</summary>
        public static IDisposable LockResIn(int nodeID)
        {
            return Lock(_inLocks, nodeID);
        }
    }
}
