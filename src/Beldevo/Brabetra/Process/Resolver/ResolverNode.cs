/*
 * Registers a resolver for database nodes when the extension starts. ExtMain asks ExtPoint to run
 * a setup step that finds the keyed resolver packager, fills a new NodeDBResolver's service map
 * and registers it under key 20. The resolver wraps rows as JTPNode, and its Delete does nothing.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;



namespace Beldevo.Brabetra.Process.Resolver
{
    [BrabetraExtension]
    class NodeDBResolver : INodeResolver
    {
        static void ExtMain(IKeyedFactory<System.Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var keyedFinder = ExtPoint.Services.Find<IKeyedPackager<int, INodeResolver>>();
                // When no packager is available, the step returns false and nothing is registered.
                if (null == keyedFinder)
                    return false;

                var svcList = new NodeDBResolver();
                var coll = svcList.Services;

                coll.NodeSvcMap<INodeChain, NodeChainDef>();
                coll.NodeSvcMap<INodeResList, NodeResListDef>();
                // INodeProcess is built by a factory that creates a NodeProcessDB wired to the JTP
                // commit helpers.
                coll.Register<INodeProcess>(_ => new NodeProcessDB
                {
                    DoCommitEx = CommitHelper.CommitJTPEx,
                    DoCommit = CommitHelper.CommitJTP,
                });
                coll.NodeSvcMap<INodeProcess2, NodeProcess2Def>();
                coll.NodeSvcMap<INodeProcessFlow, NodeProcessFlowDef>();

                keyedFinder.Register(20, svcList);

                return true;
            });
        }

        public NodeDBResolver()
        {
            Services = new KeyedPackager<System.Type, object>();

            // Each resolver starts with its own EventHub in Services before ExtMain adds the node
            // mappings.
            Services.Register<IEventHub>(new EventHub());
        }
        public IKeyedPackager<System.Type, object> Services { get; private set; }

        public INode Wrap(Beldevo.Brabetra.DB.Node node)
        {
            return new JTPNode(node);
        }

        public void Delete(Node res, IDeleteContext<Node> ctx)
        {
        }


    }
}
