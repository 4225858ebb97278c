/*
 * Sets or clears the hold flag on a node's process service inside a repeatable-read transaction,
 * submitting the change before the transaction ends.
 */
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(NodeHold))]
    class NodeHoldHandler : RequestHandlerNR<NodeHold>
    {
        public override void Process(NodeHold msg)
        {
            DBTrans.RepeatableRead().AutoCommit(msg, (db, arg) =>
                {
                    INode node = db.LoadNode(arg.NodeID);
                    node.Service<INodeProcess>().Hold = arg.Hold;
                    db.SubmitChanges();
                    return 0;
                });
        }
    }
}
