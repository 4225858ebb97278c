/*
 * Supplies tag storage and a reference item for documents. NoProperty is an empty property set
 * that ignores writes. PropertyImp wraps a dictionary and guards each access with that
 * dictionary's own SyncRoot. RefItem points at an IDocItem2 product and records the product's
 * Stamp when built, so it can later ask the product whether that stamp is outdated. It carries its
 * own PropertyImp as tags, and Latest passes those same tags on to the replacement reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Workflow.Document
{
    /// <summary>
    /// Used where no tags are kept: reads report nothing, writes are dropped, and Properties
    /// returns a fresh empty Hashtable on each call.
    /// </summary>
    [Serializable]
    public sealed class NoProperty : IProperties
    {
        public ICollection Properties
        {
            get { return new Hashtable(0); }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public object this[object inx]
        {
            get { return null; }
            set { }
        }

        public bool ContainsKey(object key)
        {
            return false;
        }

        public void Add(object key, object val)
        {
        }

        public bool Find(object key, ref object val)
        {
            return false;
        }

        public object Remove(object key)
        {
            return null;
        }
    }

    [Serializable]
    public sealed class PropertyImp : IProperties
    {
        private IDictionary _prop;

        /// <summary>
        /// A null dictionary is replaced with an empty Hashtable, so Property is not null after
        /// construction.
        /// </summary>
        public PropertyImp(IDictionary prop)
        {
            if (prop == null)
                prop = new Hashtable(2);

            _prop = prop;
        }

        public PropertyImp()
            : this(new Hashtable(2))
        { }

        public IDictionary Property
        {
            get { return _prop; }
        }

        /// <summary>
        /// Copies the values under the lock so callers can walk them afterwards without holding it
        /// while the dictionary changes.
        /// </summary>
        public object[] CopyValues()
        {
            object[] os;

            lock (SyncRoot)
            {
                os = new object[Property.Count];

                Property.Values.CopyTo(os, 0);
            }

            return os;
        }

        #region IProperties 成员

        public ICollection Properties
        {
            get { return Property; }
        }

        public object SyncRoot
        {
            get { return Property.SyncRoot; }
        }

        public object this[object inx]
        {
            get
            {
                object o;

                lock (SyncRoot)
                {
                    o = Property[inx];
                }

                return o;
            }

            set
            {
                lock (SyncRoot)
                    Property[inx] = value;
            }
        }

        public bool ContainsKey(object key)
        {
            bool b;

            lock (SyncRoot)
                b = Property.Contains(key);

            return b;
        }

        public void Add(object key, object val)
        {
            lock (SyncRoot)
                Property.Add(key, val);
        }

        /// <summary>
        /// Sets val only when the key is present; on a miss val keeps whatever the caller passed
        /// in.
        /// </summary>
        public bool Find(object key, ref object val)
        {
            lock (SyncRoot)
            {
                if (Property.Contains(key))
                {
                    val = Property[key];

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the old value through the indexer, which takes the same lock again; Monitor locks
        /// are re-entrant, so this does not block. For a Hashtable a missing key returns null.
        /// </summary>
        public object Remove(object key)
        {
            object o;

            lock (SyncRoot)
            {
                o = this[key];

                Property.Remove(key);
            }

            return o;
        }

        #endregion
    }

    [Serializable]
    public sealed class RefItem : IDocItem
    {
        private IDocItem2 _product;

        private object _stamp;

        private PropertyImp _prop;

        public Type ItemType
        {
            get { return Product.ItemType; }
        }

        public IProperties Tags
        {
            get { return Property; }
        }

        public bool Invalid
        {
            get { return Product.Invalid; }
        }

        /// <summary>
        /// Tells each tag value that implements IDocItemProperty that this reference is being
        /// destroyed; the product itself is not touched. Values are copied first so a callback may
        /// change the tags without breaking the loop.
        /// </summary>
        public void Destroy()
        {
            object[] ls = Property.CopyValues();

            foreach (object o in ls)
            {
                IDocItemProperty p = o as IDocItemProperty;

                if (p != null) p.ItemDestroy(this);
            }
        }

        public bool Outdated
        {
            get
            {
                return Product.IsOutdated(_stamp);
            }
        }

        /// <summary>
        /// Returns this while the product accepts the recorded stamp. Otherwise it builds a
        /// reference to the product's Latest that shares this PropertyImp, so tags set on either
        /// reference are seen by both.
        /// </summary>
        public IDocItem Latest()
        {
            if (!Outdated) return this;

            return new RefItem((IDocItem2)Product.Latest(), Property);
        }

        public object ItemData
        {
            get { return Product.ItemData; }
        }

        IDocItem IDocItem.Product
        {
            get { return Product; }
        }

        public IDocItem2 Product
        {
            get { return _product; }
        }

        public PropertyImp Property
        {
            get
            { return _prop; }
        }

        /// <summary>
        /// Reads product.Stamp at once as the baseline for Outdated, so a null product throws here.
        /// </summary>
        public RefItem(IDocItem2 product, PropertyImp prop)
        {
            _prop = prop;
            _product = product;
            _stamp = product.Stamp;
        }

        public RefItem(IDocItem2 product, IDictionary prop)
            : this(product, new PropertyImp(prop))
        { }

        /// <summary>
        /// Wraps item.Product, not item itself, so wrapping a RefItem gives a new reference to the
        /// same underlying product. The cast throws InvalidCastException when that product is not
        /// an IDocItem2.
        /// </summary>
        public RefItem(IDocItem item, IDictionary prop)
            : this((IDocItem2)item.Product, prop)
        { }

        /// <summary>
        /// A null dictionary becomes an empty PropertyImp, so the source item's tags are not
        /// copied.
        /// </summary>
        public RefItem(IDocItem item)
            : this(item, null)
        { }
    }
}
