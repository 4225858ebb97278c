/*
 * Plugin that chains a parameter filter when the host starts. For each divided work item, the
 * filter gathers the operation, the source PDF and the divide index. It then adds the callback,
 * spot-color parameters and ticket from the color ticket builder, parses everything into a
 * PDFParam and passes that on as the SimpleProcItem's param.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.PDFColor;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools
{
    [Serializable]
    public class PIProcParam : IPlugin, IPluginInit
    {
        #region IPluginInit 成员
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                FilterChain.Chain(host.Filters(), new ParamFilter());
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

        private class ParamFilter : Filter
        {
            public override int Ordinal
            {
                get { return -8; }
            }
            #region IFilterParam 成员

            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                ContextDict step = item.StepDict();
                //得到输出设备
                OperItem oper = step.Find<OperItem>();
                JDF.PDFFile source = item.FindOrigin<JDF.PDFFile>();
                // Throws InvalidCastException when the work item is not an IDividedWorkItem.
                int dividedIndex = (int)((IDividedWorkItem)item).DivideIndex;

                PDFParam p = new PDFParam()
                {
                    Oper = oper,
                    Source = source,
                    DividedIndex = dividedIndex
                };

                // Filled in by WrapTicket; the entry must hold a PDFColorTicketBuilder or this
                // cast throws.
                PDFColorTicketBuilder tb = (PDFColorTicketBuilder)step[typeof(PDFTools.PDFColorTicket)];


                p.SetProcCB(param.cb, tb.GetSoptColorParam());
                //配置票面参数
                p.SetTicket(tb.GetTicket());
                // Parsing runs only after both the callback and the ticket are set, so it sees the
                // complete input.
                p.ParseParam();
                // Assigned before base.Param so the built PDFParam is already in place when the
                // base runs.
                param.param = p;
                base.Param(item, ctx, ref param);
            }

            #endregion
        }
    }


}
