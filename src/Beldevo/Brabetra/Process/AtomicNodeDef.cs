/*
 * Hooks atomic nodes into the extension hub in two ways. A wrapper on the node-resolver packager
 * passes every resolver it finds through Config, which registers an INodeOper mapping and the
 * OutRows and InRows list services. At init, AtomicDB gets a Delete handler, plus out and in list
 * handlers that look up each node's own resolver and call whatever list service it registered.
 * Delete runs in two phases: it first deletes each resource of the node, then, under a lock,
 * removes the node row only if none are left.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Beldevo.Brabetra;
using Beldevo.Collections;

using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    [ElecrocExtension]
    public/*public for static*/ class AtomicNodeDef
    {
        static void ExtMain(IKeyedFactory<Type,object> hub)
        {
            hub.Wrap<IKeyedPackager<int,INodeResolver>>(0, (o, next) => new KeyedDelegate<int,INodeResolver>
            {
                Next = (IKeyedPackager<int,INodeResolver>)next.Invoke(o),

                FindCall = (hub2,typeID) =>
                    {
                        var call = hub2.Find(typeID);
                        if (call == null)
                        {
                            // A null call is passed through unchanged, so type IDs with no
                            // resolver stay unresolved instead of being wrapped.
                            return call;
                        }
                        // Config runs on the resolver each time this call is invoked, not once
                        // when the call is found.
                        return hub3 => Config(call(hub3));
                    },
            });
            
            ExtPoint.InitCall(() =>
            {
                var hub2 = hub.Atomic<AtomicDB>();
                if (hub2 == null)
                {
                    // Without an AtomicDB service nothing is registered, and the init call reports
                    // false.
                    return false;
                }
                hub2.Register(new AtomicNode.Delete(Delete)); 
                // These handlers dispatch per node: for resolvers set up by Config, the lookup
                // reaches OutRows or InRows below.
                hub2.Register(new BatchNode.OutList((db, nodeID) =>
                {
                    var node = db.NodeFromID(nodeID);
                    var hub3 = node.NodeResolver().Services;
                    return hub3.Find<BatchNode.OutList>().Invoke(db, nodeID);
                }));
                hub2.Register(new BatchNode.InList((db, nodeID) =>
                {
                    var node = db.NodeFromID(nodeID);
                    var hub3 = node.NodeResolver().Services;
                    return hub3.Find<BatchNode.InList>().Invoke(db, nodeID);
                }));
                return true;//安装成功
            });
            
        }

        /// <summary>
        /// Changes the resolver's shared Services in place and returns the same resolver.
        /// </summary>
        static INodeResolver Config(INodeResolver r)
        {
            var svc = r.Services;//公共服务
            NodeResolverExtension.NodeSvcMap<INodeOper,NodeOperDef>(svc);//INodeOper
            svc.Register(new BatchNode.OutList(OutRows));
            svc.Register(new BatchNode.InList(InRows));
            return r;
        }

        public static void Delete(int nodeID)
        {
            using (var db = DBContext.Default())
            {
                var opt = ExtPoint.Services.Atomic<AtomicDB, Stock.AtomicRes.Delete>();
                // IDs are collected into a list first, so each delete runs after the query has
                // finished.
                var preList=db.Context.Resources.Where(o=>o.NodeID==nodeID).Select(o=>o.ID).ToList();
                foreach (var preID in preList)
                {
                    opt(preID);//内部检查引用关系
                }
            }
            using (NodeLocker.LockResOut(nodeID))
            {
                var trans = DBTrans.Snapshot();
                trans.AutoSubmit(db=>
                {
                    
                    // The check repeats inside the locked snapshot; a resource that is still
                    // present, whether the first pass left it or it was added since, aborts the
                    // transaction and keeps the node row.
                    if (db.Context.Resources.Any(o => o.NodeID == nodeID))
                    {
                        throw new Exception("still running");
                    }                    
                    var node=db.NodeFromID(nodeID);
                    if(node!=null) node.DeleteRow();
                });
            }
            
        }

        class NodeOperDef : INodeOper, INodeService
        {
            public System.Linq.IQueryable<Oper> Opers()
            {
                // DBRow must be set before Opers is called; it supplies both the JobID and NodeID
                // filters.
                return DBContext.CurData.Opers.Where(o => o.JobID == DBRow.JobID)
                    .Where(o => o.OperID == DBRow.NodeID);
            }
            public Node DBRow { get; set; }
        }

        static IEnumerable<BatchNode.ResBox> OutRows(DBContext db,int nodeID)
        {
            var node=db.NodeFromID(nodeID);
            // Nodes of type 69 or 401 list only their resources of Type 8; other nodes list all
            // their resources, and both are ordered by Inx.
            if (node.NodeType == 69
                || node.NodeType == 401)
            {
                return db.Context.Resources.Where(o => o.NodeID == nodeID && o.Type == 8)
                    .OrderBy(o => o.Inx).AsEnumerable().Select(o => new BatchNode.ResBox
                {
                    ParentID = o.ID,
                    Res = o.WrapRes(),
                });
            }
            //内部定义 结点
            return db.Context.Resources.Where(o => o.NodeID == nodeID)
                .OrderBy(o => o.Inx).AsEnumerable().Select(o => new BatchNode.ResBox
            {
                ParentID = o.ID,
                Res = o.WrapRes(),
            });
        }

        static IEnumerable<BatchNode.ResBox> InRows(DBContext db, int nodeID)
        {//原子输入只能来自外部资源库，目前没有专门的接口
            // Each input row carries its own ResStamp as RefStamp, while ParentID and Res come
            // from the linked resource; AsEnumerable makes WrapRes run in memory.
            return db.Context.NodeResIns.Where(o => o.NodeID == nodeID).OrderBy(o => o.Inx)
                .Select(o => new { Res = o.Resource, Stamp = o.ResStamp })
                .AsEnumerable().Select(o => new BatchNode.ResBox
            {
                ParentID = o.Res.ID,
                RefStamp= o.Stamp,
                Res = o.Res.WrapRes(),
            });
        }

    }
}
