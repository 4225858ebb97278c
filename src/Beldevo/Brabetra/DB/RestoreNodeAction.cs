using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Beldevo.Brabetra.Backup;
using Beldevo.Collections;

namespace Beldevo.Brabetra.DB
{
    /// <summary>
    /// 恢复节点: 作业都已映射时插入, 并记下节点行号的映射(MapRowID&lt;Node&gt;)
    /// </summary>
    [DataContract]
    [BackupContract]
    [KnownType(typeof(NodeBK))]
    class RestoreNodeAction : IRestoreAction
    {
        [DataMember]
        public List<NodeBK> List { get; set; }

        public bool Restore(IKeyedFactory<Type, object> ctx)
        {
            var jobMap = ctx.RestoreJobMap();
            if (!List.All(o => jobMap.ContainsKey(o.JobID)))
            {
                return false;
            }
            var jtpMap = ctx.Find<NodeJTPMap>();
            using (var db = DBContext.Default())
            {
                var rows = List.Select(o => new Node
                {
                    JobID = jobMap[o.JobID],
                    NodeID = o.NodeID,
                    Alias = o.Alias,
                    JtpID = MapJTP(jtpMap, o.JtpID),
                    NodeType = o.NodeType,
                    BBox = o.BBox,
                    Status = o.Status,
                    Tag = o.Tag
                }).ToList();
                db.Context.Nodes.InsertAllOnSubmit(rows);
                db.SubmitChanges();

                var map = ctx.Find<MapRowID<Node>>().Map;
                for (int i = 0; i < rows.Count; i++)
                {
                    map[List[i].ID] = rows[i].ID;
                }
            }
            return true;
        }

        /// <summary>节点的 JTP: 请求给出映射的换成映射到的 JTP</summary>
        private static int? MapJTP(NodeJTPMap jtpMap, int? jtpID)
        {
            int mapped;
            if (jtpMap != null && jtpID.HasValue && jtpMap.Map.TryGetValue(jtpID.Value, out mapped))
            {
                return mapped;
            }
            return jtpID;
        }
    }
}
