/*
 * Lists a job's store entries as StoreResourceInfo records, each combining a store link's fields
 * with details of the page file it points to. Inside a snapshot auto-commit, it loads every linked
 * resource, casts each to PageFile and joins them back to the links by resource ID.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Beldevo.Brabetra.Client.Handler;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
	[RequestType(typeof (ListStoreRes))]
	internal	class ListStoreResHandler : RequestHandler<ListStoreRes, RetListStoreRes>
	{
		#region Overrides of RequestHandler<ListStoreRes,RetListStoreRes>

		public override RetListStoreRes Process(ListStoreRes msg)
		{
			return DBExtension.AutoCommit(DBTrans.Snapshot(), db =>
			{
				IQueryable<StoreResource> storeResources = db.ListStoreRes(msg.JobID, msg.StoreID);
				// Cast throws if any linked resource is not a PageFile, and a link whose resource
				// is not in the loaded set drops out of the join. Width is BBox[2] minus BBox[0]
				// and height is BBox[3] minus BBox[1], so {0, 0, 595, 842} gives 595 by 842.
				IEnumerable<StoreResourceInfo> infos = db.Load(storeResources.Select(sr => sr.ResID)).Cast<PageFile>()
					.Join(storeResources,
								o => o.ID,
								i => i.ResID,
								(res, storeRes) => new StoreResourceInfo
								{
									StoreResourceID = storeRes.StoreResourceID,
									JobID = storeRes.JobID,
									StoreID = storeRes.StoreID,
									ResID = storeRes.ResID,
									StoredUser = storeRes.StoredUser,
									StoredCount = storeRes.StoredCount,
									StoredTime = storeRes.StoredTime,
									FileName = res.FileName,
									FilePath = Path.GetFullPath(res.PathName),
									ModifiedTime = res.LastUpdate,
									SimplifiedName = res.Label.Title,
									FileSize = res.CopyInfo().FileSize,
									Width = res.CopyInfo().BBox[2] - res.CopyInfo().BBox[0],
									Height = res.CopyInfo().BBox[3] - res.CopyInfo().BBox[1],
									Status = res.DBRow.Status,
									Type = res.ResType,
									Version = res.Version,
									ParentID = (res.PDFFile == null) ? -1 : res.PDFFile.ID
								});
				// ToArray materialises the lazy join before the transaction ends.
				return new RetListStoreRes {StoreResources = infos.ToArray()};
			});
		}

		#endregion
	}
}
