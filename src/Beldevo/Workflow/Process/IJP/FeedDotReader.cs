/*
 * Last stage of an IFeedDotUtils chain. Scaling goes straight to the image utilities, and
 * placement goes to the feed utilities after the x position passes through the replaceable RoundX.
 */
using Beldevo.FeedDot;
using Beldevo.RIP.Local;
using System;

namespace Beldevo.Workflow.Process.IJP
{
    public class FeedDotReader : IFeedDotUtils
    {
        /// <summary>
        /// Round4 rounds to the nearest multiple of 4, with halves going up: 5 gives 7 &amp; ~3 =
        /// 4, and 6 gives 8. Round32 does the same for 32, so 47 gives 32 and 48 gives 64.
        /// </summary>
        public static int Round4(int v) { return ((v + 2) & ~3); }
        public static int Round32(int v) { return ((v + 32 / 2) & ~31); }

        public FeedDotReader()
        {
            // Identity by default, so x is left as given until a caller sets Round4 or Round32.
            RoundX = v => v;
        }

        public Func<int, int> RoundX { get; set; }


        public IImageUtils ImageUtils { get; set; }

        public IFeedUtils FeedUtils { get; set; }

        public object ScaleUpReader(int srcX, int srcY, object reader,
                                    float scaleX, float scaleY,
                                    out int dstX, out int dstY)
        {
            return ImageUtils.ScaleUp8bReader(srcX, srcY, reader, scaleX, scaleY,
                                              out dstX, out dstY);
        }
        public object PlaceReader(object next, object reader, int posX, int posY,
                                  int nFillHeight)
        {
            posX = RoundX(posX);
            // FillFeed takes the y position before the x position.
            return FeedUtils.FillFeed(next, reader, posY, posX, nFillHeight);
        }


        public object PlaceReader2(object next, object reader2, int nStartFillLines, int nFillHeight)
        {
            return FeedUtils.FillFeed2(next, reader2, nStartFillLines, nFillHeight);
        }
    }
}
