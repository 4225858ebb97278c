using System;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>注册简单过程的处理: 每个工作项以一个新的 TProc 处理</summary>
    [Serializable]
    public class PIProcInitial<TProc> : IPlugin, IPluginInit
        where TProc : ISimpleProc, new()
    {
        private class InitialFilter : InitFilter
        {
            public override void Init(IWorkItem item, ContextDict ctx)
            {
                ctx[typeof(ISimpleProc)] = new TProc();
                base.Init(item, ctx);
            }
        }

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(PluginHelper.Filters(host), new InitialFilter());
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
