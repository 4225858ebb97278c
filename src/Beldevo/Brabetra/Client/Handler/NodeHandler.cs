/*
 * Handlers for node and process queries and two resource operations, each opening its own database
 * context or transaction. Node info combines the stored row, an optional PMP detail, the node's
 * service resolver and its process service. Node lookup maps a JTP code to a node type and returns
 * the first PMP-special node of that type in the job. Process state reads tags from a process or
 * its first child. Normalizer output lists resources derived from one resource within a job and
 * node. Restore deletion removes every job resource of the given type.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(GetNodeList))]
    class GetNodeListHandler : RequestHandler<GetNodeList, RetNodeList>
    {
        public override RetNodeList Process(GetNodeList msg)
        {
            using (var db = DBContext.Default())
            {
                // ToArray materialises the IDs before the context is disposed.
                return new RetNodeList
                {
                    NodeIDs = db.NodeIDsFromJob(msg.JobID).ToArray()
                };
            }
        }
    }
    [RequestType(typeof(GetNodeInfo))]
    class GetNodeInfoHandler : RequestHandler<GetNodeInfo, RetNodeInfo>
    {
        public override RetNodeInfo Process(GetNodeInfo msg)
        {
            using (DBContext db = DBContext.Default())
            {
                var node = db.LoadNode(msg.NodeID);

                var info = new NodeInfo
                {
                    NodeID = node.ID,
                    JobNodeID = node.JobNodeID,
                    JobID = node.JobID,
                    NodeType = node.NodeType,
                    BBox = node.BoundBox,
                    Alias = node.Alias,
                    Parents = node.ParentNodes().Where(o => o.JobID == node.JobID).Select(o => o.ID).ToArray(),
                    IsPMPSpecial = false
                };
                // The PMP detail is looked up only for NodeBase<NodeDetailNull> nodes; any
                // exception is swallowed and IsPMPSpecial stays false.
                try
                {
                    var np = node as NodeBase<NodeDetailNull>;
                    if (np != null)
                    {
                        var detail = np.CopyInfo<NodeDetailPMP>();
                        if (detail != null)
                        {
                            info.IsPMPSpecial = detail.IsPMPSpecial;
                        }
                    }
                }
                catch
                {
                }

                var services = node.Resolver().Services;
                // Status bit 2 is copied from the node status and bit 1 is set when the running
                // check says so, e.g. both give 3.
                if (((int)node.Status & 2) != 0) info.Status |= 2;
                // If no IsRunning service is registered, the running bit is left unset.
                var fetcher = services.Find<NodeCall.IsRunning>();
                if (fetcher != null && fetcher(node)) info.Status |= 1;

                var jtpnode = node as IJTPNode;
                // JtpID is set only for IJTPNode nodes whose JtpID has a value.
                if (jtpnode != null && jtpnode.JtpID.HasValue) info.JtpID = jtpnode.JtpID.Value;
                var procService = node.Service<INodeProcess>();
                if (procService != null) info.Hold = procService.Hold;

                return new RetNodeInfo
                {
                    Info = info
                };
            }
        }

    }
    [RequestType(typeof(GetNodeID))]
    class GetNodeIDHandler : RequestHandler<GetNodeID, RetInt>
    {
        public override RetInt Process(GetNodeID msg)
        {
            using (DBContext db = DBContext.Default())
            {
                var nodes = db.JobNodes(msg.JobID).ToArray();
                // JTPID 0 maps to type 100, 1 to 15, 2 and 3 to 401; any other code leaves 0,
                // which skips the search and returns -1.
                var type = 0;
                //跳过PMP节点，由于待会要反查DBRow需要的类型
                switch (msg.JTPID)
                {
                    case 0:
                        type = 100;
                        break;
                    case 1:
                        type = 15;
                        break;
                    case 2:
                        type = 401;
                        break;
                    case 3:
                        type = 401;
                        break;
                }
                //PMP类型是同一个 特殊类型标志IsPMPSpecial指示 is PMP Proof /PMP Rip / PMP TileSourceReview
                //找PMP节点
                if (type > 0)
                {
                    foreach (var item in nodes)
                    {
                        // Matches on the stored row's NodeType, and the first PMP-special node
                        // found wins.
                        if (item.DBRow.NodeType == type)
                        {
                            var dn = (item as NodeBase<NodeDetailNull>).CopyInfo<NodeDetailPMP>();
                            if (dn != null &&
                                dn.IsPMPSpecial)
                            {
                                // JTPID 3 returns the row's NodeID, while the other codes return
                                // the node's ID.
                                if (msg.JTPID == 3)
                                    return new RetInt { Value = item.DBRow.NodeID };
                                else
                                    return new RetInt { Value = item.ID }; /*nodeid是唯一不重复的*/
                            }
                        }
                    }
                }
                // -1 means no matching node was found.
                return new RetInt { Value = -1 };
            }
        }
    }
    [RequestType(typeof(GetProcessState))]
    class GetProcessStateHandler : RequestHandler<GetProcessState, RetProcessState>
    {
        public override RetProcessState Process(GetProcessState msg)
        {
            using (var db = DBContext.Default())
            {
                switch (msg.Type)
                {
                    // Type 0 reads the process itself, type 1 reads the first child in the order
                    // returned, and any other type returns null.
                    case 0:
                        var process = db.ProcessFromID(msg.ProcessID);
                        return new RetProcessState { FinishTag = process.FinishTag, ErrorTag = process.ErrorTag, CancleTag = process.CancelTag };

                    case 1:
                        var processes = db.ProcessesFromParent(msg.ProcessID);
                        var ret = processes.FirstOrDefault();
                        return new RetProcessState { FinishTag = ret.FinishTag, ErrorTag = ret.ErrorTag, CancleTag = ret.CancelTag };

                    default:
                        return null;
                }
            }
        }
    }
    [RequestType(typeof(GetPMPNormalizerOut))]
    class GetPMPNormalizerOutHandler : RequestHandler<GetPMPNormalizerOut, RetPMPNormalizerOut>
    {
        public override RetPMPNormalizerOut Process(GetPMPNormalizerOut msg)
        {
            return DBExtension.AutoCommit(DBTrans.Snapshot(),
                db =>
                {
                    // Each dependent resource is loaded by ID and kept only if both its job and
                    // node match the request.
                    var deps = db.ResourceDesFiles(msg.ResID);
                    var res = new List<string>();
                    var ret = new List<int>();
                    foreach (int dep in deps)
                    {
                        var rt = db.ResourceFromID(dep);
                        if (rt.JobID == msg.JobID && rt.NodeID == msg.NodeID)
                        {

                            // Only the first line of the name is kept, e.g. "a.ps\nrest" gives
                            // "a.ps"; ResList and ResID stay parallel, index for index.
                            res.Add(rt.Name.Split('\n')[0]);
                            ret.Add(rt.ID);
                        }
                    }
                    return new RetPMPNormalizerOut { ResList = res, ResID = ret };
                }
            );
        }
    }
    [RequestType(typeof(DelRestoreRes))]
    class DelRestoreResHandler : RequestHandlerNR<DelRestoreRes>
    {
        public override void Process(DelRestoreRes msg)
        {
            using (DBContext db = DBContext.Default())
            {
                // The job resource handler is chosen by msg.ResType, and each resource it returns
                // for the job is deleted one at a time with the atomic delete.
                var handlers=(ExtPoint.Services.Find<IKeyedPackager<int,IJobResHandler>>());
                var resList = handlers.Make(msg.ResType).JobResAll(db, msg.JobID);
                // IDs are collected into an array before deletion begins.
                var ids = resList.Select(o => o.ID).ToArray();
                var fun = ExtPoint.Services.Atomic<AtomicDB, Stock.AtomicRes.Delete>();
                foreach (var id in ids)
                    fun(id);
            }
        }
    }
}
