/*
 * Runs a compose for one node: loads it, asks its IComposeNodeProcess service to commit the given
 * XML path, and returns the result code together with ComposeID and the preview name, both read
 * from the service after Commit returns.
 */
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process.Compose.Contract;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(DoCompose))]
    class DoComposeHandler : RequestHandler<DoCompose, RetDoCompose>
    {
        public override RetDoCompose Process(DoCompose msg)
        {
            using (var db = DBContext.Default())
            {
                var node = db.LoadNode(msg.NodeID);
                var service = node.Service<IComposeNodeProcess>();
                int result = service.Commit(msg.strXmlPathName);
                return new RetDoCompose() { Result = result, ComposeID = service.ComposeID, ComposerPreviewFullName = service.ComposerPreviewFullName };
            }
        }
    }
}
