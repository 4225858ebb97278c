/*
 * Registers a node resolver under key -1 for NodeHFDetail nodes, with service mappings and an
 * IHFFileFilter chain that ends in an HFTerminalFilter. It starts an HFScanner on server startup,
 * using the configured interval, and stops it on shutdown. Setting Input or Hold on its process
 * type fires NodeHFChanged with the wrapped row.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.Process.Resolver
{
	[ElecrocExtension]
	class NodeHFResolver : INodeResolver
	{
		public NodeHFResolver()
		{
			Services = new KeyedPackager<Type, object>();
			Services.Register<IEventHub>(new EventHub());
		}

		public IKeyedPackager<Type, object> Services { get; private set; }

		public INode Wrap(Node node)
		{
			return new NodeBase<NodeHFDetail>(node);
		}

		public void Delete(Node res, IDeleteContext<Node> ctx)
		{
		}

		#region 关重要路径
		private static int HFCommit(Node node, IEnumerable<IResource> res, int prior)
		{
			// NodeProcessHF uses this as its DoCommit, so committing through it throws
			// NotSupportedException.
			throw new NotSupportedException();
		}

		private static void ExtMain(IKeyedFactory<Type, object> hub)
		{
			var scanner = new HFScanner();
			hub.Connect<ServerStartupArgs>((o, args) =>
			{
				var setup = ExtPoint.Services.Find<IConfigSet>();
				// The config value is in seconds, defaulting to 10, and is multiplied into
				// milliseconds: 10 becomes 10000.
				scanner.Interval = setup.GetInt32("HFInterval", 10) * 1000;
				scanner.Start();
			});
			hub.Connect<ServerShutdownArgs>((o, args) =>
			{
				scanner.Stop();
			});

			ExtPoint.InitCall(() =>
			{
				var resolvers = ExtPoint.Services.Find<IKeyedPackager<int, INodeResolver>>();
				// Registration is skipped, returning false, when no resolver registry is
				// available.
				if (resolvers == null) return false;
				var rs = new NodeHFResolver();
				var services = rs.Services;
				//服务映射列表
				services.NodeSvcMap<INodeChain, NodeChainDef>();
				services.NodeSvcMap<INodeResList, NodeResListDef>();
				services.NodeSvcMap<INodeProcess, NodeProcessHF>();
				services.NodeSvcMap<INodeProcess2, NodeProcess2Def>();
				services.NodeSvcMap<INodeHFFilters, NodeHFFilters>();

				services.Register<IHFFileFilter>(new HFTerminalFilter());
				// The buffer size is 1024 and the wrapping step forwards each item to the next
				// handler unchanged.
				services.WrapBuffered<IHFFileFilter>(1024, (o, next) => next(o));

				resolvers.Register(-1, rs);
				return true;
			});
		}
		#endregion

		class NodeProcessHF : NodeProcessDef
		{
			public NodeProcessHF()
			{
				DoCommit = HFCommit;
			}

			void RaiseChanged()
			{
				ExtPoint.Services.Fire(new NodeHFChanged
				{
					Node = new NodeBase<NodeHFDetail>(DBRow),
				});
			}

			public override IEnumerable<IResource> Input
			{
				set
				{
					// Assigning to base first means handlers of the change event see the updated
					// Input.
					base.Input = value;
					RaiseChanged();
				}
			}

			public override bool Hold
			{
				set
				{
					base.Hold = value;
					RaiseChanged();
				}
			}
		}
	}
}
