using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    public class NodeProcessFlowDef : INodeProcessFlow, INodeService
    {
        public Node DBRow { get; set; }
    }
}
