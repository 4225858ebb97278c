/*
 * Presents some print feed colours under substitute names while their data still comes from the
 * original channels. ColorReplace carries a map from original to substitute names, and when the
 * step dictionary holds one, the filter wraps both the context's feeding provider and its spot
 * resolver before the base Init0 runs. ReplaceFeeding translates presented names back to original
 * feed colours, and SpotMapping translates them to the substitute name when spots are resolved.
 * Without a ColorReplace entry the context is passed on unchanged.
 */
namespace Beldevo.Brabetra.JTP.Proof.Print
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Process.IJP;
    using Beldevo.Brabetra.JTP.Proof.JDF;
    using Beldevo.Color.IJP;

    [Serializable]
    public class ColorReplace
    {
        /// <summary>
        /// Keys are feed colour names to replace; values are the names they should appear under.
        /// </summary>
        public Dictionary<string, string> Map;
    }

    /// <summary>
    /// Color Replace 
    /// </summary>
    [Serializable]
    public class PIColorReplace : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(PluginHelper.Filters(host), new Filter());
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        class ReplaceFeeding : FeedProviderInject
        {
            public Dictionary<string, string> DataMap { get; set; }
            /// <summary>
            /// The presented colours are the data map keys: each unreplaced colour plus one entry
            /// per replaced colour.
            /// </summary>
            public override string[] Colors()
            {
                return DataMap.Keys.ToArray();
            }
            public override object WrapFeed(string color, object next, IFeedDotUtils utils)
            {
                // Turns a presented name back into the original feed colour; a name not in the map
                // throws KeyNotFoundException.
                color = DataMap[color];
                return base.WrapFeed(color, next, utils);
            }
        }

        class SpotMapping : IResolveSpot
        {
            public Dictionary<string, string> SpotMap { get; set; }
            public IResolveSpot Next { get; set; }
            /// <summary>
            /// Names without an entry pass through unchanged; Next must be set before Resolve is
            /// called.
            /// </summary>
            public void Resolve(string name, out SpotItem item)
            {
                string sub;
                if (SpotMap.TryGetValue(name, out sub))
                    name = sub;
                Next.Resolve(name, out item);
            }
        }

        class Filter : IJPFilter
        {
            public override int Ordinal
            {
                get
                {
                    return 17;
                }
            }
            public override void Init0(Beldevo.Workflow.Process.IWorkItem item, Beldevo.Workflow.Process.ContextDict ctx)
            {
                var input = item.StepDict().Find<ColorReplace>();
                if (input == null)
                {
                    base.Init0(item, ctx);
                }
                else
                {
                    var colorMap = input.Map;
                    var dataMap = new Dictionary<string, string>();
                    var spotMap = new Dictionary<string, string>();
                    var feed = ctx.Find<IFeedingProvider>();
                    var feedNames = feed.Colors();
                    // Each feed colour that is not replaced maps to itself.
                    foreach (var c in feedNames.Except(colorMap.Keys))
                    {
                        dataMap[c] = c;
                    }
                    foreach (var item2 in colorMap)
                    {
                        var name = item2.Key;
                        // Map entries for colours the feed does not have are skipped.
                        if (feedNames.Contains(name))
                        {
                            var subName = item2.Value;
                            var replaceName = subName;
                            // A substitute name already in use gets a GUID suffix. With feed Cyan
                            // and Magenta and a map of Cyan→Magenta, Magenta is taken, so Cyan's
                            // data is presented as "Magenta" plus a GUID and resolves as the
                            // Magenta spot.
                            while (dataMap.ContainsKey(replaceName))
                            {
                                replaceName = subName + Guid.NewGuid().ToString();
                            }
                            dataMap[replaceName] = name;
                            spotMap[replaceName] = subName;
                        }
                    }
                    {
                        // Both wrappers go into the context before base.Init0, so the base filter
                        // sees the substituted names.
                        var @base = ctx.Find<IResolveSpot>();
                        ctx[typeof(IResolveSpot)] = new SpotMapping { Next = @base, SpotMap = spotMap };
                        feed = new ReplaceFeeding { Next = feed, DataMap = dataMap };
                        ctx[typeof(IFeedingProvider)] = feed;
                        base.Init0(item, ctx);
                    }
                }
            }
        }
    }
}
