/*
 * Looks up a resource by ID in a snapshot auto-commit and returns its type, version, row status
 * and parent PDF ID. It returns null when the ID is unknown or the resource is not a PageFile.
 */
using System.Data.Linq;
using Beldevo.Brabetra.Client.Handler;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
	[RequestType(typeof(FindJobResByID))]
	internal class FindJobResByIDHandler : RequestHandler<FindJobResByID, RetFindJobResByID>
	{
		public override RetFindJobResByID Process(FindJobResByID msg)
		{
			return DBExtension.AutoCommit(DBTrans.Snapshot(), db =>
			{
				PageFile page = db.TryLoad(msg.ResID) as PageFile;
				if (page == null) return null;
				RetFindJobResByID ret = new RetFindJobResByID()
				{
					Type = page.ResType,
					Version = page.Version,
					Status = page.DBRow.Status,
					ParentID = (page.PDFFile == null) ? -1 : page.PDFFile.ID
				};
				return ret;
			});
		}
	}
}
