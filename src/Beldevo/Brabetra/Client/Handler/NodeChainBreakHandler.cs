/*
 * Unlinks a child node from its parent: it deletes the job's line-condition file for the head and
 * tail IDs, then breaks the chain inside a database transaction.
 */
using System;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(NodeChainBreak))]
    class NodeChainBreakHandler : RequestHandlerNR<NodeChainBreak>
    {
        public override void Process(NodeChainBreak msg)
        {
            string strJobPath = SolvoVio.JobPath(msg.JobID);
            string strFileName = String.Format("LineCondition{0}_{1}.xml", msg.Head, msg.Tail);
            string fileFullName = System.IO.Path.Combine(strJobPath, strFileName);
            // The file is removed before the transaction runs, and only if present, so a missing
            // file is not an error.
            if(System.IO.File.Exists(fileFullName))
            {
                System.IO.File.Delete(fileFullName);
            }
            new DBTrans().AutoSubmit(msg, (db, arg) =>
            {
                INode parent = db.LoadNode(arg.ParentID);
                INode child = db.LoadNode(arg.ChildID);
                parent.BreakNext(child);
                return 0;
            });
        }
    }
}
