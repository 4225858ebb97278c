/*
 * Adds an RDT filter that puts a new Guid in the context before the base Init runs. After the base
 * Finish, it completes the item as Waiting for a zero result and as Error otherwise. On a break it
 * marks the item as Error. It then kills the RDT process held in the context's RDTHold and loads
 * it again.
 */
using System;


using Beldevo.Color;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RDT;
using Beldevo.Workflow.Document;
using Beldevo.Collections;
using Beldevo.Workflow.Resource.RDT;
using Beldevo.Workflow.Resource;


namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    /// <summary>
    /// 狭义RDT初始化插件
    /// </summary>
    [Serializable]
    public class PIRDTInitial : IPlugin, IPluginInit
    {
        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(host.Filters(), new Filter());
            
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

        #endregion


        #region FILTER
        /// <summary>
        /// 狭义RDT初始化过滤器
        /// </summary>
        class Filter : RDTFilter
        {
            override public int Ordinal
            {
                get { return -32; }
            }

            override public void Init(IWorkItem item, ContextDict ctx)
            {
                ctx[typeof(Guid)] = Guid.NewGuid();
                base.Init(item, ctx);
            }

            override public void Finish(IWorkItem item, ContextDict ctx, int result)
            {
                // The base Finish runs before the item's status is set, and any result other than
                // zero counts as an error.
                base.Finish(item, ctx, result);
                if (result == 0)
                    item.Complete(ItemStatus.Waiting);
                else
                    item.Complete(ItemStatus.Error);
            }
            
            override public void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                // The finally block reloads the RDT even when the base Broken or Complete throws.
                try
                {
                    base.Broken(item, ctx, exp);
                    item.Complete(ItemStatus.Error);
                }
                finally
                {
                    ReloadRDT(ctx);
                }
            }

            private void ReloadRDT(ContextDict ctx)
            {
                RDTHold hold = ctx.Find<RDTHold>();
                IImageRDT iRDT = hold.RDT;

                // After the kill, the same instance is loaded again through its resource
                // interface, so later items get a fresh process.
                iRDT.Kill();  //退出RDT进程
                ((IResInst)iRDT).Load();
            }

        }

        #endregion

    }

}
