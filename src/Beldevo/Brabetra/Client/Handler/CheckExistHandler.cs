/*
 * Reports 1 if the file a clip would produce already exists next to the source page, and 0
 * otherwise.
 */
using System.IO;
using Beldevo.Brabetra.Client.Handler;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
	[RequestType(typeof (CheckExist))]
	internal class CheckExistHandler : RequestHandler<CheckExist, RetCheckExist>
	{
		public override RetCheckExist Process(CheckExist msg)
		{
			using (var ctx = DBContext.Default())
			{
				var srcRes = ctx.Load(msg.SrcResID) as PageFile;
				var node = ctx.LoadNode(msg.NodeID);
				// For example, source D:\Job\p.pdf, JobNodeID 12 and name a.pdf give
				// D:\Job\12_a.pdf.
				string desName = Path.GetDirectoryName(srcRes.PathName) + "\\" + node.JobNodeID + "_" + msg.DesFileName;
				return new RetCheckExist { FileExist = File.Exists(desName) ? 1 : 0 };
			}
					
		}
	}
}
