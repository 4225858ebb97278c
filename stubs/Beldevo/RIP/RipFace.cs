// Stand-in for the native PDF RIP (Beldevo.RIP COM interop: RipFaceClass / IRipFace(2), RipItem,
// IRipCallback, IRipAbortAsync, IRipFindCB, SpotPolicy, ...). Process reads the file of the RipItem
// (or the pages of the ticket's /Sheet) with PDFsharp and the ticket (DictString: /HWResolution,
// /BitsPerPixel, /SeparationOrder, /PageNumber), tells the page's spots (IRipCallback.DefineSpot)
// and feeds the page bitmap (IRipPageBmp) each page and colour, each pane in one block, its rows
// made from the page's content (RipRaster). It answers 0, 1 when abort() came, else an error code
// of the RIP's table after IRipCallback.ReportMsg. Load takes the module and the dongle's id as the
// native RIP does; no module is loaded here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Beldevo.RIP.Local;

namespace Beldevo.RIP
{
    /// <summary>Error codes of the RIP (as 002's table).</summary>
    public static class RipError
    {
        public const uint IOError = 0xFFFF100F;
        public const uint UndefinedFileName = 0xFFFF1019;
    }

    public interface IRipAbortAsync
    {
        void abort();
    }

    public interface IRipCallback
    {
        int AutoRotate(float width, float height);
        void DefineSpot(string spot, float c, float m, float y, float k);
        void ReportMsg(uint code, string param);
    }

    /// <summary>The RIP asks its callback for further callbacks by interface id.</summary>
    public interface IRipFindCB
    {
        object Find(ref Guid iid);
    }

    public interface IRipProxyCallBack
    {
        void BeforeProcess();
        void AfterProcess(int result);
    }

    /// <summary>The RIP's fonts (none are managed here).</summary>
    public interface IRipFont
    {
    }

    public struct RipVersion
    {
        public int Major;
        public int Minor;
    }

    /// <summary>What the RIP makes besides the page bitmap (values not shown in the code).</summary>
    [Flags]
    public enum RipFlags : uint
    {
        /// <summary>the ink-saving report's RIP (033): the ticket's ink saving left out</summary>
        GENERATE_INKSAVE = 0x1,
    }

    /// <summary>One job for the RIP.</summary>
    public struct RipItem
    {
        /// <summary>the file, or "Sheet" for the pages of the ticket's /Sheet</summary>
        public string file;
        /// <summary>the ticket: a PostScript dictionary (DictString)</summary>
        public string ticket;
        /// <summary>the page bitmap (IRipPageBmp)</summary>
        public object pageBitmap;
        public IRipCallback callBack;
        public IRipAbortAsync abort;
        /// <summary>the font map, flags, and a stream to read instead of the file: none used here</summary>
        public object fontMap;
        public uint flags;
        public object streamIn;
    }

    /// <summary>How a spot colour is output: replaced by another, or its CMYK.</summary>
    [Serializable]
    public struct SpotPolicy
    {
        public string replaced;
        public float[] cmyk;
    }

    public interface IRipFace
    {
        void Load(string moduleName, uint dongleID);
        void Unload();
        uint Process(ref RipItem item);
        uint Broken { get; }
        RipVersion VersionInfo { get; }
        IRipAbortAsync DefaultAsyncAbort();
    }

    public interface IRipFace2
    {
        string TempDir { get; set; }
        int LoadCMS(int cms);
    }

    [ComVisible(true)]
    [Guid("A1E8B3C2-5D47-4F6A-9C21-3B7E4D5F6A01")]
    public class RipFaceClass : IRipFace, IRipFace2, IRipFont
    {
        private string _module;
        private string _tempDir = Path.Combine(Path.GetTempPath(), "BeldevoRIP");
        private volatile bool _aborted;

        private class Abort : IRipAbortAsync
        {
            public RipFaceClass Face;

            public void abort()
            {
                Face._aborted = true;
            }
        }

        public uint DongleID { get; private set; }

        public void Load(string moduleName, uint dongleID)
        {
            _module = moduleName;
            DongleID = dongleID;
        }

        public void Unload()
        {
            _module = null;
        }

        public uint Broken
        {
            get { return _module == null ? 1u : 0u; }
        }

        public RipVersion VersionInfo
        {
            get { return new RipVersion { Major = 5, Minor = 0 }; }
        }

        public IRipAbortAsync DefaultAsyncAbort()
        {
            return new Abort { Face = this };
        }

        /// <summary>The RIP's working folder; a rooted path sets it, null keeps it (creating it).</summary>
        public string TempDir
        {
            get { return _tempDir; }
            set
            {
                if (value != null)
                    _tempDir = value;
                Directory.CreateDirectory(_tempDir);
            }
        }

        public int LoadCMS(int cms)
        {
            return 0;
        }

