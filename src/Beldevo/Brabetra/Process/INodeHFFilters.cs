/*
 * Node service that supplies a per-path wait predicate and a commit filter.
 */
using System;

namespace Beldevo.Brabetra.Process
{
	public interface INodeHFFilters : INodeService
	{
		Func<string, bool> WaitFilter();
		IHFFileFilter CommitFilter();
	}
}
