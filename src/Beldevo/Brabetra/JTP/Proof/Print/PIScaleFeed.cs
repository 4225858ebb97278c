/*
 * Plugin that upsamples the dot feed when the source resolution is below the device's. When the
 * host starts, a filter is chained that reads the IFeedingProvider already in the context,
 * compares its resolution with the device's ResInfo, and if needed replaces it with a FeedInject
 * that wraps the original provider. FeedInject reports the scaled size and device resolution, and
 * hands a scaling utility to the wrapped provider's WrapFeed.
 */
using System;
using Beldevo.Collections;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    public class PIScaleFeed : IPlugin, IPluginInit
    {
		#region IPluginInit Members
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

		class FeedInject : FeedProviderInject
		{
			#region IJPFeedProvider Members

			public float ScaleX { get; set; }

			public float ScaleY { get; set; }

			public float ResX { get; set; }

			public float ResY { get; set; }

			public override void DotProp(out ImageProperty prop)
			{
				base.DotProp(out prop);
				prop.ResX = ResX;
				prop.ResY = ResY;
				// The size is scaled with rounding to nearest and then rounded up to a multiple of
				// 32: a width of 1000 at ScaleX 2 gives 2000, padded to 2016, while 4000 stays
				// 4000.
				int width = (int)(prop.Width * ScaleX + 0.5f);
				int height = (int)(prop.Height * ScaleY + 0.5f);
				prop.Width = (width + 31) & ~31;
				prop.Height = (height + 31) & ~31;
			}

			public override object WrapFeed(string color, object next, IFeedDotUtils utils)
			{
				// The wrapped provider still places its readers, but through FeedDotScale, which
				// chains to the original utils with the scale factors.
				return base.WrapFeed(
					color, next,
					new FeedDotScale() { Next = utils, ScaleX = ScaleX, ScaleY = ScaleY }
				);
			}

			#endregion
		}
		class Filter : IJPFilter
		{
			public override int Ordinal
			{
				get { return 17; }
			}
			public override void Init0(IWorkItem item, ContextDict ctx)
			{
				// With no provider in the context there is nothing to scale.
				IFeedingProvider fhost = ctx.Find<IFeedingProvider>();
				if (fhost == null)
				{
					base.Init0(item, ctx);
					return;
				}
				ImageProperty prop;
				fhost.DotProp(out prop);
				float[] res = item.StepDict().Find<DeviceParam>().ResInfo;
				// Scaling applies only if at least one axis is below the device resolution; if
				// only one axis is below, the other axis gets a factor of 1 or less. For example,
				// a 360x360 source on a 720x1440 device gives ScaleX 2 and ScaleY 4.
				if (prop.ResX < res[0] || prop.ResY < res[1])
				{
					ctx[typeof(IFeedingProvider)] = new FeedInject()
					{
						Next = fhost,
						ResX = res[0],
						ResY = res[1],
						ScaleX = res[0] / prop.ResX,
						ScaleY = res[1] / prop.ResY
					};
				}
				base.Init0(item, ctx);
			}

		}
        #endregion
    }
}
