using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Backup.Template
{
    /// <summary>
    /// INodeRestore 链上的一环(随模板保存): 默认交给 Next
    /// </summary>
    [DataContract]
    public class NodeRestore : INodeRestore
    {
        [DataMember]
        public INodeRestore Next { get; set; }

        public virtual void Restore(Dictionary<int, int> nodeMap, string path)
        {
            if (Next != null)
            {
                Next.Restore(nodeMap, path);
            }
        }
    }
}
