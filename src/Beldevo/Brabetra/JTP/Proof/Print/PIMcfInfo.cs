/*
 * When the host starts, chains an IJP filter whose Init0 checks the work item for ColorDataFile
 * document data. If there is one, the filter puts a new ColorDataFile with the same path into the
 * context under IColorDataFileInfo, so later filters see which colour data file to use. In either
 * case it then calls the base Init0.
 */
using System;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Brabetra.JTP.Proof.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public class PIMcfInfo : IPlugin, IPluginInit
    {
        #region IPluginInit 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                var filters = PluginHelper.Filters(host);
                FilterChain.Chain<IIJPFilter>(
                    filters,
                    new Filter());
            };
        }

        public void Shutdown(IProcessHost host)
        {
        }

        #endregion

        #region IPlugin 成员

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion

        class Filter : IJPFilter
        {
            public override int Ordinal
            {
                get
                {
                    return 16;
                }
            }
            public override void Init0(IWorkItem item, ContextDict ctx)
            {
                var colorInfo = ExecHelper.DocItemData<ColorDataFile>(item);
                // Without colour data, the context is left unchanged.
                if (colorInfo == null)
                {
                    base.Init0(item, ctx);
                    return;
                }
                // 2022 / 12 / 15 8.0，打印内部执行彩色管理。
                ctx[typeof(IColorDataFileInfo)] = new ColorDataFile(colorInfo.PathName);
                // The base call comes after the context entry, so base Init0 can already find it.
                base.Init0(item, ctx);
            }
        }
    }
}
