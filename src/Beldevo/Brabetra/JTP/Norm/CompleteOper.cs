/*
 * Reduces work-item statuses to one completion code for IOperNorm.Complete: 2 when any Error flag
 * is set, otherwise 1 when any Abort flag is set, otherwise 0, so Error wins over Abort.
 */
using Beldevo.Brabetra;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Norm
{
    public static partial class CompleteOper
    {
        public static void OpOver(ItemStatus status, IOperNorm operNorm)
        {
            if ((status & ItemStatus.Error) != 0)
            {
                operNorm.Complete(2);
            }
            else if ((status & ItemStatus.Abort) != 0)
            {
                operNorm.Complete(1);
            }
            else
            {
                operNorm.Complete(0);
            }
        }

        public static void OpOver(IExecution e, IOperNorm operNorm)
        {
            var inx = e.Tree.Nodes;
            // Starts with no flags and ORs in every node's status, so a single failed node marks
            // the whole execution as failed.
            ItemStatus status = 0;
            foreach (var t in inx)
            {
                var item = e[t];
                status |= item.Status();
            }
            OpOver(status, operNorm);
        }
    }
}
