using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    public class NodeChainDef : INodeChain, INodeService
    {
        public IEnumerable<Node> Parents
        {
            get { return DBRow.NodeChain_Parents.Select(o => o.Node_Parent); }
        }

        public IEnumerable<Node> Children
        {
            get { return DBRow.NodeChain_Children.Select(o => o.Node_Child); }
        }

        public void ChainNext(Node child)
        {
            if (!DBRow.NodeChain_Children.Any(o => o.Child == child.ID))
            {
                new NodeChain { Node_Parent = DBRow, Node_Child = child };
            }
        }

        public void BreakNext(Node child)
        {
            var chains = DBRow.NodeChain_Children.Where(o => o.Child == child.ID).ToList();
            if (chains.Count == 0)
            {
                return;
            }
            var data = DBContext.CurData;
            if (data == null)
            {
                throw new InvalidOperationException("Breaking a chain needs a DBTrans unit of work");
            }
            data.NodeChains.DeleteAllOnSubmit(chains);
        }

        public Node DBRow { get; set; }
    }
}
