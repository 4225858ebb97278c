/*
 * Plugin that chains a WorkItemFilter at host start-up; in the parameter step the filter writes
 * the current work item into the simple-process parameter before passing it down the chain.
 */
using System;
using Beldevo.Workflow.Process;


namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    [Serializable]
    public class PIWorkItem : IPlugin, IPluginInit
    {
        #region 定义内嵌类
        class WorkItemFilter : Filter
        {
            public override int Ordinal
            {
                // Returns -8, the same as MsgFilter and lower than the base Filter's 0.
                get { return -8; }
            }
            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                // Set before base.Param so the filters that follow see param.item filled.
                param.item = item;
                base.Param(item, ctx, ref param);
            }
        }
        #endregion

        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += delegate(Object o, EventArgs a)
            {
                IFeatures head = PluginHelper.Filters(host);
                FilterChain.Chain<IFilter>(head, new WorkItemFilter());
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
    }
}
