using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Collections;
using Xunit;

namespace Brabetra.Tests
{
    public class BackupTests
    {
        // a job with a hot folder chained to a JTP node that has a parameter; returns the job and the node rows
        private static int[] NewJobWithChain()
        {
            return new DBTrans().AutoCommit(db =>
            {
                var job = NodeModelTests.NewJob(db);
                var hf = (NodeBase<NodeHFDetail>)db.CreateNode(-1, "in");
                var jtp = db.CreateNode(9, "impose");
                hf.JobID = jtp.JobID = job.JobID;
                hf.JobNodeID = 193;
                jtp.JobNodeID = 194;
                hf.BoundBox = new float[] { 1, 2, 3, 4 };
                jtp.BoundBox = new float[] { 5, 6, 7, 8 };
                hf.SetInfo(new NodeHFDetail { Paths = new[] { "/in" } });
                jtp.Parameter = new XmlDocument { InnerXml = "<JDF Type='Imposition'/>" }.DocumentElement;
                new NodeChain { Node_Parent = hf.DBRow, Node_Child = jtp.DBRow };
                db.SubmitChanges();
                return new[] { job.JobID, hf.ID, jtp.ID };
            });
        }

        private static int NewJob()
        {
            return new DBTrans().AutoCommit(db => NodeModelTests.NewJob(db).JobID);
        }

        [Fact]
        public void TicketTemplateRestoresNodesChainAndParametersIntoAnotherJobMovedByTheOffset()
        {
            Assert.NotNull(NodeModelTests._server.Value);
            var ticket = ExtPoint.Services.Find<IKeyedPackager<RestoreEnum, ITicketBackup>>().Make(RestoreEnum.Ticket);
            int[] src = NewJobWithChain();
            int target = NewJob();
            string dir = Path.Combine(Path.GetTempPath(), "jt-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);

            ticket.Backup(src[0], dir, "tester", "2024-05-06");
            ticket.Restore(target, dir, 10, 20);

            using (var db = DBContext.Default())
            {
                var nodes = db.NodesFromJob(target).OrderBy(o => o.NodeID).ToList();
                Assert.Equal(new[] { -1, 9 }, nodes.Select(o => o.NodeType));
                Assert.DoesNotContain(nodes, o => o.ID == src[1] || o.ID == src[2]);
                Assert.Equal(nodes[0].ID, nodes[1].NodeChain_Parents.Single().Parent);
                Assert.Equal(new float[] { 11, 22, 13, 24 }, db.LoadNode(nodes[0].ID).BoundBox);
                Assert.Equal(new[] { "/in" }, ((NodeBase<NodeHFDetail>)db.LoadNode(nodes[0].ID)).CopyInfo().Paths);
                Assert.Equal("Imposition", db.LoadNode(nodes[1].ID).Parameter.GetAttribute("Type"));
            }
        }

        [Fact]
        public void JobBackupRestoresOnlyWhenEveryActionFindsItsRowsAndOtherwiseLeavesNothing()
        {
            Assert.NotNull(NodeModelTests._server.Value);
            var manager = ExtPoint.Services.Find<IBackupManager>();
            int[] src = NewJobWithChain();
            int target = NewJob();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            manager.Backup(manager.GenBackupServiceHub(new[] { src[0] }), file);

            Func<int, IKeyedFactory<Type, object>> restoreHub = jobID =>
            {
                var ctx = new KeyedPackager<Type, object>();
                ctx.Register(new MapJobID { Map = new Dictionary<int, int> { { jobID, target } } });
                manager.GenRestoreServiceHub(ctx);
                return ctx;
            };
            // the job's nodes are not mapped: the nodes and then the chain wait for rows that never come
            var e = Assert.Throws<ApplicationException>(() => manager.Restore(restoreHub(-5), file));
            Assert.StartsWith("2 objects", e.Message);
            using (var db = DBContext.Default())
            {
                Assert.False(db.NodesFromJob(target).Any());
            }

            manager.Restore(restoreHub(src[0]), file);
            using (var db = DBContext.Default())
            {
                var nodes = db.NodesFromJob(target).OrderBy(o => o.NodeID).ToList();
                Assert.Equal(new[] { 193, 194 }, nodes.Select(o => o.NodeID));
                Assert.Equal(nodes[0].ID, nodes[1].NodeChain_Parents.Single().Parent);
            }
        }
    }
}
