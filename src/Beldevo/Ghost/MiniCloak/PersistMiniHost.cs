/*
 * Wraps an inner object of type T and forwards proxy-chain and load-fixup calls to it. The
 * explicit casts mean the inner must implement ILoadFixup, and it must be an IProxy to pass
 * initialization on. The skin field is not serialized, so This is null after deserialization until
 * Fixup restores it. Subclasses call Update to save through the inner object's PersistCloak.
 */
using System;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;
using Beldevo.Ghost.MiniCloak;
using Beldevo.PlatformServices;

namespace Beldevo.Ghost.MiniCloak
{  
    [Serializable]
    public class PersistMiniHost<T> : IProxy, ILoadFixup where T : class
    {
        protected T _inner;

        [NonSerialized]
        private T _skin;
        public T This {
            get { return _skin; }
        }

        #region IProxy Members

        public IProxy Next
        {
            get { return _inner as IProxy; }
        }

        public void Initialize(IProxyInit skin)
        {
            var proxy = this.Next;
            // A null Next ends the chain, so an inner object that is not an IProxy is not
            // initialized.
            if (proxy != null)
                proxy.Initialize(skin);
        }

        #endregion

        #region ILoadFixup Members

        public PersistCloak Persist
        {
            get { return ((ILoadFixup)_inner).Persist; }
        }

        /// <summary>
        /// Do Some Job After all Inner Persisting Object Loaded
        /// </summary>
        public virtual void PostLoaded()
        {
            ((ILoadFixup)_inner).PostLoaded();
        }

        /// <summary>
        /// fixup proxy chain
        /// </summary>
        /// <param name="skin"></param>
        /// <param name="persist"></param>
        public virtual object Fixup(IProxy skin, PersistCloak persist)
        {
            // Throws InvalidCastException if the skin is not a T.
            _skin = (T)skin;
            return ((ILoadFixup)_inner).Fixup(skin, persist);
        }

        #endregion

        protected void Update()
        {
            this.Persist.Update();
        }
    }
}
