/*
 * A plugin that, when the host starts, adds a filter which builds a PDFParam for each work item.
 * The filter stores it in the SimpleProcItem, where PDFColorProc later casts it back.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFImageManage
{
    [Serializable]
    public class PIProcParam : IPlugin, IPluginInit
    {
        #region IPluginInit Members

        public void Initiate(IProcessHost host)
        {
            host.Starting += (object o, EventArgs a) =>
            {
                PluginHelper.Filters(host).Chain(new ParamFilter());
            };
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

        #endregion
        private class ParamFilter : Filter
        {
            public override int Ordinal
            {
                get
                {
                    return -8;
                }
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                ContextDict dict = item.StepDict();
                OperItem o = dict.Find<OperItem>();
                PDFFile dest = item.FindOrigin<PDFFile>();
                // The cast throws InvalidCastException if the item is not an IDividedWorkItem.
                int dividedIndex = (int)((IDividedWorkItem)item).DivideIndex;
                PDFParam pdfParam = new PDFParam { Oper = o, Source = dest, DividedIndex = dividedIndex };
                pdfParam.SetProcCB(param.cb);

                // The step dictionary must hold the ticket under PDFImageManageTicket as a string;
                // any other type makes the cast throw.
                string ticket = (string)dict[typeof(PDFImageManageTicket)];
                pdfParam.SetTicket(ticket);

                // Called last, once Oper, Source, the callback and the ticket are in place.
                pdfParam.ParseParam();

                // The parameters are stored on the item before control passes to base.Param.
                param.param = pdfParam;
                base.Param(item, ctx, ref param);
            }
        }
    }
}
