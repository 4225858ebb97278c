/*
 * Plugin that builds the PDFParam for each divided work item. When the host starts, ParamFilter is
 * chained into the host's filters. For every item it takes the operation from the step dictionary,
 * the original PDFFile and the divide index, and stores them in param.param. DecryptProc later
 * reads them there.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Decrypter
{
    [Serializable]
    public class PIProcParam : IPlugin, IPluginInit
    {
        #region IPluginInit 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
                {
                    FilterChain.Chain<IFilter>(PluginHelper.Filters(host), new ParamFilter());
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
        /// 提供执行时使用的参数
        /// </summary>
        class ParamFilter : Filter
        {
            /// <summary>
            /// Ordinal sets this filter's position relative to the other filters in the chain.
            /// </summary>
            public override int Ordinal { get { return -8; } }

            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                ContextDict dict = item.StepDict();
                var oper = dict.Find<OperItem>(); //只从WorkItem取得当前任务对象，OperItem数据。 
                var fileInfo = item.FindOrigin<PDFFile>();

                // The cast throws if the work item is not an IDividedWorkItem.
                int dividedIndex = (int)((IDividedWorkItem)item).DivideIndex; //当前页号
                // DecryptProc's constructor casts this object back to PDFParam, and Dest uses
                // Source and Oper to build the output path.
                param.param = new PDFParam { Oper = oper, Source = fileInfo, DividedIndex = dividedIndex }; //原始文件使用本地化的文件信息 

                base.Param(item, ctx, ref param);
            }
        }
    }
}
