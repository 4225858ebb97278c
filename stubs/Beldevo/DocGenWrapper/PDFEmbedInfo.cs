// Stand-in for the PDF engine's kernel-version stamp (Beldevo.DocGenWrapper.PDFEmbedInfo): the version
// of the normalising kernel a PDF was made with, kept in its document information (/FZ_KernelVersion,
// /FZ_KernelTime) and read back with PDFsharp.
using System;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Beldevo.DocGenWrapper
{
    public class PDFEmbedInfo
    {
        private const int NoError = 0, OpenError = 1, WriteError = 2;

        private readonly string _src;
        private readonly string _dest;
        private PdfDocument _doc;

        /// <summary>reads the stamp of the source PDF (pdfPath is the PDF it becomes)</summary>
        public PDFEmbedInfo(string pdlPath, string pdfPath)
        {
            _src = pdlPath;
        }

        /// <summary>stamps the source PDF as destPath</summary>
        public PDFEmbedInfo(string srcPath, string srcPassword, string destPath, string userPassword, string ownerPassword, int permission, int flags)
        {
            _src = srcPath;
            _dest = destPath;
        }

        public int SrcRipVersion { get; private set; }

        public int RipVersion { get; set; }

        public string RipEmbedTime { get; set; }

        public int Init()
        {
            try
            {
                _doc = PdfReader.Open(_src, _dest == null ? PdfDocumentOpenMode.Import : PdfDocumentOpenMode.Modify);
            }
            catch (Exception)
            {
                return OpenError;
            }
            SrcRipVersion = _doc.Info.Elements.GetInteger("/FZ_KernelVersion");
            return NoError;
        }

        public int Process()
        {
            try
            {
                _doc.Info.Elements.SetInteger("/FZ_KernelVersion", RipVersion);
                _doc.Info.Elements.SetString("/FZ_KernelTime", RipEmbedTime ?? string.Empty);
                _doc.Save(_dest);
            }
            catch (Exception)
            {
                return WriteError;
            }
            return NoError;
        }

        public void Finish()
        {
            if (_doc != null)
                _doc.Dispose();
            _doc = null;
        }
    }
}
