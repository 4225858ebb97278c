using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.JTP.Norm;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;
using Beldevo.Interop;
using Beldevo.PDF.Creator;
using Beldevo.Utils;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Divide;
using Beldevo.Workflow.Process.Normalizer;
using Beldevo.Workflow.Resource;
using Beldevo.PDF;
using Xunit;

namespace Brabetra.Tests
{
    // Commits files to a node inside the server as sources (SrcFile), as a hot folder does
    [Serializable]
    public class CommitSources : IServerService
    {
        public int NodeID;
        public string[] Files;

        public object Process()
        {
            var ids = Files.Select(f => DBTrans.Snapshot().AutoSubmit(db =>
            {
                var src = db.LoadOrCreate<SrcFile>((int)ResTypes.SrcFile, f);
                db.SubmitChanges();
                return src.ID;
            })).ToArray();
            return CommitHelper.Commit(NodeID, ids, new string[0]);
        }
    }

    // Joins the normaliser's protocol (INormProtocol, 050) to an operation of a process inside the server, as the
    // Norm JTP does, hands it pages made already (source, page PDF, page number, whether the PDF holds more
    // pages) and completes it with a code
    [Serializable]
    public class NormPages : IServerService
    {
        public int JobID, ProcID, NodeNo, JTPID, Code;
        public string[][] Pages;

        public object Process()
        {
            var oper = new COORDINATORLib.OperClass((uint)JobID, (uint)ProcID, (uint)NodeNo, (uint)JTPID);
            var norm = ExtPoint.Services.Find<INormProtocol>().Create();
            norm.Init(oper, null);
            var info = new DoPageInfoClass();
            for (int i = 0; i < Pages.Length; i++)
            {
                info.Open(Pages[i][1]);
                int no = int.Parse(Pages[i][2]);
                norm.PageReady(i, new PDFPage(Pages[i][0], Pages[i][1], no, no, Pages[i][3] == "more" ? PageFileType.kImposition : PageFileType.kFlat, info.GetPageInfo(no)));
                info.Close();
            }
            norm.Complete(Code);
            return 0;
        }
    }

    // Puts the normaliser's work behind its licence check into the Norm JTP running in the server: an input
    // wrapper before the JTP's own begins each PDF and PostScript source at the step after PreNormByType (which
    // refuses here), as a licensed server goes on; the rest is the JTP's own
    [Serializable]
    public class BehindTheLicence : IServerService
    {
        public int JTPID;

        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        internal static object Call(object obj, string method, params object[] args)
        {
            return obj.GetType().GetMethod(method, Private).Invoke(obj, args);
        }

        // the JTP the coordinator runs
        internal static object Running(int jtpID)
        {
            var jtps = (IDictionary)typeof(COORDINATORLib.Coordinator).GetField("_jtps", Private).GetValue(COORDINATORLib.Coordinator.Instance);
            return jtps[(uint)jtpID];
        }

        public object Process()
        {
            var slave = (IProcessHost)typeof(NormJTP).GetField("_slave", Private).GetValue(Running(JTPID));
            WrapInput.Find(slave).Add(new AfterCheckWrap(), -1);
            return 0;
        }

        [Serializable]
        class AfterCheckWrap : IWrapInput
        {
            public bool Acceptable(Type inputType)
            {
                return false;
            }

            public bool Wrap(object input, IEnqueue call)
            {
                var item = (IWorkItem)input;
                var doc = item.Origin as IDocItem;
                var pdl = doc == null ? null : doc.ItemData as PdlFile;
                if (pdl == null)
                    return false;
                var build = new ChaosBuilder(new UnitedDocBuilder(null));
                item.Input = pdl.PathName.EndsWith(".pdf") ? (INormConsumer)new PDFAfterCheck(new NormPDF(build)) : new PSAfterCheck(new NormPDL(build));
                call.Enqueue(item);
                return true;
            }
        }

