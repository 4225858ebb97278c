// Part of the stand-in for the RIP's dot-file image utilities (see TiffSave.cs): ImageUtilsClass's
// row filters, each an IRipDotSave before the next sink, its readers (rows of a dot file scaled, a line of
// text as rows), and ImageAccessClass, which reads a TIFF dot file back.
using System;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;

namespace Beldevo.RIP.Local
{
    public interface IImageUtils
    {
        object ImageMirror(object dst);
        object ImageNagative(object dst);
        object Mono2Gray(float resX, float resY, int bigEndian, int reserved, object dst);
        object Mono2Gray256(object dst, int level);
        object Mono2GrayFast(int bigEndian, object dst);
        object Scale8b(float resX, float resY, int filter, object dst);
        object Image32b28b(object dst);
        TiffSave CreateTIF(string pathName, CompressMode mode);
        object DotReader2Proxy(object reader);
        object ScaleUp8bReader(int srcX, int srcY, object reader, float scaleX, float scaleY, out int dstX, out int dstY);
        object Tune8bDotSave(object dst, byte[] curve);
        object TextReader2(int width, int height, string text, int bitPC, int fontHeight, int fontWidth);
        JpegSave CreateJPG(string sepList, string colorTable, int flags, int quality);
    }

    /// <summary>Writes the image that CreateJPG composes: a JPEG, or an RGB TIFF at a TiffSave's path.</summary>
    public interface IJpegSave
    {
        void save(string pathName);
        void SaveTo(object tiff);
    }

    public interface JpegSave : IJpegSave
    {
    }

    [ComVisible(true)]
    [Guid("C7D2E3F4-1A2B-4C3D-8E4F-5A6B7C8D9E02")]
    public class ImageUtilsClass : IImageUtils
    {
        public object ImageMirror(object dst)
        {
            return new RowFilter((IRipDotSave)dst, (info, row, outRow) =>
            {
                for (int x = 0; x < info.Width; x++)
                    RowFilter.Set(outRow, info.BitPC, (int)info.Width - 1 - x, RowFilter.Get(row, info.BitPC, x));
            });
        }

        public object ImageNagative(object dst)
        {
            return new RowFilter((IRipDotSave)dst, (info, row, outRow) =>
            {
                for (int i = 0; i < row.Length; i++)
                    outRow[i] = (byte)~row[i];
            });
        }

        /// <summary>1-bit rows to 8-bit gray at resX x resY (reserved: as the native filter's last flag)</summary>
        public object Mono2Gray(float resX, float resY, int bigEndian, int reserved, object dst)
        {
            return Mono2Gray256(Scale8b(resX, resY, 0, dst), 255);
        }

        /// <summary>1-bit rows to 8-bit rows (a dot is full ink; level: the native filter's gray levels)</summary>
        public object Mono2Gray256(object dst, int level)
        {
            return new RowFilter((IRipDotSave)dst, (info, row, outRow) =>
            {
                if (info.BitPC != 1)
                    Array.Copy(row, outRow, outRow.Length);
                else
                    for (int x = 0; x < info.Width; x++)
                        outRow[x] = (byte)(RowFilter.Get(row, 1, x) != 0 ? 255 : 0);
            }) { OutBits = o => o == 1 ? 8u : o };
        }

        public object Scale8b(float resX, float resY, int filter, object dst)
        {
            return new ScaleFilter((IRipDotSave)dst, resX, resY);
        }

        public object Image32b28b(object dst)
        {
            return new RowFilter((IRipDotSave)dst, (info, row, outRow) =>
            {
                if (info.BitPC != 32)
                    Array.Copy(row, outRow, outRow.Length);
                else
                    for (int x = 0; x < info.Width; x++)
                        outRow[x] = row[x * 4];
            }) { OutBits = o => o == 32 ? 8u : o };
        }

        /// <summary>1-bit rows to 8-bit gray at the dots' resolution</summary>
        public object Mono2GrayFast(int bigEndian, object dst)
        {
            return Mono2Gray256(dst, 255);
        }

        public TiffSave CreateTIF(string pathName, CompressMode mode)
        {
            return new TiffSaveClass { PathName = pathName, Compress = mode };
        }

        /// <summary>
        /// A JPEG of separations: sepList "gray image;name;c;m;y;k;|..." (CMYK 0-255, empty for process
        /// colours by name); each gray image (dark = ink) is laid in its ink; the colour table is not read here.
        /// </summary>
        public JpegSave CreateJPG(string sepList, string colorTable, int flags, int quality)
        {
            return new JpegSaveClass { SepList = sepList, Quality = quality };
        }

