using System;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.Handler {
	[RequestType(typeof(GetNodeOutput))]
	class GetNodeOutputHandler : RequestHandler<GetNodeOutput, RetResInfo> {

		public override RetResInfo Process(GetNodeOutput msg) {
			int start = Environment.TickCount;
			try {
				var ctx = HandlerHelper.SortContext(msg.SortType, msg.Descent);
				using (var db = DBContext.Default()) {
					var outFunc = ExtPoint.Services.Atomic<AtomicDB, BatchNode.OutList>();

					var outList = from o in outFunc.Invoke(db, msg.NodeID)
								  select new ResSortBox<BatchNode.ResBox>() {
									  Value = o,
									  Resource = o.Res
								  };

					var sort = HandlerHelper.SortBox(outList, ctx);

					var rr = from o in sort
							 select o.Value into box
							 select new ResInfo() {
								 ParentID = box.ParentID,
								 ResID = box.Res.ID,
								 Type = box.Res.ResType,
								 Version = box.Res.Version
							 };

					return new RetResInfo() { Info = rr.ToArray() };
				}
			}
			finally {
				System.Diagnostics.Debug.WriteLine("Output: " + (Environment.TickCount - start));
			}
		}
	}
}
