/*
 * Declares load hooks: Fixup receives the proxy and PersistCloak and returns an object, and
 * Platformed returns itself from it.
 */
#region Using directives

using Beldevo.PlatformServices.Persist;
#endregion

namespace Beldevo.Ghost.Persist
{
    public interface ILoadFixup
    {
        PersistCloak Persist { get; }
        void PostLoaded();

        // 用于初使化代理在依赖的一些类型
        object Fixup(IProxy skin, PersistCloak persist);
    }
}