        // NormPDF's consumption with the rest of PDFOper.Cryptor after its check (the opener registers the decrypters)
        [Serializable]
        class PDFAfterCheck : INormConsumer
        {
            private readonly NormPDF _pdf;

            public PDFAfterCheck(NormPDF pdf)
            {
                _pdf = pdf;
            }

            class Proc : PDFProc
            {
                public Proc(NormPDF norm, INIFileAccessor ini) : base(norm, ini)
                {
                }

                public int Next(string file)
                {
                    m_EmbedFont = m_NormPDF.m_NormHold.EmbedFont;
                    m_PDFMerge = m_NormPDF.m_NormHold.ComHost.HostCOM<PDFMergingClass>();
                    m_PageInfo = ExtPoint.Services.Find<IPDFOpen>().Open(m_NormPDF.m_NormHold.ComHost, file);
                    return PDFNextprocess();
                }
            }

            public bool Consume(IResHold res, NormHold norm, IWorkItem item)
            {
                if (!_pdf.PreNorm(norm, item))
                    return false;
                var args = new object[] { item, null };
                Call(_pdf, "GenParam", args);
                _pdf._Param().OperNorm.PreProcess(item);
                Call(_pdf, "Load", norm.ComHost);
                _pdf.m_NormHold = norm;
                _pdf.PostNorm(norm, item, new Proc(_pdf, (INIFileAccessor)args[1]).Next(((PdlFile)item.Origin).PathName));
                res.Release();
                return true;
            }

            public bool PreNorm(NormHold norm, IWorkItem item) { return _pdf.PreNorm(norm, item); }
            public void FillParam(NormHold norm, IWorkItem item, out NormItem param) { _pdf.FillParam(norm, item, out param); }
            public void PostNorm(NormHold norm, IWorkItem item, int result) { _pdf.PostNorm(norm, item, result); }
            public void Broken(NormHold norm, IWorkItem item, Exception e) { _pdf.Broken(norm, item, e); }
        }

        // NormPDL's consumption up to its check: the normalising (Normalizing.Run) goes on with the PDF Creator
        [Serializable]
        class PSAfterCheck : INormConsumer
        {
            private readonly NormPDL _ps;

            public PSAfterCheck(NormPDL ps)
            {
                _ps = ps;
            }

            public bool Consume(IResHold res, NormHold norm, IWorkItem item)
            {
                var param = (NormParam)((IExecItem)((IDividedWorkItem)item).Ancestor()).Step.Parameter;
                typeof(NormPDL).GetField("_param", Private).SetValue(_ps, param);
                _ps.m_ini = new INIFileAccessor(param.Ticket);
                Call(_ps, "Load", norm.ComHost);
                _ps.m_NormHold = norm;
                _ps.m_PDFMerge = norm.ComHost.HostCOM<PDFMergingClass>();
                return false;
            }

            public bool PreNorm(NormHold norm, IWorkItem item) { return _ps.PreNorm(norm, item); }
            public void FillParam(NormHold norm, IWorkItem item, out NormItem param) { _ps.FillParam(norm, item, out param); }
            public void PostNorm(NormHold norm, IWorkItem item, int result) { _ps.PostNorm(norm, item, result); }
            public void Broken(NormHold norm, IWorkItem item, Exception e) { _ps.Broken(norm, item, e); }
        }
    }

    // Keeps the fonts named as found missing (through the coordinator's IFontEvent), keeps at most maxNum
    // (LackFontSetup) and completes an operation's protocol through 021's LimitAbsentFont; the fonts kept
    [Serializable]
    public class LimitLackFonts : IServerService
    {
        public string Fonts;
        public int MaxNum;

