using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;

using Beldevo.PlatformServices;
using Beldevo.PlatformServices.Persist;

namespace Beldevo.Contexting.Persist
{
    /// <summary>
    ///     The persistence of a context host: it is the host's <see cref="IPersist"/>,
    ///     and, hooked on the host's messages, asks its owner to save the host after
    ///     each call of an <c>[Updating]</c> (<see cref="WatchUpdateAttribute"/>) method.
    /// </summary>
    internal class PersistService : IInterceptor, IPersist
    {
        private ServicePool _pool;
        private object _persistID;
        private bool _bornSave;

        public PersistService(ServicePool pool)
        {
            _pool = pool;
            pool.Activated += OnActivated;
        }

        public ServicePool Pool
        {
            get { return _pool; }
        }

        public IPersistMan Owner { get; set; }

        public LoadingService Loading { get; set; }

        public IPersistHost Host
        {
            get { return (IPersistHost)_pool.Host; }
        }

        private void OnActivated(object host, EventArgs e)
        {
            ((IPersistable)host).Persist = this;
            if (_bornSave)
                Owner.Save(this);
        }

        public void InitialSave(MethodBase ctor)
        {
            _bornSave = BornSaveAttribute.Evaluate(ctor);
        }

        public void PostLoaded()
        {
            Loading = null;
            Owner.Loaded(this);
        }

        #region IInterceptor

        InterceptLevel IInterceptor.Level
        {
            get { return InterceptLevel.Persist; }
        }

        IMessage IInterceptor.Process(IMessage msg, IProcChain chain)
        {
            IMessage ret = chain.CallNext(msg);
            MethodInfo method = chain.BindMethod(msg);

            if (method != null && method.IsDefined(typeof(WatchUpdateAttribute), false))
                Owner.Save(this);
            return ret;
        }

        #endregion

        #region IPersist

        IPersistable IPersist.Host
        {
            get { return Host; }
        }

        public object PersistID
        {
            get
            {
                lock (this)
                {
                    if (_persistID == null)
                        Owner.GenerateID(this);
                }
                return _persistID;
            }
            set { _persistID = value; }
        }

        public bool IsLoad
        {
            get { return Loading != null; }
        }

        public void Load()
        {
            LoadingService load = Loading;

            if (load != null)
                load.Load();
        }

        public void LockContent()
        {
        }

        public void UnlockContent()
        {
        }

        /// <summary>保存所服务对象的当前状态</summary>
        public void Update()
        {
            Owner.Save(this);
        }

        public void Save(Stream s, IFormatter f)
        {
            Host.Save(s, f);
        }

        #endregion
    }
}
