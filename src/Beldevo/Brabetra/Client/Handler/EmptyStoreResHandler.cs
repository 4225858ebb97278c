/*
 * Empties a job's store inside a snapshot auto-commit. It first removes the store links for the
 * job and store, then handles each linked resource in turn: it deletes the resource's image files,
 * its PDF file, its dependency rows and its record. For a type-3 page, the parent PDF file and
 * record go only when this page is the PDF's sole remaining dependent. Any other type deletes its
 * own file directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beldevo.Brabetra.Client.Handler;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
	[RequestType(typeof (EmptyStoreRes))]
	internal class EmptyStoreResHandler : RequestHandlerNR<EmptyStoreRes>
	{
		/// <summary>
		/// 清空入库中间间
		/// </summary>
		/// <param name="msg">The MSG.</param>
		public override void Process(EmptyStoreRes msg)
		{

			DBExtension.AutoCommit(DBTrans.Snapshot(), db =>
			{
				IQueryable<int> resIDs = db.ListStoreRes(msg.JobID, msg.StoreID).Select(storeRes => storeRes.ResID);
				IEnumerable<IResource> resources = db.Load(resIDs);
				//先批量删除StoreRes
				db.DeleteStoreRes(msg.JobID, msg.StoreID, resIDs);
				//批量删除所有有Store引用的Page与PDF
				foreach (int resID in resIDs)
				{
					PageFile pageFile = db.Load(resID) as PageFile;
					DeleteJpgFile(pageFile);
					if (pageFile.ResType == 3)
					{
						List<int> IDs = db.ResourceDesFiles(pageFile.PDFFile.ID).ToList();
						//查看其它Des是否在此PDF上
						if (IDs != null && IDs.Count() == 1)//只有自身这一个，删除
						{
							//删除PDF文件
							DeletePdfFile(pageFile);
							db.DeleteResource(pageFile.PDFFile.ID);
						}
					}else
					{//只有一个Page
						DeletePdfFile(pageFile);
					}
					// Dependency rows from this resource are cleared before its record is deleted.
					db.DeleteDependsFromDes(resID);
					db.DeleteResource(resID);
					db.SubmitChanges();
				}
			});
		}

		/// <summary>
		/// 如果删除存储的文件时，发现是的PDF文件，
		/// 需要判断页是否亦是PDFFile(DesFile)
		/// 若是且在其它存储时，不删除
		/// 若不是，则删除
		/// 删除文件
		/// </summary>
		/// <param name="page"></param>
		private void DeletePdfFile(PageFile page)
		{
			// Checking for the file first lets an already-missing file pass without error.
			if (File.Exists(page.PathName))
				File.Delete(page.PathName);
		}

		private void DeleteJpgFile(PageFile page)
		{
			string pathName = page.Thumbnail();
			if (File.Exists(pathName))
				File.Delete(pathName);

			// The path is cut at its last underscore and given the _Tmb.jpg suffix, so x_Pre.jpg
			// yields x_Tmb.jpg. A path with no underscore makes LastIndexOf return -1, and
			// Substring then throws.
			pathName = pathName.Substring(0, pathName.LastIndexOf('_'));
			pathName += "_Tmb.jpg";
			if (File.Exists(pathName))
				File.Delete(pathName);
		}
	}
}