        class Next : IOperNorm
        {
            public int Code = -1;
            public void Init(IOper oper, IProcessHost host) { }
            public void PageGen(int inx, IDocItem page) { }
            public void PageReady(int inx, IDocItem page) { }
            public void Complete(int code) { Code = code; }
            public void PostPreviewGen(IDocItem page, string jpgPath) { }
            public void PreProcess(IWorkItem item) { }
            public object WrapBmpGen(IDocItem page, IComHost host, object bmpGen) { return bmpGen; }
        }

        public object Process()
        {
            uint result;
            ((IFontEvent)COORDINATORLib.Coordinator.Instance).AddLackFont(Fonts, out result);
            var db = Beldevo.Brabetra.DBSvc.AccessDB.CreateInstance();
            db.Execute("UPDATE LackFontSetup SET MaxNum = " + MaxNum);
            var next = new Next();
            new OperLimitAbsentFont { Next = next, Oper = new COORDINATORLib.OperClass(0, 0, 0, 0) }.Complete(2);
            var kept = db.CreateTable("Fonts", "SELECT LackFontName FROM LackFonts ORDER BY LackFont").Rows.Cast<System.Data.DataRow>();
            return next.Code + ":" + string.Join(",", kept.Select(o => o[0].ToString().Trim()));
        }
    }

    // The normalisers a running Norm JTP has loaded (INormInfo)
    [Serializable]
    public class NormStatus : IServerService
    {
        public int JTPID;

        public object Process()
        {
            return ((INormInfo)BehindTheLicence.Running(JTPID)).NormStatus();
        }
    }

    public class NormTests
    {
        // page no of a PDF as a PDF of its own
        internal static string PagePDF(string pdf, int no, string path)
        {
            using (var src = PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
            using (var doc = new PdfSharp.Pdf.PdfDocument())
            {
                doc.AddPage(src.Pages[no - 1]);
                doc.Save(path);
            }
            return path;
        }

        // a PostScript file of the pages given (points)
        internal static string MakePS(string dir, string name, params int[][] sizes)
        {
            string path = Path.Combine(dir, name + ".ps");
            File.WriteAllLines(path, new[] { "%!PS-Adobe-3.0", "%%Pages: " + sizes.Length }
                .Concat(sizes.SelectMany((s, i) => new[] { "%%Page: " + (i + 1) + " " + (i + 1), "%%BoundingBox: 0 0 " + s[0] + " " + s[1], "showpage" }))
                .Concat(new[] { "%%EOF" }));
            return path;
        }

        // the normaliser's registry settings (Normalizer Center) in the server's registry
        internal static Action<string> NormCount(int count)
        {
            return dir =>
            {
                string key = Path.Combine(dir, "registry", "LocalMachine", "software", "beldevo", "brabetra", "normalizer center", "normalizer");
                Directory.CreateDirectory(key);
                File.WriteAllText(Path.Combine(key, "values.xml"), "<values>\n<value name=\"Count\"\ntype=\"int\">" + count + "</value>\n</values>\n");
            };
        }

        internal static bool Said(ServerProcess server, int proc, string text)
        {
            lock (server.Output)
                return server.Output.Any(o => o.Contains("proc " + proc + " ") && o.Contains(text));
        }

        [Fact]
        public void TheNormJTPConnectsWithItsNormalisersAndRefusesToWithoutAny()
        {
            using (var server = new ServerProcess(NormCount(2)))
            {
                int jtp = JTPRuntimeTests.JTPOf(server, 100);
                Assert.Equal(2, (int)server.Server.ProcessService(new NormStatus { JTPID = jtp }));
                Assert.Equal(0, (int)server.Server.ProcessService(new ControlJTP { JTPID = jtp, Start = false }));
                Assert.Equal(0, (int)server.Server.ProcessService(new ControlJTP { JTPID = jtp, Start = true }));
            }
            using (var server = new ServerProcess(NormCount(0)))
            {
                int jtp = JTPRuntimeTests.JTPOf(server, 100);
                lock (server.Output)
                    Assert.Contains(server.Output, o => o.StartsWith("JTP " + jtp + " (100): ") && o.Contains("External component"));
                Assert.NotEqual(0, (int)server.Server.ProcessService(new ControlJTP { JTPID = jtp, Start = true }));
            }
        }

        [Fact]
        public void EachInputStopsAtItsPermissionCheckOrBeforeAndTheOperationFails()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Norm", 1, "", "");
                int node = RipTests.Node(server, job, 100), next = RipTests.HeldNext(server, job, node, 100);
                string pdf = RipTests.MakeTwoPDF(server.Dir), ps = MakePS(server.Dir, "two", new[] { 200, 150 }, new[] { 200, 150 });
                string gone = JTPRuntimeTests.MakePDF(server.Dir, "gone", 1, null), damaged = Path.Combine(server.Dir, "damaged.pdf");
                File.WriteAllText(damaged, "%PDF-1.4 not a PDF");

                int proc = (int)server.Server.ProcessService(new CommitSources { NodeID = node, Files = new[] { pdf, ps, gone, damaged } });
                File.Delete(gone);
                ServerProcess.Until(() => JTPRuntimeTests.Process(server, proc).FinishTag == 1);

                Assert.Equal(COORDINATORLib.OperStatus.Failed, JTPRuntimeTests.Oper(server, proc).Status);
                Assert.True(Said(server, proc, "没有规范化 PDF 文件的权限") && Said(server, proc, "没有规范化 PS/PDL 文件的权限"));
                Assert.True(Said(server, proc, "文件不存在或解压失败") && Said(server, proc, "PDF 文件已损坏"));
                lock (server.Output)
                    Assert.Equal(1, server.Output.Count(o => o.Contains("proc " + proc + " ") && o.Contains("没有规范化 PDF")));
                var jdf = new XmlDocument();
                jdf.Load(Path.Combine(server.Share, "Jobs", string.Format("{0:x8}.jdf", proc)));
                Assert.Equal("available", ((XmlElement)jdf.SelectSingleNode("//RunList[@ID='out_Page']")).GetAttribute("Status"));
                Assert.Empty(RipTests.InputOf(server, next));
            }
        }

