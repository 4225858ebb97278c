/*
 * Adds an IJP print filter to the host's chain at start-up. When the work item's step context
 * holds an AdvancedParamForHP3, the filter copies its media type, media string, pass count, dry
 * time and quality into the print parameters under fixed numeric indices. It then hands on to the
 * base Init.
 */
using System;

using Beldevo.Workflow.Process;

using Beldevo.Workflow.Resource;


using Beldevo.Color.IJP;
using Beldevo.Workflow.Document;

using Beldevo.Utils;

using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Resource.IJP;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public class PIAdvParamForHP3 : IPlugin, IPluginInit
    {
        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(host.Filters(), new Filter());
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

        #endregion

        #region FILTER

        class Filter : IJPFilter
        {
            public override int Ordinal
            {
                get { return -8; }
            }

            public override void Init(IWorkItem item, ContextDict ctx, ref PrintItem param)
            {
                ContextDict dict = item.StepDict();

                // With no HP3 advanced parameters in the step context, the print parameters are
                // left untouched.
                if (dict.Exist<AdvancedParamForHP3>())
                {
                    AdvancedParamForHP3 advanceParam = dict.Find<AdvancedParamForHP3>();

                    param.param.SetInt32((ParamIndex)65539, advanceParam.MediaType);
                    param.param.SetString((ParamIndex)65540, advanceParam.MediaString);
                    param.param.SetInt32((ParamIndex)65550, advanceParam.PrintPass);
                    param.param.SetInt32((ParamIndex)65551, advanceParam.Drytime);
                    param.param.SetInt32((ParamIndex)65548, advanceParam.Quality);
                }

                // The base Init runs after the writes in both cases, so later stages see the HP3
                // values.
                base.Init(item, ctx, ref param);
            }
        }

        #endregion

    }
}
