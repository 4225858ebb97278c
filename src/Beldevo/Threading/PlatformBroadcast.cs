/*
 * Keeps multicast event handlers in a Hashtable keyed by type and invokes them on demand. The
 * non-generic methods store EventHandler under any Type the caller picks, often the runtime type
 * of the event arguments. The generic methods store EventHandler<T> under typeof(EventHandler<T>),
 * so the two families do not share entries. Handlers are read or removed under the table's monitor
 * and invoked after it is released. FireOnce and Blast take and remove an entry in one locked
 * step, so only one caller runs that set of handlers.
 */
using System;
using System.Collections;

namespace Beldevo.Threading
{
    public sealed class Broadcast
    {
        public object Source { get; set; }

        private Hashtable Map { get; set; }

        public Broadcast(object source, int capacity) {
            Source = source;
            Map = new Hashtable(capacity);
        }

        public Broadcast(object source)
            : this(source, 6) {
        }

        public object SyncRoot {
            get { return Map; }
        }

        public void Connect(Type eventType, EventHandler handler) {
            lock (SyncRoot) {
                // A missing key yields null, and adding to a null delegate gives just the new
                // handler.
                EventHandler old = (EventHandler)Map[eventType];
                old += handler;
                Map[eventType] = old;
            }
        }

        public void Disconnect(Type eventType, EventHandler handler) {
            lock (SyncRoot) {
                EventHandler old = (EventHandler)Map[eventType];
                old -= handler;
                // Removing the last handler leaves null, so the key is dropped rather than stored
                // as null.
                if (old != null)
                    Map[eventType] = old;
                else
                    Map.Remove(eventType);
            }
        }

        public void Remove(Type eventType) {
            lock (SyncRoot) {
                Map.Remove(eventType);
            }
        }

        public EventHandler Fetch(Type eventType) {
            lock (SyncRoot) {
                return (EventHandler)Map[eventType];
            }
        }

        public void Fire(object sender, Type eventType, EventArgs e) {
            // Delegates are immutable, so the fetched handler list is unaffected by Connect or
            // Disconnect during the call.
            var handler = Fetch(eventType);
            if (handler != null) {
                handler(sender, e);
            }
        }

        public void Fire(object sender, EventArgs e) {
            // e.GetType() throws NullReferenceException when e is null; the overloads that take a
            // type avoid this.
            Fire(sender, e.GetType(), e);
        }

        public void Fire(Type eventType, EventArgs e) {
            Fire(Source, eventType, e);
        }

        public void Fire(Type eventType) {
            // Handlers receive null as their EventArgs.
            Fire(eventType, null);
        }

        public void Fire(EventArgs e) {
            Fire(e.GetType(), e);
        }

        public void FireOnce(Type eventType, EventArgs e) {
            FireOnce(Source, eventType, e);
        }

        public void FireOnce(Type eventType) {
            FireOnce(eventType, null);
        }

        public void FireOnce(EventArgs e) {
            FireOnce(e.GetType(), e);
        }

        public void FireOnce(object sender, EventArgs e) {
            FireOnce(sender, e.GetType(), e);
        }

        public void FireOnce(object sender, Type eventType, EventArgs e) {
            EventHandler handler;
            lock (SyncRoot) {
                handler = (EventHandler)Map[eventType];
                if (handler == null) return;
                // Remove enters the same monitor again, which Monitor allows on the owning thread.
                Remove(eventType);
            }
            // Invoked outside the lock, so handlers may connect again; handlers added now wait for
            // the next fire.
            handler(sender, e);
        }

        public void Connect<T>(EventHandler<T> handler) where T : EventArgs {
            var tp = typeof(EventHandler<T>);
            lock (SyncRoot) {
                EventHandler<T> old = (EventHandler<T>)Map[tp];
                old += handler;
                Map[tp] = old;
            }
        }

        public void Disconnect<T>(EventHandler<T> handler) where T : EventArgs {
            var tp = typeof(EventHandler<T>);
            lock (SyncRoot) {
                EventHandler<T> old = (EventHandler<T>)Map[tp];
                old -= handler;
                if (old != null)
                    Map[tp] = old;
                else
                    Map.Remove(tp);
            }
        }

        public void Remove<T>() where T : EventArgs {
            lock (SyncRoot) {
                Map.Remove(typeof(EventHandler<T>));
            }
        }

        public EventHandler<T> Fetch<T>() where T : EventArgs {
            lock (SyncRoot) {
                return (EventHandler<T>)Map[typeof(EventHandler<T>)];
            }
        }

        public void Raise<T>(object sender, T e) where T : EventArgs {
            var handler = Fetch<T>();
            if (handler != null) handler(sender, e);
        }

        public void Raise<T>(T e) where T : EventArgs {
            Raise(Source, e);
        }

        public void Fire<T>() where T : EventArgs {
            // T is a class, so default(T) is null and handlers get null arguments.
            Raise(default(T));
        }

        public void Blast<T>(object sender, T e) where T : EventArgs {
            var tp = typeof(EventHandler<T>);
            EventHandler<T> handler;
            lock (SyncRoot) {
                handler = (EventHandler<T>)Map[tp];
                if (handler == null) return;
                // Remove(tp) resolves to the Type overload and deletes the generic handler entry.
                Remove(tp);
            }
            handler(sender, e);
        }

        public void Blast<T>(T e) where T : EventArgs {
            Blast(Source, e);
        }

        public void Blast<T>() where T : EventArgs {
            Blast(default(T));
        }
    }
}
