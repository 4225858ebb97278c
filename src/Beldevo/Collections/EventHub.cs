/*
 * Keeps one combined EventHandler<T> per EventArgs type in a dictionary keyed by typeof(T), so T
 * picks the entry each call works on. Connect and Disconnect rebuild the combined delegate under a
 * lock on the dictionary, and Disconnect drops the entry once it becomes empty. Fire reads the
 * entry under the lock and invokes it outside the lock. Blast removes the entry before invoking
 * it, so its handlers run once per Connect.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Collections
{
    [Serializable]
    public class EventHub : IEventHub
    {
        [NonSerialized]
        Dictionary<Type, object> _cast = new Dictionary<Type, object>();

        /// <summary>
        /// Callers hold the lock on _cast before calling this. It yields null when T has no entry,
        /// since TryGetValue leaves obj null and null casts to null.
        /// </summary>
        EventHandler<T> Get<T>()
            where T : EventArgs
        {
            Object obj;

            _cast.TryGetValue(typeof(T), out obj);
            return (EventHandler<T>)obj;
        }

        #region IEventHub 成员

        public void Connect<T>(EventHandler<T> handler)
            where T : EventArgs
        {
            lock (_cast)
            {
                EventHandler<T> call = Get<T>();

                // Delegates are immutable, so += builds a new combination that has to be stored
                // back. A null call plus handler is just handler.
                call += handler;
                _cast[typeof(T)] = call;
            }
        }

        public void Disconnect<T>(EventHandler<T> handler)
            where T : EventArgs
        {
            lock (_cast)
            {
                EventHandler<T> call = Get<T>();

                call -= handler;
                if (call != null)
                {
                    _cast[typeof(T)] = call;
                }
                else
                {
                    _cast.Remove(typeof(T));
                }
            }
        }

        public void Remove<T>()
            where T : EventArgs
        {
            lock (_cast)
            {
                _cast.Remove(typeof(T));
            }
        }


        public void Fire<T>(object src, T args)
            where T : EventArgs
        {
            EventHandler<T> call = Find<T>();

            if (call != null)
            {
                call(src, args);
            }
        }

        public void Blast<T>(object src, T args)
            where T : EventArgs
        {
            EventHandler<T> call;
            lock (_cast)
            {
                call = Get<T>();
                if (call == null)
                {
                    return;
                }
                // Removing before the call means handlers connected during the callback start a
                // fresh list instead of being dropped with the one being fired.
                _cast.Remove(typeof(T));
            }
            call(src, args);
        }

        public EventHandler<T> Find<T>()
            where T : EventArgs
        {
            EventHandler<T> call;

            lock (_cast)
            {
                call = Get<T>();
            }

            return call;
        }

        #endregion
    }
}
