/*
 * Hands out reader-writer locks per key and counts references to them. Find creates or reuses the
 * lock for a key, and Unref drops a reference and disposes the lock once the count reaches zero.
 * The lock for a new key comes from a creator registered for the key type, otherwise from Default.
 * The extension methods pair each Find with an Unref by returning an IDisposable that releases
 * both the lock and the reference, so callers can use a using block.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Beldevo.Threading {
    public sealed class LockShop {

        public static LockShop DefaultShop() {
            return new LockShop() {
                Default = key => new DefaultRWLock()
            };
        }

        private class LockRef {
            public int Refs;
            public ILockRW Lock;
        }

        private Dictionary<object, LockRef> _locks = new Dictionary<object, LockRef>();
        private Dictionary<Type, Func<object, ILockRW>> _creator = new Dictionary<Type, Func<object, ILockRW>>();

        public Func<object, ILockRW> Default { get; set; }

        public ILockRW Find(Object key, Type keyType) {
            lock (_locks) {
                LockRef r;
                // A key already in use shares the existing lock, and every Find must be matched by
                // one Unref.
                if (_locks.TryGetValue(key, out r)) {
                    ++r.Refs;
                    return r.Lock;
                }

                r = new LockRef() { Refs = 1 };
                Func<object, ILockRW> c;
                // The lookup uses the exact type passed in (typeof(T) from the extension), not the
                // key's runtime type. Default must be set when no creator matches.
                if (_creator.TryGetValue(keyType, out c)) {
                    r.Lock = c(key);
                }
                else {
                    r.Lock = Default(key);
                }
                _locks[key] = r;
                return r.Lock;
            }
        }

        public void Unref(Object key) {
            LockRef r;
            bool removed = false;
            lock (_locks) {
                // Throws KeyNotFoundException for a key with no outstanding Find.
                r = _locks[key];
                if (--r.Refs == 0) {
                    _locks.Remove(key);
                    removed = true;
                }
            }
            // Dispose runs after leaving the monitor, so a slow Dispose does not hold up work on
            // other keys.
            if (removed) {
                IDisposable d = r.Lock as IDisposable;
                if (d != null) d.Dispose();
            }
        }

        public void Register(Type keyType, ILockRW lockInst) {
            lock (_locks) {
                // Every key of this type shares the single given instance. Dictionary.Add throws
                // ArgumentException if the type is already registered.
                _creator.Add(keyType, key => lockInst);
            }
        }

        public void Register(Type keyType, Func<Object, ILockRW> creator) {
            lock (_locks) {
                _creator.Add(keyType, creator);
            }
        }
    }

    public static class LockExtension {


        private class DisposeLock : IDisposable {
            public ILockRW Lock;
            public Action<ILockRW> Call { get; set; }

            public void Dispose() {
                // Exchange clears Lock atomically, so Call runs at most once even if Dispose is
                // called twice or from two threads.
                var lockObj = Interlocked.Exchange(ref Lock, null);
                if (lockObj != null) Call(lockObj);

            }
        }


        public static Boolean LockRead(this ILockRW obj) {
            // Passes -1 as the timeout; ExclusiveLock hands it to Monitor.TryEnter, which then
            // waits without limit.
            return obj.LockRead(-1);
        }

        public static bool LockWrite(this ILockRW obj) {
            return obj.LockWrite(-1);
        }

        public static ILockRW Find<T>(this LockShop shop, T key) {
            return shop.Find(key, typeof(T));
        }

        public static void Register<T>(this LockShop shop, Func<Object, ILockRW> creator) {
            shop.Register(typeof(T), creator);
        }

        public static void Register<T>(this LockShop shop, ILockRW obj) {
            shop.Register(typeof(T), obj);
        }

        public static IDisposable LockRead<T>(this LockShop shop, T key, int timeout) {
            var lockObj = shop.Find(key);
            // The reference taken by Find is kept until the returned object is disposed.
            if (lockObj.LockRead(timeout)) {
                return new DisposeLock() {
                    Lock = lockObj, Call = o => {
                        o.UnlockRead();
                        shop.Unref(key);
                    }
                };
            }
            else {
                //这种情况出现，要求调用方必须处理异常
                //不太可能
                shop.Unref(key);
                // The reference was dropped just before this, so a timed-out call leaves the count
                // as it was.
                throw new TimeoutException();
            }
        }

        public static IDisposable LockRead<T>(this LockShop shop, T key) {
            return shop.LockRead(key, -1);
        }

        public static IDisposable LockWrite<T>(this LockShop shop, T key, int timeout) {
            var lockObj = shop.Find(key);
            if (lockObj.LockWrite(timeout)) {
                return new DisposeLock() {
                    Lock = lockObj, Call = o => {
                        o.UnlockWrite();
                        shop.Unref(key);
                    }
                };
            }
            else {
                shop.Unref(key);
                throw new TimeoutException();
            }
        }

        public static IDisposable LockWrite<T>(this LockShop shop, T key) {
            return shop.LockWrite(key, -1);
        }
    }
    
    public class DefaultRWLock : ILockRW {
        RWLock _lock = new RWLock();

        public bool LockRead(int timeout) {
            return _lock.LockRead(timeout);
        }

        public void UnlockRead() {
            _lock.UnlockRead();
        }

        public bool LockWrite(int timeout) {
            return _lock.LockWrite(timeout);
        }

        public void UnlockWrite() {
            _lock.UnlockWrite();
        }
    }

    public class ExclusiveLock : ILockRW {
        public bool LockRead(int timeout) {
            // Reads and writes share one monitor on this instance, so readers also exclude each
            // other. Monitor is reentrant for the owning thread, and Exit from another thread
            // throws SynchronizationLockException.
            return System.Threading.Monitor.TryEnter(this, timeout);
        }

        public void UnlockRead() {
            System.Threading.Monitor.Exit(this);
        }

        public bool LockWrite(int timeout) {
            return LockRead(timeout);
        }

        public void UnlockWrite() {
            UnlockRead();
        }
    }
}