        private class JpegSaveClass : JpegSave
        {
            public string SepList;
            public int Quality;

            public void save(string pathName)
            {
                Save(pathName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }

            public void SaveTo(object tiff)
            {
                Save(((ITiffSave)tiff).PathName, System.Drawing.Imaging.ImageFormat.Tiff);
            }

            private void Save(string pathName, System.Drawing.Imaging.ImageFormat format)
            {
                System.Drawing.Bitmap page = null;
                foreach (string sep in SepList.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] part = sep.Split(';');
                    if (!System.IO.File.Exists(part[0]))
                        continue;
                    float[] ink = Ink(part);
                    using (var stream = System.IO.File.OpenRead(part[0]))
                    using (var gray = new System.Drawing.Bitmap(stream))
                    {
                        if (page == null)
                        {
                            page = new System.Drawing.Bitmap(gray.Width, gray.Height);
                            using (var g = System.Drawing.Graphics.FromImage(page))
                                g.Clear(System.Drawing.Color.White);
                        }
                        for (int y = 0; y < Math.Min(gray.Height, page.Height); y++)
                            for (int x = 0; x < Math.Min(gray.Width, page.Width); x++)
                            {
                                float t = 1 - gray.GetPixel(x, y).GetBrightness();
                                var c = page.GetPixel(x, y);
                                page.SetPixel(x, y, System.Drawing.Color.FromArgb(Mix(c.R, ink[0], ink[3], t), Mix(c.G, ink[1], ink[3], t), Mix(c.B, ink[2], ink[3], t)));
                            }
                    }
                }
                using (page = page ?? new System.Drawing.Bitmap(1, 1))
                using (var file = System.IO.File.Create(pathName))
                    page.Save(file, format);
            }

            private static float[] Ink(string[] part)
            {
                switch (part.Length > 1 ? part[1] : "")
                {
                    case "Cyan": return new float[] { 1, 0, 0, 0 };
                    case "Magenta": return new float[] { 0, 1, 0, 0 };
                    case "Yellow": return new float[] { 0, 0, 1, 0 };
                    case "Black": return new float[] { 0, 0, 0, 1 };
                }
                var ink = new float[4];
                for (int i = 0; i < 4 && i + 2 < part.Length; i++)
                {
                    int v;
                    int.TryParse(part[i + 2], out v);
                    ink[i] = v / 255f;
                }
                return ink;
            }

            private static int Mix(byte channel, float ink, float black, float tint)
            {
                return (int)(channel * (1 - tint * ink) * (1 - tint * black));
            }
        }

        public object DotReader2Proxy(object reader)
        {
            return reader;
        }

        /// <summary>
        /// The rows of a reader (byte[][], 8-bit; srcX, srcY its size, 0: the rows') scaled by the nearest
        /// pixel; dstX, dstY the size of the result.
        /// </summary>
        public object ScaleUp8bReader(int srcX, int srcY, object reader, float scaleX, float scaleY, out int dstX, out int dstY)
        {
            var rows = (byte[][])reader;
            if (srcY <= 0)
                srcY = rows.Length;
            if (srcX <= 0)
                srcX = rows.Length == 0 ? 0 : rows[0].Length;
            dstX = (int)(srcX * scaleX + .5f);
            dstY = (int)(srcY * scaleY + .5f);
            var result = new byte[dstY][];
            for (int y = 0; y < dstY; y++)
            {
                byte[] src = rows[Math.Min(srcY - 1, (int)(y / scaleY))];
                result[y] = new byte[dstX];
                for (int x = 0; x < dstX; x++)
                    result[y][x] = src[Math.Min(src.Length - 1, (int)(x / scaleX))];
            }
            return result;
        }

        /// <summary>8-bit rows through a tone curve (256 values) before the next sink.</summary>
        public object Tune8bDotSave(object dst, byte[] curve)
        {
            return new RowFilter((IRipDotSave)dst, (info, row, outRow) =>
            {
                for (int i = 0; i < row.Length; i++)
                    outRow[i] = info.BitPC == 8 ? curve[row[i]] : row[i];
            });
        }

