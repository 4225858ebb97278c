/*
 * Preview contract: Commit starts a work item, and DotPanes returns one together with a function
 * that yields the result names.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow;
namespace Beldevo.Brabetra
{
    public struct DotPanesRet
    {
        public IWorkItem Work;
        /// <summary>
        /// Because this is a function, the strings are produced when it is called, not when
        /// DotPanes returns.
        /// </summary>
        public Func<string[]> Result;
    }
    public interface IPDFPreview
    {
        IWorkItem Commit(string pathName, int ResXY, Func<string, int, string> dstJPG);

        DotPanesRet DotPanes(string pathName, int pageNo);
    }
}
