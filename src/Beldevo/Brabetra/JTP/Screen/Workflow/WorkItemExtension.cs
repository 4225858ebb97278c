using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Screen.Workflow
{
    public static class WorkItemExtension
    {
        /// <summary>
        /// 以 RIP 的结果完成工作项: 0 成功, 1 中止, 其余失败
        /// </summary>
        public static void Complete(this IWorkItem item, int result)
        {
            item.Complete(result == 0 ? ItemStatus.Succeed : result == 1 ? ItemStatus.Aborted : ItemStatus.Faulted);
        }
    }
}
