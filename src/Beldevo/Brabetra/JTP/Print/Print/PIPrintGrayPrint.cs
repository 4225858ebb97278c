/*
 * Plugin that adds a filter to the host's IJP filter chain once the host starts. For divided work
 * items that sit under a spot division, the filter replaces the context's feeding provider with a
 * wrapper. The wrapper reports only that spot's name as the colour list and forwards dot
 * properties and feed wrapping to the provider it replaced. Install registers the plugin as an act
 * sink; Shutdown and Uninstall do nothing.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public class PIPrintGrayPrint : IPlugin, IPluginInit
    {
        #region IPluginInit Members
        public void Initiate(IProcessHost host)
        {
            // Chaining waits for Starting to fire, so the filter joins the host's filters at start
            // time, not when Initiate runs.
            host.Starting += (object o, EventArgs a) =>
                {
                    FilterChain.Chain<IIJPFilter>(PluginHelper.Filters(host), new Filter());
                };
        }

        public void Shutdown(IProcessHost host)
        {
        }
        #endregion

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }
        #region HandleCMY
        private class HandleCMY : IFeedingProvider
        {
            public IFeedingProvider Next { get; set; }
            public string GraySpot { get; set; } //灰色通道名

            #region IFeedingProvider Members

            public void DotProp(out Beldevo.Workflow.Document.ImageProperty prop)
            {
                Next.DotProp(out prop);
            }

            public string[] Colors()
            {
                // Reports one colour, the spot name, so later stages see a single gray channel
                // instead of the wrapped provider's colours.
                return new string[] { this.GraySpot };
            }

            public object WrapFeed(string color, object next, IFeedDotUtils utils)
            {
                return Next.WrapFeed(color, next, utils);
            }
            #endregion
        }
        #endregion

        #region Filter
        private class Filter : IJPFilter
        {
            /// <summary>
            /// Ordinal 32 is this filter's sort key within the chain.
            /// </summary>
            public override int Ordinal { get { return 32; } }
            public override void Init0(IWorkItem item, ContextDict ctx)
            {
                IDividedWorkItem di = item as IDividedWorkItem;
                // Items that are not divided skip the provider swap and go straight to base
                // initialisation.
                if (di == null) { base.Init0(item, ctx); return; }
                IDividedWorkItem spot = this.GetSpotIndexWorkItem(di);
                if (spot != null)
                {
                    SpotIndex si = (SpotIndex)spot.DivideIndex;
                    //上层的FeedingProvider
                    IFeedingProvider ifp = ctx.Find<IFeedingProvider>();
                    //替换上层
                    ctx[typeof(IFeedingProvider)] = new HandleCMY() { Next = ifp, GraySpot = si.SpotName };
                }
                base.Init0(item, ctx);
            }

            /// <summary>
            /// Climbs Parent links until an item divided by SpotIndex is found; for example, a page
            /// item under a spot item returns the spot item. Returns null when the chain ends or a
            /// parent is not divided.
            /// </summary>
            private IDividedWorkItem GetSpotIndexWorkItem(IDividedWorkItem item)
            {
                while (item != null)
                {
                    if (item.DivideIndex is SpotIndex)
                    {
                        return item;
                    }
                    item = item.Parent as IDividedWorkItem;
                }
                return null;
            }
        }
        #endregion
    }
}
