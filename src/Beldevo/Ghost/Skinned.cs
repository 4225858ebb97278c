/*
 * Provides base classes that link a user object to its proxy and its persistence. The Skinned
 * forms implement IProxy and end the chain with a null Next. The Platformed forms keep the
 * PersistCloak handed to Fixup; the generic ones also keep the proxy as This, and the Platformed2
 * variants notify registered listeners through LoadFiring.
 */
#region Using directives

using System;

#endregion

namespace Beldevo.Ghost
{
    // 该例子用于试验自定义对象持久化的支持.
    public abstract class Skinned : IProxy
    {
        /// <summary>
        /// A null Next ends the proxy chain at this object.
        /// </summary>
        public IProxy Next { get { return null; } }

        public void Initialize(IProxyInit skin) {
        }
    }

    [Serializable]
    public abstract class Platformed : Persist.ILoadFixup
    {
        /// <summary>
        /// This field is not serialized, so after deserialization it stays null until Fixup assigns
        /// it.
        /// </summary>
        [NonSerialized]
        private Persist.PersistCloak _persist;

        public Persist.PersistCloak Persist { get { return _persist; } }

        public void PostLoaded() {
        }

        public object Fixup(IProxy skin, Persist.PersistCloak persist) {
            _persist = persist;
            return this;
        }

        /// <summary>
        /// This call needs Fixup to have run first; before that, Persist is null and the call
        /// throws NullReferenceException.
        /// </summary>
        protected void Update() {
            this.Persist.Update();
        }
    }

    [Serializable]
    public abstract class Platformed2 : Platformed, Persist.ILoadFixup
    {
        public object   This    { get { return Skin; } }
        /// <summary>
        /// Reads the proxy from the PersistCloak, so it is available only after Fixup.
        /// </summary>
        public IProxy   Skin    { get { return Persist.Skin; } }
    }

    // 该类是一个为了方便编写代码而预设的模板. 之所以比较古怪，主要是存在这样一个事实:
    // 无论如何，代理类是一定要实现的，而且，该代理类中的内容，并不需要放在代理对象中.
    public abstract class Skinned<T> : IProxy
    {
        private T       _skin;

        public T    This    { get { return Skin; } }
        public T    Skin    { get { return _skin; } }

        /// <summary>
        /// Casting This throws InvalidCastException if the proxy does not implement IMethodProxy.
        /// </summary>
        public IMethodProxy Proxy { get { return (IMethodProxy)This; } }

        public IProxy Next { get { return null; } }

        public void Initialize(IProxyInit skin) {
            // Takes the proxy object from the initializer, unlike Platformed<T>.Fixup, which casts
            // the skin argument itself.
            _skin = (T)skin.Proxy;
        }
    }

    // 因为绝大多数情况下也不须实现对象持久化, 该抽象类用于为持久化提供支持. 首推
    // 多重继承的方式，此类并不是一个很好的选择, 尤其是没有任何持久化数据时. 但基础类
    // 的构造函数通常有 Pesist.Persisting()字样.
    [Serializable]
    public abstract class Platformed<T> : Platformed, Persist.ILoadFixup
    {
        private T       _skin;

        public T    This    { get { return Skin; } }
        public T    Skin    { get { return _skin; } }

        public IMethodProxy Proxy { get { return (IMethodProxy)This; } }

        /// <summary>
        /// Because the class declaration lists ILoadFixup again, interface calls reach this hiding
        /// method rather than Platformed.Fixup, which it still calls to store the PersistCloak.
        /// </summary>
        public new object Fixup(IProxy skin, Persist.PersistCloak persist) {
            _skin = (T)skin;
            return base.Fixup(skin, persist);
        }
    }

    [Serializable]
    public abstract class Platformed2<T> : Platformed<T>, PlatformServices.Persist.ILoadFiring<T>, Persist.ILoadFixup
    {
        private PlatformServices.Persist.LoadFiring<T>  _loadFire =
            new PlatformServices.Persist.LoadFiring<T>();

        protected void FireLoaded() {
            _loadFire.Fire(This);
        }

        /// <summary>
        /// Because ILoadFixup is listed again here, interface calls land on this method, and
        /// listeners fire after the base hook.
        /// </summary>
        public new void PostLoaded() {
            base.PostLoaded();
            _loadFire.Fire(This);
        }

        // 沿用 Persist 中的注释
        [Updating]
        public void Register(PlatformServices.Persist.ILoadNotify<T> listener) {
            _loadFire.Register(listener);
        }

        [Updating]
        public bool Unregister(PlatformServices.Persist.ILoadNotify<T> listener) {
            return _loadFire.Unregister(listener);
        }
    }

    [Serializable]
    public abstract class Platformed2<T,N> : Platformed<T>, PlatformServices.Persist.ILoadFiring<N>, Persist.ILoadFixup
        where N : class
    {
        private PlatformServices.Persist.LoadFiring<N>  _loadFire =
            new PlatformServices.Persist.LoadFiring<N>();

        protected void FireLoaded() {
            // The as cast gives null when This is not an N, and listeners then receive null.
            _loadFire.Fire((object)This as N);
        }

        public new void PostLoaded() {
            base.PostLoaded();
            _loadFire.Fire((object)This as N);
        }

        // 沿用 Persist 中的注释
        [Updating]
        public void Register(PlatformServices.Persist.ILoadNotify<N> listener) {
            _loadFire.Register(listener);
        }

        [Updating]
        public bool Unregister(PlatformServices.Persist.ILoadNotify<N> listener) {
            return _loadFire.Unregister(listener);
        }
    }
}
