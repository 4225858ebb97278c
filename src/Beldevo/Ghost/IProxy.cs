/*
 * Declares proxies linked in a chain through Next, each one initialized from a skin that exposes a
 * proxy and a ghost.
 */
#region Using directives


#endregion

namespace Beldevo.Ghost
{
    public interface IProxyInit
    {
        IProxy  Proxy { get; }
        object  Ghost { get; }
    }

    // Proxy Interface
    public interface IProxy
    {
        IProxy Next { get; }
        void   Initialize(IProxyInit skin);
    }
}
