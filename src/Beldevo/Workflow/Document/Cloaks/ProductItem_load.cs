/*
 * Wraps an IDocItem2 so that each member, on the item and on its tag properties, first calls the
 * base class Enter and then forwards to the wrapped inner object with arguments and results
 * unchanged. One constructor wraps a given item directly. The other passes an outer cloak, a
 * stream and a formatter to the LoadingCloak base. The tag members cast the inner object to
 * IProperties, so a wrapped item lacking that interface throws InvalidCastException when they are
 * used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Beldevo.Ghost.Persist;
using Beldevo.Workflow.Document;

namespace Beldevo.Workflow.Document.Cloaks
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these one-line forwarders instead of into
    /// them.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public class ProductItem_load : LoadingCloak<IDocItem2>, IDocItem2, IProperties
    {
        /// <summary>
        /// Stores the item directly as the inner object; the base is built without a stream or
        /// formatter.
        /// </summary>
        public ProductItem_load(IDocItem2 next)
        {
            this._inner = next;
        }

        /// <summary>
        /// Sets no inner object itself; the outer cloak, stream and formatter go to the
        /// LoadingCloak base unchanged.
        /// </summary>
        public ProductItem_load(PersistCloak<IDocItem2> outer, Stream s, IFormatter f)
            : base(outer, s, f)
        { }

        #region IDocItem2 成员

        /// <summary>
        /// Explicit implementation, so Stamp is reachable only through an IDocItem2 reference; like
        /// every member here it calls Enter before touching the inner object.
        /// </summary>
        object IDocItem2.Stamp
        {
            get
            {
                base.Enter();
                return this._inner.Stamp;
            }
        }

        #endregion

        #region IDocItem 成员

        Type IDocItem.ItemType
        {
            get
            {
                base.Enter();
                return this._inner.ItemType;
            }
        }

        object IDocItem.ItemData
        {
            get
            {
                base.Enter();
                return this._inner.ItemData;
            }
        }

        IDocItem IDocItem.Product
        {
            get
            {
                base.Enter();
                return this._inner.Product;
            }
        }

        IProperties IDocItem.Tags
        {
            get
            {
                base.Enter();
                return this._inner.Tags;
            }
        }

        bool IDocItem.Invalid
        {
            get
            {
                base.Enter();
                return this._inner.Invalid;
            }
        }

        bool IDocItem.Outdated
        {
            get
            {
                base.Enter();
                return this._inner.Outdated;
            }
        }

        #endregion

        #region IProperties 成员

        /// <summary>
        /// The inner item is cast to IProperties on each call rather than held as such, so a
        /// wrapped item without that interface fails only when one of these members is used.
        /// </summary>
        ICollection IProperties.Properties
        {
            get
            {
                base.Enter();
                return ((IProperties)this._inner).Properties;
            }
        }

        object IProperties.SyncRoot
        {
            get
            {
                base.Enter();
                return ((IProperties)this._inner).SyncRoot;
            }
        }

        public object this[object inx]
        {
            get
            {
                base.Enter();
                return ((IProperties)this._inner)[inx];
            }
            set
            {
                base.Enter();
                ((IProperties)this._inner)[inx] = value;
            }
        }
        public bool ContainsKey(object key)
        {
            base.Enter();
            return ((IProperties)this._inner).ContainsKey(key);
        }

        public void Add(object key, object val)
        {
            base.Enter();
            ((IProperties)this._inner).Add(key, val);
        }

        /// <summary>
        /// val is passed by reference, so whatever the inner Find writes back reaches the caller.
        /// </summary>
        public bool Find(object key, ref object val)
        {
            base.Enter();
            return ((IProperties)this._inner).Find(key, ref val);
        }

        public object Remove(object key)
        {
            base.Enter();
            return ((IProperties)this._inner).Remove(key);
        }

        #endregion

        #region IDocItem2 成员


        public bool IsOutdated(object stamp)
        {
            base.Enter();
            return this._inner.IsOutdated(stamp);
        }

        public IDocItem2 NewVersion(object data)
        {
            base.Enter();
            return this._inner.NewVersion(data);
        }

        public void Destroy()
        {
            base.Enter();
            this._inner.Destroy();
        }

        public IDocItem Latest()
        {
            base.Enter();
            return this._inner.Latest();
        }

        #endregion
    }
}
