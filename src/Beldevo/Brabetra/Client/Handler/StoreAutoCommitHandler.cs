/*
 * Passes the node ID, a copy of the resource IDs and the value 60 to CommitHelper.FlowNext under
 * the requesting user's context, and returns its result as an array.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(StoreAutoCommit))]
    class StoreAutoCommitHandler : RequestHandler<StoreAutoCommit, RetIntList>
    {
        public override RetIntList Process(StoreAutoCommit msg)
        {
            using (new UserContext(msg.UserID))
            {
                var ret = CommitHelper.FlowNext(msg.NodeID, new List<int>(msg.ResID), 60);
                return new RetIntList { Value = ret.ToArray() };
            }
        }
    }
}
