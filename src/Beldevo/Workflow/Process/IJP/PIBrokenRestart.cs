/*
 * Plugin that adds a filter to the host's filter chain whenever the host raises Starting. On the
 * failure path, that filter first lets later filters handle the error, then reloads the IJP
 * resource held in the context. Install registers the plugin as an act sink; Shutdown and
 * Uninstall do nothing.
 */
using System;
using Beldevo.Workflow.Resource;
using Beldevo.Color.IJP;

namespace Beldevo.Workflow.Process.IJP
{
    /// <summary>
    /// 报错之后重启
    /// </summary>
    [Serializable]
    public class PIBrokenRestart : IPlugin, IPluginInit
    {
        #region 过滤器
        /// <summary>
        /// 此过滤器放在IJPData发送器之前，用于处理错误
        /// </summary>
        class Filter : IJPFilter
        {
            /// <summary>
            /// 略高于 FilterOrder.Initial
            /// </summary>
            public override int Ordinal
            {
                // Yields -33, one below FilterOrder.Initial (-32).
                get { return FilterOrder.Initial - 1; }
            }

            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                // The base call runs the rest of the chain first, so the reload happens only after
                // later filters have handled the error. The IJP object must implement IResInst, or
                // the cast throws here.
                base.Broken(item, ctx, exp);
                ((Beldevo.Workflow.Resource.IResInst)ctx.Find<IJPHold>().IJP).Reload();
            }
        }
        #endregion
         
        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            // Chaining happens inside the Starting handler, and each time the event fires a new
            // Filter instance is chained.
            host.Starting += delegate(object o, EventArgs a)
            {
                FilterChain.Chain(PluginHelper.Filters(host),
                    new Filter()
                    );
            };
        }

        public void Shutdown(IProcessHost host)
        {
        }

        #endregion

        #region IPluginInit Members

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
