/*
 * Computing plugin that registers itself as the host's IComputing feature at install. Start treats
 * the work item's input as an RDT consumer, wraps the resource in an RDTHold and hands both to
 * Consume. The resource is released in a finally block whether Consume returns or throws.
 */
using System;
using Beldevo.Color;
using Beldevo.Workflow.Document;

namespace Beldevo.Workflow.Process.RDT
{
    /// <summary>
    /// RunRDT 作为插件，负责安装一个RDT数据处理过程
    /// 使用 RDTFilter，采用职责链处理
    /// </summary>
    [Serializable]
    public class RunRDT : IComputing, IPluginInit
    {
        #region IComputing Members

        public void Start(Resource.IResHold res, IWorkItem item)
        {
            IConsumerRDT cmr = (IConsumerRDT)item.Input;
            try
            {
                cmr.Consume(new RDTHold(res), item);
            }
            finally
            {
                // Runs on both normal return and exception.
                res.Release();
            }
        }

        #endregion

        #region IPluginInit Members

        public void Install(IPlugSite site)
        {
            IProcessHost host = site;
            PluginHelper.Feature<IComputing>(host.Plugins, this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion
    }
}
