using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;
using Xunit;
using AtomicDB = Beldevo.Brabetra.Client.AtomicDB;
using IWrapperJob = Beldevo.Brabetra.Client.IWrapperJob;

namespace Brabetra.Tests
{
    public class NodeModelTests
    {
        // job folders (JTP node parameters) under the temp folder; records what JTP nodes submit
        internal class Server : ISystemPath, IOperService
        {
            public readonly string Root = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N"));
            public readonly List<Tuple<int, string, int>> Submitted = new List<Tuple<int, string, int>>();

            public string ServerRoot { get { return Root; } }
            public string UploadRoot { get { return Root; } }
            public string JobRoot { get { return Root; } }
            public string JobAlias { get { return Root; } }
            public IConfigSet Config { get { return null; } }
            public string UploadPath(string user) { return Root; }
            public string JobAliasPath(string jobName) { return Root; }

            public string JobPath(int jobID)
            {
                return Path.Combine(Root, jobID.ToString("x8")) + Path.DirectorySeparatorChar;
            }

            public int Submit(int jobID, XmlElement jdf, int priority, string comment)
            {
                Submitted.Add(Tuple.Create(jobID, jdf.GetAttribute("ID"), priority));
                return 77;
            }

            public int AbortProcess(int procID) { return 0; }
        }

        internal static readonly Lazy<Server> _server = new Lazy<Server>(() =>
        {
            Assert.True(StockTests._server.Value);
            var server = new Server();
            ExtPoint.Services.Override<ISystemPath>(server);
            ExtPoint.Services.Override<IOperService>(server);
            return server;
        });

        private static INode NewNode(DBContext db, Job job, int type, int jobNodeID)
        {
            var node = db.CreateNode(type, "n" + jobNodeID);
            node.JobID = job.JobID;
            node.JobNodeID = jobNodeID;
            node.BoundBox = new float[] { 1, 2, 3, 4 };
            return node;
        }

        internal static Job NewJob(DBContext db)
        {
            var job = new Job { JobName = Guid.NewGuid().ToString("N") };
            db.Context.Jobs.InsertOnSubmit(job);
            db.SubmitChanges();
            return job;
        }

        [Fact]
        public void CreatedNodesAreMadeByTheResolverOfTheirTypeAndKeepDetailParameterAndHold()
        {
            Assert.NotNull(_server.Value);
            int[] ids = new DBTrans().AutoCommit(db =>
            {
                var job = NewJob(db);
                var jtp = NewNode(db, job, 9, 193);
                jtp.Parameter = new XmlDocument { InnerXml = "<JDF Type='Imposition'/>" }.DocumentElement;
                var hf = (NodeBase<NodeHFDetail>)NewNode(db, job, -1, 194);
                hf.SetInfo<NodeHFDetail>(new NodeHFDetail { Paths = new[] { "/in" }, Priority = 70 });
                hf.Service<INodeProcess>().Hold = true;
                db.SubmitChanges();
                return new[] { jtp.ID, hf.ID };
            });
            using (var db = DBContext.Default())
            {
                var jtp = db.LoadNode(ids[0]);
                // type 9 (imposition) has its own resolver in 023: its node is an imposition JTP node
                Assert.IsAssignableFrom<JTPNode<Beldevo.Brabetra.Process.Resolver.NodeDetailImpose>>(jtp);
                Assert.Equal("Imposition", jtp.Parameter.GetAttribute("Type"));
                Assert.False(jtp.Service<INodeProcess>().Hold);
                var hf = Assert.IsType<NodeBase<NodeHFDetail>>(db.LoadNode(ids[1]));
                Assert.Equal(new[] { "/in" }, hf.CopyInfo().Paths);
                Assert.Equal(70, hf.CopyInfo().Priority);
                Assert.Equal(new float[] { 1, 2, 3, 4 }, hf.BoundBox);
                Assert.True(hf.Service<INodeProcess>().Hold);
                Assert.NotNull(hf.Service<INodeHFFilters>());
            }
        }

        [Fact]
        public void OutputFlowsIntoChildrenAndAtomicDeleteTakesNodeWithInputsChainsOutputAndParameter()
        {
            var server = _server.Value;
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(path, "%PDF-1.4");
            // job, hot folder -> held JTP node and JTP node, a PDF output of the hot folder
            int[] ids = new DBTrans().AutoCommit(db =>
            {
                var job = NewJob(db);
                var hf = NewNode(db, job, -1, 1);
                var held = NewNode(db, job, 49, 2);
                held.Service<INodeProcess>().Hold = true;
                var open = NewNode(db, job, 54, 3);
                open.Parameter = ExtPoint.Services.Find<IKeyedPackager<int, Beldevo.Brabetra.Jdf.JdfWrapper>>().Make(54).CreateMinimal();
                new NodeChain { Node_Parent = hf.DBRow, Node_Child = held.DBRow };
                new NodeChain { Node_Parent = hf.DBRow, Node_Child = open.DBRow };
                db.SubmitChanges();
                var pdf = db.LoadOrCreate<PDFFile>(ResType.PDFFile, PDFFile.BuildName(path));
                hf.UpdateOutput(pdf);
                db.SubmitChanges();
                return new[] { job.JobID, hf.ID, held.ID, open.ID, pdf.ID };
            });

            Assert.Equal(new[] { 77 }, CommitHelper.FlowNext(ids[1], new[] { ids[4] }, 60));
            Assert.Equal(Tuple.Create(ids[0], "Node" + ids[3], 60), server.Submitted.Single());
            string param;
            using (var db = DBContext.Default())
            {
                Assert.Equal(new[] { ids[2], ids[3] }, db.Context.NodeResIns.Where(o => o.ResID == ids[4]).Select(o => o.NodeID).OrderBy(o => o));
                param = ((JTPNode)db.LoadNode(ids[3])).ParamFile;
            }
            Assert.True(File.Exists(param));

            var delete = ExtPoint.Services.Atomic<AtomicDB, AtomicNode.Delete>();
            delete(ids[3]);
            using (var db = DBContext.Default())
            {
                Assert.Equal(new[] { ids[2] }, db.Context.NodeResIns.Where(o => o.ResID == ids[4]).Select(o => o.NodeID));
                Assert.Equal(new[] { ids[2] }, db.Context.NodeChains.Where(o => o.Parent == ids[1]).Select(o => o.Child));
            }
            Assert.False(File.Exists(param));
            delete(ids[1]);
            using (var db = DBContext.Default())
            {
                Assert.Equal(new[] { ids[2] }, db.NodesFromJob(ids[0]).Select(o => o.ID));
                Assert.False(db.Context.NodeChains.Any(o => o.Parent == ids[1]));
                Assert.False(db.Context.Resources.Any(o => o.ID == ids[4]));
            }
            Assert.Equal(0, ExtPoint.Services.Find<IWrapperJob>().DelJob(ids[0]));
        }
    }
}
