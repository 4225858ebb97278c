// Stand-in for the PDF colour engine fzpc.dll (Beldevo.PDFColor COM interop: PDFColorFaceClass /
// IPDFColorFace, PDFColorItem, IPCCallback), as the normaliser calls it (RGB to CMYK of a page PDF):
// it loads, and Process writes the PDF unchanged to the output file (PDFsharp); no colour is converted.
using System;
using System.IO;
using System.Runtime.InteropServices;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Beldevo.PDFColor
{
    public interface IPCCallback
    {
        void ReportMsg(uint code, string param);
        bool SpotEvaluation(string SpotName, out float c1, out float c2, out float c3, out float c4);
    }

    /// <summary>A job of the colour engine.</summary>
    public struct PDFColorItem
    {
        public string file;
        public string outfile;
        public uint flags;
        public string sportTable;
        public object streamIn;
        public object abort;
        public IPCCallback callBack;
        public string ticket;
    }

    public interface IPDFColorFace
    {
        string TempDir { get; set; }
        uint Load(string module, uint dongleID);
        uint Load2(string module, uint dongleID, int flags);
        uint Process(ref PDFColorItem item);
    }

    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C12")]
    public class PDFColorFaceClass : IPDFColorFace
    {
        private string _tempDir = Path.GetTempPath();

        public string TempDir
        {
            get { return _tempDir; }
            set { _tempDir = value; }
        }

        public uint Load(string module, uint dongleID)
        {
            return 0;
        }

        public uint Load2(string module, uint dongleID, int flags)
        {
            return 0;
        }

        public uint Process(ref PDFColorItem item)
        {
            using (PdfDocument src = PdfReader.Open(item.file, PdfDocumentOpenMode.Import))
            using (var des = new PdfDocument())
            {
                foreach (PdfPage page in src.Pages)
                    des.AddPage(page);
                des.Save(item.outfile);
            }
            return 0;
        }
    }
}
