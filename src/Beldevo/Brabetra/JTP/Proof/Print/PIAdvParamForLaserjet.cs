/*
 * Adds an IJP print filter to the host's chain at start-up. When the step context holds an
 * AdvancedParamForLaserjet, the filter reads a string from the print parameters under a fixed
 * numeric index. In every case it then passes the parameters to the base Init.
 */
using System;

using Beldevo.Color.IJP;

using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Resource.IJP;
namespace Beldevo.Brabetra.JTP.Proof.Print
{
    /// <summary>
    /// Laserjet打印接口的高级参数
    /// </summary>
    [Serializable]
    public class PIAdvParamForLaserjet : IPlugin, IPluginInit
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

                // The string is read only when Laserjet advanced parameters are present.
                if (dict.Exist<AdvancedParamForLaserjet>())
                {
                    string xml=param.param.GetString((ParamIndex)131057);
                }
                // The base Init is reached whether or not the branch above ran.
                base.Init(item, ctx, ref param);
            }
        }

        #endregion

    }
}
