using System;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler {
	[RequestType(typeof(ListFileItems))]
	class ListFileItemsHandler : RequestHandler<ListFileItems, RetListFileItems> {
		System.IO.FileInfo ProcSpecPath(string path) {
			try {
				var info = new System.IO.FileInfo(path);
				return info.Exists ? info : null;
			}
			catch (Exception) {
				return null;
			}
		}

		public override RetListFileItems Process(ListFileItems arg) {
			var files = from m in arg.PathName where ProcSpecPath(m) != null select m;

			var list = from o in files
					   let info = new System.IO.FileInfo(o)
					   select new FileItemInfo()
					   {
						   FileName = info.Name,
						   Size = info.Length,
						   DateModified = info.LastWriteTime
					   };

			return new RetListFileItems() { FileInfos = list.ToArray() };
		}
	}
}
