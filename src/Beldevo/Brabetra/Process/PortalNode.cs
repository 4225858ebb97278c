using System;
using System.Xml;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 门户(或门户连接)节点: 自己的一行 Nodes(作业、位置、名称、连接), 其余是真实节点的
    /// </summary>
    public interface IPortalNode : INode
    {
        /// <summary>门户的真实节点(门户连接: 其门户)</summary>
        INode RealNode { get; }
    }

    public class PortalNode<T> : IPortalNode
        where T : class, INode
    {
        public Node DBRow { get; set; }

        public T Real { get; set; }

        public INode RealNode
        {
            get { return Real; }
        }

        public int ID
        {
            get { return DBRow.ID; }
        }

        public int JobID
        {
            get { return DBRow.JobID; }
            set { DBRow.JobID = value; }
        }

        public int JobNodeID
        {
            get { return DBRow.NodeID; }
            set { DBRow.NodeID = value; }
        }

        public int NodeType
        {
            get { return DBRow.NodeType; }
        }

        public DBNodeStatus Status
        {
            get { return (DBNodeStatus)DBRow.Status; }
            set { DBRow.Status = (int)value; }
        }

        public string Alias
        {
            get { return DBRow.Alias; }
            set { DBRow.Alias = value; }
        }

        public float[] BoundBox
        {
            get { return NodeBase<NodeDetail>.ParseBBox(DBRow); }
            set { NodeBase<NodeDetail>.FormatBBox(DBRow, value); }
        }

        public XmlElement Parameter
        {
            get { return Real.Parameter; }
            set { Real.Parameter = value; }
        }

        public NodeDetail CopyInfo()
        {
            return Real.CopyInfo();
        }

        public void SetInfo<D>(D info)
            where D : NodeDetail
        {
            Real.SetInfo(info);
        }

        public void UpdateOutput(params IResource[] res)
        {
            Real.UpdateOutput(res);
        }

        public void MarkResIn(int resID, DateTime stamp)
        {
            Real.MarkResIn(resID, stamp);
        }
    }

    /// <summary>
    /// 真实节点是 JTP 节点的门户
    /// </summary>
    public class PortalJTPNode : PortalNode<IJTPNode>, IJTPNode
    {
        public int? JtpID
        {
            get { return Real.JtpID; }
        }

        public Beldevo.Brabetra.JTP.JtpType JtpType
        {
            get { return Real.JtpType; }
        }

        public Beldevo.Brabetra.JTP.JTPClass JTP
        {
            get { return Real.JTP; }
        }
    }
}
