using System;
using System.Linq;
using System.Xml.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.DBSvc;
using Xunit;

namespace Brabetra.Tests
{
    public class DatabaseTests
    {
        private static Node NewNode(Job job, int nodeID, int type)
        {
            return new Node { Job = job, NodeID = nodeID, NodeType = type, Alias = "n" + nodeID, BBox = "0 0 10 10" };
        }

        [Fact]
        public void JobWithChainedNodesAndResourcesIsWrittenReadUpdatedAndDeleted()
        {
            string name = Guid.NewGuid().ToString("N");
            int jobID, r1ID, r2ID;
            using (var db = DBContext.Default())
            {
                var job = new Job { JobName = name };
                Node n1 = NewNode(job, 1, 9), n2 = NewNode(job, 2, 18);
                new NodeChain { Node_Parent = n1, Node_Child = n2 };
                var r1 = new Resource { Name = name + ".pdf", Type = 4, Node = n1, Tag = new XElement("Info", "pdf") };
                var r2 = new Resource { Name = name + "_1.pdf", Type = 2, Node = n2 };
                new NodeResIn { Node = n2, Resource = r1, Inx = 0, ResStamp = DateTime.Now };
                new Depend { Resource_Parent = r1, Resource_Child = r2 };
                db.Context.Jobs.InsertOnSubmit(job);
                db.SubmitChanges();
                jobID = job.JobID; r1ID = r1.ID; r2ID = r2.ID;
            }
            using (var db = DBContext.Default())
            {
                var job = db.Context.Jobs.Single(o => o.JobName == name);
                var n1 = job.Nodes.Single(o => o.NodeID == 1);
                var n2 = n1.NodeChain_Children.Single().Node_Child;
                Assert.Equal(2, n2.NodeID);
                Assert.Equal(r1ID, n2.NodeResIns.Single().Resource.ID);
                Assert.Equal("pdf", n1.Resources.Single().Tag.Value);
                Assert.Equal(r1ID, n2.Resources.Single().Depend_Parents.Single().Resource_Parent.ID);
                n2.Status = 3;
                db.SubmitChanges();
            }
            using (var db = DBContext.Default())
            {
                Assert.Equal(3, db.NodeFromID(db.NodesFromJob(jobID).Single(o => o.NodeID == 2).ID).Status);
                db.Context.Resources.DeleteOnSubmit(db.ResourceFromID(r2ID));
                db.SubmitChanges();
                Assert.False(db.Context.Depends.Any(o => o.Source == r1ID || o.Destination == r2ID));
                db.DeleteResource(r1ID);
                db.SubmitChanges();
                Assert.False(db.Context.NodeResIns.Any(o => o.ResID == r1ID));
                db.Context.Jobs.DeleteOnSubmit(db.JobFromID(jobID));
                db.SubmitChanges();
                Assert.Equal(0, db.NodesFromJob(jobID).Count());
            }
        }

        [Fact]
        public void UnitOfWorkThatThrowsLeavesTheDatabaseAsItWas()
        {
            string name = Guid.NewGuid().ToString("N");
            Assert.Throws<InvalidOperationException>(() => DBTrans.Snapshot().AutoCommit(db =>
            {
                db.Context.Jobs.InsertOnSubmit(new Job { JobName = name });
                db.SubmitChanges();
                using (var joined = DBContext.Default())
                {
                    Assert.True(joined.Context.Jobs.Any(o => o.JobName == name));
                }
                throw new InvalidOperationException();
            }));
            using (var db = DBContext.Default())
            {
                Assert.False(db.Context.Jobs.Any(o => o.JobName == name));
            }
        }

        [Fact]
        public void CallersQueriesReturnTheRightRows()
        {
            string name = Guid.NewGuid().ToString("N");
            int jobID = DBTrans.Serializable().AutoSubmit(db =>
            {
                var job = new Job { JobName = name };
                for (int i = 1; i <= 5; i++)
                {
                    new Resource { Name = name + i, Type = 2, Node = NewNode(job, i, i % 2 == 0 ? 18 : 9) };
                }
                db.Context.Jobs.InsertOnSubmit(job);
                return job;
            }).JobID;
            using (var db = DBContext.Default())
            {
                var nodes = db.NodesFromJob(jobID);
                var wanted = new[] { 1, 5, 7 };
                Assert.Equal(5, nodes.Count());
                Assert.True(nodes.Any(o => o.NodeType == 18));
                Assert.Equal("n3", nodes.First(o => o.NodeID == 3).Alias);
                Assert.Equal(2, nodes.Count(o => wanted.Contains(o.NodeID)));
                Assert.Equal(new[] { 4, 2 }, nodes.Where(o => o.NodeType == 18).OrderByDescending(o => o.NodeID).Select(o => o.NodeID));
                Assert.Equal(new[] { 2, 3 }, nodes.OrderBy(o => o.NodeID).Skip(1).Take(2).Select(o => o.NodeID));
                var joined = from r in db.Context.Resources
                             where r.Node.Job.JobName == name && r.Node.NodeType == 9
                             orderby r.Name descending
                             select r.Name;
                Assert.Equal(new[] { name + 5, name + 3, name + 1 }, joined);
                var row = AccessDB.CreateInstance().SelectSingle("SELECT TOP 1 jobid, jobname FROM jobs WHERE jobid = " + jobID);
                Assert.Equal(jobID, (int)row["JobID"]);
                Assert.Equal(name, ((string)row["JobName"]).Trim());
            }
        }
    }
}
