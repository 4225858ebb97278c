/*
 * Splits a work item that came from an OperItem into divided work items, one per element that the
 * subclass's DivideOper yields. Their results are gathered into a document attached as the
 * parent's product. Products arrive through Product121Args signals and are stored at the divided
 * item's index. A divided item that completes with its slot still empty gets a blank entry
 * instead. The document is completed once the parent item completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP
{
    [Serializable]
    public abstract class DivideOper121Base<T> : WrapDivideV, IPlugin, IPluginInit
    {
        protected abstract IEnumerable<T> DivideOper(IWorkItem item, OperItem oper);

        protected override IDividedInput Divide(IWorkItem item)
        {
            // Items without an OperItem origin get no division.
            var oper = item.Origin as OperItem;
            if (oper == null)
                return null;

            var doc = DefaultDocAdapterAct.Activate(string.Empty, null);
            var product = (IExecItem) item;
            item.StatusChanged += (o, a) =>
                {
                    if (WorkItem.IsCompleted(a.Changed))
                        doc.Complete();
                };
            product.SetProduct(doc);

            ItemStatusChanged complete = (o, a) =>
                    {
                        if (WorkItem.IsCompleting(a.Changed))
                        {
                            var wrk = (IDividedWorkItem) o;
                            var inx = (int) wrk.DivideIndex;
                            if (doc.IsReady(inx))
                                return;
                            doc.Ready(inx, BlankItem.Blank);
                        }
                    };
            // ToArray forces the lazy Select, so every divided item is created and hooked before
            // the input list is built.
            var collection = DivideOper(item, oper).Select((o, inx) =>
                {
                    var work = DividedWorkV.Activate(item, inx, o);
                    work.StatusChanged += complete;
                    return work;
                });
            return new DividedInputListV(item, collection.ToArray());
        }

        /// <summary>
        /// Finds the document through the divided item's ancestor, which is the exec item whose
        /// product Divide set.
        /// </summary>
        void ProductReady(object source, Product121Args e)
        {
            var work = (IDividedWorkItem) e.Work;
            var inx = (int) work.DivideIndex;
            var exec = (IExecItem) work.Ancestor();
            var doc = (IDocAdapter2) exec.Product();
            doc.Ready(inx, e.Product);
        }

        public void Initiate(IProcessHost host)
        {
            base.Initiate(host);
            host.Signal.Connect<Product121Args>(ProductReady);
        }

        public void Shutdown(IProcessHost host)
        {
            host.Signal.Disconnect<Product121Args>(ProductReady);
            base.Shutdown(host);
        }
    }
}
