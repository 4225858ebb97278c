using System;
using System.Xml;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 作业中的一个节点(一行 Nodes), 由其节点类型的 INodeResolver 包装
    /// </summary>
    public interface INode
    {
        /// <summary>节点的行号(Nodes.ID)</summary>
        int ID { get; }

        int JobID { get; set; }

        /// <summary>节点在作业内的编号(Nodes.NodeID)</summary>
        int JobNodeID { get; set; }

        int NodeType { get; }
        /// <summary>节点的状态位(Nodes.Status; 位 1: 暂停)</summary>
        DBNodeStatus Status { get; set; }

        string Alias { get; set; }

        /// <summary>节点在流程图上的位置(Nodes.BBox)</summary>
        float[] BoundBox { get; set; }

        /// <summary>节点的参数(JTP 节点: 其参数 JDF)</summary>
        XmlElement Parameter { get; set; }

        Node DBRow { get; }

        NodeDetail CopyInfo();

        /// <summary>存入节点的详细信息</summary>
        void SetInfo<D>(D info) where D : NodeDetail;

        /// <summary>把资源记为本节点的输出</summary>
        void UpdateOutput(params IResource[] res);

        /// <summary>记录本节点用了资源 resID 的 stamp 版本作输入</summary>
        void MarkResIn(int resID, DateTime stamp);
    }
}