        [Fact]
        public void APDSIsUnzippedToTheJobsPagesRefusedThereAndRemovedADamagedOneFails()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Norm", 1, "", "");
                int node = RipTests.Node(server, job, 100);
                string two = RipTests.MakeTwoPDF(server.Dir);
                Assert.Equal(0, new FileZip.Zip().ExecCompress(two, two, ""));
                string damaged = Path.Combine(server.Dir, "damaged.pds");
                File.WriteAllText(damaged, "not a package");

                int proc = (int)server.Server.ProcessService(new CommitSources { NodeID = node, Files = new[] { Path.ChangeExtension(two, ".pds"), damaged } });
                ServerProcess.Until(() => JTPRuntimeTests.Process(server, proc).FinishTag == 1);

                string name = JTPRuntimeTests.Node(server, node).NodeID + "_two_pds_p0001.pdf";
                Assert.True(Said(server, proc, "解压成功: ") && Said(server, proc, name) && Said(server, proc, "没有规范化 PDF 文件的权限"));
                Assert.False(File.Exists(Path.Combine(server.Share, "Jobs", job.ToString("x8"), "Pages", name)));
                Assert.True(Said(server, proc, "规范化内部错误") && Said(server, proc, "规范化失败: " + damaged));
                Assert.Equal(COORDINATORLib.OperStatus.Failed, JTPRuntimeTests.Oper(server, proc).Status);
            }
        }

        [Fact]
        public void PageInfoOpensAPlainPDFThroughTheNormalisersOpenerAndRefusesAUserPasswordOne()
        {
            Assert.True(StockTests._server.Value);
            string dir = Path.Combine(Path.GetTempPath(), "norm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string locked = Path.Combine(dir, "locked.pdf");
            using (var doc = new PdfSharp.Pdf.PdfDocument())
            {
                doc.AddPage();
                doc.SecuritySettings.UserPassword = "user";
                doc.SecuritySettings.OwnerPassword = "owner";
                doc.Save(locked);
            }

            var info = new PageInfoClass();
            info.OpenPDF(JTPRuntimeTests.MakePDF(dir, "plain", 3, null));
            Assert.Equal(3, info.GetPageCount());
            info.ClosePDF();
            Assert.Throws<NotSupportedException>(() => new PageInfoClass().OpenPDF(locked));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TheProtocolWritesThePagesOfAnOperationAsResourcesAndFlowsThemOnButRefusesASpotWhereItIsChecked()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Norm", 1, "", "");
                int node = RipTests.Node(server, job, 100), next = RipTests.HeldNext(server, job, node, 100), jtp = JTPRuntimeTests.JTPOf(server, 100);
                Assert.Equal(0, (int)server.Server.ProcessService(new ControlJTP { JTPID = jtp, Start = false }));
                string two = RipTests.MakeTwoPDF(server.Dir), one = JTPRuntimeTests.MakePDF(server.Dir, "one", 1, null);
                int proc = (int)server.Server.ProcessService(new CommitSources { NodeID = node, Files = new[] { one, two } });
                int no = JTPRuntimeTests.Node(server, node).NodeID;
                string page = PagePDF(one, 1, Path.Combine(server.Dir, "one_p0001.pdf"));

                server.Server.ProcessService(new NormPages
                {
                    JobID = job, ProcID = proc, NodeNo = no, JTPID = jtp,
                    Pages = new[] { new[] { one, page, "1", "one" }, new[] { two, two, "1", "more" }, new[] { two, two, "2", "more" } },
                });

                var oper = JTPRuntimeTests.Oper(server, proc);
                Assert.Equal(COORDINATORLib.OperStatus.Finished, oper.Status);
                lock (server.Output)
                    Assert.Equal(3, server.Output.Count(o => o.StartsWith("Page job " + job + " proc " + proc + " ")));
                Assert.True(Said(server, proc, "[1]: " + page) && Said(server, proc, "[3]: " + two + " page 2"));
                using (var db = server.Database())
                {
                    var outputs = db.Context.Resources.Where(o => o.NodeID == node && o.Type != 1).ToList();
                    var single = outputs.Single(o => o.Type == 2);
                    var file = outputs.Single(o => o.Type == 4);
                    Assert.Equal(one, db.Context.Resources.Single(r => r.ID == db.Context.Depends.Single(d => d.Destination == single.ID).Source).Name.Trim());
                    Assert.Equal(2, db.Context.Depends.Count(d => d.Source == file.ID && db.Context.Resources.Any(r => r.ID == d.Destination && r.Type == 3)));
                    Assert.Equal(new[] { single.ID, file.ID }.OrderBy(o => o), RipTests.InputOf(server, next).OrderBy(o => o));
                }
                var jdf = new XmlDocument();
                jdf.Load(Path.Combine(server.Share, "Jobs", string.Format("{0:x8}.jdf", proc)));
                Assert.Equal("available", ((XmlElement)jdf.SelectSingleNode("//RunList[@ID='out_Page']")).GetAttribute("Status"));

                // a page with a spot colour where the node checks spots: reported, its PDF deleted, the operation fails
                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//AdvancedParams", "FZ_CheckSpotColor", "1" } });
                int spotProc = (int)server.Server.ProcessService(new CommitSources { NodeID = node, Files = new[] { two } });
                string spot = PagePDF(two, 2, Path.Combine(server.Dir, "two_p0002.pdf"));
                server.Server.ProcessService(new NormPages
                {
                    JobID = job, ProcID = spotProc, NodeNo = no, JTPID = jtp, Pages = new[] { new[] { two, spot, "1", "one" } },
                });
                Assert.True(Said(server, spotProc, "页面含有专色, 不输出: " + two) && Said(server, spotProc, RipTests.Spot));
                Assert.False(File.Exists(spot));
                Assert.Equal(COORDINATORLib.OperStatus.Failed, JTPRuntimeTests.Oper(server, spotProc).Status);
            }
        }

        [Fact]
        public void WithAPEPFileTheVerifyStepRunsFirstAndTheNormTakesTheFilesItDidNotReject()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Norm", 1, "", "");
                int gen = RipTests.Node(server, job, 45), node = RipTests.Node(server, job, 100);
                server.Server.ProcessService(RipTests.ScreenParams(gen));
                Assert.Equal(0, RipTests.Run(server, gen, RipTests.MakeTwoPDF(server.Dir)).ErrorTag);
                string codes = Path.Combine(server.Share, "Jobs", job.ToString("x8"), "Pages", JTPRuntimeTests.Node(server, gen).NodeID + "_two.pdf");
                string plain = JTPRuntimeTests.MakePDF(server.Dir, "plain", 1, null), pep = Path.Combine(server.Dir, "pep.pdf");
                File.WriteAllText(pep, "%PDF-1.4\n1 0 obj << /Type /Catalog /Pages 2 0 R >> endobj\n2 0 obj << /Type /Pages /Kids [] /Count 0 >> endobj\n" +
                    "4 0 obj << /Filter /FNRC_PEP /V 1 >> endobj\ntrailer << /Root 1 0 R /Size 5 /Encrypt 4 0 R >>\n%%EOF\n");
                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//ThinPDFParams", "FilePerPage", "false" } });

                int proc = (int)server.Server.ProcessService(new CommitSources { NodeID = node, Files = new[] { pep, codes, plain } });
                ServerProcess.Until(() => JTPRuntimeTests.Process(server, proc).FinishTag == 1);

                List<string> lines;
                lock (server.Output)
                    lines = server.Output.Where(o => o.Contains("proc " + proc + " ")).ToList();
                int rejected = lines.FindIndex(o => o.Contains("没有 PEP RIP, 不能校验: " + codes));
                Assert.True(rejected >= 0 && rejected < lines.FindIndex(o => o.Contains("没有规范化 PDF 文件的权限")));
                Assert.True(Said(server, proc, "规范化失败: " + pep) && Said(server, proc, "规范化失败: " + plain));
                Assert.False(Said(server, proc, "规范化失败: " + codes));
            }
        }

        [Fact]
        public void BehindTheLicenceThePagesOfAPDFAndAPostScriptBecomePagePDFsWithPreviewsWrittenAsPages()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Norm", 1, "", "");
                int node = RipTests.Node(server, job, 100), jtp = JTPRuntimeTests.JTPOf(server, 100);
                server.Server.ProcessService(new BehindTheLicence { JTPID = jtp });
                string pdf = RipTests.MakeTwoPDF(server.Dir), ps = MakePS(server.Dir, "two", new[] { 200, 150 }, new[] { 300, 200 });

                int proc = (int)server.Server.ProcessService(new CommitSources { NodeID = node, Files = new[] { pdf, ps } });
                ServerProcess.Until(() => JTPRuntimeTests.Process(server, proc).FinishTag == 1);

                Assert.Equal(COORDINATORLib.OperStatus.Finished, JTPRuntimeTests.Oper(server, proc).Status);
                string pages = Path.Combine(server.Share, "Jobs", job.ToString("x8"), "Pages"), no = JTPRuntimeTests.Node(server, node).NodeID.ToString();
                foreach (string name in new[] { "_two_pdf_p0001", "_two_pdf_p0002", "_two_ps_p0001", "_two_ps_p0002" })
                {
                    Assert.True(File.Exists(Path.Combine(pages, no + name + "_Pre.jpg")), name);
                    Assert.True(Said(server, proc, no + name + ".pdf page 1 "), name);
                }
            }
        }

        class Protocol : IOperNorm
        {
            public int Code = -1;
            public void Init(IOper oper, IProcessHost host) { }
            public void PageGen(int inx, IDocItem page) { }
            public void PageReady(int inx, IDocItem page) { }
            public void Complete(int code) { Code = code; }
            public void PostPreviewGen(IDocItem page, string jpgPath) { }
            public void PreProcess(IWorkItem item) { }
            public object WrapBmpGen(IDocItem page, IComHost host, object bmpGen) { return bmpGen; }
        }

        [Fact]
        public void TheOperationEndsFailedWithARejectedOrErringItemAbortedWithAnAbortedOneElseDone()
        {
            Func<ItemStatus, int> over = status =>
            {
                var protocol = new Protocol();
                CompleteOper.OpOver(status, protocol);
                return protocol.Code;
            };
            Assert.Equal(new[] { 2, 2, 2, 1, 0, 0 }, new[] { ItemStatus.Rejected, ItemStatus.CompletedWithError | ItemStatus.Abort,
                ItemStatus.JP_OP_SEVERE_ERROR, ItemStatus.Abort | ItemStatus.Canceled, ItemStatus.Unstart, ItemStatus.CompletedWithQuery }.Select(over));
        }

        [Fact]
        public void TheTicketTakesTheNodesParameters()
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Elecroc", "JTPs", "Norm.xml"));
            var thin = (XmlElement)doc.SelectSingleNode("//ThinPDFParams");
            thin.SetAttribute("FilePerPage", "false");
            thin.SetAttribute("ColorImageCompressionMode", "JPEG75");
            ((XmlElement)doc.SelectSingleNode("//AdvancedParams")).SetAttribute("FZ_Box", "TrimBox");
            ((XmlElement)doc.SelectSingleNode("//PSToPDFConversionParams")).SetAttribute("FZ_DefaultPageSize", "200 150.5");

            var ticket = new INIFileAccessor(new BasicNormJobTicket(null, doc).Ticket);
            Assert.Equal(new[] { "0", "11", "75", "2", "2", "200.00 150.50", "All", "SimSun" },
                new[] { ticket["7", "FP"], ticket["5", "CCM"], ticket["5", "CJQ"], ticket["5", "GCM"], ticket["4", "B"], ticket["1", "PS"], ticket["0", "PR"], ticket["3", "DFS"] });
        }

        [Fact]
        public void ClippedPagesAreOrderedAsTheBindingSaysAndPagesSelectedByRanges()
        {
            Func<ClipType, string> order = type => string.Join(" ", ClipPdfHelper.BuildPageOrder(3, type, "f")
                .OrderBy(o => o.DestPageNo).Select(o => o.OrignPageNo + (o.IsClip ? (o.LeftOrRight == 0 ? "L" : "R") : "")));
            Assert.Equal("1L 1R 2L 2R 3L 3R", order(ClipType.LeftNormal));
            Assert.Equal("1 2L 2R 3", order(ClipType.LeftFirstNoClip));
            Assert.Equal("1R 1L 2R 2L 3R 3L", order(ClipType.RightNormal));

            var selector = new Selector("2-3,5", 4);
            Assert.Equal(new object[] { 2, 3 }, selector.getSelectedPages().ToArray());
            Assert.True(!selector.SelectedAll && new Selector("All", 4).SelectedAll);
        }

        [Fact]
        public void TheMissingFontsKeptAreTheNewestUpToTheirLimit()
        {
            using (var server = new ServerProcess())
            {
                Assert.Equal("2:Song,Hei,Kai", (string)server.Server.ProcessService(new LimitLackFonts { Fonts = "Song;Hei\nSong;Kai", MaxNum = 5 }));
                Assert.Equal("2:Kai,Fang", (string)server.Server.ProcessService(new LimitLackFonts { Fonts = "Fang", MaxNum = 2 }));
                Assert.True(Said(server, 0, "共删除 2 个字体"));
            }
        }
    }
}
