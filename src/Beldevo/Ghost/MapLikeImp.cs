/*
 * Keeps slots in a Hashtable and locks that table for each access. Extension helpers key slots by
 * a type. Because Data returns the table itself, Locker gives callers the same monitor the slot
 * methods use, so several calls can be grouped under one lock.
 */
using System;
using System.Collections;
using Beldevo.PlatformServices;

namespace Beldevo.Ghost {

    [Serializable]
    public class MapLikeImp : IMapLike {

        private Hashtable _map;

        public MapLikeImp(int capacity) {
            _map = new Hashtable(capacity);
        }

        [Updating]
        public void AddSlot(object key, object val) {
            lock (_map) {
                // Hashtable.Add throws ArgumentException when the key already exists; SetSlot
                // overwrites instead.
                _map.Add(key, val);
            }
        }

        public object GetSlot(object key) {
            object val;
            lock (_map) {
                val = _map[key];
            }
            return val;
        }

        [Updating]
        public void SetSlot(object key, object val) {
            lock (_map) {
                _map[key] = val;
            }
        }

        /// <summary>
        /// GetSlot returns null both for a missing key and for a stored null; this method tells the
        /// two apart.
        /// </summary>
        public bool FindSlot(object key, out object val) {
            lock (_map) {
                if (_map.ContainsKey(key)) {
                    val = _map[key];
                    return true;
                }
            }
            val = null;
            return false;
        }

        public ICollection Data() {
            return _map;
        }
    }

    public static class MapLikeHelper {

        public static object Locker(this IMapLike map) {
            return map.Data();
        }

        public static void SetSlotAs<T>(this IMapLike map, T val) {
            map.SetSlot(typeof(T), val);
        }

        public static T SlotAs<T>(this IMapLike map) {
            return (T)map.GetSlot(typeof(T));
        }
    }
}
