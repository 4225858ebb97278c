/*
 * Creates a Clip-type node named "Clipper" for a job, gives it the next job-node number and
 * returns its database ID. NextNodeID reads the job's existing nodes through a separate default
 * context, outside the creating transaction.
 */
using System.Linq;
using Beldevo.Brabetra.Client.Handler;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
	[RequestType(typeof (CreateClipNode))]
	internal class CreateClipNodeHandler : RequestHandler<CreateClipNode, RetCreateClipNode>
	{
		#region Overrides of RequestHandler<CreateClipNode,RetCreateClipNode>

		public override RetCreateClipNode Process(CreateClipNode msg)
		{
			//创建一个清版的Node
			//Node Type为Clipper
			return DBExtension.AutoCommit(new DBTrans(), db =>
			{
				INode node = db.CreateNode(NodeProperty.NodeType.Clip, "Clipper");
				node.JobID = msg.JobID;
				//Node的ID通过递增得到
				node.JobNodeID = NextNodeID(msg.JobID);
				db.SubmitChanges();
				return new RetCreateClipNode { NodeID = node.ID };
			});
		}

		#endregion
		private int NextNodeID(int JobID)
		{
			using (var ctx = DBContext.Default())
			{
				var ids =
				ctx.Nodes()
					.Where(o => o.JobID == JobID)
					.Select(o => o.NodeID)
					.ToList();
				// Numbering continues from the job's highest number, so nodes 10 and 14 give 15. A
				// job with no nodes starts at 10.
				if (ids.Count > 0)
					return ids.Max() + 1;
			}
			return 10;
		}
	}
}
