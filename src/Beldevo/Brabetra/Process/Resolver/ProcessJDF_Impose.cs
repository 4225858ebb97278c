/*
 * Registers node resolvers for imposition node types 9 and 14, through Resolver, and for type 69,
 * through ResolverNew. All three create an ImposeNode, which rewrites template file paths into the
 * job's imposetpl folder when its Parameter is set. Deleting such a node schedules deletion of its
 * parameter file. For types 9 and 14, ImposeProcessJDF restamps input references after a
 * successful operation and then leaves the output reading to the IReadImposeOutput service.
 * ImposeNodeProcess2 provides the input references for this step, ordered by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Stock.AtomicRes;
using Beldevo.Brabetra.Stock.ResRef;

namespace Beldevo.Brabetra.Process.Resolver
{
    class ImposeProcessJDF : INodeProcessJDF, INodeService
    {
        public IEnumerable<IResource> ReadOutput(DBContext db, OperResult op)
        {
            // A failed operation returns no resources and leaves the stamps as they are.
            if (op.Result != 0) return new IResource[0];

            JdfXML inOutList = new JdfXML(op.JDF);
            // The number of child nodes in the input document sets how many input references are
            // restamped.
            int outCount = inOutList.InputDoc.ChildNodes.Count;

            var procSession = DBRow.FindService<INodeProcess2>();
            // ResRef returns inputs ordered by Index, so Take picks the first outCount of them in
            // that order; for example, 2 input children restamp the references with Index order
            // positions 0 and 1.
            IEnumerable<ResRefBox> resRefBox = procSession.ResRef().Take(outCount);

            // Each selected reference gets the current stamp of the resource it wraps.
            foreach (var item in resRefBox)
                item.Stamp = item.WrapRes().Stamp();

            var readImposeOutput = ServiceHubExtension.Find<IReadImposeOutput>(ExtPoint.Services);

            // ToList runs the reader at once, while the DBContext passed in is still in use.
            return readImposeOutput.ReadJDF(db, DBRow.ID, op).ToList();
        }

        public DB.Node DBRow { get; set; }
    }



    /// <summary>
    /// Node process for types 9 and 14, built on the node's NodeResIns rows; only reading of stamps
    /// and references is supported, and Mark and ResInRef throw.
    /// </summary>
    public class ImposeNodeProcess2 : INodeProcess2, INodeService
    {
        public IEnumerable<ResRefStamp> ResInStamp()
        {
            // Yields one ResRefStamp for each input row, taking the resource ID and the stored
            // stamp of that row.
            return from resIn in DBRow.NodeResIns
                   select new ResRefStamp()
                   {
                       ResID = resIn.ResID,
                       Stamp = resIn.ResStamp
                   };
        }

        public void Mark(int resID, DateTime? stamp)
        {
            throw new NotSupportedException("invalid for Imposition");
        }

        public IEnumerable<ResRefStamp> ResInRef(IEnumerable<int> resID)
        {
            throw new NotSupportedException("invalid for Imposition");
        }

        public IEnumerable<ResRefBox> ResRef()
        {
            // Sorting by Index gives ImposeProcessJDF.ReadOutput a fixed order when it takes the
            // first entries.
            return (from o in DBRow.NodeResIns
                    select new ResRefBox { DBRow = o }).OrderBy(o => o.Index);
        }

        public DB.Node DBRow { get; set; }
    }

    [DataContract]
    public class NodeDetailImpose : NodeDetail, INodePropBag
    {
        public NodeDetailImpose()
        {
            // Every instance made by this constructor starts with an empty PropBag instead of
            // null.
            this.PropBag = new Dictionary<string, string>();
        }

        [DataMember]
        public Dictionary<string, string> PropBag { get; set; }
    }

    [ElecrocExtension]
    class ImposeNodeResolver
    {
        class ImposeNode : JTPNode<NodeDetailImpose>
        {
            public ImposeNode()
            {
            }

            public ImposeNode(Beldevo.Brabetra.DB.Node node)
                : base(node)
            {
            }

            public override NodeDetailImpose CopyInfo()
            {
                // A node without a tag gets a fresh empty detail in place of the base copy.
                if (this.NoTag()) return new NodeDetailImpose();

                return base.CopyInfo();
            }

            /// <summary>
            /// This property hides the base one with new, so the path rewrite runs only when
            /// Parameter is set through a reference typed as ImposeNode.
            /// </summary>
            public new XmlElement Parameter
            {
                get
                {
                    return base.Parameter;
                }
                set
                {
                    string destDir = ServiceHubExtension.Find<ISystemPath>(ExtPoint.Services).JobPath(this.JobID);//获得工作包路径
                    //替换排版模版的模版路径
                    foreach (XmlElement item in value.SelectNodes("//ResourcePool/FZ_AutoImpositionParams/FZ_TemplateList/FileSpec"))
                    {
                        string dest = item.GetAttribute("FileName");
                        dest = System.IO.Path.GetFileName(dest);//找出最后个反斜杠的子字符串，即文件名   

                        // The imposetpl folder is added only once, and later loop passes see the
                        // suffix and skip it; for example, FileName "C:\t\a.tpl" becomes the job
                        // path plus "\imposetpl\a.tpl".
                        if (!destDir.EndsWith("\\imposetpl")) destDir = System.IO.Path.Combine(destDir, "imposetpl");
                        item.SetAttribute("FileName", System.IO.Path.Combine(destDir, dest));
                    }

                    // The rewritten XML is stored only after every template FileSpec has been
                    // updated.
                    base.Parameter = value;
                }
            }
        }

        static INode CreateNode(DB.Node node)
        {
            return new ImposeNode(node);
        }

        static void DeleteParamFile(DB.Node node, IDeleteContext<DB.Node> ctx)
        {
            var imposeNode = new ImposeNode(node);
            string param = imposeNode.ParamFile;

            // The path is read now, while the node is available, but the file is deleted only when
            // the delete context runs its deferred actions.
            ctx.RegisterDefered(() => System.IO.File.Delete(param));
        }

        /// <summary>
        /// Resolver for types 9 and 14: it adds the imposition-specific INodeProcess2 and
        /// INodeProcessJDF on top of the standard chain, resource list and flow services.
        /// </summary>
        static INodeResolver Resolver(IKeyedFactory<int, INodeResolver> hub)
        {
            NodeResolver ret = new NodeResolver()
            {
                Creator = CreateNode,
                Cleaner = DeleteParamFile,
            };

            var servicesPackage = ret.Services;
            servicesPackage.NodeSvcMap<INodeChain, NodeChainDef>();
            servicesPackage.NodeSvcMap<INodeResList, NodeResListWhole>();

            // The process service is a NodeProcessWhole that commits through the JTP helpers of
            // CommitHelper.
            ServiceHubExtension.Register<INodeProcess>(servicesPackage, 
                hub2 => new NodeProcessWhole()
                {
                    DoCommitEx = CommitHelper.CommitJTPEx,
                    DoCommit = CommitHelper.CommitJTP,
                } 
            );

            servicesPackage.NodeSvcMap<INodeProcess2, ImposeNodeProcess2>();
            servicesPackage.NodeSvcMap<INodeProcessFlow, NodeProcessFlowDef>();

            servicesPackage.NodeSvcMap<INodeProcessJDF, ImposeProcessJDF>();

            return ret;
        }

        /// <summary>
        /// Same as Resolver except that it uses the default NodeProcess2Def and maps no
        /// INodeProcessJDF, so type 69 does not use ImposeProcessJDF.
        /// </summary>
        static INodeResolver ResolverNew(IKeyedFactory<int, INodeResolver> hub)
        {
            NodeResolver ret = new NodeResolver()
            {
                Creator = CreateNode,
                Cleaner = DeleteParamFile,
            };

            var servicesPackage = ret.Services;

            servicesPackage.NodeSvcMap<INodeChain, NodeChainDef>();
            servicesPackage.NodeSvcMap<INodeResList, NodeResListWhole>();

            ServiceHubExtension.Register<INodeProcess>(servicesPackage,
                hub2 => new NodeProcessWhole()
                {
                    DoCommitEx = CommitHelper.CommitJTPEx,
                    DoCommit = CommitHelper.CommitJTP,
                }
            );

            servicesPackage.NodeSvcMap<INodeProcess2, NodeProcess2Def>();
            servicesPackage.NodeSvcMap<INodeProcessFlow, NodeProcessFlowDef>();
            return ret;
        }

        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(delegate()
            {
                // If the resolver packager cannot be found, false is returned and no type is
                // registered.
                var ret = ServiceHubExtension.Find<IKeyedPackager<int, INodeResolver>>(hub);
                if (ret == null) return false;

                ret.Add(9, Resolver);
                ret.Add(14, Resolver);
                ret.Add(69, ResolverNew);

                return true;
            });
        }
    }
}       
