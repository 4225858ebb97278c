/*
 * Writes client-sent parameter lines to one node through the node's SetNodeParam service, inside a
 * repeatable-read transaction, and returns null as its ServerReturn.
 */
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(SetJTPParam))]
    public class SetJTPParamHandler : RequestHandler<SetJTPParam>
    {
        public override ServerReturn Process(SetJTPParam msg)
        {
            DBExtension.AutoSubmit(DBTrans.RepeatableRead(), db =>
                                                                 {
                                                                     INode node = db.LoadNode(msg.NodeID);
                                                                     var services = node.Resolver().Services;
                                                                     var method = services.Make<NodeCall.SetNodeParam>();
                                                                     // The lines are joined with "\n" before the call,
                                                                     // matching how GetJTPParam splits node parameters on
                                                                     // '\r' and '\n'.
                                                                     method(node, string.Join("\n", msg.Content));
                                                                 });
            return null;
        }

    }
}
