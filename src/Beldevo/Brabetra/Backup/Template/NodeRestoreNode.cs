using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Backup.Template
{
    /// <summary>
    /// 传票模板中的节点
    /// </summary>
    [DataContract]
    public class NodeRestoreNode
    {
        [DataMember]
        public List<NodeBK> Nodes { get; set; }

        /// <summary>
        /// 在作业 jobID 中新建模板的节点(流程图上平移 xOffset, yOffset), 把模板中的节点行号 → 新节点行号记入 map;
        /// 在当前的 DBTrans 之中
        /// </summary>
        public void Restore(int jobID, Dictionary<int, int> map, int xOffset, int yOffset)
        {
            using (var db = DBContext.Default())
            {
                Create(db, jobID, map, xOffset, yOffset, null);
            }
        }

        /// <summary>
        /// 同 Restore(不平移); obj[0] 若为 JTP ID 则 JTP 节点都用它
        /// </summary>
        public void AutoCreateNode(DBContext db, int jobID, Dictionary<int, int> map, object[] obj)
        {
            int? jtpID = obj != null && obj.Length > 0 && obj[0] is int ? (int?)obj[0] : null;
            Create(db, jobID, map, 0, 0, jtpID);
        }

        private void Create(DBContext db, int jobID, Dictionary<int, int> map, int xOffset, int yOffset, int? jtpID)
        {
            int nodeID = new TicketBackup().NextNodeID(db, jobID);
            var rows = Nodes.Select(o => new Node
            {
                JobID = jobID,
                NodeID = nodeID++,
                NodeType = o.NodeType,
                Alias = o.Alias,
                BBox = Offset(o.BBox, xOffset, yOffset),
                Status = o.Status,
                Tag = o.Tag,
                JtpID = o.JtpID.HasValue && jtpID.HasValue ? jtpID : o.JtpID
            }).ToList();
            db.Context.Nodes.InsertAllOnSubmit(rows);
            db.SubmitChanges();
            for (int i = 0; i < rows.Count; i++)
            {
                map[Nodes[i].ID] = rows[i].ID;
            }
        }

        /// <summary>
        /// BBox "左 下 右 上" 平移
        /// </summary>
        private static string Offset(string bbox, int x, int y)
        {
            if (string.IsNullOrEmpty(bbox) || (x == 0 && y == 0))
            {
                return bbox;
            }
            var v = bbox.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(o => float.Parse(o, CultureInfo.InvariantCulture)).ToArray();
            for (int i = 0; i < v.Length; i++)
            {
                v[i] += i % 2 == 0 ? x : y;
            }
            return string.Join(" ", v.Select(o => o.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
