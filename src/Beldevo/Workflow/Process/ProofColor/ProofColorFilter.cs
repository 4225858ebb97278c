/*
 * Proof-color processing pipeline built as a chain of filters with four stages: Init, Param,
 * Finish and Broken. By default each stage forwards to the next filter. GenericProof runs a work
 * item through Init, then Param to fill a ProcessedFileInfo, then runs the IProofColorProc that a
 * filter stored in the context and passes its int result to Finish. An exception in any of these
 * steps goes to Broken, and the item is completed as Broken.
 */
using System;
using Beldevo.Color.ProofColor;
using System.Diagnostics;

namespace Beldevo.Workflow.Process.ProofColor
{
    #region 定义数据顺序
    /// <summary>
    /// 定义数据顺序
    /// </summary>
    public static class FilterOrderProofColor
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
        /// DotWriter (24) and Completion (64) add later slots beyond the shared IJP ordering
        /// constants.
        /// </summary>
        public const int DotWriter = 24;

        public const int Completion = 64;
    }
    #endregion

    #region IProofColorFilter 成员
    /// <summary>
    /// JIP 过滤器接口
    /// </summary>
    public interface IProofColorFilter : IChainedFilter<IProofColorFilter>
    {
        /// <summary>
        /// 初始化
        /// *IJP控制
        /// *IJP解除控制
        /// </summary>
        /// <param name="item"></param>
        void Init(IWorkItem item, ContextDict ctx);
        /// <summary>
        /// 参数设置
        /// * 对应資源的参数
        /// </summary>
        /// <param name="item"></param>
        void Param(IWorkItem item, ContextDict ctx, ref ProcessedFileInfo param);
        /// <summary>
        /// 完成阶段
        /// * DotUtils首先应挂接在Proof的数据流翻译入口
        /// * 完成后需要产生Proof.submit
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
    /// 彩色文件级过滤器基类
    /// </summary>
    public abstract class ProofColorFilter : ChainedFilter<IProofColorFilter>, IProofColorFilter
    {
        #region IChainedFilter<IProofColorFilter> 成员

        /// <summary>
        /// 起始序号对应 FilterOrderProofColor.Initial
        /// </summary>
        public override int Ordinal
        {
            // Returns 0, the same value as FilterOrderProofColor.Free; derived filters override
            // this to take another slot.
            get { return 0; }
        }

        #endregion

        #region IProofColorFilter 成员

        /// <summary>
        /// Each default stage forwards only when a next filter exists, so the last filter ends the
        /// chain. An override that skips the base call hides that stage from all later filters.
        /// </summary>
        public virtual void Init(IWorkItem item, ContextDict ctx)
        {
            if (this.Next != null)
                this.Next.Init(item, ctx);
        }

        /// <summary>
        /// Passed by ref, so each filter in turn edits the same ProcessedFileInfo that Consume
        /// created.
        /// </summary>
        public virtual void Param(IWorkItem item, ContextDict ctx, ref ProcessedFileInfo param)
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

    #region IProofColorProc 成员
    /// <summary>
    /// 处理过程接口
    /// </summary>
    public interface IProofColorProc
    {
        int Process(IWorkItem item, ProofColorHold hold, ref ProcessedFileInfo itemparam);
    }
    #endregion

    #region IConsumerProofColor 成员
    /// <summary>
    /// 消费者接口
    /// </summary>
    public interface IConsumerProofColor
    {
        /// <summary>
        /// 消费
        /// </summary>
        /// <param name="ijp">资源</param>
        /// <param name="item">数据单</param>
        void Consume(ProofColorHold hold, IWorkItem item);
    }
    #endregion

    #region 实现消费过程
    /// <summary>
    /// 消费过程
    /// 使用 IJPFilter 系列派生类扩展
    /// </summary>
    public class GenericProof : IConsumerProofColor
    {
        public void Consume(ProofColorHold hold, IWorkItem item)
        {
            IProofColorFilter filter = PluginHelper.RequestFilter<IProofColorFilter>(hold.Host);//加载MOdulename所对应的配置文件和过滤器
            ContextDict ctx = new ContextDict(6);//创建容器上下文
            // Filters retrieve the hold from the context using its type as the key.
            ctx[typeof(ProofColorHold)] = hold;
            try
            {
                var face = hold.ProofC.ComFace;
                ProcessedFileInfo param = new ProcessedFileInfo();
                filter.Init(item, ctx);
                filter.Param(item, ctx, ref param);
                // Init or Param must have stored the processor in ctx under
                // typeof(IProofColorProc). Because of the 'as' cast, a value of any other type
                // becomes null, and the call on the next line then throws inside the try.
                IProofColorProc op = ctx[typeof(IProofColorProc)] as IProofColorProc;
                // Process runs first and its return code becomes Finish's result argument. If
                // Process throws, Finish is skipped and Broken runs instead.
                filter.Finish(item, ctx, op.Process(item, hold, ref param));
            }
            catch (Exception exp)
            {
                // Broken receives the same item and context, so filters can see whatever Init and
                // Param stored. This method completes the item itself only on this failure path.
                filter.Broken(item, ctx, exp);
                item.Complete(ItemStatus.Broken);
            }
        }
    }
    #endregion
}
