// Stand-in for Beldevo.FeedDot, the COM feeding utilities of the inkjet printers (FeedUtilsClass,
// IFeedUtils): they move the rows of dot files into the printer's separation feeds. A feed is an
// IRipDotSave (Init, Write rows, Close); a reader is the rows of a dot file (byte[][], as ImageAccessClass
// reads them). MultiFeed drives the page: each feed gets the page's description and its blank rows, the
// fill feeds put their readers' rows in place, and the colour hub hands each separation to the printer.
using System;
using System.Runtime.InteropServices;
using Beldevo.RIP.Local;

namespace Beldevo.FeedDot
{
    /// <summary>The page's description as the feeds get it.</summary>
    public struct FeedDotPropCOM
    {
        public uint Depth;
        public uint Width;
        public uint Height;
        public float ResX;
        public float ResY;
        public uint ActualWidth;
        public uint ActualHeight;
    }

    public interface IFeedUtils
    {
        object Async(object Feed);
        object BlankFeed(object next);
        object BlockBound(object read, object Feed);
        object BufferProxy(object next, object bufMan);
        IColorFeedHub ColorHub(object next);
        object FillFeed(object next, object reader, int m_nStartFillLines, int nFillXStart, int nFillHeight);
        object FillFeed2(object next, object reader, int m_nStartFillLines, int nFillHeight);
        IMultiFeed MultiFeed();
        object PrologFeed(object next, object reader, int nHeight, int bPrePage);
        IVMLimited VMLimited(int LimitMB);
    }

    /// <summary>The separations of a colour target, one feed each.</summary>
    public interface IColorFeedHub
    {
        object ColorFeed(int inx);
    }

    /// <summary>Feeds a page into several feeds; Abort stops it.</summary>
    public interface IMultiFeed
    {
        int Abort { get; set; }
        void Feed(ref FeedDotPropCOM prop, object[] feeds);
    }

    /// <summary>The memory the feeds may hold (MB).</summary>
    public interface IVMLimited
    {
        int LimitMB { get; }
    }

    /// <summary>A colour target (the printer's page): the feed of a separation by its index.</summary>
    public interface IColoredFeed
    {
        IRipDotSave ColorFeed(int inx);
    }

    [ComVisible(true)]
    [Guid("E1F2A3B4-5C6D-4E7F-8091-A2B3C4D5E6F7")]
    public class FeedUtilsClass : IFeedUtils
    {
        // the feeds pass their rows on as they come: no thread, no buffer of their own here
        public object Async(object Feed)
        {
            return Feed;
        }

        public object BlankFeed(object next)
        {
            return next;
        }

        public object BlockBound(object read, object Feed)
        {
            return new FillFeedClass((IRipDotSave)Feed, (byte[][])read, 0, 0, 0);
        }

        public object BufferProxy(object next, object bufMan)
        {
            return next;
        }

        public IColorFeedHub ColorHub(object next)
        {
            return new Hub { Target = (IColoredFeed)next };
        }

        public object FillFeed(object next, object reader, int m_nStartFillLines, int nFillXStart, int nFillHeight)
        {
            return new FillFeedClass((IRipDotSave)next, (byte[][])reader, m_nStartFillLines, nFillXStart, nFillHeight);
        }

        public object FillFeed2(object next, object reader, int m_nStartFillLines, int nFillHeight)
        {
            return new FillFeedClass((IRipDotSave)next, (byte[][])reader, m_nStartFillLines, 0, nFillHeight);
        }

        public IMultiFeed MultiFeed()
        {
            return new MultiFeedClass();
        }

        /// <summary>The reader's first nHeight rows before the page's (bPrePage: on the page before).</summary>
        public object PrologFeed(object next, object reader, int nHeight, int bPrePage)
        {
            return new FillFeedClass((IRipDotSave)next, (byte[][])reader, 0, 0, nHeight);
        }

        public IVMLimited VMLimited(int LimitMB)
        {
            return new Limited { LimitMB = LimitMB };
        }

        private class Limited : IVMLimited
        {
            public int LimitMB { get; set; }
        }

        private class Hub : IColorFeedHub
        {
            public IColoredFeed Target;

            public object ColorFeed(int inx)
            {
                return Target.ColorFeed(inx);
            }
        }
    }

    /// <summary>Puts a reader's rows at (x, startLine) of the rows passing to the next feed.</summary>
    internal class FillFeedClass : IRipDotSave
    {
        private readonly IRipDotSave _next;
        private readonly byte[][] _rows;
        private readonly int _startLine, _x, _height;
        private DotInfo _info;
        private int _line;

        public FillFeedClass(IRipDotSave next, byte[][] rows, int startLine, int x, int height)
        {
            _next = next;
            _rows = rows ?? new byte[0][];
            _startLine = startLine;
            _x = x;
            _height = height <= 0 ? _rows.Length : Math.Min(height, _rows.Length);
        }

        public int Init(ref DotInfo info)
        {
            _info = info;
            _line = 0;
            return _next.Init(ref info);
        }

        public unsafe int Write(byte* buf, uint cLine)
        {
            int pitch = (int)(_info.Width * _info.BitPC / 8);
            for (uint i = 0; i < cLine; i++, _line++)
            {
                int src = _line - _startLine;
                if (src >= 0 && src < _height)
                {
                    byte[] row = _rows[src];
                    byte* dst = buf + i * pitch;
                    if (_info.BitPC == 1)
                    {
                        // 1-bit rows: the reader's dots ORed in at bit x
                        for (int b = 0; b < row.Length * 8 && _x + b < _info.Width; b++)
                        {
                            if ((row[b >> 3] & (0x80 >> (b & 7))) != 0)
                                dst[(_x + b) >> 3] |= (byte)(0x80 >> ((_x + b) & 7));
                        }
                    }
                    else
                    {
                        int bytes = (int)_info.BitPC / 8, at = _x * bytes;
                        for (int b = 0; b < row.Length && at + b < pitch; b++)
                            dst[at + b] = row[b];
                    }
                }
            }
            return _next.Write(buf, cLine);
        }

        public int Close()
        {
            return _next.Close();
        }
    }

    /// <summary>Feeds a page: each feed gets its description and then its rows, blank, one block at a time.</summary>
    internal class MultiFeedClass : IMultiFeed
    {
        public int Abort { get; set; }

        public unsafe void Feed(ref FeedDotPropCOM prop, object[] feeds)
        {
            var info = new DotInfo
            {
                Width = prop.Width, Height = prop.Height, ActualWidth = prop.ActualWidth, ActualHeight = prop.ActualHeight,
                ResX = prop.ResX, ResY = prop.ResY, BitPC = prop.Depth,
            };
            int pitch = (int)(info.Width * info.BitPC + 7) / 8;
            const int block = 64;
            foreach (IRipDotSave feed in feeds)
            {
                if (Abort != 0)
                    throw new COMException("Feeding aborted", unchecked((int)0x80004004));
                if (feed.Init(ref info) != 0)
                    throw new COMException("The feed refused the page", unchecked((int)0x80004005));
                var rows = new byte[pitch * block];
                for (uint y = 0; y < info.Height; y += block)
                {
                    if (Abort != 0)
                        break;
                    uint lines = Math.Min(block, info.Height - y);
                    Array.Clear(rows, 0, rows.Length);
                    fixed (byte* p = rows)
                    {
                        if (feed.Write(p, lines) != 0)
                            throw new COMException("The feed refused a row", unchecked((int)0x80004005));
                    }
                }
                feed.Close();
            }
            if (Abort != 0)
                throw new COMException("Feeding aborted", unchecked((int)0x80004004));
        }
    }
}
