/*
 * Holds a list of products by index, built with a capacity and a default value, with every read,
 * write, count and snapshot taken under a lock on the list itself. Snapshot copies the contents so
 * callers can use them without holding the lock.
 */
using System;
using System.Collections.Generic;
using Beldevo.Ghost;
using Beldevo.Contexting;
using Beldevo.PlatformServices.Persist;


namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// 多产品集合
    /// </summary>
    [Serializable]
    [Beldevo.Ghost.Persist]
    public class MultiProduct<T> : Platformed, IMultiProduct<T>
    {
        /// <summary>
        /// Created with the capacity and default value given to the constructor.
        /// </summary>
        private DefaultList<T> _list;

        public MultiProduct(int capacity, T def)
        {
            _list = new DefaultList<T>(capacity, def);
        }

        public MultiProduct(int capacity)
            : this(capacity, default(T))
        { }

        /// <summary>
        /// The default capacity is 6, with default(T) as the default value.
        /// </summary>
        public MultiProduct()
            : this(6)
        { }

        protected DefaultList<T> List
        {
            get { return _list; }
        }

        /// <summary>
        /// The lock object is the list itself.
        /// </summary>
        protected object SyncRoot
        {
            get { return List; }
        }

        public T this[int inx]
        {
            get
            {
                lock (SyncRoot)
                {
                    return _list[inx];
                }
            }
            [Updating]
            set
            {
                lock (SyncRoot)
                {
                    _list[inx] = value;
                }
            }
        }

        public int Count
        {
            get
            {
                lock (SyncRoot)
                {
                    return _list.Count;
                }
            }
        }

        public T[] Snapshot()
        {
            T[] res;
            lock (SyncRoot)
            {
                // The copy is made inside the lock, so the returned array stays consistent and can
                // be used after the lock is released.
                res = _list.ToArray();
            }
            return res;
        }
    }
}
