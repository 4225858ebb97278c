/*
 * Wraps resource rows as InxFile and registers itself for ResType.SigNodeData once the resolver
 * finder service is found. Deletion first runs the base chain, then queues removal of the file
 * named by the wrapper.
 */
using Beldevo.Brabetra.DB;
using Beldevo.Collections;
using System;
using System.Linq.Expressions;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Stock.Resolver
{
	[ElecrocExtension]
	public class InxFileResolver : ResResolver, IResResolver
	{
		public IResource Wrap(Resource res) { return new InxFile(res); }
		public void ChainDelete(Resource res, IDeleteContext<Resource> ctx) {
			base.ChainDelete(res, ctx);
			ctx.RegisterFlawAware(() =>
			{
				InxFile infx = new InxFile(res);
				ctx.DeleteFile(infx.Name);
			});
		}
		private static void ExtMain(IKeyedFactory<Type, object> hub) {
			ExtPoint.InitCall(() =>
			{
				IResResolverFinder finder = ExtPoint.Services.Find<IResResolverFinder>();
				// Returns false when the finder is not available yet, so registration reports as
				// not done.
				if (finder == null) return false;

				InxFileResolver inxReslver = new InxFileResolver();
				finder.Register(ResType.SigNodeData, inxReslver);

				return true;
			});
		}
	}
}
