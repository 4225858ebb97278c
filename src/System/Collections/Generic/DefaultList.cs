/*
 * A list whose reads past the end give a default value and whose writes past the end grow it.
 * DefaultEnum yields one value a fixed number of times and serves as the filler source when
 * DefaultList's indexer pads the gap.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Collections.Generic
{
    [Serializable]
    public class DefaultEnum<T> : IEnumerator<T>, IEnumerable<T>
    {
        public
        DefaultEnum(int count, T def)
        {
            _def      = def;
            _count    = count;
        }

        public
        DefaultEnum(int count)
            :this(count, default(T))
        {
        }

        public T Current
        {
            get { return _def; }
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current
        {
            get { return _def; }
        }

        /// <summary>
        /// Post-increment: with count 3 it returns true while _inx is 0, 1 and 2, then false; _inx
        /// keeps rising on later calls.
        /// </summary>
        public bool
        MoveNext()
        {
            return _inx ++ < _count;
        }

        public void Reset()
        {
            _inx  = 0;
        }

        /// <summary>
        /// Returns itself, so every enumeration shares one position, and a second pass needs Reset.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private T _def;
        private int _count;
        private int _inx;
    }

    [Serializable]
    public class DefaultList<T>: List<T>, IList
    {
        private T _def;

        public DefaultList(int capacity, T def)
            : base(capacity)
        {
            _def = def;
        }

        public DefaultList(T def)
        {
            _def = def;
        }

        public DefaultList(IEnumerable<T> e, T def)
            : base(e)
        {
            _def = def;
        }

        public DefaultList(int capacity)
            : this(capacity, default(T))
        {
        }

        public DefaultList()
            : this(default(T))
        {
        }

        public DefaultList(IEnumerable<T> e)
            : this(e, default(T))
        {
        }

        public T Default
        {
            get { return _def; }
        }

        object IList.this[int index]
        {
            get {
                return this[index];
            }
            set {
                this[index] = (T)value;
            }
        }

        /// <summary>
        /// Hides List&lt;T&gt;'s indexer, so only references typed as DefaultList&lt;T&gt; or
        /// non-generic IList reach this version.
        /// </summary>
        new public T this[int index]
        {
            get {
                if (index < this.Count)
                    return base[index];
                // Reads at or past Count give the default without growing the list.
                return _def;
            }
            set {
                if (index < this.Count) {
                    base[index] = value;
                    return;
                }
                // Example: with Count 2, writing index 5 adds 3 defaults at 2, 3 and 4, then the
                // value at 5.
                int fill = index - this.Count;  // index >= Count
                if (fill > 0)
                    AddRange(new DefaultEnum<T>(fill, _def));
                Add(value);
            }
        }

        /// <summary>
        /// Uses the base indexer, so unlike this[], an index outside the list throws instead of
        /// growing it.
        /// </summary>
        public T Knock(int inx, T value)
        {
            T last = base[inx];
            base[inx] = value;
            return last;
        }
    }
}
