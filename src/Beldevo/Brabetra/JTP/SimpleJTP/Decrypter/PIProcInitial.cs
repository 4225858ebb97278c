/*
 * Plugin that makes PDFProc available as the processing service. Installing it only registers it
 * as an action sink. Each time the host raises Starting, InitialFilter is chained into the host's
 * filters. When a work item is initialized, that filter stores a PDFProc in the context.
 */
using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Decrypter
{
    [Serializable]
    public class PIProcInitial : IPlugin, IPluginInit
    {
        #region IPluginInit 成员

        public void Initiate(IProcessHost host)
        {
            // The filter is chained when the host starts, not when the plugin is installed.
            host.Starting += (o, a) =>
            {
                FilterChain.Chain<IFilter>(PluginHelper.Filters(host), new InitialFilter());
            };
        }

        #endregion

        #region IPlugin 成员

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
        /// <summary>
        /// 在其他插件之前完成初始化, 提供PDF处理服务
        /// </summary>
        class InitialFilter : InitFilter
        {

            public override void Init(IWorkItem item, ContextDict ctx)
            {
                // The entry is keyed by the ISimpleProc interface type and replaces any earlier
                // entry, before base initialization continues.
                ctx[typeof(ISimpleProc)] = new PDFProc();                //PDF Svc
                base.Init(item, ctx);
            }
        }
    }
}
