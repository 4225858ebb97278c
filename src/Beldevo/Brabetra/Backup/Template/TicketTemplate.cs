using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Backup.Template
{
    /// <summary>
    /// 传票模板(Skeleton.xml): 节点、连接、节点附带数据的恢复, 创建者与创建时间
    /// </summary>
    [DataContract]
    public class TicketTemplate
    {
        [DataMember]
        public NodeRestoreNode Node { get; set; }

        [DataMember]
        public NodeRestoreChain Chain { get; set; }

        [DataMember]
        public INodeRestore Restore { get; set; }

        [DataMember]
        public string Creator { get; set; }

        [DataMember]
        public string CreateTime { get; set; }
    }
}
