// Stand-in for the native PDF-to-EPS converter (Pdf2EpsCom.Interop: Pdf2EpsWrapperClass, SaveEpsClass,
// Pdf2EpsItem). Process writes psFileName: an EPS of the page (the _pNNNN of the JPEG preview's name, else
// page 1) with the page's BoundingBox; the page's content is not converted here.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Pdf2EpsCom.Interop
{
    /// <summary>一次转换: PDF 文件(及口令)、其页的 JPEG 预览、输出的 EPS 文件、EPS 写出器</summary>
    public struct Pdf2EpsItem
    {
        public int nBBoxType;
        public string pdfFileName;
        public string pdfPassword;
        public string jepgFileName;
        public string psFileName;
        public IOutEps outEps;
    }

    public interface IOutEps
    {
        void Init(string workDir);
        void Final();
    }

    public interface IPdf2EpsWrapper
    {
        void Initialize(string workDir);
        void Uninitialize();
        void Process(ref Pdf2EpsItem item);
    }

    [ComVisible(true)]
    [Guid("2B7E5A1C-9D34-4F60-8C21-7A3E5D9B1F04")]
    public class SaveEpsClass : IOutEps
    {
        public void Init(string workDir)
        {
        }

        public void Final()
        {
        }
    }

    [ComVisible(true)]
    [Guid("2B7E5A1C-9D34-4F60-8C21-7A3E5D9B1F05")]
    public class Pdf2EpsWrapperClass : IPdf2EpsWrapper
    {
        public void Initialize(string workDir)
        {
        }

        public void Uninitialize()
        {
        }

        /// <summary>throws where the PDF can't be read (as the COM call fails)</summary>
        public void Process(ref Pdf2EpsItem item)
        {
            var no = Regex.Match(item.jepgFileName ?? "", @"_p(\d{4})_Pre\.jpg$", RegexOptions.IgnoreCase);
            using (PdfDocument doc = PdfReader.Open(item.pdfFileName, item.pdfPassword ?? "", PdfDocumentOpenMode.Import))
            {
                PdfPage page = doc.Pages[no.Success ? int.Parse(no.Groups[1].Value) - 1 : 0];
                var box = page.Elements.ContainsKey("/CropBox") ? page.CropBox : page.MediaBox;
                string f = string.Format(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###} {3:0.###}", box.X1, box.Y1, box.X2, box.Y2);
                File.WriteAllText(item.psFileName, "%!PS-Adobe-3.0 EPSF-3.0\n%%BoundingBox: " + string.Format(CultureInfo.InvariantCulture,
                    "{0} {1} {2} {3}", (int)Math.Floor(box.X1), (int)Math.Floor(box.Y1), (int)Math.Ceiling(box.X2), (int)Math.Ceiling(box.Y2))
                    + "\n%%HiResBoundingBox: " + f + "\n%%Pages: 1\n%%EndComments\nshowpage\n%%EOF\n");
            }
        }
    }
}
