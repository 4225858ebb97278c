/*
 * Registers services in a Hashtable keyed by Type and locks its SyncRoot for each lookup and
 * change. The extension methods key by the generic argument, so a service added with Add<IFoo> is
 * found by Find<IFoo> or Find(typeof(IFoo)), not by its runtime type.
 */
using System;
using System.Collections;

namespace Beldevo.PlatformServices {

    [Serializable]
    public class Indexing : IIndexing {

        private Hashtable _service = new Hashtable(6);

        public ICollection Services {
            get { return _service.Keys; }
        }

        public object Find(Type svcType) {
            Object svc;
            lock (_service.SyncRoot) {
                // The Hashtable indexer returns null for an unregistered type.
                svc = _service[svcType];
            }
            return svc;
        }

        public bool IsDefined(Type svcType) {
            bool result;
            lock (_service.SyncRoot) {
                result = _service.Contains(svcType);
            }
            return result;
        }

        [Updating]
        public void Add(Type svcType, object svc) {
            lock (_service.SyncRoot) {
                // Assigning through the indexer replaces an existing registration instead of
                // throwing.
                _service[svcType] = svc;
            }
        }

        [Updating]
        public void Remove(Type svcType) {
            lock (_service.SyncRoot) {
                _service.Remove(svcType);
            }
        }
    }

    public static class IndexingExtension {

        public static void Add<T>(this IIndexing obj, T svc) where T : class {
            obj.Add(typeof(T), svc);
        }

        public static T Find<T>(this IIndexing obj) where T : class {
            // Throws InvalidCastException if the non-generic Add stored an object of another type
            // under typeof(T).
            return (T)obj.Find(typeof(T));
        }

        public static void Remove<T>(this IIndexing obj) where T : class {
            obj.Remove(typeof(T));
        }
    }
}
