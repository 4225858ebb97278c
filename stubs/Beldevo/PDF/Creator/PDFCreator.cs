// Stand-in for the native PDF Creator, the normaliser's PS-to-PDF engine (Beldevo.PDF.Creator COM
// interop: PDFCreatorFaceClass / IPDFCreatorFace, IPDFCreatorFont, NormItem, IPDFCreatorCallback).
// Process reads the job's ticket (INI: [0] IFN the PostScript file, OFN the PDF; [7] FP one file per
// page; [1] PS the default page size in points) and writes a blank page (PDFsharp) for each
// "%%Page:" of the PostScript, at the size of its "%%BoundingBox:" where given: each page to
// <OFN without .pdf>_p0001.pdf, ... where FP is 1, else all pages to OFN. It reports each page
// (FinishAPage, with the page's [PageInfo] parameters) and the end (ReportJobEnd). The PostScript
// is not interpreted: no marks, fonts or images reach the pages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Beldevo.Utils;
using PdfSharp.Pdf;

namespace Beldevo.PDF.Creator
{
    public interface IPDFCreatorCallback
    {
        void FinishAPage(int pageNumber, string parameter);
        void ReportJobEnd(int result, int pageCount, string listLackFonts);
        void ReportJobFail(string errorInfo);
        void ReportJobStart();
        void ReportProgress(int progress);
        void ReportRunningInfo(string runningInfo, int level);
    }

    /// <summary>A job of the PDF Creator: its ticket (INI text) and whom it reports to.</summary>
    public struct NormItem
    {
        public IPDFCreatorCallback callBack;
        public string param;
    }

    public interface IPDFCreatorFace
    {
        uint Load();
        void Unload();
        uint Process(ref NormItem item);
        uint Cancel();
        /// <summary>0 while the engine works</summary>
        uint Broken { get; }
        /// <summary>the engine's folder (its fonts are in ..\Font)</summary>
        string InstallPath { get; }
    }

    public interface IPDFCreatorFont
    {
        uint ResetFonts(string srcPath, int supportTrueType);
    }

    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C10")]
    public class PDFCreatorFaceClass : IPDFCreatorFace, IPDFCreatorFont
    {
        private volatile bool _cancel;

        public uint Load()
        {
            return 0;
        }

        public void Unload()
        {
        }

        public uint Cancel()
        {
            _cancel = true;
            return 0;
        }

        public uint Broken
        {
            get { return 0; }
        }

        public string InstallPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public uint ResetFonts(string srcPath, int supportTrueType)
        {
            return 0;
        }

        public uint Process(ref NormItem item)
        {
            _cancel = false;
            IPDFCreatorCallback cb = item.callBack;
            var ini = new INIFileAccessor(item.param);
            string ps = ini["0", "IFN"], pdf = ini["0", "OFN"];
            cb.ReportJobStart();
            if (!File.Exists(ps))
            {
                cb.ReportJobFail(ps + ": no such file");
                return 2;
            }
            var sizes = PageSizes(File.ReadAllLines(ps), ini["1", "PS"]);
            bool perPage = ini["7", "FP"] == "1";
            var whole = perPage ? null : new PdfDocument();
            for (int i = 0; i < sizes.Count; i++)
            {
                if (_cancel)
                {
                    cb.ReportJobFail("cancelled");
                    return 1;
                }
                string file = perPage ? string.Format("{0}_p{1:D4}.pdf", pdf.Substring(0, pdf.LastIndexOf('.')), i + 1) : pdf;
                var doc = whole ?? new PdfDocument();
                PdfPage page = doc.AddPage();
                page.Width = PdfSharp.Drawing.XUnit.FromPoint(sizes[i][0]);
                page.Height = PdfSharp.Drawing.XUnit.FromPoint(sizes[i][1]);
                if (perPage)
                {
                    doc.Save(file);
                }
                cb.FinishAPage(i + 1, PageParam(perPage ? new FileInfo(file).Length : 0, sizes[i]));
                cb.ReportProgress(100 * (i + 1) / sizes.Count);
            }
            if (whole != null)
            {
                whole.Save(pdf);
            }
            cb.ReportJobEnd(0, sizes.Count, string.Empty);
            return 0;
        }

        // the size (points) of each %%Page: of the PostScript: the last %%BoundingBox: before it, or the ticket's
        private static List<float[]> PageSizes(string[] lines, string defaultSize)
        {
            float[] size = Floats(defaultSize);
            if (size.Length < 2)
                size = new float[] { 595.276f, 841.89f };
            var sizes = new List<float[]>();
            foreach (string line in lines)
            {
                if (line.StartsWith("%%BoundingBox:") && !line.Contains("(atend)"))
                {
                    float[] box = Floats(line.Substring(14));
                    if (box.Length == 4)
                        size = new[] { box[2] - box[0], box[3] - box[1] };
                }
                else if (line.StartsWith("%%Page:"))
                {
                    sizes.Add(size);
                }
            }
            return sizes;
        }

        private static float[] Floats(string text)
        {
            var values = new List<float>();
            foreach (Match m in Regex.Matches(text ?? string.Empty, @"-?\d+(\.\d+)?"))
                values.Add(float.Parse(m.Value, CultureInfo.InvariantCulture));
            return values.ToArray();
        }

        // the page's parameters, as the normaliser's PDFPage reads them
        private static string PageParam(long fileSize, float[] size)
        {
            return string.Format(CultureInfo.InvariantCulture,
                "[PageInfo]\r\nSize={0}\r\nMediaBox=[{1} {2}]\r\nCropBox=[0 0 {1} {2}]\r\nColorInfo=All\r\nSpotColorNmber=0\r\n",
                fileSize, size[0], size[1]);
        }
    }
}
