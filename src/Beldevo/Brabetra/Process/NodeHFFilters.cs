/*
 * Builds the file filter that a node uses at commit time. If the node's copied config has a
 * Filters list, a NoExtFilter is placed in front of the resolver's registered IHFFileFilter.
 * Otherwise that registered filter is returned alone.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.DB;
using System;

namespace Beldevo.Brabetra.Process
{
	class NodeHFFilters : INodeHFFilters, INodeService
	{
		public Func<String, bool> WaitFilter()
		{
			return null;
		}

		public IHFFileFilter CommitFilter()
		{
			var node = new NodeBase<NodeHFDetail>(DBRow);
			var cfg = node.CopyInfo();

			var term = NodeResolverExtension.NodeResolver(DBRow).Services.Find<IHFFileFilter>();
			if (cfg.Filters == null) return term;

			return new NoExtFilter(cfg.Filters) { Next = term };
		}

		public Node DBRow { get; set; }
	}

	class NodeHF2Filters : INodeHFFilters, INodeService
	{
		public Func<String, bool> WaitFilter()
		{
			return null;
		}

		public IHFFileFilter CommitFilter()
		{
			var node = new NodeBase<NodeHF2Detail>(DBRow);
			var cfg = node.CopyInfo();

			var term = NodeResolverExtension.NodeResolver(DBRow).Services.Find<IHFFileFilter>();
			if (cfg.Filters == null) return term;

			// Only whether Filters is present is checked here; the allowed set is fixed to ".tif".
			return new NoExtFilter(new[] { ".tif" }) { Next = term };
		}

		public Node DBRow { get; set; }
	}
}
