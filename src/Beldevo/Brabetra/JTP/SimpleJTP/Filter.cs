using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>
    /// 处理简单过程单元的过滤器基类
    /// </summary>
    public abstract class Filter : ChainedFilter<IFilter>, IFilter
    {
        #region IFilter 成员

        /// <summary>
        /// 规定插件顺序. 过滤器的调用按照从缺到高的顺序  IComparable 相同插件时有插件管理器统一判定除请修改此处
        /// </summary>
        public override int Ordinal
        {
            // Every filter reports 0 unless a subclass overrides this to change its place in the
            // order.
            get { return 0; }
        }
        /// <summary>
        /// 执行初始化功能
        /// </summary>
        /// <param name="item"></param>
        /// <param name="ctx"></param>
        public virtual void Init(IWorkItem item, ContextDict ctx)
        {
            // Each stage forwards only when Next is set, so the last filter ends the call. An
            // override that skips the base call stops every later filter.
            if (Next != null)
                Next.Init(item, ctx);
        }

        /// <summary>
        /// [透传]映射上下相关数据到简单过程执行阶段的参数. param类型为<code>SimpleProcItem</code>
        /// </summary>
        /// <param name="item"></param>
        /// <param name="ctx"></param>
        /// <param name="param"></param>
        public virtual void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
        {
            // param is passed by ref, so a replacement assigned by an earlier filter is what later
            // filters receive.
            if (Next != null)
                Next.Param(item, ctx, ref param);
        }

        /// <summary>
        /// 处理过程正常完成后事件响应. 此时结果叫存储与各上下文中
        /// </summary>
        /// <param name="item"></param>
        /// <param name="ctx"></param>
        /// <param name="result"></param>
        public virtual void Finish(IWorkItem item, ContextDict ctx, int result)
        {
            if (Next != null)
                Next.Finish(item, ctx, result);
        }

        /// <summary>
        /// 过程非正常完成后时间响应
        /// </summary>
        /// <param name="item"></param>
        /// <param name="ctx"></param>
        /// <param name="exp"></param>
        public virtual void Broken(IWorkItem item, ContextDict ctx, Exception exp)
        {
            if (Next != null)
                Next.Broken(item, ctx, exp);
        }

        #endregion        
    }
}
