using System.Collections.Generic;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 按条件(彩色模式、页面尺寸、页码)筛选流入节点的资源
    /// </summary>
    public interface IFilterFlowRes
    {
        List<IResource> FilterResources(string[] conditions, IResource[] resources);
    }
}
