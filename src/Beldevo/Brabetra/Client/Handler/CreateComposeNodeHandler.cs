/*
 * Creates a Compose node inside an auto-committed transaction and gives it the next per-job node
 * number.
 */
using System.Linq;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(CreateComposeNode))]
    class CreateComposeNodeHandler : RequestHandler<CreateComposeNode, RetCreateComposeNode>
    {
        public override RetCreateComposeNode Process(CreateComposeNode msg)
        {
            return DBExtension.AutoCommit(new DBTrans(), db =>
            {
                var node = db.CreateNode(401, "Compose");
                node.JobID = msg.JobID;
                node.JobNodeID = NextNodeID(msg.JobID);
                db.SubmitChanges();
                return new RetCreateComposeNode { NodeID = node.ID };
            });
        }


        /// <summary>
        /// Reads through its own DBContext, not the transaction's db. It returns the highest NodeID
        /// among the job's nodes plus one, or 10 when the job has none; existing 10 and 12 give 13.
        /// </summary>
        private int NextNodeID(int JobID)
        {
            using (var db = DBContext.Default())
            {
                var list = db.Nodes().Where(o => o.JobID == JobID).Select(o => o.NodeID).ToList();
                if (list.Count > 0) return list.Max() + 1;
            }

            return 10;
        }
    }
}
