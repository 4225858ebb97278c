/*
 * Base for proxies that wrap an inner object and switch onto its platform around calls. Derived
 * classes set Routine and call Skip to learn whether the caller is already on Host. If not, they
 * pair Enter with Leave, passing Leave the array that Enter returned.
 */
using System;

using Beldevo.PlatformServices;
using Beldevo.Contexting;
using Beldevo.Collections;

namespace Beldevo.Ghost
{
    [Serializable]
    public abstract class EntryCloak<N> : IProxy
    {
        protected N _inner;

        private EnterPlatform _routine ;
        public EnterPlatform Routine
        {
            get { return _routine; }
            protected set { _routine = value; }
        }

        public Platform Host
        {
            get { return Routine.Host; }
        }

        protected bool Skip()
        {
            return Host == Platform.Host;
        }
        
        /// <summary>
        /// args is not used; the result is the state saved by the routine.
        /// </summary>
        protected object[] Enter(params object[] args)
        {
            return _routine.Enter();
        }

        protected void Leave(object[] origin)
        {
            _routine.Leave(origin);
        }


        #region IProxy 成员

        IProxy IProxy.Next
        {
            // An explicit cast, so an inner object that is not an IProxy throws
            // InvalidCastException here, while Initialize below skips such an object.
            get { return (IProxy)_inner; }
        }

        void IProxy.Initialize(IProxyInit skin)
        {
            IProxy proxy = _inner as IProxy;
            if (proxy != null)
            {
                proxy.Initialize(skin);
            }
        }
        #endregion 
    }
}
