/*
 * Supplies the spot-colour resolver that the IJP filter chain reads from its context. Each of the
 * two plugins chains a filter with Ordinal -8. That filter's Init0 stores an IResolveSpot under
 * typeof(IResolveSpot) in the context, then calls the base Init0. One resolver looks names up
 * through the job's JDF document; the other answers every name with the same fixed item.
 */
namespace Beldevo.Brabetra.JTP.Print.Print {
    using Beldevo.Color.IJP;
    using Beldevo.Brabetra;
    using Beldevo.Workflow;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Process.IJP;
    using Beldevo.Workflow.Process.RIP;
    using System;
    using System.Xml;

    internal class ResolveSpot : IResolveSpot {
        private XmlDocument _doc;

        public ResolveSpot(XmlDocument doc) {
            _doc = doc;
        }

        public void Resolve(string name, out SpotItem item) {
            // A new PrintFillSpotInfo is built on every call, so this resolver keeps no lookup
            // state between names; only the XmlDocument reference is shared.
            var fill = new Beldevo.Brabetra.JTP.Print.JDF.PrintFillSpotInfo(_doc);
            fill.FetchSpotInfo(name, out item);
        }
    }

    internal class GrayResolveSpot : IResolveSpot {
        /// <summary>
        /// Only the name comes from the input. SepCMYK is four bytes with only the last set to 255.
        /// SpotNodeX and SpotNodeY are the same {0, 100} array instance, so a change made through
        /// one field shows through the other.
        /// </summary>
        public void Resolve(string name, out SpotItem item) { //very simple
            byte[] buf4 = new byte[4];
            buf4[3] = 255;
            Single[] buf2 = new Single[2];
            buf2[1] = 100;
            item = new SpotItem {
                bSpotUseICC = 1,
                SepCMYK = buf4,
                tSpotName = name,
                Transparency = 0,
                SpotNodeX = buf2,
                SpotNodeY = buf2
            };
        }
    }

    [Serializable]
    public class PIGrayPrintResolveSpot : IPlugin, IPluginInit {
        public void Initiate(IProcessHost host) {
            host.Starting += (o, a) =>
                PluginHelper.Filters(host)
                .Chain<IIJPFilter>(new Filter());
        }

        public void Shutdown(IProcessHost host) {
        }

        public void Install(IPlugSite site) {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site) {
        }

        private class Filter : IJPFilter {
            public override int Ordinal {
                get {
                    return -8;
                }
            }

            public override void Init0(IWorkItem item, ContextDict ctx) {
                var ticket = item.Ancestor().StepDict().Find<OperItem>();
                var spot = new GrayResolveSpot();
                // The resolver is stored before base.Init0 runs, so it is already in the context
                // during the base initialisation.
                ctx[typeof(IResolveSpot)] = spot;
                base.Init0(item, ctx);
            }

            public override void Init(IWorkItem item, ContextDict ctx, ref PrintItem param) {
                base.Init(item, ctx, ref param);
            }
        }
    }

    [Serializable]
    public class PIPrintResolveSpot : IPlugin, IPluginInit {
        public void Initiate(Beldevo.Workflow.Process.IProcessHost host) {
            host.Starting += (o, a) =>
                PluginHelper.Filters(host)
                .Chain<IIJPFilter>(new Filter());
        }

        public void Shutdown(Beldevo.Workflow.Process.IProcessHost host) {
        }

        public void Install(Beldevo.Workflow.Process.IPlugSite site) {
            site.RegisterActSink(this);
        }

        public void Uninstall(Beldevo.Workflow.Process.IPlugSite site) {
        }

        private class Filter : IJPFilter {
            public override int Ordinal {
                get {
                    return -8;
                }
            }

            public override void Init0(IWorkItem item, ContextDict ctx) {
                var ticket = item.Ancestor().StepDict().Find<OperItem>();
                // The OperItem on the parent item's step dictionary supplies the JDF document that
                // every later Resolve call reads.
                var spot = new ResolveSpot(ticket.Jdf);
                ctx[typeof(IResolveSpot)] = spot;
                base.Init0(item, ctx);
            }

            public override void Init(IWorkItem item, ContextDict ctx, ref PrintItem param) {
                base.Init(item, ctx, ref param);
            }
        }
    }
}
