/*
 * Plugin that, when the host starts, chains a filter that builds a PDFParam for each work item.
 * The parameter is built from the step's OperItem, the item's document merge data and its divide
 * index.
 */
using System;

using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.MergePDF {
    [Serializable]
    public class PIProcParam : IPlugin, IPluginInit {
        public void Initiate(IProcessHost host) {
            host.Starting += (o, a) => {

                FilterChain.Chain<IFilter>(PluginHelper.Filters(host), new ParamFilter());
            };
        }

        public void Shutdown(IProcessHost host) {
        }

        public void Install(IPlugSite site) {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site) {
        }

        class ParamFilter : Filter {
            public override int Ordinal { get { return -8; } }

            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param) {
                var dict = item.StepDict();
                var oper = dict.Find<OperItem>();

                IMerge Source;
                item.DocItemData(out Source);
                // This cast throws InvalidCastException when the work item is not an
                // IDividedWorkItem.
                var divideIndex = ((IDividedWorkItem)item).DivideIndex;

                // Source becomes null when the document data is not MergedData. The parameters are
                // only attached here, not parsed, before the base Param runs.
                param.param = new PDFParam {
                    Oper = oper,
                    Source = Source as MergedData,
                    DividedIndex = (int)divideIndex,
                };
                base.Param(item, ctx, ref param);
            }
        }
    }
}
