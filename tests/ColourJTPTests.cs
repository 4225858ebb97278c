using System;
using System.IO;
using System.Linq;
using Beldevo.Brabetra.Stock;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Brabetra.Tests
{
    // Issue 11's JTPs: PDF Color 54, PDF Ink 34, DropResolution 64, Trap 18, Preflight 16, ink-saving report 240
    public class ColourJTPTests
    {
        // commits PDF files to a node and waits for the process
        internal static Beldevo.Brabetra.DB.Process RunPDFs(ServerProcess server, int node, params string[] files)
        {
            int proc = (int)server.Server.ProcessService(new CommitPDFs { NodeID = node, Files = files });
            ServerProcess.Until(() => JTPRuntimeTests.Process(server, proc).FinishTag == 1);
            return JTPRuntimeTests.Process(server, proc);
        }

        internal static bool Said(ServerProcess server, int proc, string text)
        {
            lock (server.Output)
                return server.Output.Any(o => o.Contains("proc " + proc + " ") && o.Contains(text));
        }

        // the job's pages folder and the node's number, the prefix of its outputs
        internal static string Output(ServerProcess server, int job, int node, string name)
        {
            return Path.Combine(server.Share, "Jobs", job.ToString("x8"), "Pages", JTPRuntimeTests.Node(server, node).NodeID + "_" + name);
        }

        internal static string Damaged(ServerProcess server)
        {
            string bad = Path.Combine(server.Dir, "bad.pdf");
            File.WriteAllText(bad, "%PDF-1.4\n1 0 obj << /Type /Catalog\n%%EOF\n");
            return bad;
        }

        [Fact]
        public void PDFColorWritesEachPDFThroughTheColourEngineAndFailsADamagedOne()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Colour", 1, "", "");
                int node = RipTests.Node(server, job, 54);
                var proc = RunPDFs(server, node, JTPRuntimeTests.MakePDF(server.Dir, "a", 2, null), JTPRuntimeTests.MakePDF(server.Dir, "b", 1, null));

                Assert.Equal(0, proc.ErrorTag);
                foreach (var o in new[] { Tuple.Create("a", 2), Tuple.Create("b", 1) })
                    using (var doc = PdfReader.Open(Output(server, job, node, o.Item1 + "_PDFColor.pdf"), PdfDocumentOpenMode.Import))
                        Assert.Equal(o.Item2, doc.PageCount);
                Assert.True(Said(server, proc.ProcessID, "色彩转换成功"));
                Assert.Equal(2, RipTests.Resources(server, node, ResType.PDFFile).Length);

                proc = RunPDFs(server, node, Damaged(server));
                Assert.Equal(1, proc.ErrorTag);
                Assert.True(Said(server, proc.ProcessID, "bad.pdf 色彩转换失败"));
            }
        }
        [Fact]
        public void PDFInkWritesEachPDFWithTheInkSavingTicketAndRefusesAPlanWithoutName()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Ink", 1, "", "");
                int node = RipTests.Node(server, job, 34);
                var proc = RunPDFs(server, node, JTPRuntimeTests.MakePDF(server.Dir, "a", 2, null), JTPRuntimeTests.MakePDF(server.Dir, "b", 1, null));

                Assert.Equal(0, proc.ErrorTag);
                Assert.True(File.Exists(Output(server, job, node, "a_PDFInk.pdf")) && File.Exists(Output(server, job, node, "b_PDFInk.pdf")));
                Assert.True(Said(server, proc.ProcessID, "节墨处理成功"));

                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//InkSaveParams", "fz_inkSavePlanName", "" } });
                proc = RunPDFs(server, node, JTPRuntimeTests.MakePDF(server.Dir, "c", 1, null));
                Assert.Equal(1, proc.ErrorTag);
                Assert.True(Said(server, proc.ProcessID, "参数错误"));
                Assert.False(File.Exists(Output(server, job, node, "c_PDFInk.pdf")));
            }
        }

        [Fact]
        public void DropResolutionWritesEachPDFAndFailsADamagedOne()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("LowRes", 1, "", "");
                int node = RipTests.Node(server, job, 64);
                var proc = RunPDFs(server, node, JTPRuntimeTests.MakePDF(server.Dir, "a", 2, null), JTPRuntimeTests.MakePDF(server.Dir, "b", 1, null));

                Assert.Equal(0, proc.ErrorTag);
                Assert.True(File.Exists(Output(server, job, node, "a_DropResolution.pdf")) && File.Exists(Output(server, job, node, "b_DropResolution.pdf")));
                Assert.Equal(2, RipTests.Resources(server, node, ResType.PDFFile).Length);

                proc = RunPDFs(server, node, Damaged(server));
                Assert.Equal(1, proc.ErrorTag);
                Assert.True(Said(server, proc.ProcessID, "bad.pdf 降低分辨率失败"));
            }
        }
    }
}
