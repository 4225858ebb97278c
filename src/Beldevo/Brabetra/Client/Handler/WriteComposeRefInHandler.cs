/*
 * Loads the resources for ResID and merges them into the node's INodeProcess service, submitting
 * the changes inside one auto-committed transaction.
 */
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(WriteComposeRefIn))]
    class WriteComposeRefInHandler : RequestHandlerNR<WriteComposeRefIn>
    {
        public override void Process(WriteComposeRefIn msg)
        {
            DBExtension.AutoCommit(new DBTrans(), db =>
            {
                // Resources and node are loaded through the same db, so the merge and its submit
                // share the transaction.
                var list = ResourceExtension.Load(db, msg.ResID);
                var node = db.LoadNode(msg.NodeID);
                var service = node.Service<INodeProcess>();
                service.Merge(list);
                db.SubmitChanges();
            });
        }
    }
}
