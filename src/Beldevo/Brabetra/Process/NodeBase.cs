using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Beldevo.Brabetra.DataContractExtension;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的基类: 包装一行 Nodes; 详细信息 T 以 DataContract 的 XML 存于 Tag
    /// </summary>
    public class NodeBase<T> : INode
        where T : NodeDetail
    {
        private readonly Node _row;

        public NodeBase(Node node)
        {
            _row = node;
        }

        public Node DBRow
        {
            get { return _row; }
        }

        public int ID
        {
            get { return _row.ID; }
        }

        public int JobID
        {
            get { return _row.JobID; }
            set { _row.JobID = value; }
        }

        public int JobNodeID
        {
            get { return _row.NodeID; }
            set { _row.NodeID = value; }
        }

        public int NodeType
        {
            get { return _row.NodeType; }
        }

        public DBNodeStatus Status
        {
            get { return (DBNodeStatus)_row.Status; }
            set { _row.Status = (int)value; }
        }

        public string Alias
        {
            get { return _row.Alias; }
            set { _row.Alias = value; }
        }

        /// <summary>
        /// BBox 存为 "左 下 右 上"
        /// </summary>
        public float[] BoundBox
        {
            get { return ParseBBox(_row); }
            set { FormatBBox(_row, value); }
        }

        internal static float[] ParseBBox(Node row)
        {
            return (row.BBox ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(o => float.Parse(o, CultureInfo.InvariantCulture)).ToArray();
        }

        internal static void FormatBBox(Node row, float[] value)
        {
            row.BBox = string.Join(" ", value.Select(o => o.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// 只有 JTP 节点有参数(JTPNode)
        /// </summary>
        public virtual XmlElement Parameter
        {
            get { throw new NotSupportedException(string.Format("Node type {0} has no parameter", _row.NodeType)); }
            set { throw new NotSupportedException(string.Format("Node type {0} has no parameter", _row.NodeType)); }
        }

        /// <summary>
        /// 没有存详细信息(Tag 为空)
        /// </summary>
        public bool NoTag()
        {
            return _row.Tag == null;
        }

        public virtual T CopyInfo()
        {
            return _row.Tag == null ? null : _row.Tag.ReadFromXML<T>();
        }

        /// <summary>
        /// 以类型 D 读取详细信息(如同一节点类型的特别信息 NodeDetailPMP)
        /// </summary>
        public D CopyInfo<D>()
            where D : NodeDetail
        {
            return _row.Tag == null ? null : _row.Tag.ReadFromXML<D>();
        }

        NodeDetail INode.CopyInfo()
        {
            return CopyInfo();
        }

        public void SetInfo<D>(D info)
            where D : NodeDetail
        {
            _row.Tag = info == null ? null : new XDocument().WriteToXML(info);
        }

        public void UpdateOutput(params IResource[] res)
        {
            foreach (var r in res)
            {
                if (r.DBRow.NodeID != _row.ID)
                {
                    r.DBRow.NodeID = _row.ID;
                }
                r.DBRow.JobID = _row.JobID;
            }
        }

        public void MarkResIn(int resID, DateTime stamp)
        {
            var mark = _row.NodeResIns.FirstOrDefault(o => o.ResID == resID);
            if (mark == null)
            {
                mark = new NodeResIn { ResID = resID, Inx = _row.NodeResIns.Count };
                _row.NodeResIns.Add(mark);
            }
            mark.ResStamp = stamp;
        }
    }
}
