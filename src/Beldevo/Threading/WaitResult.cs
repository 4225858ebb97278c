/*
 * Provides two monitor-based synchronizers: WaitResult blocks callers of Wait until Pulse stores a
 * result and wakes them all, and RWLock is a reader-writer lock in which waiting writers hold off
 * new readers. RWLock guards its counters with _lock and queues writers on _lockWrite; every path
 * that takes both locks takes _lockWrite first.
 */
#region Using directives

using System.Threading;
using Beldevo.Ghost.Persist;

#endregion


namespace Beldevo.Threading
{
    // 此类是专门用于进程间传递结果的. 例如结果是代理的话,跨域就失去了本来的目的.
    // 因此跨域无法使用此结果,而必须使用 WaitResorce 方式来解决.
    public class WaitResult<T>
    {
        public bool IsCompleted { get; private set; }
        public T Result { get; private set; }

        /// <summary>
        /// The loop waits again after any wakeup that arrives before completion; once Pulse has
        /// run, Wait returns at once with the stored Result.
        /// </summary>
        public T Wait() {
            Monitor.Enter(this);
            try {
                while (!IsCompleted)
                    Monitor.Wait(this);
            }
            finally {
                Monitor.Exit(this);
            }
            return Result;
        }

        public void Pulse(T result) {
            Monitor.Enter(this);
            try {
                IsCompleted = true;
                Result = result;
                Monitor.PulseAll(this);
            }
            finally {
                Monitor.Exit(this);
            }
        }
    }

    public sealed class RWLock
    {
        /// <summary>
        /// Readers wait on _lock, which also guards the four counters; writers wait their turn on
        /// _lockWrite.
        /// </summary>
        private object _lock = new object();
        private object _lockWrite = new object();

        /// <summary>
        /// Timed waits shrink to a quarter after each unsuccessful wakeup and stop below this many
        /// milliseconds: 1000 becomes 250, then 62, then 15, which ends the wait.
        /// </summary>
        private const int AtomWAIT = 30;

        private int _read;
        private int _readWait;
        private int _write;
        private int _writeWait;

        [System.Diagnostics.Conditional("Debug")]
        public void Trace() {
            lock(_lock) {
            }
        }

        /// <summary>
        /// Any waiting writer stops new readers, so readers that keep arriving do not hold a
        /// waiting writer off.
        /// </summary>
        private bool CanRead() {
            return _write + _writeWait == 0;
        }

        private bool CanWrite() {
            return _read + _write == 0;
        }

        public void LockRead() {
            LockRead(-1);
        }

        public bool LockRead(int timeout) {
            lock (_lock) {
                if (CanRead()) {
                    ++_read;
                    return true;
                }
                ++_readWait;
                // A woken reader also enters while other readers hold the lock, even if writers
                // are waiting; a timeout of -1 waits without limit and is never shrunk.
                while (Monitor.Wait(_lock, timeout))
                    if ((_read > 0) || CanRead()) {
                        ++_read;
                        --_readWait;
                        return true;
                    }
                    else {
                        if (timeout != -1) {
                            timeout /= 4;
                            if (timeout < AtomWAIT)
                                break;
                        }
                    }

                --_readWait;
                return false;
            }
        }

        /// <summary>
        /// Only the last reader out, and only when writers are waiting, pulses one writer; Pulse
        /// requires _lockWrite to be held, hence the outer lock.
        /// </summary>
        public void UnlockRead() {
            lock (_lockWrite) {
                lock (_lock) {
                    if (--_read > 0)
                        return;
                    if (_writeWait == 0)
                        return;
                }
                Monitor.Pulse(_lockWrite);
            }
        }

        public void LockWrite() {
            LockWrite(-1);
        }

        public bool LockWrite(int timeout) {
            lock (_lockWrite) {
                lock (_lock)
                    if (CanWrite()) {
                        _write = 1;
                        return true;
                    }
                    else
                        ++_writeWait;

                // Monitor.Wait releases _lockWrite so readers can unlock and pulse; _write is a
                // flag of 0 or 1, not a count.
                while (Monitor.Wait(_lockWrite, timeout)) {
                    lock (_lock)
                        if (_write == 0) {
                            --_writeWait;
                            _write = 1;
                            return true;
                        }
                    if (timeout != -1) {
                        timeout /= 4;
                        if (timeout < AtomWAIT)
                            break;
                    }
                }
            }

            // After giving up, the writer tries the lock once more; otherwise, if its leaving
            // unblocks waiting readers, it wakes them so they do not keep waiting on a writer that
            // has left.
            lock (_lock) {
                --_writeWait;

                if (CanWrite()) {
                    _write = 1;
                    return true;
                }

                if (_readWait == 0)
                    return false;

                if (CanRead())
                    Monitor.PulseAll(_lock);

                return false;
            }
        }

        /// <summary>
        /// With no waiting writer, all readers are woken; otherwise one writer is pulsed and
        /// readers keep waiting.
        /// </summary>
        public void UnlockWrite() {
            lock (_lockWrite) {
                lock (_lock) {
                    _write = 0;
                    if (_writeWait == 0) {
                        if (_readWait > 0)
                            Monitor.PulseAll(_lock);
                        return;
                    }
                }
                Monitor.Pulse(_lockWrite);
            }
        }

    }
}
