/*
 * Wraps a resource hold for processing and provides the entry point and a base status filter.
 * ProcessingEntry.Start treats the work item's input as an IConsumer, runs it with a SimpleHost
 * built from the hold, and releases the hold in a finally block even when consumption throws.
 * InitFilter turns the processor's result code into the item's final status. On failure it reports
 * the exception through the step's OperItem.
 */
using System;
using Beldevo.Interop;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    public sealed class SimpleHost
    {
        //该类包装资源实例，以免Dispose时实例被误销毁

        public readonly IResCOMHost ResComHost; //此Host的例程主机插件资源实例

        public readonly IProcessHost Host; //主机

        public SimpleHost(IResHold res)
        {
            // The hold must be an IComputingHold whose instance is an IResCOMHost. Otherwise these
            // casts throw InvalidCastException.
            ResComHost = (IResCOMHost)res.Instance;
            Host = ((IComputingHold)res).Host;
        }

        public IComHost COMHost { get { return ResComHost.COMHost; } }
        public IClrHost CLRHost { get { return ResComHost.CLRHost; } }
    }

    [Serializable]
    public class ProcessingEntry : IComputing, IPluginInit
    {
        #region IComputing Members

        public void Start(IResHold res, IWorkItem item)
        {
            IConsumer consumer = (IConsumer)item.Input;
            try
            {
                consumer.Consume(new SimpleHost(res), item);
            }
            finally
            {
                res.Release();
            }
        }

        #endregion

        #region IPluginInit Members

        public void Install(IPlugSite site)
        {
            PluginHelper.Feature<IComputing>(site.Plugins, this);
        }

        public void Uninstall(IPlugSite site)
        {
        }
        #endregion
    }

    /// <summary>
    /// 附加过滤器
    /// 完善此初始化模块的功能
    /// 在出现异常时将工单置为错误状态
    /// </summary>
    public class InitFilter : Filter
    {
        public override int Ordinal
        {
            get
            {
                return -32;
            }
        }
        /// <summary>
        /// A result of 0 means success. Any other value marks the item Broken.
        /// </summary>
        public override void Finish(IWorkItem item, ContextDict ctx, int result)
        {
            base.Finish(item, ctx, result);
            if (result == 0)
                item.Complete(ItemStatus.Complete);
            else
                item.Complete(ItemStatus.Broken);
        }
        public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
        {
            // Reporting may itself fail, for example when no OperItem is found. The catch keeps
            // such failures from escaping a handler that is already dealing with an error.
            try
            {
                base.Broken(item, ctx, exp);
                var oper = item.StepDict().Find<OperItem>();
                oper.ReportExp("Processor", "Broken: ", exp);
                oper.Report("Processor", Resource.InternalError, 2);
                item.Complete(ItemStatus.Broken);
            }
            catch { 
            }
        }
    }
}
