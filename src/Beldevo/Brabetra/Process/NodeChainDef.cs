using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    public class NodeChainDef : INodeChain, INodeService
    {
        public IEnumerable<Node> Children
        {
            get { return DBRow.NodeChain_Children.Select(o => o.Node_Child); }
        }

        public Node DBRow { get; set; }
    }
}
