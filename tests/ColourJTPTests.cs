using System;
using System.IO;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Stock;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Brabetra.Tests
{
    // Commits one-page PDF files to a node in one process as page files (a normaliser's pages), as the
    // client's NodeCommit does
    [Serializable]
    public class CommitPageFiles : IServerService
    {
        public int NodeID;
        public string[] Files;

        public object Process()
        {
            int[] pages = Files.Select(f => DBTrans.Snapshot().AutoSubmit(db =>
            {
                var info = new PageInfoClass();
                info.OpenPDF(f);
                try
                {
                    var page = db.WritePDFPage(ResType.PDF, f, 1, info, 0);
                    db.SubmitChanges();
                    return page.ID;
                }
                finally
                {
                    info.ClosePDF();
                }
            })).ToArray();
            return Beldevo.Brabetra.Process.CommitHelper.Commit(NodeID, pages, new string[0]);
        }
    }

    // Commits the dot files <Page>_<colour>.DOW of one page to a node (their DotFile rows and the page's), as the
    // client's NodeCommit does
    [Serializable]
    public class CommitDots : IServerService
    {
        public int NodeID;
        public string Page;
        public string[] Colors;
        public int Size;

        public object Process()
        {
            int[] ids = DBTrans.Snapshot().AutoSubmit(db =>
            {
                var page = db.LoadOrCreate<DotFilePage>(StockTypes.DotPage, Page);
                page.SetInfo(new DotFilePageInfo { Width = Size, Height = Size, ResX = 72, ResY = 72 });
                var dots = Colors.Select(c => db.LoadOrCreate<DotFile>(ResType.DotFile, DotFile.BuildName(Page + "_" + c + ".DOW", c))).ToList();
                db.SubmitChanges();
                foreach (var dot in dots)
                {
                    dot.SetInfo(new DotFileInfo());
                    dot.DotPage = page;
                }
                db.SubmitChanges();
                return dots.Select(o => o.ID).ToArray();
            });
            return Beldevo.Brabetra.Process.CommitHelper.Commit(NodeID, ids, new string[0]);
        }
    }

    public class InkRow
    {
        public string ResID;
        public double Ink_C, Ink_K, NoInk_C, NoInk_K;
    }

    // The colour, ink, trapping and preflight JTPs: PDF Color 54, PDF Ink 34, DropResolution 64, Trap 18, Preflight 15, ink-saving report 240
    public class ColourJTPTests
    {
        // commits PDF files to a node and waits for the process
        internal static Beldevo.Brabetra.DB.Process RunPDFs(ServerProcess server, int node, params string[] files)
        {
            return Wait(server, (int)server.Server.ProcessService(new CommitPDFs { NodeID = node, Files = files }));
        }

        internal static Beldevo.Brabetra.DB.Process Wait(ServerProcess server, int proc)
        {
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

        // a page of a rectangle in the spot "Spot" (alternate CMYK given), pre-separated (/SeparationInfo) if asked
        internal static string MakeSpotPDF(string dir, string name, double[] cmyk, bool separated, string spot = "Spot")
        {
            string path = Path.Combine(dir, name + ".pdf");
            using (var doc = new PdfDocument())
            {
                var page = doc.AddPage();
                var tint = new PdfDictionary(doc);
                tint.Elements["/FunctionType"] = new PdfInteger(2);
                tint.Elements["/Domain"] = new PdfArray(doc, new PdfReal(0), new PdfReal(1));
                tint.Elements["/C0"] = new PdfArray(doc, new PdfReal(0), new PdfReal(0), new PdfReal(0), new PdfReal(0));
                tint.Elements["/C1"] = new PdfArray(doc, cmyk.Select(o => (PdfItem)new PdfReal(o)).ToArray());
                tint.Elements["/N"] = new PdfReal(1);
                var spaces = new PdfDictionary(doc);
                spaces.Elements["/CS0"] = new PdfArray(doc, new PdfName("/Separation"), new PdfName("/" + spot), new PdfName("/DeviceCMYK"), tint);
                page.Resources.Elements["/ColorSpace"] = spaces;
                page.Contents.AppendContent().CreateStream(System.Text.Encoding.ASCII.GetBytes("/CS0 cs 1 scn 10 10 80 60 re f"));
                if (separated)
                    page.Elements["/SeparationInfo"] = new PdfDictionary(doc);
                doc.Save(path);
            }
            return path;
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

        [Fact]
        public void TrapWritesEachPDFReadBackAsTheNodesOutputAndRefusesAPreSeparatedOne()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Trap", 1, "", "");
                int node = RipTests.Node(server, job, 18), next = RipTests.HeldNext(server, job, node, 49);
                string[] files = { MakeSpotPDF(server.Dir, "a", new[] { 1.0, 0, 0, 0 }, false), JTPRuntimeTests.MakePDF(server.Dir, "b", 1, null) };
                var proc = Wait(server, (int)server.Server.ProcessService(new CommitPageFiles { NodeID = node, Files = files }));

                Assert.Equal(0, proc.ErrorTag);
                Assert.True(File.Exists(Output(server, job, node, "a_Trap.pdf")) && File.Exists(Output(server, job, node, "b_Trap.pdf")));
                Assert.True(Said(server, proc.ProcessID, "专色 Spot: 中性密度 0.622"));
                int[] outputs = RipTests.Resources(server, node, ResType.PageFile);
                Assert.Equal(2, outputs.Length);
                Assert.Equal(outputs.OrderBy(o => o), RipTests.InputOf(server, next).OrderBy(o => o));

                files = new[] { MakeSpotPDF(server.Dir, "sep", new[] { 1.0, 0, 0, 0 }, true) };
                proc = Wait(server, (int)server.Server.ProcessService(new CommitPageFiles { NodeID = node, Files = files }));
                Assert.Equal(1, proc.ErrorTag);
                Assert.True(Said(server, proc.ProcessID, "sep.pdf 是预分色文件，不支持陷印"));
                Assert.Equal(2, RipTests.Resources(server, node, ResType.PageFile).Length);
            }
        }

        [Fact]
        public void PreflightReportsEachPDFAndFailsOnAnErrorYetItsOutputsAreRead()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Preflight", 1, "", "");
                int node = RipTests.Node(server, job, 15);
                // the client's parameters: 051's sections; the rule "PDF version above 1.4" made an error
                var client = server.Connect();
                var param = client.Send<RetJTPParam>(new GetJTPParam { NodeID = node }).Content.Where(o => o.Length > 0).ToList();
                Assert.Equal(new[] { "[BeldevoPreflightParams]", "[Compatibility]", "[PDFVersion]" }, param.Where(o => o.StartsWith("[")).Take(3));
                int rule = param.IndexOf("[PDFVersion]");
                Assert.Equal(new[] { "FZ_Value=Ignore", "FZ_CompareWord=2", "FZ_PDFVersion=1.4" }, param.Skip(rule + 1).Take(3));
                param[rule + 1] = "FZ_Value=Error";
                client.Send<ServerReturn>(new SetJTPParam { NodeID = node, Content = param.ToArray() });
                string[] files = { JTPRuntimeTests.MakePDF(server.Dir, "old", 1, null), JTPRuntimeTests.MakePDF(server.Dir, "new", 1, null) };
                foreach (var o in new[] { Tuple.Create(files[0], 13), Tuple.Create(files[1], 17) })
                    using (var doc = PdfReader.Open(o.Item1, PdfDocumentOpenMode.Modify))
                    {
                        doc.Version = o.Item2;
                        doc.Save(o.Item1);
                    }
                var proc = RunPDFs(server, node, files);

                Assert.Equal(1, proc.ErrorTag);
                Assert.True(Said(server, proc.ProcessID, "_new_Preflight_Report.XML 中有错误"));
                string[] reports = { Output(server, job, node, "old_Preflight_Report.XML"), Output(server, job, node, "new_Preflight_Report.XML") };
                Assert.Equal(new[] { "", "Error" }, reports.Select(o => string.Concat(System.Xml.Linq.XDocument.Load(o).Root
                    .Descendants("PreflightDetail").Select(d => (string)d.Attribute("Action")))));
                using (var db = server.Database())
                {
                    var rows = db.Context.Resources.Where(o => o.Type == ResType.PreflyReport).ToList();
                    Assert.Equal(new[] { 0, 2 }, reports.Select(r => rows.Single(o => o.Name.EndsWith(Path.GetFileName(r))).Status));
                }
                Assert.Equal(2, RipTests.Resources(server, node, ResType.PDFFile).Length);
            }
        }

        [Fact]
        public void InkSaveReportRipsThePageWithoutInkSavingAndWritesTheInkOfBothOrFailsAJobWithoutInkSaving()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("InkSave", 1, "", "");
                int node = RipTests.Node(server, job, 240);
                string page = Path.Combine(server.Dir, "job");
                using (var doc = new PdfDocument())
                {
                    var pdf = doc.AddPage();
                    // 288 pt: no row padding of the 1-bit RIP at 72 dpi nor of its 50 dpi gray
                    pdf.Width = pdf.Height = PdfSharp.Drawing.XUnit.FromPoint(288);
                    pdf.Contents.AppendContent().CreateStream(System.Text.Encoding.ASCII.GetBytes("1 0 0 0 k 0 0 288 288 re f"));
                    doc.Save(page + ".pdf");
                }
                foreach (var dot in new[] { Tuple.Create("Cyan", (byte)128), Tuple.Create("Black", (byte)0) })
                    using (var tiff = BitMiracle.LibTiff.Classic.Tiff.Open(page + "_" + dot.Item1 + ".DOW", "w"))
                    {
                        // 288 x 288 at 72 dpi, 8-bit ink (0 none)
                        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, 288);
                        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, 288);
                        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 8);
                        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 1);
                        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.ROWSPERSTRIP, 288);
                        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.MINISWHITE);
                        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.XRESOLUTION, 72f);
                        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.YRESOLUTION, 72f);
                        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.RESOLUTIONUNIT, BitMiracle.LibTiff.Classic.ResUnit.INCH);
                        for (int y = 0; y < 288; y++)
                            tiff.WriteScanline(Enumerable.Repeat(dot.Item2, 288).ToArray(), y);
                    }
                string sheet = " /HWResolution [72 72] /BitsPerPixel 1 /Sheet << /Pages [ << /FileName (" + page + ".pdf) >> ] >> >>";
                File.WriteAllText(page + "_ticket.txt", "<< /InkSave << /ApplyToSpot false >>" + sheet);
                var commit = new CommitDots { NodeID = node, Page = page, Colors = new[] { "Cyan", "Black" }, Size = 288 };
                var proc = Wait(server, (int)server.Server.ProcessService(commit));

                Assert.Equal(0, proc.ErrorTag);
                using (var db = server.Database())
                {
                    var row = db.Context.ExecuteQuery<InkRow>("SELECT ResID, Ink_C, Ink_K, NoInk_C, NoInk_K FROM InkSaveReport").Single();
                    Assert.Equal(string.Join("|", RipTests.InputOf(server, node).OrderBy(o => o)), row.ResID);
                    Assert.Equal(new[] { 0.502, 0, 1, 0 }, new[] { row.Ink_C, row.Ink_K, row.NoInk_C, row.NoInk_K }.Select(o => Math.Round(o, 3)));
                }

                File.WriteAllText(page + "_ticket.txt", "<<" + sheet);
                proc = Wait(server, (int)server.Server.ProcessService(commit));
                Assert.Equal(1, proc.ErrorTag);
                Assert.True(Said(server, proc.ProcessID, "作业未使用节墨工艺"));
            }
        }
    }
}
