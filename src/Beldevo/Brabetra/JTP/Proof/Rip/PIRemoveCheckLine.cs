/*
 * Chains a RIP filter (ordinal -32) for document work items. It writes a flag into the spot output
 * control section of the device RIP dictionary, based on whether the proof wrap step left a
 * ProofLineExist marker.
 */
using System;
using System.Collections;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    [Serializable]
    public class PIRemoveCheckLine : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                PluginHelper.Filters(host).Chain(new Filter());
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

        class Filter : RipFilter
        {
            public override int Ordinal
            {
                get
                {
                    return -32;
                }
            }

            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                IDocItem doc = item.Origin as IDocItem;
                // Items whose origin is not a document go straight to the base filter without the
                // flag.
                if (doc == null)
                {
                    return base.Init(rip, item, context);
                }

                //填充挂网防止角线
                IDictionary device = RipDictHelper.RipDict(context).DeviceDict().SpotOutputControl();
                bool bExistLine = item.StepDict().Exist<ProofLineExist>();

                // The flag is 1 when the marker is present and 0 otherwise, stored under a fixed
                // key string.
                device["(PROOF200402041614)"] = Convert.ToInt32(bExistLine);

                return base.Init(rip, item, context);
            }
        }
    }
}
