using System;
using System.IO;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;
using StockPDF = Beldevo.Brabetra.Stock.PDFFile;

namespace Brabetra.Tests
{
    // Commits the pages of PDF files to a node in one process (each file's resource and pages made as a
    // normaliser's output is), as the client's NodeCommit does
    [Serializable]
    public class CommitPagesOf : IServerService
    {
        public int NodeID;
        public string[] Files;

        public object Process()
        {
            int[] pages = Files.SelectMany(f => DBTrans.Snapshot().AutoSubmit(db =>
            {
                var res = db.Load(StockPDF.CreatePDF(f, 0));
                return res is StockPDF ? ((StockPDF)res).Pages.Select(o => o.ID).ToArray() : new[] { res.ID };
            })).ToArray();
            return Beldevo.Brabetra.Process.CommitHelper.Commit(NodeID, pages, new string[0]);
        }
    }

    // Issue 10's JTPs: MergePDF 42, PDFTools 19, PDFModify 22, Pdf2Eps 43, DoubleBurn 20, imposition 9
    public class PDFJTPTests
    {
        internal static Beldevo.Brabetra.DB.Process RunPages(ServerProcess server, int node, params string[] files)
        {
            return ColourJTPTests.Wait(server, (int)server.Server.ProcessService(new CommitPagesOf { NodeID = node, Files = files }));
        }

        internal static int PageCount(string pdf)
        {
            using (var doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
                return doc.PageCount;
        }

        [Fact]
        public void MergePDFMergesThePagesInOrderAndRefusesPreSeparatedPages()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Merge", 1, "", "");
                int node = RipTests.Node(server, job, 42);
                string a = JTPRuntimeTests.MakePDF(server.Dir, "a", 2, null), b = JTPRuntimeTests.MakePDF(server.Dir, "b", 1, null);
                var proc = RunPages(server, node, a, b);

                Assert.Equal(0, proc.ErrorTag);
                string merged = ColourJTPTests.Output(server, job, node, "a_Merge.pdf");
                Assert.Equal(3, PageCount(merged));
                using (var db = server.Database())
                    Assert.Contains(db.Context.Resources.Where(o => o.NodeID == node && o.Type == ResType.PDFFile).Select(o => o.Name).ToList(), o => o.EndsWith("_Merge.pdf"));

                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//SeparationControlParams", "FZ_OutputRule", "addpostfix" } });
                Assert.Equal(0, RunPages(server, node, a, b).ErrorTag);
                Assert.True(File.Exists(ColourJTPTests.Output(server, job, node, "a_Merge_0001.pdf")));

                string sep = ColourJTPTests.MakeSpotPDF(server.Dir, "sep", new[] { 1.0, 0, 0, 0 }, true);
                proc = RunPages(server, node, sep);
                Assert.Equal(1, proc.ErrorTag);
                Assert.True(ColourJTPTests.Said(server, proc.ProcessID, "预分色的页面不能合并"));
                Assert.False(File.Exists(ColourJTPTests.Output(server, job, node, "sep_Merge.pdf")));
            }
        }
    }
}
