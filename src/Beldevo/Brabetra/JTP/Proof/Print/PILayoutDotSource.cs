/*
 * Plugin that lets a tiled TIFF layout act as the dot source for printing. When the host starts,
 * it chains a filter that, for items whose origin is a TiffLayout, stores a LayoutDotProvider in
 * the context under IFeedingProvider. That provider reports the layout's image properties and, for
 * each color, places one reader per page at that page's position.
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
	public class PILayoutDotSource : IPlugin, IPluginInit
	{
		#region IPluginInit Members

		class LayoutDotProvider : IFeedingProvider
		{
			#region IFeedingProvider Members

			public TiffLayout Layout
			{ get; set; }

			public Func<string, object> Open
			{ get; set; }
			/// <summary>
			/// Bit depth and resolution come from the first page alone, while width and height come
			/// from the whole layout; this needs at least one page, and assumes all pages share the
			/// first page's depth and resolution.
			/// </summary>
			public void DotProp(out ImageProperty prop)
			{
				var p1 = Layout.Pages[0].Page;
				prop.BitPC = p1.BitPC;
				prop.ResX = p1.ResX;
				prop.ResY = p1.ResY;
				prop.Width = Layout.Width;
				prop.Height = Layout.Height;
			}

			public string[] Colors()
			{
				return Layout.Colors;
			}

			public object WrapFeed(string color, object next, IFeedDotUtils utils)
			{
				object reader;
				// Each placement wraps the result of the previous one, so pages are stacked in
				// list order; pages without the color are skipped, and if no page has it, next
				// comes back unchanged.
				foreach (var page in Layout.Pages)
				{
					if (page.Page.HasColor(color))
					{
						reader = Open(page.Page[color].PathName);
						next = utils.PlaceReader(next, reader, page.PosX, page.PosY, 0);
					}
				}
				return next;
			}

			#endregion
		}
		class Filter : IJPFilter
		{
			public override int Ordinal
			{
				get { return 16; }
			}
			public override void Init0(IWorkItem item, ContextDict ctx)
			{
				// Items whose origin is not a TiffLayout leave the context as it is.
				TiffLayout layout = item.Origin as TiffLayout;
				if (layout == null)
				{
					base.Init0(item, ctx);
					return;
				}
				Beldevo.Interop.IComHost host = ctx.Find<IJPHold>().COMHost;
				IDotFileHandler provider = ExtPoint.Services.Find<IDotFileHandler>();
				// This is the same context key that the scaling filter in PIScaleFeed looks up.
				// Open captures the COM host and file handler, so files are opened only when
				// WrapFeed runs, not here.
				ctx[typeof(IFeedingProvider)] = new LayoutDotProvider()
				{
					Layout = layout,
					Open = (@file) => provider.AssertOpen(@file, host).OpenRead()
				};
				base.Init0(item, ctx);
			}
		}
		public void Initiate(IProcessHost host)
		{
			host.Starting += (o, a)
				=> {
					var filters = host.Filters();
					filters.Chain(new Filter());
				};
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
