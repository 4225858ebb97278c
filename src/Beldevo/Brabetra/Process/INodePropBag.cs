using System.Collections.Generic;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点详细信息中的属性表
    /// </summary>
    public interface INodePropBag
    {
        Dictionary<string, string> PropBag { get; set; }
    }
}
