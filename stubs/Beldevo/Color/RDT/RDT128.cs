// Stand-in for the RDT engine (RDT128Class / IRDT128 over RDTDLL.dll): it turns a screened 1-bit
// separation back into an 8-bit continuous-tone one for the proof printer (descreening: each output
// pixel is the share of dots in the source area it covers), at the destination resolution, zoomed
// (1/1000), turned (0, 90, 180, 270) and negated as asked, into the destination sink (IRipDotSave).
using System;
using System.IO;
using System.Runtime.InteropServices;
using Beldevo.RIP.Local;

namespace Beldevo.Color
{
    /// <summary>An RDT job: the 1-bit source (its rows), the destination sink and how to convert.</summary>
    public struct RDTItem
    {
        public object SrcImg;
        public uint SrcWidth;
        public uint SrcHeight;
        public float SrcResX;
        public float SrcResY;
        public object DstImg;
        public float DstResX;
        public float DstResY;
        public int bChangeResOnly;
        public int iRotateAngle;
        public int iZoomInX;
        public int iZoomInY;
        public int iSmoothMode;
        public int iNegtive;
        public uint RemovePatternMask;
        public int iColorPlan;
        public IRDTAbort Abort;
    }

    /// <summary>Stops an RDT job that runs.</summary>
    public interface IRDTAbort
    {
        void AbortRDT();
    }

    public interface IRDT128
    {
        string TempPath { get; }
        void Load(string module, string tempDir);
        void Unload();
        void IsValid();
        IRDTAbort DefaultAbort();
        int Process(ref RDTItem item);
    }

    [ComVisible(true)]
    [Guid("F2A3B4C5-6D7E-4F80-91A2-B3C4D5E6F708")]
    public class RDT128Class : IRDT128
    {
        private string _temp = Path.Combine(Path.GetTempPath(), "BeldevoRDT");
        private bool _loaded;

        public string TempPath
        {
            get
            {
                Directory.CreateDirectory(_temp);
                return _temp;
            }
        }

        public void Load(string module, string tempDir)
        {
            Directory.CreateDirectory(tempDir);
            _temp = tempDir;
            _loaded = true;
        }

        public void Unload()
        {
            _loaded = false;
        }

        public void IsValid()
        {
            if (!_loaded)
                throw new COMException("RDT not loaded", unchecked((int)0x8000FFFF));
        }

        public IRDTAbort DefaultAbort()
        {
            return new AbortFlag();
        }

        /// <summary>0 done; 1 aborted; 2 no source or destination; the sink's error else.</summary>
        public unsafe int Process(ref RDTItem item)
        {
            var rows = item.SrcImg as byte[][];
            var dst = item.DstImg as IRipDotSave;
            if (rows == null || dst == null || item.SrcWidth == 0 || item.SrcHeight == 0)
                return 2;
            var abort = item.Abort as AbortFlag;
            double zoomX = item.iZoomInX > 0 ? item.iZoomInX / 1000.0 : 1, zoomY = item.iZoomInY > 0 ? item.iZoomInY / 1000.0 : 1;
            float resX = item.DstResX > 0 ? item.DstResX : item.SrcResX, resY = item.DstResY > 0 ? item.DstResY : item.SrcResY;
            // the unturned output: source pixels per output pixel in each direction
            int outW = Math.Max(1, (int)Math.Round(item.SrcWidth / item.SrcResX * resX * zoomX));
            int outH = Math.Max(1, (int)Math.Round(item.SrcHeight / item.SrcResY * resY * zoomY));
            bool turned = item.iRotateAngle % 180 != 0;
            int w = turned ? outH : outW, h = turned ? outW : outH;
            var info = new DotInfo
            {
                Width = (uint)((w + 3) & ~3), Height = (uint)h, ActualWidth = (uint)w, ActualHeight = (uint)h,
                ResX = resX, ResY = resY, BitPC = 8,
            };
            int r = dst.Init(ref info);
            if (r != 0)
                return r;
            var row = new byte[info.Width];
            fixed (byte* p = row)
            {
                for (int y = 0; y < h; y++)
                {
                    if (abort != null && abort.Aborted)
                    {
                        dst.Close();
                        return 1;
                    }
                    Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < w; x++)
                    {
                        int ux, uy;    // the pixel of the unturned output
                        switch (((item.iRotateAngle % 360) + 360) % 360)
                        {
                            case 90: ux = y; uy = outH - 1 - x; break;
                            case 180: ux = outW - 1 - x; uy = outH - 1 - y; break;
                            case 270: ux = outW - 1 - y; uy = x; break;
                            default: ux = x; uy = y; break;
                        }
                        int value = Ink(rows, item, ux * item.SrcWidth / outW, (ux + 1) * item.SrcWidth / outW,
                            uy * item.SrcHeight / outH, (uy + 1) * item.SrcHeight / outH);
                        row[x] = (byte)(item.iNegtive != 0 ? 255 - value : value);
                    }
                    r = dst.Write(p, 1);
                    if (r != 0)
                        return r;
                }
            }
            return dst.Close();
        }

        // the share of dots (0-255) in the source rectangle [x0, x1) x [y0, y1)
        private static int Ink(byte[][] rows, RDTItem item, long x0, long x1, long y0, long y1)
        {
            x1 = Math.Max(x1, x0 + 1);
            y1 = Math.Max(y1, y0 + 1);
            int dots = 0, all = 0;
            for (long y = y0; y < y1 && y < rows.Length; y++)
            {
                byte[] src = rows[y];
                for (long x = x0; x < x1 && x < item.SrcWidth; x++, all++)
                {
                    if ((x >> 3) < src.Length && (src[x >> 3] & (0x80 >> (int)(x & 7))) != 0)
                        dots++;
                }
            }
            return all == 0 ? 0 : dots * 255 / all;
        }

        private class AbortFlag : IRDTAbort
        {
            public volatile bool Aborted;

            public void AbortRDT()
            {
                Aborted = true;
            }
        }
    }
}
