/*
 * Declares the serializable event payload that carries a changed HF node.
 */
using System;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra;

namespace Beldevo.Brabetra.Process
{
    [Serializable]
    public class NodeHFChanged : EventArgs
    {
        public NodeBase<NodeHFDetail> Node;
    }
}
