using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.JTP.DotVerify;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;
using Beldevo.Workflow.Process;
using PdfSharp.Pdf;
using Xunit;
using StockPDF = Beldevo.Brabetra.Stock.PDFFile;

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

    // Commits the pages of a PDF file to a node inside the server (the PDF's resource and its pages made
    // as a normaliser's output is), as the client's NodeCommit does
    [Serializable]
    public class CommitPages : IServerService
    {
        public int NodeID;
        public string File;

        public object Process()
        {
            int pdf = StockPDF.CreatePDF(File, 0);
            int[] pages = DBTrans.Snapshot().AutoSubmit(db => ((StockPDF)db.Load(pdf)).Pages.Select(o => o.ID).ToArray());
            return CommitHelper.Commit(NodeID, pages, new string[0]);
        }
    }

    // Sets a node's parameters (its JDF), as the client's parameter dialog does: attributes and children
    // of the elements found by XPath
    [Serializable]
    public class SetNodeParam : IServerService
    {
        public int NodeID;
        public string[] Attributes = new string[0];  // XPath, name, value, ...
        public string[] Children = new string[0];    // XPath, XML, ...

        public object Process()
        {
            DBTrans.Snapshot().AutoSubmit(db =>
            {
                var node = db.LoadNode(NodeID);
                XmlElement jdf = node.Parameter;
                for (int i = 0; i < Attributes.Length; i += 3)
                    ((XmlElement)jdf.SelectSingleNode(Attributes[i])).SetAttribute(Attributes[i + 1], Attributes[i + 2]);
                for (int i = 0; i < Children.Length; i += 2)
                {
                    var fragment = jdf.OwnerDocument.CreateDocumentFragment();
                    fragment.InnerXml = Children[i + 1];
                    jdf.SelectSingleNode(Children[i]).AppendChild(fragment);
                }
                node.Parameter = jdf;
            });
            return 0;
        }
    }

    // The verify codes of a PDF inside the server (InfoFromPDF): page -> the colours of its first code,
    // null where the PDF has none; the count of codes of page 1
    [Serializable]
    public class ReadVerifyCodes : IServerService
    {
        public string PathName;

        public object Process()
        {
            var info = new InfoFromPDF().GenInfo(PathName);
            if (info == null)
                return null;
            return info.GetAllInfos().ToDictionary(o => o.Key, o => o.Value.Count + ":" + string.Join(",", o.Value[1].GetColorMD5s().Keys.OrderBy(c => c)));
        }
    }

    // Sets IEMPFormat.UseEMP inside the server (the dot-file format a dongle's language gives)
    [Serializable]
    public class SetEMPFormat : IServerService
    {
        public bool UseEMP;

        public object Process()
        {
            ExtPoint.Services.Find<IEMPFormat>().UseEMP = UseEMP;
            return 0;
        }
    }

    // The dot files of a process (DotFile rows): path, colour, spot CMYK, screen
    [Serializable]
    public class ReadDotFiles : IServerService
    {
        public int ProcID;

        public object Process()
        {
            return DBTrans.Snapshot().AutoCommit(db => db.LoadByType(ResType.DotFile).Cast<DotFile>()
                .Select(o => new { Dot = o, Info = o.CopyInfo() }).Where(o => o.Info.ProcID == ProcID)
                .Select(o => string.Format("{0}|{1}|{2}|{3} {4} {5}", o.Dot.PathName, o.Dot.Color,
                    o.Info.SpotVal == null ? "" : o.Info.SpotCMYK, o.Info.Screen.ScreeningFamily, o.Info.Screen.Frequency, o.Info.Screen.Angle))
                .ToArray());
        }
    }

    // A node of a type inside the server, held (what flows in stays its input) after a node, as the
    // client's workflow editor links them
    [Serializable]
    public class HeldNode : IServerService
    {
        public int JobID;
        public int Type;
        public int Parent;

        public object Process()
        {
            return DBTrans.Snapshot().AutoSubmit(db =>
            {
                var node = db.CreateNode(Type, "Held");
                node.JobID = JobID;
                node.DBRow.Status |= 1;
                db.SubmitChanges();
                db.Context.NodeChains.InsertOnSubmit(new NodeChain { Parent = Parent, Child = node.ID });
                return node.ID;
            });
        }
    }

    // A PDF file and a dot file (of it) flowing from a node to its next nodes (CommitHelper.FlowNext)
    [Serializable]
    public class FlowPDFAndDot : IServerService
    {
        public int NodeID;
        public string File;

        public object Process()
        {
            int pdf = StockPDF.CreatePDF(File, 0);
            int dot = DBTrans.Snapshot().AutoSubmit(db =>
            {
                var res = db.LoadOrCreate<DotFile>(ResType.DotFile, DotFile.BuildName(File + ".0001.00", "Cyan"));
                db.SubmitChanges();
                return res.ID;
            });
            CommitHelper.FlowNext(NodeID, new[] { pdf, dot }, 50).ToList();
            return new[] { pdf, dot };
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

        internal static int Node(ServerProcess server, int job, byte type)
        {
            return server.Server.JobLock(job).CreateNode(JTPRuntimeTests.JTPOf(server, type));
        }

        internal static int HeldNext(ServerProcess server, int job, int node, int type)
        {
            return (int)server.Server.ProcessService(new HeldNode { JobID = job, Type = type, Parent = node });
        }

        // the resources of a type, of a node (all where node is 0)
        internal static int[] Resources(ServerProcess server, int node, byte type)
        {
            using (var db = server.Database())
                return db.Context.Resources.Where(o => (node == 0 || o.NodeID == node) && o.Type == type).Select(o => o.ID).ToArray();
        }

        internal static int[] InputOf(ServerProcess server, int node)
        {
            using (var db = server.Database())
                return db.Context.NodeResIns.Where(o => o.NodeID == node).Select(o => o.ResID).ToArray();
        }

        // runs the pages of a PDF on a node; the process
        internal static Beldevo.Brabetra.DB.Process Run(ServerProcess server, int node, string pdf)
        {
            int proc = (int)server.Server.ProcessService(new CommitPages { NodeID = node, File = pdf });
            ServerProcess.Until(() => JTPRuntimeTests.Process(server, proc).FinishTag == 1);
            return JTPRuntimeTests.Process(server, proc);
        }

        // the screening parameters the dot files and their rows need
        internal static SetNodeParam ScreenParams(int node)
        {
            return new SetNodeParam
            {
                NodeID = node,
                Attributes = new[] { "FZ_overrideJobDotType", "FZ_overrideJobFreq", "FZ_overrideJobAngle", "FZ_OutputAfterPage" }
                    .SelectMany(o => new[] { ".//ScreeningParams", o, o == "FZ_OutputAfterPage" ? "false" : "true" }).ToArray(),
                Children = new[] { ".//ScreeningParams", "<ScreenSelector Separation=\"\" ScreeningFamily=\"Round\" Frequency=\"150\" Angle=\"45\" FZ_GrayscaleLevel=\"256\" />" },
            };
        }

        [Fact]
        public void ScreeningWritesADotFilePerPageAndColourAndFlowsThemOn()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Screen", 1, "", "");
                int pep = Node(server, job, 163), next = HeldNext(server, job, pep, 165);
                server.Server.ProcessService(ScreenParams(pep));
                string two = MakeTwoPDF(server.Dir);
                var proc = Run(server, pep, two);

                Assert.Equal(0, proc.ErrorTag);
                var dots = (string[])server.Server.ProcessService(new ReadDotFiles { ProcID = proc.ProcessID });
                Assert.Equal(9, dots.Length);
                Assert.All(dots, o => Assert.True(File.Exists(o.Split('|')[0]) && o.Split('|')[0].EndsWith(".fmp") && o.EndsWith("Round 150 45")));
                Assert.Contains(dots, o => o.Contains("|" + Spot + "|0 0.9098039 0.7607843 0|"));
                Assert.Equal(Resources(server, 0, ResType.DotFile).OrderBy(o => o), InputOf(server, next).OrderBy(o => o));

                // the screening JTP with TIFF dot files; a page whose file is gone fails, no dot file for it
                server.Server.ProcessService(new SetEMPFormat { UseEMP = false });
                Assert.Equal(0, (int)server.Server.ProcessService(new ControlJTP { JTPID = JTPRuntimeTests.JTPOf(server, 162), Start = false }));
                Assert.Equal(0, (int)server.Server.ProcessService(new ControlJTP { JTPID = JTPRuntimeTests.JTPOf(server, 162), Start = true }));
                int screen = Node(server, job, 162);
                server.Server.ProcessService(ScreenParams(screen));
                string copy = Path.Combine(server.Dir, "gone.pdf");
                File.Copy(two, copy);
                int commit = (int)server.Server.ProcessService(new CommitPages { NodeID = screen, File = copy });
                File.Delete(copy);
                ServerProcess.Until(() => JTPRuntimeTests.Process(server, commit).FinishTag == 1);
                Assert.Equal(1, JTPRuntimeTests.Process(server, commit).ErrorTag);
                Assert.Empty((string[])server.Server.ProcessService(new ReadDotFiles { ProcID = commit }));

                proc = Run(server, screen, two);
                Assert.Equal(0, proc.ErrorTag);
                dots = (string[])server.Server.ProcessService(new ReadDotFiles { ProcID = proc.ProcessID });
                Assert.Equal(9, dots.Length);
                Assert.All(dots, o => Assert.True(File.Exists(o.Split('|')[0]) && o.Split('|')[0].EndsWith(".tif")));
            }
        }

        [Fact]
        public void VerifyGenWritesTheVerifyPDFWithAnMD5PerColourAndPageItsDotFilesAndFlowsItOn()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Verify", 1, "", "");
                int node = Node(server, job, 45), next = HeldNext(server, job, node, 49);
                server.Server.ProcessService(ScreenParams(node));
                var proc = Run(server, node, MakeTwoPDF(server.Dir));

                Assert.Equal(0, proc.ErrorTag);
                string verify = Path.Combine(server.Share, "Jobs", job.ToString("x8"), "Pages", JTPRuntimeTests.Node(server, node).NodeID + "_two.pdf");
                var codes = (Dictionary<int, string>)server.Server.ProcessService(new ReadVerifyCodes { PathName = verify });
                Assert.Equal("1:Black,Cyan,Magenta,Yellow", codes[1]);
                Assert.Equal("1:Black,Cyan,Magenta,PANTONE 185 C,Yellow", codes[2]);
                Assert.Equal(9, Resources(server, 0, ResType.DotFile).Length);
                int[] pdf = Resources(server, node, ResType.PDFFile);
                Assert.Single(pdf);
                using (var db = server.Database())
                    Assert.Equal(2, db.Context.Resources.Count(o => o.Type == ResType.PagePDF && o.Name.StartsWith(verify)));
                Assert.Equal(pdf, InputOf(server, next));

                // a rerun on the verify PDF without FZ_RegenChecksum keeps its code: no second one
                Assert.Equal(0, Run(server, node, verify).ErrorTag);
                string again = Path.Combine(Path.GetDirectoryName(verify), JTPRuntimeTests.Node(server, node).NodeID + "_" + Path.GetFileName(verify));
                codes = (Dictionary<int, string>)server.Server.ProcessService(new ReadVerifyCodes { PathName = again });
                Assert.Equal(new[] { "1", "1" }, codes.Values.Select(o => o.Split(':')[0]));
            }
        }

        [Fact]
        public void DoVerifyMatchesTheCodesOfAVerifyPDFAndFailsAPDFWithout()
        {
            // both nodes on their parameter files' defaults, as the client makes them
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Verify", 1, "", "");
                int gen = Node(server, job, 45), check = Node(server, job, 46);
                string two = MakeTwoPDF(server.Dir);
                Assert.Equal(0, Run(server, gen, two).ErrorTag);
                string verify = Path.Combine(server.Share, "Jobs", job.ToString("x8"), "Pages", JTPRuntimeTests.Node(server, gen).NodeID + "_two.pdf");

                var proc = Run(server, check, verify);
                Assert.Equal(0, proc.ErrorTag);
                lock (server.Output)
                {
                    var matched = server.Output.Where(o => o.Contains("proc " + proc.ProcessID) && o.Contains("校验码一致")).ToList();
                    Assert.Equal(2, matched.Count);
                }
                string dots = Path.Combine(server.Share, "Dots", JTPRuntimeTests.JTPOf(server, 46).ToString("x4"));
                Assert.Empty(Directory.GetFiles(dots, "*", SearchOption.AllDirectories));

                // a PDF without codes: none to verify, the operation fails
                proc = Run(server, check, two);
                Assert.Equal(1, proc.ErrorTag);
                lock (server.Output)
                    Assert.Contains(server.Output, o => o.Contains("proc " + proc.ProcessID) && o.Contains("文件没有校验码"));
            }
        }

        [Fact]
        public void FilterVerifyOutputLetsIntoAVerifyNodeOnlyPDFsAndIntoADotNodeOnlyDotFiles()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Flow", 1, "", "");
                int node = Node(server, job, 49), verify = Node(server, job, 45), dots = HeldNext(server, job, node, 165);
                using (var db = server.Database())
                {
                    db.Context.NodeChains.InsertOnSubmit(new NodeChain { Parent = node, Child = verify });
                    db.Context.Nodes.Single(o => o.ID == verify).Status |= 1;
                    db.SubmitChanges();
                }
                var res = (int[])server.Server.ProcessService(new FlowPDFAndDot { NodeID = node, File = MakeTwoPDF(server.Dir) });

                // the PDF (as its pages) and not the dot file; the dot file alone
                using (var db = server.Database())
                    Assert.Equal(db.Context.Resources.Where(o => o.Type == ResType.PagePDF).Select(o => o.ID).OrderBy(o => o), InputOf(server, verify).OrderBy(o => o));
                Assert.Equal(new[] { res[1] }, InputOf(server, dots));
            }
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
