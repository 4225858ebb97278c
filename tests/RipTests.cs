using System;
using System.IO;
using System.Linq;
using System.Text;
using Beldevo.Brabetra;
using Beldevo.Collections;
using Beldevo.Workflow.Process;
using PdfSharp.Pdf;
using Xunit;

namespace Brabetra.Tests
{
    // Runs IPDFPreview inside the server: the colours with dots of a page, or the previews of a file's
    // pages as <Dir>/p<page>.jpg (the work's end status)
    [Serializable]
    public class PreviewPDF : IServerService
    {
        public string PathName;
        public int PageNo;
        public string Dir;

        public object Process()
        {
            var preview = ExtPoint.Services.Find<IPDFPreview>();
            if (Dir == null)
                return preview.DotPanes(PathName, PageNo).Result();
            var work = preview.Commit(PathName, 144, (pdf, no) => Path.Combine(Dir, "p" + no + ".jpg"));
            var end = DateTime.Now.AddMinutes(1);
            while (!work.IsCompleted() && DateTime.Now < end)
                System.Threading.Thread.Sleep(100);
            return work.Status;
        }
    }

    public class RipTests
    {
        internal const string Spot = "PANTONE 185 C";

        // two.pdf: page 1 in CMYK, page 2 in CMYK with the spot PANTONE 185 C; 200 x 150 points
        internal static string MakeTwoPDF(string dir)
        {
            string path = Path.Combine(dir, "two.pdf");
            using (var doc = new PdfDocument())
            {
                var first = doc.AddPage();
                first.Width = PdfSharp.Drawing.XUnit.FromPoint(200);
                first.Height = PdfSharp.Drawing.XUnit.FromPoint(150);
                first.Contents.AppendContent().CreateStream(Encoding.ASCII.GetBytes("0.2 0.4 0.6 0.8 k 10 10 120 100 re f"));
                var second = doc.AddPage();
                second.Width = first.Width;
                second.Height = first.Height;
                var tint = new PdfDictionary(doc);
                tint.Elements["/FunctionType"] = new PdfInteger(2);
                tint.Elements["/Domain"] = new PdfArray(doc, new PdfReal(0), new PdfReal(1));
                tint.Elements["/C0"] = new PdfArray(doc, new PdfReal(0), new PdfReal(0), new PdfReal(0), new PdfReal(0));
                tint.Elements["/C1"] = new PdfArray(doc, new PdfReal(0), new PdfReal(0.91), new PdfReal(0.76), new PdfReal(0));
                tint.Elements["/N"] = new PdfReal(1);
                var spaces = new PdfDictionary(doc);
                spaces.Elements["/CS0"] = new PdfArray(doc, new PdfName("/Separation"), new PdfName("/" + Spot), new PdfName("/DeviceCMYK"), tint);
                second.Resources.Elements["/ColorSpace"] = spaces;
                second.Contents.AppendContent().CreateStream(Encoding.ASCII.GetBytes(
                    "0.5 0.5 0.5 0.5 k 10 10 80 60 re f /CS0 cs 0.8 scn 100 70 80 60 re f"));
                doc.Save(path);
            }
            return path;
        }

        [Fact]
        public void PreviewGivesThePanesWithDotsOfAPageAndAJPGOfEachPage()
        {
            using (var server = new ServerProcess())
            {
                string two = MakeTwoPDF(server.Dir);
                var panes = (string[])server.Server.ProcessService(new PreviewPDF { PathName = two, PageNo = 2 });
                Assert.Equal(new[] { "Cyan", "Magenta", "Yellow", "Black", Spot }, panes);

                var status = (ItemStatus)server.Server.ProcessService(new PreviewPDF { PathName = two, Dir = server.Dir });
                Assert.Equal(ItemStatus.Complete, status & ItemStatus.CompleteMask);
                using (var jpg = System.Drawing.Image.FromFile(Path.Combine(server.Dir, "p2.jpg")))
                    Assert.Equal(new[] { 400, 300 }, new[] { jpg.Width, jpg.Height });
                Assert.True(File.Exists(Path.Combine(server.Dir, "p1.jpg")));

                // a text file: the work fails, no JPG
                string text = Path.Combine(server.Dir, "text.pdf");
                File.WriteAllText(text, "not a PDF");
                string dir = Directory.CreateDirectory(Path.Combine(server.Dir, "text")).FullName;
                status = (ItemStatus)server.Server.ProcessService(new PreviewPDF { PathName = text, Dir = dir });
                Assert.Equal(ItemStatus.Fail, status & ItemStatus.Fail);
                Assert.Empty(Directory.GetFiles(dir));
            }
        }
    }
}
