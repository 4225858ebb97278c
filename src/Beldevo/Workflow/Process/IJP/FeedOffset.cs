/*
 * Wraps another IFeedUtils. Every member forwards unchanged to the wrapped FeedUtils, except the
 * two fill methods, which shift the fill start by OffsetY lines and, in FillFeed, by OffsetX dots.
 * FeedUtils must be set before any member is called, because no forwarder checks it for null. Both
 * offsets default to 0, and then the wrapper passes every call through as is.
 */
using Beldevo.FeedDot;

namespace Beldevo.Workflow.Process.IJP
{
    /// <summary>
    /// 参与网版输出的偏移支撑
    /// 1)改变纸张上的输出偏移
    /// 2)疏空DOT,避免网版出错
    /// </summary>
    public class FeedOffset : IFeedUtils
    {
        /// <summary>
        /// 已有的 FeedUtils
        /// </summary>
        public IFeedUtils FeedUtils
        {
            // Target of every forwarded call; nothing in this class checks it for null.
            get;
            set;
        }
        /// <summary>
        /// 将跳过一些扫描行，再进行扫描
        /// </summary>
        public int OffsetY
        {
            // Added to the starting fill line in both FillFeed and FillFeed2.
            get;
            set;
        }
        /// <summary>
        /// 需要向右前进的XDOT
        /// </summary>
        public int OffsetX
        {
            // Used only by FillFeed, because FillFeed2 takes no X start.
            get;
            set;
        }

        #region IFeedUtils 成员

        public object Async(object Feed)
        {
            return FeedUtils.Async(Feed);
        }

        public object BlankFeed(object next)
        {
            return FeedUtils.BlankFeed(next);
        }

        public object BlockBound(object read, object Feed)
        {
            return FeedUtils.BlockBound(read, Feed);
        }

        public object BufferProxy(object next, object bufMan)
        {
            return FeedUtils.BufferProxy(next, bufMan);
        }

        public IColorFeedHub ColorHub(object next)
        {
            return FeedUtils.ColorHub(next);
        }

        public object FillFeed(object next, object reader, int m_nStartFillLines, int nFillXStart, int nFillHeight)
        {
            return FeedUtils.FillFeed(next, reader, m_nStartFillLines + OffsetY, nFillXStart + OffsetX, nFillHeight);
        }

        public object FillFeed2(object next, object reader, int m_nStartFillLines, int nFillHeight)
        {
            // Only the vertical shift applies here.
            return FeedUtils.FillFeed2(next, reader, m_nStartFillLines + OffsetY, nFillHeight);
        }

        public IMultiFeed MultiFeed()
        {
            return FeedUtils.MultiFeed();
        }

        public object PrologFeed(object next, object reader, int nHeight, int bPrePage)
        {
            // The prolog height is passed through without any offset.
            return FeedUtils.PrologFeed(next, reader, nHeight, bPrePage);
        }

        public IVMLimited VMLimited(int LimitMB)
        {
            return FeedUtils.VMLimited(LimitMB);
        }
        #endregion
    }
}
