using System;
using Beldevo.Brabetra.JTP.Print.Rip;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;

namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    /// <summary>
    /// 打样要输出校正线(PreProofJDF.CheckLineExist)
    /// </summary>
    [Serializable]
    public class ProofLineExist
    {
    }

    /// <summary>
    /// 打样版面的分色: 预分色版面的各分色合为一页(FilterMergePresep), 其它版面的 TIFF 页(FilterComPageProduct)
    /// 交给工艺
    /// </summary>
    [Serializable]
    public class PIAdjustSep : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                FilterChain.Chain<IRipFilter>(host.Filters(), new FilterMergePresep());
                FilterChain.Chain<IRipFilter>(host.Filters(), new FilterComPageProduct());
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
    }
}
