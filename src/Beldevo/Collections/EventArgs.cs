/*
 * Extension methods that build and decorate keyed factories, where each key maps to a delegate
 * that takes the factory and returns a value. The singleton helpers register a delegate that
 * returns a fixed value. Make and MakeTry look up a key's delegate and call it with the same
 * factory. KeyedSingleton, CachedFactory, LocalFactory and FirstHit each wrap a packager in a
 * KeyedDelegate whose FindCall checks a dictionary owned by that wrapper before or after it asks
 * the wrapped packager. WrapSingleton adds a Buffered wrapper at a given order, so its function
 * runs until one call succeeds and that result is then reused.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Beldevo;
using Beldevo.Reflection;
using Beldevo.PlatformServices;

namespace Beldevo.Collections
{
    public static class KeyedFactoryExtension
    {
        /// <summary>
        /// The registered delegate ignores the factory it is given and always returns the val
        /// captured here.
        /// </summary>
        public static void AddSingleton<K, V>(this IKeyedFactory<K, V> obj, K key, V val)
        {
            obj.Add(key, delegate { return val; });
        }
        public static void SetSingleton<K, V>(this IKeyedFactory<K, V> obj, K key, V val)
        {
            obj.Set(key, delegate { return val; });
        }
        /// <summary>
        /// When Find returns null for the key, this returns default(V) (null for reference types)
        /// instead of failing.
        /// </summary>
        public static V MakeTry<K, V>(this IKeyedFactory<K, V> obj, K key)
        {
            var _func = obj.Find(key);
            return _func == null ? default(V) : _func(obj);
        }
        /// <summary>
        /// The key must be registered: a null result from Find makes this call throw
        /// NullReferenceException, so use MakeTry when the key may be absent.
        /// </summary>
        public static V Make<K, V>(this IKeyedFactory<K, V> obj, K key)
        {
            return obj.Find(key)(obj);
        }
        public static KeyedCache<K, V> CacheMake<K, V>(this IKeyedFactory<K, V> obj)
        {
            return new KeyedCache<K, V>() { Next = obj };
        }
        /// <summary>
        /// func receives the factory and the next delegate for the key; the Buffered wrapper keeps
        /// the result of its first successful run.
        /// </summary>
        public static void WrapSingleton<K, V>(this IKeyedPackager<K, V> hub, K key, int order, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func)
        {
            hub.Wrap(key, order, Buffered<K, V>.Wrap(key, func));
        }
        public static void WrapSingleton<K, V>(this IKeyedFactory<K, V> hub, K key, int order, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func)
        {
            // The cast throws InvalidCastException when the factory does not also implement
            // IKeyedPackager.
            WrapSingleton((IKeyedPackager<K, V>)hub, key, order, func);
        }
        public static void WrapMulti<K, V>(this IKeyedPackager<K, V> hub, int order, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func, params K[] keys)
        {
            // The same func instance is wrapped under every key, so it must not keep per-key
            // state; an empty keys array wraps nothing.
            foreach (var k in keys)
                hub.Wrap(k, order, func);
        }

        public static void WrapMulti<K, V>(this IKeyedFactory<K, V> obj, int order, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func, params K[] keys)
        {
            WrapMulti((IKeyedPackager<K, V>)obj, order, func, keys);
        }
        public static IKeyedPackager<K, V> KeyedSingleton<K, V>(this IKeyedPackager<K, V> obj)
        {
            // Maps each key to a delegate that returns the value built on first use; it is shared
            // by every lookup through this wrapper.
            var cache = new Dictionary<K, Func<IKeyedFactory<K, V>, V>>();
            return new KeyedDelegate<K,V>() { Next = obj,
                FindCall =  (IKeyedPackager<K, V> next, K key) =>
                {
                    Func<IKeyedFactory<K, V>, V> ret;
                    lock (cache)
                    {
                        if (cache.TryGetValue(key, out ret))
                            return ret;
                    }
                    var call = next.Find(key);
                    // A missing key is passed on as null and is not cached, so a key registered
                    // later can still be found.
                    if (call == null)
                        return call;
                    // The first lookup returns a lazy wrapper, not the value. The value is built
                    // the first time the wrapper is invoked, and later Finds hit the cache and get
                    // the constant delegate.
                    return hub =>
                        {
                            Func<IKeyedFactory<K, V>, V> ret2;
                            lock (cache)
                            {
                                if (!cache.TryGetValue(key, out ret2))
                                {
                                    // The underlying delegate runs while the cache lock is held,
                                    // so first uses of other keys through this wrapper wait for
                                    // it. If it throws, nothing is cached and the next call tries
                                    // again.
                                    var q = call(hub);
                                    cache[key] = ret2 = q2 => q;
                                }
                            }
                            return ret2(hub);
                        };
                }
            };

        }

        public static KeyedDelegate<K, V> CachedFactory<K, V>(this IKeyedPackager<K, V> obj)
        {
            // Unlike KeyedSingleton, this caches the delegate rather than its value, so each call
            // still runs that delegate again.
            var cache = new Dictionary<K, Func<IKeyedFactory<K, V>, V>>();
            return new KeyedDelegate<K, V>() { Next = obj,
                FindCall = (IKeyedPackager<K, V> next, K key) =>
                    {
                        Func<IKeyedFactory<K, V>, V> ret;
                        lock (cache)
                        {
                            if (cache.TryGetValue(key, out ret))
                                return ret;
                        }
                        var call = next.Find(key);
                        // Null results are not cached, so a missing key is looked up again each
                        // time.
                        if (call != null)
                            lock (cache)
                                ret = cache[key] = call;
                        return ret;
                    }
                };
        }
        public static KeyedDelegate<K, V> LocalFactory<K, V>(this IKeyedPackager<K, V> obj)
        {
            var cache = new Dictionary<K, Func<IKeyedFactory<K, V>, V>>();
            return new KeyedDelegate<K, V>() { Next = obj,
                FindCall = (IKeyedPackager<K, V> next, K key) =>
                {
                    Func<IKeyedFactory<K, V>, V> call;
                    if (cache.TryGetValue(key, out call))
                        return call;
                    // Null results are stored too, so a key that is missing on its first lookup
                    // keeps returning null from this wrapper.
                    return cache[key] = next.Find(key);
                }
            };
        }

        /// <summary>
        /// A one-shot gate: Wait returns at once after Pulse has run; otherwise it blocks until
        /// Pulse wakes all waiters.
        /// </summary>
        class WaitHit
        {
            bool Hit;
            public void Wait()
            {
                lock (this)
                {
                    if (Hit)
                        return;
                    Monitor.Wait(this);
                }
            }
            public void Pulse()
            {
                lock (this)
                {
                    Hit = true;
                    Monitor.PulseAll(this);
                }
            }
        }
        /// <summary>
        /// For each key, call(next, key) runs once before the first lookup, so it can register the
        /// key's delegate on demand.
        /// </summary>
        public static KeyedDelegate<K, V> FirstHit<K, V>(this IKeyedPackager<K, V> obj, Action<IKeyedPackager<K, V>, K> call)
        {
            var hit = new Dictionary<K, WaitHit>();
            return new KeyedDelegate<K, V>() { Next = obj,
                FindCall = (IKeyedPackager<K, V> next, K key) =>
                    {
                        // Monitor.Enter and Monitor.Exit are used instead of lock so the
                        // dictionary is released before call runs or a thread waits.
                        Monitor.Enter(hit);
                        WaitHit wh;
                        if (hit.TryGetValue(key, out wh))
                        {
                            Monitor.Exit(hit);
                            // A null entry means the first call has already finished, so no wait
                            // is needed.
                            if (wh != null)
                                wh.Wait();
                        }
                        else
                        {
                            // This thread is the first for the key; threads that arrive meanwhile
                            // find wh and block in Wait.
                            hit[key] = wh = new WaitHit();
                            Monitor.Exit(hit);
                            try
                            {
                                call(next, key);
                            }
                            finally
                            {
                                // This runs even if call throws. Waiters are released and the
                                // entry becomes null, so call is not retried for this key and the
                                // exception reaches only the first caller.
                                wh.Pulse();
                                Monitor.Enter(hit);
                                hit[key] = null;
                                Monitor.Exit(hit);
                            }
                        }
                        return next.Find(key);
                    }
                };
        }

        /// <summary>
        /// Holds one key's wrapping function and the value from its first successful run.
        /// </summary>
        class Buffered<K, V>
        {
            Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> _func;
            V _val;
            K _key;
            private Buffered(K key, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func)
            {
                _key = key;
                _func = func;
            }
            void Evalue(IKeyedFactory<K, V> hub, Func<IKeyedFactory<K, V>, V> call)
            {
                _val = _func(hub, call);
                // _func is cleared only after _val is stored. If _func throws, _func stays set and
                // the next Call runs it again.
                _func = null;
            }
            V Call(IKeyedFactory<K, V> hub, Func<IKeyedFactory<K, V>, V> call)
            {
                // Once the value exists, this returns it without locking. The check is repeated
                // under the lock so only one thread evaluates.
                if (_func == null)
                    return _val;
                lock (this)
                {
                    if (_func == null)
                        return _val;
                    Evalue(hub, call);
                }
                // Only the thread that evaluated reaches this point. It asks the packager to
                // RemoveAfter this Call for the key, then drops its reference to the key.
                var hublike = hub as IKeyedPackager<K, V>;
                if (hublike != null)
                    hublike.RemoveAfter(_key, Call);
                _key = default(K);
                return _val;
            }

            public static Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> Wrap(K key, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func)
            {
                // The returned bound method keeps this Buffered instance alive as its state.
                return new Buffered<K, V>(key, func).Call;
            }
        }
    }
}
