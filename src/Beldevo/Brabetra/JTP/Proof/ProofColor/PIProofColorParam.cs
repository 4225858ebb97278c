/*
 * Chains a proof colour filter (ordinal -31) that copies the resolution, rotation angle and
 * smoothing mode from the ProcessedFileInfo in the work item's step dictionary into the processing
 * parameters, then passes them to the base filter.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Color.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
{
    [Serializable]
    public class PIProofColorParam : IPlugin, IPluginInit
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

        class Filter : ProofColorFilter
        {
            public override int Ordinal
            {
                get
                {
                    return -31;
                }
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref ProcessedFileInfo param)
            {
                ContextDict dict = item.StepDict();
                // A ProcessedFileInfo must already be in the step dictionary. Fields not copied
                // below keep whatever value param arrived with.
                ProcessedFileInfo info = dict.Find<ProcessedFileInfo>();

                param.fResX = info.fResX;
                param.fResY = info.fResY;
                param.iRotateAngle = info.iRotateAngle;
                param.iSmoothMode = info.iSmoothMode;

                base.Param(item, ctx, ref param);
            }
        }
    }
}
