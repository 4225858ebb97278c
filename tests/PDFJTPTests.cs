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

    // Commits resources to a node, as the client's NodeCommit does
    [Serializable]
    public class CommitRes : IServerService
    {
        public int NodeID;
        public int[] Res;

        public object Process()
        {
            return Beldevo.Brabetra.Process.CommitHelper.Commit(NodeID, Res, new string[0]);
        }
    }

    // The labels (title:page) of a node's page files
    [Serializable]
    public class ReadLabels : IServerService
    {
        public int NodeID;

        public object Process()
        {
            return DBTrans.Snapshot().AutoCommit(db => db.LoadByType(ResType.PageFile).Cast<PageFile>()
                .Where(o => o.DBRow.NodeID == NodeID).Select(o => o.Label.Title + ":" + o.Label.OrgPageNo).ToArray());
        }
    }

    // The PDF JTPs: MergePDF 42, PDFTools 19, PDFModify 22, Pdf2Eps 43, DoubleBurn 20, imposition 9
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

        // the preview of a one-page PDF (its _Pre.jpg, PNG data as 060 writes previews: sharp edges): w x h pixels,
        // a black box in the middle
        internal static string MakePreview(string pdf, int w, int h)
        {
            string jpg = Path.ChangeExtension(pdf, null) + "_Pre.jpg";
            using (var bmp = new System.Drawing.Bitmap(w, h))
            {
                using (var g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.Clear(System.Drawing.Color.White);
                    g.FillRectangle(System.Drawing.Brushes.Black, w / 4, h / 4, w / 2, h / 2);
                }
                using (var file = File.Create(jpg))
                    bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            return jpg;
        }

        internal static System.Drawing.Size JpgSize(string jpg)
        {
            using (var file = File.OpenRead(jpg))
            using (var image = System.Drawing.Image.FromStream(file))
                return image.Size;
        }

        internal static string Content(string pdf)
        {
            using (var doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
                return string.Join("\n", doc.Pages[0].Contents.Elements.Select(o => System.Text.Encoding.ASCII.GetString(((PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)o).Value).Stream.UnfilteredValue)));
        }

        [Fact]
        public void PDFToolsScalesRenamesGraysAndConvertsSpotsAndFailsAnUnknownZoom()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Tools", 1, "", "");
                int node = RipTests.Node(server, job, 19);
                string spot = ColourJTPTests.MakeSpotPDF(server.Dir, "spot", new[] { 0.0, 1, 0, 0 }, false, "PANTONE 185 CV");
                string plain = JTPRuntimeTests.MakePDF(server.Dir, "plain", 1, null);
                MakePreview(spot, 120, 170);
                MakePreview(plain, 120, 170);
                Func<string[], Beldevo.Brabetra.DB.Process> run = attributes =>
                {
                    server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = attributes.SelectMany(o => new[] { ".//PDFToolsParams" }.Concat(o.Split('='))).ToArray() });
                    return JTPRuntimeTests.Process(server, (int)server.Server.ProcessService(new CommitPageFiles { NodeID = node, Files = new[] { spot, plain } }));
                };

                // half size: the pages and their previews
                var proc = ColourJTPTests.Wait(server, run(new[] { "FZ_ZoomMode=1", "FZ_Scale=50" }).ProcessID);
                Assert.Equal(0, proc.ErrorTag);
                string output = ColourJTPTests.Output(server, job, node, "plain_PDFTools.pdf");
                using (var doc = PdfReader.Open(output, PdfDocumentOpenMode.Import))
                    Assert.Equal(595 / 2.0, doc.Pages[0].MediaBox.Width, 1);
                Assert.Equal(new System.Drawing.Size(60, 85), JpgSize(Path.ChangeExtension(output, null) + "_Pre.jpg"));

                // the Pantone names with their suffix, in gray
                proc = ColourJTPTests.Wait(server, run(new[] { "FZ_ZoomMode=0", "FZ_SpotType=3", "FZ_SpotPostfix=true", "FZ_Suffix=C", "FZ_Gray=true" }).ProcessID);
                Assert.Equal(0, proc.ErrorTag);
                string named = File.ReadAllText(ColourJTPTests.Output(server, job, node, "spot_PDFTools.pdf"), System.Text.Encoding.GetEncoding(28591));
                Assert.Contains("/PANTONE#20185#20C", named);
                Assert.DoesNotContain(" rg", Content(output));
                Assert.Contains(" g", Content(output));

                // the colour engine only for the file with spots
                proc = ColourJTPTests.Wait(server, run(new[] { "FZ_SpotType=1", "FZ_Gray=false" }).ProcessID);
                Assert.Equal(0, proc.ErrorTag);
                Assert.True(ColourJTPTests.Said(server, proc.ProcessID, "spot.pdf 专色转换成功"));
                Assert.False(ColourJTPTests.Said(server, proc.ProcessID, "plain.pdf 专色转换成功"));

                proc = ColourJTPTests.Wait(server, run(new[] { "FZ_ZoomMode=5", "FZ_SpotType=0" }).ProcessID);
                Assert.Equal(1, proc.ErrorTag);
                Assert.True(ColourJTPTests.Said(server, proc.ProcessID, "PDF文件已损坏或无法打开"));
            }
        }

        internal static double[] CropBox(string pdf)
        {
            using (var doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
            {
                var box = doc.Pages[0].CropBox;
                return new[] { box.X1, box.Y1, box.X2, box.Y2 };
            }
        }

        [Fact]
        public void PDFModifyAddsBleedOrTrimsToTheContentAndRefusesAMarginOver1000mm()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Modify", 1, "", "");
                int node = RipTests.Node(server, job, 22);
                string a = JTPRuntimeTests.MakePDF(server.Dir, "a", 1, null), r = JTPRuntimeTests.MakePDF(server.Dir, "r", 1, null);
                using (var doc = PdfReader.Open(r, PdfDocumentOpenMode.Modify))
                {
                    doc.Pages[0].Elements.SetInteger("/Rotate", 90);
                    doc.Save(r);
                }
                MakePreview(a, 595, 842);
                MakePreview(r, 842, 595);
                Func<string, string, Beldevo.Brabetra.DB.Process> run = (attributes, file) =>
                {
                    server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = attributes.Split(' ').SelectMany(o => new[] { ".//MarginRealmParams" }.Concat(o.Split('='))).Select(o => o.Replace(',', ' ')).ToArray() });
                    return ColourJTPTests.Wait(server, (int)server.Server.ProcessService(new CommitPageFiles { NodeID = node, Files = file.Split(' ') }));
                };

                // 3 mm bleed at the top: at the left of the page turned by 90 degrees; the preview padded
                Assert.Equal(0, run("FZ_Bleed=3,0,0,0", a + " " + r).ErrorTag);
                string outA = ColourJTPTests.Output(server, job, node, "a_PDFModify.pdf");
                Assert.Equal(new[] { 0, 0, 595, 850.5 }, CropBox(outA).Select(o => Math.Round(o, 1)));
                Assert.Equal(new[] { -8.5, 0, 595, 842 }, CropBox(ColourJTPTests.Output(server, job, node, "r_PDFModify.pdf")).Select(o => Math.Round(o, 1)));
                Assert.Equal(new System.Drawing.Size(595, 851), JpgSize(Path.ChangeExtension(outA, null) + "_Pre.jpg"));

                // trimmed to the preview's content (148..445 x 211..632) and 2 mm white
                Assert.Equal(0, run("FZ_Mode=Margin FZ_Margin=2,2,2,2", a).ErrorTag);
                var expected = new[] { 148 - 5.67, 211 - 5.67, 445 + 5.67, 632 + 5.67 };
                Assert.All(CropBox(outA).Zip(expected, (x, y) => Math.Abs(x - y)), o => Assert.True(o < 0.1));

                string c = JTPRuntimeTests.MakePDF(server.Dir, "c", 1, null);
                MakePreview(c, 595, 842);
                var proc = run("FZ_Margin=1001,0,0,0", c);
                Assert.Equal(1, proc.ErrorTag);
                Assert.True(ColourJTPTests.Said(server, proc.ProcessID, "页边距或出血超出范围"));
                Assert.False(File.Exists(ColourJTPTests.Output(server, job, node, "c_PDFModify.pdf")));
            }
        }

        [Fact]
        public void Pdf2EpsWritesAnEpsPerPDFIntoEachOutputFolderAndRefusesAPDFWithoutPreview()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Eps", 1, "", "");
                int node = RipTests.Node(server, job, 43);
                string[] dirs = { Path.Combine(server.Dir, "x"), Path.Combine(server.Dir, "y") };
                server.Server.ProcessService(new SetNodeParam
                {
                    NodeID = node,
                    Attributes = new[] { ".//EPSRealmParams", "FZ_OutputPathEnable", "true", ".//EPSRealmParams", "FZ_OutputPath", string.Join("|", dirs) },
                });
                string a = JTPRuntimeTests.MakePDF(server.Dir, "a", 1, null), b = JTPRuntimeTests.MakePDF(server.Dir, "b", 1, null);
                MakePreview(a, 60, 84);
                MakePreview(b, 60, 84);
                Func<string, Beldevo.Brabetra.DB.Process> run = files =>
                    ColourJTPTests.Wait(server, (int)server.Server.ProcessService(new CommitPageFiles { NodeID = node, Files = files.Split(' ') }));

                Assert.Equal(0, run(a + " " + b).ErrorTag);
                foreach (string dir in dirs)
                {
                    Assert.Equal(new[] { "out.eps", "out_0001.eps" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(o => o));
                    Assert.Contains("%%BoundingBox: 0 0 595 842", File.ReadAllText(Path.Combine(dir, "out.eps")));
                }

                var proc = run(JTPRuntimeTests.MakePDF(server.Dir, "c", 1, null));
                Assert.Equal(1, proc.ErrorTag);
                Assert.True(ColourJTPTests.Said(server, proc.ProcessID, "c_Pre.jpg 预览图不存在"));

                string sep = ColourJTPTests.MakeSpotPDF(server.Dir, "sep", new[] { 1.0, 0, 0, 0 }, true);
                MakePreview(sep, 60, 84);
                proc = run(sep);
                Assert.Equal(0, proc.ErrorTag);
                Assert.True(ColourJTPTests.Said(server, proc.ProcessID, "] 1: 预分色文件不输出EPS"));
                Assert.Equal(2, Directory.GetFiles(dirs[0]).Length);
            }
        }

        [Fact]
        public void DoubleBurnSubmitsThePairsAndBurnsEachOntoOnePageAndRefusesAnUnknownMode()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Burn", 1, "", "");
                int node = RipTests.Node(server, job, 20);
                string[] files = Enumerable.Range(1, 4).Select(i => JTPRuntimeTests.MakePDF(server.Dir, "t" + i, 1, null)).ToArray();
                int first = (int)server.Server.ProcessService(new CommitPageFiles { NodeID = node, Files = files });
                foreach (int proc in new[] { first, first + 1 })
                    Assert.Equal(0, ColourJTPTests.Wait(server, proc).ErrorTag);

                foreach (string pair in new[] { "t1_t2", "t3_t4" })
                    using (var doc = PdfReader.Open(ColourJTPTests.Output(server, job, node, pair + ".pdf"), PdfDocumentOpenMode.Import))
                    {
                        Assert.Equal(1, doc.PageCount);
                        Assert.Equal(2, doc.Pages[0].Resources.Elements.GetDictionary("/XObject").Elements.Count);
                    }
                Assert.Equal(new[] { "t1_t2.pdf:1", "t3_t4.pdf:1" }, ((string[])server.Server.ProcessService(new ReadLabels { NodeID = node })).OrderBy(o => o));

                // by the marks: the content before the ad, one process for the pair
                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//ManualRule", "ManualSubmitMode", "UseAutoRule" } });
                string ad = JTPRuntimeTests.MakePDF(server.Dir, "x_AD", 1, null), content = JTPRuntimeTests.MakePDF(server.Dir, "x_CT", 1, null);
                int auto = (int)server.Server.ProcessService(new CommitPageFiles { NodeID = node, Files = new[] { ad, content } });
                Assert.Equal(0, ColourJTPTests.Wait(server, auto).ErrorTag);
                var jdf = System.Xml.Linq.XDocument.Load(Path.Combine(server.Share, "Jobs", auto.ToString("x8") + ".jdf"));
                Assert.Equal(new[] { content, ad }, jdf.Descendants("FileSpec").Select(o => (string)o.Attribute("FileName")));
                Assert.True(File.Exists(ColourJTPTests.Output(server, job, node, "x_CT.pdf")));

                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//ManualRule", "ManualSubmitMode", "Bogus" } });
                Assert.Throws<NotSupportedException>(() => server.Server.ProcessService(new CommitPageFiles { NodeID = node, Files = files }));
                using (var db = server.Database())
                    Assert.Equal(3, db.Context.Processes.Count());
            }
        }

        [Fact]
        public void ImposeLaysThePagesOnSheetsReadBackAsSurfacesWhoseMergeBillingRefusesAndBookletImposes()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Impose", 1, "", "");
                int node = RipTests.Node(server, job, 9);
                string template = Path.Combine(server.Dir, "tpl.pdf");
                using (var doc = new PdfDocument())
                {
                    var sheet = doc.AddPage();
                    sheet.Width = PdfSharp.Drawing.XUnit.FromPoint(1190);
                    sheet.Height = PdfSharp.Drawing.XUnit.FromPoint(842);
                    doc.Save(template);
                }
                server.Server.ProcessService(new SetNodeParam { NodeID = node, Children = new[] { ".//FZ_TemplateList", "<FileSpec FileName=\"" + template + "\" />" } });
                string[] pages = Enumerable.Range(1, 4).Select(i => JTPRuntimeTests.MakePDF(server.Dir, "p" + i, 1, null)).ToArray();
                var proc = ColourJTPTests.Wait(server, (int)server.Server.ProcessService(new CommitPageFiles { NodeID = node, Files = pages }));

                Assert.Equal(0, proc.ErrorTag);
                int[] surfaces = RipTests.Resources(server, node, ResType.Sheet);
                Assert.Equal(2, surfaces.Length);

                // the surfaces merged, each to be billed: the dongle refuses, no output
                int merge = RipTests.Node(server, job, 42);
                server.Server.ProcessService(new SetNodeParam { NodeID = merge, Attributes = new[] { ".//SeparationControlParams", "FZ_MergeRule", "ssheet" } });
                int id = (int)server.Server.ProcessService(new CommitRes { NodeID = merge, Res = surfaces });
                proc = ColourJTPTests.Wait(server, id);
                Assert.Equal(1, proc.ErrorTag);
                Assert.True(ColourJTPTests.Said(server, id, "加密狗校验失败，不能合并"));
                Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(ColourJTPTests.Output(server, job, merge, "")), "*_Merge*.pdf"));

                // booklet: 4 pages on the front and back of one sheet, 4|1 and 2|3; no pages, no sheet
                string jdf = Path.Combine(server.Dir, "booklet.jdf");
                File.WriteAllText(jdf, "<JDF><ResourcePool><RunList ID=\"in_Page\">" + string.Concat(pages.Select(o =>
                    "<Run><RunSeparation><LayoutElement><FileSpec FileName=\"" + o + "\" /></LayoutElement></RunSeparation></Run>")) +
                    "</RunList></ResourcePool><JDF><ResourceLinkPool /></JDF></JDF>");
                var booklet = new SimpleJTP.ImposeCOM.BookletImposeCom();
                Assert.True(booklet.Initial(Environment.MachineName));
                Assert.Equal(0, booklet.Process(jdf, server.Dir, "", job, 7, node, 1190, 842));
                using (var doc = PdfReader.Open(Path.Combine(server.Dir, "7_Booklet.pdf"), PdfDocumentOpenMode.Import))
                    Assert.Equal(new[] { 1190.0, 842, 1190, 842 }, doc.Pages.Cast<PdfPage>().SelectMany(o => new[] { o.Width.Point, o.Height.Point }));
                var layout = System.Xml.Linq.XDocument.Load(jdf).Descendants("Surface")
                    .Select(o => (string)o.Attribute("Side") + string.Concat(o.Elements("ContentObject").Select(c => (string)c.Attribute("Ord"))));
                Assert.Equal(new[] { "Front30", "Back12" }, layout);

                File.WriteAllText(jdf, "<JDF><ResourcePool><RunList ID=\"in_Page\" /></ResourcePool><JDF><ResourceLinkPool /></JDF></JDF>");
                Assert.Equal(1, booklet.Process(jdf, server.Dir, "", job, 8, node, 1190, 842));
                Assert.False(File.Exists(Path.Combine(server.Dir, "8_Booklet.pdf")));
            }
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
