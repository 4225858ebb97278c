namespace Beldevo.Ghost
{
    /// <summary>
    ///     Joins a ghost (the plain object) to the proxy (cloak) made for it: the
    ///     proxy chain is initialized with both, and a ghost that asks is told.
    /// </summary>
    public sealed class ProxyInit : IProxyInit
    {
        private IProxy _proxy;
        private object _ghost;

        private ProxyInit(object ghost, IProxy proxy)
        {
            _ghost = ghost;
            _proxy = proxy;
        }

        public IProxy Proxy
        {
            get { return _proxy; }
        }

        public object Ghost
        {
            get { return _ghost; }
        }

        public static void Init(object ghost, object skin)
        {
            IProxy proxy = (IProxy)skin;
            ProxyInit init = new ProxyInit(ghost, proxy);

            proxy.Initialize(init);

            IGhostInit notify = ghost as IGhostInit;
            if (notify != null)
                notify.Initialized(init);
        }
    }
}
