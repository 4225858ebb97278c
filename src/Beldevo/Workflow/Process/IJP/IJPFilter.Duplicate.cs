/*
 * Base class for chained IJP filters. Each stage does nothing itself and passes the same arguments
 * on to Next. A subclass overrides a stage, does its own work and calls base to keep the chain
 * going. The ordinal defaults to 0.
 */
using System;
using Beldevo.Color.IJP;


namespace Beldevo.Workflow.Process.IJP
{
    public abstract class IJPFilter : ChainedFilter<IIJPFilter>, IIJPFilter
    {
        public override int Ordinal { get { return 0; } }
        public virtual void Init0(IWorkItem item, ContextDict ctx)
        {
            if (Next != null)
                Next.Init0(item, ctx);
        }

        /// <summary>
        /// param is passed by ref, so a change made by any filter reaches later filters and the
        /// caller's PrintItem.
        /// </summary>
        public virtual void Init(IWorkItem item, ContextDict ctx,
            ref PrintItem param)
        {
            if (Next != null)
                Next.Init(item, ctx, ref param);
        }

        public virtual void Finish(IWorkItem item, ContextDict ctx)
        {
            if (Next != null)
                Next.Finish(item, ctx);
        }

        public virtual void Broken(IWorkItem item, ContextDict ctx,
            Exception exp)
        {
            if (Next != null)
                Next.Broken(item, ctx, exp);
        }
    }
}
