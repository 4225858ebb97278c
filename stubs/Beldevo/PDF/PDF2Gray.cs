// Stand-in for the maker's PDF gray converter (Beldevo.PDF COM interop: PDF2GrayClass / IPDF2Gray): it
// writes the PDF again with each page's device colours (k/K, rg/RG) turned into gray (g/G) with PDFsharp;
// other colour spaces and images stay as they are.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;

namespace Beldevo.PDF
{
    public interface IPDF2Gray
    {
        /// <summary>0, or 1 where the source can't be read or the result written</summary>
        int ProcessPdfFile2Gray(string src, string dst);
    }

    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C14")]
    public class PDF2GrayClass : IPDF2Gray, IDecryptable
    {
        public bool Decrypts { private get; set; }

        public int ProcessPdfFile2Gray(string src, string dst)
        {
            try
            {
                using (PdfDocument doc = PdfReader.Open(src, PdfDocumentOpenMode.Modify))
                {
                    foreach (PdfPage page in doc.Pages)
                    {
                        var content = new CSequence();
                        foreach (CObject o in ContentReader.ReadContent(page))
                            content.Add(o is COperator ? ToGray((COperator)o) : o);
                        page.Contents.ReplaceContent(content);
                    }
                    doc.Save(dst);
                }
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        // c m y k k / r g b rg (and the stroke forms) as the gray of their luminance
        private static COperator ToGray(COperator op)
        {
            string name = op.OpCode.Name;
            double[] v = op.Operands.Select(o => o is CInteger ? ((CInteger)o).Value : o is CReal ? ((CReal)o).Value : 0).ToArray();
            double gray;
            if ((name == "k" || name == "K") && v.Length == 4)
                gray = 1 - Math.Min(1, 0.3 * v[0] + 0.59 * v[1] + 0.11 * v[2] + v[3]);
            else if ((name == "rg" || name == "RG") && v.Length == 3)
                gray = 0.3 * v[0] + 0.59 * v[1] + 0.11 * v[2];
            else
                return op;
            COperator g = OpCodes.OperatorFromName(char.IsUpper(name[0]) ? "G" : "g");
            g.Operands.Add(new CReal { Value = Math.Round(gray, 4) });
            return g;
        }
    }
}
