/*
 * Lets threads take shared, reentrant entry or one exclusive lock, much like a reader-writer lock.
 * _reside counts each thread's nested entries. _lock starts signalled and is kept reset while any
 * thread is resident, so Lock blocks until the last one leaves. _locking counts threads waiting
 * for or holding the exclusive lock, and a new first entry waits while it is non-zero, so a
 * pending Lock is not starved. The Batch methods save a thread's whole state as a signed count,
 * negative for the lock owner, and restore it later.
 */
using System.Collections.Generic;
using System.Threading;

namespace Beldevo.Threading
{
    public class EntrySync
    {
        /// <summary>
        /// Entry count per thread. The lock owner is entered here too, with a count of 1.
        /// </summary>
        Dictionary<Thread, int> _reside = new Dictionary<Thread, int>(16);
        AutoResetEvent _lock = new AutoResetEvent(true);
        /// <summary>
        /// Threads inside Lock or holding the lock. Reaching zero triggers PulseAll, which wakes
        /// FirstEnter waiters.
        /// </summary>
        int _locking;
        Thread _lockOwner;

        private object SyncRoot { get { return ((System.Collections.ICollection)_reside).SyncRoot; } }

        /// <summary>
        /// 成功中断一次。
        /// 重新拿回可进入的权利
        /// </summary>
        public bool Lock(int time)
        {
            Thread cur;
            lock (SyncRoot)
            {
                // With time zero and residents present, the wait cannot succeed, so it returns
                // before touching _locking.
                if (_reside.Count > 0 && time == 0)
                    return false;
                _locking++;
            }

            if (_lock.WaitOne(time, false))
            {
                cur = Thread.CurrentThread;
                lock (SyncRoot)
                {
                    // Recording the owner makes later FirstEnter calls from other threads wait in
                    // their loop.
                    _lockOwner = cur;
                    _reside[cur] = 1;      // 修改表项不会修改字典，无需再拿 _lock ，与 _lock 只是授权关系
                }
                return true;
            }

            // A timed-out wait undoes its increment. Waking waiters matters when this was the last
            // pending locker.
            lock (SyncRoot)
                if (--_locking == 0)
                    Monitor.PulseAll(SyncRoot);
            return false;
        }

        /// <summary>
        /// 重新设置进入权限
        /// </summary>
        public void Unlock()
        {
            Thread cur = Thread.CurrentThread;

            // Removes the caller's entry whatever its count. Setting _lock lets the next waiting
            // Lock through.
            lock (SyncRoot)
            {
                _lockOwner = null;      // unlock 与其他不同，可以不同线程进行中断与重入
                _reside.Remove(cur);    // 修改表项不会修改字典，无需再拿 _lock
                _lock.Set();            // 刷新活动
                if (--_locking == 0)
                    Monitor.PulseAll(SyncRoot);
            }
        }

        protected void FirstEnter(Thread cur)
        {
            lock (SyncRoot)
            {
                // Monitor.Wait releases SyncRoot while waiting, so Lock and Unlock can run and
                // pulse.
                while (_lockOwner != null)
                {
                    Monitor.Wait(SyncRoot);
                }
                // Only the first resident resets _lock; later entrants join an event that is
                // already reset.
                if (_reside.Count == 0)
                {
                    while (_locking != 0)
                    {
                        // 拿不到 _lock 不能标注 _locked 表明自己也是锁定的线程。
                        // 避免重入误入，不到 _lock 就不该是 _locked
                        Monitor.Wait(SyncRoot);
                    }
                    _lock.Reset();
                }
                _reside[cur] = 1;
            }
        }

        protected void FinalLeave(Thread cur)
        {
            lock (SyncRoot)
            {
                _reside.Remove(cur);
                // When the last resident leaves, setting _lock lets a waiting Lock proceed.
                if (_reside.Count == 0)
                    _lock.Set();
            }
        }


        #region Batch

        /// <summary>
        /// 接触线程核心状态的，其他方法假若调用修改状态等方法，引发的复杂性极高，调用约束多
        /// </summary>
        public int BatchLeave()
        {
            Thread cur = Thread.CurrentThread;
            int count;

            lock (SyncRoot)
            {
                // Throws KeyNotFoundException if the current thread is not resident.
                count = _reside[cur];
                FinalLeave(cur);
            }

            return count;
        }

        /// <summary>
        /// 注意："reside 包括了 locked " ;
        /// </summary>
        public void BatchEnter(int count)
        {
            Thread cur = Thread.CurrentThread;
            FirstEnter(cur);                // 拿得到，不会中断
            // cur 没有任何修改
            lock (SyncRoot)
            {
                // FirstEnter stored 1, and the saved count replaces it, so one Leave per original
                // entry is needed again.
                _reside[cur] = count;
            }
            return;
        }

        public int BatchUnlock()
        {
            Thread cur = Thread.CurrentThread;
            int count;

            lock (SyncRoot)
            {
                // Example: an owner that nested once returns -2 and is unlocked. A thread entered
                // three times shared returns 3 and leaves fully.
                if (cur == _lockOwner)
                {
                    count = _reside[cur];
                    Unlock();
                    return -count;
                }
            }

            return BatchLeave();
        }

        /// <summary>
        /// 一定不会中断。
        /// 尝试性锁定，在 batchLock()，前取消所有 entry 或修改lock 后新的 enter。
        /// 避免线程状态没有更新 count，留下没有授权
        /// 一旦锁定不要尝试暂缓或者暂时解锁，因为会失败。
        /// 即不要对 BatchLock 调用中间过程插入毛病。
        /// </summary>
        public void BatchLock(int count)
        {
            Thread cur = Thread.CurrentThread;
            // A positive count restores shared entry, and zero or negative takes the exclusive
            // path. So BatchLock(-2) blocks on Lock(-1) with no timeout, then sets the count back
            // to 2.
            if (count > 0)
            {
                BatchEnter(count);
                return;
            }

            Lock(-1);                       // this code is the most important code!
            count = -count;
            lock (SyncRoot)
            {
                _reside[cur] = count;
            }
        }

        /// <summary>
        /// 第一次链接返回 true
        /// </summary>
        public bool Enter(Thread cur)
        {
            if (!IsResident(cur))
            {
                FirstEnter(cur);
                return true;
            }
            // A resident thread, including the lock owner, only bumps its count here and never
            // waits.
            lock (SyncRoot)
                _reside[cur] = _reside[cur] + 1;
            return false;
        }

        /// <summary>
        /// 返回是否完全释放
        /// </summary>
        public bool Leave(Thread cur)
        {
            int count;

            lock (SyncRoot)
            {
                count = _reside[cur];
                // Example: a count of 2 becomes 1 and is stored. A count of 1 reaches 0, and
                // FinalLeave removes the thread.
                if (--count > 0)
                {
                    _reside[cur] = count;
                    return false;
                }
                FinalLeave(cur);
            }

            return true;
        }
        #endregion

        #region attach

        public bool IsResident(Thread cur)
        {
            bool resident;
            lock (SyncRoot)
                resident = _reside.ContainsKey(cur);
            return resident;
        }


        public bool Enter()
        {
            return Enter(Thread.CurrentThread);
        }

        public bool Leave()
        {
            return Leave(Thread.CurrentThread);
        }

        public bool IsResident()
        {
            return IsResident(Thread.CurrentThread);
        }
        #endregion
    }
}
