/*
 * A host loaded by LoadingService gets Fixup right after Load, then PostLoaded once the stream is
 * closed.
 */
#region Using directives

using Beldevo.PlatformServices.Persist;
#endregion

namespace Beldevo.Contexting.Persist
{
    // 在加载中主要使用这两个方法. 最后一次调用它时，PersistLoader 就可以安静地退场了.
    // 该功能主要用于提供延迟加载. 参阅ObjectRefer
    public interface ILoadFixup
    {
        void Fixup();
        void PostLoaded();
    }
}
