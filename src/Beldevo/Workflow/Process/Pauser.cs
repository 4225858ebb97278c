using System;
using Beldevo.Ghost;
using Beldevo.Workflow.Process;

namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// Customizing for pause related functions
    /// </summary>
    [Serializable]
    public sealed class Pauser : IPluginInit
    {
        #region IPluginInit 成员
        /// <summary>
        /// wraps the host's input for pause
        /// </summary>
        public void Install(IPlugSite site)
        {
            WrapInput.Find(site).Add(new PauseWrapInput(), 0);
        }
        /// <summary>
        /// nothing
        /// </summary>
        public void Uninstall(IPlugSite site)
        {
        }
        #endregion
    }
    /// <summary>
    /// Helper for pause management
    /// </summary>
    public static class PauseHelper
    {
        /// <summary>
        /// Try to resume
        /// </summary>
        /// <param name="item">Work item that paused</param>
        /// <returns>True if success, false if has been aborted</returns>
        public static bool Resume(IWorkItem item)
        {
            var work = (IExecItem)item;
            work.Complete(ItemStatus.Initialized);
            if (!WorkItem.IsAbort(work))
            {
                var exec = work.Step.Parent;
                int[] succ = ExecHelper.Successor(work);
                foreach (var inx in succ) exec[inx].Submit(work.Origin);
                return true;
            }
            return false;
        }
    }
}
