/*
 * Commits a resource at a node on behalf of the requesting user and returns the resulting process
 * ID.
 */
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(NodeCommit))]
    class NodeCommitHandler : RequestHandler<NodeCommit, RetNodeCommit>
    {
        public override RetNodeCommit Process(NodeCommit msg)
        {
            // The user context lasts only for the commit call.
            using (new UserContext(msg.UserID))
            {
                int id = CommitHelper.Commit(msg.NodeID, msg.ResID, new string[0]);
                return new RetNodeCommit { ProcID = id };
            }
        }
    }
}
