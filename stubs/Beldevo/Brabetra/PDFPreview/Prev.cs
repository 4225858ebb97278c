// Stand-in for the RIP's preview page sinks (Beldevo.Brabetra.PDFPreview COM interop: PrevClass /
// IPrev, SepPrevClass / ISepPrev, PANEINFO): page bitmaps (IRipPageBmp) that compose the panes of a
// page in their inks (process colours, spots by their CMYK) and write it as a JPEG (System.Drawing)
// at the name set, when the page ends.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Beldevo.RIP.Local;

namespace Beldevo.Brabetra.PDFPreview
{
    public enum PANETYPE
    {
        CMYK_PANE = 0,
        PANE_PROCESSED = 0,
        SC_PANE = 1,
        PANE_SPOT = 1,
    }

    public enum CMYKINFO
    {
        Cyan = 0,
        PANE_CYAN = 0,
        Magenta = 1,
        PANE_MAGENTA = 1,
        Yellow = 2,
        PANE_YELLOW = 2,
        Black = 3,
        PANE_BLACK = 3,
    }

    /// <summary>A spot's CMYK, 0-255 each.</summary>
    public struct SPOTCMYK
    {
        public byte c, m, y, k;
    }

    public struct PANEINFO
    {
        public PANETYPE type;
        public CMYKINFO CMYKINFO;
        public SPOTCMYK SpotColor;
    }

    public interface IPrev
    {
        void SetPrevName(string pathName);
        void DefineSpot(string spot, float c, float m, float y, float k);
    }

    public interface ISepPrev
    {
        void SetSepPrevName(string pathName);
        void SetPDFInfo(PANEINFO[] panes, int count);
    }

    /// <summary>Composes the panes of a page (ink per pixel) and writes the JPEG.</summary>
    public abstract class PrevSink : IRipPageBmp
    {
        private float[,] _ink;
        private PageBmpInfo _info;
        private string[] _colors;
        private float[] _pane;

        protected string JPGPath;

        /// <summary>CMYK (0-1) of a pane of the page.</summary>
        protected abstract float[] PaneCMYK(string name, int index);

        public int InitPage(ref PageBmpInfo info)
        {
            _info = info;
            _colors = info.Color;
            _ink = new float[info.ActualHeight * info.ActualWidth, 4];
            return 0;
        }

        public int InitPane(string name)
        {
            _pane = PaneCMYK(name, Array.IndexOf(_colors, name));
            return 0;
        }

        public int UninitPane(string name)
        {
            _pane = null;
            return 0;
        }

        public unsafe int Write(ref PageBmpBlock block)
        {
            if (_pane == null)
                return 0;
            uint pitch = _info.Width * _info.BitPC / 8, first = block.SegmentInx * block.Lines;
            for (uint y = 0; y < block.Lines && first + y < _info.ActualHeight; y++)
            {
                byte* row = block.Buffer + y * pitch;
                for (uint x = 0; x < _info.ActualWidth; x++)
                {
                    float t = _info.BitPC == 1 ? (row[x >> 3] >> (int)(7 - (x & 7))) & 1 : row[x] / 255f;
                    for (int i = 0; i < 4; i++)
                        _ink[(first + y) * _info.ActualWidth + x, i] += t * _pane[i];
                }
            }
            return 0;
        }

        public int UninitPage(int pageNo)
        {
            using (var bmp = new Bitmap((int)_info.ActualWidth, (int)_info.ActualHeight, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < bmp.Height; y++)
                {
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        int p = y * bmp.Width + x;
                        Func<int, float> ink = i => Math.Min(1f, _ink[p, i]);
                        Func<int, int> rgb = i => (int)(255 * (1 - ink(i)) * (1 - ink(3)));
                        bmp.SetPixel(x, y, System.Drawing.Color.FromArgb(rgb(0), rgb(1), rgb(2)));
                    }
                }
                // through System.IO, which reads the code's Windows paths (libgdiplus would take '\' as a letter)
                using (var file = System.IO.File.Create(JPGPath))
                    bmp.Save(file, ImageFormat.Jpeg);
            }
            return 0;
        }

        public void Dispose()
        {
        }

        protected static float[] Process(CMYKINFO ink)
        {
            var cmyk = new float[4];
            cmyk[(int)ink] = 1;
            return cmyk;
        }
    }

    /// <summary>The composite preview: process colours by name, spots by the CMYK the RIP defines.</summary>
    [ComVisible(true)]
    [Guid("E9F4A5B6-3C4D-4E5F-8A6B-7C8D9E0F1A24")]
    public class PrevClass : PrevSink, IPrev
    {
        private readonly Dictionary<string, float[]> _spots = new Dictionary<string, float[]>();

        public void SetPrevName(string pathName)
        {
            JPGPath = pathName;
        }

        public void DefineSpot(string spot, float c, float m, float y, float k)
        {
            _spots[spot] = new[] { c, m, y, k };
        }

        protected override float[] PaneCMYK(string name, int index)
        {
            CMYKINFO ink;
            float[] cmyk;
            if (Enum.TryParse(name, out ink))
                return Process(ink);
            return _spots.TryGetValue(name, out cmyk) ? cmyk : new float[] { 0, 0, 0, 1 };
        }
    }

    /// <summary>The preview of given panes: the page's i-th pane is described by the i-th PANEINFO.</summary>
    [ComVisible(true)]
    [Guid("F0A5B6C7-4D5E-4F6A-9B7C-8D9E0F1A2B35")]
    public class SepPrevClass : PrevSink, ISepPrev
    {
        private PANEINFO[] _panes = new PANEINFO[0];

        public void SetSepPrevName(string pathName)
        {
            JPGPath = pathName;
        }

        public void SetPDFInfo(PANEINFO[] panes, int count)
        {
            _panes = new PANEINFO[count];
            Array.Copy(panes, _panes, count);
        }

        protected override float[] PaneCMYK(string name, int index)
        {
            if (index < 0 || index >= _panes.Length)
                return null;
            PANEINFO pane = _panes[index];
            if (pane.type == PANETYPE.CMYK_PANE)
                return Process(pane.CMYKINFO);
            return new[] { pane.SpotColor.c / 255f, pane.SpotColor.m / 255f, pane.SpotColor.y / 255f, pane.SpotColor.k / 255f };
        }
    }
}
