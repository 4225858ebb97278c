/*
 * Defines an event payload carrying keyed verification results and an abort flag, and a chained
 * wrap filter that raises that payload on each successor step's signal after the rest of the chain
 * has wrapped an execution item. When the item yields a document adapter, raising is deferred to
 * an ordered-finish callback using the results stored in the step dictionary; otherwise successors
 * are signalled at once with an empty result map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RIP;

using Beldevo.Brabetra;
using Beldevo.Workflow;

namespace Beldevo.Brabetra.JTP.Norm
{
    #region

    /// <summary>
    /// 校验结束事件
    /// </summary>
    [Serializable]
    public class DoVerifyEndArgs: EventArgs
    {
        /// <summary>
        /// Can be an empty map when the sender had no document adapter to report.
        /// </summary>
        public Dictionary<string, bool> _VerifyRes;
        public bool _IsAbort;
        public DoVerifyEndArgs(Dictionary<string, bool> res, bool isAbort)
        {
            _VerifyRes = res;
            _IsAbort = isAbort;
        }
    }
    #endregion
    /// <summary>
    /// 为后继步骤推送校验结果
    /// </summary>
    [Serializable]
    public class WrapOrderedFinish : ChainedFilter<IWrapInputV>, IWrapInputV
    {
        public override int Ordinal 
        {
            get 
            {
                return -11; 
            }
        }


        public bool Acceptable(Type inputType)
        {
            return Next.Acceptable(inputType);
        }

        public bool Wrap(object input, IEnqueue call)
        {
            // The rest of the chain runs first, and its result is returned unchanged whatever
            // signalling follows.
            bool result = Next.Wrap(input, call);

            var doc = input as IExecItem; 
            var workItem = input as IWorkItem;

            if (doc != null)
            {
                Action<IDocAdapter, int> handle = null; 
                {
                    int[] nextSteps = ExecHelper.Successor(doc.Step);
                    // This query is lazy, so parent steps are looked up each time it is
                    // enumerated, including inside the deferred callback.
                    var next = from i in nextSteps select doc.Step.Parent[i];

                    // The results are fetched here, before OrderedFinish is called, and the
                    // callback sends this captured reference.
                    var resInfo = doc.StepDict().Find<Dictionary<string, bool>>();
                    var first = ExecHelper.Product(doc) as IDocAdapter;
                    if (first != null)
                    {
                        ExecHelper.OrderedFinish(first, handle ?? (handle = 
                            (o, inx) =>
                            {
                                // Only a negative index raises the signal; calls with any other
                                // index do nothing.
                                if (inx < 0)
                                {
                                    foreach (var step in next)
                                    {
                                        step.Slave.Signal.Raise(doc.Step.Parent,
                                            new DoVerifyEndArgs(res: resInfo,
                                            isAbort: WorkItem.IsAbort(workItem)));
                                    }
                                }
                            })
                        );
                    }
                    else
                    {
                        foreach (var step in next)
                        {
                            step.Slave.Signal.Raise(doc.Step.Parent,
                                new DoVerifyEndArgs(
                                    new Dictionary<string, bool>(),
                                    WorkItem.IsAbort(workItem)));
                        }
                    }
                }
            }
            return result;
        }
    }
}
