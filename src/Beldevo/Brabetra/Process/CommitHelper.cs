using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点间的流转与提交: 节点的输出资源流入下游节点(INodeChain.Children), 各下游节点的
    /// INodeProcess 并入输入并提交; JTP 节点的提交把其参数 JDF 交给 IOperService
    /// </summary>
    public static class CommitHelper
    {
        /// <summary>
        /// 节点 nodeID 的输出资源 resID 流入其下游节点, 以优先级 prior 提交; 返回提交的工艺 ID
        /// </summary>
        public static IEnumerable<int> FlowNext(int nodeID, IEnumerable<int> resID, int prior)
        {
            var ids = resID.ToList();
            return DBTrans.Snapshot().AutoSubmit(db =>
            {
                var node = db.LoadNode(nodeID);
                var res = ids.Select(o => db.Load(o)).ToList();
                var procs = new List<int>();
                foreach (var child in node.Service<INodeChain>().Children.ToList())
                {
                    int procID = child.BoxWrap().Service<INodeProcess>().FlowIn(res, prior);
                    if (procID >= 0)
                    {
                        procs.Add(procID);
                    }
                }
                return procs;
            });
        }

        /// <summary>
        /// 工艺 procID 结束(result 为 0 即成功)后, 其输出资源以该工艺的优先级流入下游节点
        /// </summary>
        public static IEnumerable<int> FlowNext(int nodeID, int procID, int result, IEnumerable<int> resID)
        {
            if (result != 0)
            {
                return new int[0];
            }
            int prior;
            using (var db = DBContext.Default())
            {
                var proc = db.ProcessFromID(procID);
                prior = proc == null ? 50 : proc.Priority;
            }
            return FlowNext(nodeID, resID, prior);
        }

        /// <summary>
        /// 以节点的输入 resID 提交节点 nodeID(客户端的手动提交); 返回工艺 ID
        /// </summary>
        public static int Commit(int nodeID, int[] resID, string[] extensions)
        {
            return DBTrans.Snapshot().AutoSubmit(db =>
            {
                var node = db.LoadNode(nodeID);
                var res = resID.Select(o => db.Load(o)).ToList();
                var proc = node.Service<INodeProcess>();
                proc.Merge(res);
                return proc.Commit(res, 50, extensions);
            });
        }

        /// <summary>
        /// 提交 JTP 节点: 其参数 JDF(根 ID 为 "Node" + 节点行号, 工艺结束时由此找回节点)由其 JTP 类型的
        /// JdfWrapper(003)写入输入资源, 交给 IOperService
        /// </summary>
        public static int CommitJTP(Node node, IEnumerable<IResource> res, int prior)
        {
            var jdf = node.BoxWrap().Parameter;
            jdf.SetAttribute("ID", "Node" + node.ID);
            var wrappers = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
            var wrapper = wrappers == null ? null : wrappers.MakeTry(node.NodeType);
            if (wrapper != null)
            {
                wrapper.PrepareCommit(jdf, res);
            }
            return ExtPoint.Services.Find<IOperService>().Submit(node.JobID, jdf, prior, string.Empty);
        }

        /// <summary>
        /// 带扩展名的提交; 调用者没有给出扩展名的用途, 提交同 CommitJTP
        /// </summary>
        public static int CommitJTPEx(Node node, IEnumerable<IResource> res, int prior, string[] extensions)
        {
            return CommitJTP(node, res, prior);
        }
    }
}
