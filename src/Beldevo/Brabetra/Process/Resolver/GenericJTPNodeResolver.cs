/*
 * Supplies a fallback resolver for node type IDs up to 255 that have no registered resolver. The
 * default NodeResolver wraps nodes as JTPNode. It maps chain, resource-list, process, process2 and
 * flow services. When a node is deleted, it defers deletion of that node's parameter file. For
 * process, IDs 167 to 177 get DigitalNodeProcess2Def and all others get NodeProcessDef; both
 * commit through the CommitHelper JTP methods.
 */
using System;
using System.IO;
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Process.Resolver
{
    [Beldevo.Brabetra.ElecrocExtension]
    public class GenericJTPNodeResolver
    {
        private static void DeleteParamFile(Node node, IDeleteContext<Node> ctx)
        {
            // The parameter path is read now, but File.Delete runs only when the delete context
            // invokes the registered action.
            var jtp = new JTPNode(node);
            var param = jtp.ParamFile;
            ctx.RegisterDefered(() => File.Delete(param));
        }

        private static INodeResolver CreateDefault(int typeID)
        {
            var ret = new NodeResolver
            {
                Creator = node => new JTPNode(node),
                Cleaner = DeleteParamFile,
            };
            var RuleMap = ret.Services;
            RuleMap.NodeSvcMap<INodeChain, NodeChainDef>();
            RuleMap.NodeSvcMap<INodeResList, NodeResListDef>();

            // Inclusive range: 167 and 177 both use DigitalNodeProcess2Def, while 166 or 178 fall
            // to NodeProcessDef.
            if (typeID >= 167 && typeID <= 177)
            {
                RuleMap.Register<INodeProcess>(o => new DigitalNodeProcess2Def()
                {
                    DoCommitEx = CommitHelper.CommitJTPEx,
                    DoCommit = CommitHelper.CommitJTP
                });
            }
            else
                RuleMap.Register<INodeProcess>(o =>
                    new NodeProcessDef()
                    {
                        DoCommitEx = CommitHelper.CommitJTPEx,
                        DoCommit = CommitHelper.CommitJTP
                    });
            RuleMap.NodeSvcMap<INodeProcess2, NodeProcess2Def>();
            RuleMap.NodeSvcMap<INodeProcessFlow, NodeProcessFlowDef>();
            return ret;
        }

        private static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            // Wraps the keyed resolver package at priority -128, adding only a fallback on
            // lookups.
            hub.Wrap<IKeyedPackager<int, INodeResolver>>(-128, (o, next) => new KeyedDelegate<int, INodeResolver>
            {
                Next = (IKeyedPackager<int, INodeResolver>)next(o),
                FindCall = (hub2, typeID) =>
                {
                    var call = hub2.Find(typeID);
                    // A registered resolver always wins. A missing one gets a default only for
                    // typeID ≤ 255, so 300 with no registration stays null. Negative IDs also
                    // receive a default.
                    if (call == null && typeID <= 255) return hub3 => CreateDefault(typeID);
                    return call;
                },
            });
        }
    }
}
