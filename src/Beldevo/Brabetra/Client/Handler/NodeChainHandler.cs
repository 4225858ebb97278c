/*
 * Links a child node after its parent, first seeding the job's line-condition file for the head
 * and tail IDs from the server's default condition template.
 */
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(NodeChain))]
    class NodeChainHandler : RequestHandlerNR<NodeChain>
    {
        public override void Process(NodeChain msg)
        {
            string strJobPath = SolvoVio.JobPath(msg.JobID);
            string strFileName = string.Format("LineCondition{0}_{1}.xml", msg.Head, msg.Tail);

            string srcFile = SolvoVio.Instance.ServerRoot + "\\SysData\\DefaultCondition.xml";
            // Passing true overwrites an existing condition file, resetting it to the default each
            // time the nodes are chained.
            System.IO.File.Copy(srcFile, System.IO.Path.Combine(strJobPath, strFileName), true);
            new DBTrans().AutoSubmit(msg, (db, arg) =>
                {
                    INode parent = db.LoadNode(arg.ParentID);
                    INode child = db.LoadNode(arg.ChildID);
                    parent.ChainNext(child);
                    return 0;
                });
        }
    }
}
