/*
 * Registers a node resolver under key -4 whose services map node interfaces to implementations and
 * whose file filter chain ends in an HFTerminalFilter. It also ties an HF2Scanner to server
 * startup, where the interval is read and the scanner started, and to shutdown, where it is
 * stopped. Its process type raises NodeHF2Changed whenever Input or Hold is set.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.Process.Resolver
{
	[ElecrocExtension]
	class NodeHF2Resolver : INodeResolver
	{
		public NodeHF2Resolver()
		{
			Services = new KeyedPackager<Type, object>();
			Services.Register<IEventHub>(new EventHub());
		}

		public IKeyedPackager<Type, object> Services { get; private set; }

		public INode Wrap(Node node)
		{
			return new NodeBase<NodeHF2Detail>(node);
		}

		public void Delete(Node res, IDeleteContext<Node> ctx)
		{
		}

		#region 关重要路径
		private static int HF2Commit(Node node, IEnumerable<IResource> res, int prior)
		{
			// This is the commit delegate for NodeProcessHF2, so any commit through it raises
			// NotSupportedException.
			throw new NotSupportedException();
		}

		private static void ExtMain(IKeyedFactory<Type, object> hub)
		{
			var scanner2 = new HF2Scanner();
			hub.Connect<ServerStartupArgs>((o, args) =>
			{
				var setup = ExtPoint.Services.Find<IConfigSet>();
				// HFInterval is given in seconds and defaults to 10, which gives 10000 ms.
				scanner2.Interval = setup.GetInt32("HFInterval", 10) * 1000;
				scanner2.Start();
			});
			hub.Connect<ServerShutdownArgs>((o, args) =>
			{
				scanner2.Stop();
			});

			ExtPoint.InitCall(() =>
			{
				var resolvers = ExtPoint.Services.Find<IKeyedPackager<int, INodeResolver>>();
				// If the resolver registry is not found, nothing is registered and false is
				// returned.
				if (resolvers == null) return false;
				var rs2 = new NodeHF2Resolver();
				var services2 = rs2.Services;
				//服务映射列表
				services2.NodeSvcMap<INodeChain, NodeChainDef>();
				services2.NodeSvcMap<INodeResList, NodeResListDef>();
				services2.NodeSvcMap<INodeProcess, NodeProcessHF2>();
				services2.NodeSvcMap<INodeProcess2, NodeProcess2Def>();
				services2.NodeSvcMap<INodeHFFilters, NodeHF2Filters>();

				services2.Register<IHFFileFilter>(new HFTerminalFilter());
				// The buffered wrapper is given a size of 1024 and a step that just passes each
				// item to the next handler.
				services2.WrapBuffered<IHFFileFilter>(1024, (o, next) => next(o));

				resolvers.Register(-4, rs2);
				return true;
			});
		}
		#endregion

		class NodeProcessHF2 : NodeProcessDef
		{
			public NodeProcessHF2()
			{
				DoCommit = HF2Commit;
			}

			void RaiseChanged()
			{
				ExtPoint.Services.Fire(new NodeHF2Changed
				{
					Node = new NodeBase<NodeHF2Detail>(DBRow),
				});
			}

			public override IEnumerable<IResource> Input
			{
				set
				{
					// The base value is stored before the event fires, so listeners read the new
					// state.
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
