/*
 * Plugin that chains an AbortFilter into the host's filter chain once the host starts. In the
 * parameter step that filter arms an abort timer on the work item. The timer's callback
 * force-exits the COM host and reports a timeout message naming the source file, and then the
 * filter passes the parameter on to the next filter.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Interop;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    [Serializable]
    public class PIChainAbortTimer : IPlugin,IPluginInit
    {
        #region define class
        class AbortFilter : Filter        
        {
            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                //防止调进程超时
                IComHostRun host = null;
                // The COM host and the callback interface are looked up now, during Param, and
                // captured by the timer delegate. For this to work, ctx must hold a SimpleHost
                // whose COMHost implements IComHostRun, and param.param must be an IPDFParam.
                host = (IComHostRun)ctx.Find<SimpleHost>().COMHost;
                IProcCB cb = (IProcCB)ctx[typeof(IProcCB)];
                string filePath = string.Empty;
                IPDFParam pdfparam = (IPDFParam)param.param;
                // Without a Source the message is formatted with an empty path.
                if (pdfparam.Source != null)
                    filePath = pdfparam.SourcePathName;
                WorkItem.ChainAbortTimer(item,
                                   delegate(object o)
                                   {
                                       try
                                       {
                                           host.ForceExit(2u);
                                       }
                                       catch
                                       {
                                           // 在Gigabox上可能的打擦边球行为，先抛异常，进程会自己退出，为规避此风险而把host.ForceExit放入了try块

                                       }
                                       cb.ReportMsg(string.Format(Resource.Abort_Timeout, filePath), MessageType.Error);
                                   }, 5513);
                // The next filter is called only after the timer is armed, so later filters run
                // with it already in place.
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
                FilterChain.Chain<IFilter>(head, new AbortFilter());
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
