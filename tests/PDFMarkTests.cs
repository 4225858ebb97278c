using System.IO;
using System.Linq;
using Beldevo.PDFMark;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Brabetra.Tests
{
    public class PDFMarkTests
    {
        [Theory]
        [InlineData("", 1)]
        [InlineData("Cyan|Magenta|Yellow|Black|Gold", 5)]
        public void GenarateMarkPDF_WritesMarksPdf_AndGrowsTheBox(string seps, int pages)
        {
            string file = Path.Combine(Path.GetTempPath(), "p053_" + pages + ".pdf");
            string ini = "[0]\nG_Box=0 0 595 842\n[1]\nS_Enable=1\nS_MarkInfo=0 1 0.3 20 20 0 0 5 5 5 5"
                + GlobalData.ComponentSeparator + "0 4 0.3 20 20 0 0 5 5 5 5\n[2]\nA_Enable=1\nA_EnFileInfo=1\nA_EnCurrentTime=1\n"
                + "A_EnComments=1\nA_EnColorBar=1\nA_FileName=job.pdf\nA_Comments=proof\nA_Seps="
                + seps.Replace("|", GlobalData.ComponentSeparator) + "\n";
            float[] extent = new float[4];
            Assert.True(new CMarkGen().GenarateMarkPDF(file, ini, ref extent));
            Assert.All(extent, e => Assert.True(e > 0));
            using (var pdf = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                Assert.Equal(pages, pdf.PageCount);

            Assert.False(new CMarkGen().GenarateMarkPDF(file, "[0]\nG_Box=0 0 595 842\n", ref extent));
            Assert.True(extent.All(e => e == 0));
            File.Delete(file);
        }
    }
}
