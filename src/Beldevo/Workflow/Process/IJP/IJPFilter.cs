using System;
using Beldevo.RIP.Local;
using System.Diagnostics;
using Beldevo.Color.IJP;
using Beldevo.FeedDot;

namespace Beldevo.Workflow.Process.IJP
{
    #region 定义数据顺序
    /// <summary>
    /// 定义数据顺序
    /// </summary>
    public static class FilterOrder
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

    }
    #endregion
    #region IFeedDotUtils 成员
    /// <summary>
    /// 动态图像数据操作接口
    /// </summary>
    public interface IFeedDotUtils
    {
        IImageUtils ImageUtils { get; }
        IFeedUtils FeedUtils { get; }
        /// <summary>
        /// 放大阅读器
        /// </summary>
        /// <param name="srcX">印的尺寸</param>
        /// <param name="srcY"></param>
        /// <param name="reader">dot or color阅读器</param>
        /// <param name="scaleX"></param>
        /// <param name="scaleY"></param>
        /// <param name="dstX">CREO FORSTER 尺寸</param>
        /// <param name="dstY"></param>
        /// <returns>放大之后的阅读器</returns>
        object ScaleUpReader(int srcX, int srcY, object reader, float scaleX, float scaleY, out int dstX, out int dstY);
        /// <summary>
        /// 移动阅读器
        /// </summary>
        /// <param name="next">在阅读器后执行</param>
        /// <param name="reader">padDOT或imageDOT或colorDOT</param>
        /// <param name="posX">目标位置</param>
        /// <param name="posY"></param>
        /// <param name="nLines">需要前移或后移的行数 0表示不移动</param>
        /// <returns></returns>
        object PlaceReader(object next, object reader, int posX, int posY, int nLines);
        ///<summary>
        ///移动阅读器
        ///</summary>
        ///<param name="next">在阅读器后执行</param>
        ///<param name="reader2">padDOT或imageDOT或colorDOT</param>
        ///<param name="nStartFillLines">开始移动的行数</param>
        ///<param name="nLines">需要移动的行数 0表示不移动</param>
        ///<returns></returns>
        object PlaceReader2(object next, object reader2, int nStartFillLines, int nLines);
    }

    #endregion
    #region IFeedingProvider 成员
    /// <summary>
    /// 输出数据属性提供者
    /// </summary>
    public interface IFeedingProvider
    {
        void DotProp(out Beldevo.Workflow.Document.ImageProperty prop);

        /// <summary>
        /// 提供色版信息
        /// </summary>
        string[] Colors();

        /// <summary>
        /// 包装阅读器
        /// </summary>
        object WrapFeed(string color, object next, IFeedDotUtils utils);
    }

    #endregion

    #region IFeedingInject 成员
    /// <summary>
    /// 纸张版式提供者
    /// </summary>
    public interface IFeedingInject
    {
        object Colored(object next);
        object Mono(int inx, string color, object next);
    }
    #endregion

    #region IFeedControl 成员
    /// <summary>
    /// 输出控制
    /// </summary>
    public interface IFeedControl
    {
        void Feed(object[] feed, string[] color);
    }
    #endregion

    #region IDeviceSelector 成员
    /// <summary>
    /// 设备参数选择
    /// </summary>
    public interface IDeviceSelector
    {
        IParamAccess Select(IJPHold hold, IWorkItem item, ContextDict ctx);
    }
    #endregion

    #region IJPFilter 成员
    /// <summary>
    /// JIP 过滤器接口
    /// </summary>
    public interface IIJPFilter : IChainedFilter<IIJPFilter>
    {
        /// <summary>
        /// 初始化
        /// *IJP解除预览控制
        /// *IJP打开
        /// *IJP控制
        /// </summary>
        /// <param name="item"></param>
        void Init0(IWorkItem item, ContextDict ctx);
        /// <summary>
        /// 参数设置
        /// * 对应資源的参数
        /// </summary>
        /// <param name="item"></param>
        void Init(IWorkItem item, ContextDict ctx, ref PrintItem param);
        /// <summary>
        /// 完成阶段
        /// * DotUtils首先应挂接在IJP的数据流翻译头
        /// * 完成后需要产生IJP.submit
        /// </summary>
        /// <param name="item">任务单</param>
        /// <param name="ctx">相关对象</param>
        void Finish(IWorkItem item, ContextDict ctx);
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
    public abstract class IJPFilter : ChainedFilter<IIJPFilter>, IIJPFilter
    {
        #region IChainedFilter<IJPFilter> 成员

        /// <summary>
        /// 起始序号对应 FilterOrder.Initial
        /// </summary>
        public override int Ordinal
        {
            get { return 0; }
        }

        #endregion

        #region IJPFilter 成员

        public virtual void Init0(IWorkItem item, ContextDict ctx)
        {
            if (this.Next != null)
                this.Next.Init0(item, ctx);
        }

        public virtual void Init(IWorkItem item, ContextDict ctx, ref PrintItem param)
        {
            if (this.Next != null)
                this.Next.Init(item, ctx, ref param);
        }
        public virtual void Finish(IWorkItem item, ContextDict ctx)
        {
            if (this.Next != null)
                this.Next.Finish(item, ctx);
        }
        public virtual void Broken(IWorkItem item, ContextDict ctx, Exception exp)
        {
            if (this.Next != null)
                this.Next.Broken(item, ctx, exp);
        }

        #endregion
    }
    #endregion

    #region IConsumerIJP 成员
    /// <summary>
    /// 消费者接口
    /// </summary>
    public interface IConsumerIJP
    {
        /// <summary>
        /// 消费
        /// </summary>
        /// <param name="ijp">资源</param>
        /// <param name="item">数据单</param>
        void Consume(IJPHold hold, IWorkItem item);
    }
    #endregion

    #region IResolveSpot 成员
    /// <summary>
    /// 名称集解析器
    /// </summary>
    public interface IResolveSpot
    {
        void Resolve(string name, out SpotItem item);
    }
    #endregion
}
