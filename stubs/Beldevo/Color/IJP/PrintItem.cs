// Part of the stand-in for the inkjet printer manager (see PrintMan.cs): the structures of a print
// (PrintItem, SpotItem, PrnParam, FeedPaperAdjustParam), the print's callback (IPrintCB) and the
// print itself (PrintJob, IFeedIJP): each separation fed to it that carries ink is written as a TIFF,
// named after the print's number, its source and the separation, in Printed/<device>/ beside the program.
using System;
using System.Collections.Generic;
using System.IO;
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

        // a separation's feed: refuses rows once the print is aborted; a separation without ink prints nothing
        private class Plane : IRipDotSave
        {
            private readonly PrintJob _job;
            private readonly TiffSaveClass _tiff;
            private DotInfo _info;
            private bool _inked;

            public Plane(PrintJob job, TiffSaveClass tiff)
            {
                _job = job;
                _tiff = tiff;
            }

            public int Init(ref DotInfo info)
            {
                _info = info;
                return _job._aborted ? 1 : _tiff.Init(ref info);
            }

            public unsafe int Write(byte* buf, uint cLine)
            {
                if (_job._aborted)
                    return 1;
                long bytes = cLine * (_info.Width * _info.BitPC / 8);
                for (long i = 0; i < bytes && !_inked; i++)
                    _inked = buf[i] != 0;
                return _tiff.Write(buf, cLine);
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
