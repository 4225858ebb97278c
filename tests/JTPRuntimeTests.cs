using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;
using StockPDF = Beldevo.Brabetra.Stock.PDFFile;

namespace Brabetra.Tests
{
    // Commits PDF files to a node inside the server, as the client's NodeCommit does (CommitHelper.Commit)
    [Serializable]
    public class CommitPDFs : IServerService
    {
        public int NodeID;
        public string[] Files;

        public object Process()
        {
            var ids = Files.Select(f => DBTrans.Snapshot().AutoSubmit(db =>
            {
                var pdf = db.LoadOrCreate<StockPDF>(ResType.PDFFile, StockPDF.BuildName(f));
                db.SubmitChanges();
                return pdf.ID;
            })).ToArray();
            return CommitHelper.Commit(NodeID, ids, new string[0]);
        }
    }

    // Stops or starts a JTP inside the server, as the client's ControlJTP does (IJTPControl)
    [Serializable]
    public class ControlJTP : IServerService
    {
        public int JTPID;
        public bool Start;

        public object Process()
        {
            var control = ExtPoint.Services.Find<IJTPControl>();
            return Start ? control.StartJTP(JTPID) : control.StopJTP(JTPID);
        }
    }

    public class JTPRuntimeTests
    {
        [Fact]
        public void TheFactoryMakesTheJTPsOfTheBuildAndRefusesTypesItDoesNotKnow()
        {
            Assert.True(StockTests._server.Value);
            var hubs = ExtPoint.Services.Find<IKeyedPackager<int, JTPHub>>();
            Func<int, object> create = type => hubs.Make(type).Services.Find<AtomicJTP.Create>()();

            Assert.IsAssignableFrom<IJTP>(create((int)JtpType.PDFDECRYPT));
            Assert.IsAssignableFrom<IJTP>(create((int)JtpType.PREFLIGHT));
            Assert.Null(create((int)JtpType.PDFEXPORT));
            Assert.Throws<COMException>(() => create(1));
        }

        internal static string MakePDF(string dir, string name, int pages, string ownerPassword)
        {
            string path = Path.Combine(dir, name + ".pdf");
            using (var doc = new PdfDocument())
            {
                for (int i = 0; i < pages; i++)
                {
                    using (var g = XGraphics.FromPdfPage(doc.AddPage()))
                        g.DrawRectangle(XBrushes.Cyan, 20, 20, 100 + i, 100);
                }
                if (ownerPassword != null)
                {
                    doc.SecuritySettings.OwnerPassword = ownerPassword;
                    doc.SecurityHandler.SetEncryptionToV2With128Bits();
                }
                doc.Save(path);
            }
            return path;
        }

        internal static int JTPOf(ServerProcess server, byte type)
        {
            using (var db = server.Database())
                return db.Context.JTPs.Single(o => o.JTPType == type && o.MachineName == Environment.MachineName).JTPID;
        }

        internal static Beldevo.Brabetra.DB.Process Process(ServerProcess server, int procID)
        {
            using (var db = server.Database())
                return db.Context.Processes.Single(o => o.ProcessID == procID);
        }

        internal static Oper Oper(ServerProcess server, int procID)
        {
            using (var db = server.Database())
                return db.Context.Opers.Single(o => o.ProcessID == procID);
        }

        internal static Node Node(ServerProcess server, int nodeID)
        {
            using (var db = server.Database())
                return db.Context.Nodes.Single(o => o.ID == nodeID);
        }

