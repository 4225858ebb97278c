// Stand-in for the native font embedder of the PDF engine (Beldevo.PDF COM interop: EmbedFontClass /
// IEmbedFont, IReportRunningInfo): it keeps its settings and writes the PDF again with PDFsharp.
// No font library is here: no font is embedded, and none is reported missing.
using System;
using System.Runtime.InteropServices;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Beldevo.PDF
{
    /// <summary>Where the font embedder reports its messages.</summary>
    public interface IReportRunningInfo
    {
        void ReportRunningInfo(string bstrRunningInfo, int lLevel);
    }

    public interface IEmbedFont
    {
        void LoadFontDll(int flags);
        void UnloadFontDll();
        void SetEmbedT1BaseFont(int embed);
        void SetIgnoreAbsentFont(int ignore);
        void SetFontSubstTbl(string table);
        void SetDefaultSubFontName(string name);
        void SetUserDefinedFontPath(string path, int advanced);
        void SetIReportRunningInfo(IReportRunningInfo report);
        /// <summary>0, or uint.MaxValue (password), uint.MaxValue - 1 (absent font), another code</summary>
        uint OutputEmbedFontPDF(string srcPath, string desPath);
        void GetLackFontList(ref string list);
    }

    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C11")]
    public class EmbedFontClass : IEmbedFont
    {
        private IReportRunningInfo _report;

        public void LoadFontDll(int flags)
        {
        }

        public void UnloadFontDll()
        {
        }

        public void SetEmbedT1BaseFont(int embed)
        {
        }

        public void SetIgnoreAbsentFont(int ignore)
        {
        }

        public void SetFontSubstTbl(string table)
        {
        }

        public void SetDefaultSubFontName(string name)
        {
        }

        public void SetUserDefinedFontPath(string path, int advanced)
        {
        }

        public void SetIReportRunningInfo(IReportRunningInfo report)
        {
            _report = report;
        }

        public uint OutputEmbedFontPDF(string srcPath, string desPath)
        {
            using (PdfDocument src = PdfReader.Open(srcPath, PdfDocumentOpenMode.Import))
            using (var des = new PdfDocument())
            {
                foreach (PdfPage page in src.Pages)
                    des.AddPage(page);
                des.Save(desPath);
            }
            return 0;
        }

        public void GetLackFontList(ref string list)
        {
            list = string.Empty;
        }
    }
}
