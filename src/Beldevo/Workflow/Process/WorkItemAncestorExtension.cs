namespace Beldevo.Workflow.Process
{
    public static class WorkItemAncestorExtension
    {
        /// <summary>拆分出的工作项的根工作项(未拆分的即其自身)</summary>
        public static IWorkItem FindAncestor(this IWorkItem item)
        {
            return DivideHelper.FindAncestor(item);
        }
    }
}
