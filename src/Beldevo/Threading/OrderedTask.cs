/*
 * Runs queued callbacks one at a time, in FIFO order, on a thread-pool thread. QueueItem schedules
 * a worker only when the queue goes from empty to non-empty. The worker leaves each item in the
 * queue while it runs, which prevents a second worker from starting, and dequeues it afterwards.
 * When the queue drains, the worker wakes Wait callers and exits. While it works, the thread takes
 * this object's priority and background flag, which are restored afterwards; Enslaved exposes that
 * thread.
 */
using System;
using System.Threading;
using System.Collections;

namespace Beldevo.Threading
{
    [Serializable]
    public sealed class OrderedTask
    {
        public OrderedTask()
        {
        }

        public OrderedTask(ThreadPriority priority)
            : this()
        {
            _priority = priority;
        }

        public OrderedTask(ThreadPriority priority, bool isBackground)
            : this(priority)
        {
            _background = isBackground;
        }

        private ThreadPriority _priority = ThreadPriority.Normal;
        private bool _background = true;

        public object SyncRoot { get { return _list.SyncRoot; } }

        public ThreadPriority Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        public bool IsBackground
        {
            get { return _background; }
            set
            {
                // Applied to the live thread only when called from that thread. Otherwise the
                // value takes effect when the next worker starts.
                if (IsCurrent)
                    _thread.IsBackground = value;
                _background = value;
            }
        }

        Thread _thread;

        public Thread Enslaved
        {
            get
            {
                Thread thread;
                lock (SyncRoot)
                {
                    thread = _thread;
                }
                return thread;
            }
        }

        Queue _list = new Queue(6);


        /// <summary>
        /// The params array itself is the single state object the callback receives.
        /// </summary>
        public void QueueItemEx(WaitCallback call, params object[] param)
        {
            QueueItem(call, param);
        }


        public void QueueItem(WaitCallback call)
        {
            QueueItem(call, null);
        }

        public void QueueItem(WaitCallback call, object param)
        {
            lock (SyncRoot)
            {
                // Scheduling before Enqueue still works because Execute must take SyncRoot to
                // Peek, which it cannot do until this block ends.
                if (_list.Count == 0)
                    ThreadPool.QueueUserWorkItem(Execute);
                _list.Enqueue(new object[] { call, param });
            }
        }

        public void CallItemEx(WaitCallback call, params object[] param)
        {
            CallItem(call, param);
        }

        /// <summary>
        ///  由于 Task 的 Thread 问题，防止在 task 线程中调用造成死锁。
        /// </summary>
        /// <param name="call">调用目标</param>
        public void CallItem(WaitCallback call)
        {
            CallItem(call, null);
        }

        /// <summary>
        ///  由于 Task 的 Thread 问题，防止在 task 线程中调用造成死锁。请尽快返回。
        /// </summary>
        /// <param name="call">调用目标</param>
        /// <param name="param">传入的 参数</param>
        public void CallItem(WaitCallback call, object param)
        {
            // On the task's own thread, the call runs inline at once instead of being queued
            // behind the current item. Otherwise it is queued, and this method returns without
            // waiting for it.
            if (IsCurrent)
            {
                call(param);
                return;
            }
            QueueItem(call, param);
        }

        private void WrappedCall(object[] item)
        {
            WaitCallback call = (WaitCallback)item[0];
            object state = item[1];

            try
            {
                // Exceptions from the callback are swallowed so one failing item does not stop the
                // rest of the queue.
                call(state);
            }
            catch (Exception)
            { }
        }

        private void Execute(object state)
        {
            Thread thread = Thread.CurrentThread;

            thread.IsBackground = IsBackground;
            thread.Priority = Priority;

            lock (SyncRoot)
                _thread = thread;

            for (; ; )
            {
                object[] item;
                lock (SyncRoot)
                {
                    // Peek rather than Dequeue keeps the queue non-empty while the call runs.
                    item = (object[])_list.Peek();
                }

                WrappedCall(item);

                lock (SyncRoot)
                {
                    _list.Dequeue();
                    if (_list.Count == 0)
                    {
                        // Wakes threads blocked in Wait. _thread is cleared under the same lock,
                        // so IsCurrent becomes false.
                        Monitor.PulseAll(SyncRoot);
                        _thread = null;
                        break;
                    }
                }
            }

            // 线程池的重用，避免锁定线程池的线程
            thread.IsBackground = true;
            thread.Priority = ThreadPriority.Normal;
        }

        public void Wait(int time)
        {
            lock (SyncRoot)
            {
                if (_list.Count == 0)
                    return;
                // Returns on the first pulse or when the timeout expires. A time of -1 waits
                // without limit.
                Monitor.Wait(SyncRoot, time);
            }
        }

        public bool IsCurrent
        {
            get
            {
                // When the task is idle, Enslaved is null, so this is false on every thread.
                return Thread.CurrentThread.Equals(Enslaved);
            }
        }

    }
}
