/*
 * Aborts processes that belong to a node, either those not yet finished or those running, as the
 * request's abort type chooses. Each one is aborted through the IOperService.
 */
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(AbortNode))]
    internal class NodeProcessHandler : RequestHandlerNR<AbortNode>
    {
        public override void Process(AbortNode msg)
        {

            using (var db = DBContext.Default())
            {
                INode node = db.LoadNode(msg.NodeID);
                var nodeopers = node.Service<INodeOper>();
                var jtpctrl = ExtPoint.Services.Find<IOperService>();
                int[] abortJtpIDs;
                // AbortNotFinished picks BatchNode.NotFinish; any other type picks
                // BatchNode.Running. The IDs are collected into an array before any abort is sent.
                if (msg.nAbortType == AbortType.AbortNotFinished)
                    abortJtpIDs = BatchNode.NotFinish(nodeopers).Select(p=>p.ProcessID).ToArray();
                else
                    abortJtpIDs = BatchNode.Running(nodeopers).Select(p=>p.ProcessID).ToArray();
                foreach (int jtpid in abortJtpIDs)
                    jtpctrl.AbortProcess(jtpid);
            }
        }
    }
}
