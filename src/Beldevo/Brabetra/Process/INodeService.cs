using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的服务: 由解析器的 Services 为每个节点新建, 取得时设定所服务节点的数据行
    /// </summary>
    public interface INodeService
    {
        Node DBRow { get; set; }
    }
}
