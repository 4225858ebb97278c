using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的详细信息(参数), 以 DataContract 的 XML 存于 Nodes.Tag
    /// </summary>
    [DataContract]
    public class NodeDetail
    {
    }
}
