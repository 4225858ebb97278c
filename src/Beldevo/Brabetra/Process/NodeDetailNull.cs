using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 没有自己详细信息的节点(一般的 JTP 节点)
    /// </summary>
    [DataContract]
    public class NodeDetailNull : NodeDetail
    {
    }
}
