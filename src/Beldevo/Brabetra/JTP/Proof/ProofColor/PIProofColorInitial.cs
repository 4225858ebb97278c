/*
 * Registers, on each host Starting event, a proof-color filter that prepares a run and completes
 * the work item at the end. Init puts a new Guid and a ColorDataFileProc, as IProofColorProc, into
 * the context before the base filter runs. Finish marks the item Success on result 0 and Error
 * otherwise. Broken marks the item Error and then kills and reloads the ProofC resource held by
 * ProofColorHold.
 */
using System;
using Beldevo.Color.ProofColor;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
{
    [Serializable]
    public class PIProofColorInitial : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
                FilterChain.Chain<IProofColorFilter>(
                    host.Filters(),
                    new Filter()
                    );
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        class Filter : ProofColorFilter
        {
            public override int Ordinal
            {
                get
                {
                    return -32;
                }
            }

            public override void Init(IWorkItem item, ContextDict ctx)
            {
                // Stored under the Guid type key, which is where the destination filter's
                // ctx.Find<Guid>() reads it.
                ctx[typeof(Guid)] = Guid.NewGuid();
                ctx[typeof(IProofColorProc)] = new ColorDataFileProc();
                base.Init(item, ctx);
            }

            public override void Finish(IWorkItem item, ContextDict ctx, int result)
            {
                // The base Finish runs before the item is marked complete.
                base.Finish(item, ctx, result);
                if( result == 0 )
                    item.Complete(ItemStatus.Success);
                else
                    item.Complete(ItemStatus.Error);
            }

            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                try {
                    base.Broken(item, ctx, exp);
                    item.Complete(ItemStatus.Error);
                }
                finally {
                    // Sits in finally, so the ProofC reload happens even if base.Broken or
                    // Complete throws.
                    ReloadProofC(ctx);
                }
            }

            /// <summary>
            /// Kills the running ProofC and loads it again through IResInst; the cast needs ProofC
            /// to implement that interface.
            /// </summary>
            void ReloadProofC(ContextDict ctx)
            {
                var hold = ctx.Find<ProofColorHold>();
                IImageProofColor proc = hold.ProofC;
                proc.Kill();
                ((IResInst)proc).Load();
            }
        }
    }
}
