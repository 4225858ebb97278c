/*
 * Plugin that chains a RIP filter into the host's filters when the host starts. Whenever that
 * filter initializes a RIP, it chains a new HashCalcFilter with the participant the base filter
 * returns, so each RIP gets its own hash state. Install only registers the plugin as an action
 * sink, and Uninstall and Shutdown do nothing.
 */
using Beldevo.Workflow.Process;
using System;

namespace Beldevo.Workflow.Process.RIP
{
    [Serializable]
    public class HashCollector : IPlugin, IPluginInit
    {
        #region IPlugin 成员

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion
        #region IPluginInit 成员
        public void Initiate(IProcessHost host)
        {
            //在host启动过程中初始化rip过滤器。
            host.Starting += (o, a) =>
            {
                var filters = PluginHelper.Filters(host);
                //RIPFilter在每个rip组件被创建时被触发运行，这一个行为管理器负责管理加密过程中的计算而不是rip的过程中的计算
                FilterChain.Chain<IRipFilter>(filters, new Filter());
            };
        }
        public void Shutdown(IProcessHost host)
        {
        }

        #endregion
        #region 过滤器
        private class Filter : RipFilter
        {
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                return FilterChain.Chain<IRipParticipant>(
                    base.Init(rip, item, context),
                    new HashCalcFilter());
            }
        }
        #endregion
    }
}
