using Beldevo.Collections;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 按资源类型(Resources.Type)查找 IResResolver
    /// </summary>
    public interface IResResolverFinder : IKeyedPackager<int, IResResolver>
    {
    }
}