        public uint Process(ref RipItem item)
        {
            _aborted = false;
            IRipCallback cb = item.callBack;
            var bmp = (IRipPageBmp)item.pageBitmap;
            try
            {
                var ticket = (IDictionary)RipTicket.Parse(item.ticket);
                var device = ticket["Device"] as IDictionary ?? ticket;
                float[] res = RipTicket.Floats(device["HWResolution"]) ?? new float[] { 72, 72 };
                int bits = device.Contains("BitsPerPixel") ? Convert.ToInt32(device["BitsPerPixel"]) : 8;
                var order = device["SeparationOrder"] as IList;
                string[] process = order == null ? new[] { "Cyan", "Magenta", "Yellow", "Black" }
                    : order.Cast<object>().Select(o => o.ToString()).ToArray();

                foreach (RipPage page in Pages(item.file, ticket))
                {
                    if (_aborted)
                        return 1;
                    string missing = page.Sources.Select(o => o.File).FirstOrDefault(o => !File.Exists(o));
                    if (missing != null)
                    {
                        cb.ReportMsg(RipError.UndefinedFileName, missing);
                        return RipError.UndefinedFileName;
                    }
                    var raster = new RipRaster(page, res[0], res[1]);
                    foreach (var spot in raster.Spots)
                        cb.DefineSpot(spot.Key, spot.Value[0], spot.Value[1], spot.Value[2], spot.Value[3]);
                    string[] colors = process.Concat(raster.Spots.Keys.Where(o => !process.Contains(o))).ToArray();
                    if (Output(bmp, raster, page.LogicPage, bits, colors) != 0)
                        return 1;
                }
                return _aborted ? 1u : 0u;
            }
            catch (Exception e)
            {
                cb.ReportMsg(RipError.IOError, e.Message);
                return RipError.IOError;
            }
            finally
            {
                bmp.Dispose();
            }
        }

        // the pages to rip: the ticket's sheet, or the file's pages (only /PageNumber where given)
        private static IEnumerable<RipPage> Pages(string file, IDictionary ticket)
        {
            var sheet = ticket["Sheet"] as IDictionary;
            if (file == "Sheet" && sheet != null)
            {
                yield return RipPage.FromSheet(sheet);
                yield break;
            }
            if (!File.Exists(file))
            {
                yield return new RipPage { Sources = { new RipSource { File = file } } };
                yield break;
            }
            int count = RipRaster.PageCount(file);
            for (int no = 1; no <= count; no++)
            {
                if (ticket.Contains("PageNumber") && Convert.ToInt32(ticket["PageNumber"]) != no)
                    continue;
                yield return RipPage.FromFile(file, no);
            }
        }

        // one page to the page bitmap, each colour in one block; non-zero: the bitmap refused or abort
        private unsafe int Output(IRipPageBmp bmp, RipRaster raster, int logicPage, int bits, string[] colors)
        {
            var info = new PageBmpInfo
            {
                StructSize = (uint)Marshal.SizeOf(typeof(PageBmpInfo)),
                LogicPage = (uint)logicPage,
                ShowPage = (uint)logicPage,
                BitPC = (uint)bits,
                ActualWidth = (uint)raster.Width,
                ActualHeight = (uint)raster.Height,
                Width = (uint)((raster.Width * bits + 31) / 32 * 32 / bits),
                Height = (uint)raster.Height,
                SegmentCount = 1,
                PaneCount = (uint)colors.Length,
            };
            IntPtr[] names = colors.Select(o => Marshal.StringToHGlobalAnsi(o)).ToArray();
            IntPtr table = Marshal.AllocHGlobal(IntPtr.Size * Math.Max(1, names.Length));
            int pitch = (int)(info.Width * info.BitPC / 8);
            IntPtr buffer = Marshal.AllocHGlobal(Math.Max(1, pitch * raster.Height));
            try
            {
                Marshal.Copy(names, 0, table, names.Length);
                *(IntPtr*)((byte*)&info + (int)Marshal.OffsetOf(typeof(PageBmpInfo), "paneName")) = table;
                if (bmp.InitPage(ref info) != 0)
                    return 0;
                foreach (string color in colors)
                {
                    if (_aborted)
                        return 1;
                    if (bmp.InitPane(color) != 0)
                        continue;
                    bool blank = raster.FillRows(color, bits, (int)info.Width, (byte*)buffer);
                    var block = new PageBmpBlock
                    {
                        StructSize = (uint)PageBmpBlock.SizeCOM,
                        Color = color,
                        Lines = (uint)raster.Height,
                        Buffer = (byte*)buffer,
                        isBlank = blank ? 1 : 0,
                    };
                    bmp.Write(ref block);
                    bmp.UninitPane(color);
                }
                bmp.UninitPage(logicPage);
                return 0;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
                Marshal.FreeHGlobal(table);
                foreach (IntPtr name in names)
                    Marshal.FreeHGlobal(name);
            }
        }
    }
}
