using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Beldevo.Brabetra.Backup;
using Beldevo.Collections;

namespace Beldevo.Brabetra.DB
{
    /// <summary>
    /// 恢复节点连接: 两端的节点都已恢复(MapRowID&lt;Node&gt;)时插入
    /// </summary>
    [DataContract]
    [BackupContract]
    [KnownType(typeof(NodeChainBK))]
    class RestoreNodeChainAction : IRestoreAction
    {
        [DataMember]
        public List<NodeChainBK> List { get; set; }

        public bool Restore(IKeyedFactory<Type, object> ctx)
        {
            var map = ctx.Find<MapRowID<Node>>().Map;
            if (!List.All(o => map.ContainsKey(o.Parent) && map.ContainsKey(o.Child)))
            {
                return false;
            }
            using (var db = DBContext.Default())
            {
                db.Context.NodeChains.InsertAllOnSubmit(List.Select(o => new NodeChain { Parent = map[o.Parent], Child = map[o.Child] }));
                db.SubmitChanges();
            }
            return true;
        }
    }
}
