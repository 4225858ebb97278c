// Part of the stand-in for the inkjet printer manager (see PrintMan.cs): the structures of a print
// (PrintItem, SpotItem, PrnParam, FeedPaperAdjustParam), the print's callback (IPrintCB) and the
// print itself (PrintJob, IFeedIJP): each separation fed to it that carries ink is written as a TIFF,
// named after the print's number, its source and the separation, in Printed/<device>/ beside the program;
// a print of a part of the page (a tile: sub-job position and size) writes that part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Beldevo.FeedDot;
using Beldevo.RIP.Local;

namespace Beldevo.Color.IJP
{
    /// <summary>A print: its parameters, callback, separations, spots and page size.</summary>
    public struct PrintItem
    {
        public IParamAccess param;
        public IPrintCB cb;
        public string[] SepList;
        public SpotItem[] SpotList;
        public string SrcPath;
        public int BitPC;
        public int WidthInPixel;
        public int HeightInPixel;
        public int BlankXInPixel;
        public int BlankYInPixel;
    }

    /// <summary>A spot colour as the printer mixes it: CMYK (or Lab) and its tint curve.</summary>
    public struct SpotItem
    {
        public string tSpotName;
        public byte[] SepCMYK;
        public float[] SpotNodeX;
        public float[] SpotNodeY;
        public int bIsLab;
        public int bSpotUseICC;
        public int Transparency;
    }

    /// <summary>A device's defaults: resolution (dpi) and print area (mm).</summary>
    public struct PrnParam
    {
        public float ResX;
        public float ResY;
        public int PrintAreaX;
        public int PrintAreaY;
    }

    /// <summary>The feed-adjustment page: its blocks and range.</summary>
    public struct FeedPaperAdjustParam
    {
        public int PrintBlockNum;
        public int PrintMaximum;
        public int PrintMinimum;
    }

    /// <summary>The printer's messages (values not seen in the code).</summary>
    public enum MessageType
    {
        Debug = 0,
        Warning = 1,
        Warn = Warning,
        Error = 2,
        SysWarning = 3,
        SysError = 4,
    }

    /// <summary>What a print reports while it runs.</summary>
    public interface IPrintCB
    {
        void Progress(float prg);
        void ReportMsg(string msg, MessageType type);
    }

    /// <summary>A print in progress.</summary>
    public interface IFeedIJP
    {
        void Abort();
    }

    /// <summary>A page being printed: its separations' feeds, each written as a TIFF.</summary>
    internal class PrintJob : IFeedIJP, IColoredFeed
    {
        private static int _count;
        private readonly string _dir, _name;
        private readonly PrintItem _item;
        private readonly List<string> _files = new List<string>();
        private volatile bool _aborted;

        public PrintJob(PrintManClass.PrnDevice device, PrintItem item)
        {
            _item = item;
            _dir = Folder(device);
            string source = string.IsNullOrEmpty(item.SrcPath) ? "page" : Path.GetFileNameWithoutExtension(item.SrcPath);
            _name = NextName(source);
        }

        public static string Folder(PrintManClass.PrnDevice device)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Printed", device.Name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string NextName(string source)
        {
            return string.Format("{0:D4}_{1}", Interlocked.Increment(ref _count), source);
        }

        public void Abort()
        {
            _aborted = true;
        }

        public IRipDotSave ColorFeed(int inx)
        {
            string sep = _item.SepList != null && inx < _item.SepList.Length ? _item.SepList[inx] : inx.ToString();
            string path = Path.Combine(_dir, string.Format("{0}_{1}.tif", _name, sep));
            lock (_files)
                _files.Add(path);
            return new Plane(this, new TiffSaveClass { PathName = path, Compress = CompressMode.LZW });
        }

        // the part of the page to print (sub-job position and size, pixels), where it is set: a tile of a page
        private int[] Part()
        {
            int x, y, w, h;
            _item.param.GetInt32Pair(SubJobPosition, out x, out y);
            _item.param.GetInt32Pair(SubJobSize, out w, out h);
            return w > 0 && h > 0 ? new[] { x, y, w, h } : null;
        }

        internal const uint SubJobPosition = 73, SubJobSize = 74;

        /// <summary>The print's end: an aborted print leaves nothing.</summary>
        public void End()
        {
            if (_aborted)
            {
                lock (_files)
                    _files.ForEach(o => File.Delete(o));
                return;
            }
            if (_item.cb != null)
                _item.cb.Progress(1);
        }

        // a separation's feed: refuses rows once the print is aborted; prints the part of the page asked
        // for; a separation without ink prints nothing
        private class Plane : IRipDotSave
        {
            private readonly PrintJob _job;
            private readonly TiffSaveClass _tiff;
            private DotInfo _info, _out;
            private int[] _part;
            private int _line;
            private bool _inked;

            public Plane(PrintJob job, TiffSaveClass tiff)
            {
                _job = job;
                _tiff = tiff;
            }

            public int Init(ref DotInfo info)
            {
                _info = _out = info;
                _line = 0;
                _part = _job.Part();
                if (_part != null)
                {
                    _out.ActualWidth = (uint)_part[2];
                    _out.ActualHeight = _out.Height = (uint)_part[3];
                    _out.Width = (uint)((_part[2] * info.BitPC + 31) / 32 * 32 / info.BitPC);
                }
                return _job._aborted ? 1 : _tiff.Init(ref _out);
            }

            public unsafe int Write(byte* buf, uint cLine)
            {
                if (_job._aborted)
                    return 1;
                int pitch = (int)(_info.Width * _info.BitPC / 8), outPitch = (int)(_out.Width * _out.BitPC / 8);
                var row = new byte[pitch];
                var outRow = new byte[outPitch];
                fixed (byte* p = outRow)
                {
                    for (uint i = 0; i < cLine; i++, _line++)
                    {
                        Marshal.Copy((IntPtr)(buf + i * pitch), row, 0, pitch);
                        if (_part != null && (_line < _part[1] || _line >= _part[1] + _part[3]))
                            continue;
                        if (_part == null)
                            Array.Copy(row, outRow, outPitch);
                        else
                        {
                            Array.Clear(outRow, 0, outRow.Length);
                            for (int x = 0; x < _part[2] && _part[0] + x < _info.Width; x++)
                                RowFilter.Set(outRow, _info.BitPC, x, RowFilter.Get(row, _info.BitPC, _part[0] + x));
                        }
                        for (int b = 0; b < outRow.Length && !_inked; b++)
                            _inked = outRow[b] != 0;
                        int r = _tiff.Write(p, 1);
                        if (r != 0)
                            return r;
                    }
                }
                return 0;
            }

            public int Close()
            {
                int r = _tiff.Close();
                if (!_inked)
                {
                    File.Delete(_tiff.PathName);
                    lock (_job._files)
                        _job._files.Remove(_tiff.PathName);
                }
                return r;
            }
        }
    }
}
