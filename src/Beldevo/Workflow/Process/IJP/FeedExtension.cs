/*
 * Extension helpers for the feed library. One binds each source to the feed at the same index
 * through BlockBound. The other builds a dot property record from a document image property and
 * passes it, with the feed array, to a multi-feed's Feed call.
 */
using System;
using System.Linq;
using Beldevo.FeedDot;

namespace Beldevo.Workflow.Process.IJP
{
    /// <summary>
    /// IMulti扩展
    /// </summary>
    public static class FeedExtension
    {
        /// <summary>
        /// 批量操作
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dotSrc"></param>
        /// <param name="feed"></param>
        /// <returns></returns>
        public static object[] MultiBlockBind(this IFeedUtils obj, object[] dotSrc, object[] feed)
        {
            // Pairs dotSrc[i] with feed[i], so the result has the same length as dotSrc. If feed
            // is shorter, indexing throws IndexOutOfRangeException, and extra feed entries are
            // ignored. With 3 sources and 3 feeds, BlockBound runs 3 times. ToArray makes every
            // call run before the method returns.
            return dotSrc.Select((read, inx) => obj.BlockBound(read, feed[inx])).ToArray();
        }
        /// <summary>
        /// 输出图像信息
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="imgProp"></param>
        /// <param name="feed"></param>
        public static void FeedImage(this IMultiFeed obj, Document.ImageProperty imgProp, Object[] feed)
        {
            FeedDotPropCOM dotProp = new FeedDotPropCOM();
            dotProp.Depth = (uint)(imgProp.BitPC);
            dotProp.Width = (uint)imgProp.Width;
            dotProp.Height = (uint)imgProp.Height;
            dotProp.ResX = imgProp.ResX;
            dotProp.ResY = imgProp.ResY;
            // Actual size copies the Width and Height just set above, so the whole image counts as
            // used; these two lines must stay after the Width and Height assignments.
            dotProp.ActualWidth = dotProp.Width;
            dotProp.ActualHeight = dotProp.Height;
            // dotProp is passed by ref, so Feed may change it, but the local copy is dropped once
            // this method returns.
            obj.Feed(ref dotProp, feed);
        }

    }
}
