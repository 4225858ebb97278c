/*
 * Plugin that makes a single TIFF page the dot source for printing. When the host starts, it
 * chains a filter that finds the page in the item's document data and stores a TiffPageDotProvider
 * in the context under IFeedingProvider, with a delegate that opens the page's files through the
 * registered dot file handler and COM host.
 */
using System;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
	[Serializable]
	public class PITiffPageDotSource : IPlugin, IPluginInit
	{
		#region IPluginInit Members

		private class Filter : IJPFilter
		{
			public override int Ordinal
			{
				get
				{
					return 16;
				}
			}

			#region IIJPFilter Members

			public override void Init0(IWorkItem item, ContextDict ctx)
			{
				// Items without TIFF page data pass through, so any provider already in the
				// context is kept.
				ITiffPage tiffPage = ExecHelper.DocItemData<ITiffPage>(item);
				if (tiffPage == null)
				{
					base.Init0(item, ctx);
					return;
				}
				Beldevo.Interop.IComHost host = ctx.Find<IJPHold>().COMHost;
				IDotFileHandler provider = ExtPoint.Services.Find<IDotFileHandler>();
				// Opening is deferred to the Open delegate; the host and handler are resolved
				// here, once per item.
				ctx[typeof(IFeedingProvider)] = new TiffPageDotProvider()
				{
					Tiff = tiffPage,
					Open = (@file) => provider.AssertOpen(@file, host).OpenRead()
				};
				base.Init0(item, ctx);
			}

			#endregion
		}
		public void Initiate(IProcessHost host)
		{
			host.Starting += new EventHandler(
					(o, a) =>
					{
						var filters = host.Filters();
						filters.Chain(new Filter());
					}
				);
		}

		public void Shutdown(IProcessHost host)
		{
		}

		#endregion

		#region IPlugin Members

		public void Install(IPlugSite site)
		{
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site)
		{
		}

		#endregion
	}
}
