/*
 * Adds an RDT filter to the host's filter chain each time the host starts. When the step
 * dictionary holds BlueProofParam, the filter may lower the destination resolution before
 * base.Param runs.
 */
namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    using System;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Process.RDT;
    using Beldevo.Workflow.Resource.RDT;

    [Serializable]
    public class PIBlueProof : IPlugin, IPluginInit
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

        class Filter : RDTFilter
        {
            public override int Ordinal
            {
                get
                {
                    return -5;
                }
            }
            /// <summary>
            /// Without BlueProofParam the parameters go to base.Param unchanged.
            /// </summary>
            public override void Param(IWorkItem item, ContextDict ctx, ref Beldevo.Color.RDTItem param)
            {
                ContextDict dict = item.StepDict();
                if (dict.Exist<BlueProofParam>())
                {
                    BlueProofParam blue = dict.Find<BlueProofParam>();

                    int altSize = blue.AltResXY;
                    // Lowers both axes to AltResXY only when it is below both current values:
                    // 720×1440 with 360 becomes 360×360, while 1000 changes nothing because it is
                    // not below 720.
                    if (altSize < param.DstResX && altSize < param.DstResY)
                    {
                        param.DstResX = altSize;
                        param.DstResY = altSize;
                    }
                }
                base.Param(item, ctx, ref param);
            }
        }
    }
}
