/*
 * Sets a node's bounding box from the request inside a repeatable-read transaction; the 0 returned
 * from the lambda is not used by Process.
 */
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(PositionNode))]
    class PositionNodeHandler : RequestHandlerNR<PositionNode>
    {
        public override void Process(PositionNode msg)
        {
            DBTrans.RepeatableRead().AutoCommit(msg, (db, arg) =>
            {
                var node = db.LoadNode(arg.NodeID);
                node.BoundBox = arg.BBox;
                db.SubmitChanges();
                return 0; ;
            });
        }
    }
}