        /// <summary>A line of text as the rows of a reader (width x height, 1 or 8 bits, ink where the text is).</summary>
        public object TextReader2(int width, int height, string text, int bitPC, int fontHeight, int fontWidth)
        {
            var rows = new byte[height][];
            using (var bmp = new System.Drawing.Bitmap(Math.Max(1, width), Math.Max(1, height)))
            {
                using (var g = System.Drawing.Graphics.FromImage(bmp))
                using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, Math.Max(1, fontHeight), System.Drawing.GraphicsUnit.Pixel))
                {
                    g.Clear(System.Drawing.Color.White);
                    g.DrawString(text, font, System.Drawing.Brushes.Black, 0, 0);
                }
                for (int y = 0; y < height; y++)
                {
                    rows[y] = new byte[bitPC == 1 ? (width + 7) / 8 : width];
                    for (int x = 0; x < width; x++)
                    {
                        if (bmp.GetPixel(x, y).GetBrightness() < .5f)
                            RowFilter.Set(rows[y], (uint)bitPC, x, bitPC == 1 ? 1 : 255);
                    }
                }
            }
            return rows;
        }
    }

    /// <summary>A filter of rows before the next sink: each row goes through Change.</summary>
    internal class RowFilter : IRipDotSave
    {
        private readonly IRipDotSave _next;
        private readonly Action<DotInfo, byte[], byte[]> _change;
        private DotInfo _in, _out;

        public RowFilter(IRipDotSave next, Action<DotInfo, byte[], byte[]> change)
        {
            _next = next;
            _change = change;
        }

        public Func<uint, uint> OutBits { get; set; } = o => o;

        public static int Get(byte[] row, uint bits, int x)
        {
            return bits == 1 ? (row[x >> 3] >> (7 - (x & 7))) & 1 : row[x];
        }

        public static void Set(byte[] row, uint bits, int x, int value)
        {
            if (bits != 1)
                row[x] = (byte)value;
            else if (value != 0)
                row[x >> 3] |= (byte)(0x80 >> (x & 7));
            else
                row[x >> 3] &= (byte)~(0x80 >> (x & 7));
        }

        public int Init(ref DotInfo info)
        {
            _in = info;
            _out = info;
            _out.BitPC = OutBits(info.BitPC);
            return _next.Init(ref _out);
        }

        public unsafe int Write(byte* buf, uint cLine)
        {
            int inPitch = (int)(_in.Width * _in.BitPC / 8), outPitch = (int)(_out.Width * _out.BitPC / 8);
            var row = new byte[inPitch];
            var outRow = new byte[outPitch];
            fixed (byte* p = outRow)
            {
                for (uint i = 0; i < cLine; i++)
                {
                    Marshal.Copy((IntPtr)(buf + i * inPitch), row, 0, inPitch);
                    _change(_in, row, outRow);
                    int r = _next.Write(p, 1);
                    if (r != 0)
                        return r;
                }
            }
            return 0;
        }

        public int Close()
        {
            return _next.Close();
        }
    }

    /// <summary>8-bit rows scaled to another resolution: the mean of the pixels each output pixel covers.</summary>
    internal class ScaleFilter : IRipDotSave
    {
        private readonly IRipDotSave _next;
        private readonly float _resX, _resY;
        private DotInfo _in, _out;
        private int[] _sum, _count;
        private int _inRow, _outRow;

        public ScaleFilter(IRipDotSave next, float resX, float resY)
        {
            _next = next;
            _resX = resX;
            _resY = resY;
        }

        public int Init(ref DotInfo info)
        {
            _in = info;
            _out = info;
            _out.BitPC = 8;
            _out.ResX = _resX;
            _out.ResY = _resY;
            _out.Width = (uint)Math.Max(1, Math.Ceiling(info.Width * _resX / info.ResX / 4) * 4);
            _out.Height = (uint)Math.Max(1, Math.Ceiling(info.Height * _resY / info.ResY));
            _out.ActualWidth = (uint)Math.Ceiling(info.ActualWidth * _resX / info.ResX);
            _out.ActualHeight = _out.Height;
            _sum = new int[_out.Width];
            _count = new int[_out.Width];
            _inRow = _outRow = 0;
            return _next.Init(ref _out);
        }

        private unsafe int Flush()
        {
            var row = new byte[_out.Width];
            for (int x = 0; x < row.Length; x++)
                row[x] = (byte)(_count[x] == 0 ? 0 : _sum[x] / _count[x]);
            Array.Clear(_sum, 0, _sum.Length);
            Array.Clear(_count, 0, _count.Length);
            _outRow++;
            fixed (byte* p = row)
                return _next.Write(p, 1);
        }

        public unsafe int Write(byte* buf, uint cLine)
        {
            int pitch = (int)(_in.Width * _in.BitPC / 8);
            for (uint i = 0; i < cLine; i++, _inRow++)
            {
                int target = (int)(_inRow * _out.Height / _in.Height);
                while (_outRow < target)
                {
                    int r = Flush();
                    if (r != 0)
                        return r;
                }
                byte* row = buf + i * pitch;
                for (int x = 0; x < _in.Width; x++)
                {
                    int ox = (int)(x * _out.Width / _in.Width);
                    _sum[ox] += _in.BitPC == 1 ? ((row[x >> 3] >> (7 - (x & 7))) & 1) * 255 : row[x];
                    _count[ox]++;
                }
            }
            return 0;
        }

        public int Close()
        {
            while (_outRow < _out.Height)
                Flush();
            return _next.Close();
        }
    }

    public interface IImageAccess
    {
        void LoadTiff(string pathName);
        int IsValid { get; }
        void Close();
    }

    /// <summary>A TIFF dot file read back: its rows (ReadDot: byte[][]) and its description.</summary>
    [ComVisible(true)]
    [Guid("D8E3F4A5-2B3C-4D4E-9F5A-6B7C8D9E0F13")]
    public class ImageAccessClass : IImageAccess, IImageAccess2
    {
        private byte[][] _rows;
        private DotDataInfo2 _info;

        public void LoadTiff(string pathName)
        {
            Tiff.SetErrorHandler(new TiffErrorHandler());
            using (Tiff tiff = Tiff.Open(pathName, "r"))
            {
                _rows = null;
                if (tiff == null)
                    return;
                _info.Width = (uint)tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                _info.Height = (uint)tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                _info.BitPC = (uint)tiff.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt();
                FieldValue[] res = tiff.GetField(TiffTag.XRESOLUTION);
                _info.fResX = res == null ? 72 : res[0].ToFloat();
                res = tiff.GetField(TiffTag.YRESOLUTION);
                _info.fResY = res == null ? _info.fResX : res[0].ToFloat();
                FieldValue[] name = tiff.GetField(TiffTag.PAGENAME);
                _info.ColorName = name == null ? null : name[0].ToString();
                var rows = new byte[_info.Height][];
                for (int y = 0; y < rows.Length; y++)
                {
                    rows[y] = new byte[tiff.ScanlineSize()];
                    tiff.ReadScanline(rows[y], y);
                }
                _rows = rows;
            }
        }

        public int IsValid
        {
            get { return _rows == null ? 0 : 1; }
        }

        public void Close()
        {
            _rows = null;
        }

        public object ReadDot()
        {
            return _rows;
        }

        public DotDataInfo DotInfo()
        {
            return new DotDataInfo { Width = _info.Width, Height = _info.Height, BitPC = _info.BitPC, fResX = _info.fResX, fResY = _info.fResY };
        }

        public DotDataInfo2 DotInfo2()
        {
            return _info;
        }

        /// <summary>Writes the rectangle (left, top, right, bottom, as 033 and 044 give it) of the rows to dst (IRipDotSave).</summary>
        public unsafe void RectOut(object dst, int[] rect)
        {
            var save = (IRipDotSave)dst;
            int width = rect[2] - rect[0], height = rect[3] - rect[1];
            var info = new Beldevo.RIP.Local.DotInfo
            {
                Width = (uint)width, Height = (uint)height, ActualWidth = (uint)width, ActualHeight = (uint)height,
                BitPC = _info.BitPC, ResX = _info.fResX, ResY = _info.fResY, ColorName = _info.ColorName,
            };
            save.Init(ref info);
            var row = new byte[(width * _info.BitPC + 7) / 8];
            fixed (byte* p = row)
            {
                for (int y = rect[1]; y < rect[3]; y++)
                {
                    Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < width; x++)
                        RowFilter.Set(row, _info.BitPC, x, RowFilter.Get(_rows[y], _info.BitPC, rect[0] + x));
                    save.Write(p, 1);
                }
            }
            save.Close();
        }

        public int PEPFile
        {
            get { return 0; }
        }

        // LibTiff's messages of a file that is not a TIFF go nowhere: IsValid tells
        private class TiffErrorHandler : BitMiracle.LibTiff.Classic.TiffErrorHandler
        {
            public override void ErrorHandler(Tiff tif, string method, string format, params object[] args)
            {
            }

            public override void WarningHandler(Tiff tif, string method, string format, params object[] args)
            {
            }
        }
    }
}
