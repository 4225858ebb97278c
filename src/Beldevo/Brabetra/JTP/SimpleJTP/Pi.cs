/*
 * Declares the stages of a chained filter: Init, Param (which may change the processor item
 * through ref), Finish with a result, and Broken with an exception.
 */
using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>轻量级任务执行引擎接口</summary>
    public interface IFilter : IChainedFilter<IFilter>
    {
        void Init(IWorkItem item, ContextDict ctx);

        void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param);

        void Finish(IWorkItem item, ContextDict ctx, int result);

        void Broken(IWorkItem item, ContextDict ctx, Exception exp);
    }

}
