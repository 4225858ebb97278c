/*
 * Once the host starts, this plugin chains a RIP filter that appends its participant to the chain
 * returned by the base Init. Before RIP parameters go on, the participant parses the divided work
 * item into position, strategy and index values. It fires PrintFaceReadyEvtArgs, carrying that
 * position, on the work's step dictionary, then defers to the base RipParam.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Brabetra.JTP.Print.Print;
using Beldevo.Brabetra.JTP.Screen.Plugin;

namespace Beldevo.Brabetra.JTP.Print.Rip
{
    [Serializable]
    public class PIPIRReady : IPlugin, IPluginInit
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

        class Participant : RipParticipant
        {
            public override int Ordinal
            {
                get
                {
                    return 0;
                }
            }

            public override void RipParam(ContextDict context, ref Beldevo.RIP.RipItem item)
            {
                var workInfo = context.Find<IRipWorkInfo>();
                var work = workInfo.Item as IDividedWorkItem;

                int nPosition = 0, nStrategy = 0, nIndex = 0, nTotalIndex = 0;
                PrintPageController.ParseWorkItem(work, ref nPosition, ref nStrategy, ref nIndex, ref nTotalIndex);
                // Only the position from the parse is used here; the strategy and index values are
                // discarded.
                work.StepDict().Fire(new PrintFaceReadyEvtArgs(nPosition));
                
                base.RipParam(context, ref item);
            }
        }

        class Filter : RipFilter
        {
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                return base.Init(rip, item, context).Chain(new Participant());   
            }
        }
    }
}
