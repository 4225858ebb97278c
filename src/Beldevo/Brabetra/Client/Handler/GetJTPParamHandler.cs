/*
 * Returns a JTP's parameter text split into lines. The text comes either from the cached JTP
 * record or, for a given node, from that node's own GetNodeParam service.
 */
using System;
using Brabetra.Cache;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(GetJTPParam))]
    public class GetJTPParamHandler : RequestHandler<GetJTPParam, RetJTPParam>
    {
        public override RetJTPParam Process(GetJTPParam msg)
        {
            string[] content;
            // A negative NodeID selects the JTP-wide parameters; a NodeID of zero or more loads
            // that node from the database instead.
            if (msg.NodeID < 0)
            {
                JTPClass jtp = ExtPoint.Services.Find<IIntKeyCache<JTPClass>>().Get(msg.JTPID);
                // Splitting on '\r' and '\n' separately yields an empty entry inside each CRLF
                // pair, e.g. "a\r\nb" gives "a", "", "b".
                content = jtp.LoadXml().Split(new[] { '\r', '\n' });
            }
            else
            {
                using (var db = DBContext.Default())
                {
                    INode jtpNode = db.LoadNode(msg.NodeID);
                    var services = jtpNode.Resolver().Services;
                    var getNodeParamMethod = services.Make<NodeCall.GetNodeParam>();
                    content = getNodeParamMethod(jtpNode).Split(new[] { '\r', '\n' });
                }
            }
            return new RetJTPParam {Content = content};
        }
    }
}
