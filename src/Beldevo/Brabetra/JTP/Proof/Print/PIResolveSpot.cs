/*
 * Provides spot-color lookup and print input setup for the IJP print step, both driven by the
 * operation's JDF document. When the host starts, `PIResolveSpot` chains a `Filter` onto the
 * host's IJP filters. For each work item, `Init0` stores a `ResolveSpot` in the context under
 * `IResolveSpot`. `Init` then registers the source files listed in the JDF and sets the spot table
 * file on the print parameters.
 */
using System;
using System.Linq;
using System.Xml;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Color.IJP;
using Beldevo.Workflow.Resource.IJP;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    /// <summary>
    /// Answers spot lookups against the JDF document passed to its constructor, which is held for
    /// the resolver's lifetime.
    /// </summary>
    class ResolveSpot : IResolveSpot
    {
        XmlDocument _doc;

        public ResolveSpot(XmlDocument doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// A new `FillSpotInfo` is built over the same document on every call, and `item` is
        /// whatever `FetchSpotInfo` produces for `name`.
        /// </summary>
        public void Resolve(string name, out SpotItem item)
        {
            FillSpotInfo fill = new FillSpotInfo(_doc);
            fill.FetchSpotInfo(name, out item);
        }
    }

    [Serializable]
    public class PIResolveSpot : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                // Chaining waits until the host raises `Starting`, so the filter is added each
                // time the host starts rather than at install time.
                FilterChain.Chain<IIJPFilter>(PluginHelper.Filters(host), new Filter());
            };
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

        private class Filter : IJPFilter
        {
            public override int Ordinal{get{return -8;}}

            public override void Init0(IWorkItem item, ContextDict ctx)
            {
                // The JDF comes from the `OperItem` found in the step dictionary of the work
                // item's ancestor, not from the item itself.
                OperItem op = DivideHelper.Ancestor(item).StepDict().Find<OperItem>();
                var fspo = new ResolveSpot(op.Jdf);
                // The resolver must be in the context before `base.Init0` runs, so later filters
                // in the chain can find it.
                ctx[typeof(IResolveSpot)] = fspo;
                base.Init0(item, ctx);
            }

            public override void Init(IWorkItem item, ContextDict ctx, ref PrintItem param)
            {
                OperItem op = DivideHelper.Ancestor(item).StepDict().Find<OperItem>();
                FillSpotInfo fill = new FillSpotInfo(op.Jdf);
                XmlElement node = op.Jdf.DocumentElement;
                // `IsProofing` chooses the run list: `in_Pdl` when true, `in_Page` otherwise; the
                // `FileName` of every `FileSpec` beneath it is then collected.
                bool isProofing = node.GetAttribute("IsProofing") != null && node.JDFBool("IsProofing");
                var list = isProofing ?
                    op.Jdf.SelectNodes(".//RunList[@ID='in_Pdl']//FileSpec") :
                    op.Jdf.SelectNodes(".//RunList[@ID='in_Page']//FileSpec");
                var files = from e in list.Cast<XmlElement>() select e.GetAttribute("FileName");
                // `ToList` runs the query once, and each file name is passed to `SetSrcPath` in
                // document order.
                files.ToList().ForEach(o => { ctx.SetSrcPath(o); });
                param.param.SetString(ParamIndex.PARAM_INT_SPOT_FILE, fill.SpotTableFile);

                base.Init(item, ctx, ref param);
            }
        }
    }
}
