/*
 * Returns the IDs of requested resources whose target name in a store already exists in the
 * database, meaning storing them would overwrite an existing resource. Each name is the store's
 * path with trailing whitespace removed, followed by the file name. Pages also go through
 * PageFile.BuildName with their page number.
 */
using System.Linq;
using Beldevo.Brabetra.Client.Handler;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
	[RequestType(typeof (FindStoreRes))]
	internal class FindStoreResHandler : RequestHandler<FindStoreRes, RetFindStoreRes>
	{
		#region Overrides of RequestHandler<FindStoreRes,RetFindStoreRes>
		/// <summary>
		/// 比较入库的数据与目录，返回要覆盖的文件列表(要覆盖的文件)
		/// </summary>
		/// <param name="msg">The MSG.</param>
		/// <returns></returns>
		public override RetFindStoreRes Process(FindStoreRes msg)
		{
			return DBExtension.AutoCommit(DBTrans.Snapshot(), db =>
			{
				string path = db.FindStoreByID(msg.StoreID).Path.TrimEnd();
				//遍历资源，检查覆盖问题
				var overWrites = db.Load(msg.ResID).
					Where(page =>
					{
						string fileName;
						// Type 4 is named by its PDF file name alone; every other type is cast to
						// PageFile. For example, path D:\S\ with a.pdf page 2 gives
						// BuildName("D:\S\a.pdf", 2).
						if (page.ResType == 4)
							fileName = path + (page as PDFFile).FileName;
						else
							fileName = PageFile.BuildName(path + (page as PageFile).FileName, (page as PageFile).PageNo);

						IResource file = db.TryLoadByName(fileName);
						if (file == null) return false;
						return true;
					}).Select(e => e.ID);
				// ToArray runs the deferred filter while the transaction is still open.
				return new RetFindStoreRes { Overwrites = overWrites.ToArray() };
			});
		}

		#endregion
	}
}
