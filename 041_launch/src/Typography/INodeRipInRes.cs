using System;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Messaging;

namespace Beldevo.Brabetra.Process
{
    [Serializable]
    public class NodeHFChanged : EventArgs
    {
        public NodeBase<NodeHFDetail> Node;
    }
}
