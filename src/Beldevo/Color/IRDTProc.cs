using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RDT;

namespace Beldevo.Color
{
    /// <summary>
    /// RDT 的处理过程: 以 RDT 资源处理一个工作项(一个分色)
    /// </summary>
    public interface IRDTProc
    {
        int Process(IWorkItem item, RDTHold hold, ref RDTItem param);
    }
}
