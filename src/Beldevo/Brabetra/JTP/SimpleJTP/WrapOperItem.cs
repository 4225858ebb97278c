/*
 * Input wrapper that accepts only work items whose Origin is an OperItem. It gives each accepted
 * item a new Consumer as input and enqueues it. Any other input returns false and is not enqueued.
 */
using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    [Serializable]
    public class WrapOperItem : WrapInputV
    {
        public override int Ordinal
        {
            get { return 20; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IWorkItem item = input as IWorkItem;
            if (item == null)
                return false;//只接收workItem

            OperItem oper = item.Origin as OperItem;
            if (oper == null)
                return false; //只接收OperItem

            item.Input = new Consumer();
            call.Enqueue(item);
            return true;
        }
    }
}
