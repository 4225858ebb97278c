using System.Collections.Generic;
using System.Runtime.Serialization;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Backup.Template
{
    /// <summary>
    /// 传票模板中的节点连接
    /// </summary>
    [DataContract]
    public class NodeRestoreChain
    {
        [DataMember]
        public List<NodeChainBK> Chains { get; set; }

        /// <summary>
        /// 按节点映射(模板中的节点行号 → 新节点行号)连接作业 jobID 中的新节点; 在当前的 DBTrans 之中
        /// </summary>
        public void Restore(int jobID, Dictionary<int, int> map)
        {
            using (var db = DBContext.Default())
            {
                foreach (var chain in Chains)
                {
                    int parent, child;
                    if (map.TryGetValue(chain.Parent, out parent) && map.TryGetValue(chain.Child, out child))
                    {
                        db.Context.NodeChains.InsertOnSubmit(new NodeChain { Parent = parent, Child = child });
                    }
                }
                db.SubmitChanges();
            }
        }
    }
}
