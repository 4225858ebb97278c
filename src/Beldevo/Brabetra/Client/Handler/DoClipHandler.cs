/*
 * Runs a clip on a source resource through the node's IClipNodeProcess service and returns the
 * service's result. The request's rectangle is passed through, and the output name is prefixed
 * with the node's job-node number.
 */
using Beldevo.Brabetra.Client.Handler;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process.Clip.Contract;

namespace Beldevo.Brabetra.Client.Handler
{
	[RequestType(typeof(DoClip))]
	internal class DoClipHandler : RequestHandler<DoClip, RetDoClip>
	{
		public override RetDoClip Process(DoClip msg)
		{

			using (var ctx = DBContext.Default())
			{
				IResource src = ctx.Load(msg.ResID);
				INode node = ctx.LoadNode(msg.NodeID);
				// For example, JobNodeID 12 and name a.pdf become 12_a.pdf, the same prefix the
				// existence check builds.
				ClipParameters cpm = new ClipParameters
				{
					DesFileName = (node.JobNodeID + "_" + msg.DesFileName),
					X = msg.X,
					Y = msg.Y,
					Width = msg.Width,
					Height = msg.Height,
				};
				var clip = node.Service<IClipNodeProcess>();
				return new RetDoClip
				{
					Result = clip.Commit(src, cpm)
				};
			}
			
		}
	}
}
