// Stand-in for the maker's PDF dot-verify engine (Beldevo.PDF COM interop: DotVerifyObjClass,
// IDotVerifyObj): keeps verify codes (RIPDICT_n -> hex text) in a page's dictionary of the PDF
// (/BeldevoDotVerify) with PDFsharp and reads them back (null where absent). A job opens the source
// PDF; its end writes the destination PDF, when one was given.
using System;
using System.Runtime.InteropServices;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Beldevo.PDF
{
    public interface IDotVerifyObj
    {
        void BeginJob(string srcPDFPath, string destPDFPath);
        void EndJob();
        void BeginAPage(int pageNo);
        void EndAPage();
        void AddDotVerifyInfo2Page(string dotInfo, string checkSum, string tiffPath, int clear);
        void AddDotVerifyInfo2Page2(string dotInfo, string checkSum, string tiffPath, int clear);
        void GetPageDotVerifyInfo(int pageNo, string dotInfo, out string checkSum, string tiffPath);
        void GetPageDotVerifyInfo2(int pageNo, string dotInfo, out string checkSum, string tiffPath);
    }

    [ComVisible(true)]
    [Guid("0A1B2C3D-5E6F-4A7B-8C9D-1E2F3A4B5C46")]
    public class DotVerifyObjClass : IDotVerifyObj, IDecryptable
    {
        private const string Key = "/BeldevoDotVerify";

        private PdfDocument _doc;
        private string _dest;
        private int _page;

        public bool Decrypts { private get; set; }

        public void BeginJob(string srcPDFPath, string destPDFPath)
        {
            _doc = PdfReader.Open(srcPDFPath, PdfDocumentOpenMode.Modify);
            _dest = destPDFPath;
        }

        public void EndJob()
        {
            if (_dest != null)
                _doc.Save(_dest);
            _doc.Dispose();
            _doc = null;
        }

        public void BeginAPage(int pageNo)
        {
            _page = pageNo;
        }

        public void EndAPage()
        {
        }

        // the codes of a page (pages from 1)
        private PdfDictionary Codes(int pageNo, bool create)
        {
            PdfPage page = _doc.Pages[pageNo - 1];
            PdfDictionary codes = page.Elements.GetDictionary(Key);
            if (codes == null && create)
            {
                codes = new PdfDictionary(_doc);
                page.Elements[Key] = codes;
            }
            return codes;
        }

        /// <summary>clear: 1 drops the page's codes before this one is kept.</summary>
        public void AddDotVerifyInfo2Page(string dotInfo, string checkSum, string tiffPath, int clear)
        {
            if (clear != 0)
                _doc.Pages[_page - 1].Elements.Remove(Key);
            Codes(_page, true).Elements.SetString("/" + dotInfo, checkSum);
        }

        public void AddDotVerifyInfo2Page2(string dotInfo, string checkSum, string tiffPath, int clear)
        {
            AddDotVerifyInfo2Page(dotInfo, checkSum, tiffPath, clear);
        }

        public void GetPageDotVerifyInfo(int pageNo, string dotInfo, out string checkSum, string tiffPath)
        {
            PdfDictionary codes = Codes(pageNo, false);
            checkSum = codes != null && codes.Elements.ContainsKey("/" + dotInfo) ? codes.Elements.GetString("/" + dotInfo) : null;
        }

        public void GetPageDotVerifyInfo2(int pageNo, string dotInfo, out string checkSum, string tiffPath)
        {
            GetPageDotVerifyInfo(pageNo, dotInfo, out checkSum, tiffPath);
        }
    }
}
