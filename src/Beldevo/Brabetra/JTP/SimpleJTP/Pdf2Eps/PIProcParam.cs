/*
 * Plugin that, when the host raises Starting, chains a filter that builds the PDFParam for each
 * work item. The filter takes the OperItem from the step context, the original PDFFile the item
 * was divided from, and the item's divide index, then lets the base filter continue. Its ordinal
 * of -8 sets its position among the chained filters.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Pdf2Eps
{
    [Serializable]
    public class PIProcParam : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += new EventHandler((o, a) =>
            {
                FilterChain.Chain(host.Filters(), new ParamFilter());
            });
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

        class ParamFilter : Filter
        {
            public override int Ordinal
            {
                get { return -8; }
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                ContextDict stepDict = item.StepDict();
                OperItem oper = stepDict.Find<OperItem>();

                // The item must be an IDividedWorkItem; any other item makes this cast throw
                // InvalidCastException.
                var root = ((IDividedWorkItem)item).FindOrigin<PDFFile>();

                int index = (int)((IDividedWorkItem)item).DivideIndex;

                // Oper and Source are what ParseParam and Dest later read, so both must be set
                // here.
                param.param = new PDFParam { Oper = oper, Source = root, DividedIndex = index };

                base.Param(item, ctx, ref param);
            }
        }
    }
}
