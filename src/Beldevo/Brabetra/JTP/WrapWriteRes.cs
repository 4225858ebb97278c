/*
 * Installs a filter that hands each IExecItem and its product document to a callback once the rest
 * of the chain has handled it. WriteOrderedResult<T> uses this hook to create one T writer per
 * input and drive it through IWriteResultRes from the callbacks of ExecHelper.OrderedFinish. Index
 * 0 calls Init before WriteRes, every non-negative index calls WriteRes, and a negative index
 * calls FlowOut with the operation result.
 */
using System;
using System.Collections.Generic;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Jdf;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow;
using Beldevo.Interop;
using Beldevo.Brabetra.DBSvc;

namespace Beldevo.Brabetra.JTP
{
    [Serializable]
    public class WrapWriteRes : ChainedFilter<IWrapInputV>, IWrapInputV
    {
        public int Order { get; set; }
        public Action<IExecItem, IDocAdapter> Call { get; set; }
        public override int Ordinal { get { return Order; } }

        #region IWrapInputV Members

        public bool Acceptable(Type inputType)
        { return Next.Acceptable(inputType); }

        public bool Wrap(Object input, IEnqueue call)
        {
            // Next.Wrap runs first, so Call sees the input after downstream filters have handled
            // it. Its return value is passed back unchanged.
            bool bCalled = Next.Wrap(input, call);
            IExecItem last = input as IExecItem;
            if (null != last)
            {
                // The product must be an IDocAdapter; any other type throws InvalidCastException.
                IDocAdapter doc = (IDocAdapter)ExecHelper.Product(last);
                Call(last, doc);
            }
            return bCalled;
        }

        #endregion
    }

    public class WriteOrderedResult<T> where T : IWriteResultRes, new()
    {
        public void Init(IExecItem input, IDocAdapter product)
        {
            T writer = new T();
            ExecHelper.OrderedFinish(product, (doc, inx) =>
            {
                // A negative index ends the sequence: FlowOut receives the list and the result,
                // and no WriteRes follows.
                if (0 > inx)
                {
                    int result = (int)Extension.OperResult(input);
                    writer.FlowOut(_res, result);
                    return;
                }
                if (0 == inx)
                { writer.Init(input, product); }

                writer.WriteRes(doc, inx, _res);
            });
        }

        static public void InstallFilter(IProcessHost host, int order)
        {
            // Every filtered input gets a new WriteOrderedResult<T>, so each input has its own
            // writer and its own _res list.
            FilterChain.InstallFilter<IWrapInputV>(host, new WrapWriteRes { Order = order, Call = (input, doc) => new WriteOrderedResult<T>().Init(input, doc) });
        }

        /// <summary>
        /// The same list instance is passed to every WriteRes call and to FlowOut for one writer.
        /// </summary>
        readonly List<int> _res = new List<int>();
    }
}
