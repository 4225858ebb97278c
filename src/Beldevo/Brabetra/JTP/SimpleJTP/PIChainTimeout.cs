/*
 * Plugin that chains a TimeoutFilter into the host's filter chain at start-up. The filter arms a
 * per-work-item timer from the PDF parameter's TimeOut. When that timer fires, the work item is
 * aborted and a timeout message naming the source file is reported through the context's IProcCB.
 */
using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    [Serializable]
    public class PIChainTimeout : IPlugin, IPluginInit
    {
        #region define class
        class TimeoutFilter : Filter        
        {
            /// <summary>
            /// Returns 0, the same value as the base Filter.
            /// </summary>
            public override int Ordinal
            {
                get { return 0; }
            }
            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                
                IProcCB cb = (IProcCB)ctx[typeof(IProcCB)];
                string filePath = string.Empty;
                IPDFParam pdfparam = (IPDFParam)param.param;
                if (pdfparam.Source != null)
                    filePath = pdfparam.SourcePathName;
                // A TimeOut of zero or less arms no timer, so the work item runs without this
                // limit.
                if (pdfparam.TimeOut > 0)
                {

                    WorkItem.ChainTimerOut(item,
                                       delegate(object o)
                                       {
                                           // Abort is requested before the message is reported.
                                           item.Abort();
                                           cb.ReportMsg(string.Format(Resource.Time_Out, filePath), MessageType.Error);
                                       }, (int)(pdfparam.TimeOut * 60 * 1000));
                }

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
                FilterChain.Chain<IFilter>(head, new TimeoutFilter());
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
