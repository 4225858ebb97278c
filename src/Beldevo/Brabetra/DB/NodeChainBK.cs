using System.Runtime.Serialization;

namespace Beldevo.Brabetra.DB
{
    /// <summary>
    /// 备份中的一行 NodeChains(节点行号)
    /// </summary>
    [DataContract]
    public class NodeChainBK
    {
        [DataMember]
        public int Parent;
        [DataMember]
        public int Child;
    }
}
