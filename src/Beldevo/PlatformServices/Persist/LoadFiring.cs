/*
 * Keeps a lazily created list of listeners and tells each one about the loaded source; Fire copies
 * the list under the lock and calls the listeners outside it.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.PlatformServices.Persist
{
    [Serializable]
    public class LoadFiring<T> : ILoadFiring<T>
    {
        /// <summary>
        /// Null when there are no listeners; created on the first Register and dropped when the
        /// last listener is removed.
        /// </summary>
        List<ILoadNotify<T>> _list;
        public void Fire(T source)
        {
            ILoadNotify<T>[] arr;
            lock (this)
            {
                if (_list == null)
                    return;
                arr = _list.ToArray();
            }
            // Calling from a copy lets listeners register or unregister during Fire without
            // changing this round.
            foreach (var i in arr)
            {
                try
                {
                    // An exception from one listener is swallowed so the remaining listeners are
                    // still notified.
                    i.Loaded(source);
                }
                catch (Exception)
                {
                }
            }
        }
        private List<ILoadNotify<T>> Init(int capacity)
        {
            return new List<ILoadNotify<T>>(capacity);
        }
        [Updating]
        public void Register(ILoadNotify<T> listener)
        {
            lock (this)
            {
                if (_list == null)
                    _list = Init(4);
                _list.Add(listener);
            }
        }
        [Updating]
        public bool Unregister(ILoadNotify<T> listener)
        {
            lock (this)
            {
                if (_list == null)
                    return false;
                // Removes one occurrence, so a listener registered twice stays until it is removed
                // twice.
                if (_list.Remove(listener))
                {
                    if (_list.Count == 0)
                        _list = null;
                    return true;
                }
                return false;
            }
        }
    }
}
