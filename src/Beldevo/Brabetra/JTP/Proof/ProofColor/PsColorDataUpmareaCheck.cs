/*
 * Adds a proof-color filter at ordinal 16 to a process host's filter chain whenever the host
 * starts. Before the base proof-color step runs, the filter sets the source path to the color data
 * file behind the work item's originating document.
 */
using System;
using Beldevo.Color.ProofColor;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
{
    [Serializable]
    public class PIProofColorSrc : IPlugin, IPluginInit
    {
        #region IPluginInit Members
        public void Initiate(IProcessHost host)
        {
            // 添加到 [Starting] 事件执行链条
            host.Starting += (o, a) =>
                {
                    // Runs on every Starting event, chaining a fresh Filter instance each time.
                    FilterChain.Chain(host.Filters(), new PIProofColorSrc.Filter());                    
                };
        }
        #endregion

        #region IPlugin 成员

        public void Shutdown(IProcessHost host)
        {
        }
        public void Install(IPlugSite site)
        {
            // 安装活动接收器
            site.RegisterActSink(this); 
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion

        class Filter : ProofColorFilter
        {
            public override int Ordinal
            {
                get { return 16; }
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref ProcessedFileInfo param)
            {
                //色彩处理后
                var doc = item.FindOrigin<IDocItem>();
                // The origin document's data must be a ColorDataFile; otherwise the as cast gives
                // null and reading PathName throws NullReferenceException.
                var file = doc.ItemData as ColorDataFile;
                param.SrcPath = file.PathName;
                // SrcPath is set before base.Param runs, so the base step receives this path in
                // param.
                base.Param(item, ctx, ref param);
            }
        }
    }
}
