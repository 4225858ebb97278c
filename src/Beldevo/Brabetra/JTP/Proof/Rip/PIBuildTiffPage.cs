/*
 * Prepares the RIP context for saving TIFF output and for building TIFF pages from it. At host
 * start the plugin chains a Filter. Its Init stores the temporary output base path and the mirror
 * and negate settings under the save plugins' keys. It also makes RipReloadArgs kill and reload
 * the RIP, and appends a RipPartBuildTiff participant.
 */
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using System;

namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    using System.IO;
    using Beldevo.Workflow.Document;
    using Beldevo.Workflow.Resource.RIP;
    using Beldevo.Brabetra.JTP.Screen;
    using Beldevo.Brabetra.JTP.Screen.Plugin;

    [Serializable]
    public class PIBuildTiffPage : IPlugin, IPluginInit
    {
        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                var filters = host.Filters();
                FilterChain.Chain(filters, new Filter());
            };
        }

        public void Shutdown(IProcessHost host)
        {

        }
        #endregion

        #region IPluginInit 成员

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {

        }
        #endregion

        #region Filter
        private class Filter : RipFilter
        {
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                Beldevo.RIP.IRipFace2 face = (Beldevo.RIP.IRipFace2)rip.Rip.COM_RipFace;
                var guid = context.Find<Guid>();
                // The base path is the RIP's temporary directory plus the context's Guid; for
                // example, TempDir \tmp and Guid g give \tmp\g. RipPartBuildTiff reads it back to
                // name plate files.
                context[SaveTIFPlugin.ParamKey()] = Path.Combine(face.TempDir, guid.ToString());

                var param = new ChangeTIFParam()
                {
                    mirror = false,
                    negate = false,
                };

                // Mirror and negate stay false unless the step carries a RipDotParam.
                if (item.StepDict().Exist<RipDotParam>())
                {
                    var dotParam = item.StepDict().Find<RipDotParam>();
                    param.mirror = dotParam.Mirror;
                    param.negate = dotParam.Negate;
                }
                context[PrintSaveTIFPlugin.ParamKey()] = param;
                context.Connect<Beldevo.Brabetra.JTP.Screen.RipReloadArgs>((o, e) =>
                {
                    rip.Rip.Kill();
                    rip.Rip.Load();
                    e.Handled = true;
                });
                // The participant is placed after the base participants in the chain.
                return FilterChain.Chain(base.Init(rip, item, context), new RipPartBuildTiff());
            }
        }
        #endregion
    }
}
