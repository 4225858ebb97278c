/*
 * Loads a resource and a node, merges the resource into the node through its INodeProcess service,
 * and submits the changes, all inside a default-constructed auto-commit transaction.
 */
using Beldevo.Brabetra.Client.Handler;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
	[RequestType(typeof (WriteRefIn))]
	internal class WriteRefInHandler : RequestHandlerNR<WriteRefIn>
	{
		/// <summary> Invokes the handler method for the specified request.</summary>
		public override void Process(WriteRefIn msg)
		{
			DBExtension.AutoCommit(new DBTrans(), db =>
			{
				var res = db.Load(msg.ResID);
				INode node = db.LoadNode(msg.NodeID);
				INodeProcess np = node.Service<INodeProcess>();
				np.Merge(res);
				db.SubmitChanges();
			});
		}
	}
}
