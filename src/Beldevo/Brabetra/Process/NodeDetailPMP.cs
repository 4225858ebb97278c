using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// PMP 节点(同一节点类型的样张、RIP、拼大版审阅)的特别信息
    /// </summary>
    [DataContract]
    public class NodeDetailPMP : NodeDetail
    {
        /// <summary>是 PMP 的特别节点</summary>
        [DataMember]
        public bool IsPMPSpecial { get; set; }
    }
}