        [Fact]
        public void DecryptWritesEachPDFUnencryptedAsTheNodesOutputAndFlowsItOn()
        {
            using (var server = new ServerProcess())
            {
                var s = server.Server;
                int job = s.CreateJob("Decrypt", 1, "", "");
                int jtp = JTPOf(server, (byte)JtpType.PDFDECRYPT);
                int node = s.JobLock(job).CreateNode(jtp), next = s.JobLock(job).CreateNode(jtp);
                using (var db = server.Database())
                {
                    db.Context.NodeChains.InsertOnSubmit(new NodeChain { Parent = node, Child = next });
                    db.Context.Nodes.Single(o => o.ID == next).Status |= 1;    // held: what flows in stays its input
                    db.SubmitChanges();
                }
                string secret = MakePDF(server.Dir, "secret", 3, "owner"), plain = MakePDF(server.Dir, "plain", 2, null);

                int proc = (int)s.ProcessService(new CommitPDFs { NodeID = node, Files = new[] { secret, plain } });
                ServerProcess.Until(() => Process(server, proc).FinishTag == 1);

                Assert.Equal(0, Process(server, proc).ErrorTag);
                string pages = Path.Combine(server.Share, "Jobs", job.ToString("x8"), "Pages");
                int no = Node(server, node).NodeID;
                var outputs = new[] { Tuple.Create("secret", 3), Tuple.Create("plain", 2) }
                    .Select(o => Tuple.Create(Path.Combine(pages, no + "_" + o.Item1 + "_Decrypt.pdf"), o.Item2)).ToList();
                foreach (var output in outputs)
                {
                    using (var doc = PdfReader.Open(output.Item1, PdfDocumentOpenMode.Import))
                    {
                        Assert.Equal(output.Item2, doc.PageCount);
                        Assert.Equal("", doc.SecurityHandler.Elements.GetName("/Filter"));
                    }
                }
                using (var db = server.Database())
                {
                    var results = db.Context.Resources.Where(o => o.NodeID == node && o.Type == ResType.PDFFile).Select(o => o.ID).ToList();
                    Assert.Equal(2, results.Count);
                    Assert.Equal(results.OrderBy(o => o), db.Context.NodeResIns.Where(o => o.NodeID == next).Select(o => o.ResID).OrderBy(o => o));
                }

                // a file that is not a PDF, a PDF locked to a dongle (another security handler): the operation fails with a message
                File.WriteAllText(Path.Combine(server.Dir, "note.pdf"), "not a PDF");
                File.WriteAllText(Path.Combine(server.Dir, "dog.pdf"), "%PDF-1.4\n1 0 obj << /Type /Catalog /Pages 2 0 R >> endobj\n" +
                    "2 0 obj << /Type /Pages /Kids [] /Count 0 >> endobj\n4 0 obj << /Filter /FZDog /V 1 >> endobj\n" +
                    "trailer << /Root 1 0 R /Size 5 /Encrypt 4 0 R >>\n%%EOF\n");
                foreach (var file in new[] { Tuple.Create("note.pdf", "不是可读取的PDF文件"), Tuple.Create("dog.pdf", "文件格式或不支持") })
                {
                    int bad = (int)s.ProcessService(new CommitPDFs { NodeID = node, Files = new[] { Path.Combine(server.Dir, file.Item1) } });
                    ServerProcess.Until(() => Process(server, bad).FinishTag == 1);
                    Assert.Equal(1, Process(server, bad).ErrorTag);
                    Assert.Equal(COORDINATORLib.OperStatus.Failed, Oper(server, bad).Status);
                    lock (server.Output)
                        Assert.Contains(server.Output, o => o.Contains("proc " + bad) && o.Contains(file.Item2));
                }
            }
        }

        private static int NewDecryptNode(ServerProcess server, out int job)
        {
            job = server.Server.CreateJob("Decrypt", 1, "", "");
            return server.Server.JobLock(job).CreateNode(JTPOf(server, (byte)JtpType.PDFDECRYPT));
        }

        [Fact]
        public void AbortingARunningOperationCancelsItAtItsJTP()
        {
            using (var server = new ServerProcess())
            {
                int job, node = NewDecryptNode(server, out job);
                var files = Enumerable.Range(0, 6).Select(i => MakePDF(server.Dir, "big" + i, 1500, "owner")).ToArray();

                int proc = (int)server.Server.ProcessService(new CommitPDFs { NodeID = node, Files = files });
                // once its first file is done (an abort while the JTP still submits the operation fails it)
                ServerProcess.Until(() => ColourJTPTests.Said(server, proc, "加密处理成功"));
                Assert.Equal(0, server.Server.AbortProcess(proc));
                ServerProcess.Until(() => Process(server, proc).FinishTag == 1);

                Assert.Equal(COORDINATORLib.OperStatus.Aborted, Oper(server, proc).Status);
                Assert.Equal(new byte[] { 1, 0 }, new[] { Process(server, proc).CancelTag, Process(server, proc).ErrorTag });
                string pages = Path.Combine(server.Share, "Jobs", job.ToString("x8"), "Pages");
                Assert.True(!Directory.Exists(pages) || Directory.GetFiles(pages, "*_Decrypt.pdf").Length < files.Length);
            }
        }

        [Fact]
        public void OperationsWaitWhileTheirJTPIsStoppedAndRunWhenItStarts()
        {
            using (var server = new ServerProcess())
            {
                int job, node = NewDecryptNode(server, out job);
                int jtp = JTPOf(server, (byte)JtpType.PDFDECRYPT);
                Assert.Equal(0, (int)server.Server.ProcessService(new ControlJTP { JTPID = jtp, Start = false }));

                int proc = (int)server.Server.ProcessService(new CommitPDFs { NodeID = node, Files = new[] { MakePDF(server.Dir, "plain", 1, null) } });
                System.Threading.Thread.Sleep(6000);    // longer than a JTP waits between asking for work
                Assert.Equal(COORDINATORLib.OperStatus.Waiting, Oper(server, proc).Status);

                Assert.Equal(0, (int)server.Server.ProcessService(new ControlJTP { JTPID = jtp, Start = true }));
                ServerProcess.Until(() => Process(server, proc).FinishTag == 1);
                Assert.Equal(COORDINATORLib.OperStatus.Finished, Oper(server, proc).Status);
            }
        }
    }
}
