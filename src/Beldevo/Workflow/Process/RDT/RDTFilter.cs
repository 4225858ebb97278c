/*
 * RDT pipeline built on the same four-stage filter chain as proof color. GenericRDT runs Init,
 * then Param to fill an RDTItem. If no abort handle was supplied, it creates a default one from
 * the COM interface and links the item's abort status to it. It then runs the IRDTProc stored in
 * the context and passes its int result to Finish. Any exception goes to Broken and the item is
 * completed as Broken.
 */
using System;
using Beldevo.Color;
using Beldevo.RIP.Local;

namespace Beldevo.Workflow.Process.RDT
{
    #region 定义数据顺序
    /// <summary>
    /// 定义数据顺序
    /// </summary>
    public static class FilterOrderRDT
    {
        /// <summary>
        /// 起始
        /// </summary>
        public const int Initial = -32;
        /// <summary>
        /// 制作参数
        /// </summary>
        public const int Param = -8;
        /// <summary>
        /// 闲散
        /// </summary>
        public const int Free = 0;
        /// <summary>
        /// DOT读取
        /// </summary>
        public const int DotReader = 16;

        /// <summary>
        /// DotWriter (24) and Completion (64) extend the ordering beyond the IJP constants.
        /// </summary>
        public const int DotWriter = 24;

        public const int Completion = 64;
    }
    #endregion

    #region IFlow 职责链模式
    /// <summary>
    /// JIP 过滤器接口
    /// </summary>
    public interface IRDTFilter : IChainedFilter<IRDTFilter>
    {
        /// <summary>
        /// 初始化
        /// *IJP解除预览控制
        /// *IJP打开
        /// *IJP控制
        /// </summary>
        /// <param name="item"></param>
        void Init(IWorkItem item, ContextDict ctx);
        /// <summary>
        /// 参数设置
        /// * 对应資源的参数
        /// </summary>
        /// <param name="item"></param>
        void Param(IWorkItem item, ContextDict ctx, ref RDTItem param);
        /// <summary>
        /// 完成阶段
        /// * DotUtils首先应挂接在IJP的数据流翻译头
        /// * 完成后需要产生IJP.submit
        /// </summary>
        /// <param name="item">任务单</param>
        /// <param name="ctx">相关对象</param>
        void Finish(IWorkItem item, ContextDict ctx, int result);
        /// <summary>
        /// 破坏
        /// </summary>
        /// <param name="item"></param>
        /// <param name="ctx"></param>
        /// <param name="exp"></param>
        void Broken(IWorkItem item, ContextDict ctx, Exception exp);
    }
    /// <summary>
    /// 过滤器基类
    /// </summary>
    public abstract class RDTFilter : ChainedFilter<IRDTFilter>, IRDTFilter
    {
        #region IChainedFilter<IJPFilter> 成员

        /// <summary>
        /// 起始序号对应 FilterOrderRDT.Initial
        /// </summary>
        public override int Ordinal
        {
            // Returns 0, equal to FilterOrderRDT.Free; derived filters override to pick their
            // slot.
            get { return 0; }
        }

        #endregion

        #region IJPFilter 成员

        /// <summary>
        /// Forwards only when a next filter exists; an override that skips the base call stops the
        /// stage from reaching later filters.
        /// </summary>
        public virtual void Init(IWorkItem item, ContextDict ctx)
        {
            if (this.Next != null)
                this.Next.Init(item, ctx);
        }

        /// <summary>
        /// By ref, so every filter fills the one RDTItem created in Consume.
        /// </summary>
        public virtual void Param(IWorkItem item, ContextDict ctx, ref RDTItem param)
        {
            if (this.Next != null)
                this.Next.Param(item, ctx, ref param);
        }
        public virtual void Finish(IWorkItem item, ContextDict ctx, int result)
        {
            if (this.Next != null)
                this.Next.Finish(item, ctx, result);
        }
        public virtual void Broken(IWorkItem item, ContextDict ctx, Exception exp)
        {
            if (this.Next != null)
                this.Next.Broken(item, ctx, exp);
        }

        #endregion
    }
    #endregion

    #region IConsumerRDT 成员
    /// <summary>
    /// 消费者接口
    /// </summary>
    public interface IConsumerRDT
    {
        /// <summary>
        /// 消费
        /// </summary>
        /// <param name="ijp">资源</param>
        /// <param name="item">数据单</param>
        void Consume(RDTHold hold, IWorkItem item);
    }
    #endregion

    #region 实现消费过程
    /// <summary>
    /// 消费过程
    /// 使用 RDTFilter 系列派生类扩展
    /// </summary>
    public class GenericRDT : IConsumerRDT
    {
        public void Consume(RDTHold hold, IWorkItem item)
        {
            IRDTFilter filter = PluginHelper.RequestFilter<IRDTFilter>(hold.Host);
            ContextDict ctx = new ContextDict(6);//创建容器上下文
            ctx[typeof(RDTHold)] = hold;
            try
            {
                // face is needed only below, when no filter supplied an abort handle.
                var face = hold.RDT.ComFace;
                RDTItem param = new RDTItem();
                filter.Init(item, ctx);    //参数初始化
                filter.Param(item, ctx, ref param);//转成IMP参数
                // A filter may set its own Abort during Param; in that case no default is created
                // and no status handler is attached here.
                if (param.Abort == null)
                {
                    var abort = face.DefaultAbort();
                    param.Abort = abort;
                    // Attached before Process runs, so an abort status raised during processing
                    // reaches the RDT. The handler captures the local abort object, and nothing
                    // here detaches it.
                    item.StatusChanged += delegate(IWorkItem o, ItemStatusChangedArgs a)
                    {
                        if (WorkItem.IsAbort(a.Changed))
                            abort.AbortRDT();
                    };
                }
                // Init or Param must have stored the processor under typeof(IRDTProc). A value of
                // another type becomes null, and the next call then throws inside the try.
                IRDTProc op = ctx[typeof(IRDTProc)] as IRDTProc;
                // If Process throws, Finish is skipped and the catch runs Broken.
                filter.Finish(item, ctx, op.Process(item, hold, ref param));
            }
            catch (Exception exp)
            {
                // Broken sees the same context that Init and Param filled; the item is completed
                // only on this path here.
                filter.Broken(item, ctx, exp);
                item.Complete(ItemStatus.Broken);
            }
        }
    }
    #endregion
}
